/*
 * Declares the dispatch interface a COM client implements to receive the control's events. Each
 * method takes one result object, except discovery, which takes a string of devices. Late-bound
 * clients match events by DispId, so changing a number breaks clients bound to it.
 */
using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// The control's COM source interface: one method for each event the control raises.
    /// </summary>
    [ComVisible(true)]
    [Guid("6098EDBF-56CC-4FE7-907E-581CFC9DD669")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IComEvents
    {
        [DispId(1)]
        void OnPosDiscoveryEvent(string devices);

        [DispId(2)]
        void OnSaleResultEvent(PcPosTransactionResult pResult);

        [DispId(3)]
        void OnBillPaymentResultEvent(PcPosTransactionResult pResult);

        [DispId(4)]
        void OnInquiriedIdentifiedResultEvent(PcPosTransactionResult pResult);

        [DispId(5)]
        void OnGovernmentInquiriedIdentifiedResultEvent(PcPosTransactionResult pResult);

        [DispId(6)]
        void OnCardInfoResultEvent(PcPosCardInfo pCardInfo);

        [DispId(7)]
        void OnLogResultEvent(PcPosLogResult pLogs);

        [DispId(8)]
        void OnPosDeviceInfoResultEvent(PcPosDeviceInfo pDeviceInfo);

        [DispId(9)]
        void OnAccountInfoResultEvent(PcPosAccountsInfo pAccountsInfo);
    }
}
