using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ValriTia;

namespace PVGetter
{
    /// <summary>
    /// ログ表示画面
    /// </summary>
    public partial class FrmLogDialog : Form
    {
        /// <summary>
        /// ログ一覧
        /// </summary>
        private DataGridView DgvLogList;
        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 表示するログデータ
        /// </summary>
        private DataTable logDt = new DataTable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="prmLogList">世代ごとのログデータリスト</param>
        public FrmLogDialog(List<List<LogData>> prmLogList)
        {
            // Must run first, because it creates DgvLogList, which the Load handler uses.
            InitializeComponent();

            // This column order (Generation, Date, Kind, Function, Title, Detail) is what
            // Columns[0] to Columns[5] refer to in FrmLogDialog_Load.
            logDt.Columns.Add("Generation", Type.GetType("System.Int32"));
            logDt.Columns.Add("Date", Type.GetType("System.DateTime"));
            logDt.Columns.Add("Kind", Type.GetType("System.String"));
            logDt.Columns.Add("Function", Type.GetType("System.String"));
            logDt.Columns.Add("Title", Type.GetType("System.String"));
            logDt.Columns.Add("Detail", Type.GetType("System.String"));

            // 全世代のログを表示する
            for (int i = 0; i < prmLogList.Count; i++)
            {
                foreach (LogData logData in prmLogList[i])
                {
                    // The array order must match the columns above. A Date value that is not a
                    // DateTime would fail the typed column.
                    logDt.Rows.Add(new object[] { i, logData.Date, logData.Kind, logData.Function, logData.Title, logData.Detail });
                }
            }
        }

        /// <summary>
        /// ロード（一覧の表示）
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">イベント</param>
        private void FrmLogDialog_Load(object sender, EventArgs e)
        {
            // Binding is done in Load rather than the constructor. AutoGenerateColumns then
            // creates one grid column per DataTable column, in the same order, which the indexed
            // settings below rely on.
            DgvLogList.DataSource = logDt;
            DgvLogList.RowHeadersVisible = false;
            DgvLogList.Columns[0].Width = 40;
            DgvLogList.Columns[0].HeaderText = "世代";
            DgvLogList.Columns[1].Width = 130;
            DgvLogList.Columns[1].HeaderText = "日時";
            // Applies only because column 1 holds DateTime values; string dates would ignore this
            // format.
            DgvLogList.Columns[1].DefaultCellStyle.Format = "yyyy/MM/dd HH:mm:ss";
            DgvLogList.Columns[2].Width = 50;
            DgvLogList.Columns[2].HeaderText = "種別";
            DgvLogList.Columns[3].Width = 130;
            DgvLogList.Columns[3].HeaderText = "関数";
            DgvLogList.Columns[4].Width = 220;
            DgvLogList.Columns[4].HeaderText = "タイトル";
            DgvLogList.Columns[5].Width = 400;
            DgvLogList.Columns[5].HeaderText = "詳細";
        }

        /// <summary>
        /// リソース破棄イベント
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only when called from Dispose(), not from the
            // finalizer.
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
            this.DgvLogList = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.DgvLogList)).BeginInit();
            this.SuspendLayout();
            // 
            // DgvLogList
            // 
            this.DgvLogList.AllowUserToAddRows = false;
            this.DgvLogList.AllowUserToDeleteRows = false;
            this.DgvLogList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvLogList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DgvLogList.Location = new System.Drawing.Point(0, 0);
            this.DgvLogList.Name = "DgvLogList";
            this.DgvLogList.ReadOnly = true;
            this.DgvLogList.RowTemplate.Height = 21;
            this.DgvLogList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvLogList.Size = new System.Drawing.Size(784, 461);
            this.DgvLogList.TabIndex = 0;
            // 
            // FrmLogDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.DgvLogList);
            this.Name = "FrmLogDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ログ表示";
            this.Load += new System.EventHandler(this.FrmLogDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DgvLogList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
