/*
 * Shows one user's shared-file list per server and nick pair in a sortable list view, from which
 * entries can be queued for download. The static instanceList holds the open windows. startNew
 * reuses or creates one and sends the listing request; addResult and ackComplete then look up the
 * window for their server and nick and marshal onto its UI thread with Invoke. Closing a window
 * removes it from the list, so later results for that pair are dropped. Every read and write of
 * the list locks the list itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// ユーザ個別の共有ファイル一覧画面
    /// サーバとユーザの組ごとに1窓。結果はネットワークスレッドから Invoke で追加される。
    /// </summary>
    public class FormPersonalBrowse : Form
    {
        private static List<FormPersonalBrowse> instanceList = new List<FormPersonalBrowse>();

        private ServerInfo serverInfo;
        private string nick;

        private ListView listViewResult;
        private ContextMenuStrip ctxMenuStripRightClick;
        private ToolStripMenuItem toolStripMenuItemDownload;
        private Label labelStatus;

        private delegate void addResultDelegate(SearchResult result);
        private delegate void ackCompleteDelegate();

        /// <summary>
        /// 一覧窓を開き（既にあればクリアして前面に）、ファイル一覧を要求する
        /// </summary>
        public static void startNew(ServerInfo serverInfo, string nick)
        {
            FormPersonalBrowse f = find(serverInfo, nick);
            if (f == null)
            {
                f = new FormPersonalBrowse(serverInfo, nick);
                lock (instanceList)
                {
                    instanceList.Add(f);
                }
                f.Show();
            }
            else
            {
                // A reused window is cleared first, so the fresh listing does not mix with the
                // previous one.
                f.listViewResult.Items.Clear();
                f.WindowState = FormWindowState.Normal;
                f.Activate();
            }
            f.labelStatus.Text = "ファイル一覧取得中…";
            // The request is sent only after the window is registered, so results arriving for
            // this pair can find it.
            ServerManager.browseUserRequest(serverInfo, nick);
        }

        public static void addResult(SearchResult result)
        {
            FormPersonalBrowse f = find(result.serverInfo, result.nick);
            if (f != null)
            {
                // Invoke blocks the calling thread until the item is added on the window's UI
                // thread; results for a pair with no open window are ignored.
                f.Invoke(new addResultDelegate(f.addResultInner), result);
            }
        }

        public static void ackComplete(ServerInfo serverInfo, string nick)
        {
            FormPersonalBrowse f = find(serverInfo, nick);
            if (f != null)
            {
                f.Invoke(new ackCompleteDelegate(f.ackCompleteInner));
            }
        }

        public static void closeALL()
        {
            FormPersonalBrowse[] forms;
            lock (instanceList)
            {
                // Close fires FormClosing, which removes the form from instanceList, so the loop
                // walks a snapshot taken under the lock instead of the live list.
                forms = instanceList.ToArray();
            }
            foreach (FormPersonalBrowse f in forms)
            {
                f.Close();
            }
        }

        private static FormPersonalBrowse find(ServerInfo serverInfo, string nick)
        {
            lock (instanceList)
            {
                foreach (FormPersonalBrowse f in instanceList)
                {
                    // Servers match by index rather than by reference, and nicks by exact,
                    // case-sensitive string equality; the first match wins.
                    if (f.serverInfo.index == serverInfo.index && f.nick == nick)
                    {
                        return f;
                    }
                }
            }
            return null;
        }

        private FormPersonalBrowse(ServerInfo serverInfo, string nick)
        {
            this.serverInfo = serverInfo;
            this.nick = nick;
            InitializeComponent();
            this.Text = "ファイル一覧 - " + nick + " [" + serverInfo.name + "]";
            // The sorter type is shared with the search window; the column-click handler below
            // casts it to ListViewColumnSorter.
            listViewResult.ListViewItemSorter = new FormSearch.SearchListViewColumnSorter();
            listViewResult.BackColor = AppCommon.setting.colorInfo.colorBackground;
            listViewResult.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;
        }

        private void addResultInner(SearchResult result)
        {
            // The cell order matches the five columns added in InitializeComponent, and the
            // SearchResult is kept in Tag for the download handlers.
            ListViewItem lvItem = new ListViewItem(new string[] {
                result.filename, result.sizeStr, result.nick, result.linktype, result.serverInfo.name });
            lvItem.Tag = result;
            listViewResult.Items.Add(lvItem);
        }

        private void ackCompleteInner()
        {
            labelStatus.Text = "取得完了：" + listViewResult.Items.Count + "件";
        }

        private void FormPersonalBrowse_FormClosing(object sender, FormClosingEventArgs e)
        {
            lock (instanceList)
            {
                instanceList.Remove(this);
            }
        }

        private void listViewResult_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListViewColumnSorter sorter = (ListViewColumnSorter)listViewResult.ListViewItemSorter;
            // Clicking the column that is currently ascending flips it to descending; any other
            // click, including one on a descending column, sorts that column ascending.
            if (e.Column == sorter.SortColumn && sorter.Order == SortOrder.Ascending)
            {
                sorter.Order = SortOrder.Descending;
            }
            else
            {
                sorter.SortColumn = e.Column;
                sorter.Order = SortOrder.Ascending;
            }
            listViewResult.Sort();
        }

        private void listViewResult_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a double-click that lands on an item queues it; a click on empty space does
            // nothing.
            ListViewItem hit = listViewResult.GetItemAt(e.X, e.Y);
            if (hit != null)
            {
                SearchResult result = (SearchResult)hit.Tag;
                DownloadManager.addDownloadTaskFromSearchWindow(result.serverInfo, result);
            }
        }

        private void toolStripMenuItemDownload_Click(object sender, EventArgs e)
        {
            // Each selected item is queued in turn, using the server stored in its own result.
            foreach (ListViewItem item in listViewResult.SelectedItems)
            {
                SearchResult result = (SearchResult)item.Tag;
                DownloadManager.addDownloadTaskFromSearchWindow(result.serverInfo, result);
            }
        }

        private void InitializeComponent()
        {
            this.listViewResult = new ListView();
            this.ctxMenuStripRightClick = new ContextMenuStrip();
            this.toolStripMenuItemDownload = new ToolStripMenuItem();
            this.labelStatus = new Label();
            this.SuspendLayout();
            // 
            // listViewResult
            // 
            foreach (string col in new string[] { FormSearch.COLNAME_FNAME, FormSearch.COLNAME_BYTES,
                FormSearch.COLNAME_USERS, FormSearch.COLNAME_SPEED, FormSearch.COLNAME_SERVE })
            {
                this.listViewResult.Columns.Add(col, col == FormSearch.COLNAME_FNAME ? 272 : 90);
            }
            this.listViewResult.ContextMenuStrip = this.ctxMenuStripRightClick;
            this.listViewResult.Dock = DockStyle.Fill;
            this.listViewResult.FullRowSelect = true;
            this.listViewResult.Name = "listViewResult";
            this.listViewResult.View = View.Details;
            this.listViewResult.ColumnClick += new ColumnClickEventHandler(this.listViewResult_ColumnClick);
            this.listViewResult.MouseDoubleClick += new MouseEventHandler(this.listViewResult_MouseDoubleClick);
            // 
            // ctxMenuStripRightClick
            // 
            this.ctxMenuStripRightClick.Items.Add(this.toolStripMenuItemDownload);
            this.toolStripMenuItemDownload.Name = "toolStripMenuItemDownload";
            this.toolStripMenuItemDownload.Text = "ダウンロード";
            this.toolStripMenuItemDownload.Click += new EventHandler(this.toolStripMenuItemDownload_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Dock = DockStyle.Bottom;
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(600, 20);
            // 
            // FormPersonalBrowse
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(620, 300);
            this.Controls.Add(this.listViewResult);
            this.Controls.Add(this.labelStatus);
            this.Name = "FormPersonalBrowse";
            this.FormClosing += new FormClosingEventHandler(this.FormPersonalBrowse_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
