/*
 * Copies a core card-info result into a COM-visible object holding card data, terminal and
 * merchant ids, a status code and an order id. The parameterless constructor lets COM clients
 * create an empty instance through the ProgId.
 */
using System;
using System.Runtime.InteropServices;
using PcPosActivex.Interfaces;
using Sadad.PcPos.Core;

namespace PcPosActivex
{
    [ComVisible(true)]
    [Guid("C6897B3B-61F8-40DE-BBCC-FF23CC8E17B9")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("PcPosActivex.PcPosCardInfo")]
    public class PcPosCardInfo : IPcPosCardInfo, IPcPosStatusResultBase
    {
        public PcPosCardInfo() { }

        public PcPosCardInfo(PosCardInfoResult cardInfoResult)
        {
            CardInfo = cardInfoResult.CardInfo;
            CardInfoN16 = cardInfoResult.CardInfoN16;
            CardNo = cardInfoResult.CardNo;
            TerminalId = cardInfoResult.TerminalId;
            MerchantId = cardInfoResult.MerchantId;
            PcPosStatusCode = cardInfoResult.PcPosStatusCode;
            OrderId = cardInfoResult.OrderId;
        }

        public string CardInfo { get; set; }

        public string CardInfoN16 { get; set; }

        public string TerminalId { get; set; }

        public string MerchantId { get; set; }

        public string CardNo { get; set; }

        /// <summary>
        /// This text is not stored: each read passes the current PcPosStatusCode to
        /// Utility.ErrorMessage, so changing the code changes the text.
        /// </summary>
        public string PcPosStatus { get { return Utility.ErrorMessage(PcPosStatusCode); } }
        public int PcPosStatusCode { get; set; }

        public string OrderId { get; set; }
    }
}
