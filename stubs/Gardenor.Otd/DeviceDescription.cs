// Stand-in for the touch panel maker's library Gardenor.Otd, for machines without a panel.
namespace Gardenor.Otd
{
    /// <summary>
    /// Names one panel. Here a panel is a file, and its path is the device path.
    /// </summary>
    public sealed class DeviceDescription
    {
        public DeviceDescription(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }
    }
}
