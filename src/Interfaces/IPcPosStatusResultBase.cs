using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// The status and order id every result carries.
    /// </summary>
    [ComVisible(true)]
    [Guid("D6B42D2F-8109-4E29-8A03-C1F96867C084")]
    public interface IPcPosStatusResultBase
    {
        string PcPosStatus { get; }
        int PcPosStatusCode { get; set; }
        string OrderId { get; set; }
    }
}
