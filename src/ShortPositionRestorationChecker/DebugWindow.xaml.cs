/*
 * Shows today's NLog file once, when the window opens; lines logged later appear only in a newly
 * opened window.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using Localization;
using Properties;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// DebugWindow.xaml の相互作用ロジック (当日のログを表示)
	/// </summary>
	public partial class DebugWindow : Window
	{
		public DebugWindow()
		{
			InitializeComponent();

			// App が NLog に書かせている当日のファイル
			string path = Path.Combine(StoragePaths.GetLogFolder(), string.Format(LocalStrings.Text314(), DateTime.Now));
			// The date is taken at open time, so just after midnight the new day's file may not
			// exist yet and the box stays empty.
			if (!File.Exists(path)) return;

			try
			{
				// NLog が書き込み中でも読めるよう共有で開く
				using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var reader = new StreamReader(stream, Encoding.UTF8))
				{
					LogTextBox.Text = reader.ReadToEnd();
				}
			}
			catch (Exception) { }
		}
	}
}
