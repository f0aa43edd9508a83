// Stand-in for the outside card-terminal library (see README): not project code.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sadad.PcPos.Core
{
    /// <summary>
    /// Sends each request to the terminal as one JSON line and reads its answer as one JSON line.
    /// </summary>
    public class PcPosBusiness
    {
        #region Fields

        const int CardReadPause = 1000;

        string orderId, saleId, cardInfo, billId, payId, sharesTerminalId, sharesMerchantId;
        object shares;
        MultiAccountMode accountMode;
        Dictionary<SearchParam, string> searchParams;
        IDisposable connection;
        bool aborted;
        CancellationTokenSource cardReading;

        #endregion

        #region Events

        public event EventHandler<PosResult> OnSaleResult;
        public event EventHandler<PosResult> OnBillPaymentResult;
        public event EventHandler<PosResult> OnInquiriedIdentifiedSaleResult;
        public event EventHandler<PosResult> OnGovernmentInquiriedIdentifiedSaleResult;
        public event EventHandler<PosCardInfoResult> OnCardInfoResult;
        public event EventHandler<PosLogsResult> OnLogResult;
        public event EventHandler<PosDevice> OnPosDeviceInfoResult;
        public event EventHandler<PosAccount> OnAccountInfoResult;

        #endregion

        #region Settings

        public PcPosConnectionType ConnectionType { get; set; }
        public DeviceType DeviceType { get; set; }
        public string Ip { get; set; }
        public int Port { get; set; }
        public string ComPortName { get; set; }
        public string SerialNo { get; set; }
        public int[] RetryTimeOut { get; set; } = { 5000, 5000, 5000 };
        public int[] ResponseTimeOut { get; set; } = { 180000, 5000, 5000 };
        public string Amount { get; set; }
        public string LastTransactionCount { get; set; }
        public LogTransactionType LastTransactionType { get; set; }

        #endregion

        #region Request Values

        public bool SetOrderId(string value)
        {
            orderId = value;
            return !string.IsNullOrEmpty(value);
        }

        public bool SetSaleId(string value)
        {
            saleId = value;
            return !string.IsNullOrEmpty(value);
        }

        public bool SetCardInfo(string value)
        {
            cardInfo = value;
            return !string.IsNullOrEmpty(value);
        }

        public void SetBillInfo(string bill, string pay)
        {
            billId = bill;
            payId = pay;
        }

        public bool SetMultiAccountsData(List<MultiAccountPosDevider> deviders, MultiAccountMode mode,
                                         out int validationCode)
        {
            return StoreShares(deviders, deviders.Select(d => d.Value), null, null, mode, out validationCode);
        }

        public bool SetMultiAccountsData(string terminalId, string merchantId, List<MultiAccountPosDeviderEx> deviders,
                                         MultiAccountMode mode, out int validationCode)
        {
            return StoreShares(deviders, deviders.Select(d => d.Value), terminalId, merchantId, mode, out validationCode);
        }

        public void SetSearchParam(Dictionary<SearchParam, string> parameters)
        {
            searchParams = parameters;
        }

        /// <summary>
        /// Validation code 1: no share; 2: a share's value is not a positive number.
        /// </summary>
        bool StoreShares(object deviders, IEnumerable<string> values, string terminalId, string merchantId,
                         MultiAccountMode mode, out int validationCode)
        {
            decimal value;
            validationCode = !values.Any() ? 1 : values.All(v => decimal.TryParse(v, out value) && value > 0) ? 0 : 2;
            if (validationCode != 0) return false;
            shares = deviders;
            sharesTerminalId = terminalId;
            sharesMerchantId = merchantId;
            accountMode = mode;
            return true;
        }

        #endregion

        #region Sync Requests

        public PosCardInfoResult SyncCardInfo() { return Send<PosCardInfoResult>("CardInfo"); }
        public PosResult SyncSaleTransaction() { return Send<PosResult>("Sale"); }
        public PosResult SyncBillPaymentTransaction() { return Send<PosResult>("Bill"); }
        public PosResult SyncFoodBasket() { return Send<PosResult>("FoodBasket"); }
        public PosResult SyncFoodSafety() { return Send<PosResult>("FoodSafety"); }
        public PosResult SyncFixedDutyTransaction() { return Send<PosResult>("FixedDuty"); }
        public PosResult SyncInquiriedIdentifiedTransaction() { return Send<PosResult>("Identified"); }
        public PosResult SyncGovernmentInquiriedIdentifiedTransaction() { return Send<PosResult>("Government"); }
        public PosLogsResult SyncTransactionLogs() { return Send<PosLogsResult>("Logs"); }
        public PosLogsResult SyncTransactionLogsV2() { return Send<PosLogsResult>("Logs"); }
        public PosLogsResult SyncSearch() { return Send<PosLogsResult>("Search"); }
        public PosDevice SyncGetPosDeviceInfo() { return Send<PosDevice>("Device"); }
        public PosAccount SyncGetAccounts() { return Send<PosAccount>("Accounts"); }

        public PosResult SyncFixedDutyTransaction(int providerId, int serviceCode, int count, string order)
        {
            return Send<PosResult>("FixedDuty", new { ProviderId = providerId, ServiceCode = serviceCode,
                                                     ServiceCount = count, OrderId = order });
        }

        public PosResult SyncGovernmentInquiriedIdentifiedTransaction(string amount, string sale,
                                                                     SaleIdProvider saleIdProvider, string order)
        {
            return Send<PosResult>("Government", new { Amount = amount, SaleId = sale,
                                                      Items = saleIdProvider == null ? null : saleIdProvider.Items,
                                                      OrderId = order });
        }

        /// <summary>
        /// Failing to connect, no answer in time or an abort comes back as the result's status code.
        /// </summary>
        T Send<T>(string job, object details = null)
        {
            var request = JObject.FromObject(new
            {
                Job = job, Amount, OrderId = orderId, SaleId = saleId, CardInfo = cardInfo, BillId = billId,
                PayId = payId, Shares = shares, SharesTerminalId = sharesTerminalId,
                SharesMerchantId = sharesMerchantId, AccountMode = accountMode, Count = LastTransactionCount,
                LogType = LastTransactionType.ToString(), Search = searchParams
            });
            if (details != null) request.Merge(JObject.FromObject(details));
            int status = Utility.CouldNotConnect;
            aborted = false;
            try
            {
                var stream = Connect();
                status = Utility.NoAnswer;
                var writer = new StreamWriter(stream);
                writer.WriteLine(request.ToString(Formatting.None));
                writer.Flush();
                return JObject.Parse(new StreamReader(stream).ReadLine()).ToObject<T>();
            }
            catch (Exception)
            {
                return JObject.FromObject(new { PcPosStatusCode = aborted ? Utility.Aborted : status,
                                                OrderId = request["OrderId"] }).ToObject<T>();
            }
            finally
            {
                var current = connection;
                connection = null;
                if (current != null) current.Dispose();
            }
        }

        Stream Connect()
        {
            if (ConnectionType == PcPosConnectionType.SerialPort)
            {
                var port = new SerialPort(ComPortName) { ReadTimeout = ResponseTimeOut[0], WriteTimeout = RetryTimeOut[0] };
                connection = port;
                port.Open();
                return port.BaseStream;
            }
            var client = new TcpClient { ReceiveTimeout = ResponseTimeOut[0] };
            connection = client;
            if (!client.ConnectAsync(Ip, Port).Wait(RetryTimeOut[0])) throw new TimeoutException();
            return client.GetStream();
        }

        #endregion

        #region Async Requests

        void Run<T>(Func<T> job, Action<T> raise)
        {
            ThreadPool.QueueUserWorkItem(state => raise(job()));
        }

        public void AsyncCardInfo() { Run(SyncCardInfo, r => OnCardInfoResult?.Invoke(this, r)); }
        public void AsyncSaleTransaction() { Run(SyncSaleTransaction, r => OnSaleResult?.Invoke(this, r)); }
        public void AsyncBillPaymentTransaction() { Run(SyncBillPaymentTransaction, r => OnBillPaymentResult?.Invoke(this, r)); }
        public void AsyncFoodBasket() { Run(SyncFoodBasket, r => OnSaleResult?.Invoke(this, r)); }
        public void AsyncFoodSafety() { Run(SyncFoodSafety, r => OnSaleResult?.Invoke(this, r)); }
        public void AsyncFixedDutyTransaction() { Run(SyncFixedDutyTransaction, r => OnSaleResult?.Invoke(this, r)); }
        public void AsyncTransactionLogs() { Run(SyncTransactionLogs, r => OnLogResult?.Invoke(this, r)); }
        public void AsyncTransactionLogsV2() { Run(SyncTransactionLogsV2, r => OnLogResult?.Invoke(this, r)); }
        public void AsyncSearch() { Run(SyncSearch, r => OnLogResult?.Invoke(this, r)); }
        public void AsyncGetPosDeviceInfo() { Run(SyncGetPosDeviceInfo, r => OnPosDeviceInfoResult?.Invoke(this, r)); }
        public void AsyncGetAccounts() { Run(SyncGetAccounts, r => OnAccountInfoResult?.Invoke(this, r)); }

        public void AsyncInquiriedIdentifiedTransaction()
        {
            Run(SyncInquiriedIdentifiedTransaction, r => OnInquiriedIdentifiedSaleResult?.Invoke(this, r));
        }

        public void AsyncGovernmentInquiriedIdentifiedTransaction()
        {
            Run(SyncGovernmentInquiriedIdentifiedTransaction, r => OnGovernmentInquiriedIdentifiedSaleResult?.Invoke(this, r));
        }

        public void AsyncFixedDutyTransaction(int providerId, int serviceCode, int count, string order)
        {
            Run(() => SyncFixedDutyTransaction(providerId, serviceCode, count, order), r => OnSaleResult?.Invoke(this, r));
        }

        public void AsyncGovernmentInquiriedIdentifiedTransaction(string amount, string sale,
                                                                  SaleIdProvider saleIdProvider, string order)
        {
            Run(() => SyncGovernmentInquiriedIdentifiedTransaction(amount, sale, saleIdProvider, order),
                r => OnGovernmentInquiriedIdentifiedSaleResult?.Invoke(this, r));
        }

        #endregion

        #region Abort and Card Reading

        public int AbortPcPosOperation()
        {
            aborted = true;
            var current = connection;
            if (current != null) current.Dispose();
            return Utility.Aborted;
        }

        /// <summary>
        /// Reads cards one after another, pausing between reads, until StopGettingCardInfo.
        /// </summary>
        public void StartGettingCardInfo()
        {
            var reading = cardReading = new CancellationTokenSource();
            new Thread(() =>
            {
                do
                {
                    var card = SyncCardInfo();
                    if (reading.IsCancellationRequested) return;
                    OnCardInfoResult?.Invoke(this, card);
                }
                while (!reading.Token.WaitHandle.WaitOne(CardReadPause));
            }) { IsBackground = true }.Start();
        }

        public void StopGettingCardInfo()
        {
            if (cardReading != null) cardReading.Cancel();
            AbortPcPosOperation();
        }

        #endregion
    }
}
