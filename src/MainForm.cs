/*
 * Runs the tray-resident receiver. It opens every touch screen device found at start, follows plug
 * and unplug notifications, and maps each virtual key press reported by a device to a configured
 * action. Static helpers run before the form exists: they consume command-line flags, load the XML
 * settings and, when asked, relaunch the program elevated. SetVirtualKeySetting must follow
 * construction to fill the key map and add menu items; until then presses find no action.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Win32;

using System.Diagnostics;
using System.Security.Principal;

using Gardenor.Otd;
using Gardenor.Common.Controls;
using Gardenor.Common.Helpers;
using System.Globalization;

namespace Gardenor.Client.VirtualKey
{
    public partial class MainForm : BaseForm
    {
        /// <summary>
        /// Open devices keyed by device path, so that an unplug notice can find and dispose the
        /// matching manager.
        /// </summary>
        private Dictionary<string, DeviceManager> devices;
        /// <summary>
        /// Maps each key value to its action; filled only by SetVirtualKeySetting.
        /// </summary>
        private Dictionary<byte, EventAction> virtualKey;

        private const string AutorunRegistryKey = "OtdVirtualKey";
        private const string AutorunRegistryPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Writes the executable path into the machine-wide Run key, or deletes that value. Without
        /// administrator rights it throws UnauthorizedAccessException before touching the registry.
        /// Deleting a value that is absent throws from the registry API. Callers catch and report
        /// both.
        /// </summary>
        public static void SetAutorunRun(bool auto)
        {
            if (!IsRunAsAdmin())
            {
                throw new UnauthorizedAccessException();
            }

            using (var localMachine = Microsoft.Win32.Registry.LocalMachine)
            {
                using (var runRegKey = localMachine.CreateSubKey(AutorunRegistryPath))
                {
                    if (!auto)
                    {
                        runRegKey.DeleteValue(AutorunRegistryKey);
                    }
                    else
                    {
                        runRegKey.SetValue(AutorunRegistryKey, Application.ExecutablePath);
                    }
                    runRegKey.Close();
                }
                localMachine.Close();
            }
        }

        /// <summary>
        /// Drops every -nowindow argument, matched case-insensitively, and replaces the caller's
        /// list with what is left. Returns true if at least one was seen.
        /// </summary>
        internal static bool IsNoWindow(ref List<string> args)
        {
            var newArgs = new List<string>();
            bool noWindow = false;
            foreach (var arg in args)
            {
                if (string.Equals("-nowindow", arg.ToLower(CultureInfo.InvariantCulture)))
                {
                    noWindow = true;
                    continue;
                }

                newArgs.Add(arg);
            }

            args = newArgs;

            return noWindow;
        }

        /// <summary>
        /// Each -autorun or -noautorun argument, in any case, is applied at once and removed, so
        /// repeats apply again. Failures go to standard error and do not stop the loop. Other
        /// arguments keep their order.
        /// </summary>
        public static void AnalysisAutorunSetting(ref List<string> args)
        {
            var newArgs = new List<string>();

            var flagActions = new Dictionary<string, MethodInvoker>();
            flagActions.Add("-autorun", () =>
                {
                    try
                    {
                        SetAutorunRun(true);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                });
            flagActions.Add("-noautorun", () =>
                {
                    try
                    {
                        SetAutorunRun(false);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                });

            foreach (var arg in args)
            {
                if (flagActions.ContainsKey(arg.ToLower(CultureInfo.InvariantCulture)))
                {
                    flagActions[arg.ToLower(CultureInfo.InvariantCulture)]();
                    continue;
                }
                newArgs.Add(arg);
            }

            args = newArgs;
        }

        /// <summary>
        /// Loads the settings file from the executable's folder. A null result tells Main to exit:
        /// either the file could not be loaded, or an elevated copy was started and takes over. If
        /// elevation is required but the relaunch fails to start, for example when the prompt is
        /// declined, the settings are returned and this process continues unelevated.
        /// </summary>
        public static VirtualKeySetting ConfirmSetting(ref List<string> args)
        {
            try
            {
                var setting = XmlSerializeHelper.LoadFromFile<VirtualKeySetting>(
                    System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), VirtualKeySetting.DefaultFileName));

                if (setting.RequireAdministratorPermission)
                {
                    if (IsRunAsAdmin())
                    {
                        return setting;
                    }

                    var startInfo = new ProcessStartInfo();
                    startInfo.UseShellExecute = true;
                    startInfo.FileName = Application.ExecutablePath;
                    startInfo.Verb = "runas";
                    startInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

                    // By now Main has removed the autorun flags, so the elevated copy does not
                    // apply them again. Each argument is quoted, with its quotes and the backslashes
                    // before them escaped, so the elevated copy receives it whole.
                    var textBuf = new StringBuilder();
                    foreach (var arg in args)
                    {
                        textBuf.Append('"');
                        // Example: c:\dir\ becomes "c:\dir\\" and x\"y becomes "x\\\"y"; both
                        // parse back to their original text.
                        textBuf.Append(Regex.Replace(arg, @"(\\*)(?=""|$)", "$1$1").Replace("\"", "\\\""));
                        textBuf.Append("\" ");
                    }
                    startInfo.Arguments = textBuf.ToString();

                    try
                    {
                        Process.Start(startInfo);
                        return null;
                    }
                    catch
                    {
                        return setting;
                    }
                }

                return setting;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A null action yields a null handler, so the menu item shows but does nothing when
        /// clicked.
        /// </summary>
        private static EventHandler CreateEventHandler(EventAction eventAction)
        {
            if (eventAction == null)
            {
                return null;
            }
            return (object obj, EventArgs args) =>
                {
                    eventAction.Run(obj, args);
                };
        }

        /// <summary>
        /// Tests the current process token. Under UAC, an unelevated process of an administrator
        /// account is not in the role, so this returns false there.
        /// </summary>
        private static bool IsRunAsAdmin()
        {
            var id = WindowsIdentity.GetCurrent();
            var principal = new System.Security.Principal.WindowsPrincipal(id);

            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }

        public MainForm()
        {
            InitializeComponent();

            this.notifyIcon.Text = this.Text;

            // Ticks the autorun item only when the Run value names this executable, compared
            // ignoring case; a value pointing elsewhere leaves it unticked.
            using (var localMachine = Microsoft.Win32.Registry.LocalMachine)
            {
                using (var runRegKey = localMachine.OpenSubKey(AutorunRegistryPath))
                {
                    var autorunPath = runRegKey.GetValue(AutorunRegistryKey) as string;

                    if (autorunPath != null && string.Equals(autorunPath, Application.ExecutablePath, StringComparison.OrdinalIgnoreCase))
                    {
                        this.autorunToolStripMenuItem.Checked = true;
                    }
                    else
                    {
                        this.autorunToolStripMenuItem.Checked = false;
                    }

                    runRegKey.Close();
                }
                localMachine.Close();
            }

            // Both maps must exist before any device is plugged, since plugTouchScreen adds to
            // devices and attaches the key handler that reads virtualKey.
            this.virtualKey = new Dictionary<byte, EventAction>();
            this.devices = new Dictionary<string, DeviceManager>();

            foreach (var dev in DeviceManager.EnumDevices())
            {
                plugTouchScreen(dev);
            }

            // Subscribed after the initial enumeration, so later plug and unplug notices update
            // the same devices map.
            DeviceManager.DeviceNotificationCallback += onDeviceNotificationCallback;
        }

        public MainForm SetVirtualKeySetting(VirtualKeySetting vks)
        {
            this.virtualKey.Clear();

            if (vks.ContextMenuItems != null &&
                vks.ContextMenuItems.Length > 0)
            {
                // The items go above the fixed ones in the file's order. File [A, B] gives A, B,
                // separator, Start automatically, About, Exit.
                this.contextMenuStrip.Items.Insert(0, new ToolStripSeparator());
                var index = 0;
                foreach (var item in vks.ContextMenuItems)
                {
                    // Null entries are skipped; the separator is still inserted even if every
                    // entry is null.
                    if (item == null)
                    {
                        continue;
                    }
                    var menu = new ToolStripMenuItem(item.Text, null, CreateEventHandler(item.Action));
                    this.contextMenuStrip.Items.Insert(index++, menu);
                }
            }

            if (vks.VirtualKeyItems != null)
            {
                foreach (var item in vks.VirtualKeyItems)
                {
                    // Dictionary.Add throws on a repeated KeyValue, so each key may appear only
                    // once in the file.
                    this.virtualKey.Add(item.KeyValue, item.Action);
                }
            }

            // Returns the form itself so Main can pass the result straight to Application.Run.
            return this;
        }

        private void onDeviceNotificationCallback(DeviceNotificationType type, DeviceDescription device)
        {
            // Notice types other than Plug and Unplug are ignored.
            switch (type)
            {
                case DeviceNotificationType.Plug:
                    plugTouchScreen(device);
                    break;
                case DeviceNotificationType.Unplug:
                    unplugTouchScreen(device);
                    break;
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var about = new AboutForm())
            {
                about.ShowDialog(this.contextMenuStrip);
            }
        }

        private void plugTouchScreen(DeviceDescription device)
        {
            var otd = DeviceManager.Create(device);
            otd.ReceiveVirtualKey += onReceiveVirtualKey;
            // A path already present makes Add throw.
            this.devices.Add(device.Path, otd);
        }

        private void unplugTouchScreen(DeviceDescription device)
        {
            DeviceManager otd;
            // Paths never plugged, or already removed, are ignored.
            if (!this.devices.TryGetValue(device.Path, out otd))
            {
                return;
            }

            otd.Dispose();
            this.devices.Remove(device.Path);
        }

        private void onReceiveVirtualKey(ReportVirtualKeyData key)
        {
            // Any status other than Release runs the action, so a press followed by its release
            // triggers it once.
            if (key.KeyStatus == VirtualKeyStatus.Release)
            {
                return;
            }

            if (!this.virtualKey.ContainsKey(key.KeyValue))
            {
                return;
            }

            // Exceptions from the action are swallowed so that a failing action does not escape
            // into the device callback.
            try
            {
                this.virtualKey[key.KeyValue].Run(this, EventArgs.Empty);
            }
            catch
            {
            }
        }

        private void autorunToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The tick reflects the registry only after SetAutorunRun succeeds. On failure, for
            // example without administrator rights, it stays as it was and the message is shown.
            var flag = this.autorunToolStripMenuItem.Checked;
            try
            {
                SetAutorunRun(!flag);
                this.autorunToolStripMenuItem.Checked = !flag;
            }
            catch (Exception ex)
            {
                ShowError(ex.Message, true);
            }
        }
    }
}
