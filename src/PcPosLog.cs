/*
 * Holds one transaction log entry as a COM-visible object by copying nine string fields from a
 * core log item. The parameterless constructor lets COM clients create it empty.
 */
using System;
using System.Runtime.InteropServices;
using PcPosActivex.Interfaces;

namespace PcPosActivex
{
    [ComVisible(true)]
    [Guid("D0045297-BA86-4123-8EDF-4AF40E4DD51C")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("PcPosActivex.PcPosLog")]
    public class PcPosLog : IPcPosLog, IPcPosResultBase
    {
        public PcPosLog() { }

        /// <summary>
        /// Copies each field across unchanged; this class has no status code or order id, which are
        /// carried by the containing PcPosLogResult instead.
        /// </summary>
        public PcPosLog(Sadad.PcPos.Core.PosLogResult item)
        {
            Amount = item.Amount;
            CardNo = item.CardNo;
            ResponseCode = item.ResponseCode;
            ResponseCodeMessage = item.ResponseCodeMessage;
            Rrn = item.Rrn;
            TransactionDate = item.TransactionDate;
            TransactionNo = item.TransactionNo;
            TransactionTime = item.TransactionTime;
            TransactionType = item.TransactionType;
        }

        public string ResponseCode { get; set; }

        public string Amount { get; set; }

        public string CardNo { get; set; }

        public string TransactionDate { get; set; }
        public string Rrn { get; set; }

        public string TransactionType { get; set; }

        public string TransactionNo { get; set; }

        public string TransactionTime { get; set; }

        public string ResponseCodeMessage { get; set; }
    }
}
