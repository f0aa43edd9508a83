// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>The terminal's answer to a payment, with the request's status.</summary>
    public class PosResult : PosLogResult
    {
        public string TerminalId { get; set; }
        public string MerchantId { get; set; }
        public int PcPosStatusCode { get; set; }
        public string OrderId { get; set; }
    }
}
