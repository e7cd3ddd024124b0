/*
 * Tests SbiAccessUtil against the stub site. Login gives -1 for an empty ID and -3 for a wrong
 * password, with the refused page kept in Html, and special characters get through. Checks give -4
 * before a login, 0 with "1,000株" for 7203, and 1 for both 9984 and 6758. OrderSaleSelling gives 2
 * on a wrong trading password or a quantity over the available one, even with the flag set, and a
 * placed order lowers the stub's available quantity.
 */
using System.Linq;
using Xunit;

namespace ShortPositionRestorationChecker.Tests
{
	[Collection("app")]
	public class SbiAccessUtilTests
	{
		[Fact]
		public void Login_AcceptsTheAccountAndRefusesMissingOrWrongCredentials()
		{
			using (var site = new TestSite())
			{
				var sbi = new SbiAccessUtil();
				Assert.Equal(-1, sbi.Login("", "sbipass"));
				Assert.Equal(-3, sbi.Login("sbiuser", "wrong"));
				// After a refused login, Html holds the page that the site returned.
				Assert.Contains("error", sbi.Html);
				Assert.Equal(0, sbi.Login("sbiuser", "sbipass"));
				site.Data.Accounts.First(a => a.Broker == "sbi").Password = "pass+word&1";
				Assert.Equal(0, sbi.Login("sbiuser", "pass+word&1"));
			}
		}

		[Fact]
		public void CheckAvailableShortPosition_TellsAvailableFromSuspendedAndNoneAndNeedsALogin()
		{
			using (new TestSite())
			{
				var sbi = new SbiAccessUtil();
				// The check needs a session, so -4 comes back before any login.
				Assert.Equal(-4, sbi.CheckAvailableShortPosition(7203, out _));

				sbi.Login("sbiuser", "sbipass");
				Assert.Equal(0, sbi.CheckAvailableShortPosition(7203, out var info));
				Assert.Equal("1,000株", info);
				Assert.Equal(1, sbi.CheckAvailableShortPosition(9984, out _));
				Assert.Equal(1, sbi.CheckAvailableShortPosition(6758, out _));
			}
		}

		[Fact]
		public void OrderSaleSelling_PlacesTheOrderOnlyWithTheRightTradingPasswordAndQuantity()
		{
			using (var site = new TestSite())
			{
				var sbi = new SbiAccessUtil();
				sbi.Login("sbiuser", "sbipass");
				sbi.CheckAvailableShortPosition(7203, out _);

				Assert.Equal(2, sbi.OrderSaleSelling(7203, 100, false, "wrong"));
				// Unlike with Rakuten and GMO, the flag does not lower 1001 to the 1000 available,
				// so this returns 2 and places no order.
				Assert.Equal(2, sbi.OrderSaleSelling(7203, 1001, true, "sbitrade"));
				Assert.Empty(site.Data.Orders);

				Assert.Equal(0, sbi.OrderSaleSelling(7203, 100, false, "sbitrade"));
				var order = site.Data.Orders.Single();
				Assert.Equal(("sbi", 7203, 100), (order.Broker, order.Code, order.Quantity));
				// The stub lowers 7203's available quantity by the amount ordered: 1000 − 100 =
				// 900.
				Assert.Equal(900, site.Data.State("sbi", 7203).Quantity);

				// The trading password is changed to contain + and &, which must be escaped in the
				// order form to match.
				site.Data.Accounts.First(a => a.Broker == "sbi").TradingPassword = "trade+word&1";
				sbi.CheckAvailableShortPosition(8306, out _);
				Assert.Equal(0, sbi.OrderSaleSelling(8306, 100, false, "trade+word&1"));
				Assert.Equal(2, site.Data.Orders.Count);
			}
		}
	}
}
