// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>A terminal's own details.</summary>
    public class PosDevice
    {
        public string Header { get; set; }
        public string MerchantName { get; set; }
        public string IpAddress { get; set; }
        public string Port { get; set; }
        public string TerminalId { get; set; }
        public string MerchantId { get; set; }
        public string BrandModel { get; set; }
    }
}
