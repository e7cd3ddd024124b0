/*
 * View model of the main window: it keeps a list of stock items and three sets of login data, and
 * checks each monitored item against three access objects, optionally placing a sell order when
 * one of them reports short selling as available. A one-second timer counts LeftSeconds down; at
 * zero it pauses itself, runs the check with the wrapped access objects, resets the countdown and
 * restarts. The manual update command runs the same check with the plain objects, and both paths
 * hold lockCheck. Adding, deleting, buying a licence and closing the settings window write the
 * model to the settings file, while import replaces the model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Media;
using System.IO;
using NLog;
using Microsoft.Win32;
using System.Text;
using System.Xml.Serialization;
using Localization;
using Properties;

namespace ShortPositionRestorationChecker
{
    /// <summary>
    /// Derives from NotifyPropertyChangedBase, so bound values such as LeftSeconds can raise change
    /// events, including from the timer thread.
    /// </summary>
    public class MainWindowVM : NotifyPropertyChangedBase
    {
        //-----------------------------------------------------------------------------------------------
        // フィールド
        //-----------------------------------------------------------------------------------------------
        /// <summary>
        /// 空売り株価チェック用IAccessUtilインスタンス
        /// </summary>
        private IAccessUtil[] accessUtils = new IAccessUtil[] { new SbiAccessUtil(), new RakutenAccessUtil(), new GmoAccessUtil() };

        /// <summary>
        /// 空売り減少チェック用IAccessUtilインスタンス
        /// </summary>
        private IAccessUtil[] accessUtilsEx = new IAccessUtil[] { new AccessUtilEx(new SbiAccessUtil()), new AccessUtilEx(new RakutenAccessUtil()), new AccessUtilEx(new GmoAccessUtil()) };

        /// <summary>
        /// タイマー
        /// </summary>
        private System.Threading.Timer timer = null;

        /// <summary>
        /// タイマーインターバル
        /// </summary>
        private volatile int timerInterval;

        /// <summary>
        /// ItemInfos用
        /// </summary>
        private readonly object lockItemInfos = new object();

        /// <summary>
        /// チェック処理用
        /// </summary>
        private readonly object lockCheck = new object();

        #region モニタリング
        /// <summary>
        /// タイマー
        /// </summary>
        private System.Threading.Timer timerMonitoring = null;
        #endregion

        #region 各証券リンク
        /// <summary>
        /// SBI証券 空売り規制状況のURL
        /// </summary>
        private readonly string urlSbSecurity = LocalStrings.Text238();

        /// <summary>
        /// 楽天証券 空売り規制状況のURL
        /// </summary>
        private readonly string urlRtSecurity = LocalStrings.Text90();

        /// <summary>
        /// GMO証券 空売り規制状況のURL
        /// </summary>
        private readonly string urlGmoSecurity = LocalStrings.Text239();
        #endregion

        /// <summary>
        /// logger
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// サウンドプレイヤクラス
        /// </summary>
        private SoundPlayer soundPlayer = null;

        // チェックボタンのActiveフラグ
        private bool _checkSbiAll = true;
        /// <summary>
        /// These three select-all flags start true, but a value is pushed to the items only when
        /// the matching setter runs.
        /// </summary>
        private bool _checkRakutenAll = true;
        private bool _checkGmoAll = true;

        /// <summary>
        /// Model has to be assigned before anything else, because the cached interval and both
        /// timer callbacks read it; the timers start inside this constructor.
        /// </summary>
        public MainWindowVM(MainWindowM model)
        {
            this.Model = model;
            // The cached interval lets each tick notice when the model's interval has been changed
            // through the settings window.
            timerInterval = Model.TimerInterval;
            LastDateTime = DateTime.Now;
            // The first countdown starts at 5 instead of the model interval: ticks at 1 s, 2 s, 3
            // s and 4 s count down to 1, and the fifth tick reaches 0 and runs the first check
            // about five seconds after start.
            LeftSeconds = 5;

            // コマンドを登録
            this.ShowDebugWindowCommand     = new Command(obj => { DebugWindow dw = new DebugWindow();      dw.Owner = (Window)obj; dw.ShowDialog(); }, true);
            // Each command gets the owning window as its parameter, and the dialogs use it as
            // their owner.
            this.ShowSettingWindowCommand   = new Command(obj => { _ShowSettingWindow(obj);                                         }, true);
            // A manual update uses the plain access objects, while the timer uses the
            // AccessUtilEx-wrapped ones; both take lockCheck so the two kinds of
            // check never run at the same time.
            this.UpdateManuallyCommand      = new Command(obj => { Task.Factory.StartNew(() => { lock (lockCheck) { _CheckAvailableShortPosition(accessUtils); } }); }, true);
            this.AddCommand                 = new Command(obj => { _Add(obj);                                                       }, true);
            // This opens the debug folder, which is where _WriteOutputCsv appends results; a
            // failure to open it is ignored.
            this.ShowCsvFolderCommand       = new Command(obj => { try { Process.Start(StoragePaths.GetDebugFolder()); } catch (Exception) { } },       true);
            this.PurchaseLicenseCommand     = new Command(obj => { _PurchaseLicense(obj);                                                           },       true);
            this.DeleteCommand              = new Command(obj => { _Delete(obj);                                                                    },       true);
            this.GoSbiSecurityCommand       = new Command(obj => { try { Process.Start(urlSbSecurity);  } catch (Exception) { } },                       true);
            this.GoRakutenSecurityCommand   = new Command(obj => { try { Process.Start(urlRtSecurity);  } catch (Exception) { } },                       true);
            this.GoGmoSecurityCommand       = new Command(obj => { try { Process.Start(urlGmoSecurity); } catch (Exception) { } },                       true);
            // Export copies the settings file as the last Save left it; the in-memory model is not
            // serialized again first.
            this.ExportSettingCommand       = new Command(obj => { SaveFileDialog sfd = new SaveFileDialog();           sfd.FileName = LocalStrings.Text46();                // ファイル名
                                                        sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);  // デフォルトディレクトリ
                                                        sfd.Filter = LocalStrings.Text248();                       // フィルタ文字列のセット
                                                        sfd.FilterIndex = 1;                                        // フィルタ選択初期値
                                                        sfd.Title = LocalStrings.Text216();      // ダイアログタイトルのセット
                                                        sfd.RestoreDirectory = true;                                // ダイアログボックスを閉じる前に現在のディレクトリを復元
                                                        sfd.OverwritePrompt = true;                                 // 既に存在するファイル名を指定した場合に警告メッセージを表示
                                                        sfd.CheckPathExists = true;                                 // 存在しないパスが指定された場合に警告を表示
                                                        if (sfd.ShowDialog() == true)
                                                        {
                                                            // 名前を付けて保存
                                                            try
                                                            {
                                                                // Overwrite is allowed here because the dialog has
                                                                // already asked before an existing file is replaced.
                                                                System.IO.File.Copy(StoragePaths.GetSettingsFilePath(), sfd.FileName, true);   // 上書きモード
                                                                logger.Info(LocalStrings.Text256());
                                                            } catch (Exception ex) { MessageBox.Show(ex.Message); }
                                                        } },                   true);
            // Import replaces both the settings file and Model; see _ImportSetting.
            this.ImportSettingCommand = new Command(obj => { _ImportSetting(obj); }, true);

            #region 空売り規制確認 監視スレッド
            // 空売り規制確認
            timer = new System.Threading.Timer(
                (obj) =>
                {
                    // On an interval change this tick only updates the cache, lowers the countdown
                    // if needed, logs and returns, so it does not count down.
                    if (this.timerInterval != Model.TimerInterval)
                    {   // 即プロパティの間隔が変更された
                        this.timerInterval = Model.TimerInterval;
                        // The countdown is only ever shortened: with 50 seconds left and a new
                        // interval of 30 it becomes 30, while with 10 left it stays 10.
                        if (LeftSeconds > Model.TimerInterval)
                        {
                            LeftSeconds = Model.TimerInterval;
                        }
                        logger.Info(LocalStrings.Text250());

                        return;
                    }

                    // Example: with LeftSeconds at 1, the result is 0, so the tick goes on to run
                    // the check.
                    int calcLeftSeconds = LeftSeconds - 1;
                    LeftSeconds = calcLeftSeconds;
                    // Any value above zero just shows the new countdown and waits for the next
                    // tick.
                    if (calcLeftSeconds > 0) return;

                    // Timerを停止
                    try
                    {
                        // Passing -1 for both due time and period suspends the timer until it is
                        // changed again after the check.
                        timer.Change(-1, -1);
                    } catch (Exception) { }

                    // Check
                    lock (lockCheck)
                    {
                        // The check runs on the timer's thread pool thread and can take long; the
                        // timer is paused during it, so no further tick starts another check.
                        _CheckAvailableShortPosition(accessUtilsEx);
                    }

                    // The countdown restarts only after the check, so the interval is measured
                    // from the end of one check to the start of the next.
                    LeftSeconds = Model.TimerInterval;

                    // Timerを開始 リピート間隔(ms)に変更
                    try
                    {
                        // One second due time and one second period bring back the normal tick.
                        timer.Change(1000, 1000);
                    }
                    catch (Exception) { }
                },
                null, 1000, 1000);
            #endregion

            #region モニタリング監視 監視スレッド
            timerMonitoring = new System.Threading.Timer(
                (obj) =>
                {
                },
                null, 60000, 3600000);
            #endregion

            // 起動時の株価更新
            if (Model.CheckNewStockPrice)
            {
                // The startup price refresh runs on a background task and walks the items by
                // index, so the lock is held only while one item is read.
                Task.Factory.StartNew(()=>
                {
                    // Count is read again under the lock on each pass, so items added or removed
                    // in the meantime are allowed; the loop ends once the index reaches the
                    // current count.
                    int i = 0;
                    while (true)
                    {
                        // Modelからアイテムを 1 件取得
                        StockInfo model;
                        // Every read or change of ItemInfos in this class takes lockItemInfos.
                        lock (lockItemInfos)
                        {
                            if (Model.ItemInfos.Count <= i) return;
                            model = Model.ItemInfos[i];
                        }

                        string stockPrice;
                        string stockName;
                        // The price is replaced only when the lookup succeeds; otherwise the
                        // stored price is kept.
                        if(AddWindow.GetStockPriceAndStockName(model.StockCode, out stockPrice, out stockName))
                        {
                            // 銘柄株価を更新
                            model.StockPrice = stockPrice;
                        }

                        // The index moves on whether or not the lookup succeeded.
                        i++;
                    }
                });
            }
        }
        //-----------------------------------------------------------------------------------------------
        // パブリックプロパティ
        //-----------------------------------------------------------------------------------------------
        /// <summary>
        /// モデル
        /// </summary>
        public MainWindowM Model { get; private set; }

        #region バインドプロパティ
        #region Check
        /// <summary>
        /// 全て空売り規制 SBI証券 判定用
        /// </summary>
        public bool CheckSbiAll
        {
            // Returns only the last value set here; it does not reflect items whose flag was
            // changed one by one.
            get
            {
                return _checkSbiAll;
            }
            // Setting the flag copies the value onto the matching per-company Monitoring of every
            // current item under the item lock, so one toggle turns that company on or off for the
            // whole list.
            set
            {
                _checkSbiAll = value;
                lock (lockItemInfos)
                {
                    foreach (StockInfo stockInfo in Model.ItemInfos)
                    {
                        stockInfo.SbiCompernyInfo.Monitoring = value;
                    }
                }

                // The notified name comes from LocalStrings and has to match the bound property
                // name for the UI to refresh.
                NotifyPropertyChanged(LocalStrings.Text234());
            }
        }

        /// <summary>
        /// 全て空売り規制 楽天証券 判定用
        /// </summary>
        public bool CheckRakutenAll
        {
            get
            {
                return _checkRakutenAll;
            }
            // Same as CheckSbiAll, but for the second per-company entry of every item.
            set
            {
                _checkRakutenAll = value;
                lock (lockItemInfos)
                {
                    foreach (StockInfo stockInfo in Model.ItemInfos)
                    {
                        stockInfo.RakutenCompernyInfo.Monitoring = value;
                    }
                }

                NotifyPropertyChanged(LocalStrings.Text235());
            }
        }

        /// <summary>
        /// 全て空売り規制 GMO証券 判定用
        /// </summary>
        public bool CheckGmoAll
        {
            get
            {
                return _checkGmoAll;
            }
            // Same as CheckSbiAll, but for the third per-company entry of every item.
            set
            {
                _checkGmoAll = value;
                lock (lockItemInfos)
                {
                    foreach (StockInfo stockInfo in Model.ItemInfos)
                    {
                        stockInfo.GmoCompernyInfo.Monitoring = value;
                    }
                }

                NotifyPropertyChanged(LocalStrings.Text236());
            }
        }
        #endregion

        /// <summary>
        /// 終了確認チェック日時
        /// </summary>
        public DateTime LastDateTime { get; set; }

        /// <summary>
        /// 残り秒数
        /// </summary>
        public int LeftSeconds
        {
            // Written by the timer thread on every tick.
            get
            {
                return _LeftSeconds;
            }
            // Every assignment notifies, even when the value is unchanged, so the displayed
            // countdown updates once a second.
            set
            {
                _LeftSeconds = value;
                NotifyPropertyChanged(LocalStrings.Text237());
            }
        }
        /// <summary>
        /// Backing field; the timer callback and the interval-change branch are the only places in
        /// this class that write it.
        /// </summary>
        private int _LeftSeconds;
        #endregion

        #region コマンドプロパティ
        /// <summary>
        /// XmlIgnore makes XmlSerializer skip these command properties.
        /// </summary>
        [XmlIgnore]
        public ICommand ShowDebugWindowCommand { get; private set; }      // ShowDebugWindowコマンド
        [XmlIgnore]
        public ICommand ShowSettingWindowCommand { get; private set; }    // ShowSettingWindowコマンド
        [XmlIgnore]
        public ICommand UpdateManuallyCommand { get; private set; }       // UpdateManuallyコマンド
        [XmlIgnore]
        public ICommand AddCommand { get; private set; }                  // Addコマンド
        [XmlIgnore]
        public ICommand ShowCsvFolderCommand { get; private set; }        // ShowCsvFolderコマンド
        [XmlIgnore]
        public ICommand PurchaseLicenseCommand { get; private set; }      // PurchaseLicenseコマンド
        [XmlIgnore]
        public ICommand DeleteCommand { get; private set; }               // Deleteコマンド
        [XmlIgnore]
        public ICommand GoSbiSecurityCommand { get; private set; }        // SbiSecurityコマンド
        [XmlIgnore]
        public ICommand GoRakutenSecurityCommand { get; private set; }    // GoRakutenSecurityコマンド
        [XmlIgnore]
        public ICommand GoGmoSecurityCommand { get; private set; }        // GoGmoSecurityコマンド
        [XmlIgnore]
        public ICommand ExportSettingCommand{ get; private set; }       // ExportSettingコマンド
        [XmlIgnore]
        public ICommand ImportSettingCommand { get; private set; }        // Importモードコマンド
        #endregion

        //-----------------------------------------------------------------------------------------------
        // プライベートメソッド
        //-----------------------------------------------------------------------------------------------
        /// <summary>
        /// 空売り規制確認チェック処理
        /// </summary>
        private void _CheckAvailableShortPosition(IAccessUtil[] accessUtils)
        {
            // The three arrays are index-aligned with the access arrays: entry i of each belongs
            // to accessUtils[i].
            string[] loginIds = new string[] { Model.SbiLoginId, Model.RakutenLoginId, Model.GmoLoginId };
            string[] loginPasswords = new string[] { Model.SbiLoginPassword, Model.RakutenLoginPassword, Model.GmoLoginPassword };
            string[] treatPasswords = new string[] { Model.SbiTreatPassword, Model.RakutenTreatPassword, Model.GmoTreatPassword };

            // 銘柄が無い場合は何もしない
            lock (lockItemInfos)
            {
                // With no items the method returns before any login is tried.
                if (Model.ItemInfos.Count <= 0) return;
            }

            // ログイン成功しているか
            bool[] IsLogin = new bool[accessUtils.Length];
            // The logins may run at the same time; each iteration writes only its own slot of
            // IsLogin, so the array needs no lock.
            Parallel.For(0, accessUtils.Length, (i) =>
            {
                int result = accessUtils[i].Login(loginIds[i], loginPasswords[i]);
                // A result of 0 from Login means success; any other value counts as a failure.
                IsLogin[i] = result == 0;
                return;
            });
            // The method gives up only when all logins failed. If at least one succeeds, for
            // example [true, false, false], the check goes on and only index 0 is used for each
            // item.
            if(IsLogin.All((isLoged) => isLoged == false))
            {   // 全てログインに失敗した
                for (int i = 0; i < IsLogin.Length; i++)
                {
                    // One log line per access object, with its index and login result.
                    logger.Info(string.Format(LocalStrings.Text240(), i, IsLogin[i]));
                }
                return;
            }

            // The items are walked by index under the same lock as at startup, so the list may
            // change while the checks run.
            int j = 0;
            while (true)
            {
                // Modelからアイテムを 1 件取得
                StockInfo model;
                lock (lockItemInfos)
                {
                    if (Model.ItemInfos.Count <= j) return;
                    model = Model.ItemInfos[j];
                }

                // Unmonitored items are skipped entirely; their per-company Detected values are
                // left as they were.
                if (model.Monitoring == false)
                {
                    j++;
                    continue;
                }
                // Processing is true only while the parallel section for this item runs and is
                // cleared at the end.
                model.Processing = true;

                #region 全ての証券会社にアクセス
                // 銘柄情報をインスタンス内で保持
                PerCompanyInfo[] perCompanyInfos = new PerCompanyInfo[] { model.SbiCompernyInfo, model.RakutenCompernyInfo, model.GmoCompernyInfo };

                // The three companies for one item are checked in parallel; each iteration touches
                // only its own perCompanyInfos slot and access object.
                Parallel.For(0, accessUtils.Length, (i) =>
                {
                    //  並行処理を行う処理
                    if (!IsLogin[i] || !perCompanyInfos[i].Monitoring) perCompanyInfos[i].Detected = false;
                    // The line above clears Detected for a failed login or an unmonitored company,
                    // so an earlier detection cannot set off the sound this round.
                    if (!IsLogin[i]) return;

                    if (!perCompanyInfos[i].Monitoring) return;

                    int result;

                    // 空売り規制 判定
                    string availableShortPositionInfo;
                    result = accessUtils[i].CheckAvailableShortPosition(model.StockCode, out availableShortPositionInfo);
                    // Only 0 counts as available; a negative result is also logged with the
                    // fetched HTML, and a positive non-zero result just means not available.
                    bool isAvailableShortPosition = result == 0;
                    perCompanyInfos[i].Detected = isAvailableShortPosition;
                    perCompanyInfos[i].AvailableShortPositionInfo = availableShortPositionInfo;
                    // Every result is appended to the CSV in the debug folder, whether or not short
                    // selling is available.
                    _WriteOutputCsv(model.StockCode, GlobalParams.Companies[i], availableShortPositionInfo);

                    // For a negative result the page is saved to the log folder for inspection.
                    if (result < 0)
                    {   // ログ出力
                        _WriteOutputHtml(model.StockCode, GlobalParams.Companies[i], accessUtils[i].Html, accessUtils[i].CharCode);
                        logger.Info(string.Format(LocalStrings.Text257(), result, model.StockCode, GlobalParams.Companies[i]));
                    }

                    // An order is placed only when this company reports availability and the item
                    // allows new orders; when several companies report availability, each of them
                    // sends its own order in parallel.
                    if (isAvailableShortPosition && model.DoNewOrder)
                    {
                        // 新規売り注文
                        result = accessUtils[i].OrderSaleSelling(model.StockCode, model.SellQuantity, model.TryOrderMax, treatPasswords[i]);
                        if (result == 0)
                        {
                            // Ordered is set on the first success; with StopMonitoring set, the
                            // item also stops being monitored and is skipped in later rounds.
                            model.Ordered = true;

                            // 成功した場合モニタリングを停止
                            if (model.StopMonitoring)
                            {
                                model.Monitoring = false;
                            }
                        }
                        else
                        {   // ログ出力
                            _WriteOutputHtml(model.StockCode, GlobalParams.Companies[i], accessUtils[i].Html, accessUtils[i].CharCode);
                            logger.Info(string.Format(LocalStrings.Text258(), result, model.StockCode, GlobalParams.Companies[i]));
                        }
                    }
                });
                #endregion

                // Processing is cleared after all three parallel iterations have finished.
                model.Processing = false;

                // 検出した場合は通知音を再生
                if (perCompanyInfos.Any((info) => info.Detected))
                {
                    // A missing sound file plays nothing, and any error while playing is ignored
                    // so the remaining items are still checked.
                    if (File.Exists(Model.SoundFilePath))
                    {
                        try
                        {
                            soundPlayer = new SoundPlayer(Model.SoundFilePath);
                            soundPlayer.Play();
                        }
                        catch (Exception) { }
                    }
                }

                // The next item is read under the lock on the next pass.
                j++;
            }
        }

        /// <summary>
        /// 設定画面を表示
        /// </summary>
        private void _ShowSettingWindow(object obj)
        {
            // The settings window edits the same Model instance that the timer reads, so changes
            // take effect on the next tick.
            SettingWindow settingWindow = new SettingWindow();
            // The view model gets the model and its current AppType.
            settingWindow.DataContext = new SettingWindowVM(Model, Model.AppType);
            settingWindow.Owner = (Window)obj;
            // Save runs after the dialog closes, however it was closed.
            settingWindow.ShowDialog();

            // 保存 (上書に保存)
            Save();
        }

        /// <summary>
        /// Adds one stock from the add dialog and saves; an invalid code or one already in the list
        /// is dropped without a message.
        /// </summary>
        private void _Add(object obj)
        {
            AddWindow addWindow = new AddWindow();
            addWindow.Owner = (Window)obj;
            var res = addWindow.ShowDialog();
            // Cancel returns before anything is read from the dialog.
            if(res == false)
            {   // キャンセル
                return;
            }

            // 銘柄情報作成
            int stockCode = addWindow.StockCode;
            string stockPrice = addWindow.StockPrice;
            string stockName  = addWindow.StockName;

            #region 上リミット
            {
                // Only four-digit codes are accepted: 999 and 10000 are rejected, 1301 is added.
                const int MIN_STOCK_CODE = 1000;
                const int MAX_STOCK_CODE = 9999;
                if ((stockCode < MIN_STOCK_CODE) || (stockCode > MAX_STOCK_CODE))
                {   // 新規追加しない
                    return;
                }
            }
            #endregion

            // 既存銘柄確認
            lock (lockItemInfos)
            {
                // The duplicate check and the add happen inside one lock, so two adds of the same
                // code cannot both pass the check.
                if (Model.ItemInfos.Any((model) => { return model.StockCode == stockCode; }))
                {   // 新規追加しない
                    return;
                }

                // 銘柄情報生成
                StockInfo stockInfo = new StockInfo()
                {
                    StockCode = stockCode,
                    StockPrice = stockPrice,
                    StockName = stockName
                };

                // 銘柄情報に追加
                Model.ItemInfos.Add(stockInfo);
            }

            // Save is reached only when an item was really added, because every reject path
            // returns first.
            Save();
        }

        /// <summary>
        /// お買い上げ
        /// </summary>
        private void _PurchaseLicense(object obj)
        {
            // Buying a licence changes AppType and LimitDateTime only when the dialog returns
            // true.
            LicenseWindow licenseWindow = new LicenseWindow();
            licenseWindow.Owner = (Window)obj;
            if (licenseWindow.ShowDialog() == true)
            {   // 購入した
                Model.AppType = licenseWindow.AppType;
                Model.LimitDateTime = licenseWindow.LimitDateTime;

                // Saved at once so the new licence data stays in the settings file.
                Save();
            }
        }

        /// <summary>
        /// 銘柄を削除
        /// </summary>
        private void _Delete(object obj)
        {
            // The command parameter is expected to be the StockInfo of the row; the item lock
            // keeps a running check from reading the list while it changes.
            lock (lockItemInfos)
            {
                Model.ItemInfos.Remove((StockInfo)obj);
            }

            // The list is saved after each delete.
            Save();
        }

        /// <summary>
        /// CSVファイルを出力
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="siteName"></param>
        /// <param name="csvData"></param>
        private void _WriteOutputCsv(int stockCode, string siteName, string csvData)
        {
            // A single timestamp is used both for the file name and for the line written.
            DateTime dateTimeNow = System.DateTime.Now;

            // The name is made from the stock code, the site name and the time formatted with a
            // LocalStrings pattern, so calls that format to the same name append to the same file.
            string fileName = Path.Combine(
                StoragePaths.GetDebugFolder(),
                string.Format(LocalStrings.Text241(), stockCode, siteName, dateTimeNow.ToString(LocalStrings.Text242())));

            try
            {
                // Appends one formatted line with the timestamp and csvData, after one localized
                // string in csvData is replaced by another. A null csvData makes Replace throw
                // inside the try, so nothing is written and the check goes on.
                System.IO.File.AppendAllText(fileName, string.Format(LocalStrings.Text243(), dateTimeNow.ToString(LocalStrings.Text244()), csvData.Replace(LocalStrings.Text80(), LocalStrings.Text1())));
            }
            catch (Exception){ }
        }

        /// <summary>
        /// HTMLファイルを出力
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="siteName"></param>
        /// <param name="html"></param>
        private void _WriteOutputHtml(int stockCode, string siteName, string html, string encoding)
        {
            // The file name includes the code, the site and two formatted parts of the time.
            DateTime dateTimeNow = System.DateTime.Now;

            string fileName = Path.Combine(
                StoragePaths.GetLogFolder(),
                string.Format(LocalStrings.Text245(), stockCode, siteName, dateTimeNow.ToString(LocalStrings.Text246()), dateTimeNow.ToString(LocalStrings.Text247())));

            try
            {
                // The page is written with the encoding named by the access object's CharCode; an
                // unknown name makes GetEncoding throw inside the try, so the page is lost but the
                // check goes on. An existing file of the same name is overwritten.
                System.IO.File.WriteAllText(fileName, html, Encoding.GetEncoding(encoding));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Import replaces the settings file with the chosen file and then loads it as the new
        /// Model.
        /// </summary>
        private void _ImportSetting(object obj)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.FileName = LocalStrings.Text46();                // ファイル名
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);  // デフォルトディレクトリ
            ofd.Filter = LocalStrings.Text248();                       // フィルタ文字列のセット
            ofd.FilterIndex = 1;                                        // フィルタ選択初期値
            ofd.Title = LocalStrings.Text216();      // ダイアログタイトルのセット
            ofd.RestoreDirectory = true;                                // ダイアログボックスを閉じる前に現在のディレクトリを復元
            ofd.CheckFileExists = true;                                 // 存在しないファイル名が指定された場合にメッセージの表示
            ofd.CheckPathExists = true;                                 // 存在しないパスが指定された場合に警告を表示
            if (ofd.ShowDialog() == true)
            {
                // 設定ファイルをコピー
                bool isSuccess = false;
                try
                {
                    // The current settings file is overwritten without asking; if the copy fails,
                    // isSuccess stays false and the model is not reloaded.
                    System.IO.File.Copy(ofd.FileName, StoragePaths.GetSettingsFilePath(), true);   // 常に上書モード
                    logger.Info(LocalStrings.Text249());
                    isSuccess = true;
                }
                catch (Exception) { }

                // 設定ファイルを再読み込み
                if (isSuccess)
                {
                    // defaultData is passed as the starting object and is also the fallback when
                    // deserialization returns null, so a failed read leaves a default model in
                    // place of the old one.
                    MainWindowM defaultData = new MainWindowM();
                    MainWindowM initializedData = XmlHelper.DeserializeXml<MainWindowM>(defaultData, StoragePaths.GetSettingsFilePath(), PassGen.Pass);
                    if (initializedData == null)
                    {
                        initializedData = defaultData;
                    }

                    // 上書
                    Model = initializedData;
                    // Raising the change lets bindings read the new Model; the timer and the
                    // checks read Model anew each time, so they use the imported items from then
                    // on.
                    NotifyPropertyChanged(LocalStrings.Text300());
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // シリアル化 (上書きモード)
            XmlHelper.SerializeXml(Model, StoragePaths.GetSettingsFilePath(), PassGen.Pass);
        }
    }
}
