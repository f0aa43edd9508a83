/*
 * Converts a core accounts result into a COM-visible object with a status code, an order id and an
 * array of account entries. The status text is looked up from the code each time it is read.
 */
using System;
using System.Runtime.InteropServices;
using PcPosActivex.Interfaces;
using Sadad.PcPos.Core;

namespace PcPosActivex
{
    [ComVisible(true)]
    [Guid("ECFAFD5F-9CC4-4536-A002-38E60F4D5466")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("PcPosActivex.PcPosAccountsInfo")]
    public class PcPosAccountsInfo : IPcPosAccountsInfo, IPcPosStatusResultBase
    {
        public PcPosAccountsInfo() { }

        public PcPosAccountsInfo(PosAccount posAccount)
        {
            PcPosStatusCode = posAccount.PcPosStatusCode;
            OrderId = posAccount.OrderId;
            // The array is sized from Accounts.Count and filled in enumeration order, so three
            // accounts land at indexes 0 to 2.
            Accounts = new PcPosAccount[posAccount.Accounts.Count];
            int count = 0;
            foreach (Account anAccount in posAccount.Accounts)
            {
                Accounts[count++] = new PcPosAccount(anAccount.Iban, anAccount.RowNo);
            }
        }
        public PcPosAccount[] Accounts { get; set; }
        public string PcPosStatus { get { return Utility.ErrorMessage(PcPosStatusCode); } }
        public int PcPosStatusCode { get; set; }
        public string OrderId { get; set; }


    }
}
