/*
 * Runs the transfer-status window: one shared instance holds two owner-drawn lists, one for
 * download tasks and one for upload tasks, plus a log console. Worker code calls the static
 * helpers. The refresh helpers skip all work while no window is open; otherwise they marshal onto
 * the UI thread and either rebuild a list from the managers' task arrays or repaint one row. Each
 * row's Tag holds its task, and the draw handlers read that task's live fields on every paint. Log
 * lines first go into a capped static list, so a newly opened window can replay them.
 * initDownloadTask picks unique local file names and offers resume before a download starts, while
 * the event handlers turn clicks into manager calls and save window geometry and column widths to
 * the settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace MineLia {
    public partial class FormTransfer : Form {
        /// <summary>
        /// Holds the one open window, or null when none is open. openAndRefresh sets it and
        /// FormClosing clears it, and each static helper here tests it before touching the form.
        /// </summary>
        private static FormTransfer instance = null;
        /// <summary>
        /// Column lookups in this class compare these against ColumnHeader.Text, so they must equal
        /// the header texts set in the designer. A header whose text matches none of them is logged
        /// when widths are restored and is drawn by e.DrawText in the draw handlers.
        /// </summary>
        public const String COLNAME_DL_FILE = "File";
        public const String COLNAME_DL_USER = "User";
        public const String COLNAME_DL_SPEED = "Speed";
        public const String COLNAME_DL_BYTES = "Bytes";
        public const String COLNAME_DL_KS = "k/s";
        public const String COLNAME_DL_STATUS = "Status";

        /// <summary>
        /// The upload set uses the same strings as the download set, so either set matches the
        /// headers of either list.
        /// </summary>
        public const String COLNAME_UL_FILE = "File";
        public const String COLNAME_UL_USER = "User";
        public const String COLNAME_UL_SPEED = "Speed";
        public const String COLNAME_UL_BYTES = "Bytes";
        public const String COLNAME_UL_KS = "k/s";
        public const String COLNAME_UL_STATUS = "Status";
        
        /// <summary>
        /// Shared by every instance and written from any thread under a lock on itself.
        /// addConsoleMessage keeps only the newest 100 entries, and the constructor replays them
        /// into a new window.
        /// </summary>
        private static List<String> messageList = new List<string>();
        
        /// <summary>
        /// Used for every owner-drawn cell. NoWrap with Character trimming keeps each value on one
        /// line and cuts it at the cell edge rather than spilling into the next column.
        /// </summary>
        private StringFormat consoleDrawFormat = new StringFormat();
        /// <summary>
        /// The brushes are built once per window from the color settings, so a color changed later
        /// shows up only in a window opened after the change. The draw handlers pick one of them by
        /// task state.
        /// </summary>
        private Brush textBrush = new SolidBrush(AppCommon.setting.colorInfo.colorNormalMsg);
        private Brush focusBrush = new SolidBrush(AppCommon.setting.colorInfo.colorFocusChBack);
        private Brush taskBrushReady = new SolidBrush(AppCommon.setting.colorInfo.colorTaskReady);
        private Brush taskBrushActive = new SolidBrush(AppCommon.setting.colorInfo.colorTaskActive);
        private Brush taskBrushComp = new SolidBrush(AppCommon.setting.colorInfo.colorTaskComp);
        private Brush taskBrushFail = new SolidBrush(AppCommon.setting.colorInfo.colorTaskFail);

        /// <summary>
        /// Set to DateTime.Now.ToFileTime() each time the window is activated. It is static so
        /// other code can read it without a window instance.
        /// </summary>
        public static long lastActivateTime = 0;

        /// <summary>
        /// The constructor is private so that creating the window goes through openAndRefresh,
        /// which keeps a single instance.
        /// </summary>
        private FormTransfer() {
            // The position is applied before InitializeComponent, with StartPosition set to
            // Manual, so the saved location is used instead of the default placement.
            if (AppCommon.setting.saveWindowPos) {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = new Point(AppCommon.setting.transWindowPosX, AppCommon.setting.transWindowPosY);
            }
            
            InitializeComponent();

            // Width and height are applied after InitializeComponent, because InitializeComponent
            // sets ClientSize and would overwrite any size set earlier.
            if (AppCommon.setting.saveWindowPos) {
                this.Width = AppCommon.setting.transWindowWidth;
                this.Height = AppCommon.setting.transWindowHeight;

                // Widths are matched by header text rather than by position, so moving a column in
                // the designer keeps its saved width with it.
                foreach (ColumnHeader col in this.listViewUpload.Columns) {
                    switch (col.Text) {
                        case COLNAME_UL_FILE:
                            col.Width = AppCommon.setting.ulListColWidthulFile;
                            break;
                        case COLNAME_UL_USER:
                            col.Width = AppCommon.setting.ulListColWidthulUser;
                            break;
                        case COLNAME_UL_SPEED:
                            col.Width = AppCommon.setting.ulListColWidthulSpeed;
                            break;
                        case COLNAME_UL_BYTES:
                            col.Width = AppCommon.setting.ulListColWidthulBytes;
                            break;
                        case COLNAME_UL_KS:
                            col.Width = AppCommon.setting.ulListColWidthulks;
                            break;
                        case COLNAME_UL_STATUS:
                            col.Width = AppCommon.setting.ulListColWidthulStatus;
                            break;
                        default:
                            Console.WriteLine("不明なカラム：" + col.Text + "/" + col.Width);
                            break;
                    }
                }

                foreach (ColumnHeader col in this.listViewDownload.Columns) {
                    switch (col.Text) {
                        case COLNAME_DL_FILE:
                            col.Width = AppCommon.setting.dlListColWidthdlFile;
                            break;
                        case COLNAME_DL_USER:
                            col.Width = AppCommon.setting.dlListColWidthdlUser;
                            break;
                        case COLNAME_DL_SPEED:
                            col.Width = AppCommon.setting.dlListColWidthdlSpeed;
                            break;
                        case COLNAME_DL_BYTES:
                            col.Width = AppCommon.setting.dlListColWidthdlBytes;
                            break;
                        case COLNAME_DL_KS:
                            col.Width = AppCommon.setting.dlListColWidthdlks;
                            break;
                        case COLNAME_DL_STATUS:
                            col.Width = AppCommon.setting.dlListColWidthdlStatus;
                            break;
                        default:
                            Console.WriteLine("不明なカラム：" + col.Text + "/" + col.Width);
                            break;
                    }
                }

                foreach (ColumnHeader col in this.listViewUpload.Columns) {
                    switch (col.Text) {
                        case COLNAME_UL_FILE:
                            col.Width = AppCommon.setting.ulListColWidthulFile;
                            break;
                        case COLNAME_UL_USER:
                            col.Width = AppCommon.setting.ulListColWidthulUser;
                            break;
                        case COLNAME_UL_SPEED:
                            col.Width = AppCommon.setting.ulListColWidthulSpeed;
                            break;
                        case COLNAME_UL_BYTES:
                            col.Width = AppCommon.setting.ulListColWidthulBytes;
                            break;
                        case COLNAME_UL_KS:
                            col.Width = AppCommon.setting.ulListColWidthulks;
                            break;
                        case COLNAME_UL_STATUS:
                            col.Width = AppCommon.setting.ulListColWidthulStatus;
                            break;
                        default:
                            Console.WriteLine("不明なカラム：" + col.Text + "/" + col.Width);
                            break;
                    }
                }
            }

            // These are the default colors. Owner-drawn cells use the state brushes for their text
            // instead, and the console colors each appended run through SelectionColor.
            this.listViewDownload.BackColor = AppCommon.setting.colorInfo.colorBackground;
            this.listViewDownload.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;
            this.listViewUpload.BackColor = AppCommon.setting.colorInfo.colorBackground;
            this.listViewUpload.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;
            this.textBoxConsole.BackColor = AppCommon.setting.colorInfo.colorBackground;
            this.textBoxConsole.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;

            this.consoleDrawFormat.Alignment = StringAlignment.Near;
            this.consoleDrawFormat.FormatFlags = StringFormatFlags.NoWrap;
            this.consoleDrawFormat.Trimming = StringTrimming.Character;

            // This replays the stored messages so a reopened window shows the recent log. Each
            // replayed line gets the current time, not the time it was first logged.
            // Worker threads add to the list under the same lock.
            lock (FormTransfer.messageList) {
                foreach (String msg in FormTransfer.messageList) {
                    this.writeConsoleMessage(msg);
                }
            }
        }

        /**
         * 開いて強制リフレッシュ
         */
        public static void openAndRefresh() {
            // A new window gets both lists filled by FormTransfer_Shown. An existing window has
            // only its download list rebuilt, and passing true brings it to the front.
            if (instance == null) {
                instance = new FormTransfer();
                instance.Show();
            } else {
                instance.refreshDownloadListInvoke(true);
            }
        }

        /**
         * 最前面に持ってくる（ことは出来ないのでTopMostを使って見せる）
         */
        public static void windowToTop() {
            // Setting TopMost to true and then to false raises the window above others without
            // leaving it pinned on top. Any failure is only logged.
            if (instance != null) {
                try {
                    instance.TopMost = true;
                    instance.TopMost = false;
                } catch (Exception e) {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
        /**
         * ダウンロードタブに表示
         */
        public static void downloadTabActivate() {
            if (instance != null) {
                try {
                    // Index 0 is the download tab, the first page added to tabControl1.
                    instance.tabControl1.SelectedIndex = 0;
                } catch (Exception e) {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        /**
         * libファイル取得できるサーバーのも含め、ダウンロードタスク、アップロードタスクを初期化する
         * サーバーとの接続などは行わない
         */
        public static DownloadTaskInfo initDownloadTask(ServerInfo serverInfo, SearchResult result) {
            //転送状況ウィンドウ開いておく
            FormTransfer.openAndRefresh();

            // The window is opened before anything else, so it appears even when this method later
            // returns null. Each null return is preceded by a console message, and the caller gets
            // no task.
            DownloadTaskInfo taskInfo = new DownloadTaskInfo(serverInfo, result);

            //保存フォルダ決める
            String dldir = AppCommon.getDownloadDirWithSeparator();
            // The download folder is created on demand. If creating it fails, the method returns
            // null instead of making a task whose file writes would fail later.
            if (!Directory.Exists(dldir)) {
                try {
                    Directory.CreateDirectory(dldir);
                } catch (Exception e) {
                    FormTransfer.addConsoleMessage("ダウンロードフォルダ作成に失敗：" + e.Message);
                    Console.WriteLine(e.Message + e.StackTrace);
                    return null;
                }
            }

            //保存先ファイルパス（ダウンロードフォルダ直下）
            String baseTruePath = toDownloadFilePath(dldir, result.filename);
            // A null here means the search result's name reduces to nothing usable as a file name,
            // so no task is made.
            if (baseTruePath == null) {
                FormTransfer.addConsoleMessage("ファイル名が不正です：" + result.filename);
                return null;
            }
            
            //指定ファイルのリジューム情報を探す
            String workFilePath = null;
            // Resume entries match on the source file name and the exact size. The first entry
            // whose work file still exists in the download folder wins, and that file's current
            // length becomes resumeLength.
            ResumeTaskInfo[] rtInfoAry = DownloadManager.getResumeTaskInfoAry();
            foreach (ResumeTaskInfo rt in rtInfoAry) {
                if (rt.srcFileName == result.filename && rt.srcFileSize == result.sizeNum) {
                    //見つかりそうなのでダウンロードフォルダ内を確認
                    String path = dldir + rt.workFileName;
                    if (File.Exists(path)) {
                        workFilePath = path;
                        FileInfo finfo = new FileInfo(path);
                        taskInfo.resumeLength = finfo.Length;
                        break;
                    }
                }
            }

            //リジューム情報に見つかったテンポラリファイルを実行中のタスクが使用していないか確認する
            if (workFilePath != null) {
                // A work file already held by a task that is neither CANCELED nor DEAD cannot be
                // shared. In that case resume is dropped and the fresh-file branch below chooses a
                // new work file.
                DownloadTaskInfo[] taskAry = DownloadManager.getTaskAry();
                foreach (DownloadTaskInfo ti in taskAry) {
                    //キャンセルまたはエラー状態ではない実行中のタスクが、
                    //DLしようとしているリジュームファイルと同じものを使用していたら無理
                    if (ti.state != DownloadTaskState.CANCELED &&
                        ti.state != DownloadTaskState.DEAD &&
                        ti.localWorkFilePath == workFilePath) {
                            workFilePath = null;
                            break;
                    }
                }
            }

            //みつかりました
            if (workFilePath != null) {
                //だめかもしれない、けどとりあえず聞いてみる
                DialogResult dr = MessageBox.Show("リジューム情報が見つかりました。\nこのファイルをリジュームしますか？\n" + result.filename, "リジューム確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                // Only Yes turns resume on. No falls through to the fresh-file branch, and the
                // download still goes ahead.
                if (dr == DialogResult.Yes) {
                    taskInfo.isResume = true;
                } else {
                    //いいえならやめておく。DLやめてるわけでは無い
                    workFilePath = null;
                }
            }

            // In the resume branch only the final name is searched, with null passed as the work
            // path. The resume work file exists on disk by definition, so testing it would make
            // every candidate look taken.
            if (taskInfo.isResume) {
                //リジュームするほど大きなファイルの上書きはちょっと怖すぎる
                String tmpTruePath = baseTruePath;
                //タスク情報上書き
                while (checkDownloadFilePathExists(tmpTruePath, null)) {
                    // The loop steps through AppCommon.nextFileName and ends only when
                    // checkDownloadFilePathExists reports a free candidate.
                    tmpTruePath = AppCommon.nextFileName(tmpTruePath);
                }
                taskInfo.localTrueFilePath = tmpTruePath;
                taskInfo.localTrueFileName = AppCommon.filePath2FileName(tmpTruePath);

                // The existing work file is reused as it is, which lets the transfer continue
                // after resumeLength bytes.
                taskInfo.localWorkFilePath = workFilePath;
                taskInfo.localWorkFileName = AppCommon.filePath2FileName(workFilePath);
            } else {
                //全く新しいファイルならリジューム情報を付ける
                String tmpTruePath = baseTruePath;
                // A new download gets a work file named after the final path plus
                // DL_WORK_FILE_EXP. Both names advance together so they keep matching, and a clash
                // on either one moves both to the next candidate.
                String tmpWorkPath = tmpTruePath + AppCommon.DL_WORK_FILE_EXP;
                while (checkDownloadFilePathExists(tmpTruePath, tmpWorkPath)) {
                    tmpTruePath = AppCommon.nextFileName(tmpTruePath);
                    tmpWorkPath = AppCommon.nextFileName(tmpWorkPath);
                }
                //タスク上書き
                taskInfo.localTrueFilePath = tmpTruePath;
                taskInfo.localTrueFileName = AppCommon.filePath2FileName(tmpTruePath);

                taskInfo.localWorkFilePath = tmpWorkPath;
                taskInfo.localWorkFileName = AppCommon.filePath2FileName(tmpWorkPath);
            }

            //ステータス待機中
            taskInfo.state = DownloadTaskState.WAIT;
            // WAIT marks the task as queued but not started; no connection is made here.
            return taskInfo;
        }

        /// <summary>
        /// ファイル名からフォルダ部分を除き、ダウンロードフォルダ直下のパスを返す。
        /// 使えないファイル名ならnullを返す。
        /// </summary>
        private static String toDownloadFilePath(String dldir, String filename) {
            // Path.GetFileName strips any folder part, so a name like sub/dir/a.txt becomes dldir
            // + "a.txt", placed directly in the download folder.
            try {
                String name = Path.GetFileName(filename);
                // Names that are empty or consist only of spaces and dots, such as ".." or " . ",
                // trim to length 0 and are refused with null.
                if (String.IsNullOrEmpty(name) || name.Trim().Trim('.').Length == 0) {
                    return null;
                }
                return dldir + name;
            } catch (ArgumentException) {
                return null;
            }
        }

        /// <summary>
        /// 指定パスのファイルがDLフォルダ内に存在しないかどうかを確認する。
        /// 
        /// 以下の条件で存在チェックを行う
        ///    1.すでに正規ファイルとして存在していたらだめー
        ///    2.ゴミファイルが存在していてもだめー
        ///    3.すでにダウンロード中
        /// </summary>
        /// <param name="tmpTruePath"></param>
        /// <param name="tmpWorkPath"></param>
        /// <returns></returns>
        private static bool checkDownloadFilePathExists(String tmpTruePath, String tmpWorkPath) {

            //1.すでに正規ファイルとして存在していたらだめー
            if (File.Exists(tmpTruePath)) {
                // True means the candidate is taken, and callers keep generating new names while
                // this returns true.
                return true;
            }
            //2.ゴミファイルが存在していてもだめー
            if (tmpWorkPath != null && File.Exists(tmpWorkPath)) {
                // tmpWorkPath may be null, and then only the final path is tested.
                return true;
            }
            //3.すでにダウンロード中
            DownloadTaskInfo[] taskAry = DownloadManager.getTaskAry();
            // Tasks in CANCELED or DEAD are skipped, so their file names are free for reuse even
            // though those tasks are still listed.
            foreach (DownloadTaskInfo ti in taskAry) {
                //キャンセルまたはエラー状態ではない実行中のタスクが、
                //DLしようとしているリジュームファイルと同じものを使用していたら無理
                if (ti.state != DownloadTaskState.CANCELED &&
                    ti.state != DownloadTaskState.DEAD) {
                    //正規ファイルとして存在していたらダメー
                    if (ti.localTrueFilePath == tmpTruePath) {
                        return true;
                    }
                    //ゴミファイルが存在していてもダメー
                    if (tmpWorkPath != null && ti.localWorkFilePath == tmpWorkPath) {
                        return true;
                    }
                }
            }

            return false;
        }

        /**
         * 転送状況画面にメッセージを追加する
         */
        public static void addConsoleMessage(String msg) {
            // Each message is also written to standard output before it is stored.
            Console.WriteLine("FormTransfer.addConsoleMessage:" + msg);
            lock (messageList) {
                messageList.Add(msg);
                // Trimming from the front keeps the newest 100. For example, the 101st Add makes
                // Count 101, so index 0, the oldest entry, is removed.
                if (messageList.Count > 100) {
                    messageList.RemoveAt(0);
                }
            }
            if (FormTransfer.instance != null) {
                try {
                    // Invoke blocks the calling thread until the UI thread has appended the line.
                    // The message is already in messageList whether or not this call succeeds.
                    FormTransfer.instance.writeConsoleMessageInvoke(msg);
                } catch (Exception) {
                    //閉じるときにこれが発生するけどとくに問題はないので握りつぶす
                }
            }
        }

        /**
         * DLキューの状態変化を再描画する
         */
        public static void refreshDownloadListALL(){
            if (FormTransfer.instance != null) {
                try {
                    // Passing false leaves the window's z-order alone.
                    FormTransfer.instance.refreshDownloadListInvoke(false);
                } catch (Exception e) {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
        /**
         * 一つ再描写
         */
        public static void refreshDownloadListViewItem(DownloadTaskInfo task) {
            if (FormTransfer.instance != null) {
                try {
                    // Repaints only the row that shows this task instead of rebuilding the whole
                    // list.
                    FormTransfer.instance.refreshDownloadItemInvoke(task);
                } catch (Exception e) {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        /**
         * ULキューの状態変化を再描画する
         */
        public static void refreshUploadListALL() {
            if (FormTransfer.instance != null) {
                try {
                    // Same pattern as refreshDownloadListALL, applied to the upload list.
                    FormTransfer.instance.refreshUploadListInvoke(false);
                } catch (Exception e) {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
        /**
         * 一つ再描写
         */
        public static void refreshUploadListViewItem(UploadTaskInfo task) {
            if (FormTransfer.instance != null) {
                try {
                    FormTransfer.instance.refreshUploadItemInvoke(task);
                } catch (Exception e) {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        /**
         * 全てのダウンロード、アップロードをキャンセルしてウィンドウを閉じる
         */
        public static void stopALL() {
            // Both managers' full task arrays are passed for removal with false before the window
            // closes. Closing then runs FormTransfer_FormClosing, which clears instance.
            DownloadManager.removeDownloadTasks(DownloadManager.getTaskAry(), false);
            UploadManager.removeUploadTasks(UploadManager.getTaskAry(), false);
            if (FormTransfer.instance != null) {
                try {
                    FormTransfer.instance.Close();
                } catch (Exception e) {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        /// ダウンロードリストを再描写する
        private delegate void refreshDownloadListDelegate(bool toTopMost);
        public void refreshDownloadListInvoke(bool toTopMost) {
            // Invoke runs the rebuild synchronously on the UI thread, so a worker-thread caller
            // waits until the list has been rebuilt.
            if (this.InvokeRequired) {
                this.Invoke(new refreshDownloadListDelegate(this.refreshDownloadList), new object[] { toTopMost });
            } else {
                this.refreshDownloadList(toTopMost);
            }
        }
        private void refreshDownloadList(bool toTopMost) {
            // The list is rebuilt each time from a fresh snapshot of DownloadManager's tasks. The
            // three empty cells are filled in by listViewDownload_DrawSubItem, which reads the
            // task from Tag.
            this.listViewDownload.Items.Clear();
            DownloadTaskInfo[] taskAry = DownloadManager.getTaskAry();
            lock (taskAry) {
                foreach (DownloadTaskInfo info in taskAry) {
                    String[] cells = { info.localTrueFileName ,info.searchResult.nick + " [" + info.serverInfo.name + "]", info.searchResult.linktype, "", "", "" };
                    ListViewItem item = new ListViewItem(cells);
                    item.Tag = info;
                    this.listViewDownload.Items.Add(item);
                    // Calling EnsureVisible on each added row leaves the view scrolled to the last
                    // task once the rebuild ends.
                    item.EnsureVisible();
                }
            }
            // Setting TopMost to true and then to false pulls the window to the front without
            // keeping it pinned.
            if (toTopMost) {
                this.TopMost = true;
                this.TopMost = false;
            }
        }
        private void listViewDownload_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e) {
            // With OwnerDraw set, the headers are not painted unless this handler asks for default
            // drawing.
            e.DrawDefault = true;
        }
        private void listViewDownload_DrawSubItem(object sender, DrawListViewSubItemEventArgs e) {
            // The selection highlight is painted first, so the state-colored text drawn next sits
            // on top of it.
            if (( e.ItemState & ListViewItemStates.Selected) == ListViewItemStates.Selected) {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
            }
            ListViewItem item = e.Item;
            DownloadTaskInfo task = (DownloadTaskInfo)item.Tag;

            Brush taskBrush = null;

            // Color follows state: DEAD, CANCELED and any unlisted state use the fail brush; WAIT
            // and REQUESTING use the ready brush; DOWNLOADING uses the active brush; COMPLETE uses
            // the complete brush.
            switch (task.state) {
                case DownloadTaskState.DEAD:
                case DownloadTaskState.CANCELED:
                    taskBrush = taskBrushFail;
                    break;
                case DownloadTaskState.WAIT:
                    taskBrush = taskBrushReady;
                    break;
                case DownloadTaskState.REQUESTING:
                    taskBrush = taskBrushReady;
                    break;
                case DownloadTaskState.DOWNLOADING:
                    taskBrush = taskBrushActive;
                    break;
                case DownloadTaskState.COMPLETE:
                    taskBrush = taskBrushComp;
                    break;
                default:
                    taskBrush = taskBrushFail;
                    break;
            }

            //ファイル
            if (e.Header.Text == COLNAME_DL_FILE) {
                e.Graphics.DrawString(task.localTrueFileName, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //ユーザー
            if (e.Header.Text == COLNAME_DL_USER) {
                e.Graphics.DrawString(task.searchResult.nick + " [" + task.serverInfo.name + "]", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //リンクタイプ
            if (e.Header.Text == COLNAME_DL_SPEED) {
                // The Speed column shows the search result's linktype, not a measured rate; the
                // measured rate goes in the k/s column.
                e.Graphics.DrawString(task.searchResult.linktype, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //バイト
            if (e.Header.Text == COLNAME_DL_BYTES) {
                // The completed size is formatted with FILE_SIZE_FORMAT, while the total is the
                // search result's ready-made size string.
                String bytesText = task.completeSize.ToString(AppCommon.FILE_SIZE_FORMAT) + " of " + task.searchResult.sizeStr;
                e.Graphics.DrawString(bytesText, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //k/s
            if (e.Header.Text == COLNAME_DL_KS) {
                // A null rate leaves the cell empty apart from any selection highlight.
                if (task.dlSpeed != null) {
                    e.Graphics.DrawString(task.dlSpeed, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                }
            } else
            //ステータス
            if (e.Header.Text == COLNAME_DL_STATUS) {
                switch (task.state) {
                    case DownloadTaskState.CANCELED:
                        e.Graphics.DrawString("キャンセルしました", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        break;
                    case DownloadTaskState.WAIT:
                        e.Graphics.DrawString("処理待ち", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        break;
                    case DownloadTaskState.REQUESTING:
                        // A remote queue position takes precedence over the retry wait, and
                        // showing it needs both the flag and a non-null size. The retry text shows
                        // the fixed DL_AUTO_RETRY_SLEEP seconds, not a countdown.
                        if (task.remoteQueueflg && task.remoteQueueSize != null) {
                            e.Graphics.DrawString("リモートキュー[" + task.remoteQueueSize + "]", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        } else if (task.autoRetryflg && task.autoRetrySleeping) {
                            //リトライ関連リトライ時間
                            e.Graphics.DrawString("リトライ待機中(" + AppCommon.DL_AUTO_RETRY_SLEEP + "秒)", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        } else {
                            e.Graphics.DrawString("ダウンロード要求中", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        }
                        break;
                    case DownloadTaskState.DOWNLOADING:
                        // Draws a progress bar behind the percentage text. The fill width is the
                        // cell width times compPct, truncated to int, so a 112-pixel cell at 0.5
                        // gets a 56-pixel bar.
                        int wid = (int)(e.Bounds.Width * task.compPct);
                        Rectangle back = new Rectangle(e.Bounds.X, e.Bounds.Y, wid, e.Bounds.Height);
                        e.Graphics.FillRectangle(focusBrush, back);
                        if (task.compPctString != null) {
                            e.Graphics.DrawString(task.compPctString, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        }
                        break;
                    case DownloadTaskState.COMPLETE:
                        e.Graphics.DrawString("完了", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        break;
                    default:
                        // DEAD lands here. The task's errorString is shown, or a generic text when
                        // the task has none.
                        if (task.errorString != null) {
                            e.Graphics.DrawString(task.errorString, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        } else {
                            e.Graphics.DrawString("不明なエラー", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        }
                        break;
                }
            } else {
                e.DrawText();
            }
        }

        private void FormTransfer_Shown(object sender, EventArgs e) {
            // A new window fills both lists once it is shown; later changes arrive through the
            // static refresh helpers.
            this.refreshDownloadList(false);
            this.refreshUploadList(false);
        }
        private void FormTransfer_Activated(object sender, EventArgs e) {
            //これしないとマウス全般おかしくなる
            FormTransfer.lastActivateTime = DateTime.Now.ToFileTime();
        }
        private void FormTransfer_FormClosing(object sender, FormClosingEventArgs e) {
            // Clearing the instance makes the static helpers skip this window from now on. The
            // next openAndRefresh builds a fresh one.
            FormTransfer.instance = null;
        }

        ////////////////////////////////////////////////////////////////////////////
        /// アップロードリストを再描写する
        private delegate void refreshUploadListDelegate(bool toTopMost);
        public void refreshUploadListInvoke(bool toTopMost) {
            // Uses the same synchronous marshalling as refreshDownloadListInvoke.
            if (this.InvokeRequired) {
                this.Invoke(new refreshUploadListDelegate(this.refreshUploadList), new object[] { toTopMost });
            } else {
                this.refreshUploadList(toTopMost);
            }
        }
        /// <summary>
        /// This is the upload counterpart of refreshDownloadList. It rebuilds every row, and each
        /// Tag holds an UploadTaskInfo.
        /// </summary>
        private void refreshUploadList(bool toTopMost) {
            this.listViewUpload.Items.Clear();
            UploadTaskInfo[] taskAry = UploadManager.getTaskAry();
            // Unlike the download rebuild, no EnsureVisible call is made for these rows.
            foreach (UploadTaskInfo info in taskAry) {
                String[] cells = { info.fileName, info.user + " [" + info.serverInfo.name + "]", info.linktype, "", "", "" };
                ListViewItem item = new ListViewItem(cells);
                item.Tag = info;
                this.listViewUpload.Items.Add(item);
            }
            if (toTopMost) {
                this.TopMost = true;
                this.TopMost = false;
            }
        }
        private void listViewUpload_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e) {
            e.DrawDefault = true;
        }
        private void listViewUpload_DrawSubItem(object sender, DrawListViewSubItemEventArgs e) {
            if ((e.ItemState & ListViewItemStates.Selected) == ListViewItemStates.Selected) {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
            }
            ListViewItem item = e.Item;
            UploadTaskInfo task = (UploadTaskInfo)item.Tag;

            Brush taskBrush = null;

            // Upload colors mirror the download ones. With no requesting state, WAIT alone uses
            // the ready brush.
            switch (task.state) {
                case UploadTaskState.DEAD:
                case UploadTaskState.CANCELED:
                    taskBrush = taskBrushFail;
                    break;
                case UploadTaskState.WAIT:
                    taskBrush = taskBrushReady;
                    break;
                case UploadTaskState.UPLOADING:
                    taskBrush = taskBrushActive;
                    break;
                case UploadTaskState.COMPLETE:
                    taskBrush = taskBrushComp;
                    break;
                default:
                    taskBrush = taskBrushFail;
                    break;
            }

            //ファイル
            if (e.Header.Text == COLNAME_UL_FILE) {
                e.Graphics.DrawString(task.fileName, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //ユーザー
            if (e.Header.Text == COLNAME_UL_USER) {
                e.Graphics.DrawString(task.user + " [" + task.serverInfo.name + "]", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //リンクタイプ
            if (e.Header.Text == COLNAME_UL_SPEED) {
                // As on the download side, the Speed column holds the linktype text.
                e.Graphics.DrawString(task.linktype, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //バイト
            if (e.Header.Text == COLNAME_UL_BYTES) {
                // The total comes from fileSize.ToString() without FILE_SIZE_FORMAT, so the
                // completed and total numbers can appear in different styles.
                String bytesText = task.completeSize.ToString(AppCommon.FILE_SIZE_FORMAT) + " of " + task.fileSize.ToString();
                e.Graphics.DrawString(bytesText, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
            } else
            //k/s
            if (e.Header.Text == COLNAME_UL_KS) {
                if (task.ulSpeed != null) {
                    e.Graphics.DrawString(task.ulSpeed, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                }
            } else
            //ステータス
            if (e.Header.Text == COLNAME_UL_STATUS) {
                switch (task.state) {
                    case UploadTaskState.CANCELED:
                        e.Graphics.DrawString("キャンセルしました", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        break;
                    case UploadTaskState.WAIT:
                        // queueing decides which of the two waiting texts appears: waiting behind
                        // other work, or waiting for a connection.
                        if (task.queueing) {
                            e.Graphics.DrawString("他処理待機中", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        } else {
                            e.Graphics.DrawString("接続待ち", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        }
                        break;
                    case UploadTaskState.UPLOADING:
                        // Uses the same progress bar as the download list, with the fill width
                        // being the cell width times compPct, truncated to int.
                        int wid = (int)(e.Bounds.Width * task.compPct);
                        Rectangle back = new Rectangle(e.Bounds.X, e.Bounds.Y, wid, e.Bounds.Height);
                        e.Graphics.FillRectangle(focusBrush, back);
                        if (task.compPctString != null) {
                            e.Graphics.DrawString(task.compPctString, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        }
                        break;
                    case UploadTaskState.COMPLETE:
                        e.Graphics.DrawString("完了", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        break;
                    default:
                        if (task.errorString != null) {
                            e.Graphics.DrawString(task.errorString, e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        } else {
                            e.Graphics.DrawString("不明なエラー", e.Item.Font, taskBrush, e.Bounds, this.consoleDrawFormat);
                        }
                        break;
                }
            } else {
                e.DrawText();
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        /// コンソールにメッセージを書き込む
        private delegate void writeConsoleMessageDelegate(String msg);
        private void writeConsoleMessageInvoke(String msg) {
            // Unlike the list refresh wrappers, this always goes through Invoke, so it fails once
            // the window no longer has a handle. addConsoleMessage catches that failure.
            this.Invoke(new writeConsoleMessageDelegate(this.writeConsoleMessage), new object[] { msg });
        }
        private void writeConsoleMessage(String msg) {
            // Setting SelectionColor before AppendText colors the appended run, so the timestamp
            // is drawn in colorTime and the message in colorNormalMsg.
            this.textBoxConsole.SelectionColor = AppCommon.setting.colorInfo.colorTime;
            String timeStr = DateTime.Now.ToString("HH:mm:ss") + " ";
            // The newline comes first, so the console starts with an empty line and the newest
            // line never ends with a line break.
            this.textBoxConsole.AppendText(Environment.NewLine);
            this.textBoxConsole.AppendText(timeStr);

            this.textBoxConsole.SelectionColor = AppCommon.setting.colorInfo.colorNormalMsg;
            // curLen marks where the message starts; the code below uses it to select and protect
            // only the message text.
            int curLen = this.textBoxConsole.Text.Length;
            this.textBoxConsole.SelectionStart = curLen;
            this.textBoxConsole.AppendText(msg);

            this.textBoxConsole.Select(curLen, this.textBoxConsole.Text.Length);
            // Protected text cannot be edited by the user. The trim step below lifts protection on
            // its own range before deleting it.
            this.textBoxConsole.SelectionProtected = true;

            //コンソールが長すぎたらちょっと削る
            if (this.textBoxConsole.Text.Length > AppCommon.PANEL_LOG_DROP_LIMIT) {
                // Once the text grows past PANEL_LOG_DROP_LIMIT characters, the first
                // PANEL_LOG_DROP_STEP characters are cleared. Protection on that range is lifted
                // before it is replaced with an empty string.
                this.textBoxConsole.Select(0, AppCommon.PANEL_LOG_DROP_STEP);
                this.textBoxConsole.SelectionProtected = false;
                this.textBoxConsole.SelectedText = "";
            }

            //スクロールする
            this.textBoxConsole.SelectionStart = this.textBoxConsole.Text.Length;
            // The caret is moved to the end first, so ScrollToCaret keeps the newest line in view.
            this.textBoxConsole.ScrollToCaret();
        }
        ////////////////////////////////////////////////////////////////////////////
        /// ダウンロードリストの状態を再描画
        private delegate void refreshDownloadItemDelegate(DownloadTaskInfo task);
        /// <summary>
        /// This always marshals through Invoke. Callers on the UI thread call refreshDownloadItem
        /// directly.
        /// </summary>
        public void refreshDownloadItemInvoke(DownloadTaskInfo task) {
            this.Invoke(new refreshDownloadItemDelegate(this.refreshDownloadItem), new object[] { task });
        }
        private void refreshDownloadItem(DownloadTaskInfo task) {
            // Rows are matched by task index rather than by object reference. Only the first match
            // is repainted, and a task that is not in the list causes no repaint.
            for (int i = 0; i < this.listViewDownload.Items.Count; i++) {
                ListViewItem item = this.listViewDownload.Items[i];
                DownloadTaskInfo ti = (DownloadTaskInfo)item.Tag;
                if (ti.index == task.index) {
                    // RedrawItems repaints this one row without a rebuild, which reruns
                    // listViewDownload_DrawSubItem against the task's current fields.
                    this.listViewDownload.RedrawItems(i, i, false);
                    break;
                }
            }
        }
        ////////////////////////////////////////////////////////////////////////////
        /// アップロードリストの状態を再描画
        private delegate void refreshUploadItemDelegate(UploadTaskInfo task);
        public void refreshUploadItemInvoke(UploadTaskInfo task) {
            // Like refreshDownloadItemInvoke, this always marshals through Invoke.
            this.Invoke(new refreshUploadItemDelegate(this.refreshUploadItem), new object[] { task });
        }
        private void refreshUploadItem(UploadTaskInfo task) {
            // Uses the same index-based lookup as refreshDownloadItem, on the upload list.
            for (int i = 0; i < this.listViewUpload.Items.Count; i++) {
                ListViewItem item = this.listViewUpload.Items[i];
                UploadTaskInfo ti = (UploadTaskInfo)item.Tag;
                if (ti.index == task.index) {
                    this.listViewUpload.RedrawItems(i, i, false);
                    break;
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        /// DLリストのイベント処理
        private ListViewItem downloadCtxViewItem = null;
        /// <summary>
        /// downloadCtxViewItem remembers the row under the mouse for the context menu handlers; a
        /// left double-click also sets it here.
        /// </summary>
        private void listViewDownload_MouseDoubleClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                this.downloadCtxViewItem = this.listViewDownload.GetItemAt(e.X, e.Y);
                if (this.downloadCtxViewItem != null) {
                    DownloadTaskInfo task = (DownloadTaskInfo)this.downloadCtxViewItem.Tag;
                    //完了してたら、ファイルを開く
                    if (task.state == DownloadTaskState.COMPLETE && task.localTrueFilePath != null) {
                        try {
                            Process.Start(task.localTrueFilePath);
                        } catch (Exception ex) {
                            // This writes straight to the console, bypassing addConsoleMessage.
                            // The line is therefore not kept in messageList and is not replayed in
                            // a later window.
                            writeConsoleMessage("ファイルオープンに失敗:" + ex.Message);
                        }
                    }
                }
            }
        }

        private void listViewDownload_MouseClick(object sender, MouseEventArgs e) {
            // Each click first clears the remembered row and disables the state-dependent items,
            // so a left click leaves them off until the next right-click on a row.
            this.downloadCtxViewItem = null;
            this.menuItemDLCancel.Enabled = false;
            this.menuItemDLRetry.Enabled = false;
            this.menuItemDLAutoRetry.Enabled = false;
            this.menuItemDLRemoteQueue.Enabled = false;
            if (e.Button == MouseButtons.Right) {
                this.downloadCtxViewItem = this.listViewDownload.GetItemAt(e.X, e.Y);
                if (this.downloadCtxViewItem != null) {
                    // Items are enabled after Show. Clear, delete file, open folder, user info and
                    // file list stay enabled whatever the task state.
                    this.ctxMenuDownloadList.Show(Control.MousePosition);
                    DownloadTaskInfo task = (DownloadTaskInfo)this.downloadCtxViewItem.Tag;
                    // COMPLETE enables none of the state-dependent items. DEAD and CANCELED enable
                    // retry and auto-retry, plus remote queue when queueLimitFlg is set. WAIT,
                    // REQUESTING and DOWNLOADING enable cancel.
                    switch (task.state) {
                        case DownloadTaskState.COMPLETE:
                            break;
                        case DownloadTaskState.DEAD:
                        case DownloadTaskState.CANCELED:
                            this.menuItemDLRetry.Enabled = true;
                            this.menuItemDLAutoRetry.Enabled = true;
                            if (task.queueLimitFlg) {
                                this.menuItemDLRemoteQueue.Enabled = true;
                            }
                            break;
                        case DownloadTaskState.WAIT:
                        case DownloadTaskState.REQUESTING:
                        case DownloadTaskState.DOWNLOADING:
                            this.menuItemDLCancel.Enabled = true;
                            break;
                    }
                }
            }
        }

        private void menuItemDLCancel_Click(object sender, EventArgs e) {
            this.downloadCancel();
        }

        /// <summary>
        /// Acts on SelectedItems, not downloadCtxViewItem. The download list has MultiSelect off,
        /// so this covers at most one task. COMPLETE, DEAD and CANCELED tasks are left alone.
        /// </summary>
        private void downloadCancel() {
            foreach (ListViewItem item in this.listViewDownload.SelectedItems) {
                DownloadTaskInfo task = (DownloadTaskInfo)item.Tag;
                switch (task.state) {
                    case DownloadTaskState.REQUESTING:
                        task.cancel();//スレッド終わるまで時間かかるのでここではじく
                        // After a REQUESTING task is cancelled, DownloadManager is asked to start
                        // another waiting task right away.
                        DownloadManager.startDownloadIfAble(true);
                        // The row is repainted directly because this method already runs on the UI
                        // thread.
                        this.refreshDownloadItem(task);
                        break;
                    case DownloadTaskState.WAIT:
                    case DownloadTaskState.DOWNLOADING:
                        task.cancel();//即時に終わるのでidentifyとかしない
                        this.refreshDownloadItem(task);
                        break;
                }
            }
        }

        private void menuItemDLClear_Click(object sender, EventArgs e) {
            // Collects the selected rows' tasks into an array and hands them to
            // DownloadManager.removeDownloadTasks with true, as the clear buttons also do.
            List<DownloadTaskInfo> list = new List<DownloadTaskInfo>();
            foreach (ListViewItem item in this.listViewDownload.SelectedItems) {
                list.Add((DownloadTaskInfo)item.Tag);
            }
            DownloadManager.removeDownloadTasks(list.ToArray(), true);
        }

        private void menuItemDLDeleteFile_Click(object sender, EventArgs e) {
            foreach (ListViewItem item in this.listViewDownload.SelectedItems) {
                DownloadTaskInfo task = (DownloadTaskInfo)item.Tag;

                //とりあえずゴミファイル優先で、存在するほうのパスを取る
                String targetPath = null;
                String targetFilename = null;
                // The work file is tried before the final file, so the partial data is what gets
                // deleted when both exist. If neither exists, both values stay null, the dialog
                // shows no name, and on Yes the task is cancelled, File.Delete throws and the
                // catch logs a delete error.
                if (File.Exists(task.localWorkFilePath)) {
                    targetPath = task.localWorkFilePath;
                    targetFilename = task.localWorkFileName;
                } else if (File.Exists(task.localTrueFilePath)) {
                    targetPath = task.localTrueFilePath;
                    targetFilename = task.localTrueFileName;
                }
                // Button2, No, is the default, so pressing Enter does not delete.
                DialogResult dr = MessageBox.Show("ファイル削除しますか？\n" + targetFilename, "削除確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (dr == DialogResult.Yes) {
                    // The task is cancelled first, so its transfer stops before the file is
                    // removed.
                    task.cancel();//止める
                    try {
                        File.Delete(targetPath);
                        FormTransfer.addConsoleMessage("削除しました：" + targetFilename);
                    } catch (Exception ee) {
                        FormTransfer.addConsoleMessage("削除エラー：" + targetFilename + "\n" + ee.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Retry removes the old task and queues a new one from the same server and search result.
        /// The three retry items differ only in their last two flags: false,false here, false,true
        /// for auto-retry, and true,false for remote queue.
        /// </summary>
        private void menuItemDLRetry_Click(object sender, EventArgs e) {
            if (this.downloadCtxViewItem != null) {
                DownloadTaskInfo task = (DownloadTaskInfo)this.downloadCtxViewItem.Tag;
                DownloadManager.removeDownloadTasks(task, false);
                DownloadManager.addDownloadTask(task.serverInfo, task.searchResult, false, false);
            }
        }
        private void menuItemDLAutoRetry_Click(object sender, EventArgs e) {
            if (this.downloadCtxViewItem != null) {
                DownloadTaskInfo task = (DownloadTaskInfo)this.downloadCtxViewItem.Tag;
                DownloadManager.removeDownloadTasks(task, false);
                DownloadManager.addDownloadTask(task.serverInfo, task.searchResult, false, true);
            }
        }

        private void menuItemDLRemoteQueue_Click(object sender, EventArgs e) {
            if (this.downloadCtxViewItem != null) {
                DownloadTaskInfo task = (DownloadTaskInfo)this.downloadCtxViewItem.Tag;
                DownloadManager.removeDownloadTasks(task, false);
                DownloadManager.addDownloadTask(task.serverInfo, task.searchResult, true, false);
            }
        }
        
        private void tsMenuItemDownListUserInfo_Click(object sender, EventArgs e) {
            if (this.downloadCtxViewItem != null) {
                DownloadTaskInfo task = (DownloadTaskInfo)this.downloadCtxViewItem.Tag;
                // Sends a whois for the peer's nick on the task's server.
                ServerManager.whoisC2Server(task.serverInfo, task.searchResult.nick);
            }
        }
        private void tsMenuItemDownloadListFileList_Click(object sender, EventArgs e) {
            if (this.downloadCtxViewItem != null) {
                DownloadTaskInfo task = (DownloadTaskInfo)this.downloadCtxViewItem.Tag;
                // Opens a browse window on the same peer's shared file list.
                FormPersonalBrowse.startNew(task.serverInfo, task.searchResult.nick);
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        /// ULリストのイベント処理
        private ListViewItem uploadCtxViewItem = null;
        /// <summary>
        /// Follows the same pattern as the download list: the right-clicked row is remembered in
        /// uploadCtxViewItem for the menu handlers, and items are enabled by state.
        /// </summary>
        private void listViewUpload_MouseClick(object sender, MouseEventArgs e) {
            this.uploadCtxViewItem = null;
            this.menuItemULCancel.Enabled = false;
            // Here clear also depends on state and is enabled for DEAD, CANCELED and COMPLETE,
            // while cancel is enabled for WAIT and UPLOADING. User info and file list stay
            // enabled.
            this.menuItemULClear.Enabled = false;
            if (e.Button == MouseButtons.Right) {
                this.uploadCtxViewItem = this.listViewUpload.GetItemAt(e.X, e.Y);
                if (this.uploadCtxViewItem != null) {
                    this.ctxMenuUploadList.Show(Control.MousePosition);
                    UploadTaskInfo task = (UploadTaskInfo)this.uploadCtxViewItem.Tag;
                    switch (task.state) {
                        case UploadTaskState.WAIT:
                        case UploadTaskState.UPLOADING:
                            this.menuItemULCancel.Enabled = true;
                            break;
                        case UploadTaskState.DEAD:
                        case UploadTaskState.CANCELED:
                        case UploadTaskState.COMPLETE:
                            this.menuItemULClear.Enabled = true;
                            break;
                    }
                }
            }
        }

        private void menuItemULCancel_Click(object sender, EventArgs e) {
            this.uploadCancel();
        }

        /// <summary>
        /// The upload list leaves MultiSelect at its default of true, so several selected tasks can
        /// be cancelled at once; finished tasks are skipped.
        /// </summary>
        private void uploadCancel() {
            foreach (ListViewItem item in this.listViewUpload.SelectedItems) {
                UploadTaskInfo task = (UploadTaskInfo)item.Tag;
                switch (task.state) {
                    case UploadTaskState.WAIT:
                    case UploadTaskState.UPLOADING:
                        task.cancel();//即時に終わるのでidentifyとかしない
                        this.refreshUploadItem(task);
                        break;
                }
            }
        }

        private void menuItemULClear_Click(object sender, EventArgs e) {
            // Hands the selected upload tasks to UploadManager.removeUploadTasks with true,
            // whatever their state.
            List<UploadTaskInfo> list = new List<UploadTaskInfo>();
            foreach (ListViewItem item in this.listViewUpload.SelectedItems) {
                list.Add((UploadTaskInfo)item.Tag);
            }
            UploadManager.removeUploadTasks(list.ToArray(), true);
        }

        private void tsMenuItemUploadListUserInfo_Click(object sender, EventArgs e) {
            if (this.uploadCtxViewItem != null) {
                UploadTaskInfo task = (UploadTaskInfo)this.uploadCtxViewItem.Tag;
                ServerManager.whoisC2Server(task.serverInfo, task.user);
            }
        }
        private void tsMenuItemUploadListFileList_Click(object sender, EventArgs e) {
            if (this.uploadCtxViewItem != null) {
                UploadTaskInfo task = (UploadTaskInfo)this.uploadCtxViewItem.Tag;
                FormPersonalBrowse.startNew(task.serverInfo, task.user);
            }
        }

        private void menuItemDLOpenDir_Click(object sender, EventArgs e) {
            openFolder();
        }
        
        private void buttonTab1OpenDir_Click(object sender, EventArgs e) {
            openFolder();
        }

        /// <summary>
        /// Opens the downloadFolder setting as configured, not the separator-terminated path from
        /// getDownloadDirWithSeparator. Errors go straight to the console and never enter
        /// messageList.
        /// </summary>
        private void openFolder() {
            try {
                Process.Start(AppCommon.setting.downloadFolder);
            } catch (Exception ex) {
                writeConsoleMessage("フォルダオープンに失敗:" + ex.Message);
            }
        }

        private void buttonTab1Cancel_Click(object sender, EventArgs e) {
            this.downloadCancel();
        }

        /// <summary>
        /// Scans every row, not the selection, and removes tasks in COMPLETE. The rows reflect the
        /// last rebuild, so tasks added since then are not seen.
        /// </summary>
        private void buttonTab1DelComp_Click(object sender, EventArgs e) {
            List<DownloadTaskInfo> list = new List<DownloadTaskInfo>();
            foreach (ListViewItem item in this.listViewDownload.Items) {
                DownloadTaskInfo task = (DownloadTaskInfo)item.Tag;
                if (task.state == DownloadTaskState.COMPLETE) {
                    list.Add(task);
                }
            }
            DownloadManager.removeDownloadTasks(list.ToArray(), true);
        }

        /// <summary>
        /// Incomplete here means DEAD or CANCELED; tasks that are still waiting or transferring are
        /// kept.
        /// </summary>
        private void buttonTab1DelIncomp_Click(object sender, EventArgs e) {
            List<DownloadTaskInfo> list = new List<DownloadTaskInfo>();
            foreach (ListViewItem item in this.listViewDownload.Items) {
                DownloadTaskInfo task = (DownloadTaskInfo)item.Tag;
                if (task.state == DownloadTaskState.DEAD || task.state == DownloadTaskState.CANCELED) {
                    list.Add(task);
                }
            }
            DownloadManager.removeDownloadTasks(list.ToArray(), true);
        }

        private void buttonTab2Cancel_Click(object sender, EventArgs e) {
            this.uploadCancel();
        }

        /// <summary>
        /// Upload counterpart of the download clear button: it scans every listed row and removes
        /// tasks in COMPLETE.
        /// </summary>
        private void buttonTab2DelComp_Click(object sender, EventArgs e) {
            List<UploadTaskInfo> list = new List<UploadTaskInfo>();
            foreach (ListViewItem item in this.listViewUpload.Items) {
                UploadTaskInfo task = (UploadTaskInfo)item.Tag;
                if (task.state == UploadTaskState.COMPLETE) {
                    list.Add(task);
                }
            }
            UploadManager.removeUploadTasks(list.ToArray(), true);
        }

        /// <summary>
        /// Upload counterpart: DEAD and CANCELED tasks are removed, while WAIT and UPLOADING ones
        /// are kept.
        /// </summary>
        private void buttonTab2DelIncomp_Click(object sender, EventArgs e) {
            List<UploadTaskInfo> list = new List<UploadTaskInfo>();
            foreach (ListViewItem item in this.listViewUpload.Items) {
                UploadTaskInfo task = (UploadTaskInfo)item.Tag;
                if (task.state == UploadTaskState.DEAD || task.state == UploadTaskState.CANCELED) {
                    list.Add(task);
                }
            }
            UploadManager.removeUploadTasks(list.ToArray(), true);
        }

        private void FormTransfer_Move(object sender, EventArgs e) {
            // Only a Normal window's location is saved, because a minimized or maximized window
            // reports a position that would restore badly. The settings are written on every Move
            // event.
            if (this.WindowState == FormWindowState.Normal && AppCommon.setting.saveWindowPos) {
                AppCommon.setting.transWindowPosX = this.Location.X;
                AppCommon.setting.transWindowPosY = this.Location.Y;
                AppCommon.save();
            }
        }

        private void FormTransfer_ResizeEnd(object sender, EventArgs e) {
            // ResizeEnd fires once after a drag resize ends, so the size is saved once per resize
            // rather than continuously.
            if (this.WindowState == FormWindowState.Normal && AppCommon.setting.saveWindowPos) {
                AppCommon.setting.transWindowWidth = this.Width;
                AppCommon.setting.transWindowHeight = this.Height;
                AppCommon.save();
            }
        }

        private void listViewUpload_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e) {
            if (AppCommon.setting.saveWindowPos) {
                // Every column's width is written back, not only the column in e.ColumnIndex, and
                // then the settings are saved. The constructor reads these same fields back by
                // header text.
                foreach (ColumnHeader col in this.listViewUpload.Columns) {
                    switch (col.Text) {
                        case COLNAME_UL_FILE:
                            AppCommon.setting.ulListColWidthulFile = col.Width;
                            break;
                        case COLNAME_UL_USER:
                            AppCommon.setting.ulListColWidthulUser = col.Width;
                            break;
                        case COLNAME_UL_SPEED:
                            AppCommon.setting.ulListColWidthulSpeed = col.Width;
                            break;
                        case COLNAME_UL_BYTES:
                            AppCommon.setting.ulListColWidthulBytes = col.Width;
                            break;
                        case COLNAME_UL_KS:
                            AppCommon.setting.ulListColWidthulks = col.Width;
                            break;
                        case COLNAME_UL_STATUS:
                            AppCommon.setting.ulListColWidthulStatus = col.Width;
                            break;
                        default:
                            Console.WriteLine("不明なカラム：" + col.Text + "/" + col.Width);
                            break;
                    }
                }
                AppCommon.save();
            }
        }

        private void listViewDownload_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e) {
            // Download counterpart, using the same header-text matching as the constructor's
            // restore loop.
            if (AppCommon.setting.saveWindowPos) {
                foreach (ColumnHeader col in this.listViewDownload.Columns) {
                    switch (col.Text) {
                        case COLNAME_DL_FILE:
                            AppCommon.setting.dlListColWidthdlFile = col.Width;
                            break;
                        case COLNAME_DL_USER:
                            AppCommon.setting.dlListColWidthdlUser = col.Width;
                            break;
                        case COLNAME_DL_SPEED:
                            AppCommon.setting.dlListColWidthdlSpeed = col.Width;
                            break;
                        case COLNAME_DL_BYTES:
                            AppCommon.setting.dlListColWidthdlBytes = col.Width;
                            break;
                        case COLNAME_DL_KS:
                            AppCommon.setting.dlListColWidthdlks = col.Width;
                            break;
                        case COLNAME_DL_STATUS:
                            AppCommon.setting.dlListColWidthdlStatus = col.Width;
                            break;
                        default:
                            Console.WriteLine("不明なカラム：" + col.Text + "/" + col.Width);
                            break;
                    }
                }
                AppCommon.save();
            }
        }

    }
}
