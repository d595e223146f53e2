// Stand-in for the touch panel maker's library Gardenor.Otd, for machines without a panel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Gardenor.Otd
{
    public enum DeviceNotificationType
    {
        Plug,
        Unplug
    }

    /// <summary>
    /// Panels are files in the folder named by the environment variable OTD_DEVICES: a file there
    /// is a plugged panel, and each line appended to it, "press N" or "release N", is one report.
    /// With OTD_DEVICES unset there are no panels and no notifications.
    /// </summary>
    public sealed class DeviceManager : IDisposable
    {
        private const int PollInterval = 100;
        private static readonly string Folder = Environment.GetEnvironmentVariable("OTD_DEVICES");
        private static readonly object KnownLock = new object();
        /// <summary>
        /// The panels last listed, so the folder's watcher reports only what changed since.
        /// </summary>
        private static HashSet<string> known = new HashSet<string>();

        private readonly FileStream stream;
        private volatile bool disposed;

        static DeviceManager()
        {
            if (string.IsNullOrEmpty(Folder))
            {
                return;
            }
            var watcher = new Thread(WatchFolder);
            watcher.IsBackground = true;
            watcher.Start();
        }

        /// <summary>
        /// Opens the panel's file at its end, so only lines appended from now on are reports.
        /// </summary>
        private DeviceManager(string path)
        {
            this.stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            this.stream.Seek(0, SeekOrigin.End);
            var reader = new Thread(this.ReadReports);
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Raised on the watcher's thread when a panel's file is created or deleted.
        /// </summary>
        public static event Action<DeviceNotificationType, DeviceDescription> DeviceNotificationCallback;

        /// <summary>
        /// Raised on this panel's reading thread for each report.
        /// </summary>
        public event Action<ReportVirtualKeyData> ReceiveVirtualKey;

        public static DeviceDescription[] EnumDevices()
        {
            lock (KnownLock)
            {
                known = ListPanels();
                return known.Select(path => new DeviceDescription(path)).ToArray();
            }
        }

        public static DeviceManager Create(DeviceDescription device)
        {
            return new DeviceManager(device.Path);
        }

        /// <summary>
        /// Stops reading the panel's file.
        /// </summary>
        public void Dispose()
        {
            this.disposed = true;
        }

        private static HashSet<string> ListPanels()
        {
            if (string.IsNullOrEmpty(Folder) || !Directory.Exists(Folder))
            {
                return new HashSet<string>();
            }
            return new HashSet<string>(Directory.GetFiles(Folder));
        }

        private static void WatchFolder()
        {
            while (true)
            {
                Thread.Sleep(PollInterval);
                List<string> unplugged;
                List<string> plugged;
                lock (KnownLock)
                {
                    var now = ListPanels();
                    unplugged = known.Except(now).ToList();
                    plugged = now.Except(known).ToList();
                    known = now;
                }

                var callback = DeviceNotificationCallback;
                if (callback == null)
                {
                    continue;
                }
                foreach (var path in unplugged)
                {
                    callback(DeviceNotificationType.Unplug, new DeviceDescription(path));
                }
                foreach (var path in plugged)
                {
                    callback(DeviceNotificationType.Plug, new DeviceDescription(path));
                }
            }
        }

        private void ReadReports()
        {
            using (var reader = new StreamReader(this.stream))
            {
                var line = new StringBuilder();
                while (!this.disposed)
                {
                    var c = reader.Read();
                    if (c < 0)
                    {
                        Thread.Sleep(PollInterval);
                    }
                    else if (c != '\n')
                    {
                        line.Append((char)c);
                    }
                    else
                    {
                        this.Report(line.ToString().Trim());
                        line.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Raises ReceiveVirtualKey for "press N" or "release N", N from 0 to 255. Other lines are
        /// not reports.
        /// </summary>
        private void Report(string line)
        {
            var words = line.Split(' ');
            byte keyValue;
            if (words.Length != 2 || !byte.TryParse(words[1], out keyValue))
            {
                return;
            }

            VirtualKeyStatus keyStatus;
            if (words[0] == "press")
            {
                keyStatus = VirtualKeyStatus.Press;
            }
            else if (words[0] == "release")
            {
                keyStatus = VirtualKeyStatus.Release;
            }
            else
            {
                return;
            }

            var handler = this.ReceiveVirtualKey;
            if (handler != null)
            {
                handler(new ReportVirtualKeyData(keyStatus, keyValue));
            }
        }
    }
}
