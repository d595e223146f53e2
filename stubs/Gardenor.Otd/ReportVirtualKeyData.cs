// Stand-in for the touch panel maker's library Gardenor.Otd, for machines without a panel.
namespace Gardenor.Otd
{
    public enum VirtualKeyStatus
    {
        Press,
        Release
    }

    /// <summary>
    /// One report of a panel: a virtual key went down or came up.
    /// </summary>
    public sealed class ReportVirtualKeyData
    {
        public ReportVirtualKeyData(VirtualKeyStatus keyStatus, byte keyValue)
        {
            this.KeyStatus = keyStatus;
            this.KeyValue = keyValue;
        }

        public VirtualKeyStatus KeyStatus { get; private set; }
        public byte KeyValue { get; private set; }
    }
}
