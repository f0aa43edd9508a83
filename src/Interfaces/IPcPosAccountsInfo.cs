using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// The linked accounts of a terminal.
    /// </summary>
    [ComVisible(true)]
    [Guid("CBDC3561-E0E0-4087-BF0E-506D4099C2A0")]
    public interface IPcPosAccountsInfo
    {
        PcPosAccount[] Accounts { get; set; }
    }
}
