/*
 * Starts the built program through ProgramRun, each test in a fresh folder whose panel folder
 * holds panel1. The test then appends reports to panel files and checks the files the keys'
 * actions touch, the program's standard error and its exit code.
 */
using System;
using System.IO;
using System.Threading;

using Xunit;

namespace Gardenor.Client.VirtualKey.Tests
{
    /// <summary>
    /// The built program started as its users start it, its panels' files written to and its
    /// standard error read.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void Start_WithoutASettingsFile_ExitsAtOnce()
        {
            using (var run = new ProgramRun(null))
            {
                Assert.Equal(0, run.ExitCode());
            }
        }

        [Fact]
        public void Flags_WithoutAdministrator_ReportTheErrorAndTheStartGoesOn()
        {
            // Run as nobody, -autorun cannot write the machine's Run key; the exception's message
            // must reach standard error, and the run still ends with exit code 0.
            using (var run = new ProgramRun(ProgramRun.Settings(false, "", ""), "-autorun -nowindow", "nobody"))
            {
                Assert.Equal(0, run.ExitCode());
                Assert.Contains(new UnauthorizedAccessException().Message, run.Errors);
            }
        }

        /// <summary>
        /// Run as root, the program counts as administrator, so RequireAdministratorPermission lets
        /// the start run on.
        /// </summary>
        [Fact]
        public void Panels_APressRunsItsAction_OnPanelsPresentAndPluggedLater_UntilUnplugged()
        {
            var keys = ProgramRun.Key(16, ProgramRun.CommandLine("touch", "a")) + ProgramRun.Key(17, ProgramRun.CommandLine("touch", "b"))
                + ProgramRun.Key(18, ProgramRun.CommandLine("/nonexistent", ""));
            using (var run = new ProgramRun(ProgramRun.Settings(true, "", keys)))
            {
                var a = Path.Combine(run.Folder, "a");
                // A release, an unmapped key and a failing action stop neither the press after them.
                ProgramRun.Until(() => File.Exists(Path.Combine(run.Folder, "b")), () => run.Press("panel1", "release 16\npress 99\npress 18\npress 17"));
                Thread.Sleep(500);
                // Half a second later a is still absent, so release 16 did not run key 16's
                // action.
                Assert.False(File.Exists(a));

                var panel2 = Path.Combine(run.Panels, "panel2");
                // Created after start, panel2 is picked up only when the folder's watcher reports
                // it plugged.
                File.WriteAllText(panel2, "");
                // A panel's file is read from its end once opened, so earlier lines are missed;
                // the press is repeated every 300 ms until a appears.
                ProgramRun.Until(() => File.Exists(a), () => run.Press("panel2", "press 16"));

                // FileShare.Delete lets panel2 be deleted while this writer keeps appending to it
                // through its open handle.
                using (var unplugged = new StreamWriter(new FileStream(panel2, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete)))
                {
                    File.Delete(panel2);
                    Thread.Sleep(1000);
                    // After a second, long enough for the 100 ms watcher to report the unplug, a
                    // is removed so that any new touch would show.
                    File.Delete(a);
                    unplugged.Write("press 16\n");
                    unplugged.Flush();
                    Thread.Sleep(1000);
                    Assert.False(File.Exists(a));
                }
            }
        }

        [Fact]
        public void KeyboardInput_PressesTheKeysInOrder_AndReleasesThemInReverse()
        {
            var action = "<Action xsi:type=\"KeyboardInput\"><KeyCode><Keys>ControlKey</Keys><Keys>C</Keys></KeyCode></Action>";
            using (var run = new ProgramRun(ProgramRun.Settings(false, "", ProgramRun.Key(3, action))))
            {
                // 0x11 up is the last of the four lines; 0x11 and 0x43 are ControlKey and C in
                // System.Windows.Forms.Keys.
                ProgramRun.Until(() => run.Errors.Contains("0x11 up"), () => run.Press("panel1", "press 3"));
                // Mono may write a line of its own, such as "Could not set X locale modifiers",
                // before them.
                Assert.Matches("(?m)^SendInput: 0x11 down\nSendInput: 0x43 down\nSendInput: 0x43 up\nSendInput: 0x11 up\n", run.Errors);
            }
        }

        [Fact]
        public void WindowsMessage_IsPostedToTheNamedWindow_AndNotWhenNoneMatches()
        {
            var toProgram = "<Action xsi:type=\"WindowsMessage\"><WindowName>Virtual key</WindowName><Message>1025</Message><WParam>7</WParam><LParam>9</LParam></Action>";
            var toNone = "<Action xsi:type=\"WindowsMessage\"><WindowName>No such window</WindowName><Message>1026</Message></Action>";
            using (var run = new ProgramRun(ProgramRun.Settings(false, "", ProgramRun.Key(20, toProgram) + ProgramRun.Key(21, toNone))))
            {
                // One reader thread handles a panel's lines in order, so when key 20's line shows,
                // key 21's press has already been handled.
                ProgramRun.Until(() => run.Errors.Contains("PostMessage"), () => run.Press("panel1", "press 21\npress 20"));
                // 1025 is 0x401, and the handle must be nonzero, so a window named Virtual key was
                // found.
                Assert.Matches("(?m)^PostMessage: 0x[1-9A-F][0-9A-F]* 0x401 0x7 0x9\n", run.Errors);
                Assert.DoesNotContain("0x402", run.Errors);
            }
        }
    }
}
