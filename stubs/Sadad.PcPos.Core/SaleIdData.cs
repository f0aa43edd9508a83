// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>One item of a government identified sale.</summary>
    public class SaleIdData
    {
        public SaleIdData(int providerId, string saleId, decimal amount, RowType rowType)
        {
            ProviderId = providerId;
            SaleId = saleId;
            Amount = amount;
            RowType = rowType;
        }

        public int ProviderId { get; set; }
        public string SaleId { get; set; }
        public decimal Amount { get; set; }
        public RowType RowType { get; set; }
    }
}
