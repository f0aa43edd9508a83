/*
 * COM view of one terminal's details: header, merchant name, address, port, terminal and merchant
 * ids and brand model. Equals compares two such records.
 */
using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// One terminal's details.
    /// </summary>
    [ComVisible(true)]
    [Guid("90425E85-9EEB-46F8-AF79-4ED159B3DABA")]
    public interface IPcPosDeviceInfo
    {
        string Header { get; set; }
        string MerchantName { get; set; }
        string IpAddress { get; set; }
        string Port { get; set; }
        string TerminalId { get; set; }
        string MerchantId { get; set; }
        string BrandModel { get; set; }
        bool Equals(PcPosDeviceInfo other);
    }
}
