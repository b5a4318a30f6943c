/*
 * Shows one user's details as item/value rows, pairing each entry of the constructor's string
 * array with the fixed item label at the same position. The ninth entry is turned into text by
 * AppCommon.code2LinkType, the first entry becomes the window title, and Close or Escape dismisses
 * the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// ユーザ情報画面（WHOIS_RESPONSE の10項目を表示）
    /// </summary>
    public class FormUserInfo : Form
    {
        private static readonly string[] ITEM_NAMES = {
            "ユーザ名", "レベル", "接続時間(秒)", "チャンネル", "状態",
            "共有ファイル数", "ダウンロード数", "アップロード数", "回線", "クライアント" };
        /// <summary>
        /// Position 8 is 回線 in ITEM_NAMES, so only that row gets the code-to-text conversion.
        /// </summary>
        private const int LINKTYPE_IDX = 8;

        private ListView listViewInfo;
        private ColumnHeader columnHeaderItem;
        private ColumnHeader columnHeaderValue;
        private Button buttonClose;

        public FormUserInfo(string[] infos)
        {
            InitializeComponent();
            // Rows stop at the shorter array: entries past the ten labels are dropped, and a short
            // array gives fewer rows. The title still reads infos[0], so at least one entry is
            // needed.
            for (int i = 0; i < ITEM_NAMES.Length && i < infos.Length; i++)
            {
                string value = infos[i];
                if (i == LINKTYPE_IDX)
                {
                    value = AppCommon.code2LinkType(value);
                }
                this.listViewInfo.Items.Add(new ListViewItem(new string[] { ITEM_NAMES[i], value }));
            }
            this.Text = "ユーザ情報 - " + infos[0];
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.listViewInfo = new ListView();
            this.columnHeaderItem = new ColumnHeader();
            this.columnHeaderValue = new ColumnHeader();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // listViewInfo
            // 
            this.listViewInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewInfo.Columns.AddRange(new ColumnHeader[] { this.columnHeaderItem, this.columnHeaderValue });
            this.listViewInfo.FullRowSelect = true;
            this.listViewInfo.Location = new Point(12, 12);
            this.listViewInfo.Name = "listViewInfo";
            this.listViewInfo.Size = new Size(320, 220);
            this.listViewInfo.View = View.Details;
            this.columnHeaderItem.Text = "項目";
            this.columnHeaderItem.Width = 110;
            this.columnHeaderValue.Text = "値";
            this.columnHeaderValue.Width = 190;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.Location = new Point(257, 240);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.Text = "閉じる";
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // FormUserInfo
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(344, 275);
            this.Controls.Add(this.listViewInfo);
            this.Controls.Add(this.buttonClose);
            this.MinimizeBox = false;
            this.Name = "FormUserInfo";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
