/*
 * Tests MainWindowVM and the settings file. Save writes MainWindowM encrypted with PassGen.Pass,
 * so the file is not plain XML but reads back through XmlHelper, and DeserializeXml gives null for
 * a missing, damaged or wrongly keyed file. DeleteCommand removes a stock and saves, and the
 * CheckXAll setters set one broker's flag on every stock. Against the stub site, the manual and
 * timed updates check every broker for each stock, write the debug CSV, save pages that are not
 * understood and order only where asked.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Properties;
using Xunit;

namespace ShortPositionRestorationChecker.Tests
{
	[Collection("app")]
	public class MainWindowVMTests
	{
		/// <summary>
		/// Builds a model with the stub's credentials for all three brokers and one StockInfo per
		/// given code, in the given order.
		/// </summary>
		private static MainWindowM Model(params int[] stockCodes)
		{
			var model = new MainWindowM
			{
				SbiLoginId = "sbiuser", SbiLoginPassword = "sbipass", SbiTreatPassword = "sbitrade",
				RakutenLoginId = "rakuser", RakutenLoginPassword = "rakpass", RakutenTreatPassword = "raktrade",
				GmoLoginId = "gmouser", GmoLoginPassword = "gmopass", GmoTreatPassword = "gmotrade",
			};
			foreach (var code in stockCodes)
			{
				model.ItemInfos.Add(new StockInfo { StockCode = code });
			}
			return model;
		}

		/// <summary>
		/// Reads the settings file the way the program does, with PassGen.Pass and a new
		/// MainWindowM as the default value.
		/// </summary>
		private static MainWindowM ReadSettings()
		{
			var defaultVal = new MainWindowM();
			return XmlHelper.DeserializeXml<MainWindowM>(defaultVal, StoragePaths.GetSettingsFilePath(), PassGen.Pass);
		}

		[Fact]
		public void Save_WritesTheSettingsEncryptedAndMainWindowReadsThemBack()
		{
			var model = Model(7203, 9984);
			model.ItemInfos[1].RakutenCompernyInfo.Monitoring = false;
			new MainWindowVM(model).Save();

			// LoadXml throwing shows that the file on disk is not readable as plain XML.
			Assert.Throws<XmlException>(() => new XmlDocument().LoadXml(File.ReadAllText(StoragePaths.GetSettingsFilePath())));
			var read = ReadSettings();
			Assert.Equal(new[] { 7203, 9984 }, read.ItemInfos.Select(s => s.StockCode));
			Assert.False(read.ItemInfos[1].RakutenCompernyInfo.Monitoring);
			Assert.Equal(("sbiuser", "rakpass", "gmotrade"), (read.SbiLoginId, read.RakutenLoginPassword, read.GmoTreatPassword));
		}

		[Fact]
		public void DeserializeXml_GivesNullForAMissingOrDamagedFile()
		{
			// A random name in the temp folder, so the file does not exist yet.
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Assert.Null(XmlHelper.DeserializeXml(new MainWindowM(), path, PassGen.Pass));
			File.WriteAllText(path, "not the settings");
			Assert.Null(XmlHelper.DeserializeXml(new MainWindowM(), path, PassGen.Pass));
			XmlHelper.SerializeXml(new MainWindowM(), path, PassGen.Pass);
			// A valid file read with another pass also gives null rather than throwing.
			Assert.Null(XmlHelper.DeserializeXml(new MainWindowM(), path, "other pass"));
		}

		[Fact]
		public void DeleteCommand_RemovesTheGivenStockAndSaves()
		{
			var model = Model(7203, 9984);
			var vm = new MainWindowVM(model);
			// The command takes the StockInfo to delete as its parameter.
			vm.DeleteCommand.Execute(model.ItemInfos[0]);

			Assert.Equal(new[] { 9984 }, model.ItemInfos.Select(s => s.StockCode));
			Assert.Equal(new[] { 9984 }, ReadSettings().ItemInfos.Select(s => s.StockCode));
		}

		[Fact]
		public void CheckAll_SetsTheBrokersFlagOfEveryStock()
		{
			var model = Model(7203, 9984);
			// Rakuten's flag keeps its default, which the next assertion shows is true.
			var vm = new MainWindowVM(model) { CheckSbiAll = false, CheckGmoAll = false };
			Assert.All(model.ItemInfos, s => Assert.Equal((false, true, false), (s.SbiCompernyInfo.Monitoring, s.RakutenCompernyInfo.Monitoring, s.GmoCompernyInfo.Monitoring)));
			vm.CheckRakutenAll = false;
			vm.CheckSbiAll = true;
			Assert.All(model.ItemInfos, s => Assert.Equal((true, false, false), (s.SbiCompernyInfo.Monitoring, s.RakutenCompernyInfo.Monitoring, s.GmoCompernyInfo.Monitoring)));
		}

		[Fact]
		public void UpdateManually_ChecksEveryBrokerWritesTheCsvSavesFailedPagesAndOrdersOnlyWhereAsked()
		{
			using (var site = new TestSite())
			{
				// 7203 orders 100 at each broker and stops monitoring once ordered, and 8306 is
				// only checked. 1234 gets pages that are not understood, and the test waits for
				// its Processing to turn false.
				var model = Model(7203, 8306, 1234);
				var ordering = model.ItemInfos[0];
				ordering.DoNewOrder = true;
				ordering.SellQuantity = 100;
				ordering.StopMonitoring = true;
				var other = model.ItemInfos[1];
				var last = model.ItemInfos[2];
				var done = new ManualResetEventSlim();
				last.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(StockInfo.Processing) && !last.Processing) done.Set(); };

				new MainWindowVM(model).UpdateManuallyCommand.Execute(null);
				Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
				model.ItemInfos.Clear();

				foreach (var stock in new[] { ordering, other })
				{
					Assert.All(new[] { stock.SbiCompernyInfo, stock.RakutenCompernyInfo, stock.GmoCompernyInfo }, info => Assert.True(info.Detected));
				}
				Assert.Equal(("1,000株", "500信用"), (ordering.SbiCompernyInfo.AvailableShortPositionInfo, ordering.RakutenCompernyInfo.AvailableShortPositionInfo));
				// Exactly one order of 100 for 7203 at each broker, and no other order at all.
				Assert.Equal(new[] { "gmo", "rakuten", "sbi" }, site.Data.Orders.Where(o => o.Code == 7203 && o.Quantity == 100).Select(o => o.Broker).OrderBy(b => b));
				Assert.Equal(3, site.Data.Orders.Count);
				Assert.True(ordering.Ordered);
				Assert.False(ordering.Monitoring);
				Assert.False(other.Ordered);
				Assert.True(other.Monitoring);

				// The debug CSV is named by code, broker and the current day as yyyyMMdd, and its
				// last line ends with SBI's info for 7203.
				var csv = Path.Combine(StoragePaths.GetDebugFolder(), string.Format("7203_SBI_{0:yyyyMMdd}.csv", DateTime.Now));
				Assert.EndsWith(",1000株", File.ReadAllLines(csv).Last());
				// A page that is not understood is saved for each broker.
				Assert.Equal(3, Directory.GetFiles(StoragePaths.GetLogFolder(), "1234_*.html").Length);
			}
		}

		[Fact]
		public void Timer_AdoptsAChangedIntervalAndChecksWhenTheCountdownEnds()
		{
			using (new TestSite())
			{
				var model = Model(7203);
				var stock = model.ItemInfos[0];
				var vm = new MainWindowVM(model);
				var leftSeconds = new System.Collections.Generic.List<int>();
				var done = new ManualResetEventSlim();
				// Records LeftSeconds at every property change, and five values cover one
				// countdown from 3 and its restart.
				vm.PropertyChanged += (_, e) => { lock (leftSeconds) { leftSeconds.Add(vm.LeftSeconds); if (leftSeconds.Count == 5) done.Set(); } };
				// The interval is set after the VM is built, so this checks that a changed
				// interval is taken up.
				model.TimerInterval = 3;

				Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
				model.ItemInfos.Clear();

				// The countdown runs 3, 2, 1, 0, then starts again at 3, and the check made at 0
				// fills in the stock's info below.
				Assert.Equal(new[] { 3, 2, 1, 0, 3 }, leftSeconds.Take(5));
				Assert.Equal("1,000株", stock.SbiCompernyInfo.AvailableShortPositionInfo);
				Assert.All(new[] { stock.SbiCompernyInfo, stock.RakutenCompernyInfo, stock.GmoCompernyInfo }, info => Assert.True(info.Detected));
			}
		}
	}
}
