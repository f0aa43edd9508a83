/*
 * Checks the control's settings and the plain sale against a fresh test terminal. Settings keep
 * what is assigned, and the timeout lists parse comma-separated text. Sales keep the request
 * status apart from the terminal's response code.
 */
using System;
using System.IO;
using Xunit;

namespace PcPosActivex.Tests
{
    public class SaleTests : ControlTest
    {
        [Fact]
        public void SettingsRoundTripAndTimeoutStringsFallBack()
        {
            Control.ConnectionType = 0;
            Control.DeviceType = 3;
            Control.ComPortName = "COM2";
            Control.SerialNo = "S1";
            Assert.Equal(0, Control.ConnectionType);
            Assert.Equal(3, Control.DeviceType);
            Assert.Equal("COM2", Control.ComPortName);
            Assert.Equal("S1", Control.SerialNo);
            Assert.Equal("5000,5000,5000", Control.RetryTimeOut);
            // Items are trimmed and an unreadable one becomes 0, so "1000, x ,3000" reads back as
            // "1000,0,3000"; a null ResponseTimeout gives "180000,5000,5000".
            Control.RetryTimeOut = "1000, x ,3000";
            Assert.Equal("1000,0,3000", Control.RetryTimeOut);
            Control.ResponseTimeout = null;
            Assert.Equal("180000,5000,5000", Control.ResponseTimeout);
            Assert.Equal("1.0.0.0", Control.PcPosDllVersion);
            // The log folder is expected to exist once the control is set up.
            Assert.True(Directory.Exists(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sadad", "PcPos", "Log")));
        }

        [Fact]
        public void SaleIsApprovedSyncAndThroughTheEvent()
        {
            Control.Amount = "12000";
            Control.SetOrderId("order-1");
            var result = Control.SyncSaleTransaction();
            Assert.Equal("00", result.ResponseCode);
            Assert.Equal(0, result.PcPosStatusCode);
            Assert.Equal("12000", result.Amount);
            Assert.Equal("order-1", result.OrderId);
            Assert.Equal("603799******1234", result.CardNo);
            Assert.Equal(12, result.Rrn.Length);
            Assert.Equal(Terminal.TerminalId, result.TerminalId);

            var raised = Raised<PcPosTransactionResult>(h => Control.OnSaleResultEvent += r => h(r),
                                                        Control.AsyncSaleTransaction);
            Assert.Equal("00", raised.ResponseCode);
            // Each transaction gets its own RRN and transaction number.
            Assert.NotEqual(result.Rrn, raised.Rrn);
            Assert.NotEqual(result.TransactionNo, raised.TransactionNo);
        }

        [Fact]
        public void SaleWithoutAmountIsDeclined()
        {
            var result = Control.SyncSaleTransaction();
            // The request reached the terminal (status 0) but was declined with 13, so no RRN is
            // given.
            Assert.Equal(0, result.PcPosStatusCode);
            Assert.Equal("13", result.ResponseCode);
            Assert.Null(result.Rrn);
        }
    }
}
