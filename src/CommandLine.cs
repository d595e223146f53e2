using System;
using System.Diagnostics;

namespace Gardenor.Client.VirtualKey
{
    /// <summary>
    /// Starts FileName with Arguments and does not wait for the process to exit.
    /// </summary>
    public class CommandLine : EventAction
    {
        public string FileName { get; set; }
        public string Arguments { get; set; }

        public override void Run(object obj, EventArgs args)
        {
            var info = new ProcessStartInfo(this.FileName, this.Arguments);
            // With shell execution off, FileName must be an executable. Documents and URLs are not
            // opened through file associations.
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.CreateNoWindow = true;

            // Nothing uses the child's streams: its input ends at once and its output is read and
            // dropped, so it never waits on a full pipe. The process is let go when it has exited.
            var process = Process.Start(info);
            process.EnableRaisingEvents = true;
            process.Exited += (sender, e) =>
                {
                    process.WaitForExit();
                    process.Dispose();
                };
            process.StandardInput.Close();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }
    }
}
