/*
 * Serves a small password-protected web view of the chat logs held in a shared log store, and lets
 * a browser post messages to a channel. start runs a background accept loop that hands each
 * connection to procClient on its own task. procClient reads the raw request until
 * isRequestComplete reports that the headers and body have arrived, then parses it with
 * RequestData and checks Basic credentials against the settings. It next applies any POSTed
 * channel switch, message or row count, and builds the reply through getProcess. Each client IP
 * address maps to one HttpSessionKey in sessionKeyMap, which holds the chosen channel and row
 * count and is shared, under a lock, by concurrent requests. Pages form a frameset whose frames
 * come from getInputPage and getChatPage, styled by a CSS file that getCssPage reads or generates.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Drawing;
using System.Security;
using System.Text.RegularExpressions;

namespace MineLia
{
    // HTTPD簡易実装
    class Httpd
    {
        /// <summary>
        /// Prefix of the submit-button names for switching channels. getInputPage builds each name
        /// as this prefix, the server index, CHGCH_SPLIT and the channel index, and procClient
        /// takes it apart again: chgch_1_2 gives server 1 and channel 2.
        /// </summary>
        const string CHGCH_KEY = "chgch_";
        const char CHGCH_SPLIT = '_';

        /// <summary>
        /// RequestData uppercases header names before storing them, so this key must stay uppercase
        /// to be found.
        /// </summary>
        const string AUTH_KEY = "AUTHORIZATION";
        /// <summary>
        /// Used both as the name of the row-count field in the input form and as the POST key that
        /// procClient reads back. Post keys are not case-folded, so both spellings must match
        /// exactly.
        /// </summary>
        const string VIEW_ROW = "VIEW_ROW";
        /// <summary>
        /// Request URLs are uppercased before routing in getProcess, so these paths must be
        /// uppercase; /input and /Input both reach the input page.
        /// </summary>
        const string INPUT_URL = "/INPUT";
        const string CHAT_URL = "/CHAT";
        /// <summary>
        /// A relative file name, so it is looked up in the process's current working directory.
        /// </summary>
        const string CSS_FILENAME = "httpd.css";
        const string CSS_URL = "/HTTPD.CSS";

        // POSTデータキー
        const string KEY_SEND_TEXT = "SEND_TXT";

        // チャンネルのログ
        private Dictionary<string, Dictionary<string, List<HttpdAddMsgLog>>> logstore;

        // シングルトン
        private Httpd(Dictionary<string, Dictionary<string, List<HttpdAddMsgLog>>> httpdLogStore)
        {
            // Only the reference is stored, so entries the caller adds to the store later appear
            // on the next page build.
            this.logstore = httpdLogStore;
        }

        public static Httpd instance = null;
        private static object lockkey = new object();
        public static Httpd getInstance(Dictionary<string, Dictionary<string, List<HttpdAddMsgLog>>> httpdLogStore)
        {
            // Only the first call creates the server and keeps its log store; the argument of any
            // later call is ignored. The lock makes concurrent first calls end with a single
            // instance.
            lock (lockkey)
            {
                if (instance == null)
                {
                    instance = new Httpd(httpdLogStore);
                }
            }
            return instance;
        }

        // 稼働中フラグ
        private bool alive;

        // 待受ソケット
        private TcpListener listener;

        // IPとチャンネルのセッション情報の対応テーブル
        // インデックスはAPIにより変わる可能性がある
        private Dictionary<string, HttpSessionKey> sessionKeyMap = new Dictionary<string, HttpSessionKey>();

        // チャンネルのセッション情報
        private class HttpSessionKey
        {
            // サーバインデックス
            public string svrIndex;
            // チャンネルインデックス
            public string chIndex;
            // サーバ情報
            public ServerInfo serverInfo;
            // チャンネル情報
            public ChannelInfo chInfo;

            // ログ行数
            public int reloadNum = 30;

            /// <summary>
            /// Holds one channel choice per client address. reloadNum starts at 30 for every new
            /// key, so a client shows 30 rows until it posts VIEW_ROW.
            /// </summary>
            public HttpSessionKey(string svrIndex, string chIndex, ServerInfo serverInfo, ChannelInfo chInfo)
            {
                this.svrIndex = svrIndex;
                this.chIndex = chIndex;
                this.serverInfo = serverInfo;
                this.chInfo = chInfo;
            }
        }

        // リクエストデータパース用構造
        private class RequestData
        {
            // GET / POST など
            public string command = "";
            // URL
            public string requrl = "";

            // リクエストパラメータをValueKeyMapにしたもの
            public Dictionary<string, string> paramMap = new Dictionary<string, string>();

            // POSTリクエストでデータが入っていた場合に
            // KVにパースしてセットしておく
            public Dictionary<string, string> postDataMap = new Dictionary<string, string>();

            // 生リクエストを構造化する
            public RequestData(string reqStr)
            {
                // Carriage returns are dropped so that CRLF and bare-LF requests split into the
                // same lines; the blank line between headers and body becomes an empty row.
                reqStr = reqStr.Replace("\r", "");
                string[] rows = reqStr.Split('\n');

                // A request of one line or less leaves command and requrl empty, and getProcess
                // then routes it to the top page.
                if (rows.Length > 1)
                {
                    // The request line must hold a space after its first character; for "GET /chat
                    // HTTP/1.1" the command becomes GET and the URL /CHAT.
                    if (rows[0].IndexOf(" ") > 0)
                    {
                        string[] requestLine = rows[0].Split(' ');
                        if (requestLine.Length > 1)
                        {
                            command = requestLine[0].ToUpper();
                            requrl = requestLine[1].ToUpper();
                            Console.WriteLine("(" + command + ")(" + requrl + ")");
                        }
                    }
                }

                // Lines after the first are sorted by shape: a line with a colon after its first
                // character is a header, and any other non-empty line is read as form data.
                for (int i = 1; i < rows.Length; i++)
                {
                    // :の文字位置
                    int aPos = rows[i].IndexOf(":");
                    if (aPos > 0)
                    {
                        string key = rows[i].Substring(0, aPos);
                        key = key.ToUpper();
                        string val = rows[i].Substring(aPos + 1);
                        if (val.StartsWith(" "))
                        {
                            val = val.Substring(1);
                        }
                        // The scheme word is stripped, case-insensitively, when present, and the
                        // rest is decoded as base64. Text that is not valid base64 makes
                        // Convert.FromBase64String throw, which ends the request in procClient's
                        // catch.
                        if (key.CompareTo(AUTH_KEY) == 0)
                        {
                            if (val.Length > 8 && "BASIC " .CompareTo(val.Substring(0, 6).ToUpper()) == 0)
                            {
                                val = val.Substring(6);
                            }
                            byte[] decoded = Convert.FromBase64String(val);
                            // The decoded bytes are read as Shift_JIS, giving the user:password
                            // text that procClient splits.
                            val = AppCommon.ENC_SJIS.GetString(decoded);
                        }
                        // The authorization value is masked in the console log so the password is
                        // not printed.
                        Console.WriteLine("p[" + key + "=" + (key.CompareTo(AUTH_KEY) == 0 ? "****" : val) + "]");
                        // Dictionary.Add throws on a repeated key, so a header sent twice aborts
                        // the request through procClient's catch.
                        paramMap.Add(key, val);
                    }
                    else
                    {
                        // Form data such as SEND_TXT=hi&VIEW_ROW=30 splits at '&' into two pairs.
                        // Only values are URL-decoded; keys are stored as sent.
                        if (rows[i].Length > 0)
                        {
                            string[] split1 = new string[] { rows[i] };
                            if (rows[i].IndexOf("&") > 0)
                            {
                                // &で区切る
                                split1 = rows[i].Split('&');
                            }

                            foreach (string v1 in split1)
                            {
                                string key1 = v1;
                                string val1 = v1;
                                // A piece with no '=' after its first character is stored with the
                                // whole piece as both key and value.
                                int aPos1 = v1.IndexOf("=");
                                if (aPos1 > 0)
                                {
                                    key1 = v1.Substring(0, aPos1);
                                    val1 = v1.Substring(aPos1 + 1);
                                    // Values are decoded as Shift_JIS, the charset declared by the
                                    // pages that post this form.
                                    val1 = Httpd.UrlDecode(val1, AppCommon.ENC_SJIS);

                                }
                                Console.WriteLine("b[" + key1 + "][" + val1 + "]");
                                // A repeated form key throws here, just as a repeated header does.
                                postDataMap.Add(key1, val1);
                            }
                        }
                    }
                }

            }

        }

        // Httpd起動
        public void start()
        {
            Console.WriteLine("Httpd.start");

            // Calling start while already running only logs and returns, so it does not open a
            // second listener.
            if (this.alive)
            {
                Console.WriteLine("HTTPD：実行中");
                return;
            }

            Console.WriteLine("HTTPD：サーバースレッドを開始します");

            int port = AppCommon.setting.httpdPort;

            this.alive = true;
            // The whole server runs in one background task. An outer loop reopens the listener
            // after a failure, and an inner loop accepts connections; both end once alive turns
            // false. After an error, or after stopping, the task sleeps ten seconds before it
            // checks the loop condition again.
            Task.Factory.StartNew(() => {
                while (this.alive)
                {
                    try
                    {
                        // A fresh listener is created on each outer pass, bound to all local
                        // addresses on the configured port.
                        listener = new TcpListener(IPAddress.Any, port);
                        listener.Start();

                        Console.WriteLine("HTTPD：サーバスレッド　Port{0}のListenを開始しました。", port);

                        while (this.alive)
                        {
                            //TcpClientが接続要求をしてくるまで待機
                            TcpClient client = listener.AcceptTcpClient();
                            // procClient only queues the work on another task and returns, so a
                            // slow client does not hold up the next accept.
                            this.procClient(client);
                        }

                        listener.Stop();
                        Console.WriteLine("HTTPD：サーバスレッド　Listenerを閉じました。");

                    }
                    catch (Exception e)
                    {
                        // stop closes the listener, which makes AcceptTcpClient throw. That
                        // exception is expected, so it is reported only while the server is still
                        // meant to be alive.
                        if (this.alive)
                        {
                            AppCommon.dumpException(e, "HTTPD：サーバスレッドで例外が発生しました");
                        }
                    }
                    // 10秒待って再試行
                    System.Threading.Thread.Sleep(10000);

                }
            });

        }



        public void stop()
        {
            Console.WriteLine("Httpd.stop");
            // alive is cleared before the listener is closed, so the accept exception this causes
            // in start is not reported as an error; any error from Stop itself is swallowed.
            this.alive = false;
            //Listenしているソケットを閉じる
            try
            {
                if (listener != null)
                {
                    listener.Stop();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles one connection from start to finish on its own task, and closes the TcpClient on
        /// both the success and the failure path.
        /// </summary>
        private void procClient(TcpClient tcpClient)
        {
            Task.Factory.StartNew(() =>
            {
                bool exHandleFlg = true;
                try
                {
                    // The remote IP address, without the port, is the session key. Every browser
                    // behind one address therefore shares one channel choice and one row count.
                    string ipAddr = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address.ToString();

                    Console.WriteLine("HTTPD：クライアントが接続しました。[" + ipAddr + "]");
                    
                    //NetworkStreamを取得
                    NetworkStream ns = tcpClient.GetStream();

                    //クライアントから送られたデータを受信
                    MemoryStream ms = new MemoryStream();
                    byte[] resBytes = new byte[256];
                    int resSize;
                    // Reads in 256-byte pieces and stops when the peer closes (a read of 0), or
                    // when nothing more is buffered and the headers plus Content-Length bytes of
                    // body have arrived. While the request is still incomplete, Read blocks until
                    // more data comes.
                    do
                    {
                        //データの一部を受信する
                        resSize = ns.Read(resBytes, 0, resBytes.Length);
                        //受信したデータを蓄積する
                        ms.Write(resBytes, 0, resSize);
                        // ヘッダとContent-Length分のボディが揃うまで、後から届く分も待つ
                    } while (resSize > 0 && (ns.DataAvailable || !isRequestComplete(ms.ToArray())));
                    //受信したデータを文字列に変換
                    string resMsg = AppCommon.ENC_SJIS.GetString(ms.ToArray());
                    ms.Close();

                    RequestData rcvRequestData = new RequestData(resMsg);

                    string res = null;

                    //送信メッセージ・レスポンスヘッダ
                    //応答用HTTPメッセージを取得
                    string responseHeader = "HTTP/1.0 401 Autorization Required\nWWW-Authenticate: Basic realm=auth\n";

                    if (rcvRequestData.paramMap.ContainsKey(AUTH_KEY))
                    {
                        string basicAuthStr = rcvRequestData.paramMap[AUTH_KEY];
                        // This stays the reply body when the decoded value has no colon after its
                        // first character or the credentials do not match.
                        res = "auth ng 2";
                        if (basicAuthStr.IndexOf(":") > 0)
                        {
                            // Splitting into at most two parts keeps any colons inside the
                            // password: "user:pa:ss" yields user and pa:ss.
                            string[] basicStrAry = basicAuthStr.Split(new char[] { ':' }, 2);
                            if (basicStrAry.Length >= 2)
                            {
                                if (AppCommon.setting.httpdUserName.CompareTo(basicStrAry[0]) == 0
                                    && AppCommon.setting.httpdPassword.CompareTo(basicStrAry[1]) == 0)
                                {
                                    responseHeader = "HTTP/1.0 200 OK\n";
                                    
                                    // POSTだったら入力解析
                                    if ("POST".CompareTo(rcvRequestData.command) == 0)
                                    {
                                        // A POST applies its effects in order (a channel switch,
                                        // otherwise a message send, then the row count), and only
                                        // afterwards is the page built. The returned page
                                        // therefore already reflects them.
                                        Boolean isChgChRequested = false;
                                        // チャンネルを切り替えるかどうかのチェック
                                        foreach (string k1 in rcvRequestData.postDataMap.Keys)
                                        {
                                            // Any key with the button prefix is a channel switch.
                                            // Only the first two parts after the prefix are used,
                                            // and indices that do not resolve to a known server
                                            // and channel are ignored.
                                            if (k1.StartsWith(CHGCH_KEY))
                                            {
                                                string[] idx = k1.Replace(CHGCH_KEY, "").Split(CHGCH_SPLIT);
                                                if (idx.Length > 1)
                                                {
                                                    string svrIndex = idx[0];
                                                    string chIndex = idx[1];

                                                    // 対象サーバ
                                                    ServerInfo serverInfo = ServerManager.getServerInfoByIndex(svrIndex);
                                                    // 対象チャンネル
                                                    ChannelInfo chInfo = ServerManager.getChInfoByIndex(svrIndex, chIndex);

                                                    if (serverInfo != null && chInfo != null)
                                                    {
                                                        HttpSessionKey httpSessionKey = new HttpSessionKey(svrIndex, chIndex, serverInfo, chInfo);
                                                        lock (sessionKeyMap)
                                                        {
                                                            // Remove followed by Add replaces this address's
                                                            // selection; Remove does nothing when no entry
                                                            // exists yet.
                                                            sessionKeyMap.Remove(ipAddr);
                                                            sessionKeyMap.Add(ipAddr, httpSessionKey);
                                                        }

                                                        isChgChRequested = true;
                                                    }
                                                }
                                            }
                                        }
                                        Console.WriteLine("chgCh:" + isChgChRequested);

                                        // The text field is posted with every submit, so when a
                                        // channel button was pressed the typed text is not sent to
                                        // any channel.
                                        if (!isChgChRequested)
                                        {
                                            if (rcvRequestData.postDataMap.ContainsKey(KEY_SEND_TEXT))
                                            {
                                                string msg = rcvRequestData.postDataMap[KEY_SEND_TEXT];
                                                // An empty value is only logged and nothing is sent.
                                                if (msg == null || msg.Length == 0)
                                                {
                                                    Console.WriteLine("send_txtに内容がない");
                                                }
                                                else
                                                {
                                                    // メッセージ内容がPOSTされていた
                                                    // セッション表は同時に処理される他のリクエストと共有する
                                                    lock (sessionKeyMap)
                                                    {
                                                        // Without a stored session for this address nothing
                                                        // is sent; the first request that reaches getProcess
                                                        // creates one.
                                                        if (sessionKeyMap.ContainsKey(ipAddr))
                                                        {
                                                            HttpSessionKey httpSessionKey = sessionKeyMap[ipAddr];
                                                            // The one-second pause is taken while the lock is
                                                            // held, so other requests that need sessionKeyMap
                                                            // wait as well and consecutive sends are spaced out.
                                                            ServerManager.c2sPublicMessage(httpSessionKey.serverInfo, httpSessionKey.chInfo, msg);

                                                            // チャンネル書き込み規制が入るので、ここで１秒待つ
                                                            System.Threading.Thread.Sleep(1000);
                                                        }
                                                        else
                                                        {
                                                            Console.WriteLine("ipAddrに対応するセッションがない:" + ipAddr);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                Console.WriteLine("KEY_SEND_TEXTがない");
                                            }
                                        }

                                        // ログの生行数が変更されていた
                                        if (rcvRequestData.postDataMap.ContainsKey(VIEW_ROW))
                                        {
                                            // The row count is parsed as an int. Text that is not
                                            // a number, or that overflows, is logged and leaves
                                            // the old count in place. Zero or a negative value is
                                            // accepted and makes getChatPage show no rows.
                                            string rowStr = rcvRequestData.postDataMap[VIEW_ROW];
                                            try
                                            {
                                                int row = int.Parse(rowStr);
                                                lock (sessionKeyMap)
                                                {
                                                    if (sessionKeyMap.ContainsKey(ipAddr))
                                                    {
                                                        HttpSessionKey httpSessionKey = sessionKeyMap[ipAddr];
                                                        httpSessionKey.reloadNum = row;
                                                    }
                                                }
                                            }
                                            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                                            {
                                                Console.WriteLine("rowStr設定値不正:" + rowStr);
                                            }
                                        }
                                        else
                                        {
                                            Console.WriteLine("");
                                        }
                                    }

                                    Console.WriteLine("<<" + rcvRequestData.requrl + ">>");
                                    // HTML要求の解析を開始
                                    res = this.getProcess(rcvRequestData, ipAddr);
                                }

                            }
                        }
                    }
                    else
                    {
                        // Requests without an Authorization header get the same challenge but a
                        // different body text from those with failed credentials.
                        responseHeader = "HTTP/1.0 401 Autorization Required\nWWW-Authenticate: Basic realm=auth\n";
                        res = "auth ng 1";
                    }

                    // res is set on every path above, either to an auth message or to a page from
                    // getProcess.
                    byte[] resBodyBytes = AppCommon.ENC_SJIS.GetBytes(res);

                    // コンテンツ長をヘッダに追加
                    byte[] resHeaderBytes = AppCommon.ENC_SJIS.GetBytes(responseHeader + "Content-Length:" + resBodyBytes.Length + "\n\n");

                    ns.Write(resHeaderBytes, 0, resHeaderBytes.Length);
                    ns.Write(resBodyBytes, 0, resBodyBytes.Length);
                    ns.Flush();

                    // 「Content-Length を指定した場合、アプリケーションはそれと正確に等しいバイト数をクライアントに送信するように注意する必要があります。」
                    // とのことなので
                    // 後始末に了解を得る
                    exHandleFlg = false;

                    //閉じる
                    ns.Close();
                    tcpClient.Close();
                    Console.WriteLine("HTTPD：クライアントを切断しました [" + ipAddr + "]");

                }
                catch (Exception e)
                {
                    // exHandleFlg is cleared once the whole response is written, so an error while
                    // closing afterwards is not logged. Errors before that point are logged, and
                    // the client is closed in both cases.
                    if (exHandleFlg)
                    {
                        Console.WriteLine("HTTPD：クライアントスレッドで例外が発生しました [" + e.Message + "]");
                    }
                    tcpClient.Close();
                }

            });

        }

        // 受信済みのバイト列に、ヘッダの終わりとContent-Length分のボディが揃っているか
        private static bool isRequestComplete(byte[] received)
        {
            // ASCIIなら1バイトが1文字になるので、文字位置がそのままバイト位置になる
            string str = Encoding.ASCII.GetString(received);
            // Headers end at the first blank line, looked for first as CRLF CRLF and then as LF
            // LF; while neither is present the request counts as incomplete.
            int headerEnd = str.IndexOf("\r\n\r\n");
            int sepLen = 4;
            if (headerEnd < 0)
            {
                headerEnd = str.IndexOf("\n\n");
                sepLen = 2;
            }
            if (headerEnd < 0)
            {
                return false;
            }
            Match m = Regex.Match(str.Substring(0, headerEnd), @"^Content-Length:\s*(\d+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            // Content-Length is matched at the start of any header line, ignoring case. Without it
            // the request is complete once the headers end. With it, a header block ending at 100
            // with CRLF CRLF and Content-Length 20 needs at least 124 bytes.
            return !m.Success || received.Length >= headerEnd + sepLen + long.Parse(m.Groups[1].Value);
        }

        /// <summary>
        /// Resolves the caller's channel, then routes on the uppercased URL: /INPUT, /CHAT and
        /// /HTTPD.CSS get their own pages, and any other path, including one with a query string,
        /// gets the frameset.
        /// </summary>
        private string getProcess(RequestData reqData, string ipAddr)
        {

            // 動的にチャンネルURLを紹介する
            List<HttpSessionKey> sessionKeyList = getKeyListFromLogStore();
            // The channel list is rebuilt from the log store on each request. A store with no
            // resolvable channels yields only this message, which is still sent with 200 OK.
            if (sessionKeyList.Count == 0)
            {
                return "閲覧可能なチャンネルがありません";
            }

            HttpSessionKey sessionKey = null;
            // 同じアドレスからのフレームは並行して読み込まれるので、確認と追加をまとめて行う
            lock (sessionKeyMap)
            {
                if (sessionKeyMap.ContainsKey(ipAddr))
                {
                    sessionKey = sessionKeyMap[ipAddr];
                }
                else
                {
                    // A new address gets the first channel in the list, with its own default row
                    // count, and keeps that entry until a channel button replaces it.
                    sessionKey = sessionKeyList[0];
                    sessionKeyMap.Add(ipAddr, sessionKey);
                }
            }


            //--------------------------------------------------
            //INPUTならINPUTページ作成
            if (INPUT_URL.CompareTo(reqData.requrl) == 0)
            {
                return getInputPage(sessionKey, sessionKeyList);

                //--------------------------------------------------
                //CHATならCHATページ作成
            }
            else if (CHAT_URL.CompareTo(reqData.requrl) == 0)
            {
                return getChatPage(sessionKey);


            } else if (CSS_URL.CompareTo(reqData.requrl) == 0)
            {
                return getCssPage(sessionKey);
            }
            //--------------------------------------------------
            //それ以外ならフレームページ作成
            else
            {
                return this.getTopPage();
            }

        }

        // そのままのURLアクセスはここに来る（TOPページ）
        private string getTopPage()
        {

            // HTML返却値
            string res = "";

            // HTMLヘッダ
            res += "<html lang=\"ja-JP\">\n";
            // Builds the frameset page. The upper frame, sized from the settings, loads /INPUT and
            // the lower frame loads /CHAT, each as a separate request that passes through
            // authentication and getProcess again.
            res += "<head>\n";
            res += "<title>chat</title>\n";
            res += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=Shift_JIS\">\n";
            res += "<meta http-equiv=\"Content-Style-Type\" content=\"text/css\">\n";
            res += "</head>\n";

            // ログ上部の情報表
            res += "<frameset rows=\"" + AppCommon.setting.httpdUpperFrameSize + ",*\" frameborder=0>\n";

            // 入力枠
            res += "<frame src=\"/INPUT\" name=\"input\">\n";

            // チャットログ枠
            res += "<frame src=\"/CHAT\" name=\"chat\">\n";

            res += "</frameset>\n";
            res += "<noframes>このページはフレーム対応のブラウザでご覧ください。</noframes>\n";
            res += "</frameset>\n";
            res += "</body>\n";
            res += "</html>\n";

            return res;

        }

        // 入力枠HTML
        private string getInputPage(HttpSessionKey session, List<HttpSessionKey> sessionKeyList)
        {

            // HTML返却値
            string res = "";

            // HTMLヘッダ
            res += "<html lang=\"ja-JP\">\n";
            res += "<head>\n";
            res += "<title>chat.</title>\n";
            res += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=Shift_JIS\">\n";
            res += "<meta http-equiv=\"Content-Style-Type\" content=\"text/css\">\n";

            // The viewport meta tag is added only when the settings enable it, with its content
            // taken from there.
            if (AppCommon.setting.httpdViewPort)
            {
                res += "<meta name=\"viewport\" content=\"" + AppCommon.setting.httpdViewPortValue + "\">";
            }

            res += "<link rel=\"stylesheet\" href=\"httpd.css\" type=\"text/css\" />\n";
            res += "</head>\n";

            res += "<body class=\"body\" scroll=no>\n";
            // The form posts to / with target _top, so the reply to every submit is the frameset,
            // which reloads both frames and shows the effect at once.
            res += "<form name=\"chatinput\" method=\"POST\" action=\"/\" target=\"_top\">\n";
            res += "<input class=\"input_send_txt\" type=\"text\" name=\"SEND_TXT\" tabindex=1>\n";
            res += "<input class=\"submit_sendreload\" type=\"submit\" name=\"send_btn\" value=\"送信/リロード\" tabindex=\"2\""
                + " onClick=\"disabled = true;chatinput.submit();\">\n";

            // The row field is prefilled with this session's current count, so resubmitting the
            // form keeps that count unless it is edited.
            res += "<input class=\"input_view_row\" type=\"text\" name=\"VIEW_ROW\" value=\"" + session.reloadNum + "\" tabindex=4>行\n";


            Console.WriteLine("sessionKeyList数:" + sessionKeyList.Count);
            // Adds one button for each other channel that is joined; the current channel and
            // channels not joined are skipped. Button names carry the indices that procClient
            // parses, and labels are XML-escaped so that quotes and angle brackets in names stay
            // as text.
            foreach (HttpSessionKey sessionKeyItem in sessionKeyList)
            {
                if (session.svrIndex.CompareTo(sessionKeyItem.svrIndex) != 0
                    || session.chIndex.CompareTo(sessionKeyItem.chIndex) != 0)
                {
                    if (sessionKeyItem.chInfo.joined)
                    {
                        // 動的ボタン名
                        string btnName = CHGCH_KEY + sessionKeyItem.svrIndex + CHGCH_SPLIT + sessionKeyItem.chIndex;

                        // 動的ボタンラベル
                        string btnValue = SecurityElement.Escape(sessionKeyItem.serverInfo.name + "/" + sessionKeyItem.chInfo.name);

                        res += "<input class=\"submit_changech\" type=\"submit\" name=\"" + btnName + "\" value=\"" + btnValue + "\">\n";
                    }
                    else
                    {
                        Console.WriteLine("joinしていないチャンネルは回避：" + sessionKeyItem.serverInfo.name + "/" + sessionKeyItem.chInfo.name);
                    }
                }
                else
                {
                    Console.WriteLine("一致しているため回避：" + sessionKeyItem.serverInfo.name + "/" + sessionKeyItem.chInfo.name);
                }
            }
            res += "</form>\n";
            // The script puts the cursor in the message field when the frame loads.
            res += "<script type=\"text/javascript\">\n";
            res += "<!--\n";
            res += "document.chatinput.SEND_TXT.focus();\n";
            res += "// -->\n";
            res += "</script>\n";
            res += "</body>\n";
            res += "</html>\n";
            return res;
        }

        // チャットログ枠HTML
        private string getChatPage(HttpSessionKey session)
        {

            // ログストアに取得対象のサーバキーがあるか
            List<HttpdAddMsgLog> logLines = null;
            // Returns a short message instead of a page when the store has no list for the
            // session's server or channel; the name shown there is escaped too.
            if (this.logstore.ContainsKey(session.svrIndex))
            {
                // ログストアに取得対象のチャンネルキーがあるか
                if (this.logstore[session.svrIndex].ContainsKey(session.chIndex))
                {
                    // 取得対象のログ行を取得
                    logLines = this.logstore[session.svrIndex][session.chIndex];
                }
                else
                {
                    return "対象のチャンネルログがありません " + SecurityElement.Escape(session.chInfo.name);
                }
            }
            else
            {
                return "対象のチャンネルログがありません " + SecurityElement.Escape(session.serverInfo.name);
            }

            // HTML返却値
            string res = "";

            // HTMLヘッダ
            res += "<html lang=\"ja-JP\">\n";
            res += "<head>\n";
            res += "<title>chat</title>\n";
            res += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=Shift_JIS\">\n";
            // The chat frame reloads itself every 30 seconds.
            res += "<meta http-equiv=\"Refresh\" content=\"30\">\n";
            res += "<meta http-equiv=\"Content-Style-Type\" content=\"text/css\">\n";

            // ビューポート設定ありならヘッダに設定を追加する
            if (AppCommon.setting.httpdViewPort)
            {
                res += "<meta name=\"viewport\" content=\"" + AppCommon.setting.httpdViewPortValue + "\">";
            }

            // CSSはhttpd.cssを参照する
            res += "<link rel=\"stylesheet\" href=\"httpd.css\" type=\"text/css\" />\n";
            res += "</head>\n";

            // ログ枠
            res += "<body class=\"body\">\n";

            // ログ部分開始
            res += "<tt>\n";

            string log = "";

            // Entries are read from the end backwards, newest first, capped by both reloadNum and
            // the list length. With reloadNum 30 and 100 entries, indices 99 down to 70 are shown;
            // with 10 entries, all 10 are shown.
            for (int i = 0; i < session.reloadNum && i < logLines.Count; i++)
            {
                HttpdAddMsgLog logItem = logLines[logLines.Count - 1 - i];
                log += "<font class=\"msg_time\">" + logItem.time + "</font>&nbsp;";

                string output1 = logItem.message1;
                string output2 = logItem.message2;

                // json切り出しがエスケープされているので
                if (output1 != null)
                {
                    // Both texts are escaped before any markup is added. Links are inserted into
                    // message2 only after escaping, so the anchor tags themselves stay intact.
                    output1 = SecurityElement.Escape(output1);
                }
                if (output2 != null)
                {
                    output2 = SecurityElement.Escape(output2);
                    output2 = url2anchor(output2);
                }

                HttpdAddMsgType msgType = logItem.type;

                // Join and Part show message1 only, and Pub shows message1 as the name followed by
                // message2 as the text. Sys, or any other type, falls back to message1 in the
                // system style.
                switch (msgType)
                {
                    case HttpdAddMsgType.Join:
                        log += "<font class=\"msg_join\">" + output1 + "</font><br>\n";
                        break;
                    case HttpdAddMsgType.Part:
                        log += "<font class=\"msg_part\">" + output1 + "</font><br>\n";
                        break;
                    case HttpdAddMsgType.Pub:
                        log += "<font class=\"msg_name\">" + output1 + "&nbsp;&gt;&nbsp;</font>"
                        + "<font class=\"msg_talk\">" + output2 + "</font><br>\n";
                        break;
                    case HttpdAddMsgType.Sys:
                    default:
                        log += "<font class=\"msg_system\">" + output1 + "</font><br>\n";
                        break;
                }

            }
            res += log;
            // ログ部分終了
            res += "</tt>\n";
            res += "</body>\n";
            res += "</html>\n";
            return res;
        }

        // URLをanchorに変換する
        private string url2anchor(string msg)
        {
            
            string res = msg;
            // Each URL match in the escaped text is replaced everywhere it occurs with an anchor
            // that opens a new window. When the same URL appears twice, the second match finds its
            // anchor already present and is skipped, so it is not wrapped twice.
            MatchCollection urlMatchCol = Regex.Matches(msg, AppCommon.URL_PATTERN);
            foreach (Match match in urlMatchCol)
            {
                // <a class="msg_link" href="http://google.com/">google.com</a>
                string anchorTag = "<a class=\"msg_link\" target=\"_blank\" href=\"" + match.Value + "\">" + match.Value + "</a>";
                // 同じリンクは最初の置換で全て置き換え済み
                if (res.Contains(anchorTag))
                {
                    continue;
                }

                res = res.Replace(match.Value, anchorTag);
            }

            return res;
        }


        /// <summary>
        /// Serves httpd.css from the working directory when it exists and can be read. Otherwise it
        /// returns generated default CSS and also writes that CSS to the file, so later edits to
        /// the file take effect on the next request.
        /// </summary>
        private string getCssPage(HttpSessionKey session)
        {
            string cssStr = null;
            if (File.Exists(CSS_FILENAME))
            {
                Console.WriteLine("CSSファイル返却");
                try
                {
                    StreamReader sReader = new StreamReader(CSS_FILENAME, AppCommon.ENC_SJIS);
                    cssStr = sReader.ReadToEnd();
                    sReader.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine("CSSファイルロードに失敗：" + e.Message);
                }
            }

            // 自動生成モード
            if (cssStr == null)
            {
                Console.WriteLine("CSSファイル出力");
                cssStr = this.getCssDefault();
                try
                {
                    // The writer opens in append mode, so if the file existed but could not be
                    // read, the default text is added to its end. A failed write is only logged,
                    // and the generated CSS is still returned.
                    StreamWriter sw = new StreamWriter(CSS_FILENAME, true, AppCommon.ENC_SJIS);
                    sw.Write(cssStr);
                    sw.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine("CSSファイル出力に失敗：" + e.Message);
                }
            }
            
            return cssStr;
        }

        // デフォルトcssを返却する
        private string getCssDefault()
        {
            // 通常文字色
            string colorNormalProp = ColorTranslator.ToHtml(AppCommon.setting.colorInfo.colorNormalMsg);

            // 背景色
            string colorBackgroundProp = ColorTranslator.ToHtml(AppCommon.setting.colorInfo.colorBackground);

            // 参加メッセージ色
            string colorJoinProp = ColorTranslator.ToHtml(AppCommon.setting.colorInfo.colorJoinMsg);

            // Colors are read from the settings as HTML color strings. The class names below must
            // match those used in the input and chat pages.
            string colorPartProp = ColorTranslator.ToHtml(AppCommon.setting.colorInfo.colorPartMsg);

            // 時刻色
            string colorTimeProp = ColorTranslator.ToHtml(AppCommon.setting.colorInfo.colorTime);

            // システムメッセージ色
            string colorSysMsgProp = ColorTranslator.ToHtml(AppCommon.setting.colorInfo.colorSysMsg);

            // 名前表示色
            string colorNickProp = ColorTranslator.ToHtml(AppCommon.setting.colorInfo.colorNick);

            string CSSText = "";

            //　投稿フォーム
            CSSText += "\r\n";
            CSSText += "/* 投稿フォーム */\r\n";
            CSSText += ".input_send_txt{\r\n";
            CSSText += "\twidth:300;\r\n";
            CSSText += "\t/*\r\n";
            CSSText += "\theight:50px;\r\n";
            CSSText += "\t*/\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // 表示行数指定
            CSSText += "/* 行数指定 */\r\n";
            CSSText += ".input_view_row{\r\n";
            CSSText += "\twidth:30;\r\n";
            CSSText += "\t/*\r\n";
            CSSText += "\theight:50px;\r\n";
            CSSText += "\t*/\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";


            // リロードボタン
            CSSText += "/* 送信/リロードボタン */\r\n";
            CSSText += ".submit_sendreload{\r\n";
            CSSText += "\t/*\r\n";
            CSSText += "\twidth:100px;\r\n";
            CSSText += "\theight:50px;\r\n";
            CSSText += "\t*/\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // チャンネル変更ボタン
            CSSText += "/* チャンネル変更ボタン */\r\n";
            CSSText += ".submit_changech{\r\n";
            CSSText += "\t/*\r\n";
            CSSText += "\twidth:100px;\r\n";
            CSSText += "\theight:50px;\r\n";
            CSSText += "\t*/\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // body部分
            CSSText += "/* bodyタグ */\r\n";
            CSSText += ".body {\r\n";
            CSSText += "\tbackground:" + colorBackgroundProp + ";\r\n";
            CSSText += "\tfont-family:ＭＳ ゴシック;\r\n";
            CSSText += "\tfont-size: 12px;\r\n";
            CSSText += "\tcolor: " + colorNormalProp + ";\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // 時刻表示
            CSSText += "/* ログ：時刻 */\r\n";
            CSSText += ".msg_time{\r\n";
            CSSText += "\tcolor: " + colorTimeProp + ";\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // 入室メッセージ表示
            CSSText += "/* ログ：入室 */\r\n";
            CSSText += ".msg_join{\r\n";
            CSSText += "\tcolor: " + colorJoinProp + ";\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // 退室メッセージ表示
            CSSText += "/* ログ：退室 */\r\n";
            CSSText += ".msg_part{\r\n";
            CSSText += "\tcolor: " + colorPartProp + ";\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // 名前表示
            CSSText += "/* ログ：名前 */\r\n";
            CSSText += ".msg_name{\r\n";
            CSSText += "\tcolor: " + colorNickProp + ";\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // トーク表示
            CSSText += "/* ログ：発言 */\r\n";
            CSSText += ".msg_talk{\r\n";
            CSSText += "\tcolor: " + colorNormalProp + ";\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // 様子。メッセージ
            CSSText += "/* ログ：システムメッセージ */\r\n";
            CSSText += ".msg_system{\r\n";
            CSSText += "\tcolor: " + colorSysMsgProp + ";\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            // URLリンク
            CSSText += "/* ログ：リンク */\r\n";
            CSSText += ".msg_link{\r\n";
            CSSText += "}\r\n";
            CSSText += "\r\n";

            return CSSText;
        }

        // ログストアからチャンネルのセッション情報一覧を作る
        private List<HttpSessionKey> getKeyListFromLogStore()
        {
            // Builds a fresh key, with the default row count, for every server and channel in the
            // store that ServerManager can still resolve; unresolved ones are logged and left out.
            // List order follows the dictionaries' enumeration, which decides the default channel
            // in getProcess.
            List<HttpSessionKey> sessionKeyList = new List<HttpSessionKey>();

            foreach (string svrIndex in this.logstore.Keys)
            {
                ServerInfo serverInfo =  ServerManager.getServerInfoByIndex(svrIndex);
                if (serverInfo != null)
                {

                    foreach (string chIndex in this.logstore[svrIndex].Keys)
                    {
                        ChannelInfo chInfo = ServerManager.getChInfoByIndex(svrIndex, chIndex);
                        if (chInfo != null)
                        {
                            HttpSessionKey sessionKey = new HttpSessionKey(svrIndex, chIndex, serverInfo, chInfo);
                            sessionKeyList.Add(sessionKey);
                        }
                        else
                        {
                            Console.WriteLine("chInfoが取れない:" + svrIndex + ":" + chIndex);
                        }
                    }
                }
                else
                {
                    Console.WriteLine("serverInfoが取れない:" + svrIndex);
                }
            }

            return sessionKeyList;
        }

        /// <summary>
        /// Collects bytes first and decodes them once at the end, so percent-escaped multi-byte
        /// characters are rebuilt. "a+b%41" gives the bytes a, space, b and 0x41, which decode to
        /// "a bA". Other characters are cast to a byte, keeping their low eight bits. A '%' without
        /// two following characters throws, which ends the request in procClient.
        /// </summary>
        private static string UrlDecode(string s, Encoding enc)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '%')
                {
                    bytes.Add((byte)int.Parse(s[++i].ToString() + s[++i].ToString(), System.Globalization.NumberStyles.HexNumber));
                }
                else if (c == '+')
                {
                    bytes.Add((byte)' ');
                }
                else
                {
                    bytes.Add((byte)c);
                }
            }
            return enc.GetString(bytes.ToArray(), 0, bytes.Count);
        }
    }
}
