/*
 * Tests AccessUtilEx wrapped around SbiAccessUtil on the stub site. It logs in for real first and
 * then answers ten logins with 0 without the site. After a refused login it tries the site again
 * at once, and CheckAvailableShortPosition passes through.
 */
using System.Linq;
using Xunit;

namespace ShortPositionRestorationChecker.Tests
{
	[Collection("app")]
	public class AccessUtilExTests
	{
		[Fact]
		public void Login_LogsInFirstThenSkipsTenLoginsAndRetriesAtOnceAfterAFailure()
		{
			using (var site = new TestSite())
			{
				var sbi = new AccessUtilEx(new SbiAccessUtil());
				Assert.Equal(-1, sbi.Login("sbiuser", ""));
				Assert.Equal(0, sbi.Login("sbiuser", "sbipass"));

				// From now on a real login is refused, so only skipped logins answer 0.
				site.Data.Accounts.Single(a => a.Broker == "sbi").Password = "changed";
				for (var i = 0; i < 10; i++)
				{
					Assert.Equal(0, sbi.Login("sbiuser", "sbipass"));
				}
				// The eleventh call reaches the site and is refused with -3, and the next call
				// retries at once instead of skipping.
				Assert.Equal(-3, sbi.Login("sbiuser", "sbipass"));
				Assert.Equal(-3, sbi.Login("sbiuser", "sbipass"));
				Assert.Equal(0, sbi.Login("sbiuser", "changed"));

				Assert.Equal(0, sbi.CheckAvailableShortPosition(7203, out var info));
				Assert.Equal("1,000株", info);
			}
		}
	}
}
