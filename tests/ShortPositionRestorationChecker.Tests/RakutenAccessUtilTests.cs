/*
 * Tests RakutenAccessUtil against the stub site. Login gives -1 for a blank password and -2 for a
 * wrong one, and passwords containing + and & are sent intact. CheckAvailableShortPosition gives 0
 * with "500信用" for 7203, 1 and 2 for the other codes, and -4 for 1234. OrderSaleSelling fails with
 * 3 on a wrong trading password or an oversized quantity unless its third argument is true.
 */
using System.Linq;
using Xunit;

namespace ShortPositionRestorationChecker.Tests
{
	[Collection("app")]
	public class RakutenAccessUtilTests
	{
		[Fact]
		public void Login_AcceptsTheAccountAndRefusesMissingOrWrongCredentials()
		{
			using (var site = new TestSite())
			{
				var rakuten = new RakutenAccessUtil();
				// A password of a single space counts as missing and gives -1, unlike a wrong
				// password's -2.
				Assert.Equal(-1, rakuten.Login("rakuser", " "));
				Assert.Equal(-2, rakuten.Login("rakuser", "wrong"));
				Assert.Equal(0, rakuten.Login("rakuser", "rakpass"));
				// + and & have a meaning in URL-encoded form data, so this password only works if
				// it is escaped when sent.
				site.Data.Accounts.First(a => a.Broker == "rakuten").Password = "pass+word&1";
				Assert.Equal(0, rakuten.Login("rakuser", "pass+word&1"));
			}
		}

		[Fact]
		public void CheckAvailableShortPosition_TellsAvailableFromSuspendedAndNone()
		{
			using (new TestSite())
			{
				var rakuten = new RakutenAccessUtil();
				rakuten.Login("rakuser", "rakpass");
				Assert.Equal(0, rakuten.CheckAvailableShortPosition(7203, out var info));
				Assert.Equal("500信用", info);
				Assert.Equal(1, rakuten.CheckAvailableShortPosition(6758, out _));
				Assert.Equal(2, rakuten.CheckAvailableShortPosition(9984, out _));
				// 1234 is the code whose pages are not understood, and it gives -4 instead of any
				// of the three states.
				Assert.Equal(-4, rakuten.CheckAvailableShortPosition(1234, out _));
			}
		}

		[Fact]
		public void OrderSaleSelling_LowersTheQuantityOnlyWithTryOrderMaxAndChecksTheTradingPassword()
		{
			using (var site = new TestSite())
			{
				var rakuten = new RakutenAccessUtil();
				rakuten.Login("rakuser", "rakpass");
				rakuten.CheckAvailableShortPosition(7203, out _);

				// 3 is returned both for a wrong trading password and for 800 over the 500
				// available with the flag false, and neither places an order.
				Assert.Equal(3, rakuten.OrderSaleSelling(7203, 100, false, "wrong"));
				Assert.Equal(3, rakuten.OrderSaleSelling(7203, 800, false, "raktrade"));
				Assert.Empty(site.Data.Orders);

				// With the flag true, the 800 is cut to the 500 available.
				Assert.Equal(0, rakuten.OrderSaleSelling(7203, 800, true, "raktrade"));
				var order = site.Data.Orders.Single();
				Assert.Equal(("rakuten", 7203, 500), (order.Broker, order.Code, order.Quantity));

				// The trading password is also changed to contain + and &, and 8306 is checked
				// before it is ordered.
				site.Data.Accounts.First(a => a.Broker == "rakuten").TradingPassword = "trade+word&1";
				rakuten.CheckAvailableShortPosition(8306, out _);
				Assert.Equal(0, rakuten.OrderSaleSelling(8306, 100, false, "trade+word&1"));
				Assert.Equal(2, site.Data.Orders.Count);
			}
		}
	}
}
