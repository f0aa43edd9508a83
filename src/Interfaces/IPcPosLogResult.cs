using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// The entries of a transaction log.
    /// </summary>
    [ComVisible(true)]
    [Guid("6346EB7D-E6F7-4780-99B6-1F38388A3275")]
    public interface IPcPosLogResult
    {
        PcPosLog[] TransactionLogs { get; set; }
    }
}
