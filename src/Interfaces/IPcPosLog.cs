using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// One entry of a transaction log; all of its fields are those of IPcPosResultBase.
    /// </summary>
    [ComVisible(true)]
    [Guid("9CF46EF3-A369-409C-B914-815B9FC736EE")]
    public interface IPcPosLog
    {
    }
}
