/*
 * Posts a configured window message to a top-level window that matches a class name and window
 * title. Both names are held as unmanaged strings so Run can pass the pointers straight to
 * FindWindow. The setters free the old copy before allocating a new one, and the finalizer frees
 * both by assigning null. A zero pointer leaves that criterion open, and if no window matches,
 * nothing is posted.
 */
using System;
using System.Runtime.InteropServices;

namespace Gardenor.Client.VirtualKey
{
    public class WindowsMessage : EventAction
    {
        /// <summary>
        /// Guards each pointer between freeing and reallocating, and guards reads against a
        /// concurrent free.
        /// </summary>
        private object thisLock;

        public WindowsMessage()
        {
            this.thisLock = new object();
            this.className = IntPtr.Zero;
            this.windowName = IntPtr.Zero;

            this.Message = 0;
            this.WParam = 0;
            this.LParam = 0;
        }

        ~WindowsMessage()
        {
            // Assigning null goes through the setters, which free the unmanaged copies.
            this.ClassName = null;
            this.WindowName = null;
        }

        private IntPtr className;
        public string ClassName
        {
            get
            {
                lock (this.thisLock)
                {
                    if (this.className == IntPtr.Zero)
                    {
                        return null;
                    }

                    // Returns a fresh managed copy, decoded with the same Auto character set used
                    // to allocate it.
                    return Marshal.PtrToStringAuto(this.className);
                }
            }
            set
            {
                lock (this.thisLock)
                {
                    if (this.className != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(this.className);
                        this.className = IntPtr.Zero;
                    }

                    if (value == null)
                    {
                        this.className = IntPtr.Zero;
                        return;
                    }

                    // StringToHGlobalAuto matches the Auto character set declared on FindWindow,
                    // so the pointer has the encoding the call expects.
                    this.className = Marshal.StringToHGlobalAuto(value);
                }
            }
        }

        private IntPtr windowName;
        public string WindowName
        {
            get
            {
                lock (this.thisLock) {
                    if (this.windowName == IntPtr.Zero) {
                        return null;
                    }
                    return Marshal.PtrToStringAuto(this.windowName);
                }
            }
            set
            {
                lock (this.thisLock)
                {
                    if (this.windowName != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(this.windowName);
                        this.windowName = IntPtr.Zero;
                    }

                    if (value == null)
                    {
                        this.windowName = IntPtr.Zero;
                        return;
                    }
                    this.windowName = Marshal.StringToHGlobalAuto(value);
                }
            }
        }

        public uint Message { get; set; }
        public uint WParam { get; set; }
        public uint LParam { get; set; }

        public override void Run(object obj, EventArgs args)
        {
            var hWnd = FindWindow(this.className, this.windowName);
            if (hWnd == IntPtr.Zero)
            {
                return;
            }
            // PostMessage queues the message and returns without waiting; its result is not
            // checked.
            PostMessage(hWnd, this.Message, this.WParam, this.LParam);
        }

        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(IntPtr className, IntPtr windowName);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
        private static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
    }
}
