/*
 * COM view of one linked bank account: its IBAN and the row number it is listed under.
 */
using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// One linked bank account.
    /// </summary>
    [ComVisible(true)]
    [Guid("CF7309A3-7355-4E50-8AEC-763EF5A5B9DC")]
    public interface IPcPosAccount
    {
        string Iban { get; set; }
        int RowNo { get; set; }
    }
}
