using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BrokerStub;
using Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShortPositionRestorationChecker.Tests
{
	/// <summary>
	/// Keeps the program's files (StoragePaths) in a temporary folder instead of the user's: under Mono,
	/// LocalApplicationData follows XDG_DATA_HOME.
	/// </summary>
	public sealed class AppFolderFixture
	{
		public AppFolderFixture()
		{
			var folder = Path.Combine(Path.GetTempPath(), "sprc-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
		}
	}

	[CollectionDefinition("app")]
	public sealed class AppCollection : ICollectionFixture<AppFolderFixture>
	{
	}

	/// <summary>
	/// BrokerStub started in-process on a free port with fresh data from stubdata.txt, and the program's
	/// site settings pointed at it.
	/// </summary>
	public sealed class TestSite : IDisposable
	{
		public StubServer Server { get; }

		public StubData Data => Server.Data;

		public TestSite()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			Server = StubServer.Start(port, StubData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubdata.txt")));
			var settings = AppSettings.Instance;
			settings.SbiUrl = Server.BaseUrl + "/sbi";
			settings.RakutenUrl = Server.BaseUrl + "/rakuten";
			settings.GmoUrl = Server.BaseUrl + "/gmo";
			settings.QuoteUrl = Server.BaseUrl + "/quote";
			settings.LicenseUrl = Server.BaseUrl + "/license";
		}

		public void Dispose()
		{
			Server.Dispose();
		}
	}
}
