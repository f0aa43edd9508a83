/*
 * Holds one account entry, an IBAN and its row number, as a COM-visible object that
 * PcPosAccountsInfo creates for each account it copies.
 */
using System;
using System.Runtime.InteropServices;
using PcPosActivex.Interfaces;

namespace PcPosActivex
{
    [ComVisible(true)]
    [Guid("A627521A-65FA-4B13-8304-34861562B074")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("PcPosActivex.PcPosAccount")]
    public class PcPosAccount : IPcPosAccount
    {
        public PcPosAccount(string iban, int rowNo)
        {
            Iban = iban;
            RowNo = rowNo;
        }

        public string Iban { get; set; }
        public int RowNo { get; set; }
    }
}
