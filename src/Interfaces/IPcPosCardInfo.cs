/*
 * COM view of one card read: the card's data in two forms, its card number, and the terminal and
 * merchant ids.
 */
using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// The fields of a card read.
    /// </summary>
    [ComVisible(true)]
    [Guid("2D527825-4DA3-4A34-A606-46273618EF0A")]
    public interface IPcPosCardInfo
    {
        string CardInfo { get; set; }
        string CardInfoN16 { get; set; }
        string TerminalId { get; set; }
        string MerchantId { get; set; }
        string CardNo { get; set; }
    }
}
