/*
 * Declares everything COM clients can set and call on the control. The example client first sets
 * connection and request values through the properties, then starts an operation. Most operations
 * come as a Sync method that returns its result and an Async twin that returns nothing. The Async
 * form's result can therefore only reach the client through the events IComEvents declares.
 */
using System;
using System.Runtime.InteropServices;

namespace PcPosActivex.Interfaces
{
    /// <summary>
    /// The control's COM default interface: the control has no class interface, so COM clients
    /// reach only what is declared here.
    /// </summary>
    [ComVisible(true)]
    [Guid("BC477F65-E772-4372-B5FD-A044F869AE27")]
    public interface IPcPosActivex
    {
        #region Properties

        /// <summary>
        /// The members form the interface's slots in this order under a fixed GUID. New members go
        /// at the end, because reordering or removing members breaks clients built against the
        /// interface.
        /// </summary>
        string LogPath { get; set; }
        string PcPosDllVersion { get; }
        string ComPortName { get; set; }
        int ConnectionType { get; set; }
        int DeviceType { get; set; }
        string Ip { get; set; }
        int Port { get; set; }
        string SerialNo { get; set; }
        string RetryTimeOut { get; set; }
        string ResponseTimeout { get; set; }
        string Amount { get; set; }

        #endregion

        #region Methods

        bool SetOrderId(string orderId);
        bool SetSaleId(string saleId);
        bool SetCardInfo(string cardInfo);
        void SetBillInfo(string billId, string payId);
        bool SetMultiMerchantsData(string multiMerchantValue, int multiAccountMode);
        bool SetMultiMerchantsDataWithIban(string terminalId, string merchantId, string multiMerchantValue,
                                           int multiAccountMode);
        bool SetSearchParam(string listSearchCodeValue);
        void AbortOperation();
        PcPosCardInfo SyncCardInfo();
        void AsyncCardInfo();
        void StartGettingCardInfo();
        void StopGettingCardInfo();
        PcPosTransactionResult SyncSaleTransaction();
        void AsyncSaleTransaction();
        PcPosTransactionResult SyncBillPaymentTransaction();
        void AsyncBillPaymentTransaction();
        PcPosTransactionResult SyncFoodBasket();
        void AsyncFoodBasket();
        PcPosTransactionResult SyncFoodSafety();
        void AsyncFoodSafety();
        PcPosTransactionResult SyncFixedDutyTransaction();
        void AsyncFixedDutyTransaction();
        /// <summary>
        /// COM has no overloads, so the type library exporter gives this overload and the later
        /// ones a decorated name, such as SyncFixedDutyTransaction_2. Script clients must call them
        /// by that name.
        /// </summary>
        PcPosTransactionResult SyncFixedDutyTransaction(int providerId, int serviceCode, int count, string orderId);
        void AsyncFixedDutyTransaction(int providerId, int serviceCode, int count, string orderId);
        PcPosTransactionResult SyncInquiriedIdentifiedTransaction();
        void AsyncInquiriedIdentifiedTransaction();
        PcPosTransactionResult SyncGovernmentInquiriedIdentifiedTransaction();
        void AsyncGovernmentInquiriedIdentifiedTransaction();
        PcPosTransactionResult SyncGovernmentInquiriedIdentifiedTransaction(string saleIdsInfo, string orderId);
        void AsyncGovernmentInquiriedIdentifiedTransaction(string saleIdsInfo, string orderId);
        PcPosLogResult SyncLastTransactions(int count, int type);
        void AsyncLastTransactions(int count, int type);
        PcPosLogResult SyncLastTransactionsV2(int count, int type);
        void AsyncLastTransactionsV2(int count, int type);
        PcPosLogResult SyncSearch();
        void AsyncSearch();
        PcPosDeviceInfo SyncGetPosDeviceInfo();
        void AsyncGetPosDeviceInfo();
        PcPosAccountsInfo SyncGetAccounts();
        void AsyncGetAccounts();
        void PcPosSearchPos(int port, int timeout);
        /// <summary>
        /// The example client calls this first, before setting any property.
        /// </summary>
        void NewPcPos();
        string GetSerialPort();

        #endregion
    }
}
