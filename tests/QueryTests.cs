/*
 * Checks the control's queries against its own test terminal: single and repeated card reads, the
 * journal by type and by search pairs, device details, linked accounts and discovery by port. It
 * also covers aborting a sale that waits at the terminal, the serial port list and the
 * IObjectSafety answers. It shows how status codes tell an unanswered request apart from one that
 * never connected. Journal tests first create entries with sales and a bill payment, since each
 * test gets a new terminal.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PcPosActivex.Interfaces;
using Xunit;

namespace PcPosActivex.Tests
{
    public class QueryTests : ControlTest
    {
        [Fact]
        public void CardReadSyncAsyncAndUntilStopped()
        {
            // The card number comes back masked, and the N16 form checked next has 16 characters.
            Assert.Equal("603799******1234", Control.SyncCardInfo().CardNo);
            var raised = Raised<PcPosCardInfo>(h => Control.OnCardInfoResultEvent += r => h(r), Control.AsyncCardInfo);
            Assert.Equal(16, raised.CardInfoN16.Length);

            int reads = 0;
            // Reads arrive through event callbacks, so the count uses Interlocked; this handler
            // counts every read once StartGettingCardInfo runs.
            Control.OnCardInfoResultEvent += card => Interlocked.Increment(ref reads);
            Control.StartGettingCardInfo();
            Assert.True(SpinWait.SpinUntil(() => reads >= 3, 10000));
            Control.StopGettingCardInfo();
            // After StopGettingCardInfo no further read should arrive, and 1500 ms with no new
            // read shows the loop has ended.
            var stoppedAt = reads;
            Thread.Sleep(1500);
            Assert.Equal(stoppedAt, reads);
        }

        [Fact]
        public void LastTransactionsAreTheNewestOfTheTypeAsked()
        {
            foreach (var amount in new[] { "1000", "2000", "3000" })
            {
                Control.Amount = amount;
                Control.SyncSaleTransaction();
            }
            Control.SetBillInfo("1234567890123", "1250012345");
            Control.SyncBillPaymentTransaction();

            // Type 0 gives the sales newest first, cut to the count: of 1000, 2000 and 3000, only
            // 3000 and 2000.
            var sales = Control.SyncLastTransactions(2, 0).TransactionLogs;
            Assert.Equal(new[] { "3000", "2000" }, sales.Select(l => l.Amount));
            // Type 1 picks out the single bill payment; type 9 with count 5 is expected to give
            // three entries, not all four.
            Assert.Equal("BillPayment", Control.SyncLastTransactionsV2(5, 1).TransactionLogs.Single().TransactionType);
            Assert.Equal(3, Control.SyncLastTransactions(5, 9).TransactionLogs.Length);
            Action<Action<PcPosLogResult>> subscribe = h => Control.OnLogResultEvent += r => h(r);
            Assert.Equal("3000", Raised(subscribe, () => Control.AsyncLastTransactions(1, 0)).TransactionLogs.Single().Amount);
            Assert.Equal("12500000", Raised(subscribe, () => Control.AsyncLastTransactionsV2(1, 1)).TransactionLogs.Single().Amount);
        }

        [Fact]
        public void SearchFindsTheEntriesThatMatchEveryPair()
        {
            Control.Amount = "1000";
            var rrn = Control.SyncSaleTransaction().Rrn;
            Control.SyncSaleTransaction();
            // The number before the colon matches SearchParam by position, so 3 is Rrn, 1 Amount
            // and 7 ResponseCode. An entry must match every pair: one entry by RRN, then both 1000
            // sales with code 00.
            Assert.True(Control.SetSearchParam("3:" + rrn));
            Assert.Equal(rrn, Control.SyncSearch().TransactionLogs.Single().Rrn);
            Assert.True(Control.SetSearchParam("1:1000,7:00"));
            var raised = Raised<PcPosLogResult>(h => Control.OnLogResultEvent += r => h(r), Control.AsyncSearch);
            Assert.Equal(2, raised.TransactionLogs.Length);
            // A key that is not a number is refused.
            Assert.False(Control.SetSearchParam("rrn:1"));
        }

        [Fact]
        public void DeviceInfoComesBackWithTheMerchantNameNormalized()
        {
            // The raw name is expected back as "Ali ' s shop", and the port comes back as the
            // control's port in text.
            Terminal.MerchantName = "Ali 7\u001Fهs shop";
            var device = Control.SyncGetPosDeviceInfo();
            Assert.Equal("Ali ' s shop", device.MerchantName);
            Assert.Equal(Control.Port.ToString(), device.Port);
            var raised = Raised<PcPosDeviceInfo>(h => Control.OnPosDeviceInfoResultEvent += r => h(r),
                                                 Control.AsyncGetPosDeviceInfo);
            // The async reply is expected to equal the sync one through Equals.
            Assert.True(device.Equals(raised));
        }

        [Fact]
        public void LinkedAccountsComeWithTheirRowNumbers()
        {
            var accounts = Control.SyncGetAccounts().Accounts;
            // Accounts keep the terminal's IBAN order and are numbered from 1, the row numbers the
            // multi-account sale uses.
            Assert.Equal(Terminal.Ibans, accounts.Select(a => a.Iban));
            Assert.Equal(new[] { 1, 2 }, accounts.Select(a => a.RowNo));
            var raised = Raised<PcPosAccountsInfo>(h => Control.OnAccountInfoResultEvent += r => h(r),
                                                   Control.AsyncGetAccounts);
            Assert.Equal(2, raised.Accounts.Length);
        }

        [Fact]
        public void DiscoveryFindsTheTerminalOnItsPortOnly()
        {
            Action<Action<string>> subscribe = h => Control.OnPosDiscoveryEvent += r => h(r);
            // Discovery reports JSON text: the terminal's port yields its id, and a port with no
            // listener yields an empty array, with a short timeout.
            Assert.Contains("\"TerminalId\":\"10000001\"", Raised(subscribe, () => Control.PcPosSearchPos(Control.Port, 2000)));
            Assert.Equal("[]", Raised(subscribe, () => Control.PcPosSearchPos(FreePort(), 500)));
        }

        [Fact]
        public void AbortEndsTheTransactionWaitingAtTheTerminal()
        {
            // The terminal holds its answer for 5000 ms, and the 500 ms sleep lets the sale reach
            // it before AbortOperation; the event carries status 3, Utility.Aborted.
            Terminal.Delay = 5000;
            Control.Amount = "1000";
            var result = SaleEvent(() =>
            {
                Control.AsyncSaleTransaction();
                Thread.Sleep(500);
                Control.AbortOperation();
            });
            Assert.Equal(3, result.PcPosStatusCode);
        }

        [Fact]
        public void SerialPortsAndScriptingSafety()
        {
            // The port names come back as one comma-joined string.
            Assert.Equal(string.Join(",", SerialPort.GetPortNames()), Control.GetSerialPort());
            var safety = (IObjectSafety)Control;
            var riid = Guid.Empty;
            int supported, enabled;
            // The control reports no supported or enabled options and refuses to enable those in
            // mask 3, but accepts the call when none are to be enabled.
            Assert.Equal(0, safety.GetInterfaceSafetyOptions(ref riid, out supported, out enabled));
            Assert.Equal(0, supported);
            Assert.Equal(0, enabled);
            Assert.NotEqual(0, safety.SetInterfaceSafetyOptions(ref riid, 3, 3));
            Assert.Equal(0, safety.SetInterfaceSafetyOptions(ref riid, 3, 0));
        }

        [Fact]
        public void StatusTellsWhyNoAnswerCameAndCaughtErrorsAreLogged()
        {
            // The first ResponseTimeout value, 500 ms, is below the terminal's 2000 ms delay, so
            // status 2 (NoAnswer) is expected, not a decline.
            Terminal.Delay = 2000;
            Control.ResponseTimeout = "500,5000,5000";
            Assert.Equal(2, Control.SyncSaleTransaction().PcPosStatusCode);

            // With no listener the request never reaches the terminal, giving status 1 and
            // Utility's CouldNotConnect message; a serial port that does not exist gives status 1
            // too.
            Control.Port = FreePort();
            var result = Control.SyncSaleTransaction();
            Assert.Equal(1, result.PcPosStatusCode);
            Assert.Equal("Could not connect to the terminal", result.PcPosStatus);
            Control.ConnectionType = 0;
            Control.ComPortName = "/dev/no-such-port";
            Assert.Equal(1, Control.SyncSaleTransaction().PcPosStatusCode);

            var logged = LogText().Length;
            // The setter catches and logs the null instead of throwing, so the test can go on to
            // read the log.
            Control.RetryTimeOut = null;
            Assert.Contains("NullReferenceException", LogText().Substring(logged));
        }

        /// <summary>
        /// Binds port 0 so the system picks a free loopback port, then stops listening so that a
        /// connection there fails.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
