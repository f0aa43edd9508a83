// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>One journal entry of the terminal.</summary>
    public class PosLogResult
    {
        public string ResponseCode { get; set; }
        public string ResponseCodeMessage { get; set; }
        public string Amount { get; set; }
        public string CardNo { get; set; }
        public string Rrn { get; set; }
        public string TransactionDate { get; set; }
        public string TransactionTime { get; set; }
        public string TransactionNo { get; set; }
        public string TransactionType { get; set; }
    }
}
