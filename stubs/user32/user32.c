/*
 * Stand-in for the three functions of Windows' user32.dll that the program calls, for systems
 * other than Windows. The build makes it libuser32.so beside VirtualKey.exe, where Mono looks
 * first for "user32.dll". Keys and messages are written to standard error, not sent.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define KEYEVENTF_KEYUP 0x2

/* A keyboard INPUT record as Windows lays it out: the type, then the fields at pointer alignment. */
typedef struct
{
    uint32_t type;
    struct
    {
        uint16_t wVk;
        uint16_t wScan;
        uint32_t dwFlags;
        uint32_t time;
        uintptr_t dwExtraInfo;
    } ki;
} INPUT;

/* Writes one line a record, the virtual-key code and whether it goes down or up. */
unsigned int SendInput(unsigned int count, const void *inputs, int size)
{
    for (unsigned int i = 0; i < count; i++)
    {
        const INPUT *input = (const INPUT *)((const char *)inputs + (size_t)i * size);
        fprintf(stderr, "SendInput: 0x%02X %s\n", input->ki.wVk,
                (input->ki.dwFlags & KEYEVENTF_KEYUP) ? "up" : "down");
    }
    return count;
}

static int matches(Display *display, Window window, const char *className, const char *windowName)
{
    int found = 1;
    if (windowName != NULL)
    {
        XTextProperty name = { NULL };
        found = XGetWMName(display, window, &name) && name.value != NULL
            && strcmp((const char *)name.value, windowName) == 0;
        if (name.value != NULL)
        {
            XFree(name.value);
        }
    }
    if (found && className != NULL)
    {
        XClassHint hint = { NULL, NULL };
        found = XGetClassHint(display, window, &hint) && strcmp(hint.res_class, className) == 0;
        if (hint.res_name != NULL)
        {
            XFree(hint.res_name);
        }
        if (hint.res_class != NULL)
        {
            XFree(hint.res_class);
        }
    }
    return found;
}

/*
 * Returns the first top-level window of the X display named by DISPLAY whose title (WM_NAME)
 * equals windowName and whose WM_CLASS class equals className, a null argument matching any;
 * 0 when none does. The strings arrive as UTF-8.
 */
void *FindWindow(const char *className, const char *windowName)
{
    Display *display = XOpenDisplay(NULL);
    if (display == NULL)
    {
        return NULL;
    }

    Window root;
    Window parent;
    Window *children = NULL;
    unsigned int count = 0;
    Window found = 0;
    if (XQueryTree(display, DefaultRootWindow(display), &root, &parent, &children, &count))
    {
        for (unsigned int i = 0; i < count && found == 0; i++)
        {
            if (matches(display, children[i], className, windowName))
            {
                found = children[i];
            }
        }
        XFree(children);
    }
    XCloseDisplay(display);
    return (void *)(uintptr_t)found;
}

/* Writes the window and the message on one line; nothing is sent. */
int PostMessage(void *hWnd, unsigned int msg, unsigned int wParam, unsigned int lParam)
{
    fprintf(stderr, "PostMessage: 0x%lX 0x%X 0x%X 0x%X\n", (unsigned long)(uintptr_t)hWnd, msg, wParam, lParam);
    return 1;
}
