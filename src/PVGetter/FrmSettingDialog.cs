/*
 * Edits two settings, the fetch interval in hours and the number of shops per fetch, through
 * NumericUpDown controls. It loads current values from SettingsFileAccess when constructed and
 * writes them back only on OK. Cancel, or closing the dialog, saves nothing. The caller can tell
 * the two apart by DialogResult.
 */
using System;
using System.Windows.Forms;

namespace PVGetter
{
    /// <summary>
    /// 設定画面
    /// </summary>
    public partial class FrmSettingDialog : Form
    {
        /// <summary>
        /// 取得間隔ラベル
        /// </summary>
        private Label LblInterval;
        /// <summary>
        /// 取得間隔（時間）
        /// </summary>
        private NumericUpDown NudInterval;
        /// <summary>
        /// 取得店舗数ラベル
        /// </summary>
        private Label LblShopNum;
        /// <summary>
        /// 1回の取得店舗数
        /// </summary>
        private NumericUpDown NudShopNum;
        /// <summary>
        /// OKボタン
        /// </summary>
        private Button BtnOK;
        /// <summary>
        /// キャンセルボタン
        /// </summary>
        private Button BtnCancel;
        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmSettingDialog()
        {
            // Must come before the reads below, because it creates the controls and sets their
            // Minimum and Maximum.
            InitializeComponent();

            // 設定ファイルから読み込む（未設定の0は最小値で表示する）
            Settings settings = SettingsFileAccess.GetSettingsFromXml();
            // Math.Max lifts an unset 0 to the Minimum of 1. The setter accepts only values within
            // Minimum to Maximum, which is 1 to 24 here and 1 to 9999 for NudShopNum.
            NudInterval.Value = Math.Max(settings.Interval, (int)NudInterval.Minimum);
            NudShopNum.Value = Math.Max(settings.ShopNum, (int)NudShopNum.Minimum);
        }

        /// <summary>
        /// OKボタン押下（設定を保存して閉じる）
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">引数</param>
        private void BtnOK_Click(object sender, EventArgs e)
        {
            // A fresh Settings object is written, not the one read in the constructor, so only
            // Interval and ShopNum are set before saving.
            Settings settings = new Settings();
            settings.Interval = (int)NudInterval.Value;
            settings.ShopNum = (int)NudShopNum.Value;
            // Any exception from saving reaches this handler, in which case the dialog stays open
            // and DialogResult is not set.
            SettingsFileAccess.SetSettingsToXml(settings);

            // Setting DialogResult before Close lets ShowDialog return OK to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// キャンセルボタン押下（保存せずに閉じる）
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">引数</param>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written, so the file keeps whatever it held before.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// リソース破棄イベント
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit Dispose.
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
            this.LblInterval = new System.Windows.Forms.Label();
            this.NudInterval = new System.Windows.Forms.NumericUpDown();
            this.LblShopNum = new System.Windows.Forms.Label();
            this.NudShopNum = new System.Windows.Forms.NumericUpDown();
            this.BtnOK = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.NudInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudShopNum)).BeginInit();
            this.SuspendLayout();
            // 
            // LblInterval
            // 
            this.LblInterval.AutoSize = true;
            this.LblInterval.Location = new System.Drawing.Point(12, 16);
            this.LblInterval.Name = "LblInterval";
            this.LblInterval.Size = new System.Drawing.Size(101, 12);
            this.LblInterval.TabIndex = 10;
            this.LblInterval.Text = "取得間隔（時間）";
            // 
            // NudInterval
            // 
            this.NudInterval.Location = new System.Drawing.Point(150, 12);
            this.NudInterval.Maximum = new decimal(new int[] { 24, 0, 0, 0 });
            this.NudInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.NudInterval.Name = "NudInterval";
            this.NudInterval.Size = new System.Drawing.Size(80, 19);
            this.NudInterval.TabIndex = 0;
            this.NudInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // LblShopNum
            // 
            this.LblShopNum.AutoSize = true;
            this.LblShopNum.Location = new System.Drawing.Point(12, 46);
            this.LblShopNum.Name = "LblShopNum";
            this.LblShopNum.Size = new System.Drawing.Size(113, 12);
            this.LblShopNum.TabIndex = 11;
            this.LblShopNum.Text = "1回の取得店舗数";
            // 
            // NudShopNum
            // 
            this.NudShopNum.Location = new System.Drawing.Point(150, 42);
            this.NudShopNum.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.NudShopNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.NudShopNum.Name = "NudShopNum";
            this.NudShopNum.Size = new System.Drawing.Size(80, 19);
            this.NudShopNum.TabIndex = 1;
            this.NudShopNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // BtnOK
            // 
            this.BtnOK.Location = new System.Drawing.Point(74, 80);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(75, 23);
            this.BtnOK.TabIndex = 2;
            this.BtnOK.Text = "OK";
            this.BtnOK.UseVisualStyleBackColor = true;
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Location = new System.Drawing.Point(155, 80);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 23);
            this.BtnCancel.TabIndex = 3;
            this.BtnCancel.Text = "キャンセル";
            this.BtnCancel.UseVisualStyleBackColor = true;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // FrmSettingDialog
            // 
            this.AcceptButton = this.BtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(244, 115);
            this.Controls.Add(this.LblInterval);
            this.Controls.Add(this.NudInterval);
            this.Controls.Add(this.LblShopNum);
            this.Controls.Add(this.NudShopNum);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSettingDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "設定";
            ((System.ComponentModel.ISupportInitialize)(this.NudInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NudShopNum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
