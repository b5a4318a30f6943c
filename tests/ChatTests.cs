/*
 * Chat tests that connect the client to the in-process NapServer. Most tests use two server
 * entries, me and peer, and check what each side's panels, member lists and dialogs show. One
 * NapServer, on a port the system picks and with the channel lobby, is shared by all tests through
 * a static field. seq gives each test new nicknames and room names, because that server keeps
 * users and channels between tests and refuses a nickname that is already online.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using OpenNapStub;
using Xunit;

namespace MineLia.Tests
{
    /// <summary>
    /// 代用サーバに2つのサーバ設定（自分と相手）で繋いで、チャット系の機能を確かめる
    /// </summary>
    public class ChatTests
    {
        static NapServer server;
        static int seq;

        public ChatTests()
        {
            Ui.start();
            // The server is created by the first test instance only. Port is read only after
            // Start, since with port 0 the chosen port is known only once the listener is started.
            if (server == null)
            {
                server = new NapServer(0, new[] { "lobby" });
                server.Start();
            }
        }

        /// <summary>二人がログインして同じチャンネルに入室した状態を作る</summary>
        static (ServerInfo me, ServerInfo peer, ChannelInfo myCh, ChannelInfo peerCh) twoInChannel()
        {
            // Example: the third call uses 3, logs in me3 and peer3, and both join #room3.
            int n = ++seq;
            ServerInfo me = Ui.addServer("me" + n, server.Port, "me" + n);
            ServerInfo peer = Ui.addServer("peer" + n, server.Port, "peer" + n);
            Ui.connect(me);
            Ui.connect(peer);
            // me must be joined before peer joins, so that the server sends me the notice of
            // peer's arrival and peer's member list holds both users.
            ServerManager.joinCh(me, "#room" + n);
            Ui.waitUntil(() => Ui.channel(me, "#room" + n)?.joined == true);
            ServerManager.joinCh(peer, "#room" + n);
            Ui.waitUntil(() => Ui.channel(peer, "#room" + n)?.joined == true);
            ChannelInfo peerCh = Ui.channel(peer, "#room" + n);
            return (me, peer, Ui.channel(me, "#room" + n), peerCh);
        }

        [Fact]
        public void ConnectShowsMotdAndDisconnectEndsTheSession()
        {
            ServerInfo info = Ui.addServer("motd", server.Port, "motdUser");
            Ui.connect(info);
            // The server panel must show the first 621 message that the stub sends after login.
            Ui.waitPanel(info, null, "OpenNap stand-in server");
            Assert.True(ServerManager.checkServerIsConnected(info));

            Ui.click(Ui.main, "tsMenuItemServerDisconnect_Click");
            Ui.waitPanel(info, null, "切断しました");
            Assert.False(ServerManager.checkServerIsConnected(info));
            // A disconnect chosen by the user must not schedule a reconnect.
            Assert.DoesNotContain("再接続予約", Ui.panelText(info));
        }

        [Fact]
        public void ServerDropIsNoticedAtOnceAndReconnectsUnlessCancelled()
        {
            string[] channels = { "lobby", "tea" };
            // A separate server, so that stopping it leaves the shared server running. autoRetry
            // enables reconnect scheduling and is reset in finally.
            var drop = new NapServer(0, channels);
            drop.Start();
            AppCommon.setting.autoRetry = true;
            try
            {
                int port = drop.Port;
                ServerInfo info = Ui.addServer("drop", port, "dropUser");
                Ui.connect(info);
                // 次のチャンネルがあるチャンネルを表示していても、切断を処理する
                Ui.join(info, "lobby");
                // Stop closes the listener and every logged-in client's socket, so the client sees
                // the connection drop.
                drop.Stop();
                Ui.waitPanel(info, null, "再接続予約します");
                Assert.False(ServerManager.checkServerIsConnected(info));

                // 予約通りに再接続する
                drop = new NapServer(port, channels);
                drop.Start();
                Ui.waitUntil(() => ServerManager.checkServerIsConnected(info), 45000);
                // Two login lines: the first connection and the reconnect.
                Ui.waitUntil(() => Ui.panelText(info).Split('\n').Count(l => l.Contains("ログインしました")) == 2);
                // 保存したチャンネルへの再入室が済んでから落とす（送信中に落ちるとエラー表示になる）
                Ui.waitUntil(() => Ui.channel(info, "lobby")?.joined == true);

                // 取り消した予約は実行されない
                drop.Stop();
                // A second drop schedules a second reconnect, which is then cancelled from the
                // menu.
                Ui.waitUntil(() => Ui.panelText(info).Split('\n').Count(l => l.Contains("再接続予約します")) == 2);
                Ui.select(info, null);
                Ui.run(() => Ui.call(Ui.main, "tsMenuItemServerCancelReconnect_Click", null, EventArgs.Empty));
                Ui.waitPanel(info, null, "再接続予約を取り消しました");
                // Cancelling must clear both the reserve key and the control flag.
                Assert.Null(info.reconnectReserveKey);
                Assert.False(info.reconnectControlFlg);
            }
            finally
            {
                AppCommon.setting.autoRetry = false;
                drop.Stop();
            }
        }

        [Fact]
        public void ChannelListJoinTopicMembersAndPart()
        {
            var (me, peer, myCh, peerCh) = twoInChannel();
            Ui.waitPanel(me, myCh, "トピック：Welcome to " + myCh.name);
            Ui.waitPanel(me, myCh, peer.user + "が入室しました。");
            // The member list must hold two users: me and peer.
            Ui.waitUntil(() => Ui.run(() => Ui.userList(me, myCh).Items.Count) == 2);

            // 一覧にあるチャンネルをダブルクリックで入室
            ChannelInfo lobby = Ui.join(me, "lobby");
            Ui.waitPanel(me, lobby, "チャットlobbyに入室しました。");
            // Joining lobby must also add it to the server entry's saved channel list.
            Assert.Contains("lobby", AppCommon.setting.infos.Single(i => i.index == me.index).channels);

            Ui.select(peer, peerCh);
            Ui.run(() => Ui.call(Ui.main, "tsMenuItemChPart_Click", null, EventArgs.Empty));
            Ui.waitPanel(peer, peerCh, "を退室しました。");
            Ui.waitPanel(me, myCh, peer.user + "が退室しました。");
            // After peer parts, me's member list must drop to one user.
            Ui.waitUntil(() => Ui.run(() => Ui.userList(me, myCh).Items.Count) == 1);
        }

        [Fact]
        public void PublicChatIsSentWithEnterAndReceived()
        {
            var (me, peer, myCh, peerCh) = twoInChannel();
            Ui.say(me, myCh, "hello from me");
            Ui.waitPanel(peer, peerCh, me.user + " > hello from me");
            // The Japanese line checks Shift_JIS both ways, since the stub and the client both
            // encode text with it.
            Ui.say(peer, peerCh, "こんにちは");
            Ui.waitPanel(me, myCh, peer.user + " > こんにちは");
        }

        [Fact]
        public void PrivateChatAndUserInfoFromTheMemberMenu()
        {
            var (me, peer, myCh, peerCh) = twoInChannel();
            Ui.rightClickUser(me, myCh, peer.user);
            Ui.run(() => Ui.call(Ui.main, "tsMenuItemUserMsg_Click", null, EventArgs.Empty));
            ChannelInfo priv = ServerManager.getPrivChatChannelInfo(me, peer.user);
            Ui.say(me, priv, "secret");
            // peer's private panel is found in textBoxMap by its key prefix, P_ followed by peer's
            // server index and an underscore, rather than through a ChannelInfo.
            Ui.waitUntil(() => Ui.run(() => Ui.field<System.Collections.Generic.Dictionary<string, RichTextBox>>(Ui.main, "textBoxMap")
                .Any(kv => kv.Key.StartsWith("P_" + peer.index + "_") && kv.Value.Text.Contains(me.user + " > secret"))));
            ChannelInfo back = ServerManager.getPrivChatChannelInfo(peer, me.user);
            Ui.say(peer, back, "reply");
            Ui.waitPanel(me, priv, peer.user + " > reply");

            Ui.run(() => Ui.call(Ui.main, "tsMenuItemUserInfo_Click", null, EventArgs.Empty));
            FormUserInfo dlg = Ui.waitForm<FormUserInfo>();
            string rows = Ui.run(() => string.Join("|", Ui.field<ListView>(dlg, "listViewInfo").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text)));
            // The stub's 604 reply gives nick, level User, seconds online, channels and status
            // Active, so the value column reads peer|User|seconds|#roomN|Active|…. Peer is only in
            // #roomN, so that is the whole channel field.
            Assert.StartsWith(peer.user + "|User|", rows);
            Assert.Contains("|" + myCh.name + "|Active|", rows);
            Ui.run(() => dlg.Close());
        }

        [Fact]
        public void IgnoredUserIsDroppedAndOwnNameCannotBeIgnored()
        {
            var (me, peer, myCh, peerCh) = twoInChannel();
            try
            {
                // 相手を右クリックした後で自分を右クリックしても、操作の対象は自分で、無視はできない
                Ui.rightClickUser(me, myCh, peer.user);
                Ui.rightClickUser(me, myCh, me.user);
                Assert.Equal(me.user, Ui.field<UserInfo>(Ui.main, "rightClickMenuUserInfo").name);
                Assert.False(Ui.run(() => Ui.field<ToolStripMenuItem>(Ui.main, "tsMenuItemUserIgnore").Enabled));

                Ui.rightClickUser(me, myCh, peer.user);
                Assert.True(Ui.run(() => Ui.field<ToolStripMenuItem>(Ui.main, "tsMenuItemUserIgnore").Enabled));
                Ui.click(Ui.main, "tsMenuItemUserIgnore_Click");
                Ui.answerMessageBox("Yes");
                // The ignore must be confirmed with Yes. It is announced in the channel panel and
                // saved to the setting XML.
                Ui.waitPanel(me, myCh, peer.user + "を無視リストに追加しました");
                Assert.Contains("<string>" + peer.user + "</string>", Ui.settingXml());
                // Ignoring removes peer from me's member list, which leaves only me.
                Assert.Equal(1, Ui.run(() => Ui.userList(me, myCh).Items.Count));

                Ui.say(peer, peerCh, "ignored line");
                // marker is sent after the ignored line and serves as a sync point: once marker is
                // shown, the ignored line is checked as absent.
                Ui.say(me, myCh, "marker");
                Ui.waitPanel(me, myCh, "marker");
                Assert.DoesNotContain("ignored line", Ui.panelText(me, myCh));
            }
            finally
            {
                // The ignore list is cleared so later tests still see peer's messages.
                AppCommon.setting.ignoreList.Clear();
            }
        }

        [Fact]
        public void NickOrKeywordOpensCallWindowAndUrlIsKeptInHistory()
        {
            var (me, peer, myCh, peerCh) = twoInChannel();
            // The nickname is in upper case, so the call window is expected despite the case
            // difference.
            Ui.say(peer, peerCh, "hey " + me.user.ToUpper() + " see http://example.com/x");
            FormCalling call = Ui.waitForm<FormCalling>();
            Assert.Contains("see http://example.com/x", Ui.run(() => Ui.field<RichTextBox>(call, "textBoxMessage").Text));
            Assert.True(Ui.run(() => Ui.field<RichTextBox>(call, "textBoxMessage").ReadOnly));
            Ui.run(() => call.Close());
            var callHistory = Ui.run(() => Ui.field<ToolStripMenuItem>(Ui.main, "tsMenuItemHistoryCall").DropDownItems[0].Text);
            Assert.Contains(me.user.ToUpper(), callHistory);
            var urlHistory = Ui.run(() => Ui.field<ToolStripMenuItem>(Ui.main, "tsMenuItemHistoryURL").DropDownItems[0]);
            Assert.Equal("http://example.com/x", (string)urlHistory.Tag);
            // URL履歴から開く。開けなくてもプログラムは止まらず、表示中のパネルに出る
            Ui.select(me, myCh);
            Ui.run(() => Ui.call(Ui.main, "tsMenuItemHistoryURL_Click", urlHistory, EventArgs.Empty));
            Ui.waitPanel(me, myCh, "URLオープンに失敗");
            // 発言中のリンクは、ウェブのものだけを開こうとする
            Ui.run(() =>
            {
                Ui.call(Ui.main, "textBox_linkclick", null, new LinkClickedEventArgs("file:///etc/hosts"));
                Ui.call(Ui.main, "textBox_linkclick", null, new LinkClickedEventArgs("http://example.com/y"));
            });
            Assert.Equal(2, Ui.panelText(me, myCh).Split('\n').Count(l => l.Contains("URLオープンに失敗")));
        }

        [Fact]
        public void ChatLogIsWrittenPerServerChannelAndDay()
        {
            string dir = Path.Combine(Path.GetTempPath(), "minelia-log-" + Guid.NewGuid().ToString("N"));
            AppCommon.setting.enableLog = true;
            AppCommon.setting.logDir = dir;
            try
            {
                var (me, peer, myCh, peerCh) = twoInChannel();
                Ui.say(peer, peerCh, "logged line");
                Ui.waitPanel(me, myCh, "logged line");
                // The log file is named <server name>_<channel name>_<yyyyMMdd>.log in logDir and
                // is read as Shift_JIS.
                string file = Path.Combine(dir, me.name + "_" + myCh.name + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                Assert.Contains(peer.user + " > logged line", File.ReadAllText(file, AppCommon.ENC_SJIS));
            }
            finally
            {
                AppCommon.setting.enableLog = false;
            }
        }

        /// <summary>ブラウザと同じく Content-Length を付けて送る。bodyLater ならボディを後の送信に分ける</summary>
        static string http(int port, string method, string path, string user, string pass, string body = "", bool bodyLater = false)
        {
            using (var tcp = new TcpClient("localhost", port))
            {
                string auth = Convert.ToBase64String(AppCommon.ENC_SJIS.GetBytes(user + ":" + pass));
                byte[] b = AppCommon.ENC_SJIS.GetBytes(body);
                byte[] head = AppCommon.ENC_SJIS.GetBytes(method + " " + path + " HTTP/1.0\r\nAuthorization: Basic " + auth + "\r\nContent-Length: " + b.Length + "\r\n\r\n");
                tcp.GetStream().Write(head, 0, head.Length);
                if (bodyLater) System.Threading.Thread.Sleep(500);
                tcp.GetStream().Write(b, 0, b.Length);
                return new StreamReader(tcp.GetStream(), AppCommon.ENC_SJIS).ReadToEnd();
            }
        }

        [Fact]
        public void WebViewReadsLogSwitchesChannelAndPostsAfterBasicAuth()
        {
            int port = Ui.freePort();
            // 設定画面で簡易HTTPを有効にする
            Ui.click(Ui.main, "configToolStripMenuItem_Click");
            var dlg = Ui.waitForm<FormConfig>();
            Ui.run(() =>
            {
                Ui.field<CheckBox>(dlg, "checkBoxHttpdEnabled").Checked = true;
                Ui.field<TextBox>(dlg, "textBoxHttpdPort").Text = port.ToString();
                Ui.field<TextBox>(dlg, "textBoxHttpdUserName").Text = "web";
                Ui.field<TextBox>(dlg, "textBoxHttpdPassword").Text = "pass";
            });
            Ui.clickButton(dlg, "buttonOK");
            Ui.waitUntil(() => Ui.findForm<FormConfig>() == null);
            try
            {
                var (me, peer, myCh, peerCh) = twoInChannel();
                Ui.say(peer, peerCh, "seen on the web");
                Ui.waitPanel(me, myCh, "seen on the web");

                // Polls until the port accepts connections, because a refused connection throws
                // SocketException. The wrong password x is used here as well.
                Ui.waitUntil(() => { try { http(port, "GET", "/CHAT", "web", "x"); return true; } catch (SocketException) { return false; } });
                // A wrong password must get a 401 status.
                Assert.StartsWith("HTTP/1.0 401", http(port, "GET", "/CHAT", "web", "x"));

                // Posting chgch_<server index>_<channel index> switches the web view to that
                // channel, so /CHAT then shows its log.
                string key = "chgch_" + me.index + "_" + myCh.index;
                http(port, "POST", "/", "web", "pass", key + "=go");
                Assert.Contains("seen on the web", http(port, "GET", "/CHAT", "web", "pass"));

                // 記号を含むチャンネル名は、切替ボタンの値としてエスケープされる
                string amp = "#tom&jerry" + seq;
                ServerManager.joinCh(me, amp);
                Ui.waitUntil(() => Ui.channel(me, amp)?.joined == true);
                Assert.Contains("value=\"" + me.name + "/" + amp.Replace("&", "&amp;") + "\"", http(port, "GET", "/INPUT", "web", "pass"));

                // ヘッダの後から届いたボディも読む
                http(port, "POST", "/", "web", "pass", "SEND_TXT=" + Uri.EscapeDataString("from the web"), true);
                Ui.waitPanel(peer, peerCh, me.user + " > from the web");
            }
            finally
            {
                AppCommon.setting.httpdEnabled = false;
                // The HTTP server is reached by reflection through its static instance field and
                // stopped, so no listener remains for later tests.
                object httpd = typeof(MainForm).Assembly.GetType("MineLia.Httpd").GetField("instance").GetValue(null);
                Ui.call(httpd, "stop");
            }
        }
    }
}
