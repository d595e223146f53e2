/*
 * Drives a MainForm inside the test process: Start writes a settings file with the given context
 * menu items into the test's own temporary folder, loads it through XmlSerializeHelper and hands
 * it to SetVirtualKeySetting, and each test then clicks menu items found by their text. Autorun
 * checks read the OtdVirtualKey value under the machine's Run key. Parallel runs are turned off
 * for the assembly, so tests that share that value and the application's open forms never overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Gardenor.Common.Helpers;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gardenor.Client.VirtualKey.Tests
{
    /// <summary>
    /// The tray program in this process: a settings file read as ConfirmSetting reads it, given to
    /// a MainForm as Program gives it, and its menu items clicked.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "VirtualKeyTest" + Guid.NewGuid().ToString("N"));

        public MainFormTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void Start_MenuHoldsTheFilesItemsInOrder_AndAClickRunsTheItemsAction()
        {
            var touched = Path.Combine(this.folder, "a.txt");
            using (var form = this.Start(ProgramRun.MenuItem("A", ProgramRun.CommandLine("touch", touched)) + ProgramRun.MenuItem("B", "")))
            {
                // Separators become "-" so the expected list shows where the one separator falls:
                // after the file's items and before the three fixed ones.
                var texts = form.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(item => item is ToolStripSeparator ? "-" : item.Text);
                Assert.Equal(new[] { "A", "B", "-", "Start automatically", "About", "Exit" }, texts);

                // B has no Action, so clicking it first checks that an item without one neither
                // throws nor stops A from running.
                Item(form, "B").PerformClick();
                Item(form, "A").PerformClick();
                // The command runs in its own process, so the test polls for the file for up to 30
                // seconds.
                ProgramRun.Until(() => File.Exists(touched), null);
            }
        }

        [Fact]
        public void CommandLine_StartsFileNameWithArguments_AndDoesNotWait()
        {
            var touched = Path.Combine(this.folder, "late.txt");
            var chatty = Path.Combine(this.folder, "chatty.txt");
            // Chatty writes more than a pipe holds to both outputs, then reads its input to the end.
            var chattyCommand = "-c \"head -c 200000 /dev/zero &amp;&amp; head -c 200000 /dev/zero &gt;&amp;2 &amp;&amp; cat &amp;&amp; touch " + chatty + "\"";
            using (var form = this.Start(ProgramRun.MenuItem("Late", ProgramRun.CommandLine("sh", "-c \"sleep 2; touch " + touched + "\""))
                + ProgramRun.MenuItem("Chatty", ProgramRun.CommandLine("sh", chattyCommand))))
            {
                Item(form, "Late").PerformClick();
                // Late sleeps 2 seconds before touching, so the file is absent here only if the
                // click returns without waiting for the process.
                Assert.False(File.Exists(touched));
                ProgramRun.Until(() => File.Exists(touched), null);

                Item(form, "Chatty").PerformClick();
                // The touch runs only after both writes finish and cat reaches the end of its
                // input, so the file appears only if no output is left blocked in a full pipe.
                ProgramRun.Until(() => File.Exists(chatty), null);
            }
        }

        [Fact]
        public void Flags_LastOneWins_AndNoWindowIsTakenOut()
        {
            // Flags match in any case and the last one wins: -NoAutorun after -autorun leaves no
            // Run value, and the unknown -x stays while both flags are taken out.
            var args = new List<string> { "-autorun", "-x", "-NoAutorun" };
            MainForm.AnalysisAutorunSetting(ref args);
            Assert.Null(RunValue());
            Assert.Equal(new[] { "-x" }, args);

            args = new List<string> { "-noautorun", "-AUTORUN", "-NoWindow" };
            MainForm.AnalysisAutorunSetting(ref args);
            Assert.Equal(Application.ExecutablePath, RunValue());
            // IsNoWindow removes -NoWindow as it reports it, so a second call on the same list
            // returns false.
            Assert.True(MainForm.IsNoWindow(ref args));
            Assert.Empty(args);
            Assert.False(MainForm.IsNoWindow(ref args));

            MainForm.SetAutorunRun(false);
        }

        [Fact]
        public void StartAutomatically_TogglesTheRunValueAndItsCheck()
        {
            using (var run = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                // With false, DeleteValue does not throw when the value is absent; starting
                // without it makes the first form's check start clear.
                run.DeleteValue("OtdVirtualKey", false);
            }
            using (var form = this.Start(""))
            {
                var item = (ToolStripMenuItem)Item(form, "Start automatically");
                Assert.False(item.Checked);
                item.PerformClick();
                Assert.Equal(Application.ExecutablePath, RunValue());
                Assert.True(item.Checked);
            }
            using (var form = this.Start(""))
            {
                var item = (ToolStripMenuItem)Item(form, "Start automatically");
                // A second form picks up the value the first click wrote.
                Assert.True(item.Checked);
                item.PerformClick();
                Assert.Null(RunValue());
                Assert.False(item.Checked);
            }
        }

        [Fact]
        public void About_ShowsTheStripAndTheCopyright_AndEnterClosesIt()
        {
            // This Windows Forms timer ticks on this thread only while a message loop runs, here
            // the About dialog's modal loop, during which PerformClick has not returned.
            using (var form = this.Start(""))
            using (var timer = new Timer())
            {
                AboutForm shown = null;
                string[] texts = null;
                timer.Tick += (sender, e) =>
                    {
                        timer.Stop();
                        shown = Application.OpenForms.OfType<AboutForm>().Single();
                        texts = shown.Controls.Cast<Control>().Select(control => control.Text).ToArray();
                        // Enter clicks the AcceptButton.
                        shown.AcceptButton.PerformClick();
                    };
                timer.Start();
                Item(form, "About").PerformClick();

                // Because shown is set once PerformClick returns, the tick must have run while the
                // dialog was open.
                Assert.Equal(new[] { "Gardenor", "Virtual key receiver" }, new[] { shown.Company, shown.ProductDescription });
                Assert.Contains("Gardenor LLC 2012(c)", texts);
                Assert.False(shown.Visible);
            }
        }

        [Fact]
        public void Exit_EndsTheProgram()
        {
            // No using block here: Exit has to dispose the form.
            var form = this.Start("");
            using (var timer = new Timer())
            {
                timer.Tick += (sender, e) =>
                    {
                        timer.Stop();
                        Item(form, "Exit").PerformClick();
                    };
                timer.Start();
                // Run returns only when the loop ends, after the tick clicks Exit.
                Application.Run(form);
            }
            Assert.True(form.IsDisposed);
        }

        private static ToolStripItem Item(MainForm form, string text)
        {
            return form.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == text);
        }

        private static string RunValue()
        {
            using (var run = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                return run.GetValue("OtdVirtualKey") as string;
            }
        }

        private MainForm Start(string menuItems)
        {
            // Start does not show the form, so clicks go straight to its ContextMenuStrip items.
            var path = Path.Combine(this.folder, VirtualKeySetting.DefaultFileName);
            File.WriteAllText(path, ProgramRun.Settings(false, menuItems, ""));
            return new MainForm().SetVirtualKeySetting(XmlSerializeHelper.LoadFromFile<VirtualKeySetting>(path));
        }
    }
}
