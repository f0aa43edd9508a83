/*
 * Exposes a payment-terminal core object to COM hosts such as scripts and legacy applications. A
 * host must call NewPcPos first: it creates the core object, which holds every setting behind the
 * properties, and subscribes this control to the core's result events. Until then, every
 * forwarding property and operation fails with a NullReferenceException. Most operations come in
 * pairs: the Sync form returns a wrapped result, and the Async form returns at once and later
 * re-raises the core's callback, wrapped, through this control's events. Terminal discovery uses a
 * separate object and reports its devices as a JSON string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Sadad.PcPos.Core;
using Sadad.PcPos.Core.Jobs;
using Sadad.Newtonsoft.Json;
using PcPosActivex.Interfaces;

namespace PcPosActivex
{
    /// <summary>
    /// COM registration: with no class interface, hosts see only IPcPosActivex as the default
    /// interface, IComEvents as the event source and the ProgId for creating the object by name.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("24AF1275-4E31-4F79-AD99-80AD5945066A")]
    [ProgId("PcPosActivex.PcPosActivexControl")]
    [ComVisibleAttribute(true)]
    [ComDefaultInterfaceAttribute(typeof(IPcPosActivex))]
    [ComSourceInterfaces(typeof(IComEvents))]
    public class PcPosActivexControl: IPcPosActivex, IObjectSafety
    {
        /// <summary>
        /// Bit flags of the standard IObjectSafety options, combinable with bitwise OR; the safety
        /// methods below report and accept none of them.
        /// </summary>
        [Serializable]
        [Flags]
        [ComVisibleAttribute(true)]
        public enum ObjectSafetyOptions
        {
            InterfacesafeForUntrustedCaller = 0x00000001,
            InterfacesafeForUntrustedData = 0x00000002,
            InterfaceUsesDispex = 0x00000004,
            InterfaceUsesSecurityManager = 0x00000008
        }

        #region Fields

        /// <summary>
        /// The core object behind nearly every property and operation; it is null until NewPcPos
        /// runs and is replaced on each later call.
        /// </summary>
        PcPosBusiness _pcPos;
        /// <summary>
        /// The discovery object from the most recent PcPosSearchPos call; it is kept apart from
        /// _pcPos, so a search needs no NewPcPos call.
        /// </summary>
        PcPosDiscovery _pcPosSearch;

        #endregion

        #region Events
       
        /// <summary>
        /// Each event below is raised only from the private handlers in the Events Handling region,
        /// after the core's data has been wrapped in a COM-facing result object.
        /// </summary>
        public event PcPosDiscoveryEvent OnPosDiscoveryEvent;
        public event PcPosResultEvent OnSaleResultEvent;
        public event PcPosResultEvent OnBillPaymentResultEvent;
        public event PcPosResultEvent OnInquiriedIdentifiedResultEvent;
        public event PcPosResultEvent OnGovernmentInquiriedIdentifiedResultEvent;
        public event PcPosCardInfoResultEvent OnCardInfoResultEvent;
        public event PcPosLogResultEvent OnLogResultEvent;
        public event PcPosDeviceInfoResultEvent OnPosDeviceInfoResultEvent;
        public event PcPosAccountsInfoResultEvent OnAccountInfoResultEvent;

        #endregion

        #region Constructors
        /// <summary>
        /// Only sets the log path and makes sure its folder exists; it does not create the core
        /// object, so NewPcPos is still required.
        /// </summary>
        public PcPosActivexControl()
        {
            // Built from the roaming application-data folder, so the path differs per Windows
            // user.
            LogPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Sadad\\PcPos\\Log\\PcPosActivexLog.Dat";
            // Appending "\..\" to the file path names the folder that holds the log file, so the
            // file name itself is never created as a folder.
            if (!Directory.Exists(LogPath + "\\..\\"))
            {
                Directory.CreateDirectory(LogPath + "\\..\\");
            }
        }

        #endregion

        #region Public Properties

        public string LogPath { get; set; }

        /// <summary>
        /// Reads the version of this control's own assembly, not the version of the core library.
        /// </summary>
        public string PcPosDllVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string ComPortName
        {
            get
            {
                return _pcPos.ComPortName;
            }
            set
            {
                _pcPos.ComPortName = value;
            }
        }

        /// <summary>
        /// Maps the core enum to a plain int for COM callers: 0 for a serial port and 1 for
        /// Ethernet.
        /// </summary>
        public int ConnectionType
        {
            get
            {
                // Any core value other than SerialPort reads back as 1.
                return _pcPos.ConnectionType == PcPosConnectionType.SerialPort ? 0 : 1;
            }
            set
            {
                // Values other than 0 and 1 are ignored, so the previous connection type stays in
                // effect.
                if (value == 0)
                {
                    _pcPos.ConnectionType = PcPosConnectionType.SerialPort;
                }
                else if (value == 1)
                {
                    _pcPos.ConnectionType = PcPosConnectionType.Ethernet;
                }
            }
        }

        public int DeviceType
        {
            get
            {
                return (int)_pcPos.DeviceType;
            }
            set
            {
                // The int is cast without a range check, so an undefined number is passed to the
                // core unchanged.
                _pcPos.DeviceType = (DeviceType)value;
            }
        }

        public string Ip
        {
            get
            {
                return _pcPos.Ip;
            }
            set
            {
                _pcPos.Ip = value;
            }
        }

        public int Port
        {
            get
            {
                return _pcPos.Port;
            }
            set
            {
                _pcPos.Port = value;
            }
        }

        public string SerialNo
        {
            get
            {
                return _pcPos.SerialNo;
            }
            set
            {
                _pcPos.SerialNo = value;
            }
        }

        /// <summary>
        /// Exposes the core's int array as a comma-separated string, for example "5000,5000,5000".
        /// </summary>
        public string RetryTimeOut
        {
            get
            {
                try
                {
                    // If the conversion throws (for example, when the core array is null), the
                    // catch below returns the three-value default without logging.
                    return string.Join(",", Array.ConvertAll(_pcPos.RetryTimeOut, IntToString));
                }
                catch (Exception)
                {
                    return "5000,5000,5000";
                }
            }
            set
            {
                try
                {
                    // Each part goes through StringToInt, so non-numeric parts become 0: "3000,
                    // x,7000" becomes [3000, 0, 7000]. The catch is reached mainly on a null
                    // value, which then restores [5000, 5000, 5000].
                    var retryTimeout = value.Split(',');
                    _pcPos.RetryTimeOut = Array.ConvertAll(retryTimeout, StringToInt);

                }
                catch (Exception exception)
                {
                    Utility.LogPcPos(exception);
                    _pcPos.RetryTimeOut = new[] { 5000, 5000, 5000 };
                }
            }
        }

        /// <summary>
        /// Same format as RetryTimeOut, with the defaults {180000, 5000, 5000} used when the
        /// conversion fails. Unlike RetryTimeOut, the getter here logs the exception.
        /// </summary>
        public string ResponseTimeout
        {
            get
            {
                try
                {
                    return string.Join(",", Array.ConvertAll(_pcPos.ResponseTimeOut, IntToString));
                }
                catch (Exception exception)
                {
                    Utility.LogPcPos(exception);
                    return "180000,5000,5000";
                }
            }
            set
            {
                try
                {
                    var responseTimeout = value.Split(',');
                    _pcPos.ResponseTimeOut = Array.ConvertAll(responseTimeout, StringToInt);
                }
                catch (Exception exception)
                {
                    Utility.LogPcPos(exception);
                    _pcPos.ResponseTimeOut = new[] { 180000, 5000, 5000 };
                }
            }
        }

        public string Amount
        {
            get
            {
                return _pcPos.Amount;
            }
            set
            {
                _pcPos.Amount = value;
            }
        }
        #endregion

        #region Private Methods

        private void ResetFields()
        {
        }

        #endregion

        #region Events Handling

        [ComVisible(false)]
        void OnPosDiscovery(object sender, DiscoveryResult discoveryResult)
        {
            try
            {
                // The device list is turned into JSON so that a COM host receives one plain string
                // instead of a managed collection.
                var devices = JsonConvert.SerializeObject(discoveryResult.Devices);
                // Raised only when a handler is attached; any failure here or in the handler is
                // logged and not passed back to the discovery object.
                if (OnPosDiscoveryEvent != null) OnPosDiscoveryEvent(devices);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Runs on the core's sale callback. Wrapping the result, raising the event and calling
        /// ResetFields all sit in one try block, so an exception from the host's handler is logged
        /// here instead of reaching the core.
        /// </summary>
        [ComVisible(false)]
        void OnSaleResult(object sender, PosResult e)
        {
            try
            {
                var pcPosTransactionResult = new PcPosTransactionResult(e);
                if (OnSaleResultEvent != null) OnSaleResultEvent(pcPosTransactionResult);
                ResetFields();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Bill-payment counterpart of OnSaleResult: same wrap, raise and log-and-swallow steps.
        /// </summary>
        [ComVisible(false)]
        void OnBillPaymentResult(object sender, PosResult e)
        {
            try
            {
                var pcPosTransactionResult = new PcPosTransactionResult(e);
                if (OnBillPaymentResultEvent != null) OnBillPaymentResultEvent(pcPosTransactionResult);
                ResetFields();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Inquiry counterpart of OnSaleResult, driven by the core's
        /// OnInquiriedIdentifiedSaleResult event.
        /// </summary>
        [ComVisible(false)]
        void OnInquiriedIdentifiedResult(object sender, PosResult e)
        {
            try
            {
                var pcPosTransactionResult = new PcPosTransactionResult(e);
                if (OnInquiriedIdentifiedResultEvent != null) OnInquiriedIdentifiedResultEvent(pcPosTransactionResult);
                ResetFields();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Government-inquiry counterpart of OnSaleResult, driven by the core's
        /// OnGovernmentInquiriedIdentifiedSaleResult event.
        /// </summary>
        [ComVisible(false)]
        void OnGovernmentInquiriedIdentifiedResult(object sender, PosResult e)
        {
            try
            {
                var pcPosTransactionResult = new PcPosTransactionResult(e);

                if (OnGovernmentInquiriedIdentifiedResultEvent != null)
                    OnGovernmentInquiriedIdentifiedResultEvent(pcPosTransactionResult);
                ResetFields();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Wraps the core card data for COM; a failure to wrap it means the host gets no card event
        /// for that callback.
        /// </summary>
        [ComVisible(false)]
        private void OnCardInfoResult(object sender, PosCardInfoResult e)
        {
            try
            {
                var pcPosCardInfo = new PcPosCardInfo(e);
                if (OnCardInfoResultEvent != null) OnCardInfoResultEvent(pcPosCardInfo);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        [ComVisible(false)]
        private void OnLogResult(object sender, PosLogsResult e)
        {
            // Declared outside the try block so the catch can tell a failed conversion from a
            // failure in the host's handler.
            PcPosLogResult pcPosLogResult = null;
            try
            {
                pcPosLogResult = new PcPosLogResult(e);
                if (OnLogResultEvent != null) OnLogResultEvent(pcPosLogResult);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                // A result that was built has reached the handler already: only a failed build is replaced.
                if (pcPosLogResult != null) return;
                // The fallback holds a single empty log entry but keeps the core's status code and
                // order id, so the host still learns how the request ended. An exception thrown by
                // the handler on this second raise leaves the catch block.
                pcPosLogResult = new PcPosLogResult(new PcPosLog[] { new PcPosLog() })
                                                 {
                                                     PcPosStatusCode = e.PcPosStatusCode,
                                                     OrderId = e.OrderId
                                                 };
                if (OnLogResultEvent != null) OnLogResultEvent(pcPosLogResult);
            }
        }

        /// <summary>
        /// Wraps the device description for COM; exceptions are logged and swallowed, and no event
        /// is raised when wrapping fails.
        /// </summary>
        [ComVisible(false)]
        private void OnPosDeviceInfoResult(object sender, PosDevice e)
        {
            try
            {
                var pcPosDeviceInfo = new PcPosDeviceInfo(e);
                if (OnPosDeviceInfoResultEvent != null) OnPosDeviceInfoResultEvent(pcPosDeviceInfo);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Wraps the account data for COM in the same way; exceptions are logged and swallowed.
        /// </summary>
        [ComVisible(false)]
        private void OnAccountInfoResult(object sender, PosAccount e)
        {
            try
            {
                var pcPosAccountsInfo = new PcPosAccountsInfo(e);
                if (OnAccountInfoResultEvent != null) OnAccountInfoResultEvent(pcPosAccountsInfo);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the core's own answer. Nothing is caught here, so a call made before NewPcPos
        /// throws to the host.
        /// </summary>
        public bool SetOrderId(string orderId)
        {
            return _pcPos.SetOrderId(orderId);
        }

        public bool SetSaleId(string saleId)
        {
            return _pcPos.SetSaleId(saleId);
        }

        public bool SetCardInfo(string cardInfo)
        {
            return _pcPos.SetCardInfo(cardInfo);
        }

        public void SetBillInfo(string billId, string payId)
        {
            _pcPos.SetBillInfo(billId, payId);
        }

        /// <summary>
        /// Expects "index:value" pairs separated by commas. For example, "1:5000,2:3000" gives two
        /// entries, Index 1 with Value "5000" and Index 2 with Value "3000". Empty parts are not
        /// removed, so a trailing comma makes the value lookup throw; that failure, a non-numeric
        /// index or a null string is logged and returns false.
        /// </summary>
        public bool SetMultiMerchantsData(string multiMerchantValue, int multiAccountMode)
        {
            try
            {
                var merchants = multiMerchantValue.Split(',');
                var multiAccountPosDeviders = new List<MultiAccountPosDevider>();

                foreach (var merchant in merchants)
                {
                    var merchantPosDevider = new MultiAccountPosDevider()
                    {
                        Index = int.Parse(merchant.Split(':')[0]),
                        Value = merchant.Split(':')[1]
                    };
                    multiAccountPosDeviders.Add(merchantPosDevider);
                }
                // The validation code the core writes back is discarded; the caller sees only the
                // boolean.
                int multiMerchantValidationCode = 0;

                // The int mode is cast to the core enum without a range check.
                return _pcPos.SetMultiAccountsData(multiAccountPosDeviders, (MultiAccountMode)multiAccountMode,
                                                   out multiMerchantValidationCode);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                return false;
            }
        }

        /// <summary>
        /// Same format as SetMultiMerchantsData, except that the first field of each pair is an
        /// IBAN string taken as-is. The terminal and merchant ids go straight to the core, and a
        /// parse failure is logged and returns false.
        /// </summary>
        public bool SetMultiMerchantsDataWithIban(string terminalId,
                                                   string merchantId,
                                                   string multiMerchantValue,
                                                   int multiAccountMode)
        {
            try
            {
                var merchants = multiMerchantValue.Split(',');
                var multiMerchantPosDeviders = new List<MultiAccountPosDeviderEx>();

                foreach (var merchant in merchants)
                {
                    var merchantPosDevider = new MultiAccountPosDeviderEx
                                                 {
                                                     Iban = merchant.Split(':')[0],
                                                     Value = merchant.Split(':')[1]
                                                 };
                    multiMerchantPosDeviders.Add(merchantPosDevider);
                }
                int multiMerchantValidationCode = 0;

                return _pcPos.SetMultiAccountsData(terminalId, merchantId, multiMerchantPosDeviders,
                                                   (MultiAccountMode)multiAccountMode, out multiMerchantValidationCode);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                return false;
            }
        }

        /// <summary>
        /// Expects "code:value" pairs separated by commas, for example "3:abc,5:xyz". Empty parts
        /// are skipped, so ",3:abc," still yields one entry. Returns true once the core has the
        /// dictionary, and false on any parse failure.
        /// </summary>
        public bool SetSearchParam(string listSearchCodeValue)
        {
            try
            {
                var searchCodes = listSearchCodeValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                var searchParamCodes = new Dictionary<SearchParam, string>();

                foreach (var searchCode in searchCodes)
                {
                    // Empty fields are dropped here too, so "3:" leaves one element and value[1]
                    // throws; that is caught and returns false.
                    var value = searchCode.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    // Dictionary.Add throws on a repeated code, so "3:a,3:b" returns false instead
                    // of keeping either value.
                    searchParamCodes.Add((SearchParam)int.Parse(value[0]), value[1]);
                }
                _pcPos.SetSearchParam(searchParamCodes);
                return true;
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                return false;
            }
        }

        public void AbortOperation()
        {
            _pcPos.AbortPcPosOperation();
        }

        /// <summary>
        /// Blocks until the core returns card data. The exception is logged and then rethrown with
        /// "throw;", which keeps its original stack for the COM caller.
        /// </summary>
        public PcPosCardInfo SyncCardInfo()
        {
            try
            {
                return new PcPosCardInfo(_pcPos.SyncCardInfo());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Starts the read and returns; the data comes back later through the core's
        /// OnCardInfoResult, which OnCardInfoResult re-raises as OnCardInfoResultEvent.
        /// </summary>
        public void AsyncCardInfo()
        {
            try
            {
                _pcPos.AsyncCardInfo();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Forwards to the core, logging and rethrowing any failure.
        /// </summary>
        public void StartGettingCardInfo()
        {
            try
            {
                _pcPos.StartGettingCardInfo();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Unlike the start call, a failure here is logged and swallowed, so stopping never throws
        /// to the host.
        /// </summary>
        public void StopGettingCardInfo()
        {
            try
            {
                _pcPos.StopGettingCardInfo();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Sale settings such as Amount, SetOrderId and SetSaleId must already be on the core
        /// object, because this overload passes no arguments of its own.
        /// </summary>
        public PcPosTransactionResult SyncSaleTransaction()
        {
            try
            {
                return new PcPosTransactionResult(_pcPos.SyncSaleTransaction());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Returns once the core accepts the request; the sale result arrives through the core's
        /// OnSaleResult and is re-raised as OnSaleResultEvent.
        /// </summary>
        public void AsyncSaleTransaction()
        {
            try
            {
                _pcPos.AsyncSaleTransaction();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Uses whatever SetBillInfo last stored on the core object.
        /// </summary>
        public PcPosTransactionResult SyncBillPaymentTransaction()
        {
            try
            {
                return new PcPosTransactionResult(_pcPos.SyncBillPaymentTransaction());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// The bill-payment result is delivered through the core's OnBillPaymentResult and
        /// re-raised as OnBillPaymentResultEvent.
        /// </summary>
        public void AsyncBillPaymentTransaction()
        {
            try
            {
                _pcPos.AsyncBillPaymentTransaction();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Same log-and-rethrow wrapper as the other Sync operations, with the core's result
        /// wrapped for COM.
        /// </summary>
        public PcPosTransactionResult SyncFoodBasket()
        {
            try
            {
                return new PcPosTransactionResult(_pcPos.SyncFoodBasket());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Forwards to the core and rethrows after logging; nothing here sets up a result of its
        /// own.
        /// </summary>
        public void AsyncFoodBasket()
        {
            try
            {
                _pcPos.AsyncFoodBasket();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Same Sync pattern: the core result is wrapped in a PcPosTransactionResult before being
        /// returned.
        /// </summary>
        public PcPosTransactionResult SyncFoodSafety()
        {
            try
            {
                return new PcPosTransactionResult(_pcPos.SyncFoodSafety());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Forwards to the core, logging and rethrowing any failure.
        /// </summary>
        public void AsyncFoodSafety()
        {
            try
            {
                _pcPos.AsyncFoodSafety();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// This overload relies on settings already on the core object; the overload below passes
        /// provider, service code, count and order id directly.
        /// </summary>
        public PcPosTransactionResult SyncFixedDutyTransaction()
        {
            try
            {
                return new PcPosTransactionResult(_pcPos.SyncFixedDutyTransaction());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        public void AsyncFixedDutyTransaction()
        {
            try
            {
                _pcPos.AsyncFixedDutyTransaction();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// The four arguments go to the core unchanged, with no checks here.
        /// </summary>
        public PcPosTransactionResult SyncFixedDutyTransaction(int providerId,
                                                               int serviceCode,
                                                               int count,
                                                               string orderId)
        {
            try
            {
                return
                    new PcPosTransactionResult(_pcPos.SyncFixedDutyTransaction(providerId, serviceCode, count, orderId));
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Async counterpart of the four-argument overload, with the same log-and-rethrow handling.
        /// </summary>
        public void AsyncFixedDutyTransaction(int providerId, int serviceCode, int count, string orderId)
        {
            try
            {
                _pcPos.AsyncFixedDutyTransaction(providerId, serviceCode, count, orderId);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Uses the settings already on the core object, such as those from SetSaleId and Amount.
        /// </summary>
        public PcPosTransactionResult SyncInquiriedIdentifiedTransaction()
        {
            try
            {
                return new PcPosTransactionResult(_pcPos.SyncInquiriedIdentifiedTransaction());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// The result arrives through the core's OnInquiriedIdentifiedSaleResult and is re-raised
        /// as OnInquiriedIdentifiedResultEvent.
        /// </summary>
        public void AsyncInquiriedIdentifiedTransaction()
        {
            try
            {
                _pcPos.AsyncInquiriedIdentifiedTransaction();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Parameterless form: it relies on core state, whereas the overload below builds the sale
        /// ids from a string.
        /// </summary>
        public PcPosTransactionResult SyncGovernmentInquiriedIdentifiedTransaction()
        {
            try
            {
                return new PcPosTransactionResult(_pcPos.SyncGovernmentInquiriedIdentifiedTransaction());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// The result is re-raised as OnGovernmentInquiriedIdentifiedResultEvent.
        /// </summary>
        public void AsyncGovernmentInquiriedIdentifiedTransaction()
        {
            try
            {
                _pcPos.AsyncGovernmentInquiriedIdentifiedTransaction();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Expects "providerId:saleId:amount" items separated by commas. A single item sends its
        /// sale id and its amount string as-is, with no provider list and no use of the provider
        /// id. Two or more items are sent as a provider list with a summed amount and an empty sale
        /// id.
        /// </summary>
        public PcPosTransactionResult SyncGovernmentInquiriedIdentifiedTransaction(string saleIdsInfo, string orderId)
        {
            try
            {
                var saleIdItems = saleIdsInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string amount = "";
                string saleId = "";
                SaleIdProvider saleIdProvider = null;

                if (saleIdItems.Length == 1)
                {
                    // Empty fields are removed by the split, so "1::500" shrinks to two parts and
                    // item[2] throws; the exception is logged and rethrown.
                    var item = saleIdItems[0].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    saleId = item[1];
                    amount = item[2];
                }
                else
                {
                    var saleIdProviderItems = new List<SaleIdData>();
                    // Worked example: "1:A:1000,2:B:2500" gives two EISupply rows and a total of
                    // 3500, sent as amount "3500".
                    decimal totalAmount = 0;
                    foreach (var saleIdItem in saleIdItems)
                    {
                        var item = saleIdItem.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        var providerId = int.Parse(item[0]);
                        var itemAmount = decimal.Parse(item[2]);
                        saleIdProviderItems.Add(new SaleIdData(providerId, item[1], itemAmount, RowType.EISupply));
                        totalAmount += itemAmount;
                    }
                    // When the sum is zero or less, amount stays empty. An input with no items
                    // also reaches this branch, with an empty provider list.
                    if (totalAmount > 0)
                    {
                        // decimal.Parse above and ToString here both use the current culture, so
                        // the separators must match the host's locale.
                        amount = totalAmount.ToString();
                    }
                    saleIdProvider = new SaleIdProvider(saleIdProviderItems);
                }

                return
                    new PcPosTransactionResult(_pcPos.SyncGovernmentInquiriedIdentifiedTransaction(amount, saleId,
                                                                                                    saleIdProvider,
                                                                                                    orderId));
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Parses saleIdsInfo exactly as the Sync overload does, then starts the request without
        /// waiting for its result.
        /// </summary>
        public void AsyncGovernmentInquiriedIdentifiedTransaction(string saleIdsInfo, string orderId)
        {
            try
            {
                var saleIdItems = saleIdsInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string amount = "";
                string saleId = "";
                SaleIdProvider saleIdProvider = null;

                if (saleIdItems.Length == 1)
                {
                    var item = saleIdItems[0].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    saleId = item[1];
                    amount = item[2];
                }
                else
                {
                    var saleIdProviderItems = new List<SaleIdData>();
                    decimal totalAmount = 0;
                    foreach (var saleIdItem in saleIdItems)
                    {
                        var item = saleIdItem.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        var providerId = int.Parse(item[0]);
                        var itemAmount = decimal.Parse(item[2]);
                        saleIdProviderItems.Add(new SaleIdData(providerId, item[1], itemAmount, RowType.EISupply));
                        totalAmount += itemAmount;
                    }
                    if (totalAmount > 0)
                    {
                        amount = totalAmount.ToString();
                    }
                    saleIdProvider = new SaleIdProvider(saleIdProviderItems);
                }

                // The result is re-raised through OnGovernmentInquiriedIdentifiedResultEvent.
                _pcPos.AsyncGovernmentInquiriedIdentifiedTransaction(amount, saleId, saleIdProvider,
                                                                      orderId);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Stores the count as a string on the core object and maps the int type to a
        /// LogTransactionType. For example, an undefined type 99 makes GetName return null, so Sale
        /// is used.
        /// </summary>
        public PcPosLogResult SyncLastTransactions(int count, int type)
        {
            try
            {
                _pcPos.LastTransactionCount = count.ToString();
                string transactionType = Enum.GetName(typeof(LogTransactionType), type);
                if (string.IsNullOrEmpty(transactionType))
                {
                    transactionType = LogTransactionType.Sale.ToString();
                }
                // The name is parsed back into the enum, so a defined number ends up as its own
                // enum value.
                _pcPos.LastTransactionType = (LogTransactionType)Enum.Parse(typeof(LogTransactionType), transactionType, true);

                return new PcPosLogResult(_pcPos.SyncTransactionLogs());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Same count and type setup as SyncLastTransactions; the logs come back through the core's
        /// OnLogResult, which OnLogResult re-raises.
        /// </summary>
        public void AsyncLastTransactions(int count, int type)
        {
            try
            {
                _pcPos.LastTransactionCount = count.ToString();
                string transactionType = Enum.GetName(typeof(LogTransactionType), type);
                if (string.IsNullOrEmpty(transactionType))
                {
                    transactionType = LogTransactionType.Sale.ToString();
                }
                _pcPos.LastTransactionType = (LogTransactionType)Enum.Parse(typeof(LogTransactionType), transactionType, true);

                _pcPos.AsyncTransactionLogs();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Same setup as SyncLastTransactions, but it reads through the core's V2 log call.
        /// </summary>
        public PcPosLogResult SyncLastTransactionsV2(int count, int type)
        {
            try
            {
                _pcPos.LastTransactionCount = count.ToString();
                string transactionType = Enum.GetName(typeof(LogTransactionType), type);
                if (string.IsNullOrEmpty(transactionType))
                {
                    transactionType = LogTransactionType.Sale.ToString();
                }
                _pcPos.LastTransactionType = (LogTransactionType)Enum.Parse(typeof(LogTransactionType), transactionType, true);

                return new PcPosLogResult(_pcPos.SyncTransactionLogsV2());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// V2 counterpart of AsyncLastTransactions, with the same fallback to Sale for undefined
        /// types.
        /// </summary>
        public void AsyncLastTransactionsV2(int count, int type)
        {
            try
            {
                _pcPos.LastTransactionCount = count.ToString();
                string transactionType = Enum.GetName(typeof(LogTransactionType), type);
                if (string.IsNullOrEmpty(transactionType))
                {
                    transactionType = LogTransactionType.Sale.ToString();
                }
                _pcPos.LastTransactionType = (LogTransactionType)Enum.Parse(typeof(LogTransactionType), transactionType, true);

                _pcPos.AsyncTransactionLogsV2();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Passes no criteria of its own; SetSearchParam is the only member here that hands search
        /// codes to the core.
        /// </summary>
        public PcPosLogResult SyncSearch()
        {
            try
            {
                return new PcPosLogResult(_pcPos.SyncSearch());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Starts the search and returns; failures are logged and rethrown.
        /// </summary>
        public void AsyncSearch()
        {
            try
            {
                _pcPos.AsyncSearch();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace how device info is obtained; the base version wraps
        /// the core result.
        /// </summary>
        public virtual PcPosDeviceInfo SyncGetPosDeviceInfo()
        {
            try
            {
                return new PcPosDeviceInfo(_pcPos.SyncGetPosDeviceInfo());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// The device info comes back through the core's OnPosDeviceInfoResult and is re-raised as
        /// OnPosDeviceInfoResultEvent.
        /// </summary>
        public virtual void AsyncGetPosDeviceInfo()
        {
            try
            {
                _pcPos.AsyncGetPosDeviceInfo();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Virtual, like the device-info pair; it wraps the core's account data for COM.
        /// </summary>
        public virtual PcPosAccountsInfo SyncGetAccounts()
        {
            try
            {
                return new PcPosAccountsInfo(_pcPos.SyncGetAccounts());
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// The accounts come back through the core's OnAccountInfoResult and are re-raised as
        /// OnAccountInfoResultEvent.
        /// </summary>
        public virtual void AsyncGetAccounts()
        {
            try
            {
                _pcPos.AsyncGetAccounts();
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
                throw;
            }
        }

        /// <summary>
        /// Creates a fresh discovery object on every call and subscribes OnPosDiscovery to it. A
        /// zero port or timeout is replaced with 100 or 1000: PcPosSearchPos(0, 0) searches with
        /// 100 and 1000. Failures are logged and swallowed, so the host gets no exception.
        /// </summary>
        public void PcPosSearchPos(int port, int timeout)
        {
            try
            {
                _pcPosSearch = new PcPosDiscovery();
                _pcPosSearch.OnSearchPcPos += OnPosDiscovery;
                // Runs in Sync mode with no cancellation token, so the call blocks until the
                // search ends and cannot be cancelled from here.
                _pcPosSearch.SearchPcPos(port == 0 ? 100 : port, timeout == 0 ? 1000 : timeout, PcPosOperationMode.Sync,
                                         (JobCancellationTokenSource)null);
            }
            catch (Exception exception)
            {
                Utility.LogPcPos(exception);
            }
        }

        /// <summary>
        /// Must run before any property or transaction call. Each call builds a new core object, so
        /// every setting made through the properties or Set methods is lost and has to be set
        /// again.
        /// </summary>
        public void NewPcPos()
        {
            try
            {
                // Replaces the path set by the constructor with one whose file name differs.
                LogPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Sadad\\PcPos\\Log\\PcPosActiveLog.Dat";
                if (!Directory.Exists(LogPath + "\\..\\"))
                {
                    Directory.CreateDirectory(LogPath + "\\..\\");
                }
                _pcPos = new PcPosBusiness();
                // Each core callback is mapped to its handler here; without these subscriptions,
                // the Async operations would never raise this control's events.
                _pcPos.OnSaleResult += OnSaleResult;
                _pcPos.OnBillPaymentResult += OnBillPaymentResult;
                _pcPos.OnInquiriedIdentifiedSaleResult += OnInquiriedIdentifiedResult;
                _pcPos.OnGovernmentInquiriedIdentifiedSaleResult += OnGovernmentInquiriedIdentifiedResult;
                _pcPos.OnCardInfoResult += OnCardInfoResult;
                _pcPos.OnLogResult += OnLogResult;
                _pcPos.OnPosDeviceInfoResult += OnPosDeviceInfoResult;
                _pcPos.OnAccountInfoResult += OnAccountInfoResult;
            }
            catch (Exception exception)
            {
                // Logging is itself guarded, so a failure to write the log cannot stop the message
                // box from showing.
                try
                {
                    Utility.LogPcPos(exception);
                }
                catch
                {

                }
                // Shows a fixed, modal message box; the call blocks until the user closes it and
                // returns no error to the host.
                MessageBox.Show("انتخاب پورت سریال ارتباطی   مورد نظر الزامیست.");
            }
        }

        /// <summary>
        /// Lists the serial port names known to the system, for example "COM1,COM3", or an empty
        /// string when there are none. It does not touch the core object, so it works before
        /// NewPcPos.
        /// </summary>
        public string GetSerialPort()
        {
            return string.Join(",", SerialPort.GetPortNames());
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Trims each part before parsing and turns anything that is not a whole int into 0: " 7000
        /// " gives 7000, and "7s" gives 0.
        /// </summary>
        private static int StringToInt(string input)
        {
            int temp;
            if (!int.TryParse(input.Trim(), out temp)) { return 0; }
            return temp;
        }
        private string IntToString(int input)
        {
            return input.ToString();
        }
        #endregion

        #region Security

        /// <summary>
        /// Reports zero for both the supported and the enabled safety options for every interface
        /// id, and always returns S_OK.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions,
                                             out int pdwEnabledOptions)
        {
            // Not safe for untrusted callers or data: a page must not drive payments or read cards
            // unless the host itself allows controls that are not marked safe.
            ObjectSafetyOptions options = 0;
            pdwSupportedOptions = (int)options;
            pdwEnabledOptions = (int)options;
            return 0;
        }

        /// <summary>
        /// Worked example: mask 3 with enabled 0 asks for nothing, so the result is S_OK; mask 1
        /// with enabled 1 returns E_FAIL.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask,
                                             int dwEnabledOptions)
        {
            // E_FAIL for any option a host asks to enable: none is supported.
            return (dwOptionSetMask & dwEnabledOptions) == 0 ? 0 : unchecked((int)0x80004005);
        }

        #endregion

        #region ComVisibles-Delegates

        /// <summary>
        /// These delegate types give the events their signatures; they are hidden from COM, while
        /// the events still reach hosts through the source interface.
        /// </summary>
        [ComVisible(false)]
        public delegate void PcPosDiscoveryEvent(string devices);

        [ComVisible(false)]
        public delegate void PcPosResultEvent(PcPosTransactionResult pResult);

        [ComVisible(false)]
        public delegate void PcPosCardInfoResultEvent(PcPosCardInfo pCardInfo);

        [ComVisible(false)]
        public delegate void PcPosLogResultEvent(PcPosLogResult pLogs);

        [ComVisible(false)]
        public delegate void PcPosDeviceInfoResultEvent(PcPosDeviceInfo pDeviceInfo);

        [ComVisible(false)]
        public delegate void PcPosAccountsInfoResultEvent(PcPosAccountsInfo pAccountsInfo);

        #endregion
    }
}
