using System;
using System.Runtime.InteropServices;
using PcPosActivex.Interfaces;
using Sadad.PcPos.Core;

namespace PcPosActivex
{
    /// <summary>
    /// COM-visible result of a payment: the terminal's answer, the terminal and merchant it came
    /// from, and the request's status and order id.
    /// </summary>
    [ComVisible(true)]
    [Guid("FC951261-BC17-4504-8E9C-D5DD5649A5EE")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("PcPosActivex.PcPosTransactionResult")]
    public class PcPosTransactionResult : IPcPosResultBase, IPcPosStatusResultBase
    {
        public PcPosTransactionResult() { }

        /// <summary>
        /// Copies every field from the core result; the status text is derived from the code.
        /// </summary>
        public PcPosTransactionResult(PosResult posResult)
        {
            ResponseCode = posResult.ResponseCode;
            ResponseCodeMessage = posResult.ResponseCodeMessage;
            Amount = posResult.Amount;
            CardNo = posResult.CardNo;
            Rrn = posResult.Rrn;
            TransactionDate = posResult.TransactionDate;
            TransactionTime = posResult.TransactionTime;
            TransactionNo = posResult.TransactionNo;
            TransactionType = posResult.TransactionType;
            TerminalId = posResult.TerminalId;
            MerchantId = posResult.MerchantId;
            PcPosStatusCode = posResult.PcPosStatusCode;
            OrderId = posResult.OrderId;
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

        public string TerminalId { get; set; }

        public string MerchantId { get; set; }

        public string PcPosStatus { get { return Utility.ErrorMessage(PcPosStatusCode); } }

        public int PcPosStatusCode { get; set; }

        public string OrderId { get; set; }
    }
}
