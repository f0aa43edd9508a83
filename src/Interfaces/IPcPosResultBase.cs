using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// The fields a transaction result and a transaction log entry share.
    /// </summary>
    [ComVisible(true)]
    [Guid("28DF99CC-4DE9-4538-B6D3-AD8153902D6D")]
    public interface IPcPosResultBase
    {
        string ResponseCode { get; set; }
        string Amount { get; set; }
        string CardNo { get; set; }
        string TransactionDate { get; set; }
        string Rrn { get; set; }
        string TransactionType { get; set; }
        string TransactionNo { get; set; }
        string TransactionTime { get; set; }
        string ResponseCodeMessage { get; set; }
    }
}
