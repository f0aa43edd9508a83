// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>The terminal's answer to a card read.</summary>
    public class PosCardInfoResult
    {
        public string CardInfo { get; set; }
        public string CardInfoN16 { get; set; }
        public string CardNo { get; set; }
        public string TerminalId { get; set; }
        public string MerchantId { get; set; }
        public int PcPosStatusCode { get; set; }
        public string OrderId { get; set; }
    }
}
