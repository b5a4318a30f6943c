/*
 * Runs end-to-end sharing scenarios against an in-process OpenNap stub server. The running program
 * logs in twice, as "me" and "peer", so it downloads from its own upload server. The constructor
 * performs the shared setup once and keeps it in static fields that every test reuses: a temporary
 * share folder with three seeded random files, sharing enabled through the config dialog, and both
 * logins in the lobby. Tests drive the UI through `Ui` helpers and reflection into private
 * handlers and fields, then wait on `DownloadManager` and `UploadManager` task lists. Tests that
 * change settings, files or the data port restore them, or record the new value, so later tests
 * still see three shared files and a listening port.
 */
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
        /// <summary>
        /// These are static because xUnit builds a new instance for each test, while the server,
        /// logins, folders and data port must survive across tests.
        /// </summary>
        static NapServer server;
        static ServerInfo me, peer;
        static string shareDir, dlDir;
        static int dataPort;
        /// <summary>
        /// The fixed seed gives the same file contents on every run, but each `makeFile` call draws
        /// new bytes from this one shared sequence.
        /// </summary>
        static readonly Random rnd = new Random(7);

        /// <summary>
        /// Creates the stub server on a free port, fills the share folder, turns sharing on, then
        /// logs both identities in and waits until "me" sees all three of "peer"'s files.
        /// </summary>
        public ShareTests()
        {
            Ui.start();
            // Only the first instance performs the setup; later ones reuse the static state.
            if (server != null) return;
            server = new NapServer(0, new[] { "lobby" });
            server.Start();
            string root = Path.Combine(Path.GetTempPath(), "minelia-share-" + Guid.NewGuid().ToString("N"));
            shareDir = Path.Combine(root, "share");
            dlDir = Path.Combine(root, "dl");
            Directory.CreateDirectory(shareDir);
            makeFile("alpha song.bin", 300000);
            // beta.bin is far larger than the others, so the 700,000-byte partial download and the
            // stalled upload both stop well before its end.
            makeFile("beta.bin", 8000000);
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
                Ui.field<TextBox>(dlg, "textBoxDownloadFolder").Text = dlDir;
            });
            Ui.clickButton(dlg, "buttonOK");
            Ui.waitUntil(() => Ui.findForm<FormConfig>() == null);
            // Logging in before the folder scan finishes could announce an incomplete share list.
            Ui.waitUntil(() => (bool)upload("isRefreshOk"));

            me = Ui.addServer("shareMe", server.Port, "shareMe");
            peer = Ui.addServer("sharePeer", server.Port, "sharePeer");
            Ui.connect(me);
            Ui.connect(peer);
            // ユーザ情報のチャンネル欄が空だと項目がずれるので、ロビーに入っておく
            Ui.join(me, "lobby");
            Ui.join(peer, "lobby");
            // Three is the number of files created above; the download folder does not exist yet.
            Ui.waitUntil(() => sharedCount(me, peer.user) == 3);
        }

        /// <summary>
        /// Writes `size` random bytes into the share folder under `name`, overwriting any existing
        /// file.
        /// </summary>
        static void makeFile(string name, int size)
        {
            byte[] b = new byte[size];
            rnd.NextBytes(b);
            File.WriteAllBytes(Path.Combine(shareDir, name), b);
        }

        /// <summary>
        /// Finds a public static method of `MineLia.UploadManager` by name and invokes it with
        /// `args`; callers cast the returned object themselves.
        /// </summary>
        static object upload(string method, params object[] args)
        {
            return typeof(MainForm).Assembly.GetType("MineLia.UploadManager")
                .GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>ユーザ情報画面で見える相手の共有数</summary>
        static int sharedCount(ServerInfo from, string nick)
        {
            // The whois request opens a user-info window; the share count is read from row 5,
            // column 1.
            ServerManager.whoisC2Server(from, nick);
            FormUserInfo f = Ui.waitForm<FormUserInfo>();
            string n = Ui.run(() => Ui.field<ListView>(f, "listViewInfo").Items[5].SubItems[1].Text);
            Ui.run(() => f.Close());
            // Waiting for the window to close keeps the next call's `waitForm` from picking up
            // this one.
            Ui.waitUntil(() => Ui.findForm<FormUserInfo>() == null);
            return int.Parse(n);
        }

        static FormTransfer transfer()
        {
            // Reads the private static `instance` field of `FormTransfer` by reflection.
            return (FormTransfer)typeof(FormTransfer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>before（操作前のタスク一覧）に無い、そのファイルのタスクがその状態になるのを待つ</summary>
        static DownloadTaskInfo waitDownload(DownloadTaskInfo[] before, string fileName, DownloadTaskState state, int timeoutMs = 30000)
        {
            DownloadTaskInfo t = null;
            // `before` holds the tasks that existed before the action, so an older finished task
            // for the same file is never matched; among new matches, the last one in the list
            // wins.
            Ui.waitUntil(() => (t = DownloadManager.getTaskAry().LastOrDefault(x => !before.Contains(x) && x.searchResult.filename == fileName && x.state == state)) != null, timeoutMs);
            return t;
        }

        static void assertSameFile(string name, string downloaded)
        {
            // Compares byte for byte against the file currently in the share folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(shareDir, name)), File.ReadAllBytes(downloaded));
        }

        static void doubleClickRow(Form f, string listName, string handler, Func<ListViewItem, bool> which)
        {
            ListView lv = Ui.field<ListView>(f, listName);
            // The row can appear after a refresh, so it is waited for before its bounds are read.
            Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().Any(which)));
            // The click point is 2 pixels inside the row's top-left corner, so hit testing in the
            // handler lands on that row.
            var p = Ui.run(() => lv.Items.Cast<ListViewItem>().First(which).Bounds.Location);
            // ダウンロード開始はリジューム確認を出すことがあるので戻りを待たない
            Ui.post(() => Ui.call(f, handler, lv, new MouseEventArgs(MouseButtons.Left, 2, p.X + 2, p.Y + 2, 0)));
        }

        /// <summary>共有フォルダとダウンロードフォルダのファイル数</summary>
        static int filesOnDisk()
        {
            // Partial `.download` files are left out of the count; completed downloads in the
            // download folder are counted together with the share folder.
            return Directory.GetFiles(shareDir).Length
                + (Directory.Exists(dlDir) ? Directory.GetFiles(dlDir).Count(f => !f.EndsWith(".download")) : 0);
        }

        [Fact]
        public void ShareListIsSentAtLoginAndUpdateSendsTheChanges()
        {
            // Before any change, the count "peer" sees must match the files on disk.
            Assert.Equal(filesOnDisk(), sharedCount(peer, me.user));
            // The original bytes are kept so gamma.bin can be restored exactly; `makeFile` would
            // draw different content.
            byte[] gamma = File.ReadAllBytes(Path.Combine(shareDir, "gamma.bin"));
            File.Delete(Path.Combine(shareDir, "gamma.bin"));
            makeFile("delta.bin", 1000);
            makeFile("epsilon.bin", 1000);
            // Sending the update before the rescan finishes could send the old list.
            Ui.waitUntil(() => (bool)upload("isRefreshOk"));
            Ui.run(() => Ui.call(Ui.main, "tsMenuItemUpdateShareList_Click", null, EventArgs.Empty));
            Ui.waitUntil(() => sharedCount(peer, me.user) == filesOnDisk());
            File.Delete(Path.Combine(shareDir, "delta.bin"));
            File.Delete(Path.Combine(shareDir, "epsilon.bin"));
            // Restores the starting three files so later tests can still find gamma.bin.
            File.WriteAllBytes(Path.Combine(shareDir, "gamma.bin"), gamma);
            Ui.waitUntil(() => (bool)upload("isRefreshOk"));
            Ui.run(() => Ui.call(Ui.main, "tsMenuItemUpdateShareList_Click", null, EventArgs.Empty));
            Ui.waitUntil(() => sharedCount(peer, me.user) == filesOnDisk());
        }

        [Fact]
        public void SearchShowsResultsFiltersExcludesAndDownloadsOnDoubleClick()
        {
            // 自分も同じファイルを共有しているので、共有済みファイルは除外しない絞込みにする
            AppCommon.setting.lastFilterWithoutSharedFile = false;
            AppCommon.setting.lastFilterEnableDisregardList = true;
            // Opens the search window on the UI thread and keeps a reference for the rest of the
            // test.
            FormSearch search = Ui.run(() => FormSearch.openNew(Ui.main));
            try
            {
                // The term is upper case while the file name is lower case, so a match shows that
                // search ignores case.
                Ui.setText(search, "textBoxSearchWord", "ALPHA");
                Ui.clickButton(search, "buttonSearchExec");
                ListView lv = Ui.field<ListView>(search, "listViewSearchResult");
                // Both identities share the same folder, so results come from both; the wait asks
                // specifically for "peer"'s row.
                Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().Any(i => i.Text == "alpha song.bin" && i.SubItems[2].Text == peer.user)));
                // The search-blocking dialog must be gone before the double-click.
                Ui.waitUntil(() => Ui.findForm<FormSearchBlock>() == null);

                DownloadTaskInfo[] before = DownloadManager.getTaskAry();
                doubleClickRow(search, "listViewSearchResult", "listViewSearchResult_MouseDoubleClick", i => i.SubItems[2].Text == peer.user);
                DownloadTaskInfo done = waitDownload(before, "alpha song.bin", DownloadTaskState.COMPLETE);
                assertSameFile("alpha song.bin", done.localTrueFilePath);
                // The download from "peer" should appear in the upload list as finished for
                // `me.user`.
                Assert.Contains(upload("getTaskAry") as UploadTaskInfo[], u => u.user == me.user && u.state == UploadTaskState.COMPLETE);

                // 除外リストに入れた名前は一覧から消える。カレントフォルダが違っても、リストは exe の横に保存される
                Ui.run(() => { foreach (ListViewItem i in lv.Items) i.Selected = i.Text == "alpha song.bin"; });
                string cwd = Directory.GetCurrentDirectory();
                // Moving the current directory to the temp folder shows the exclude list is
                // written next to the executable, not relative to the working directory.
                Directory.SetCurrentDirectory(Path.GetTempPath());
                try
                {
                    Ui.click(search, "toolStripMenuItemExclude_Click");
                    Ui.closeMessageBox();
                    Ui.waitUntil(() => Ui.run(() => Ui.field<Button>(search, "buttonSearchExec").Enabled
                        && lv.Items.Cast<ListViewItem>().All(i => i.Text != "alpha song.bin")));
                }
                finally
                {
                    Directory.SetCurrentDirectory(cwd);
                }
                // `Application.StartupPath` is where the exclude file is expected, whatever the
                // current directory was.
                Assert.Contains("alpha song.bin", File.ReadAllText(Path.Combine(Application.StartupPath, AppCommon.EXCLUDE_FILE)));

                // 検索中に別の窓で除外しても、検索中の窓は結果を受け取る（代用サーバは除外の絞込みが済むまで答えない）
                Ui.setText(search, "textBoxSearchWord", "GAMMA");
                FormSearch other = Ui.run(() => FormSearch.openNew(Ui.main));
                // Holding the stub server's `stateLock` keeps it from answering the search started
                // inside this block.
                lock (Ui.field(server, "stateLock"))
                {
                    Ui.run(() => Ui.field<Button>(search, "buttonSearchExec").PerformClick());
                    Ui.run(() => Ui.call(other, "toolStripMenuItemExclude_Click", null, EventArgs.Empty));
                    // Gives the other window time to finish its exclusion before the lock is
                    // released.
                    System.Threading.Thread.Sleep(1500);
                    // 絞込みは済んだので、結果の表示に重ならないよう閉じておく
                    Ui.run(() => other.Close());
                }
                Ui.waitUntil(() => Ui.findForm<FormSearchBlock>() == null && Ui.run(() => Ui.field<Button>(search, "buttonSearchExec").Enabled));
                // gamma.bin was never excluded, so it must still be among the results.
                Assert.Contains(Ui.run(() => lv.Items.Cast<ListViewItem>().Select(i => i.Text).ToList()), n => n == "gamma.bin");

                // 検索中窓のキャンセル、あるいは手で閉じると全窓のロックが外れる
                // （結果の到着より先に操作するため、検索開始と同じ UI 処理の中で行う）
                foreach (bool byHand in new[] { false, true })
                {
                    Ui.run(() =>
                    {
                        Ui.field<Button>(search, "buttonSearchExec").PerformClick();
                        // `Single` also asserts that exactly one blocking dialog is open.
                        FormSearchBlock block = Application.OpenForms.OfType<FormSearchBlock>().Single();
                        if (byHand) block.Close(); else Ui.field<Button>(block, "buttonCancel").PerformClick();
                    });
                    Ui.waitUntil(() => Ui.findForm<FormSearchBlock>() == null && Ui.run(() => Ui.field<Button>(search, "buttonSearchExec").Enabled));
                    // Each pass must log the interruption message in the search console.
                    Assert.Contains("中断しました", Ui.run(() => Ui.field<RichTextBox>(search, "textBoxConsole").Text));
                }
            }
            finally
            {
                // Clears the in-memory exclude list and deletes the file, so later searches are
                // not filtered.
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
            string source = Path.Combine(shareDir, "beta.bin"), moved = source + ".away";
            byte[] whole = File.ReadAllBytes(source);
            // Writes the first 700,000 of beta.bin's 8,000,000 bytes as the partial file, then
            // registers it under the full length so the download offers to resume.
            File.WriteAllBytes(Path.Combine(dlDir, "beta.bin.download"), whole.Take(700000).ToArray());
            DownloadManager.addResumeInfo("beta.bin", whole.Length, "beta.bin.download");

            FormPersonalBrowse list = browse(me, peer.user);
            DownloadTaskInfo[] before = DownloadManager.getTaskAry();
            Action resume = () =>
            {
                doubleClickRow(list, "listViewResult", "listViewResult_MouseDoubleClick", i => i.Text == "beta.bin");
                // Answers "Yes" to the resume confirmation.
                Ui.answerMessageBox("Yes");
            };
            // 共有元のファイルが消えていると、サイズだけ送られて切れる。途中ファイルには何も足されない
            File.Move(source, moved);
            try
            {
                resume();
                // The share-side file is missing, so the task ends as DEAD.
                waitDownload(before, "beta.bin", DownloadTaskState.DEAD);
            }
            finally
            {
                // Runs in `finally` so beta.bin is back in place even if the failed attempt times
                // out.
                File.Move(moved, source);
            }
            resume();
            // The same `before` snapshot is used; `LastOrDefault` picks the newest COMPLETE task,
            // which is the second attempt.
            DownloadTaskInfo done = waitDownload(before, "beta.bin", DownloadTaskState.COMPLETE);
            // The successful attempt must be a resume, so the 700,000 bytes on disk are reused and
            // only the rest is fetched.
            Assert.True(done.isResume);
            assertSameFile("beta.bin", done.localTrueFilePath);
            Ui.run(() => list.Close());
        }
    
        static FormPersonalBrowse browse(ServerInfo from, string nick)
        {
            // Opens the file-list window for `nick` as seen from login `from`.
            Ui.run(() => FormPersonalBrowse.startNew(from, nick));
            FormPersonalBrowse f = Ui.waitForm<FormPersonalBrowse>();
            // The list is ready once the status label starts with the completion text.
            Ui.waitUntil(() => Ui.run(() => Ui.field<Label>(f, "labelStatus").Text).StartsWith("取得完了"));
            return f;
        }


        /// <summary>転送画面のダウンロード一覧で、そのタスクの行を右クリックする</summary>
        static void rightClickDownload(DownloadTaskInfo task)
        {
            FormTransfer tw = transfer();
            ListView lv = Ui.field<ListView>(tw, "listViewDownload");
            Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().Any(i => i.Tag == task)));
            Ui.run(() =>
            {
                ListViewItem row = lv.Items.Cast<ListViewItem>().First(i => i.Tag == task);
                // Only this row stays selected, so the menu handlers called next act on this task.
                foreach (ListViewItem i in lv.Items) i.Selected = i == row;
                var p = row.Bounds.Location;
                Ui.call(tw, "listViewDownload_MouseClick", lv, new MouseEventArgs(MouseButtons.Right, 1, p.X + 2, p.Y + 2, 0));
                // The context menu opened by the right-click handler is closed at once; tests
                // invoke its item handlers directly instead.
                Ui.field<ContextMenuStrip>(tw, "ctxMenuDownloadList").Close();
            });
        }

        /// <summary>相手のファイル一覧で選んだファイルをまとめてダウンロードする</summary>
        static void requestAll(string nick, params string[] names)
        {
            FormPersonalBrowse f = browse(me, nick);
            Ui.run(() =>
            {
                // Selects every row whose name is in `names`, so one menu click requests them all.
                foreach (ListViewItem i in Ui.field<ListView>(f, "listViewResult").Items) i.Selected = names.Contains(i.Text);
                Ui.call(f, "toolStripMenuItemDownload_Click", null, EventArgs.Empty);
            });
            Ui.run(() => f.Close());
        }

        /// <summary>まとめてダウンロードし、完了したタスクを返す</summary>
        static DownloadTaskInfo[] downloadAll(string nick, params string[] names)
        {
            DownloadTaskInfo[] before = DownloadManager.getTaskAry();
            requestAll(nick, names);
            DownloadTaskInfo[] done = null;
            // Waits up to 60 seconds until exactly `names.Length` new tasks are COMPLETE and no
            // longer downloading.
            Ui.waitUntil(() => (done = DownloadManager.getTaskAry().Where(t => !before.Contains(t) && t.state == DownloadTaskState.COMPLETE && !t.downloading).ToArray()).Length == names.Length, 60000);
            return done;
        }

        [Fact]
        public void OverTheUploadLimitTheDownloaderIsQueuedRemotelyAndStillGetsBothFiles()
        {
            // One upload slot with manual remote queueing makes the second of two requests hit the
            // queue limit.
            AppCommon.setting.maxUploadNum = 1;
            AppCommon.setting.remoteQueueAuto = false;
            try
            {
                // 上限を超えた要求はキュー限界で止まり、転送画面のリモートキューで取り直せる
                requestAll(peer.user, "gamma.bin", "alpha song.bin");
                DownloadTaskInfo busy = null;
                // The rejected request shows up as a DEAD task with `queueLimitFlg` set.
                Ui.waitUntil(() => (busy = DownloadManager.getTaskAry().LastOrDefault(t => t.queueLimitFlg && t.state == DownloadTaskState.DEAD)) != null);
                // The accepted upload must finish, freeing the single slot, before the rejected
                // file is queued again.
                Ui.waitUntil(() => ((UploadTaskInfo[])upload("getTaskAry")).All(u => u.state != UploadTaskState.WAIT && u.state != UploadTaskState.UPLOADING));
                rightClickDownload(busy);
                // Remote-queue from the transfer window requests the same search result again; it
                // must finish with the same bytes.
                Ui.run(() => Ui.call(transfer(), "menuItemDLRemoteQueue_Click", null, EventArgs.Empty));
                DownloadTaskInfo queued = null;
                Ui.waitUntil(() => (queued = DownloadManager.getTaskAry().LastOrDefault(t => t.searchResult == busy.searchResult && t.state == DownloadTaskState.COMPLETE)) != null);
                assertSameFile(busy.searchResult.filename, queued.localTrueFilePath);

                // 自動リモートキューでは、上限を超えた分も待って受け取れる
                AppCommon.setting.remoteQueueAuto = true;
                DownloadTaskInfo[] both = downloadAll(peer.user, "gamma.bin", "alpha song.bin");
                // With auto remote queueing, both files arrive and at least one of them went
                // through the remote queue.
                Assert.Contains(both, t => t.remoteQueueflg);
                // アップロード枠が空いたままで、次の要求も受け付けられる
                assertSameFile("alpha song.bin", downloadAll(peer.user, "alpha song.bin").Single().localTrueFilePath);
            }
            finally
            {
                // Restores the defaults even if an assertion fails, since later tests share these
                // settings.
                AppCommon.setting.maxUploadNum = AppCommon.DEFAULT_MAX_UL;
                AppCommon.setting.remoteQueueAuto = true;
            }

            // 同時ダウンロード数の上限には、待っていた別々のユーザのタスクを始めた分も数える
            string[] nicks = { "rawSlowA", "rawSlowB", "rawSlowC" };
            // Each fake user announces a free port on which nothing listens, so requests to them
            // never get an answer.
            var raws = nicks.Select(n => new RawClient(n, Ui.freePort())).ToList();
            // Allows exactly one more active download than now; for example, with 2 active tasks
            // the limit is 3, so only the first of the three new requests can start.
            AppCommon.setting.maxDownloadNum = DownloadManager.getTaskAry().Count(DownloadManager.isActiveTask) + 1;
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    // Each fake user announces one file; `slow0.bin`, `slow1.bin` and `slow2.bin`
                    // are requested below.
                    raws[i].send(100, "\"C:\\slow\\slow" + i + ".bin\" 0 1000 128 44100 60");
                    // 統計の応答が来れば、代用サーバは共有の登録を済ませている
                    raws[i].send(214, "");
                    raws[i].waitFor(214);
                }
                for (int i = 0; i < 3; i++) requestAll(nicks[i], "slow" + i + ".bin");
                // Reports the state of the newest task for fake user `i`; it throws if that user
                // has no task.
                Func<int, DownloadTaskState> state = i => DownloadManager.getTaskAry().Last(t => t.searchResult.nick == nicks[i]).state;
                Assert.Equal(new[] { DownloadTaskState.REQUESTING, DownloadTaskState.WAIT, DownloadTaskState.WAIT }, new[] { state(0), state(1), state(2) });
                // 答えの来ない要求を転送画面で取り消すと、待っていたうち一つだけが始まる
                rightClickDownload(DownloadManager.getTaskAry().Last(t => t.searchResult.nick == nicks[0]));
                Ui.run(() => Ui.call(transfer(), "menuItemDLCancel_Click", null, EventArgs.Empty));
                // Cancelling the first request frees one slot, so only the second starts and the
                // third keeps waiting.
                Assert.Equal(new[] { DownloadTaskState.REQUESTING, DownloadTaskState.WAIT }, new[] { state(1), state(2) });
            }
            finally
            {
                // Removes the fake users' tasks, then closes their connections and resets the
                // download limit, so later tests start with free download slots.
                DownloadManager.removeDownloadTasks(DownloadManager.getTaskAry().Where(t => nicks.Contains(t.searchResult.nick)).ToArray(), true);
                foreach (RawClient r in raws) r.Dispose();
                AppCommon.setting.maxDownloadNum = AppCommon.DEFAULT_MAX_DL;
            }
        }

        /// <summary>別のユーザとしてログインし、待受ポートとして port をサーバに知らせる</summary>
        static ServerInfo loginAnnouncing(string name, int port)
        {
            ServerInfo info = Ui.addServer(name, server.Port, name);
            // The login reads `shareWaitPort`, so it announces `port`; the `finally` block puts
            // back the real data port for later logins and the listener.
            AppCommon.setting.shareWaitPort = port;
            try
            {
                Ui.connect(info);
            }
            finally
            {
                AppCommon.setting.shareWaitPort = dataPort;
            }
            Ui.join(info, "lobby");
            // The extra login shares the same folders, so "me" should see the same count as on
            // disk.
            Ui.waitUntil(() => sharedCount(me, info.user) == filesOnDisk());
            return info;
        }

        /// <summary>代用サーバにプロトコルで直接つなぐ、ダウンロードする側のクライアント</summary>
        class RawClient : IDisposable
        {
            readonly TcpClient tcp;
            readonly NetworkStream s;

            public RawClient(string nick, int dataPort)
            {
                // Connects straight to the stub server's port with a 20-second read timeout, so a
                // missing reply fails the test rather than hanging it.
                tcp = new TcpClient("127.0.0.1", server.Port);
                s = tcp.GetStream();
                s.ReadTimeout = 20000;
                // Sends type 2 with nick, password "pw", the given data port and a quoted client
                // name, then reads until a type 3 reply arrives.
                send(2, nick + " pw " + dataPort + " \"raw\" 0");
                waitFor(3);
            }

            public void send(int type, string body)
            {
                byte[] b = AppCommon.ENC_SJIS.GetBytes(body);
                // Each frame has a 4-byte little-endian header, body length then type; for example
                // a 300-byte body of type 203 gives 0x2C 0x01 0xCB 0x00.
                s.Write(new byte[] { (byte)b.Length, (byte)(b.Length >> 8), (byte)type, (byte)(type >> 8) }, 0, 4);
                s.Write(b, 0, b.Length);
            }

            /// <summary>その種類のメッセージが来るまで読み、本文を返す</summary>
            public string waitFor(int type)
            {
                while (true)
                {
                    byte[] h = readFully(4);
                    // Messages of other types are read and dropped until the wanted type arrives.
                    string body = AppCommon.ENC_SJIS.GetString(readFully(h[0] | h[1] << 8));
                    if ((h[2] | h[3] << 8) == type) return body;
                }
            }

            byte[] readFully(int n)
            {
                byte[] b = new byte[n];
                // Loops until `n` bytes are read; a zero-byte read means the server closed the
                // connection, and the assertion fails instead of looping forever.
                for (int p = 0, r; p < n; p += r) Assert.True((r = s.Read(b, p, n - p)) > 0);
                return b;
            }

            /// <summary>
            /// Closing the TcpClient ends the session with the stub server.
            /// </summary>
            public void Dispose() { tcp.Close(); }
        }

        [Fact]
        public void AUserWhoseDataPortIsZeroIsDownloadedFromThroughTheAlternateRequest()
        {
            // This user announces data port 0, so downloading from it has to use the alternate
            // request path.
            ServerInfo zero = loginAnnouncing("shareZero", 0);
            DownloadTaskInfo done = downloadAll(zero.user, "gamma.bin").Single();
            // `portZeroDownloadFlg` shows the download went through that path.
            Assert.True(done.portZeroDownloadFlg);
            assertSameFile("gamma.bin", done.localTrueFilePath);

            // 別プロセスの相手へポート０でアップロードしている間に来たキュー登録要求は、
            // 上限1でも、そのアップロードが終われば始まる
            AppCommon.setting.maxUploadNum = 1;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (var raw = new RawClient("rawDownloader", ((IPEndPoint)listener.LocalEndpoint).Port))
                {
                    // Each path is prefixed with a space and quoted, so it can be appended
                    // directly after the user name in message bodies.
                    string gamma = " \"" + Path.Combine(shareDir, "gamma.bin") + "\"", alpha = " \"" + Path.Combine(shareDir, "alpha song.bin") + "\"";
                    // `receive` asks for a file, accepts the program's connection on the local
                    // listener, writes a single '1' byte, runs `whileSending`, writes a single '0'
                    // byte, then reads and discards everything until the program closes the
                    // connection.
                    Action<string, Action> receive = (path, whileSending) =>
                    {
                        raw.send(500, zero.user + path);
                        using (TcpClient up = listener.AcceptTcpClient())
                        {
                            NetworkStream us = up.GetStream();
                            us.WriteByte((byte)'1');
                            whileSending();
                            us.Write(new[] { (byte)'0' }, 0, 1);
                            // Draining to the end means the upload has finished before the
                            // connection is disposed.
                            us.CopyTo(Stream.Null);
                        }
                    };
                    // Asks for gamma.bin from the port-zero user and waits for the type 204 reply
                    // before the transfer starts.
                    raw.send(203, zero.user + gamma);
                    raw.waitFor(204);
                    receive(gamma, () =>
                    {
                        raw.send(205, zero.user + " //WantQueue");
                        raw.send(203, zero.user + alpha);
                        // While gamma.bin is still being sent, the queue request and the alpha
                        // request must get a type 620 reply ending in " 1".
                        Assert.EndsWith(" 1", raw.waitFor(620));
                    });
                    // Once gamma's upload ends, the queued alpha request gets its 204 reply, even
                    // though the upload limit is 1.
                    Assert.Contains(alpha, raw.waitFor(204));
                    receive(alpha, () => { });
                }
            }
            finally
            {
                listener.Stop();
                AppCommon.setting.maxUploadNum = AppCommon.DEFAULT_MAX_UL;
            }
        }

        [Fact]
        public void AFailedDownloadIsShownAtOnceAndAChangedDataPortIsListenedOn()
        {
            // 誰も待ち受けていないポートを知らせたユーザからのダウンロードは、エラーとしてすぐ描き直される
            ServerInfo ghost = loginAnnouncing("shareGhost", Ui.freePort());
            FormPersonalBrowse f = browse(me, ghost.user);
            ListView lv = Ui.field<ListView>(transfer(), "listViewDownload");
            bool drawnAsError = false;
            // Records whether the transfer list has painted a DEAD row for the ghost user; `|=`
            // keeps it true once seen.
            DrawListViewSubItemEventHandler onDraw = (s, e) =>
                drawnAsError |= ((DownloadTaskInfo)e.Item.Tag).searchResult.nick == ghost.user && ((DownloadTaskInfo)e.Item.Tag).state == DownloadTaskState.DEAD;
            Ui.run(() => lv.DrawSubItem += onDraw);
            try
            {
                doubleClickRow(f, "listViewResult", "listViewResult_MouseDoubleClick", i => i.Text == "gamma.bin");
                DownloadTaskInfo failed = null;
                // The task is matched by its error text rather than its state.
                Ui.waitUntil(() => (failed = DownloadManager.getTaskAry().FirstOrDefault(t => t.searchResult.nick == ghost.user && t.errorString == "エラー")) != null);
                // 後のダウンロードがリジュームを尋ねないよう、途中ファイルは消しておく
                File.Delete(failed.localWorkFilePath);
                Ui.waitUntil(() => drawnAsError);
            }
            finally
            {
                Ui.run(() => { lv.DrawSubItem -= onDraw; f.Close(); });
            }

            // 設定画面で待受ポートを変えると、新しいポートで待ち受ける。読まずに止まった別プロセスの
            // 相手へのアップロード中に変えても、その行はアップロード中のまま枠を塞がない
            using (var raw = new RawClient("rawStalled", Ui.freePort()))
            using (var data = new TcpClient())
            {
                string beta = "\"" + Path.Combine(shareDir, "beta.bin") + "\"";
                // A small receive buffer with nobody reading makes the upload of the
                // 8,000,000-byte beta.bin block quickly.
                data.ReceiveBufferSize = 4096;
                raw.send(203, peer.user + " " + beta);
                raw.waitFor(204);
                data.Connect(IPAddress.Loopback, dataPort);
                NetworkStream ds = data.GetStream();
                // Reads the single byte the program's listener sends after accepting, before
                // writing the request.
                ds.ReadByte();
                ds.Write(AppCommon.DOWNLOAD_GET_BYTES, 0, 3);
                byte[] line = AppCommon.ENC_SJIS.GetBytes("rawStalled " + beta + " 0");
                // The request line carries nick, quoted path and offset 0.
                ds.Write(line, 0, line.Length);
                Func<bool> stalled = () => ((UploadTaskInfo[])upload("getTaskAry")).Any(u => u.user == "rawStalled" && u.state == UploadTaskState.UPLOADING);
                Ui.waitUntil(stalled);

                // The new port goes through the config dialog like a user change.
                int newPort = Ui.freePort();
                Ui.click(Ui.main, "configToolStripMenuItem_Click");
                var dlg = Ui.waitForm<FormConfig>();
                Ui.setText(dlg, "textBoxSharedPort", newPort.ToString());
                Ui.clickButton(dlg, "buttonOK");
                Ui.waitUntil(() => Ui.findForm<FormConfig>() == null);
                // Recording the new port lets `loginAnnouncing` restore the right value
                // afterwards.
                dataPort = newPort;
                // After the port change, the stalled upload must no longer be reported as
                // UPLOADING.
                Assert.False(stalled());
            }
            // A normal download still works after the port change.
            assertSameFile("gamma.bin", downloadAll(peer.user, "gamma.bin").Single().localTrueFilePath);
        }

        [Fact]
        public void TransferWindowRowsGiveUserInfoFileListRetryDeleteAndClear()
        {
            FormPersonalBrowse f = browse(me, peer.user);
            DownloadTaskInfo[] before = DownloadManager.getTaskAry();
            doubleClickRow(f, "listViewResult", "listViewResult_MouseDoubleClick", i => i.Text == "gamma.bin");
            Ui.run(() => f.Close());
            DownloadTaskInfo done = waitDownload(before, "gamma.bin", DownloadTaskState.COMPLETE);
            FormTransfer tw = transfer();
            // The upload list in the transfer window must show the matching finished upload to
            // `me.user`.
            Assert.Contains(Ui.run(() => Ui.field<ListView>(tw, "listViewUpload").Items.Cast<ListViewItem>().Select(i => (UploadTaskInfo)i.Tag).ToList()),
                u => u.user == me.user && u.state == UploadTaskState.COMPLETE);

            ListView lv = Ui.field<ListView>(tw, "listViewDownload");
            rightClickDownload(done);
            // 完了した行のダブルクリックで開く。開けなくてもプログラムは止まらず、コンソールに出る
            Ui.run(() =>
            {
                var p = lv.Items.Cast<ListViewItem>().First(i => i.Tag == done).Bounds.Location;
                Ui.call(tw, "listViewDownload_MouseDoubleClick", lv, new MouseEventArgs(MouseButtons.Left, 2, p.X + 2, p.Y + 2, 0));
            });
            // The test only requires the open-failure message in the console, not the file
            // actually opening.
            Assert.Contains("ファイルオープンに失敗", Ui.run(() => Ui.field<RichTextBox>(tw, "textBoxConsole").Text));
            Ui.run(() => Ui.call(tw, "tsMenuItemDownListUserInfo_Click", null, EventArgs.Empty));
            FormUserInfo info = Ui.waitForm<FormUserInfo>();
            // Row 0, column 1 of the user-info window holds the user's nick.
            Assert.Equal(peer.user, Ui.run(() => Ui.field<ListView>(info, "listViewInfo").Items[0].SubItems[1].Text));
            Ui.run(() => info.Close());
            Ui.run(() => Ui.call(tw, "tsMenuItemDownloadListFileList_Click", null, EventArgs.Empty));
            FormPersonalBrowse list = Ui.waitForm<FormPersonalBrowse>();
            Ui.waitUntil(() => Ui.run(() => Ui.field<ListView>(list, "listViewResult").Items.Cast<ListViewItem>().Any(i => i.Text == "gamma.bin")));
            Ui.run(() => list.Close());

            // 再試行は同じファイルを別名で取り直す
            Ui.run(() => Ui.call(tw, "menuItemDLRetry_Click", null, EventArgs.Empty));
            DownloadTaskInfo again = null;
            // A retry creates a new task for gamma.bin; it is waited for up to 30 seconds and must
            // differ from `done`.
            Ui.waitUntil(() => (again = DownloadManager.getTaskAry().LastOrDefault(t => t.searchResult.filename == "gamma.bin" && t != done && t.state == DownloadTaskState.COMPLETE)) != null, 30000);
            assertSameFile("gamma.bin", again.localTrueFilePath);
            // The retried task replaces the old one in the task list.
            Assert.DoesNotContain(DownloadManager.getTaskAry(), t => t == done);

            rightClickDownload(again);
            Ui.click(tw, "menuItemDLDeleteFile_Click");
            Ui.answerMessageBox("Yes");
            // Deleting asks for confirmation, and the file on disk must then disappear.
            Ui.waitUntil(() => !File.Exists(again.localTrueFilePath));
            Ui.run(() => Ui.call(tw, "menuItemDLClear_Click", null, EventArgs.Empty));
            Ui.waitUntil(() => Ui.run(() => lv.Items.Cast<ListViewItem>().All(i => i.Tag != again)));

            // 削除したファイルは同じ名前で取り直せる
            Assert.Equal(again.localTrueFilePath, downloadAll(peer.user, "gamma.bin").Single().localTrueFilePath);
        }

        [Fact]
        public void BytesColumnSortsSizesAsNumbersAboveTwoGigabytes()
        {
            FormSearch search = Ui.run(() => FormSearch.openNew(Ui.main));
            ListView lv = Ui.field<ListView>(search, "listViewSearchResult");
            Ui.run(() =>
            {
                // 2147483648 is one more than `int.MaxValue`, and 3000000000 is beyond it too, so
                // sizes cannot be compared as 32-bit integers.
                foreach (string size in new[] { "3000000000", "900000000", "12345", "2147483648" })
                {
                    var r = new SearchResult(me, "C:\\f" + size, size, "x", "0");
                    lv.Items.Add(new ListViewItem(new[] { r.filename, r.sizeStr, r.nick, r.linktype, me.name }) { Tag = r });
                }
                // Clicking column 1 sorts by size; compared as text,
                // "12,345|2,147,483,648|3,000,000,000|900,000,000" would come out instead of the
                // expected numeric order.
                Ui.call(search, "listViewSearchResult_ColumnClick", lv, new ColumnClickEventArgs(1));
            });
            // The sizes show with thousands separators and sort in ascending numeric order.
            Assert.Equal("12,345|900,000,000|2,147,483,648|3,000,000,000",
                Ui.run(() => string.Join("|", lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text))));
            Ui.run(() => search.Close());
        }
    }
}
