// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>The journal fields a search can match, named as the fields of PosLogResult.</summary>
    public enum SearchParam
    {
        TransactionType,
        Amount,
        CardNo,
        Rrn,
        TransactionNo,
        TransactionDate,
        TransactionTime,
        ResponseCode
    }
}
