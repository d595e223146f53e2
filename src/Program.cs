/*
 * Starts the receiver. It sets the working directory to the executable's folder, applies the
 * autorun flags, and loads the settings, possibly handing over to an elevated copy. It returns
 * early on -nowindow or when another instance holds the named mutex. The mutex stays owned until
 * the message loop ends, which keeps a second instance out.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Gardenor.Client.VirtualKey
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            System.Environment.CurrentDirectory
                = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            var argList = new List<string>();
            argList.AddRange(args);

            MainForm.AnalysisAutorunSetting(ref argList);
            var setting = MainForm.ConfirmSetting(ref argList);
            if (setting == null)
            {
                return;
            }

            // Checked after ConfirmSetting, so -nowindow still reaches an elevated copy, which
            // also exits here.
            if (MainForm.IsNoWindow(ref argList))
            {
                return;
            }

            bool newly;
            using (var mutex = new System.Threading.Mutex(true, "VirtualKeyRun", out newly))
            {
                if (!newly)
                {
                    return;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm().SetVirtualKeySetting(setting));
            }
        }
    }
}
