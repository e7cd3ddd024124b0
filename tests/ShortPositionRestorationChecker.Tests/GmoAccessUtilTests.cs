/*
 * Tests GmoAccessUtil against the stub site: login results, and CheckAvailableShortPosition
 * telling available (0), suspended (1) and none (2), with a negative result without a login. It
 * also checks that OrderSaleSelling needs the trading password and cuts a quantity over the
 * available one only when its third argument is true.
 */
using Xunit;

namespace ShortPositionRestorationChecker.Tests
{
	[Collection("app")]
	public class GmoAccessUtilTests
	{
		/// <summary>
		/// Gives a util already logged in with the stub's GMO account, and asserts that the login
		/// returns 0.
		/// </summary>
		private static GmoAccessUtil LoggedIn()
		{
			var util = new GmoAccessUtil();
			Assert.Equal(0, util.Login("gmouser", "gmopass"));
			return util;
		}

		[Fact]
		public void Login_AcceptsTheAccountAndRefusesMissingOrWrongCredentials()
		{
			using (new TestSite())
			{
				LoggedIn();
				Assert.Equal(-1, new GmoAccessUtil().Login("", "gmopass"));
				Assert.True(new GmoAccessUtil().Login("gmouser", "wrong") < 0);
			}
		}

		[Fact]
		public void CheckAvailableShortPosition_TellsAvailableFromSuspendedAndNoneAndNeedsALogin()
		{
			using (new TestSite())
			{
				var util = LoggedIn();
				Assert.Equal(0, util.CheckAvailableShortPosition(7203, out var info));
				Assert.Equal("300", info);
				Assert.Equal(1, util.CheckAvailableShortPosition(9984, out info));
				Assert.Equal(2, util.CheckAvailableShortPosition(6758, out info));
				Assert.True(new GmoAccessUtil().CheckAvailableShortPosition(7203, out info) < 0);
			}
		}

		[Fact]
		public void OrderSaleSelling_LowersTheQuantityOnlyWithTryOrderMaxAndChecksTheTradingPassword()
		{
			using (var site = new TestSite())
			{
				var util = LoggedIn();
				// Checks 7203, which shows 300 available, before the orders on it.
				util.CheckAvailableShortPosition(7203, out _);
				Assert.NotEqual(0, util.OrderSaleSelling(7203, 100, false, "wrong"));
				// A quantity of 1000 is over the 300 available, and with the flag false it fails
				// without placing an order.
				Assert.NotEqual(0, util.OrderSaleSelling(7203, 1000, false, "gmotrade"));
				Assert.Empty(site.Data.Orders);

				// With the flag true, the 1000 goes through as 300, the quantity shown by the
				// check.
				Assert.Equal(0, util.OrderSaleSelling(7203, 1000, true, "gmotrade"));
				Assert.Equal(300, Assert.Single(site.Data.Orders).Quantity);
			}
		}
	}
}
