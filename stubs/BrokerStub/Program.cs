// BrokerStub: a stand-in for the sites that ShortPositionRestorationChecker talks to and that can't be
// had here (the SBI, Rakuten and GMO broker sites, the quote site and the licence server). It is not
// those sites: it serves, on 127.0.0.1 only, pages in the shapes that the program's LocalStrings
// expect, from the accounts and stocks in stubdata.txt.
using System;
using System.IO;
using System.Threading;

namespace BrokerStub
{
	public static class Program
	{
		/// <summary>
		/// BrokerStub.exe PORT [DATAFILE]
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length < 1 || !int.TryParse(args[0], out var port))
			{
				Console.Error.WriteLine("usage: BrokerStub.exe PORT [DATAFILE]");
				return 2;
			}

			var dataPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubdata.txt");
			using (var server = StubServer.Start(port, StubData.Load(dataPath)))
			{
				Console.WriteLine("BrokerStub listening on " + server.BaseUrl);
				foreach (var site in server.Sites)
				{
					Console.WriteLine("  " + server.BaseUrl + site.Prefix);
				}
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
