/*
 * Runs each special payment kind through a fresh control joined to its own test terminal, checking
 * both the blocking Sync call and the Async call whose result comes back through an event. Each
 * test first sets the inputs the control stores (amount, bill, sale id, account split, card),
 * because most calls read them from the control. A decline shows as a response code other than
 * "00" while the call still returns. Malformed setter input makes the setter return false and logs
 * the caught exception.
 */
using System;
using Xunit;

namespace PcPosActivex.Tests
{
    public class PaymentTests : ControlTest
    {
        [Fact]
        public void BillPaymentTakesItsAmountFromThePayId()
        {
            // The bill payment has no Amount of its own; the test expects 12500000 to be taken
            // from this pay id.
            Control.SetBillInfo("1234567890123", "1250012345");
            var result = Control.SyncBillPaymentTransaction();
            Assert.Equal("00", result.ResponseCode);
            Assert.Equal("12500000", result.Amount);
            var raised = Raised<PcPosTransactionResult>(h => Control.OnBillPaymentResultEvent += r => h(r),
                                                        Control.AsyncBillPaymentTransaction);
            Assert.Equal("12500000", raised.Amount);

            // An empty pay id leaves no amount to take, so the terminal declines with 12 instead
            // of the call failing.
            Control.SetBillInfo("1234567890123", "");
            Assert.Equal("12", Control.SyncBillPaymentTransaction().ResponseCode);
        }

        [Fact]
        public void FoodBasketAndFoodSafetyAreApproved()
        {
            Control.Amount = "5000";
            Assert.Equal("00", Control.SyncFoodBasket().ResponseCode);
            Assert.Equal("00", Control.SyncFoodSafety().ResponseCode);
            // The async food payments report through OnSaleResultEvent, which SaleEvent subscribes
            // to, not through an event of their own.
            Assert.Equal("00", SaleEvent(Control.AsyncFoodBasket).ResponseCode);
            Assert.Equal("00", SaleEvent(Control.AsyncFoodSafety).ResponseCode);
        }

        [Fact]
        public void FixedDutyInBothForms()
        {
            Control.Amount = "5000";
            Assert.Equal("00", Control.SyncFixedDutyTransaction().ResponseCode);
            // The overload that takes its own arguments passes the order id given here through to
            // the result.
            Assert.Equal("fd-1", Control.SyncFixedDutyTransaction(12, 34, 2, "fd-1").OrderId);
            Assert.Equal("00", SaleEvent(Control.AsyncFixedDutyTransaction).ResponseCode);
            Assert.Equal("fd-2", SaleEvent(() => Control.AsyncFixedDutyTransaction(12, 34, 2, "fd-2")).OrderId);
        }

        [Fact]
        public void IdentifiedSaleNeedsASaleId()
        {
            Control.Amount = "5000";
            // No sale id has been set in this fresh control, so the terminal declines; the id set
            // next stays on the control and the async call reuses it.
            Assert.Equal("12", Control.SyncInquiriedIdentifiedTransaction().ResponseCode);
            Control.SetSaleId("sale-1");
            Assert.Equal("00", Control.SyncInquiriedIdentifiedTransaction().ResponseCode);
            var raised = Raised<PcPosTransactionResult>(h => Control.OnInquiriedIdentifiedResultEvent += r => h(r),
                                                        Control.AsyncInquiriedIdentifiedTransaction);
            Assert.Equal("00", raised.ResponseCode);
        }

        [Fact]
        public void GovernmentIdentifiedSaleTakesOneItemOrTotalsSeveral()
        {
            // Items are written providerId:saleId:amount, the order of SaleIdData's constructor; a
            // single item of 7000 sets the whole amount.
            var result = Control.SyncGovernmentInquiriedIdentifiedTransaction("11:sale-9:7000", "gov-1");
            Assert.Equal("00", result.ResponseCode);
            Assert.Equal("7000", result.Amount);
            Assert.Equal("gov-1", result.OrderId);
            Action<Action<PcPosTransactionResult>> subscribe = h => Control.OnGovernmentInquiriedIdentifiedResultEvent += r => h(r);
            // Comma-separated items are totalled: 7000 + 3000 gives the 10000 asserted below.
            var raised = Raised(subscribe, () => Control.AsyncGovernmentInquiriedIdentifiedTransaction(
                                                     "11:sale-9:7000,12:sale-10:3000", "gov-2"));
            Assert.Equal("10000", raised.Amount);

            // With no item string, the call uses Amount and the stored sale id, so 4000 comes back
            // unchanged.
            Control.Amount = "4000";
            Control.SetSaleId("sale-11");
            Assert.Equal("4000", Control.SyncGovernmentInquiriedIdentifiedTransaction().Amount);
            Assert.Equal("00", Raised(subscribe, Control.AsyncGovernmentInquiriedIdentifiedTransaction).ResponseCode);
        }

        [Fact]
        public void MultiAccountSaleNeedsKnownAccountsThatAddUp()
        {
            Control.Amount = "5000";
            // Pairs are row:amount; rows 1 and 2 are the terminal's linked accounts, and 3000 +
            // 2000 equals the 5000 Amount.
            Assert.True(Control.SetMultiMerchantsData("1:3000,2:2000", 1));
            Assert.Equal("00", Control.SyncSaleTransaction().ResponseCode);
            Assert.True(Control.SetMultiMerchantsDataWithIban(Terminal.TerminalId, Terminal.MerchantId,
                                                              Terminal.Ibans[1] + ":5000", 1));
            Assert.Equal("00", Control.SyncSaleTransaction().ResponseCode);

            // The setter checks only the format and still returns true; the terminal then declines
            // row 3, which has no account, an unknown terminal id, and 3000 + 1000 falling short
            // of 5000.
            Assert.True(Control.SetMultiMerchantsData("1:3000,3:2000", 1));
            Assert.Equal("12", Control.SyncSaleTransaction().ResponseCode);
            Assert.True(Control.SetMultiMerchantsDataWithIban("99999999", Terminal.MerchantId, Terminal.Ibans[1] + ":5000", 1));
            Assert.Equal("12", Control.SyncSaleTransaction().ResponseCode);
            Assert.True(Control.SetMultiMerchantsData("1:3000,2:1000", 1));
            Assert.Equal("12", Control.SyncSaleTransaction().ResponseCode);

            // The log file outlives each test, so only text written after this length is checked.
            var logged = LogText().Length;
            // A pair without a colon, an IBAN without an amount and a negative amount are refused;
            // the exceptions are caught and logged, not thrown.
            Assert.False(Control.SetMultiMerchantsData("1-3000", 1));
            Assert.False(Control.SetMultiMerchantsDataWithIban(Terminal.TerminalId, Terminal.MerchantId, "IR1", 1));
            Assert.False(Control.SetMultiMerchantsData("1:-5", 1));
            Assert.Contains("IndexOutOfRangeException", LogText().Substring(logged));
        }

        [Fact]
        public void CardRestrictedSaleLetsOnlyThatCardThrough()
        {
            Control.Amount = "700";
            // The card info read from the terminal limits the next sale to that card; other card
            // info is declined with 62.
            Assert.True(Control.SetCardInfo(Control.SyncCardInfo().CardInfo));
            Assert.Equal("00", Control.SyncSaleTransaction().ResponseCode);
            Control.SetCardInfo("another card");
            Assert.Equal("62", Control.SyncSaleTransaction().ResponseCode);
        }
    }
}
