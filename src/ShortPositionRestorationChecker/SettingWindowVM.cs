/*
 * View model for the settings dialog that edits the shared MainWindowM directly, so each binding
 * write lands in the model at once. One set of LoginId, LoginPassword and TreatPassword serves all
 * three brokers: SelectedCompanyIndex chooses which model fields they read and write, and changing
 * it raises notifications so the bound boxes reload. LicenseState combines the appType passed in
 * with the model's limit.
 */
using System;
using Localization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// 設定画面の ViewModel です。SettingsComboBox で選んだ証券会社のログイン情報を Model に読み書きします。
	/// </summary>
	public class SettingWindowVM : NotifyPropertyChangedBase
	{
		/// <summary>
		/// 設定モデル (MainWindowVM と同じインスタンス、閉じた後に MainWindowVM が保存する)
		/// </summary>
		private readonly MainWindowM model;

		/// <summary>
		/// ライセンス種別 (0 未購入)
		/// </summary>
		private readonly int appType;

		/// <summary>
		/// 選択中の証券会社 (GlobalParams.Companies の添字: 0 SBI, 1 楽天, 2 GMO)
		/// </summary>
		private int selectedCompanyIndex;

		/// <summary>
		/// appType is copied once, so a license change while the dialog is open is not reflected.
		/// </summary>
		public SettingWindowVM(MainWindowM model, int appType)
		{
			this.model = model;
			this.appType = appType;
		}

		/// <summary>
		/// 証券会社一覧 (SettingsComboBox)
		/// </summary>
		public string[] Companies
		{
			get { return GlobalParams.Companies; }
		}

		/// <summary>
		/// 選択中の証券会社
		/// </summary>
		public int SelectedCompanyIndex
		{
			get { return selectedCompanyIndex; }
			set
			{
				// 未選択 (-1) は無視して直前の証券会社のまま
				if (value < 0 || value >= GlobalParams.Companies.Length) return;
				// Without these notifications the boxes would keep showing the previous broker's
				// values.
				selectedCompanyIndex = value;

				// 下の入力欄を選んだ証券会社の値で読み直させる
				NotifyPropertyChanged(LocalStrings.Text315());
				NotifyPropertyChanged(LocalStrings.Text316());
				NotifyPropertyChanged(LocalStrings.Text317());
			}
		}

		/// <summary>
		/// ログインID
		/// </summary>
		public string LoginId
		{
			get { return Select(model.SbiLoginId, model.RakutenLoginId, model.GmoLoginId); }
			set
			{
				// Writes go to the broker selected at that moment; any index other than 0 or 1
				// falls through to the Gmo fields.
				if (selectedCompanyIndex == 0) model.SbiLoginId = value;
				else if (selectedCompanyIndex == 1) model.RakutenLoginId = value;
				else model.GmoLoginId = value;
			}
		}

		/// <summary>
		/// ログインパスワード
		/// </summary>
		public string LoginPassword
		{
			get { return Select(model.SbiLoginPassword, model.RakutenLoginPassword, model.GmoLoginPassword); }
			set
			{
				if (selectedCompanyIndex == 0) model.SbiLoginPassword = value;
				else if (selectedCompanyIndex == 1) model.RakutenLoginPassword = value;
				else model.GmoLoginPassword = value;
			}
		}

		/// <summary>
		/// 取引パスワード
		/// </summary>
		public string TreatPassword
		{
			get { return Select(model.SbiTreatPassword, model.RakutenTreatPassword, model.GmoTreatPassword); }
			set
			{
				if (selectedCompanyIndex == 0) model.SbiTreatPassword = value;
				else if (selectedCompanyIndex == 1) model.RakutenTreatPassword = value;
				else model.GmoTreatPassword = value;
			}
		}

		/// <summary>
		/// 通知音ファイルパス
		/// </summary>
		public string SoundFilePath
		{
			get { return model.SoundFilePath; }
			set { model.SoundFilePath = value; }
		}

		/// <summary>
		/// 起動時に株価を更新するか
		/// </summary>
		public bool CheckNewStockPrice
		{
			get { return model.CheckNewStockPrice; }
			set { model.CheckNewStockPrice = value; }
		}

		/// <summary>
		/// ライセンス状態 (表示のみ)
		/// </summary>
		public string LicenseState
		{
			get
			{
				if (appType == 0) return LocalStrings.Text318();
				// A default DateTime stands for no limit.
				if (model.LimitDateTime == new DateTime()) return string.Format(LocalStrings.Text320(), appType);
				return string.Format(LocalStrings.Text319(), appType, model.LimitDateTime);
			}
		}

		/// <summary>
		/// 選択中の証券会社の値
		/// </summary>
		private string Select(string sbi, string rakuten, string gmo)
		{
			// Index 2 returns the third value; the setter keeps the index within 0–2.
			if (selectedCompanyIndex == 0) return sbi;
			if (selectedCompanyIndex == 1) return rakuten;
			return gmo;
		}
	}
}
