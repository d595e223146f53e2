using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

using Xunit;

namespace Gardenor.Client.VirtualKey.Tests
{
    /// <summary>
    /// The built program run as its users run it, "mono VirtualKey.exe", from a folder of its own
    /// with its settings file and a folder of panel files, OTD_DEVICES, holding panel1.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder errors = new StringBuilder();

        /// <summary>
        /// Writes no settings file when settings is null. With user, runs as that user.
        /// </summary>
        public ProgramRun(string settings, string arguments = "", string user = null)
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "VirtualKeyTest" + Guid.NewGuid().ToString("N"));
            this.Panels = Path.Combine(this.Folder, "panels");
            Directory.CreateDirectory(this.Panels);
            File.WriteAllText(Path.Combine(this.Panels, "panel1"), "");
            foreach (var pattern in new[] { "VirtualKey.exe*", "Gardenor.*.dll", "System.*.dll", "libuser32.so" })
            {
                foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, pattern))
                {
                    File.Copy(file, Path.Combine(this.Folder, Path.GetFileName(file)));
                }
            }
            if (settings != null)
            {
                File.WriteAllText(Path.Combine(this.Folder, VirtualKeySetting.DefaultFileName), settings);
            }

            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(this.Folder, "VirtualKey.exe") + "\" " + arguments);
            if (user != null)
            {
                info.Arguments = "-u " + user + " -- mono " + info.Arguments;
                info.FileName = "runuser";
            }
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["OTD_DEVICES"] = this.Panels;
            this.process = Process.Start(info);
            this.process.ErrorDataReceived += (sender, e) =>
                {
                    lock (this.errors)
                    {
                        this.errors.Append(e.Data).Append('\n');
                    }
                };
            this.process.BeginErrorReadLine();
        }

        public string Folder { get; private set; }
        public string Panels { get; private set; }

        /// <summary>
        /// The lines the program wrote to standard error so far, each ending in '\n'.
        /// </summary>
        public string Errors
        {
            get
            {
                lock (this.errors)
                {
                    return this.errors.ToString();
                }
            }
        }

        public static string Settings(bool requireAdministrator, string menuItems, string virtualKeyItems)
        {
            return "<VirtualKeySetting xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"
                + "<RequireAdministratorPermission>" + (requireAdministrator ? "true" : "false") + "</RequireAdministratorPermission>"
                + "<ContextMenuItems>" + menuItems + "</ContextMenuItems>"
                + "<VirtualKeyItems>" + virtualKeyItems + "</VirtualKeyItems></VirtualKeySetting>";
        }

        public static string MenuItem(string text, string action)
        {
            return "<ContextMenuItem><Text>" + text + "</Text>" + action + "</ContextMenuItem>";
        }

        public static string Key(int keyValue, string action)
        {
            return "<VirtualKeyItem><KeyValue>" + keyValue + "</KeyValue>" + action + "</VirtualKeyItem>";
        }

        public static string CommandLine(string fileName, string arguments)
        {
            return "<Action xsi:type=\"CommandLine\"><FileName>" + fileName + "</FileName><Arguments>" + arguments + "</Arguments></Action>";
        }

        /// <summary>
        /// Runs step, if any, every 300 ms until done holds; fails after 30 seconds.
        /// </summary>
        public static void Until(Func<bool> done, Action step)
        {
            var end = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                if (step != null)
                {
                    step();
                }
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Appends lines, such as "press 16", to a panel's file.
        /// </summary>
        public void Press(string panel, string lines)
        {
            File.AppendAllText(Path.Combine(this.Panels, panel), lines + "\n");
        }

        /// <summary>
        /// Waits up to 30 seconds for the program to end, and returns its exit code.
        /// </summary>
        public int ExitCode()
        {
            Assert.True(this.process.WaitForExit(30000), "still running");
            this.process.WaitForExit();
            return this.process.ExitCode;
        }

        public void Dispose()
        {
            if (!this.process.HasExited)
            {
                this.process.Kill();
                this.process.WaitForExit();
            }
            this.process.Dispose();
            Directory.Delete(this.Folder, true);
        }
    }
}
