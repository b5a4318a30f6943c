namespace MineLia {
    partial class FormTransfer {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTransfer));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabDownload = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.listViewDownload = new System.Windows.Forms.ListView();
            this.dlFile = new System.Windows.Forms.ColumnHeader();
            this.dlUser = new System.Windows.Forms.ColumnHeader();
            this.dlSpeed = new System.Windows.Forms.ColumnHeader();
            this.dlBytes = new System.Windows.Forms.ColumnHeader();
            this.dlks = new System.Windows.Forms.ColumnHeader();
            this.dlStatus = new System.Windows.Forms.ColumnHeader();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonTab1Cancel = new System.Windows.Forms.Button();
            this.buttonTab1DelComp = new System.Windows.Forms.Button();
            this.buttonTab1DelIncomp = new System.Windows.Forms.Button();
            this.buttonTab1OpenDir = new System.Windows.Forms.Button();
            this.tabUpload = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.listViewUpload = new System.Windows.Forms.ListView();
            this.ulFile = new System.Windows.Forms.ColumnHeader();
            this.ulUser = new System.Windows.Forms.ColumnHeader();
            this.ulSpeed = new System.Windows.Forms.ColumnHeader();
            this.ulBytes = new System.Windows.Forms.ColumnHeader();
            this.ulks = new System.Windows.Forms.ColumnHeader();
            this.ulStatus = new System.Windows.Forms.ColumnHeader();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonTab2Cancel = new System.Windows.Forms.Button();
            this.buttonTab2DelComp = new System.Windows.Forms.Button();
            this.buttonTab2DelIncomp = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.textBoxConsole = new System.Windows.Forms.RichTextBox();
            this.ctxMenuDownloadList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemDLCancel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDLClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemDLDeleteFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDLOpenDir = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemDLRetry = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDLAutoRetry = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDLRemoteQueue = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuItemDownListUserInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemDownloadListFileList = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenuUploadList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemULCancel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemULClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuItemUploadListUserInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemUploadListFileList = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1.SuspendLayout();
            this.tabDownload.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tabUpload.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.ctxMenuDownloadList.SuspendLayout();
            this.ctxMenuUploadList.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabDownload);
            this.tabControl1.Controls.Add(this.tabUpload);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(610, 282);
            this.tabControl1.TabIndex = 0;
            // 
            // tabDownload
            // 
            this.tabDownload.Controls.Add(this.tableLayoutPanel1);
            this.tabDownload.Location = new System.Drawing.Point(4, 22);
            this.tabDownload.Name = "tabDownload";
            this.tabDownload.Padding = new System.Windows.Forms.Padding(3);
            this.tabDownload.Size = new System.Drawing.Size(602, 256);
            this.tabDownload.TabIndex = 0;
            this.tabDownload.Text = "ダウンロード";
            this.tabDownload.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.listViewDownload, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(602, 256);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // listViewDownload
            // 
            this.listViewDownload.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.dlFile,
            this.dlUser,
            this.dlSpeed,
            this.dlBytes,
            this.dlks,
            this.dlStatus});
            this.listViewDownload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewDownload.FullRowSelect = true;
            this.listViewDownload.Location = new System.Drawing.Point(0, 26);
            this.listViewDownload.Margin = new System.Windows.Forms.Padding(0);
            this.listViewDownload.MultiSelect = false;
            this.listViewDownload.Name = "listViewDownload";
            this.listViewDownload.OwnerDraw = true;
            this.listViewDownload.Size = new System.Drawing.Size(602, 230);
            this.listViewDownload.TabIndex = 6;
            this.listViewDownload.UseCompatibleStateImageBehavior = false;
            this.listViewDownload.View = System.Windows.Forms.View.Details;
            this.listViewDownload.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listViewDownload_ColumnWidthChanged);
            this.listViewDownload.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewDownload_DrawColumnHeader);
            this.listViewDownload.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewDownload_DrawSubItem);
            this.listViewDownload.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewDownload_MouseClick);
            this.listViewDownload.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewDownload_MouseDoubleClick);
            // 
            // dlFile
            // 
            this.dlFile.Text = "File";
            this.dlFile.Width = 205;
            // 
            // dlUser
            // 
            this.dlUser.Text = "User";
            this.dlUser.Width = 75;
            // 
            // dlSpeed
            // 
            this.dlSpeed.Text = "Speed";
            this.dlSpeed.Width = 48;
            // 
            // dlBytes
            // 
            this.dlBytes.Text = "Bytes";
            this.dlBytes.Width = 99;
            // 
            // dlks
            // 
            this.dlks.Text = "k/s";
            // 
            // dlStatus
            // 
            this.dlStatus.Text = "Status";
            this.dlStatus.Width = 112;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.buttonTab1Cancel);
            this.flowLayoutPanel1.Controls.Add(this.buttonTab1DelComp);
            this.flowLayoutPanel1.Controls.Add(this.buttonTab1DelIncomp);
            this.flowLayoutPanel1.Controls.Add(this.buttonTab1OpenDir);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(602, 26);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // buttonTab1Cancel
            // 
            this.buttonTab1Cancel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTab1Cancel.Location = new System.Drawing.Point(3, 3);
            this.buttonTab1Cancel.Name = "buttonTab1Cancel";
            this.buttonTab1Cancel.Size = new System.Drawing.Size(75, 23);
            this.buttonTab1Cancel.TabIndex = 6;
            this.buttonTab1Cancel.Text = "キャンセル";
            this.buttonTab1Cancel.UseVisualStyleBackColor = true;
            this.buttonTab1Cancel.Click += new System.EventHandler(this.buttonTab1Cancel_Click);
            // 
            // buttonTab1DelComp
            // 
            this.buttonTab1DelComp.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTab1DelComp.Location = new System.Drawing.Point(82, 3);
            this.buttonTab1DelComp.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.buttonTab1DelComp.Name = "buttonTab1DelComp";
            this.buttonTab1DelComp.Size = new System.Drawing.Size(75, 23);
            this.buttonTab1DelComp.TabIndex = 2;
            this.buttonTab1DelComp.Text = "完了消す";
            this.buttonTab1DelComp.UseVisualStyleBackColor = true;
            this.buttonTab1DelComp.Click += new System.EventHandler(this.buttonTab1DelComp_Click);
            // 
            // buttonTab1DelIncomp
            // 
            this.buttonTab1DelIncomp.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTab1DelIncomp.Location = new System.Drawing.Point(159, 3);
            this.buttonTab1DelIncomp.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.buttonTab1DelIncomp.Name = "buttonTab1DelIncomp";
            this.buttonTab1DelIncomp.Size = new System.Drawing.Size(75, 23);
            this.buttonTab1DelIncomp.TabIndex = 3;
            this.buttonTab1DelIncomp.Text = "未完消す";
            this.buttonTab1DelIncomp.UseVisualStyleBackColor = true;
            this.buttonTab1DelIncomp.Click += new System.EventHandler(this.buttonTab1DelIncomp_Click);
            // 
            // buttonTab1OpenDir
            // 
            this.buttonTab1OpenDir.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTab1OpenDir.Location = new System.Drawing.Point(236, 3);
            this.buttonTab1OpenDir.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.buttonTab1OpenDir.Name = "buttonTab1OpenDir";
            this.buttonTab1OpenDir.Size = new System.Drawing.Size(75, 23);
            this.buttonTab1OpenDir.TabIndex = 5;
            this.buttonTab1OpenDir.Text = "フォルダ開く";
            this.buttonTab1OpenDir.UseVisualStyleBackColor = true;
            this.buttonTab1OpenDir.Click += new System.EventHandler(this.buttonTab1OpenDir_Click);
            // 
            // tabUpload
            // 
            this.tabUpload.Controls.Add(this.tableLayoutPanel2);
            this.tabUpload.Location = new System.Drawing.Point(4, 22);
            this.tabUpload.Name = "tabUpload";
            this.tabUpload.Padding = new System.Windows.Forms.Padding(3);
            this.tabUpload.Size = new System.Drawing.Size(602, 256);
            this.tabUpload.TabIndex = 1;
            this.tabUpload.Text = "アップロード";
            this.tabUpload.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.listViewUpload, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(602, 257);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // listViewUpload
            // 
            this.listViewUpload.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ulFile,
            this.ulUser,
            this.ulSpeed,
            this.ulBytes,
            this.ulks,
            this.ulStatus});
            this.listViewUpload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewUpload.FullRowSelect = true;
            this.listViewUpload.Location = new System.Drawing.Point(0, 26);
            this.listViewUpload.Margin = new System.Windows.Forms.Padding(0);
            this.listViewUpload.Name = "listViewUpload";
            this.listViewUpload.OwnerDraw = true;
            this.listViewUpload.Size = new System.Drawing.Size(602, 231);
            this.listViewUpload.TabIndex = 0;
            this.listViewUpload.UseCompatibleStateImageBehavior = false;
            this.listViewUpload.View = System.Windows.Forms.View.Details;
            this.listViewUpload.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listViewUpload_ColumnWidthChanged);
            this.listViewUpload.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewUpload_DrawColumnHeader);
            this.listViewUpload.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewUpload_DrawSubItem);
            this.listViewUpload.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewUpload_MouseClick);
            // 
            // ulFile
            // 
            this.ulFile.Text = "File";
            this.ulFile.Width = 220;
            // 
            // ulUser
            // 
            this.ulUser.Text = "User";
            this.ulUser.Width = 83;
            // 
            // ulSpeed
            // 
            this.ulSpeed.Text = "Speed";
            this.ulSpeed.Width = 55;
            // 
            // ulBytes
            // 
            this.ulBytes.Text = "Bytes";
            this.ulBytes.Width = 76;
            // 
            // ulks
            // 
            this.ulks.Text = "k/s";
            // 
            // ulStatus
            // 
            this.ulStatus.Text = "Status";
            this.ulStatus.Width = 121;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.Controls.Add(this.buttonTab2Cancel);
            this.flowLayoutPanel2.Controls.Add(this.buttonTab2DelComp);
            this.flowLayoutPanel2.Controls.Add(this.buttonTab2DelIncomp);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(602, 26);
            this.flowLayoutPanel2.TabIndex = 1;
            // 
            // buttonTab2Cancel
            // 
            this.buttonTab2Cancel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTab2Cancel.Location = new System.Drawing.Point(3, 3);
            this.buttonTab2Cancel.Name = "buttonTab2Cancel";
            this.buttonTab2Cancel.Size = new System.Drawing.Size(75, 23);
            this.buttonTab2Cancel.TabIndex = 3;
            this.buttonTab2Cancel.Text = "キャンセル";
            this.buttonTab2Cancel.UseVisualStyleBackColor = true;
            this.buttonTab2Cancel.Click += new System.EventHandler(this.buttonTab2Cancel_Click);
            // 
            // buttonTab2DelComp
            // 
            this.buttonTab2DelComp.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTab2DelComp.Location = new System.Drawing.Point(82, 3);
            this.buttonTab2DelComp.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.buttonTab2DelComp.Name = "buttonTab2DelComp";
            this.buttonTab2DelComp.Size = new System.Drawing.Size(75, 23);
            this.buttonTab2DelComp.TabIndex = 1;
            this.buttonTab2DelComp.Text = "完了消す";
            this.buttonTab2DelComp.UseVisualStyleBackColor = true;
            this.buttonTab2DelComp.Click += new System.EventHandler(this.buttonTab2DelComp_Click);
            // 
            // buttonTab2DelIncomp
            // 
            this.buttonTab2DelIncomp.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonTab2DelIncomp.Location = new System.Drawing.Point(159, 3);
            this.buttonTab2DelIncomp.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.buttonTab2DelIncomp.Name = "buttonTab2DelIncomp";
            this.buttonTab2DelIncomp.Size = new System.Drawing.Size(75, 23);
            this.buttonTab2DelIncomp.TabIndex = 2;
            this.buttonTab2DelIncomp.Text = "未完消す";
            this.buttonTab2DelIncomp.UseVisualStyleBackColor = true;
            this.buttonTab2DelIncomp.Click += new System.EventHandler(this.buttonTab2DelIncomp_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.textBoxConsole);
            this.splitContainer1.Size = new System.Drawing.Size(610, 374);
            this.splitContainer1.SplitterDistance = 282;
            this.splitContainer1.TabIndex = 2;
            // 
            // textBoxConsole
            // 
            this.textBoxConsole.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxConsole.Location = new System.Drawing.Point(0, 0);
            this.textBoxConsole.Name = "textBoxConsole";
            this.textBoxConsole.Size = new System.Drawing.Size(610, 88);
            this.textBoxConsole.TabIndex = 0;
            this.textBoxConsole.Text = "";
            this.textBoxConsole.WordWrap = false;
            // 
            // ctxMenuDownloadList
            // 
            this.ctxMenuDownloadList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemDLCancel,
            this.menuItemDLClear,
            this.toolStripSeparator1,
            this.menuItemDLDeleteFile,
            this.menuItemDLOpenDir,
            this.toolStripSeparator2,
            this.menuItemDLRetry,
            this.menuItemDLAutoRetry,
            this.menuItemDLRemoteQueue,
            this.toolStripSeparator4,
            this.tsMenuItemDownListUserInfo,
            this.tsMenuItemDownloadListFileList});
            this.ctxMenuDownloadList.Name = "ctxMenuDownloadList";
            this.ctxMenuDownloadList.Size = new System.Drawing.Size(157, 242);
            // 
            // menuItemDLCancel
            // 
            this.menuItemDLCancel.Name = "menuItemDLCancel";
            this.menuItemDLCancel.Size = new System.Drawing.Size(156, 22);
            this.menuItemDLCancel.Text = "キャンセル";
            this.menuItemDLCancel.Click += new System.EventHandler(this.menuItemDLCancel_Click);
            // 
            // menuItemDLClear
            // 
            this.menuItemDLClear.Name = "menuItemDLClear";
            this.menuItemDLClear.Size = new System.Drawing.Size(156, 22);
            this.menuItemDLClear.Text = "リストから消す";
            this.menuItemDLClear.Click += new System.EventHandler(this.menuItemDLClear_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(153, 6);
            // 
            // menuItemDLDeleteFile
            // 
            this.menuItemDLDeleteFile.Name = "menuItemDLDeleteFile";
            this.menuItemDLDeleteFile.Size = new System.Drawing.Size(156, 22);
            this.menuItemDLDeleteFile.Text = "ファイル削除";
            this.menuItemDLDeleteFile.Click += new System.EventHandler(this.menuItemDLDeleteFile_Click);
            // 
            // menuItemDLOpenDir
            // 
            this.menuItemDLOpenDir.Name = "menuItemDLOpenDir";
            this.menuItemDLOpenDir.Size = new System.Drawing.Size(156, 22);
            this.menuItemDLOpenDir.Text = "フォルダを開く";
            this.menuItemDLOpenDir.Click += new System.EventHandler(this.menuItemDLOpenDir_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(153, 6);
            // 
            // menuItemDLRetry
            // 
            this.menuItemDLRetry.Name = "menuItemDLRetry";
            this.menuItemDLRetry.Size = new System.Drawing.Size(156, 22);
            this.menuItemDLRetry.Text = "リトライ";
            this.menuItemDLRetry.Click += new System.EventHandler(this.menuItemDLRetry_Click);
            // 
            // menuItemDLAutoRetry
            // 
            this.menuItemDLAutoRetry.Name = "menuItemDLAutoRetry";
            this.menuItemDLAutoRetry.Size = new System.Drawing.Size(156, 22);
            this.menuItemDLAutoRetry.Text = "自動リトライ";
            this.menuItemDLAutoRetry.Click += new System.EventHandler(this.menuItemDLAutoRetry_Click);
            // 
            // menuItemDLRemoteQueue
            // 
            this.menuItemDLRemoteQueue.Name = "menuItemDLRemoteQueue";
            this.menuItemDLRemoteQueue.Size = new System.Drawing.Size(156, 22);
            this.menuItemDLRemoteQueue.Text = "リモートキュー登録";
            this.menuItemDLRemoteQueue.Click += new System.EventHandler(this.menuItemDLRemoteQueue_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(153, 6);
            // 
            // tsMenuItemDownListUserInfo
            // 
            this.tsMenuItemDownListUserInfo.Name = "tsMenuItemDownListUserInfo";
            this.tsMenuItemDownListUserInfo.Size = new System.Drawing.Size(156, 22);
            this.tsMenuItemDownListUserInfo.Text = "ユーザ情報";
            this.tsMenuItemDownListUserInfo.Click += new System.EventHandler(this.tsMenuItemDownListUserInfo_Click);
            // 
            // tsMenuItemDownloadListFileList
            // 
            this.tsMenuItemDownloadListFileList.Name = "tsMenuItemDownloadListFileList";
            this.tsMenuItemDownloadListFileList.Size = new System.Drawing.Size(156, 22);
            this.tsMenuItemDownloadListFileList.Text = "共有ファイル一覧";
            this.tsMenuItemDownloadListFileList.Click += new System.EventHandler(this.tsMenuItemDownloadListFileList_Click);
            // 
            // ctxMenuUploadList
            // 
            this.ctxMenuUploadList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemULCancel,
            this.menuItemULClear,
            this.toolStripSeparator3,
            this.tsMenuItemUploadListUserInfo,
            this.tsMenuItemUploadListFileList});
            this.ctxMenuUploadList.Name = "ctxMenuStripUploadList";
            this.ctxMenuUploadList.Size = new System.Drawing.Size(153, 98);
            // 
            // menuItemULCancel
            // 
            this.menuItemULCancel.Name = "menuItemULCancel";
            this.menuItemULCancel.Size = new System.Drawing.Size(152, 22);
            this.menuItemULCancel.Text = "キャンセル";
            this.menuItemULCancel.Click += new System.EventHandler(this.menuItemULCancel_Click);
            // 
            // menuItemULClear
            // 
            this.menuItemULClear.Name = "menuItemULClear";
            this.menuItemULClear.Size = new System.Drawing.Size(152, 22);
            this.menuItemULClear.Text = "リストから消す";
            this.menuItemULClear.Click += new System.EventHandler(this.menuItemULClear_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(149, 6);
            // 
            // tsMenuItemUploadListUserInfo
            // 
            this.tsMenuItemUploadListUserInfo.Name = "tsMenuItemUploadListUserInfo";
            this.tsMenuItemUploadListUserInfo.Size = new System.Drawing.Size(152, 22);
            this.tsMenuItemUploadListUserInfo.Text = "ユーザ情報";
            this.tsMenuItemUploadListUserInfo.Click += new System.EventHandler(this.tsMenuItemUploadListUserInfo_Click);
            // 
            // tsMenuItemUploadListFileList
            // 
            this.tsMenuItemUploadListFileList.Name = "tsMenuItemUploadListFileList";
            this.tsMenuItemUploadListFileList.Size = new System.Drawing.Size(152, 22);
            this.tsMenuItemUploadListFileList.Text = "共有ファイル一覧";
            this.tsMenuItemUploadListFileList.Click += new System.EventHandler(this.tsMenuItemUploadListFileList_Click);
            // 
            // FormTransfer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(610, 374);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormTransfer";
            this.ShowInTaskbar = false;
            this.Text = "転送状況";
            this.Activated += new System.EventHandler(this.FormTransfer_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTransfer_FormClosing);
            this.Shown += new System.EventHandler(this.FormTransfer_Shown);
            this.ResizeEnd += new System.EventHandler(this.FormTransfer_ResizeEnd);
            this.Move += new System.EventHandler(this.FormTransfer_Move);
            this.tabControl1.ResumeLayout(false);
            this.tabDownload.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tabUpload.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ctxMenuDownloadList.ResumeLayout(false);
            this.ctxMenuUploadList.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabDownload;
        private System.Windows.Forms.TabPage tabUpload;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListView listViewDownload;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button buttonTab1DelComp;
        private System.Windows.Forms.Button buttonTab1DelIncomp;
        private System.Windows.Forms.Button buttonTab1OpenDir;
        private System.Windows.Forms.ColumnHeader dlFile;
        private System.Windows.Forms.ColumnHeader dlUser;
        private System.Windows.Forms.ColumnHeader dlSpeed;
        private System.Windows.Forms.ColumnHeader dlBytes;
        private System.Windows.Forms.ColumnHeader dlks;
        private System.Windows.Forms.ColumnHeader dlStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ListView listViewUpload;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button buttonTab2DelComp;
        private System.Windows.Forms.Button buttonTab2DelIncomp;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ColumnHeader ulFile;
        private System.Windows.Forms.ColumnHeader ulUser;
        private System.Windows.Forms.ColumnHeader ulSpeed;
        private System.Windows.Forms.ColumnHeader ulBytes;
        private System.Windows.Forms.ColumnHeader ulStatus;
        private System.Windows.Forms.RichTextBox textBoxConsole;
        private System.Windows.Forms.Button buttonTab1Cancel;
        private System.Windows.Forms.Button buttonTab2Cancel;
        private System.Windows.Forms.ContextMenuStrip ctxMenuDownloadList;
        private System.Windows.Forms.ToolStripMenuItem menuItemDLCancel;
        private System.Windows.Forms.ToolStripMenuItem menuItemDLClear;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuItemDLDeleteFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemDLOpenDir;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuItemDLRetry;
        private System.Windows.Forms.ToolStripMenuItem menuItemDLRemoteQueue;
        private System.Windows.Forms.ToolStripMenuItem menuItemDLAutoRetry;
        private System.Windows.Forms.ContextMenuStrip ctxMenuUploadList;
        private System.Windows.Forms.ToolStripMenuItem menuItemULCancel;
        private System.Windows.Forms.ToolStripMenuItem menuItemULClear;
        private System.Windows.Forms.ColumnHeader ulks;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsMenuItemDownListUserInfo;
        private System.Windows.Forms.ToolStripMenuItem tsMenuItemDownloadListFileList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsMenuItemUploadListUserInfo;
        private System.Windows.Forms.ToolStripMenuItem tsMenuItemUploadListFileList;
    }
}
