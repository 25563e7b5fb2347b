/*
 * Drives PVGetter's main window and its dialogs on a separate STA thread, reaching private fields
 * and handlers by reflection through Get, Set and Call. OpenMain shows FrmMain with its round and
 * log workers swapped for idle BackgroundWorkers. WhenShown answers windows from a WinForms timer;
 * its ticks are handled by the modal loop a dialog runs on the same thread, so code can open a
 * modal dialog and still act on it. Every instance saves the settings file and the agency list on
 * creation and restores them in Dispose, while tests that change Log.WholeLogList or backend data
 * restore those in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PVGetter;
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    /// <summary>
    /// The tests below open PVGetter's windows and change the settings file, Log.WholeLogList and
    /// CommonDefine.DairitenIdList, so they run alone.
    /// </summary>
    [CollectionDefinition("PVGetter window", DisableParallelization = true)]
    public class PVGetterWindowCollection
    {
    }

    /// <summary>
    /// PVGetter's main window against the backend stand-in on 127.0.0.1:18080, whose seed
    /// (stubs/Backend/seed.json) holds the valid shops 1001-1004 (1004 with LoginCheck "2"), 1005
    /// with a frozen password, 1006 with no BID in its ID and 1007 whose ID is on the FTP server's
    /// agency list. The window runs on an STA thread
    /// under Xvfb; its collection round and log writer are held back, so only the job under test
    /// runs.
    /// </summary>
    [Collection("PVGetter window")]
    public class PVGetterTests : IDisposable
    {
        /// <summary>
        /// These are values of FrmMain's private workStatus field: a round in progress, and
        /// closing.
        /// </summary>
        private const int StatusWorking = 1;
        private const int StatusClosing = -1;

        private readonly string savedSettings;
        /// <summary>
        /// This is read when xUnit creates the instance, before the test body runs, and assigned
        /// back in Dispose.
        /// </summary>
        private readonly List<string> savedDairitenIdList = CommonDefine.DairitenIdList;

        public PVGetterTests()
        {
            foreach (string folder in Define.DirList)
            {
                Directory.CreateDirectory(folder);
            }
            // The settings text is kept, or null when there was no file, in which case Dispose
            // deletes whatever the test wrote.
            savedSettings = File.Exists(Define.SettingsSavePath) ? File.ReadAllText(Define.SettingsSavePath) : null;
        }

        public void Dispose()
        {
            if (savedSettings == null) File.Delete(Define.SettingsSavePath); else File.WriteAllText(Define.SettingsSavePath, savedSettings);
            CommonDefine.DairitenIdList = savedDairitenIdList;
        }

        private static T Get<T>(object prmObject, string prmField)
        {
            // This reads a private instance field by name. A misspelled name makes GetField return
            // null, so the call fails with a NullReferenceException.
            return (T)prmObject.GetType().GetField(prmField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prmObject);
        }

        private static void Set(object prmObject, string prmField, object prmValue)
        {
            prmObject.GetType().GetField(prmField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(prmObject, prmValue);
        }

        /// <summary>
        /// Calls a private method of a form, as its events would.
        /// </summary>
        internal static void Call(object prmObject, string prmMethod, params object[] prmArgs)
        {
            // Invoke wraps anything the called method throws in a TargetInvocationException.
            prmObject.GetType().GetMethod(prmMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(prmObject, prmArgs);
        }

        /// <summary>
        /// Runs the action on an STA thread, as WinForms needs, and rethrows what it threw.
        /// </summary>
        private static void OnSta(Action prmAction)
        {
            // The thread's lambda captures this and writes it, and Join orders that write before
            // the read below.
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    prmAction();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            // As a background thread, a window that hangs past the 90-second wait cannot keep the
            // test process alive.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "the window did not finish");
            if (error != null)
            {
                // The original exception is kept as the inner one, with its stack trace.
                throw new Exception("on the window thread", error);
            }
        }

        /// <summary>
        /// Shows the main window as the program does (Main_Load), with the collection round and the
        /// log writer replaced by idle workers.
        /// </summary>
        private static FrmMain OpenMain()
        {
            FrmMain form = new FrmMain();
            // The fields are replaced before Show, so the load handling only sees workers that
            // have no DoWork handler and do nothing when started.
            Set(form, "BgwTimerCheck", new BackgroundWorker());
            Set(form, "BgwLogWrite", new BackgroundWorker());
            form.Show();
            // DoEvents handles the messages queued by showing the window before the caller looks
            // at its controls.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Each time a window of the kind named opens (modal windows included), hands it to the
        /// next action of the list.
        /// </summary>
        private static void WhenShown(string prmTypeName, params Action<Form>[] prmActions)
        {
            // Actions are used in order, one per newly seen visible window of that type. The seen
            // set stops a window that stays open across several ticks from getting a second
            // action.
            Queue<Action<Form>> actions = new Queue<Action<Form>>(prmActions);
            HashSet<Form> seen = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Matching is by type name, so windows whose types are not referenced here, such
                // as the message box's form, can still be found.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == prmTypeName && f.Visible && !seen.Contains(f));
                if (dialog != null)
                {
                    seen.Add(dialog);
                    // An action usually ends the dialog, by setting DialogResult or calling a
                    // button handler, which ends its modal loop and lets the waiting ShowDialog
                    // return.
                    actions.Dequeue()(dialog);
                    if (actions.Count == 0)
                    {
                        // The timer stops once every action has been used.
                        timer.Stop();
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The text of a message box as the user sees it.
        /// </summary>
        private static string MessageText(Form prmMessageBox)
        {
            // This reads the message box form's private field holding its text.
            return Get<string>(prmMessageBox, "msgbox_text");
        }

        private static List<DataGridViewRow> Rows(DataGridView prmGrid)
        {
            return prmGrid.Rows.Cast<DataGridViewRow>().ToList();
        }

        private static DateTime LastUpdate(DataGridViewRow prmRow)
        {
            object value = prmRow.Cells["LastUpdate"].Value;
            // An empty or non-date cell counts as DateTime.MinValue, the earliest possible time.
            return value is DateTime ? (DateTime)value : DateTime.MinValue;
        }

        [Fact]
        public void Start_ListsValidShopsAndMarksNextTargetsAndLoginErrors()
        {
            // ShopNum 2 makes two shops the next targets, which matches the two yellow rows
            // counted below.
            SettingsFileAccess.SetSettingsToXml(new Settings { Interval = 1, ShopNum = 2 });
            OnSta(() =>
            {
                using (FrmMain form = OpenMain())
                {
                    List<DataGridViewRow> rows = Rows(Get<DataGridView>(form, "DgvShopList"));
                    List<long> ids = rows.Select(r => (long)r.Cells["No"].Value).ToList();
                    // The shown IDs must include all four valid seed shops and may include more.
                    Assert.Superset(new HashSet<long> { 1001, 1002, 1003, 1004 }, new HashSet<long>(ids));
                    Assert.DoesNotContain(1005L, ids); // frozen password
                    Assert.DoesNotContain(1006L, ids); // no BID in the ID
                    // agency IDs read from the FTP server at start (the seed's 1007)
                    foreach (ShopMasterEntity shop in PhpAccess.FindShopMaster().Where(s => CommonDefine.DairitenIdList.Contains(s.BelmeniaID)))
                    {
                        Assert.DoesNotContain(shop.ShopID, ids);
                    }

                    // the two shops collected longest ago are yellow, the login error red
                    List<DataGridViewRow> yellow = rows.Where(r => r.DefaultCellStyle.BackColor == Color.Yellow).ToList();
                    Assert.Equal(2, yellow.Count);
                    // The <= allows ties between the newest yellow row and the oldest other row.
                    Assert.True(yellow.Max(LastUpdate) <= rows.Except(yellow).Min(LastUpdate));
                    Assert.Equal(Color.Red, rows.Single(r => (long)r.Cells["No"].Value == 1004).DefaultCellStyle.ForeColor);
                    Assert.NotEqual(Color.Red, rows.Single(r => (long)r.Cells["No"].Value == 1001).DefaultCellStyle.ForeColor);

                    // The label shows the newest LastUpdate date of any row, in the short date
                    // format.
                    Assert.Equal("最終収集日：" + rows.Max(LastUpdate).ToShortDateString(), Get<Label>(form, "LblLastUpdate").Text);
                    // SSL 3.0 is not offered
                    Assert.False(System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Ssl3));
                }
            });
        }

        [Fact]
        public void ChoosingAShop_ShowsItsPageViewsAsGreenBarsScaledToTheLargestHour()
        {
            const long shopId = 1002;
            // Shop 1002's noon record is changed on the backend here and put back in finally.
            PageViewEntity noon = PhpAccess.SelectPageView(shopId).Single(p => p.PvTime == "12:00");
            int savedCount = noon.PvTimeCount;
            // the largest hour: 390 views over 39 columns makes 10 views a column
            noon.PvTimeCount = 390;
            PhpAccess.UpdatePageView(noon);
            try
            {
                SettingsFileAccess.SetSettingsToXml(new Settings { Interval = 1, ShopNum = 1 });
                OnSta(() =>
                {
                    using (FrmMain form = OpenMain())
                    {
                        DataGridView shopList = Get<DataGridView>(form, "DgvShopList");
                        // Setting CurrentCell selects the shop's row, and ReloadPageView is then
                        // called directly, as its event would call it.
                        shopList.CurrentCell = shopList[0, Rows(shopList).First(r => (long)r.Cells["No"].Value == shopId).Index];
                        Call(form, "ReloadPageView", null, EventArgs.Empty);

                        DataGridView preview = Get<DataGridView>(form, "DgvPvPreview");
                        Dictionary<string, int> counts = PhpAccess.SelectPageView(shopId).ToDictionary(p => p.PvTime, p => p.PvTimeCount);
                        // The preview has one row per hour record the backend holds for the shop.
                        Assert.Equal(counts.Count, preview.RowCount);
                        foreach (DataGridViewRow row in Rows(preview))
                        {
                            string time = (string)row.Cells[0].Value;
                            Assert.Equal(counts[time], (int)row.Cells[1].Value);
                            int green = row.Cells.Cast<DataGridViewCell>().Skip(2).Count(c => c.Style.BackColor == Color.Green);
                            // After the time and count columns, each row's bar has count / 10
                            // green cells, using integer division and capped at ColumnNum, so 125
                            // views give 12 cells.
                            Assert.Equal(Math.Min(CommonDefine.ColumnNum, counts[time] / 10), green);
                        }
                        // The noon row holds the largest count, so it fills every column.
                        Assert.Equal(CommonDefine.ColumnNum, Rows(preview).Single(r => (string)r.Cells[0].Value == "12:00").Cells.Cast<DataGridViewCell>().Count(c => c.Style.BackColor == Color.Green));
                    }
                });
            }
            finally
            {
                noon.PvTimeCount = savedCount;
                PhpAccess.UpdatePageView(noon);
            }
        }

        [Fact]
        public void Settings_AreSavedAndReadBack_TheDialogOpensAtFirstStartAndOkStartsANewRound()
        {
            // no file: the defaults, which are not usable
            File.Delete(Define.SettingsSavePath);
            Settings settings = SettingsFileAccess.GetSettingsFromXml();
            Assert.Equal(0, settings.Interval);
            Assert.Equal(0, settings.ShopNum);
            Assert.False(settings.SettingOK());
            // A ShopNum of 0 makes the settings unusable even when Interval is set.
            Assert.False(new Settings { Interval = 3 }.SettingOK());

            SettingsFileAccess.SetSettingsToXml(new Settings { Interval = 3, ShopNum = 5 });
            settings = SettingsFileAccess.GetSettingsFromXml();
            Assert.Equal(3, settings.Interval);
            Assert.Equal(5, settings.ShopNum);
            Assert.True(settings.SettingOK());

            File.Delete(Define.SettingsSavePath);
            OnSta(() =>
            {
                // at first start the dialog opens by itself; OK saves its values
                WhenShown("FrmSettingDialog", dialog =>
                {
                    Get<NumericUpDown>(dialog, "NudInterval").Value = 4;
                    Get<NumericUpDown>(dialog, "NudShopNum").Value = 7;
                    Call(dialog, "BtnOK_Click", null, EventArgs.Empty);
                });
                // WhenShown is armed before OpenMain, because the dialog opens by itself while the
                // window is shown and the timer answers it inside that modal loop.
                using (FrmMain form = OpenMain())
                {
                    Assert.Equal(4, SettingsFileAccess.GetSettingsFromXml().Interval);
                    Assert.Equal(7, SettingsFileAccess.GetSettingsFromXml().ShopNum);
                    // After OK, abortFlg is set and the label reports the saved values, 4 and 7.
                    Assert.True(Get<bool>(form, "abortFlg"));
                    Assert.Equal("待機中(4時間置きに7店舗ずつ取得します)", Get<Label>(form, "LblAnotation").Text);

                    // the dialog shows the saved values; cancel leaves the file as it was
                    Set(form, "abortFlg", false);
                    string before = File.ReadAllText(Define.SettingsSavePath);
                    decimal shownInterval = 0;
                    WhenShown("FrmSettingDialog", dialog =>
                    {
                        shownInterval = Get<NumericUpDown>(dialog, "NudInterval").Value;
                        Get<NumericUpDown>(dialog, "NudInterval").Value = 9;
                        Call(dialog, "BtnCancel_Click", null, EventArgs.Empty);
                    });
                    // BtnSetting_Click returns only after the modal dialog closes, by which time
                    // the action has read and changed the values.
                    Call(form, "BtnSetting_Click", null, EventArgs.Empty);
                    Assert.Equal(4, shownInterval);
                    Assert.Equal(before, File.ReadAllText(Define.SettingsSavePath));
                    Assert.False(Get<bool>(form, "abortFlg"));
                }
            });
        }

        [Fact]
        public void ShopSearch_MovesToTheNextMatchAndWrapsAtTheEnd()
        {
            SettingsFileAccess.SetSettingsToXml(new Settings { Interval = 1, ShopNum = 1 });
            OnSta(() =>
            {
                using (FrmMain form = OpenMain())
                {
                    DataGridView shopList = Get<DataGridView>(form, "DgvShopList");
                    TextBox text = Get<TextBox>(form, "TxtSearchShop");
                    // The text has to match at least two rows, or the order checks below would
                    // prove nothing.
                    text.Text = "Shop 00";
                    List<int> matches = Rows(shopList).Where(r => r.Cells[1].Value.ToString().Contains("Shop 00")).Select(r => r.Index).ToList();
                    Assert.True(matches.Count >= 2);

                    // Each click moves to the next matching row below the current one, in row
                    // order.
                    foreach (int index in matches)
                    {
                        Call(form, "BtnSearchShop_Click", null, EventArgs.Empty);
                        Assert.Equal(index, shopList.CurrentCell.RowIndex);
                    }

                    // past the last match: the message, then back to the top
                    string message = null;
                    WhenShown("MessageBoxForm", box =>
                    {
                        message = MessageText(box);
                        box.DialogResult = DialogResult.OK;
                    });
                    // One more search after the last match shows the message, answered with OK,
                    // and moves back to row 0.
                    Call(form, "SearchShop");
                    Assert.Equal("終端まで検索しました", message);
                    Assert.Equal(0, shopList.CurrentCell.RowIndex);

                    // Enter searches on; any other key starts the search over
                    Call(form, "TxtSearchShop_KeyDown", text, new KeyEventArgs(Keys.Return));
                    // Two Enters in a row end on the second match.
                    Call(form, "TxtSearchShop_KeyDown", text, new KeyEventArgs(Keys.Return));
                    Assert.Equal(matches[1], shopList.CurrentCell.RowIndex);
                    Call(form, "TxtSearchShop_KeyDown", text, new KeyEventArgs(Keys.A));
                    // After the A key, a single Enter ends on the first match again, as a search
                    // from the top would.
                    Call(form, "TxtSearchShop_KeyDown", text, new KeyEventArgs(Keys.Return));
                    Assert.Equal(matches[0], shopList.CurrentCell.RowIndex);
                }
            });
        }

        [Fact]
        public void LogButton_ShowsTheEntriesOfEveryGeneration()
        {
            // The generations are copied aside and restored in finally, because this list is
            // shared with other tests and with the window.
            List<List<LogData>> saved = new List<List<LogData>>(Log.WholeLogList);
            Log.WholeLogList.Clear();
            // The index in the outer list is the generation shown in the first column: 0 for the
            // first two entries and 1 for the third.
            Log.WholeLogList.Add(new List<LogData> {
                new LogData { Date = new DateTime(2024, 4, 2, 9, 0, 0), Kind = Log.LogKindInfo, Function = "BgwTimerCheck_DoWork", Title = "PVGetter起動", Detail = "" },
                new LogData { Date = new DateTime(2024, 4, 2, 9, 5, 0), Kind = Log.LogKindError, Function = "ReloadShopList", Title = "店舗一覧更新時にエラー発生", Detail = "詳細0" } });
            Log.WholeLogList.Add(new List<LogData> {
                new LogData { Date = new DateTime(2024, 4, 1, 9, 0, 0), Kind = Log.LogKindInfo, Function = "Main_FormClosing", Title = "手動で終了されました", Detail = "詳細1" } });
            try
            {
                List<string> shown = new List<string>();
                SettingsFileAccess.SetSettingsToXml(new Settings { Interval = 1, ShopNum = 1 });
                OnSta(() =>
                {
                    using (FrmMain form = OpenMain())
                    {
                        WhenShown("FrmLogDialog", dialog =>
                        {
                            DataGridView grid = Get<DataGridView>(dialog, "DgvLogList");
                            foreach (DataGridViewRow row in Rows(grid))
                            {
                                shown.Add(string.Join("|", row.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue.ToString())));
                            }
                            // Closing the dialog lets the call to BtnLogView_Click return.
                            dialog.Close();
                        });
                        Call(form, "BtnLogView_Click", null, EventArgs.Empty);
                    }
                });
                // Each row joins generation, date as yyyy/MM/dd HH:mm:ss, kind, function, title
                // and detail with |, listed generation by generation.
                Assert.Equal(new[] {
                    "0|2024/04/02 09:00:00|Info|BgwTimerCheck_DoWork|PVGetter起動|",
                    "0|2024/04/02 09:05:00|Error|ReloadShopList|店舗一覧更新時にエラー発生|詳細0",
                    "1|2024/04/01 09:00:00|Info|Main_FormClosing|手動で終了されました|詳細1" }, shown);
            }
            finally
            {
                Log.WholeLogList.Clear();
                Log.WholeLogList.AddRange(saved);
            }
        }

        [Fact]
        public void ClosingDuringARound_AsksToWait_AbortKeepsTheWindowRetryAsksAgainIgnoreCloses()
        {
            SettingsFileAccess.SetSettingsToXml(new Settings { Interval = 1, ShopNum = 1 });
            OnSta(() =>
            {
                using (FrmMain form = OpenMain())
                {
                    // Setting workStatus to working makes closing ask first, as a round in
                    // progress would.
                    Set(form, "workStatus", StatusWorking);
                    List<string> messages = new List<string>();
                    // This local function builds an action that records the message box's text and
                    // answers it with the given result.
                    Action<Form> answer(DialogResult prmResult) => box =>
                    {
                        messages.Add(MessageText(box));
                        box.DialogResult = prmResult;
                    };

                    // Abort cancels the close: the window stays visible and workStatus is
                    // unchanged.
                    WhenShown("MessageBoxForm", answer(DialogResult.Abort));
                    form.Close();
                    Assert.False(form.IsDisposed);
                    Assert.True(form.Visible);
                    Assert.Equal(StatusWorking, Get<int>(form, "workStatus"));

                    // Retry brings up the same message again and Ignore closes the window, which
                    // sets workStatus to closing. That gives three messages in all, counting the
                    // one answered with Abort.
                    WhenShown("MessageBoxForm", answer(DialogResult.Retry), answer(DialogResult.Ignore));
                    form.Close();
                    Assert.Equal(StatusClosing, Get<int>(form, "workStatus"));
                    Assert.False(form.Visible);
                    Assert.Equal(Enumerable.Repeat("作業中です。完了するまで終了できません。", 3), messages);
                }
            });
        }
    }
}
