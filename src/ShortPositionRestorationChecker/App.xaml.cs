using System.IO;
using System.Text;
using System.Windows;
using Localization;
using NLog;
using NLog.Config;
using NLog.Targets;
using Properties;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// App.xaml の相互作用ロジック
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// 起動時に NLog を設定する (ログフォルダに1日1ファイル、全ロガーの Info 以上)
		/// </summary>
		protected override void OnStartup(StartupEventArgs e)
		{
			var fileTarget = new FileTarget(LocalStrings.Text312())
			{
				// DebugWindow は LocalStrings.Text314 で同じ当日のファイル名を作って読む
				FileName = Path.Combine(StoragePaths.GetLogFolder(), LocalStrings.Text313()),
				Encoding = Encoding.UTF8,
			};
			var config = new LoggingConfiguration();
			config.AddRule(LogLevel.Info, LogLevel.Fatal, fileTarget);
			LogManager.Configuration = config;

			// StartupUri の MainWindow はこの後に開く
			base.OnStartup(e);
		}
	}
}
