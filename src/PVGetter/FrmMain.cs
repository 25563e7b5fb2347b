/*
 * Shows a window that collects page views for shops on a timer. On load it prepares folders, the
 * shop grid and the page-view grid, then starts two BackgroundWorkers that loop until the app
 * closes. The timer worker rebuilds the shop table from PhpAccess and passes the shops with the
 * oldest "00:00" update to PageViewCalc.GetPV, Settings.ShopNum at a time. It then uploads the log
 * files and counts down to the next Settings.Interval boundary, checking the update schedule each
 * new minute. The log worker moves Log.LogQueue into the generation-0 XML file each second and
 * keeps Log.WholeLogList, under a lock, as a reloaded copy of every generation. workStatus is
 * shared by the UI thread and both workers: Working blocks closing, and Closing stops the log
 * worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ValriTia;

namespace PVGetter
{
    /// <summary>
    /// メイン画面
    /// </summary>
    public partial class FrmMain : Form
    {
        /// <summary>
        /// 手待ち中状態
        /// </summary>
        private const int StatusWaiting = 0;
        /// <summary>
        /// 作業中状態
        /// </summary>
        private const int StatusWorking = 1;
        /// <summary>
        /// 閉じる状態
        /// </summary>
        private const int StatusClosing = -1;
        
        /// <summary>
        /// 店舗リスト
        /// </summary>
        private DataTable shopListDt = new DataTable();
        /// <summary>
        /// 店舗辞書
        /// </summary>
        Dictionary<long, ShopMasterEntity> shopDic = new Dictionary<long, ShopMasterEntity>();
        /// <summary>
        /// 動作状態
        /// </summary>
        private int workStatus = StatusWaiting;
        /// <summary>
        /// バージョンアップ予約日時
        /// </summary>
        private DateTime dateOld = DateTime.MinValue;
        /// <summary>
        /// 時間判定用分
        /// </summary>
        private int oldMin = -1;
        /// <summary>
        /// 店舗検索インデックス
        /// </summary>
        private int shopSearchIndex = 0;
        /// <summary>
        /// 時間表示中断フラグ
        /// </summary>
        private bool abortFlg = false;

        /// <summary>
        /// ページビューデータ表示用データテーブル
        /// </summary>
        private DataTable pageViewDt;
        /// <summary>
        /// 店舗検索ラベル
        /// </summary>
        private Label label2;
        /// <summary>
        /// 検索テキストボックス
        /// </summary>
        private TextBox TxtSearchShop;
        /// <summary>
        /// 検索ボタン
        /// </summary>
        private Button BtnSearchShop;
        /// <summary>
        /// 店舗一覧
        /// </summary>
        private DataGridView DgvShopList;
        /// <summary>
        /// ページビュー一覧
        /// </summary>
        private DataGridView DgvPvPreview;
        /// <summary>
        /// 設定ボタン
        /// </summary>
        private Button BtnSetting;
        /// <summary>
        /// 時刻判定用バックグラウンドワーカ
        /// </summary>
        private BackgroundWorker BgwTimerCheck;
        /// <summary>
        /// 注釈ラベル
        /// </summary>
        private Label LblAnotation;
        /// <summary>
        /// 最終更新日ラベル
        /// </summary>
        private Label LblLastUpdate;
        /// <summary>
        /// ログ表示ボタン
        /// </summary>
        private Button BtnLogView;
        /// <summary>
        /// ログ書込み用バックグラウンドワーカ
        /// </summary>
        private BackgroundWorker BgwLogWrite;
        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// バージョンラベル
        /// </summary>
        private Label LblVersion;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmMain()
        {
            // Creates the controls and hooks up their events, including Main_Load, where the
            // grids, folders and workers are actually set up.
            InitializeComponent();
        }

        /// <summary>
        /// ロード（初期化処理）
        /// </summary>
        /// <param name="sender">センダー</param>
        /// <param name="e">イベント</param>
        private void Main_Load(object sender, EventArgs e)
        {
            // 初期化
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 |
                System.Net.SecurityProtocolType.Tls12;
 
            // 必要なフォルダ確保
            foreach (string folder in Define.DirList)
            {
                // Each folder in Define.DirList is created when missing, before the log worker or
                // any download writes into it.
                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }
            }

            // The FtpAccess instance is disposed as soon as GetDairitenIdList returns, and its
            // result is not kept here.
            using (FtpAccess ftpAccess = new FtpAccess())
            {
                ftpAccess.GetDairitenIdList();
            }

            // ログファイル処理開始
            BgwLogWrite.RunWorkerAsync();

            // 店舗一覧
            shopListDt = new DataTable();
            // Column order matters because other methods read cells by index as well as by name: 0
            // is No, which holds ShopID, and 1 is Name. LastUpdate stays DBNull for a shop with no
            // "00:00" record.
            shopListDt.Columns.Add("No", Type.GetType("System.Int64"));
            shopListDt.Columns.Add("Name", Type.GetType("System.String"));
            shopListDt.Columns.Add("LoginId", Type.GetType("System.String"));
            shopListDt.Columns.Add("LoginPass", Type.GetType("System.String"));
            shopListDt.Columns.Add("LoginCheck", Type.GetType("System.String"));
            shopListDt.Columns.Add("LastUpdate", Type.GetType("System.DateTime"));

            DgvShopList.DataSource = shopListDt;
            DgvShopList.RowHeadersVisible = false;
            DgvShopList.ColumnHeadersVisible = true;
            DgvShopList.Columns[0].Width = 25;
            DgvShopList.Columns[0].HeaderText = "No";
            DgvShopList.Columns[1].Width = 100;
            DgvShopList.Columns[1].HeaderText = "店舗名";
            DgvShopList.Columns[2].Width = 100;
            DgvShopList.Columns[2].HeaderText = "ID";
            DgvShopList.Columns[3].Width = 100;
            DgvShopList.Columns[3].HeaderText = "PASS";
            DgvShopList.Columns[4].Width = 50;
            DgvShopList.Columns[4].HeaderText = "";
            // LoginCheck is hidden but must stay in the table, because ChangeCellColor reads it to
            // color rows red.
            DgvShopList.Columns[4].Visible = false;
            DgvShopList.Columns[5].Width = 100;
            DgvShopList.Columns[5].HeaderText = "最終更新日";

            // Filled before ReloadPageView below, so that DgvShopList has a current row whose
            // ShopID can be queried.
            ReloadShopList();

            // ページビューリスト
            pageViewDt = new DataTable();
            // Row layout is the Time text, the total CountAll, then CommonDefine.ColumnNum narrow
            // text columns that serve only as bar cells colored by ReloadPageView.
            pageViewDt.Columns.Add("Time", Type.GetType("System.String"));
            pageViewDt.Columns.Add("CountAll", Type.GetType("System.Int32"));
            for(int i = 0; i < CommonDefine.ColumnNum; i++)
            {
                pageViewDt.Columns.Add("Count" + i.ToString(), Type.GetType("System.String"));
            }
            DgvPvPreview.DataSource = pageViewDt;
            DgvPvPreview.RowHeadersVisible = false;
            DgvPvPreview.ColumnHeadersVisible = false;
            DgvPvPreview.Columns[0].Width = 80;
            DgvPvPreview.Columns[1].Width = 25;
            for(int i = 0; i < CommonDefine.ColumnNum; i++)
            {
                // Bar columns start at index 2, after Time and CountAll.
                DgvPvPreview.Columns[i + 2].Width = 10;
            }

            // The null arguments do no harm because ReloadPageView ignores them; it shows the data
            // for whichever shop row is current after the first load.
            ReloadPageView(null, null);

            // 設定チェック
            Settings settings = SettingsFileAccess.GetSettingsFromXml();
            // When SettingOK fails, the dialog opens modally before the main worker starts, so the
            // first round can use whatever the dialog saved.
            if (!settings.SettingOK())
            {
                // 未設定だったら設定画面を出す

                ShowSettingDialog();
            }

            // メイン処理開始
            BgwTimerCheck.RunWorkerAsync();
        }

        /// <summary>
        /// 店舗一覧を更新する
        /// </summary>
        private void ReloadShopList()
        {
            // The whole rebuild, PhpAccess queries included, runs on the UI thread through Invoke.
            // The table is bound to DgvShopList, and this method is also called from the timer
            // worker.
            this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    // Clear removes the rows only; the columns set up in Main_Load stay.
                    if (shopListDt.Rows.Count > 0)
                    {
                        shopListDt.Clear();
                    }

                    // Fetched once per rebuild and then scanned for each shop below, so the work
                    // grows with shops times page-view records.
                    List<PageViewEntity> lastUpdateList = PhpAccess.FindPageView();
                    shopDic.Clear();
                    List<ShopMasterEntity> shopMasterEntityList = PhpAccess.FindShopMaster();
                    List<CustomerMasterEntity> customerMasterEntityList = PhpAccess.FindCustomerMaster();

                    foreach (ShopMasterEntity shop in shopMasterEntityList)
                    {
                        string pass = "";
                        // The scan goes through every customer without stopping, so when several
                        // share the shop's ID the last match's password wins. With no match, pass
                        // stays "" when it reaches Check.IsValidId.
                        foreach (CustomerMasterEntity customer in customerMasterEntityList)
                        {
                            if (customer.BelmeniaID == shop.BelmeniaID)
                            {
                                pass = customer.BelmeniaPassword;
                            }
                        }

                        // A shop that fails Check.IsValidId never enters shopDic or the table, so
                        // it is neither shown nor fetched.
                        if (!Check.IsValidId(shop.BelmeniaID, pass))
                        {
                            continue;
                        }

                        // A repeated ShopID makes Dictionary.Add throw. The catch logs it, and the
                        // rows after it, the coloring and the date label are skipped for this
                        // rebuild.
                        shopDic.Add(shop.ShopID, shop);
                        // NullDate marks "no record". Only the first record found for the shop
                        // with PvTime "00:00" counts as its last update.
                        DateTime lastUpdateMin = CommonDefine.NullDate;
                        foreach (PageViewEntity lastUpdate in lastUpdateList)
                        {
                            if (lastUpdate.ShopID == shop.ShopID && lastUpdate.PvTime == "00:00")
                            {
                                lastUpdateMin = lastUpdate.UpdateDate;
                                break;
                            }
                        }
                        // LastUpdate goes in as null, stored as DBNull, and is set afterwards only
                        // when a date was found, so undated shops sort first in GetTargetList.
                        shopListDt.Rows.Add(new object[] { shop.ShopID, shop.ShopName, shop.LoginID, shop.LoginPassword, shop.LoginCheck, null });
                        if (lastUpdateMin != CommonDefine.NullDate)
                        {
                            shopListDt.Rows[shopListDt.Rows.Count - 1]["LastUpdate"] = lastUpdateMin;
                        }
                    }

                    // Both of these read the grid rows, so they run only after the table is fully
                    // rebuilt.
                    ChangeCellColor();
                    LoadLastUpdate();
                }
                catch (Exception exc)
                {
                    Log.Output(Log.LogKindError, "店舗一覧更新時にエラー発生", exc.ToString());
                }
            }));
        }

        /// <summary>
        /// セル色変更
        /// </summary>
        private void ChangeCellColor()
        {
            try
            {
                // 対象リスト取得
                Settings settings = SettingsFileAccess.GetSettingsFromXml();
                // Computes the same target list that the timer worker fetches next, so the yellow
                // rows are the next batch.
                List<long> list = GetTargetList(settings.ShopNum);

                // i counts along with the foreach over the grid rows, so it equals the current
                // row's index.
                int i = 0;
                // 対象リストに店舗番号があったら対象セルを色変する
                foreach (DataGridViewRow row in DgvShopList.Rows)
                {
                    // No is an Int64 column, so its cell value unboxes directly to long for the
                    // lookup.
                    if (list.Contains((long)row.Cells["No"].Value))
                    {
                        DgvShopList.Rows[i].DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    // ログインチェックフラグが2の場合赤に色変する
                    if (row.Cells["LoginCheck"].Value.ToString() == "2")
                    {
                        // LoginCheck is compared as text: "2" turns the row's text red, and any
                        // other value leaves it as it is.
                        DgvShopList.Rows[i].DefaultCellStyle.ForeColor = Color.Red;
                    }

                    i++;
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "セル色変更時にエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// 店舗一覧選択変更（選択色を元に戻すためのイベント）
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="arg">イベント</param>
        private void DgvShopList_SelectionChanged(object sender, EventArgs arg)
        {
            try
            {
                foreach (DataGridViewRow row in DgvShopList.SelectedRows)
                {
                    // Copies the row's own back color into its selection color, so a yellow row
                    // stays yellow while selected instead of taking the default highlight.
                    row.DefaultCellStyle.SelectionBackColor = row.DefaultCellStyle.BackColor;
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "リストセル変更イベントでエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// 店舗リストのヘッダクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DgvShopList_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Reapplies the yellow and red marks after a header click, because they are set on
            // grid rows and not stored in shopListDt.
            ChangeCellColor();
        }

        /// <summary>
        /// 最終更新日読み込み
        /// </summary>
        private void LoadLastUpdate()
        {
            string lastDateStr = "";
            // Starting from MinValue means any real date replaces it.
            DateTime lastDate = DateTime.MinValue;
            try
            {
                foreach (DataGridViewRow row in DgvShopList.Rows)
                {
                    // An empty LastUpdate cell holds DBNull, whose ToString is "", so undated
                    // shops are skipped before the DateTime cast.
                    if (!String.IsNullOrEmpty(row.Cells["LastUpdate"].Value.ToString()))
                    {
                        DateTime targetDate = (DateTime)row.Cells["LastUpdate"].Value;
                        if (DateTime.Compare(targetDate, lastDate) > 0)
                        {
                            lastDate = targetDate;
                            lastDateStr = lastDate.ToShortDateString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "最終収集日取得時にエラー発生", e.ToString());
            }

            // With no dated shop the label keeps its previous text. Rows dated the 3rd and the 5th
            // give the 5th, written by ToShortDateString in the current culture's format.
            if (!String.IsNullOrEmpty(lastDateStr))
            {
                LblLastUpdate.Text = "最終収集日：" + lastDateStr;
            }
        }

        /// <summary>
        /// ページビューリスト更新
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="arg">引数</param>
        private void ReloadPageView(object sender, EventArgs arg)
        {
            try
            {
                // With an empty shop list there is no CurrentRow, so nothing is queried and the
                // previous chart stays.
                if (DgvShopList.RowCount > 0)
                {
                    // Cell 0 is the No column, which holds ShopID.
                    string shopIdStr = DgvShopList.CurrentRow.Cells[0].Value.ToString();
                    List<PageViewEntity> pageViewList = PhpAccess.SelectPageView(Int64.Parse(shopIdStr));
                    pageViewDt.Clear();
                    foreach (PageViewEntity pageView in pageViewList)
                    {
                        // Only Time and CountAll carry data. The remaining values are empty
                        // strings for the bar columns, which are drawn through cell colors alone.
                        pageViewDt.Rows.Add(new Object[] { pageView.PvTime, pageView.PvTimeCount, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" });
                    }
                    int max = 0;
                    // Reads the counts back from the grid, whose rows follow pageViewDt, to find
                    // the largest total.
                    for(int i = 0; i < DgvPvPreview.RowCount; i++)
                    {
                        int pvTimeCount = (int)DgvPvPreview[1, i].Value;
                        if(pvTimeCount > max)
                        {
                            max = pvTimeCount;
                        }
                    }
                    // Each bar cell stands for intervalTime views, scaled so that the largest row
                    // fills about ColumnNum cells. With a max of 500 and a ColumnNum of 50 this
                    // gives 10, so a count of 125 colors 12 cells, since integer division rounds
                    // down.
                    int intervalTime = max / CommonDefine.ColumnNum;
                    // Keeps the divisor at 1 or more when max is smaller than ColumnNum, all-zero
                    // data included.
                    if(intervalTime <= 0)
                    {
                        intervalTime = 1;
                    }
                    for(int j = 0; j < DgvPvPreview.RowCount; j++)
                    {
                        int viewNum = (int)DgvPvPreview[1, j].Value / intervalTime;
                        for(int i = 0; i < viewNum; i++)
                        {
                            // Caps the bar at ColumnNum cells, because with the minimum interval
                            // of 1 a count can exceed the number of bar columns.
                            if(i >= CommonDefine.ColumnNum)
                            {
                                break;
                            }
                            DgvPvPreview[i + 2, j].Style.BackColor = Color.Green;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "ページビュー表示時にエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// ページビューセル選択変更（選択色を元に戻すためのイベント）
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">イベント</param>
        private void DgvPvPreview_SelectionChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in DgvPvPreview.SelectedCells)
            {
                // As in the shop grid, sets the selection colors to the cell's own colors so the
                // green bar cells keep showing while selected.
                cell.Style.SelectionBackColor = cell.Style.BackColor;
                cell.Style.SelectionForeColor = cell.Style.ForeColor;
            }
        }

        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="arg">引数</param>
        private void BgwTimerCheck_DoWork(object sender, DoWorkEventArgs arg)
        {
            // Runs on the worker thread. The version upload and the schedule download happen once
            // per start of the worker, before the first fetch round.
            Log.Output(Log.LogKindInfo, "PVGetter起動", "");
            // バージョンファイルをアップロードする
            UploadVersionFile();
            // スケジュールファイルをダウンロードする
            DownloadUpScheduleFile();

            // Never exits normally. The inner try logs any exception from a round, and the loop
            // then starts a new round straight away without waiting.
            while (true)
            {
            try
            {
                // Set before fetching, so that Main_FormClosing asks for confirmation and
                // ChangeAnotation shows the fetching text.
                workStatus = StatusWorking;

                // Rebuilt first so that the target list reflects the latest LastUpdate dates.
                ReloadShopList();

                // ツール設定取得
                Settings settings = SettingsFileAccess.GetSettingsFromXml();
                // Interval counts hours; the countdown below multiplies it by 3600 seconds.
                int span = settings.Interval;
                int shopNum = settings.ShopNum;

                // 更新対象リスト取得
                List<long> list = GetTargetList(shopNum);

                // 取得開始
                foreach (long shopId in list)
                {
                    // Zero seconds while Working shows the fetching text.
                    ChangeAnotation(0);
                    // Finds the shop's row by ShopID. A shop that has left the table after a
                    // rebuild yields no row and is skipped.
                    DataRow[] rowArr = shopListDt.Select("No= '" + shopId.ToString() + "'");

                    if (rowArr.Count() > 0)
                    {
                        string id = (string)rowArr[0]["LoginId"];
                        string pass = (string)rowArr[0]["LoginPass"];
                        string shopName = (string)rowArr[0]["Name"];
                        // Login ID, password and name come from the table row, so they carry
                        // whatever the last rebuild loaded.
                        PageViewCalc.GetPV(shopId, id, pass, shopName);
                    }
                    // Rebuilding after each shop brings that shop's new LastUpdate into the table
                    // and refreshes the colors and the date label.
                    ReloadShopList();
                }
                // From here on, Main_FormClosing no longer blocks closing.
                ChangeStatus(StatusWaiting);

                // ログファイルをアップロードする
                Thread thread = new Thread(() => { UploadLogFile(); });
                // The upload runs on its own thread, so the countdown starts without waiting for
                // the FTP transfers.
                thread.Start();

                // 次回取得時刻を計算する
                int sec = ((((DateTime.Now.Minute % (span * 60)) * 60) + DateTime.Now.Second) * 1000);
                // sec is the milliseconds past the current hour, and nextTime is span hours minus
                // that, in seconds. For span 2 at 10:15:30, sec is (15×60+30)×1000 = 930000 and
                // nextTime is (7200000−930000)/1000 = 6270.
                int nextTime = (((span * 60 * 60 * 1000) - sec) / 1000);
                // The wait ends at this fixed clock time; the later recomputation of nextTime only
                // drives the label.
                var endTime = DateTime.Now.AddSeconds(nextTime);

                while (true)
                {
                    // Set by ShowSettingDialog after OK. Clearing it here means one dialog ends
                    // only one wait, and the next round uses the new settings.
                    if (abortFlg)
                    {
                        abortFlg = false;
                        break;
                    }

                    // The normal end of the wait, once the computed end time has passed.
                    if (DateTime.Compare(endTime, DateTime.Now) <= 0)
                    {
                        break;
                    }
                    DateTime nowTime = DateTime.Now;
                    // oldMin starts at -1, so the block runs on the first pass and after that once
                    // per new clock minute.
                    if (nowTime.Minute != oldMin)
                    {
                        // Minutes divisible by 5 download the schedule again. VersionUp runs on
                        // every new minute and may restart the app from this thread.
                        oldMin = nowTime.Minute;
                        // 5分毎にファイルを取得
                        if (nowTime.Minute % 5 == 0)
                        {
                            DownloadUpScheduleFile();
                        }

                        // バージョンアップ処理
                        VersionUp(nowTime);
                    }

                    // 次回取得までの残り時間を表示する
                    sec = ((((DateTime.Now.Minute % (span * 60)) * 60) + DateTime.Now.Second) * 1000);
                    nextTime = (((span * 60 * 60 * 1000) - sec) / 1000);
                    // Recomputed each second for display only; endTime above decides when the wait
                    // ends.
                    ChangeAnotation(nextTime);
                    // The one-second sleep sets how often the countdown updates and how often
                    // abortFlg and the minute change are checked.
                    Thread.Sleep(1000);
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "メインタイマーでエラー発生", e.ToString());
            }
            }
        }

        /// <summary>
        /// メイン処理完了（時刻判定用バックグラウンドワーカ完了イベント）
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">イベントデータ</param>
        private void BgwTimerCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Log.Output(Log.LogKindError, "時刻判定タイマ停止", "再起動します");
            // Starts the main loop again whenever DoWork ends, for instance through an exception
            // raised outside the per-round try.
            BgwTimerCheck.RunWorkerAsync();
        }

        /// <summary>
        /// 対象リスト取得
        /// </summary>
        /// <param name="prmNum">取得する件数</param>
        /// <returns>更新対象リスト</returns>
        private List<long> GetTargetList(int prmNum)
        {
            List<long> list = new List<long>();
            try
            {
                // A DataView sorts without changing the row order in shopListDt or in the grid.
                DataView dataView = new DataView(shopListDt);
                // In ascending order DBNull sorts before any date, so shops that were never
                // updated are picked first.
                dataView.Sort = "LastUpdate ASC"; // 最終更新の早いものから取得

                int i = 0;
                foreach (DataRowView rowv in dataView)
                {
                    // Takes the first prmNum shop numbers. A zero or negative prmNum gives an
                    // empty list, and fewer shops than prmNum gives all of them.
                    if (i < prmNum)
                    {
                        list.Add((long)rowv["No"]);
                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "更新対象リスト作成時にエラー発生", e.ToString());
            }

            return list;
        }

        /// <summary>
        /// 作業状態変更
        /// </summary>
        /// <param name="prmStatus">ステータス</param>
        private void ChangeStatus(int prmStatus)
        {
            // Besides this method, workStatus is written only in DoWork, VersionUp and
            // Main_FormClosing. Both workers and the close handler read it.
            workStatus = prmStatus;
        }

        /// <summary>
        /// 注釈変更
        /// </summary>
        /// <param name="prmSecond">秒</param>
        private void ChangeAnotation(int prmSecond)
        {
            try
            {
                // Once Closing is set, the label is left unchanged.
                if (workStatus != StatusClosing)
                {
                    // Waiting with 0 seconds shows the idle text, re-reading the interval and shop
                    // count from the settings file.
                    if (workStatus == StatusWaiting && prmSecond == 0)
                    {
                        // 待機中
                        Settings settings = SettingsFileAccess.GetSettingsFromXml();
                        int span = settings.Interval;
                        int shopNum = settings.ShopNum;
                        this.Invoke(new MethodInvoker(() =>
                        {
                            LblAnotation.Text = "待機中(" + span.ToString() + "時間置きに" + shopNum.ToString() + "店舗ずつ取得します)";
                        }));
                    }
                    else
                    {
                        // 取得中
                        if (prmSecond == 0)
                        {
                            // Zero seconds in any state other than Waiting means a fetch round is
                            // running.
                            this.Invoke(new MethodInvoker(() =>
                            {
                                LblAnotation.Text = "取得中";
                            }));
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                // Splits the seconds into hh:mm:ss. For 6270 this gives 6270/3600
                                // = 1, (6270%3600)/60 = 44 and 6270%60 = 30, shown as 01:44:30.
                                LblAnotation.Text = "次回取得まで【" + (prmSecond / 3600).ToString("00") + ":" + ((prmSecond % 3600) / 60).ToString("00") + ":" + (((prmSecond % 3600) % 60)).ToString("00") + "】";
                            }));
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "作業メッセージ変更時にエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// ログファイルアップロード
        /// </summary>
        private void UploadLogFile()
        {
            try
            {
                string tmpStr = "tmp";
                string uploadPath = FtpAccess.FtpLogPVFolderPath;

                using (FtpAccess ftpAccess = new FtpAccess())
                {
                    if (!ftpAccess.FileOrDirExists(uploadPath))
                    {
                        ftpAccess.MakeDir(uploadPath);
                    }

                    // Walks the log generations from 0 to Log.Generation−1 and skips any that have
                    // no local file.
                    for (int i = 0; i < Log.Generation; i++)
                    {
                        // The generation number goes in front of ".xml", so a base name "log.xml"
                        // becomes "log0.xml", "log1.xml" and so on.
                        string logName = Define.LogFileNameBase.Replace(".xml", i.ToString() + ".xml");

                        string logPath = System.IO.Path.Combine(Define.LogFolderPath, logName);
                        string tmpFilePath = uploadPath + tmpStr;
                        string logFilePath = uploadPath + logName;
                        if (System.IO.File.Exists(logPath))
                        {
                            // Deletes the old tmp file and uploads to that temporary name, then
                            // replaces the final name only after the transfer completes.
                            ftpAccess.DeleteFile(tmpFilePath);
                            ftpAccess.UploadFileToFtp(logPath, tmpFilePath);
                            ftpAccess.DeleteFile(logFilePath);
                            ftpAccess.RenameFile(tmpFilePath, logFilePath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "ログファイルアップロード時にエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// 設定画面表示（設定ボタン押下）
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">引数</param>
        private void BtnSetting_Click(object sender, EventArgs e)
        {
            // 設定画面表示
            ShowSettingDialog();
        }

        /// <summary>
        /// 設定画面を表示する
        /// </summary>
        private void ShowSettingDialog()
        {
            // 設定画面表示
            FrmSettingDialog form = new FrmSettingDialog();
            // ShowDialog blocks the caller until the dialog closes; when called from Main_Load it
            // delays the start of the main worker.
            form.ShowDialog();
            form.Dispose();

            // Only OK affects the running loop; any other result changes nothing here.
            if (form.DialogResult == DialogResult.OK)
            {
                ChangeAnotation(0);
                // Ends the current countdown at its next one-second check, so a round runs with
                // the new settings. If no countdown is running, the flag stays set and ends the
                // next one at once.
                abortFlg = true;
            }
        }

        /// <summary>
        /// 検索ボタン押下
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">引数</param>
        private void BtnSearchShop_Click(object sender, EventArgs e)
        {
            SearchShop();
        }

        /// <summary>
        /// 店舗名検索テキストボックスでのキー押下時
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">キーイベント</param>
        private void TxtSearchShop_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter searches onward from the last hit. Any other key changes the text, so the
            // search starts again from the top.
            if(e.KeyCode == Keys.Return)
            {
                // 検索
                SearchShop();
            }
            else
            {
                // 何かキー入力がされたときは検索位置はリセットする
                shopSearchIndex = 0;
            }
        }

        /// <summary>
        /// 店舗一覧の中から該当店舗を検索する
        /// </summary>
        private void SearchShop()
        {
            if(DgvShopList.RowCount > 0)
            {
                // 入力された値を最初から店舗名があるかを検索する
                for(int i = shopSearchIndex; i < DgvShopList.Rows.Count; i++)
                {
                    // Substring match on the Name column, index 1. An empty box matches every row,
                    // so repeated searches step through the whole list.
                    if(DgvShopList[1, i].Value.ToString().IndexOf(TxtSearchShop.Text) >= 0)
                    {
                        DgvShopList.CurrentCell = DgvShopList[0, i];
                        // The next search starts after this row, so searching again finds the next
                        // match.
                        shopSearchIndex = i + 1;
                        return;
                    }
                }

                // Reaching the end shows a message, wraps to the top and selects the first row.
                MessageBox.Show("終端まで検索しました");
                shopSearchIndex = 0;
                DgvShopList.CurrentCell = DgvShopList[0, 0];
            }
        }

        /// <summary>
        /// ログ表示ボタン押下
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">引数</param>
        private void BtnLogView_Click(object sender, EventArgs e)
        {
            List<List<LogData>> wholeLogList;
            lock (Log.WholeLogList)
            {
                // Copies the outer list under the lock the log worker also takes, so the dialog is
                // not affected when the worker clears and refills Log.WholeLogList.
                wholeLogList = new List<List<LogData>>(Log.WholeLogList);
            }
            FrmLogDialog form = new FrmLogDialog(wholeLogList);
            form.ShowDialog();
            form.Dispose();
        }

        /// <summary>
        /// ログファイル書込み処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="arg">引数</param>
        private void BgwLogWrite_DoWork(object sender, DoWorkEventArgs arg)
        {
            // Empties the queue, then reads every generation file once, so the log dialog has data
            // before the first write.
            Log.LogQueue.Clear();
            lock (Log.WholeLogList)
            {
                Log.WholeLogList.Clear();
                // Index i in WholeLogList matches generation file i.
                for (int i = 0; i < Log.Generation; i++)
                {
                    Log.WholeLogList.Add(LogFileAccess.GetLogFromXml(Define.LogSavePath.Replace(".xml", i.ToString() + ".xml")));
                }
            }

            while (true)
            {
                // The loop exits only once workStatus is Closing, which VersionUp sets, or
                // Main_FormClosing when the user picks Ignore.
                if(workStatus != StatusClosing)
                {
                    if (Log.LogQueue.Count > 0)
                    {
                        // ログキューに何かあったら書込み実施
                        try
                        {
                            // LogLotate runs on the save path before each write to generation 0.
                            Log.LogLotate(Define.LogSavePath);

                            // Reads the current generation-0 file, appends the queued entries and
                            // writes the whole list back.
                            List<LogData> logDataList = LogFileAccess.GetLogFromXml(Define.LogSavePath.Replace(".xml", "0.xml"));

                            // The count is checked on each pass, so entries queued while this
                            // batch is collected are included too.
                            while (Log.LogQueue.Count > 0)
                            {
                                LogData logData = (LogData)Log.LogQueue.Dequeue();
                                logDataList.Add(logData);
                            }

                            LogFileAccess.SetLogToXml(logDataList, Define.LogSavePath.Replace(".xml", "0.xml"));
                            lock (Log.WholeLogList)
                            {
                                // Reloads every generation after each write so the next dialog
                                // snapshot matches the files.
                                Log.WholeLogList.Clear();
                                for (int i = 0; i < Log.Generation; i++)
                                {
                                    Log.WholeLogList.Add(LogFileAccess.GetLogFromXml(Define.LogSavePath.Replace(".xml", i.ToString() + ".xml")));
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            Log.Output(Log.LogKindError, "ログ書き込み中にエラー発生", e.ToString());
                        }
                    }
                    // Polls once per second, so entries reach the file in batches up to about a
                    // second late.
                    Thread.Sleep(1000);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// バージョンファイル情報をサーバにアップロードする
        /// </summary>
        private void UploadVersionFile()
        {
            try
            {
                // ファイルバージョン取得
                this.Invoke(new MethodInvoker(() =>
                {
                    // Runs inside Invoke because it sets LblVersion, so the FTP upload below also
                    // runs on the UI thread.
                    ValriTia.Version version = new ValriTia.Version();
                    version.FileVersion = GetFileVersion();
                    // The local version XML is written first because it is the file uploaded
                    // below.
                    VersionFileAccess.SetVersionToXml(version, Define.VersionSavePath);

                    LblVersion.Text = version.FileVersion;

                    string appDir = FtpAccess.FtpAppPVFolderPath;
                    string tmp = "tmp";

                    using (FtpAccess ftpAccess = new FtpAccess())
                    {
                        if (!ftpAccess.FileOrDirExists(appDir))
                        {
                            ftpAccess.MakeDir(appDir);
                        }

                        string verFileName = Define.VersionFileName;
                        string verFilePath = Define.VersionSavePath;
                        string tmpFilePath = appDir + tmp;
                        string ftpVerFilePath = appDir + verFileName;
                        // Same temporary-name steps as UploadLogFile: the server's version file is
                        // replaced only after the upload completes.
                        ftpAccess.DeleteFile(tmpFilePath);
                        ftpAccess.UploadFileToFtp(verFilePath, tmpFilePath);
                        ftpAccess.DeleteFile(ftpVerFilePath);
                        ftpAccess.RenameFile(tmpFilePath, ftpVerFilePath);
                    }
                }));
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "バージョンファイルアップロード時にエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// バージョンアップスケジュールファイルをサーバからダウンロードする
        /// </summary>
        private void DownloadUpScheduleFile()
        {
            try
            {
                string upScheduleFileName = Define.UpScheduleFileName;
                string upScheduleFilePath = FtpAccess.FtpAppPVFolderPath + upScheduleFileName;
                string upScheduleSavePath = Define.UpScheduleSavePath;
                using (FtpAccess ftpAccess = new FtpAccess())
                {
                    // Writes to the local schedule path that VersionUp reads; a failure is only
                    // logged.
                    ftpAccess.DownloadFileFromFtp(upScheduleSavePath, upScheduleFilePath);
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, "バージョンアップスケジュールファイルダウンロード時にエラー発生", e.ToString());
            }
        }

        /// <summary>
        /// .exeファイルをサーバからダウンロードする
        /// </summary>
        /// <returns>true:OK, false:NG</returns>
        private bool DownloadExeFile()
        {
            bool result = true;
            try
            {
                string applicationFileName = System.IO.Path.GetFileName(Define.ApplicationFileName);
                string applicationFilePath = FtpAccess.FtpAppPVFolderPath + applicationFileName;
                // The download goes to the running assembly's location. VersionUp renames
                // Define.ApplicationFileName away before calling this.
                string assemblyFilePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                using (FtpAccess ftpAccess = new FtpAccess())
                {
                    // Any exception during the transfer turns into a false result, so that
                    // VersionUp moves the backup back.
                    ftpAccess.DownloadFileFromFtp(assemblyFilePath, applicationFilePath);
                }
            }
            catch (Exception e)
            {
                Log.Output(Log.LogKindError, ".exeファイルダウンロード時にエラー発生", e.ToString());
                result = false;
            }

            return result;
        }

        /// <summary>
        /// バージョンアップ処理
        /// </summary>
        /// <param name="prmDate">作業予約日時</param>
        private void VersionUp(DateTime prmDate)
        {
            // The backup name swaps ".exe" for ".old", so "app.exe" becomes "app.old".
            string oldFile = Define.ApplicationFileName.Replace(".exe", ".old");

            UpSchedule upSchedule = UpScheduleFileAccess.GetUpScheduleFromXml(Define.UpScheduleSavePath);

            // Together with the two checks below: a version is scheduled, it differs from this
            // file's version, and its ExecutionDate is at or before prmDate.
            if (!String.IsNullOrEmpty(upSchedule.Version))
            {
                if (upSchedule.Version != GetFileVersion())
                {
                    if (DateTime.Compare(upSchedule.ExecutionDate, prmDate) <= 0)
                    {
                        bool result = true;
                        try
                        {
                            // Removes any earlier backup so the move below has a free target name.
                            FileAccess.DeleteFileSync(oldFile);
                            // Windows allows the file of a running program to be renamed, which
                            // frees its name for the download while this process keeps running.
                            System.IO.File.Move(Define.ApplicationFileName, oldFile);
                            result = DownloadExeFile();
                            // スケジュールのバージョンでないファイルは起動しない
                            if (result && System.Diagnostics.FileVersionInfo.GetVersionInfo(Define.ApplicationFileName).FileVersion != upSchedule.Version)
                            {
                                // A download whose FileVersion differs from the schedule is
                                // deleted and treated as a failure, so the finally block restores
                                // the backup.
                                Log.Output(Log.LogKindError, "バージョンアップ処理時にエラー発生", "ダウンロードしたファイルのバージョンがスケジュールと異なります");
                                FileAccess.DeleteFileSync(Define.ApplicationFileName);
                                result = false;
                            }
                            if (result)
                            {
                                // 再起動する
                                Log.Output(Log.LogKindInfo, "アプリケーション再起動", "");
                                // Set first, so that Main_FormClosing skips its prompt, the log
                                // worker loop ends and the label stops changing.
                                workStatus = StatusClosing;
                                // Starts the new file, passing "/up" and this process's ID as
                                // arguments.
                                System.Diagnostics.Process.Start(Define.ApplicationFileName, "/up " + System.Diagnostics.Process.GetCurrentProcess().Id);
                                // Close has to run on the UI thread, while VersionUp runs on the
                                // timer worker.
                                this.Invoke(new MethodInvoker(Close));
                            }
                        }
                        catch(Exception e)
                        {
                            Log.Output(Log.LogKindError, "バージョンアップ処理時にエラー発生", e.ToString());
                            result = false;
                        }
                        finally
                        {
                            // After any failure, the .old backup, if present, is renamed back to
                            // ApplicationFileName.
                            if(!result)
                            {
                                // 失敗したらファイルを元に戻す
                                if (System.IO.File.Exists(oldFile))
                                {
                                    System.IO.File.Move(oldFile, Define.ApplicationFileName);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ファイルバージョン取得
        /// </summary>
        /// <returns>ファイルバージョン</returns>
        private string GetFileVersion()
        {
            // Reads FileVersion from the running assembly's file; VersionUp compares it with the
            // schedule's Version as plain text.
            System.Diagnostics.FileVersionInfo ver = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return ver.FileVersion;
        }

        /// <summary>
        /// フォームクローズ確認
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">引数</param>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Loops only to ask the question again after Retry.
            while(true)
            {
                // Only a running fetch round blocks closing; with Waiting or Closing the form
                // closes without asking.
                if (workStatus == StatusWorking)
                {
                    DialogResult dialogResult = MessageBox.Show("作業中です。完了するまで終了できません。", "", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                    // Abort cancels the close, and the app keeps running.
                    if(dialogResult == System.Windows.Forms.DialogResult.Abort)
                    {
                        e.Cancel = true;
                        break;
                    }
                    else if(dialogResult == System.Windows.Forms.DialogResult.Retry)
                    {
                        // Retry checks workStatus again, so if the round has finished in the
                        // meantime the form closes without asking again.
                        continue;
                    }
                    else
                    {
                        // Ignore closes anyway, and setting Closing also ends the log worker loop.
                        workStatus = StatusClosing;
                        break;
                    }
                }
                break;
            }

            Log.Output(Log.LogKindInfo, "手動で終了されました", "");
        }

        /// <summary>
        /// リソース破棄イベント
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not when disposing is
            // false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.label2 = new System.Windows.Forms.Label();
            this.TxtSearchShop = new System.Windows.Forms.TextBox();
            this.BtnSearchShop = new System.Windows.Forms.Button();
            this.DgvShopList = new System.Windows.Forms.DataGridView();
            this.DgvPvPreview = new System.Windows.Forms.DataGridView();
            this.BtnSetting = new System.Windows.Forms.Button();
            this.BgwTimerCheck = new System.ComponentModel.BackgroundWorker();
            this.LblAnotation = new System.Windows.Forms.Label();
            this.LblLastUpdate = new System.Windows.Forms.Label();
            this.BtnLogView = new System.Windows.Forms.Button();
            this.BgwLogWrite = new System.ComponentModel.BackgroundWorker();
            this.LblVersion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.DgvShopList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvPvPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 15);
            this.label2.TabIndex = 61;
            this.label2.Text = "店舗検索";
            // 
            // TxtSearchShop
            // 
            this.TxtSearchShop.Location = new System.Drawing.Point(15, 30);
            this.TxtSearchShop.Name = "TxtSearchShop";
            this.TxtSearchShop.Size = new System.Drawing.Size(214, 19);
            this.TxtSearchShop.TabIndex = 0;
            this.TxtSearchShop.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtSearchShop_KeyDown);
            // 
            // BtnSearchShop
            // 
            this.BtnSearchShop.Location = new System.Drawing.Point(15, 55);
            this.BtnSearchShop.Name = "BtnSearchShop";
            this.BtnSearchShop.Size = new System.Drawing.Size(214, 23);
            this.BtnSearchShop.TabIndex = 1;
            this.BtnSearchShop.Text = "店舗検索";
            this.BtnSearchShop.UseVisualStyleBackColor = true;
            this.BtnSearchShop.Click += new System.EventHandler(this.BtnSearchShop_Click);
            // 
            // DgvShopList
            // 
            this.DgvShopList.AllowUserToAddRows = false;
            this.DgvShopList.AllowUserToResizeColumns = false;
            this.DgvShopList.AllowUserToResizeRows = false;
            this.DgvShopList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvShopList.Location = new System.Drawing.Point(11, 84);
            this.DgvShopList.MultiSelect = false;
            this.DgvShopList.Name = "DgvShopList";
            this.DgvShopList.ReadOnly = true;
            this.DgvShopList.RowTemplate.Height = 21;
            this.DgvShopList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvShopList.Size = new System.Drawing.Size(218, 535);
            this.DgvShopList.TabIndex = 2;
            this.DgvShopList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ReloadPageView);
            this.DgvShopList.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DgvShopList_ColumnHeaderMouseClick);
            this.DgvShopList.SelectionChanged += new System.EventHandler(this.DgvShopList_SelectionChanged);
            // 
            // DgvPvPreview
            // 
            this.DgvPvPreview.AllowUserToAddRows = false;
            this.DgvPvPreview.AllowUserToDeleteRows = false;
            this.DgvPvPreview.AllowUserToResizeColumns = false;
            this.DgvPvPreview.AllowUserToResizeRows = false;
            this.DgvPvPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvPvPreview.Location = new System.Drawing.Point(260, 87);
            this.DgvPvPreview.Name = "DgvPvPreview";
            this.DgvPvPreview.ReadOnly = true;
            this.DgvPvPreview.RowTemplate.Height = 21;
            this.DgvPvPreview.Size = new System.Drawing.Size(525, 533);
            this.DgvPvPreview.TabIndex = 5;
            this.DgvPvPreview.SelectionChanged += new System.EventHandler(this.DgvPvPreview_SelectionChanged);
            // 
            // BtnSetting
            // 
            this.BtnSetting.Location = new System.Drawing.Point(689, 46);
            this.BtnSetting.Name = "BtnSetting";
            this.BtnSetting.Size = new System.Drawing.Size(96, 32);
            this.BtnSetting.TabIndex = 4;
            this.BtnSetting.Text = "設定";
            this.BtnSetting.UseVisualStyleBackColor = true;
            this.BtnSetting.Click += new System.EventHandler(this.BtnSetting_Click);
            // 
            // BgwTimerCheck
            // 
            this.BgwTimerCheck.WorkerSupportsCancellation = true;
            this.BgwTimerCheck.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BgwTimerCheck_DoWork);
            this.BgwTimerCheck.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BgwTimerCheck_RunWorkerCompleted);
            // 
            // LblAnotation
            // 
            this.LblAnotation.AutoSize = true;
            this.LblAnotation.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.LblAnotation.ForeColor = System.Drawing.Color.Red;
            this.LblAnotation.Location = new System.Drawing.Point(256, 19);
            this.LblAnotation.Name = "LblAnotation";
            this.LblAnotation.Size = new System.Drawing.Size(54, 21);
            this.LblAnotation.TabIndex = 63;
            this.LblAnotation.Text = "注釈";
            // 
            // LblLastUpdate
            // 
            this.LblLastUpdate.AutoSize = true;
            this.LblLastUpdate.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.LblLastUpdate.Location = new System.Drawing.Point(257, 63);
            this.LblLastUpdate.Name = "LblLastUpdate";
            this.LblLastUpdate.Size = new System.Drawing.Size(91, 15);
            this.LblLastUpdate.TabIndex = 65;
            this.LblLastUpdate.Text = "最終収集日:";
            // 
            // BtnLogView
            // 
            this.BtnLogView.Location = new System.Drawing.Point(587, 46);
            this.BtnLogView.Name = "BtnLogView";
            this.BtnLogView.Size = new System.Drawing.Size(96, 32);
            this.BtnLogView.TabIndex = 3;
            this.BtnLogView.Text = "ログ表示";
            this.BtnLogView.UseVisualStyleBackColor = true;
            this.BtnLogView.Click += new System.EventHandler(this.BtnLogView_Click);
            // 
            // BgwLogWrite
            // 
            this.BgwLogWrite.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BgwLogWrite_DoWork);
            // 
            // LblVersion
            // 
            this.LblVersion.AutoSize = true;
            this.LblVersion.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.LblVersion.Location = new System.Drawing.Point(717, 9);
            this.LblVersion.Name = "LblVersion";
            this.LblVersion.Size = new System.Drawing.Size(68, 16);
            this.LblVersion.TabIndex = 154;
            this.LblVersion.Text = "バージョン";
            this.LblVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(797, 630);
            this.Controls.Add(this.LblVersion);
            this.Controls.Add(this.BtnLogView);
            this.Controls.Add(this.LblLastUpdate);
            this.Controls.Add(this.LblAnotation);
            this.Controls.Add(this.BtnSetting);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TxtSearchShop);
            this.Controls.Add(this.BtnSearchShop);
            this.Controls.Add(this.DgvShopList);
            this.Controls.Add(this.DgvPvPreview);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(813, 668);
            this.MinimumSize = new System.Drawing.Size(813, 668);
            this.Name = "FrmMain";
            this.Text = "PV取得ツール";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DgvShopList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvPvPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
