using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using OpenNapStub;
using Xunit;

namespace MineLia.Tests
{
    /// <summary>
    /// 共有・検索・一覧・ダウンロード・アップロード。プログラムは代用サーバに自分(me)と相手(peer)の
    /// 2つのサーバ設定でログインし、相手として自分自身のアップロードサーバから受け取る。
    /// </summary>
    public class ShareTests
    {
        static NapServer server;
        static ServerInfo me, peer;
        static string shareDir, dlDir;
        static int dataPort;
        static readonly Random rnd = new Random(7);

        public ShareTests()
        {
            Ui.start();
            if (server != null) return;
            server = new NapServer(0, new[] { "lobby" });
            server.Start();
            string root = Path.Combine(Path.GetTempPath(), "minelia-share-" + Guid.NewGuid().ToString("N"));
            shareDir = Path.Combine(root, "share");
            dlDir = Path.Combine(root, "dl");
            Directory.CreateDirectory(shareDir);
            makeFile("alpha song.bin", 300000);
            makeFile("beta.bin", 2000000);
            makeFile("gamma.bin", 400000);
            dataPort = Ui.freePort();

            // 設定画面で共有を有効にする（フォルダ走査とアップロード待受が始まる）
            Ui.click(Ui.main, "configToolStripMenuItem_Click");
            var dlg = Ui.waitForm<FormConfig>();
            Ui.run(() =>
            {
                Ui.field<CheckBox>(dlg, "checkBoxEnableShare").Checked = true;
                Ui.field<TextBox>(dlg, "textBoxSharedPort").Text = dataPort.ToString();
                Ui.field<ListBox>(dlg, "listBoxShareDirList").Items.Add(shareDir);
                Ui.field<TextBox>(dlg, "textBoxDownLoadFolder").Text = dlDir;
            });
            Ui.clickButton(dlg, "button1");
            Ui.waitUntil(() => Ui.findForm<FormConfig>() == null);
            Ui.waitUntil(() => (bool)upload("isRefleshOk"));

            me = Ui.addServer("shareMe", server.Port, "shareMe");
            peer = Ui.addServer("sharePeer", server.Port, "sharePeer");
            Ui.connect(me);
            Ui.connect(peer);
            // ユーザ情報のチャンネル欄が空だと項目がずれるので、ロビーに入っておく
            Ui.join(me, "lobby");
            Ui.join(peer, "lobby");
            Ui.waitUntil(() => sharedCount(me, peer.user) == 3);
        }

        static void makeFile(string name, int size)
        {
            byte[] b = new byte[size];
            rnd.NextBytes(b);
            File.WriteAllBytes(Path.Combine(shareDir, name), b);
        }

        static object upload(string method, params object[] args)
        {
            return typeof(MainForm).Assembly.GetType("MineLia.UploadManager")
                .GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>ユーザ情報画面で見える相手の共有数</summary>
        static int sharedCount(ServerInfo from, string nick)
        {
            ServerManager.whoisC2Server(from, nick);
            FormUserInfo f = Ui.waitForm<FormUserInfo>();
            string n = Ui.run(() => Ui.field<ListView>(f, "listViewInfo").Items[5].SubItems[1].Text);
            Ui.run(() => f.Close());
            Ui.waitUntil(() => Ui.findForm<FormUserInfo>() == null);
            return int.Parse(n);
        }

        static FormTransfer transfer()
        {
            return (FormTransfer)typeof(FormTransfer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        static DownloadTaskInfo waitDownload(string fileName, DownloadTaskState state, int timeoutMs = 30000)
        {
            DownloadTaskInfo t = null;
            Ui.waitUntil(() => (t = DownloadManager.getTaskAry().LastOrDefault(x => x.searchResult.filename == fileName && x.state == state)) != null, timeoutMs);
            return t;
        }

        static void assertSameFile(string name, string downloaded)
        {
            Assert.Equal(File.ReadAllBytes(Path.Combine(shareDir, name)), File.ReadAllBytes(downloaded));
        }

        static void doubleClickRow(Form f, string listName, string handler, Func<ListViewItem, bool> which)
        {
            ListView lv = Ui.field<ListView>(f, listName);
            Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().Any(which)));
            var p = Ui.run(() => lv.Items.Cast<ListViewItem>().First(which).Bounds.Location);
            // ダウンロード開始はリジューム確認を出すことがあるので戻りを待たない
            Ui.post(() => Ui.call(f, handler, lv, new MouseEventArgs(MouseButtons.Left, 2, p.X + 2, p.Y + 2, 0)));
        }

        /// <summary>共有フォルダとダウンロードフォルダのファイル数</summary>
        static int filesOnDisk()
        {
            return Directory.GetFiles(shareDir).Length
                + (Directory.Exists(dlDir) ? Directory.GetFiles(dlDir).Count(f => !f.EndsWith(".download")) : 0);
        }

        [Fact]
        public void ShareListIsSentAtLoginAndUpdateSendsTheChanges()
        {
            Assert.Equal(filesOnDisk(), sharedCount(peer, me.user));
            byte[] gamma = File.ReadAllBytes(Path.Combine(shareDir, "gamma.bin"));
            File.Delete(Path.Combine(shareDir, "gamma.bin"));
            makeFile("delta.bin", 1000);
            makeFile("epsilon.bin", 1000);
            Ui.waitUntil(() => (bool)upload("isRefleshOk"));
            Ui.run(() => Ui.call(Ui.main, "tsMenuItemUpdateShareList_Click", null, EventArgs.Empty));
            Ui.waitUntil(() => sharedCount(peer, me.user) == filesOnDisk());
            File.Delete(Path.Combine(shareDir, "delta.bin"));
            File.Delete(Path.Combine(shareDir, "epsilon.bin"));
            File.WriteAllBytes(Path.Combine(shareDir, "gamma.bin"), gamma);
            Ui.waitUntil(() => (bool)upload("isRefleshOk"));
            Ui.run(() => Ui.call(Ui.main, "tsMenuItemUpdateShareList_Click", null, EventArgs.Empty));
            Ui.waitUntil(() => sharedCount(peer, me.user) == filesOnDisk());
        }

        [Fact]
        public void SearchShowsResultsFiltersExcludesAndDownloadsOnDoubleClick()
        {
            // 自分も同じファイルを共有しているので、共有済みファイルは除外しない絞込みにする
            AppCommon.setting.lastFilterWithoutSharedFile = false;
            AppCommon.setting.lastFilterEnableDisregardList = true;
            FormSearch search = Ui.run(() => FormSearch.openNew(Ui.main));
            try
            {
                Ui.setText(search, "textBoxSearchWord", "ALPHA");
                Ui.clickButton(search, "buttonSearchExec");
                ListView lv = Ui.field<ListView>(search, "listViewSearchResult");
                Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().Any(i => i.Text == "alpha song.bin" && i.SubItems[2].Text == peer.user)));
                Ui.waitUntil(() => Ui.findForm<FormSearchBlock>() == null);

                doubleClickRow(search, "listViewSearchResult", "listViewSearchResult_MouseDoubleClick", i => i.SubItems[2].Text == peer.user);
                DownloadTaskInfo done = waitDownload("alpha song.bin", DownloadTaskState.COMPLETE);
                assertSameFile("alpha song.bin", done.localTrueFilePath);
                Assert.Contains(upload("getTaskAry") as UploadTaskInfo[], u => u.user == me.user && u.state == UploadTaskState.COMPLETE);

                // 除外リストに入れた名前は一覧から消える
                Ui.run(() => { foreach (ListViewItem i in lv.Items) i.Selected = i.Text == "alpha song.bin"; });
                Ui.click(search, "toolStripMenuItemExclude_Click");
                Ui.closeMessageBox();
                Ui.waitUntil(() => Ui.run(() => Ui.field<Button>(search, "buttonSearchExec").Enabled
                    && lv.Items.Cast<ListViewItem>().All(i => i.Text != "alpha song.bin")));
                Assert.Contains("alpha song.bin", File.ReadAllText(AppCommon.EXCLUDE_FILE));

                // 検索中窓のキャンセル、あるいは手で閉じると全窓のロックが外れる
                // （結果の到着より先に操作するため、検索開始と同じ UI 処理の中で行う）
                foreach (bool byHand in new[] { false, true })
                {
                    Ui.run(() =>
                    {
                        Ui.field<Button>(search, "buttonSearchExec").PerformClick();
                        FormSearchBlock block = Application.OpenForms.OfType<FormSearchBlock>().Single();
                        if (byHand) block.Close(); else Ui.field<Button>(block, "buttonCancel").PerformClick();
                    });
                    Ui.waitUntil(() => Ui.findForm<FormSearchBlock>() == null && Ui.run(() => Ui.field<Button>(search, "buttonSearchExec").Enabled));
                    Assert.Contains("中断しました", Ui.run(() => Ui.field<RichTextBox>(search, "textBoxConsole").Text));
                }
            }
            finally
            {
                AppCommon.excludeFileList.fileNames.Clear();
                File.Delete(AppCommon.EXCLUDE_FILE);
                Ui.run(() => search.Close());
            }
        }

        [Fact]
        public void BrowsedFileIsDownloadedAndAPartialOneIsResumed()
        {
            // 途中まで落としたファイルがある
            Directory.CreateDirectory(dlDir);
            byte[] whole = File.ReadAllBytes(Path.Combine(shareDir, "beta.bin"));
            File.WriteAllBytes(Path.Combine(dlDir, "beta.bin.download"), whole.Take(700000).ToArray());
            DownloadManager.addResumeInfo("beta.bin", whole.Length, "beta.bin.download");

            Ui.run(() => FormPersonalBrowse.startNew(me, peer.user));
            FormPersonalBrowse browse = Ui.waitForm<FormPersonalBrowse>();
            Ui.waitUntil(() => Ui.run(() => Ui.field<Label>(browse, "labelStatus").Text).StartsWith("取得完了"));
            doubleClickRow(browse, "listViewResult", "listViewResult_MouseDoubleClick", i => i.Text == "beta.bin");
            Ui.answerMessageBox("Yes");
            DownloadTaskInfo done = waitDownload("beta.bin", DownloadTaskState.COMPLETE);
            Assert.True(done.isResume);
            assertSameFile("beta.bin", done.localTrueFilePath);
            Ui.run(() => browse.Close());
        }
    
        static FormPersonalBrowse browse(ServerInfo from, string nick)
        {
            Ui.run(() => FormPersonalBrowse.startNew(from, nick));
            FormPersonalBrowse f = Ui.waitForm<FormPersonalBrowse>();
            Ui.waitUntil(() => Ui.run(() => Ui.field<Label>(f, "labelStatus").Text).StartsWith("取得完了"));
            return f;
        }

        static string[] consoleMessages()
        {
            var list = (System.Collections.Generic.List<string>)typeof(FormTransfer).GetField("messageList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (list) return list.ToArray();
        }

        [Fact]
        public void OverTheUploadLimitTheDownloaderIsQueuedRemotelyAndStillGetsBothFiles()
        {
            int before = DownloadManager.getTaskAry().Count(t => t.state == DownloadTaskState.COMPLETE);
            AppCommon.setting.maxUploadNum = 1;
            try
            {
                FormPersonalBrowse f = browse(me, peer.user);
                Ui.run(() =>
                {
                    foreach (ListViewItem i in Ui.field<ListView>(f, "listViewResult").Items) i.Selected = i.Text == "gamma.bin" || i.Text == "alpha song.bin";
                    Ui.call(f, "toolStripMenuItemDownload_Click", null, EventArgs.Empty);
                });
                Ui.waitUntil(() => consoleMessages().Any(m => m.StartsWith("エラー：キュー限界")));
                Ui.waitUntil(() => DownloadManager.getTaskAry().Any(t => t.remoteQueueflg));
                Ui.waitUntil(() => DownloadManager.getTaskAry().Count(t => t.state == DownloadTaskState.COMPLETE) == before + 2, 60000);
                DownloadTaskInfo queued = DownloadManager.getTaskAry().Last(t => t.remoteQueueflg);
                assertSameFile(queued.searchResult.filename, queued.localTrueFilePath);
                Ui.run(() => f.Close());
            }
            finally
            {
                AppCommon.setting.maxUploadNum = AppCommon.DEFAULT_MAX_UL;
            }
        }

        [Fact]
        public void AUserWhoseDataPortIsZeroIsDownloadedFromThroughTheAlternateRequest()
        {
            ServerInfo zero = Ui.addServer("shareZero", server.Port, "shareZero");
            AppCommon.setting.shareWaitPort = 0;
            try
            {
                Ui.connect(zero);
            }
            finally
            {
                AppCommon.setting.shareWaitPort = dataPort;
            }
            Ui.join(zero, "lobby");
            Ui.waitUntil(() => sharedCount(me, zero.user) == filesOnDisk());
            FormPersonalBrowse f = browse(me, zero.user);
            doubleClickRow(f, "listViewResult", "listViewResult_MouseDoubleClick", i => i.Text == "gamma.bin");
            DownloadTaskInfo done = null;
            Ui.waitUntil(() => (done = DownloadManager.getTaskAry().LastOrDefault(t => t.searchResult.nick == zero.user && t.state == DownloadTaskState.COMPLETE)) != null, 30000);
            Assert.True(done.portZeroDownloadFlg);
            assertSameFile("gamma.bin", done.localTrueFilePath);
            Ui.run(() => f.Close());
        }

        [Fact]
        public void TransferWindowRowsGiveUserInfoFileListRetryDeleteAndClear()
        {
            FormPersonalBrowse f = browse(me, peer.user);
            doubleClickRow(f, "listViewResult", "listViewResult_MouseDoubleClick", i => i.Text == "gamma.bin");
            Ui.run(() => f.Close());
            DownloadTaskInfo done = waitDownload("gamma.bin", DownloadTaskState.COMPLETE);
            FormTransfer tw = transfer();
            Assert.Contains(Ui.run(() => Ui.field<ListView>(tw, "listViewUpload").Items.Cast<ListViewItem>().Select(i => (UploadTaskInfo)i.Tag).ToList()),
                u => u.user == me.user && u.state == UploadTaskState.COMPLETE);

            ListView lv = Ui.field<ListView>(tw, "listViewDownload");
            Action rightClick = () =>
            {
                Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().Any(i => i.Tag == done)));
                Ui.run(() =>
                {
                    ListViewItem row = lv.Items.Cast<ListViewItem>().First(i => i.Tag == done);
                    foreach (ListViewItem i in lv.Items) i.Selected = i == row;
                    var p = row.Bounds.Location;
                    Ui.call(tw, "listViewDownload_MouseClick", lv, new MouseEventArgs(MouseButtons.Right, 1, p.X + 2, p.Y + 2, 0));
                    Ui.field<ContextMenuStrip>(tw, "ctxMenuDownLoadList").Close();
                });
            };

            rightClick();
            Ui.run(() => Ui.call(tw, "tsMenuItemDownListUserInfo_Click", null, EventArgs.Empty));
            FormUserInfo info = Ui.waitForm<FormUserInfo>();
            Assert.Equal(peer.user, Ui.run(() => Ui.field<ListView>(info, "listViewInfo").Items[0].SubItems[1].Text));
            Ui.run(() => info.Close());
            Ui.run(() => Ui.call(tw, "tsMenuItemDownloadListFileList_Click", null, EventArgs.Empty));
            FormPersonalBrowse list = Ui.waitForm<FormPersonalBrowse>();
            Ui.waitUntil(() => Ui.run(() => Ui.field<ListView>(list, "listViewResult").Items.Cast<ListViewItem>().Any(i => i.Text == "gamma.bin")));
            Ui.run(() => list.Close());

            // 再試行は同じファイルを別名で取り直す
            Ui.run(() => Ui.call(tw, "menuItemDLRetry_Click", null, EventArgs.Empty));
            DownloadTaskInfo again = null;
            Ui.waitUntil(() => (again = DownloadManager.getTaskAry().LastOrDefault(t => t.searchResult.filename == "gamma.bin" && t != done && t.state == DownloadTaskState.COMPLETE)) != null, 30000);
            assertSameFile("gamma.bin", again.localTrueFilePath);
            Assert.DoesNotContain(DownloadManager.getTaskAry(), t => t == done);

            done = again;
            rightClick();
            Ui.click(tw, "menuItemDLDeleteFile_Click");
            Ui.answerMessageBox("Yes");
            Ui.waitUntil(() => !File.Exists(done.localTrueFilePath));
            Ui.run(() => Ui.call(tw, "menuItemDLClear_Click", null, EventArgs.Empty));
            Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().All(i => i.Tag != done)));
        }

        [Fact]
        public void BytesColumnSortsSizesAsNumbersAboveTwoGigabytes()
        {
            FormSearch search = Ui.run(() => FormSearch.openNew(Ui.main));
            ListView lv = Ui.field<ListView>(search, "listViewSearchResult");
            Ui.run(() =>
            {
                foreach (string size in new[] { "3000000000", "900000000", "12345", "2147483648" })
                {
                    var r = new SearchResult(me, "C:\\f" + size, size, "x", "0");
                    lv.Items.Add(new ListViewItem(new[] { r.filename, r.sizeStr, r.nick, r.linktype, me.name }) { Tag = r });
                }
                Ui.call(search, "listViewSearchResult_ColumnClick", lv, new ColumnClickEventArgs(1));
            });
            Assert.Equal("12,345|900,000,000|2,147,483,648|3,000,000,000",
                Ui.run(() => string.Join("|", lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text))));
            Ui.run(() => search.Close());
        }
    }
}
