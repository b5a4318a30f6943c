/*
 * Runs the client side of a framed chat and file-sharing protocol over TCP, with one connection
 * per configured server. ServerConnection opens the socket and sends the login, then starts a
 * keepalive task and a read task. The read task rebuilds whole frames in a buffer and passes each
 * one to ServerManager.s2cMessage. That method updates channel state and forwards the message to
 * the main form, search, browse, download and upload handlers. Outgoing requests go through
 * ServerManager's static helpers, which find the connection by the server's index and call
 * sendMessage. Before login, sendMessage drops everything except the login itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// Static hub that connects UI code to the per-server connections. Each helper looks up the
    /// ServerConnection under serverInfo.index. A missing index makes the dictionary indexer throw
    /// KeyNotFoundException, except in the helpers that check ContainsKey first.
    /// </summary>
    public class ServerManager
    {
        /// <summary>
        /// One encoding serves both directions: s2cMessage decodes incoming bodies with it and
        /// toSendBytes encodes outgoing ones.
        /// </summary>
        public static Encoding ENC_SJIS = Encoding.GetEncoding("Shift_JIS");
        /// <summary>
        /// Must be set before any connection starts, because almost every received message and
        /// error report is forwarded to it.
        /// </summary>
        public static MainForm mainForm = null;

        /// <summary>
        /// Keyed by ServerInfo.index, holding one ServerConnection per server. Entries are added by
        /// addServerInfo and removed by removeServerInfo.
        /// </summary>
        private static Dictionary<string, ServerConnection> serverConnectMap
                = new Dictionary<string, ServerConnection>();

        /// <summary>
        /// Called on the read task for each complete frame. type is already mapped to a MsgType,
        /// and msgType keeps the raw number so unmapped kinds can still be reported. Frames that
        /// arrive after the connection has been marked disconnected are dropped.
        /// </summary>
        public static void s2cMessage(ServerInfo serverInfo, MsgType type, byte[] body, int msgType = 0)
        {
            string msg = ENC_SJIS.GetString(body);

            // This lookup sits outside the try block, so a server removed from the map makes it
            // throw to the read loop, which handles the exception itself.
            ServerConnection s = serverConnectMap[serverInfo.index];
            if (!s.isConnected)
            {
                return;
            }
            try
            {
                switch (type)
                {
                    case MsgType.LOGIN_ACK:
                        {
                            mainForm.loginAckInvoke(serverInfo);
                            // isLogined has to be true before the next send, because sendMessage
                            // discards non-login messages while it is false. The channel-list
                            // request would be lost if these two lines were swapped.
                            s.isLogined = true;

                            s.sendMessage(MsgType.LIST_CHANNEL, "");
                            if (AppCommon.setting.enableShare)
                            {
                                UploadManager.sendSharedFileList(serverInfo, false, null);
                            }
                            break;
                        }
                    case MsgType.CHANNEL_ENTRY:
                        {
                            // Body is "name userCount topic". Only the first two spaces split it,
                            // so a topic that contains spaces stays whole, e.g. "lobby 12 hello
                            // all" gives ["lobby", "12", "hello all"].
                            string[] splitStr = stringSplitter(msg, 3);
                            string chName = splitStr[0];
                            // getChannel creates the ChannelInfo on first sight, so every listed
                            // channel gets an entry even if it is never joined.
                            ChannelInfo chInfo = s.getChannel(chName);

                            chInfo.userNum = splitStr[1];
                            chInfo.topic = splitStr[2];

                            mainForm.updateChannelListEntryInvoke(serverInfo, chInfo);
                            // Auto-join: a listed channel whose name appears in the server's
                            // configured channel list, and which is not yet joined, gets a
                            // JOIN_CHANNEL request.
                            if (serverInfo.channels != null)
                            {
                                foreach (String c in serverInfo.channels)
                                {
                                    if (c == chName && !chInfo.joined)
                                    {
                                        joinCh(serverInfo, chName);
                                    }
                                }
                            }
                            break;
                        }
                    case MsgType.JOIN_ACK:
                        {
                            mainForm.joinAckInvoke(serverInfo, s.getChannel(msg));
                            break;
                        }
                    case MsgType.MESSAGE_OF_DAY:
                        {
                            mainForm.addServerMessageInvoke(serverInfo, msg);
                            break;
                        }
                    case MsgType.CHANNEL_USER_LIST:
                        {
                            // Body is "channel a b c", where the last three fields go to the
                            // UserInfo constructor. The final true marks the user as part of the
                            // initial member list, unlike USER_JOINED_CH below, which passes
                            // false.
                            string[] splitStr = stringSplitter(msg, 4);
                            ChannelInfo chInfo = s.getChannel(splitStr[0]);
                            UserInfo userInfo = new UserInfo(splitStr[1], splitStr[2], splitStr[3]);

                            mainForm.userJoinedInvoke(serverInfo, chInfo, userInfo, true);
                            break;
                        }
                    case MsgType.CHANNEL_TOPIC:
                        {
                            string[] splitStr = stringSplitter(msg, 2);
                            ChannelInfo chInfo = s.getChannel(splitStr[0]);
                            chInfo.topic = splitStr[1];

                            mainForm.channelTopicInvoke(serverInfo, chInfo);
                            break;
                        }
                    case MsgType.USER_JOINED_CH:
                        {
                            string[] splitStr = stringSplitter(msg, 4);
                            ChannelInfo chInfo = s.getChannel(splitStr[0]);
                            UserInfo userInfo = new UserInfo(splitStr[1], splitStr[2], splitStr[3]);

                            mainForm.userJoinedInvoke(serverInfo, chInfo, userInfo, false);
                            break;
                        }
                    case MsgType.USER_PARTED_CH:
                        {
                            // Split into four parts, but only the channel and the second field
                            // (passed as the departing user) are used.
                            string[] splitStr = stringSplitter(msg, 4);
                            ChannelInfo chInfo = s.getChannel(splitStr[0]);

                            mainForm.userPartedInvoke(serverInfo, chInfo, splitStr[1]);
                            break;
                        }
                    case MsgType.PUBLIC_MESSAGE:
                        {
                            string[] splitStr = stringSplitter(msg, 3);
                            ChannelInfo chInfo = s.getChannel(splitStr[0]);
                            mainForm.addChMessageInvoke(serverInfo, chInfo, splitStr[1], splitStr[2], false);
                            break;
                        }
                    case MsgType.PART_CHANNEL:
                        {
                            // A part confirmed by the server clears the joined flag. That lets the
                            // CHANNEL_ENTRY branch auto-join the channel again on a later channel
                            // list if it is configured.
                            ChannelInfo chInfo = s.getChannel(msg);
                            chInfo.joined = false;

                            mainForm.partChAckInvoke(serverInfo, chInfo);
                            break;
                        }
                    case MsgType.ERROR:
                        {
                            mainForm.addServerMessageInvoke(serverInfo, "ERROR:" + msg);
                            break;
                        }
                    case MsgType.LOGIN_ATTEMPT:
                        {
                            mainForm.addServerMessageInvoke(serverInfo, "ログイン状態が割り込まれました");
                            break;
                        }
                    case MsgType.ERROR_MESSAGE:
                        {
                            mainForm.addServerMessageInvoke(serverInfo, "エラーメッセージ：" + msg);
                            break;
                        }
                    // A disconnect ordered by the server follows the same path as a user-initiated
                    // one, so disConnect's cleanup and UI notice run either way.
                    case MsgType.CLIENT_DISCONNECT:
                        {
                            disconnectC2Server(serverInfo);
                            break;
                        }
                    case MsgType.PRIVATE_MESSAGE:   //プライベートメッセージ
                        {
                            // Body is "senderNick text", with the text kept whole including its
                            // spaces.
                            string[] splitStr = stringSplitter(msg, 2);

                            // The text is compared case-insensitively with the queue control
                            // message that wantQueueRequest sends. A match goes to the upload side
                            // and is never shown as chat.
                            if (AppCommon.UL_QUEUE_MSG.ToUpper() == splitStr[1].ToUpper())
                            {
                                UploadManager.wantQueueRecv(splitStr[0]);
                                break;
                            }

                            // Private chats are keyed by the sender's nick, so all messages from
                            // one user land in the same private ChannelInfo.
                            ChannelInfo chInfo = s.getPrivChannel(splitStr[0]);
                            mainForm.addChMessageInvoke(serverInfo, chInfo, splitStr[0], splitStr[1], true);
                            break;
                        }
                    case MsgType.WHOIS_RESPONSE:    //ユーザー情報取得レスポンス
                        {
                            string[] splitStr = AppCommon.splitMessageToString(msg, 10);
                            mainForm.showUserInfoInvoke(splitStr);
                            break;
                        }
                    case MsgType.SEARCH_RESPONSE:   //検索結果を受け取る
                        {
                            string[] spStr = AppCommon.splitMessageToString(msg, 10);
                            // Fields 0, 2, 6 and 8 of the response become the file path, size
                            // text, nick and link-type code, in the order of SearchResult's
                            // constructor.
                            FormSearch.receiveSearchResponse(new SearchResult(serverInfo, spStr[0], spStr[2], spStr[6], spStr[8]));
                            break;
                        }
                    case MsgType.SEARCH_COMPLETE:
                        {
                            FormSearch.receiveSearchComplete(serverInfo);
                            break;
                        }
                    case MsgType.DOWNLOAD_ACK:      //ダウンロード開始情報
                        {
                            string[] splitStr = AppCommon.splitMessageToString(msg, 6);
                            // DownloadAckInfo reads the first six fields by position, so this
                            // split must yield at least six.
                            DownloadManager.downloadAcked(serverInfo, new DownloadAckInfo(splitStr));

                            break;
                        }
                    case MsgType.QUEUE_LIMIT_S2C:   //キュー上限を超えました
                        {
                            string[] splitStr = AppCommon.splitMessageToString(msg, 4);
                            // The four fields go through in order as they arrive. Their meaning is
                            // defined by DownloadManager.downloadQueueLimit.
                            DownloadManager.downloadQueueLimit(serverInfo, splitStr[0], splitStr[1], splitStr[2], splitStr[3]);
                            break;
                        }
                    case MsgType.CLEAR_IGNORE_LIST: //受信するダウンロード要請クリアフラグ
                        {
                            Console.WriteLine("CLEAR_IGNORE_LIST receive:" + msg);
                            break;
                        }
                    case MsgType.UPLOAD_REQUEST:        //ダウンロード要請
                        {
                            string[] splitStr = AppCommon.splitMessageToString(msg, 3);
                            UploadManager.receiveUploadRequest(serverInfo, splitStr[0], splitStr[1], splitStr[2]);
                            break;
                        }
                    case MsgType.ALTERNATE_DL_ACK:      //ダウンロード開始情報
                        {
                            string[] splitStr = AppCommon.splitMessageToString(msg, 6);
                            // All six fields are passed positionally to the upload side, which
                            // handles the alternate download.
                            UploadManager.alternateDownloadAckThread(
                                serverInfo, splitStr[0], splitStr[1], splitStr[2], splitStr[3], splitStr[4], splitStr[5]);
                            break;
                        }
                    case MsgType.BROWSE_USER_RESPONSE:  //ファイルリスト
                        {
                            string[] splitStr = AppCommon.splitMessageToString(msg, 7);
                            // Browse entries reuse SearchResult: field 1 is the path, field 3 the
                            // size and field 0 the nick. The link type is fixed to code "0"
                            // because the response carries none.
                            FormPersonalBrowse.addResult(new SearchResult(serverInfo, splitStr[1], splitStr[3], splitStr[0], "0"));

                            break;
                        }
                    case MsgType.BROWSE_USER_COMPLETE:  //ファイルリスト読み込み完了
                        {
                            string[] splitStr = AppCommon.splitMessageToString(msg, 2);
                            FormPersonalBrowse.ackComplete(serverInfo, splitStr[0]);
                            break;
                        }
                    // These kinds are consumed silently. SERVER_STATUS and LIST_CHANNEL come back
                    // as replies to the keepalive requests, and PONG_RESPONSE is only an echo.
                    case MsgType.SERVER_STATUS:     //サーバ情報？
                        break;
                    case MsgType.END_CH_USER_LIST:  //チャンネルユーザー終了
                        break;
                    case MsgType.LIST_CHANNEL:  //チャンネル一覧:ほかのところで扱っているため、ここでは扱わない
                        break;
                    case MsgType.PONG_RESPONSE: //PONGエコー
                        break;
                    // Reached for frames whose number mapped to MsgType.UNKNOWN, or for any kind
                    // with no case above. The raw number is shown because type alone would not
                    // identify it.
                    default:
                        {
                            mainForm.addServerMessageInvoke(serverInfo,
                                "不明なメッセージ種別(" + msgType.ToString() + "):" + msg);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // Errors are reported only while the connection is still up. The message box runs
                // on a separate task so the modal dialog does not stall the read loop that called
                // this method.
                if (s.isConnected)
                {
                    Task.Factory.StartNew(() =>
                    {
                        AppCommon.dumpException(e, "ハンドルできない致命的な例外 type:" + type + " msg:" + msg);
                        MessageBox.Show("ハンドルできない致命的な例外\ntype:" + type + " msg:" + msg + "\n" + e.Message + "\n" + e.StackTrace, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    });
                }
            }
        }

        /// <summary>
        /// Joins the caller's prefix, the exception message and the stack trace into one text. It
        /// goes both to the console and to the server's message pane.
        /// </summary>
        public static void serverErrMsgToScreen(ServerInfo serverInfo, String msg, Exception e)
        {
            string message = msg + "\n" + e.Message + "\n" + e.StackTrace;
            Console.WriteLine(message);
            mainForm.addServerMessageInvoke(serverInfo, message);
        }

        //検索文字たちをスペースで切る
        static string[] stringSplitter(string str, int num)
        {
            // Splits on at most num-1 spaces, and the rest of the text goes into the last slot. If
            // spaces run out early, the unfilled earlier slots stay null, e.g. ("a", 3) gives
            // [null, null, "a"]. str must not be null.
            string[] res = new string[num];
            for (int i = 0; i < num - 1; i++)
            {
                int idx = str.IndexOf(' ');
                if (idx >= 0)
                {
                    res[i] = str.Substring(0, idx);
                    str = str.Substring(idx + 1);
                }
            }
            res[num - 1] = str;
            return res;
        }

        /// <summary>
        /// Sends "channelName text" on the channel. If the connection is down, the user is told
        /// instead and nothing is queued.
        /// </summary>
        public static void c2sPublicMessage(ServerInfo serverInfo, ChannelInfo chInfo, string message)
        {
            Console.WriteLine("メッセージ処理CS [" + serverInfo.name + "](" + chInfo.name + ")[" + message + "]");
            ServerConnection s = serverConnectMap[serverInfo.index];
            if (s != null)
            {
                if (s.isConnected)
                {
                    s.sendMessage(MsgType.SEND_PUBLIC_MESSAGE, chInfo.name + " " + message);
                }
                else
                {
                    mainForm.addServerMessageInvoke(serverInfo, "エラー　メッセージ送信対象のServerConnectionが未接続");
                }
            }
            else
            {
                mainForm.addServerMessageInvoke(serverInfo, "エラー　接続対象のServerConnectionが取れない");
            }
        }

        /// <summary>
        /// Cancels any pending reconnect reservation first by clearing its key. The connect then
        /// runs on a background task so the TCP handshake does not block the caller's thread.
        /// </summary>
        public static void connectServer(ServerInfo serverInfo)
        {
            if (serverInfo.reconnectReserveKey != null)
            {
                mainForm.addServerMessageInvoke(serverInfo, "再接続予約を取り消します");
                serverInfo.reconnectReserveKey = null;
            }
            Task.Factory.StartNew(() =>
            {
                Console.WriteLine("接続開始依頼 [" + serverInfo.name + "]");
                serverInfo.reconnectControlFlg = true;
                ServerConnection s = serverConnectMap[serverInfo.index];
                if (s != null)
                {
                    // connect sets isConnected before the socket opens, so a second connect
                    // request that arrives during the handshake is refused here as already
                    // connected.
                    if (!s.isConnected)
                    {
                        mainForm.addServerMessageInvoke(serverInfo, serverInfo.name + "　接続します");
                        s.connect();
                    }
                    else
                    {
                        mainForm.addServerMessageInvoke(serverInfo, "エラー　対象は接続済み");
                    }
                }
                else
                {
                    mainForm.addServerMessageInvoke(serverInfo, "エラー　接続対象のServerConnectionが取れない");
                }
            });
        }

        public static Boolean checkServerIsConnected(ServerInfo serverInfo)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            return s != null && s.isConnected;
        }

        /// <summary>
        /// Client-initiated disconnect. disConnect itself tells the form through
        /// disconnectS2Client, so callers do not need to.
        /// </summary>
        public static void disconnectC2Server(ServerInfo serverInfo)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            s.disConnect();
        }

        /// <summary>
        /// The single place where a connection teardown reaches the UI. ServerConnection.disConnect
        /// calls it at the end.
        /// </summary>
        public static void disconnectS2Client(ServerInfo serverInfo)
        {
            mainForm.disconnectInvoke(serverInfo);
        }

        /// <summary>
        /// Clears a pending reconnect reservation like connectServer does, then drops the map
        /// entry. Afterwards, helpers that index the map directly throw for this server.
        /// </summary>
        public static void removeServerInfo(ServerInfo serverInfo)
        {
            if (serverInfo.reconnectReserveKey != null)
            {
                mainForm.addServerMessageInvoke(serverInfo, "再接続予約を取り消します");
                serverInfo.reconnectReserveKey = null;
            }
            if (serverConnectMap.ContainsKey(serverInfo.index))
            {
                lock (serverConnectMap)
                {
                    serverConnectMap.Remove(serverInfo.index);
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a connection is already registered under the
        /// same index.
        /// </summary>
        public static void addServerInfo(ServerInfo serverInfo)
        {
            Console.WriteLine("鯖情報追加 [" + serverInfo.name + "]");
            serverConnectMap.Add(serverInfo.index, new ServerConnection(serverInfo));
        }

        /// <summary>
        /// Fire-and-forget: the channel counts as joined only when JOIN_ACK comes back through
        /// s2cMessage.
        /// </summary>
        public static void joinCh(ServerInfo serverInfo, string chName)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            s.sendMessage(MsgType.JOIN_CHANNEL, chName);
        }

        public static void partChC2Server(ServerInfo serverInfo, string chName)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            s.sendMessage(MsgType.PART_CHANNEL, chName);
        }

        public static void whoisC2Server(ServerInfo serverInfo, string userName)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            s.sendMessage(MsgType.WHOIS_REQUEST, userName);
        }

        /// <summary>
        /// Creates the private channel on first use, so the returned value is never null for a
        /// registered server.
        /// </summary>
        public static ChannelInfo getPrivChatChannelInfo(ServerInfo serverInfo, String userName)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            return s.getPrivChannel(userName);
        }

        /// <summary>
        /// Echoes the outgoing text into the local view first, with the own user name as sender. It
        /// then sends "peerNick text", since a private channel's name is the peer's nick.
        /// </summary>
        public static void c2sPrivateMessage(ServerInfo serverInfo, ChannelInfo chInfo, string message)
        {
            mainForm.addChMessageInvoke(serverInfo, chInfo, serverInfo.user, message, true);

            ServerConnection s = serverConnectMap[serverInfo.index];
            s.sendMessage(MsgType.PRIVATE_MESSAGE, chInfo.name + " " + message);
        }

        /// <summary>
        /// Returns null rather than throwing when the index is unknown, unlike most helpers here.
        /// </summary>
        public static ServerInfo getServerInfoByIndex(string serverIndex)
        {
            if (serverConnectMap.ContainsKey(serverIndex))
            {
                return serverConnectMap[serverIndex].serverInfo;
            }
            return null;
        }

        /// <summary>
        /// Null when the server is unknown or no public channel has that index.
        /// </summary>
        public static ChannelInfo getChInfoByIndex(string serverIndex, String chIndex)
        {
            if (serverConnectMap.ContainsKey(serverIndex))
            {
                return serverConnectMap[serverIndex].getChannelByIndex(chIndex);
            }
            return null;
        }

        /// <summary>
        /// Builds a fresh array of servers whose connection currently has isLogined set. Later
        /// logins or logouts do not change an array already returned.
        /// </summary>
        public static ServerInfo[] getLoginedServerInfoList()
        {
            List<ServerInfo> loginedServerInfoList = new List<ServerInfo>();
            foreach (string svrIndex in serverConnectMap.Keys)
            {
                if (serverConnectMap[svrIndex].isLogined)
                {
                    loginedServerInfoList.Add(serverConnectMap[svrIndex].serverInfo);
                }
            }
            return loginedServerInfoList.ToArray();
        }

        /// <summary>
        /// 検索リクエスト
        /// </summary>
        /// <param name="info"></param>
        public static void searchRequest(SearchKeyInfo info)
        {
            // The request goes only to the servers in info.targetServers. A server that is no
            // longer logged in drops it inside sendMessage.
            foreach (ServerInfo target in info.targetServers)
            {
                serverConnectMap[target.index].sendMessage(MsgType.SEARCH_REQUEST, info.toRequestString());
            }
        }

        /// <summary>
        /// ダウンロード要求
        /// </summary>
        public static void downloadRequest(DownloadTaskInfo task)
        {
            ServerConnection s = serverConnectMap[task.serverInfo.index];
            // The path is sent in double quotes so a path with spaces stays one field, e.g. nick
            // "dir\a b.txt".
            s.sendMessage(MsgType.DOWNLOAD_REQUEST, task.searchResult.nick + " \"" + task.searchResult.filepath + "\"");
        }

        /// <summary>
        /// ダウンロード受理後、ポート確立したので、ダウンロード開始
        /// </summary>
        public static void downloadStart(DownloadTaskInfo task)
        {
            ServerConnection s = serverConnectMap[task.serverInfo.index];
            // Empty body: the server tells the transfer apart from the connection alone, since no
            // identifier is sent.
            s.sendMessage(MsgType.DOWNLOAD_START, "");
        }

        /// <summary>
        /// ダウンロード完了
        /// </summary>
        public static void downloadComplete(DownloadTaskInfo task)
        {
            ServerConnection s = serverConnectMap[task.serverInfo.index];
            s.sendMessage(MsgType.DOWNLOAD_COMPLETE, "");
        }

        /// <summary>
        /// 共有ファイル通知要求
        /// </summary>
        public static void notifyShareFile(ServerInfo serverInfo, String filePath, long fileSize)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            // Builds "\"path\" md5 size" plus three fixed trailing fields sent as they stand. The
            // size is the decimal byte count passed in.
            String msg = "\"" + filePath + "\" " + AppCommon.DUMMY_MD5 + " " + fileSize + " 24 16000 600";

            s.sendMessage(MsgType.NOTIFY_SHARED_FILE, msg);
        }

        /// <summary>
        /// 共有ファイルの削除要求
        /// </summary>
        public static void removeFile(ServerInfo serverInfo, String filePath)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            // Withdraws a single shared path, quoted the same way as when it was announced.
            s.sendMessage(MsgType.REMOVE_SHARED_FILE, "\"" + filePath + "\"");
        }

        /// <summary>
        /// 全ての共有ファイルの削除要求
        /// </summary>
        public static void unShareAllFiles(ServerInfo serverInfo)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            s.sendMessage(MsgType.UNSHARE_ALL_FILES, "");
        }


        /// <summary>
        /// 回線速度応答
        /// </summary>
        public static void changeLinkSpeed(ServerInfo serverInfo)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            // Sends the configured link type code unchanged.
            s.sendMessage(MsgType.CHANGE_LINK_SPEED, AppCommon.setting.linktype);
        }

        /// <summary>
        /// データポート変更
        /// </summary>
        public static void changeDataPort(ServerInfo serverInfo)
        {
            // Reports the local port on which shared files are served, the same value connect puts
            // into the login when sharing is enabled.
            string port = AppCommon.setting.shareWaitPort.ToString();
            ServerConnection s = serverConnectMap[serverInfo.index];
            s.sendMessage(MsgType.CHANGE_DATA_PORT, port);
        }

        public static void sendShareFileList(ServerInfo serverInfo, string message)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            // The message is sent as given, so the caller has to build the whole list body.
            s.sendMessage(MsgType.ADD_FILE_BY_DIR, message);
        }

        /// <summary>
        /// ダウンロード要求
        /// </summary>
        public static void wantQueueRequest(DownloadTaskInfo task)
        {
            ServerConnection s = serverConnectMap[task.serverInfo.index];
            // Sent as an ordinary private message. The receiving client's PRIVATE_MESSAGE branch
            // recognises the text and hands it to its upload side instead of showing it.
            s.sendMessage(MsgType.PRIVATE_MESSAGE, task.searchResult.nick + " " + AppCommon.UL_QUEUE_MSG);
        }

        /// <summary>
        /// アップロード 要求受理
        /// </summary>
        public static void acceptUploadRequest(UploadTaskInfo task)
        {
            ServerConnection s = serverConnectMap[task.serverInfo.index];
            // Accepts a peer's upload request, echoing the requester and the quoted path.
            s.sendMessage(MsgType.UPLOAD_REQUEST_ACK, task.user + " \"" + task.filePath + "\"");
        }

        /// <summary>
        /// アップロード接続開始
        /// </summary>
        public static void uploadingStart(UploadTaskInfo task)
        {
            ServerConnection s = serverConnectMap[task.serverInfo.index];
            s.sendMessage(MsgType.UPLOAD_START, "");
        }

        /// <summary>
        /// アップロード完了
        /// </summary>
        public static void uploadComplete(UploadTaskInfo task)
        {
            ServerConnection s = serverConnectMap[task.serverInfo.index];
            s.sendMessage(MsgType.UPLOAD_COMPLETE, "");
        }

        /// <summary>
        /// 上限キュー制限を通知
        /// </summary>
        public static void uploadQueueLimit(ServerInfo serverInfo, string nick, string filePath, string waitNum)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            // Two frames are sent in this order: first PONG_RESPONSE carrying the nick, then the
            // queue-limit notice with nick, quoted path and wait count.
            s.sendMessage(MsgType.PONG_RESPONSE, nick);
            s.sendMessage(MsgType.QUEUE_LIMIT_C2S, nick + " \"" + filePath + "\" " + waitNum);
        }

        /// <summary>
        /// 代替ダウンロード要求
        /// </summary>
        public static void altDownloadRequest(ServerInfo serverInfo, DownloadAckInfo ackInfo)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            // Asks for an alternate download of the file from an earlier acknowledgement,
            // addressed to the same nick.
            String msg = ackInfo.nick + " \"" + ackInfo.filepath + "\"";
            s.sendMessage(MsgType.ALTERNATE_DL_REQ, msg);
        }

        /// <summary>
        /// ユーザー個別参照要求
        /// </summary>
        public static void browseUserRequest(ServerInfo serverInfo, string nick)
        {
            ServerConnection s = serverConnectMap[serverInfo.index];
            s.sendMessage(MsgType.BROWSE_USER_REQ, nick);
        }
    }

    /// <summary>
    /// State of one server link: socket stream, login flag, channel caches, and the two background
    /// tasks started by connect. The connection object can be reused: connect may be called again
    /// after disConnect.
    /// </summary>
    class ServerConnection
    {
        /// <summary>
        /// Set before the socket opens and cleared under sendLock by disConnect. The background
        /// loops poll it to know when to stop.
        /// </summary>
        public bool isConnected;
        public ServerInfo serverInfo;
        private NetworkStream stream;
        private CancellationTokenSource keepaliveThreadCts;
        private CancellationTokenSource readThreadCts;
        /// <summary>
        /// Set only by the LOGIN_ACK branch in s2cMessage and cleared by disConnect. While false,
        /// sendMessage passes only messages flagged as pre-login.
        /// </summary>
        public bool isLogined;
        /// <summary>
        /// Public channels keyed by name. disConnect clears them, so a reconnect starts with fresh
        /// ChannelInfo objects.
        /// </summary>
        private Dictionary<string, ChannelInfo> publicChannels = new Dictionary<string, ChannelInfo>();
        /// <summary>
        /// Private chats keyed by peer nick. Kept apart from public channels so a user and a
        /// channel with the same name do not collide, and not cleared on disconnect.
        /// </summary>
        private Dictionary<string, ChannelInfo> privateChannels = new Dictionary<string, ChannelInfo>();
        /// <summary>
        /// Serialises writes to the stream and ties them to the isConnected flag, so disConnect
        /// cannot flip the flag while a frame is half written.
        /// </summary>
        private object sendLock = new object();

        public ServerConnection(ServerInfo serverInfo)
        {
            this.serverInfo = serverInfo;
        }

        /// <summary>
        /// Get-or-create: an unknown name always gets a new entry, so the result is never null.
        /// </summary>
        public ChannelInfo getChannel(string chName)
        {
            if (!publicChannels.ContainsKey(chName))
            {
                ChannelInfo chInfo = new ChannelInfo(chName);
                publicChannels.Add(chName, chInfo);
            }
            return publicChannels[chName];
        }

        /// <summary>
        /// Linear search over public channels comparing their index field. Returns null when
        /// nothing matches.
        /// </summary>
        public ChannelInfo getChannelByIndex(string index)
        {
            foreach (string chName in publicChannels.Keys)
            {
                if (index.CompareTo(publicChannels[chName].index) == 0)
                {
                    return publicChannels[chName];
                }
            }
            return null;
        }

        /// <summary>
        /// Get-or-create like getChannel, but marks the new entry as a private-message channel.
        /// </summary>
        public ChannelInfo getPrivChannel(string userName)
        {
            if (!privateChannels.ContainsKey(userName))
            {
                ChannelInfo chInfo = new ChannelInfo(userName);
                chInfo.isPrivateMsgCh = true;
                privateChannels.Add(userName, chInfo);
            }
            return privateChannels[userName];
        }

        /// <summary>
        /// Frame layout: 2 bytes body length, 2 bytes type, then the encoded body. Each number is
        /// the low two bytes of BitConverter output, which is little-endian on usual Windows hosts.
        /// E.g. a 3-byte body with type value 5 gives 03 00 05 00 then the body. Only the low 16
        /// bits of each are kept.
        /// </summary>
        private byte[] toSendBytes(MsgType type, string body)
        {
            byte[] typeBytes = BitConverter.GetBytes((int)type);

            byte[] encBody = ServerManager.ENC_SJIS.GetBytes(body);
            byte[] sizeBytes = BitConverter.GetBytes(encBody.Length);

            MemoryStream sendStream = new MemoryStream();
            sendStream.Write(sizeBytes, 0, 1);
            sendStream.Write(sizeBytes, 1, 1);

            sendStream.Write(typeBytes, 0, 1);
            sendStream.Write(typeBytes, 1, 1);

            sendStream.Write(encBody, 0, encBody.Length);

            return sendStream.ToArray();
        }

        public void sendMessage(MsgType type, string body, bool beforeLoginMsg = false)
        {
            if (!isConnected || stream == null)
            {
                return;
            }

            // Encoding happens before taking the lock so the lock is held only for the write.
            byte[] sendBytes = toSendBytes(type, body);

            lock (sendLock)
            {
                // The state is checked again inside the lock because disConnect or another sender
                // may have changed it since the first check. Messages sent before login are
                // dropped silently unless beforeLoginMsg is set.
                if (!isConnected || stream == null || (!isLogined && !beforeLoginMsg))
                {
                    return;
                }

                //送信
                stream.Write(sendBytes, 0, sendBytes.Length);
                // Any IOException from the write or flush propagates to the caller, since nothing
                // is caught here.
                stream.Flush();
            }
        }

        public void connect()
        {
            try
            {
                // Marking the link connected before the TCP handshake lets the login below get
                // past sendMessage's connected check. If the connect throws, the outer catch
                // resets it through disConnect.
                this.isConnected = true;
                TcpClient tcp = new TcpClient(serverInfo.host, serverInfo.port);
                this.stream = tcp.GetStream();

                //ログイン要求
                string dataArea = "0";
                // With sharing off, the login carries "0" for both the data port and the link
                // type.
                string linetypeCd = "0";
                if (AppCommon.setting.enableShare)
                {
                    dataArea = AppCommon.setting.shareWaitPort.ToString();
                    linetypeCd = AppCommon.setting.linktype;
                }
                string msg = serverInfo.user + " " + serverInfo.pass + " "
                        + dataArea + " \"MineLia 0.09.910\" " + linetypeCd;
                // The only send flagged as pre-login, since isLogined is still false until
                // LOGIN_ACK arrives.
                this.sendMessage(MsgType.LOGIN_REQ, msg, true);

                this.keepaliveThreadCts = new CancellationTokenSource();
                CancellationToken keepaliveToken = this.keepaliveThreadCts.Token;
                // Passing the token to StartNew only stops the task from starting if it is already
                // cancelled. The loop itself checks keepaliveToken to exit.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        while (this.isConnected && !keepaliveToken.IsCancellationRequested)
                        {
                            // Every 60 seconds, once logged in, this sends a status and
                            // channel-list request that also serves as a keepalive. The loop
                            // notices a disconnect only after its sleep ends; the token set by
                            // disConnect ends it even when a new connection is up by then.
                            Thread.Sleep(AppCommon.KEEP_ALIVE_INTERVAL);
                            if (this.isLogined && !keepaliveToken.IsCancellationRequested)
                            {
                                this.sendMessage(MsgType.SERVER_STATUS, "");
                                this.sendMessage(MsgType.LIST_CHANNEL, ""); //キーアライブを兼ねて、一覧要求する
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors during a teardown already under way are ignored. Otherwise the
                        // link is reported and closed.
                        if (this.isConnected)
                        {
                            ServerManager.serverErrMsgToScreen(this.serverInfo, "エラー(3)：", e);
                            this.disConnect();
                        }
                    }
                }, this.keepaliveThreadCts.Token);


                //受信
                Byte[] readBytes = new Byte[102400];
                // The buffer and readLen are captured by the single read task and not shared with
                // any other task.
                int readLen = -1;
                // Created before the read task starts, and replaced by checkReadMsg each time a
                // frame is consumed.
                this.readMemoryStream = new MemoryStream();
                readThreadCts = new CancellationTokenSource();
                // The read loop ignores its token. It ends when Read returns 0 or throws.
                // disConnect closes the stream, which breaks a blocked Read, and the catch then
                // finds isConnected false and stays quiet.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        while (this.isConnected)
                        {
                            // A read of 0 bytes means the peer closed the connection, so the
                            // connection is closed here and the UI is told at once.
                            readLen = this.stream.Read(readBytes, 0, readBytes.Length);
                            if (readLen <= 0)
                            {
                                Console.WriteLine("readスレッドdebug＠len=" + readLen);
                                if (this.isConnected)
                                {
                                    this.disConnect();
                                }
                                break;
                            }

                            // Appends at the end, because checkReadMsg leaves the buffer
                            // positioned wherever its last read or copy stopped.
                            this.readMemoryStream.Seek(0, SeekOrigin.End);
                            this.readMemoryStream.Write(readBytes, 0, readLen);

                            if (this.isConnected)
                            {
                                this.checkReadMsg();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        if (this.isConnected)
                        {
                            ServerManager.serverErrMsgToScreen(this.serverInfo, "エラー(1)：", e);
                            this.disConnect();
                        }
                    }
                    Console.WriteLine("readスレッドdebug＠readスレッド終了");

                }, this.readThreadCts.Token);
            }
            catch (Exception e)
            {
                ServerManager.serverErrMsgToScreen(this.serverInfo, "エラー(2)：", e);
                this.disConnect();
            }
        }

        //読み込み済みかチェックする

        private MemoryStream readMemoryStream;

        /// <summary>
        /// Extracts as many complete frames as the buffer holds. Each is dispatched in arrival
        /// order, and the leftover bytes become the new buffer. A partial frame stays buffered
        /// until more data arrives.
        /// </summary>
        private void checkReadMsg()
        {
            while (this.readMemoryStream.Length >= 4)
            {
                this.readMemoryStream.Seek(0, SeekOrigin.Begin);

                byte[] headBytes = new byte[4];
                this.readMemoryStream.Read(headBytes, 0, headBytes.Length);

                //サイズ
                byte[] sizeBytes = new byte[4] { headBytes[0], headBytes[1], 0, 0 };
                // The upper two bytes are zero-filled, so bodySize is between 0 and 65535. A
                // zero-length body is valid and dispatched with an empty array.
                int bodySize = BitConverter.ToInt32(sizeBytes, 0);

                //メッセージ種別
                byte[] typeBytes = new byte[4] { headBytes[2], headBytes[3], 0, 0 };
                int msgType = BitConverter.ToInt32(typeBytes, 0);

                // E.g. a header announcing 10 body bytes with only 6 buffered (10 total) returns
                // here. The bytes stay untouched and the whole frame is re-read after the next
                // append.
                if (bodySize > this.readMemoryStream.Length - 4)
                {
                    //メッセージ未転送
                    Console.WriteLine("readスレッドdebug＠メッセージ不足で戻る　type[" + msgType + "] size:" + bodySize + "/" + this.readMemoryStream.Length);
                    return;
                }

                //ヘッダー種別文字列の逆引き
                Array types = Enum.GetValues(typeof(MsgType));
                MsgType type = MsgType.UNKNOWN;
                // Maps the number to its MsgType by scanning the enum's values. A number that
                // matches no member stays MsgType.UNKNOWN and ends up in s2cMessage's default
                // branch.
                foreach (int i in types)
                {
                    if (msgType == i)
                    {
                        type = (MsgType)i;
                    }
                }
                //ボディ切り出し
                byte[] bodyBytes = new byte[bodySize];
                this.readMemoryStream.Read(bodyBytes, 0, bodyBytes.Length);

                // Dispatch runs synchronously on the read task, so a slow handler delays reading
                // from the socket.
                ServerManager.s2cMessage(this.serverInfo, type, bodyBytes, msgType);

                //残データ付け替え
                MemoryStream ms = new MemoryStream();
                Byte[] tmpBytes = new Byte[1024];
                int tmpLen = -1;
                while ((tmpLen = this.readMemoryStream.Read(tmpBytes, 0, tmpBytes.Length)) > 0)
                {
                    ms.Write(tmpBytes, 0, tmpLen);
                }
                this.readMemoryStream = ms;
            }
        }

        /// <summary>
        /// May be called from the UI, the read task or the keepalive task, and can run more than
        /// once. Null checks make the repeated cleanup harmless, though the form is notified each
        /// time.
        /// </summary>
        public void disConnect()
        {
            lock (this.sendLock)
            {
                // Cleared under sendLock so it waits for any write in progress. Senders that
                // arrive later see false and skip the stream that is about to close.
                this.isConnected = false;
            }
            this.isLogined = false;
            // Only public channels are dropped. Private chat history objects survive for the next
            // connection.
            publicChannels.Clear();

            if (this.stream != null)
            {
                // Closing the stream is what wakes the read task out of a blocking Read.
                this.stream.Close();
                this.stream = null;
            }
            if (this.keepaliveThreadCts != null)
            {
                // Cancelling lets the keepalive loop exit after its current sleep even if a new
                // connect has set isConnected again by then.
                this.keepaliveThreadCts.Cancel();
                this.keepaliveThreadCts = null;
            }
            if (this.readThreadCts != null)
            {
                this.readThreadCts.Cancel();
                this.readThreadCts = null;
            }
            ServerManager.disconnectS2Client(this.serverInfo);
        }
    }

    /// <summary>
    /// 検索条件
    /// </summary>
    public class SearchKeyInfo
    {
        /// <summary>
        /// An array although the constructor stores exactly one keyword. toRequestString handles
        /// any number of them.
        /// </summary>
        public string[] keywords;
        public ServerInfo[] targetServers;

        public SearchKeyInfo(ServerInfo[] targetServers, string keyword)
        {
            this.keywords = new string[] { keyword };
            this.targetServers = targetServers;
        }

        /// <summary>
        /// リクエスト形式に変換
        /// </summary>
        public string toRequestString()
        {
            string res = "";
            foreach (String keyword in this.keywords)
            {
                if (res.Length > 0)
                {
                    res = res + " ";
                }
                res = res + "FILENAME CONTAINS \"" + keyword + "\"";
            }
            return res;
        }
    }

    /// <summary>
    /// 検索リクエストのレスポンス
    /// </summary>
    public class SearchResult
    {
        public ServerInfo serverInfo;
        public string filepath;
        public string filename;
        public string sizeStr;
        /// <summary>
        /// Stays 1 when the size text cannot be parsed as a number.
        /// </summary>
        public long sizeNum = 1;
        public string nick;
        public string linktype;

        /// <summary>
        /// The size is parsed to a long and sizeStr is reformatted with the shared size format. On
        /// a FormatException the raw text is kept. Only FormatException is caught, so a value too
        /// large for a long, or a null size, throws out of the constructor.
        /// </summary>
        public SearchResult(ServerInfo serverInfo, string filePath, string fileSizeStr, string nick, string linkTypeCode)
        {
            this.serverInfo = serverInfo;
            this.filepath = filePath;
            this.filename = AppCommon.filePath2FileName(filePath);
            this.sizeStr = fileSizeStr;
            try
            {
                this.sizeNum = long.Parse(this.sizeStr);
                this.sizeStr = this.sizeNum.ToString(AppCommon.FILE_SIZE_FORMAT);
            }
            catch (FormatException)
            {
                Console.WriteLine("不正サイズ：" + this.sizeStr);
            }
            this.nick = nick;
            // Stores the readable link type converted from the code, not the code itself.
            this.linktype = AppCommon.code2LinkType(linkTypeCode);
        }
    }

    /// <summary>
    /// ダウンロード開始情報
    /// DL_OK|OKコード|複数投げかけた結果、最終的に呼び出しをおこなったパソコンのnick|呼び出しをおこなったパソコンのIP|呼び出しをおこなったSSのPort|ファイル名|
    /// MD5|ダウンロード側回線速度|(空欄)
    /// </summary>
    public class DownloadAckInfo
    {
        public string nick;
        public string ip;
        public string port;
        /// <summary>
        /// Not filled in by the constructor, so it stays -1 unless set elsewhere. The port is kept
        /// as text in port.
        /// </summary>
        public Int32 portNum = -1;
        public string filepath;
        public string md5;
        public string linespeed;

        /// <summary>
        /// Takes the fields by position: 0 nick, 1 ip, 2 port, 3 path, 4 md5, 5 link-type code. An
        /// array shorter than six elements throws IndexOutOfRangeException.
        /// </summary>
        public DownloadAckInfo(string[] msg)
        {
            this.nick = msg[0];
            this.ip = msg[1];
            this.port = msg[2];
            this.filepath = msg[3];
            this.md5 = msg[4];
            this.linespeed = AppCommon.code2LinkType(msg[5]);
        }
    }
}
