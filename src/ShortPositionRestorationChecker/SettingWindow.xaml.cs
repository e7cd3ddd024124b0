/*
 * Code-behind for the settings window; it only loads the layout defined in XAML.
 */
using System.Windows;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// SettingWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class SettingWindow : Window
	{
		public SettingWindow()
		{
			InitializeComponent();
		}
	}
}
