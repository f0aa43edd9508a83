/*
 * Wraps a list of transaction logs for COM clients together with a status code and an order id,
 * turning each core log item into a PcPosLog.
 */
using System;
using System.Runtime.InteropServices;
using PcPosActivex.Interfaces;
using Sadad.PcPos.Core;

namespace PcPosActivex
{
    [ComVisible(true)]
    [Guid("80309A0F-4F51-4A02-97FB-31F72B48B88D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("PcPosActivex.PcPosLogResult")]
    public class PcPosLogResult : IPcPosLogResult, IPcPosStatusResultBase
    {
        public PcPosLogResult() { }

        /// <summary>
        /// Keeps the caller's array reference without copying it, and leaves PcPosStatusCode at 0
        /// and OrderId null.
        /// </summary>
        public PcPosLogResult(PcPosLog[] logs)
        {
            TransactionLogs = logs;
        }

        public PcPosLogResult(PosLogsResult posLogsResult)
        {
            PcPosStatusCode = posLogsResult.PcPosStatusCode;
            OrderId = posLogsResult.OrderId;
            // The array is sized from Items.Count and filled in enumeration order, so an empty
            // Items list gives an empty array rather than null.
            TransactionLogs = new PcPosLog[posLogsResult.Items.Count];
            int count = 0;
            foreach (PosLogResult aLog in posLogsResult.Items)
            {
                TransactionLogs[count++] = new PcPosLog(aLog);
            }
        }

        public PcPosLog[] TransactionLogs { get; set; }

        public string PcPosStatus { get { return Utility.ErrorMessage(PcPosStatusCode); } }

        public int PcPosStatusCode { get; set; }

        public string OrderId { get; set; }

    }
}
