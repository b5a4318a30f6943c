/*
 * Keeps the set of locally shared files and serves uploads of those files to other users over TCP.
 * A load thread builds a fresh map of shared files and hands it to switchSharedInfoMap. That
 * method swaps the map and its parallel key and size lists under sharedInfoMapLock, then starts a
 * list-send thread for each logged-in server. receiveUploadRequest checks slot limits from
 * settings and either accepts a request at once, queues it locally or tells the server to hold the
 * user. Peers connect to the listener started by startUploadServer, and each connection runs on
 * its own task that reads a 3-byte command and branches to a normal upload or a port-zero
 * download. For port-zero requests alternateDownloadAckThread dials the peer instead, both upload
 * paths stream the file through normalUploadBody, and every finished connection calls
 * startQueuedTask to start one waiting upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MineLia
{
    /// <summary>
    /// Its fields and methods are all static, so the class acts as one process-wide upload service
    /// shared by the server, list-loading and connection tasks.
    /// </summary>
    class UploadManager
    {
        /// <summary>
        /// Maps a local file path to its shared-file record; upload requests and incoming
        /// connections look up the requested path here, and an unknown path is rejected.
        /// </summary>
        static Dictionary<string, SharedFileInfo> sharedInfoMap = new Dictionary<string, SharedFileInfo>();
        /// <summary>
        /// Conflict keys of the shared files, in the form size:UPPERCASE-NAME, searched by
        /// checkShared; it can hold duplicates, so its length need not equal the map's count.
        /// </summary>
        static List<string> sharedFileKeyList = new List<string>();
        /// <summary>
        /// File sizes of the shared files, searched by checkSharedOnlySize; like the key list it
        /// may hold the same size more than once.
        /// </summary>
        static List<long> sharedFileSizeList = new List<long>();
        // 上の3つは読み込み完了で差し替わるので、差し替わらないこのオブジェクトでロックする
        static object sharedInfoMapLock = new object();
        /// <summary>
        /// Send threads started by sendSharedFileList; the list object itself is the lock for every
        /// access, and initSharedFileInfo kills and clears them all.
        /// </summary>
        static List<ShareFileSendThread> sendingThreadList = new List<ShareFileSendThread>();
        /// <summary>
        /// The list-loading thread currently in charge; its alive flag holds back ordinary list
        /// sends and refreshes. The initial instance is never started here and is replaced on each
        /// initSharedFileInfo.
        /// </summary>
        static ShareFileLoadThread loadingThread = new ShareFileLoadThread();

        /// <summary>
        /// Held for the whole of initSharedFileInfo, so two refreshes cannot interleave their kill
        /// and start steps.
        /// </summary>
        public static object sharedLock = new object();

        /// <summary>
        /// Every upload task, whether waiting, queued, running or finished, stays here until
        /// removeUploadTasks drops it. It is locked on itself, and readers work on the snapshot
        /// from getTaskAry.
        /// </summary>
        static List<UploadTaskInfo> taskQueue = new List<UploadTaskInfo>();

        /// <summary>
        /// 共有リストを更新する
        /// </summary>
        public static void initSharedFileInfo()
        {
            // The old loader is killed before any new one starts, so only the newest loader ends
            // up calling switchSharedInfoMap.
            lock (sharedLock)
            {
                //処理中のリストロードスレッドを停止する
                loadingThread.kill();

                // Send threads still running from the previous list are killed and forgotten;
                // switchSharedInfoMap starts fresh ones once the new list is loaded.
                lock (sendingThreadList)
                {
                    //処理中の送信スレッドとかを停止する
                    foreach (ShareFileSendThread thread in sendingThreadList)
                    {
                        thread.kill();
                    }

                    //管理リストを空っぽにする
                    sendingThreadList.Clear();
                }
                //リストロードスレッドを立ち上げる。
                ShareFileLoadThread loaderThread = new ShareFileLoadThread();
                // The new loader is started first and only then stored in loadingThread, all while
                // sharedLock is held.
                loaderThread.start();
                loadingThread = loaderThread;
            }
        }

        //ShareFileLoadThreadから呼び出される
        public static void switchSharedInfoMap(Dictionary<string, SharedFileInfo> loadedSharedInfoMap)
        {
            // The logged-in servers are read before the swap; a server that logs in later is not
            // in this array and gets no send from this call.
            ServerInfo[] sinfos = ServerManager.getLoginedServerInfoList();
            Dictionary<string, SharedFileInfo> oldMap = null;

            // The key and size lists are built outside the lock, one entry per loaded file, so the
            // lock is held only for the reference swap below.
            List<string> keyList = new List<string>();
            List<long> sizeList = new List<long>();
            foreach (string key in loadedSharedInfoMap.Keys)
            {
                keyList.Add(loadedSharedInfoMap[key].getConflictKey());
                sizeList.Add(loadedSharedInfoMap[key].fileSize);
            }
            // The three references are replaced together in one locked block, so any reader
            // holding sharedInfoMapLock sees a map and lists that belong together.
            lock (sharedInfoMapLock)
            {
                oldMap = sharedInfoMap;
                sharedInfoMap = loadedSharedInfoMap;
                sharedFileKeyList = keyList;
                sharedFileSizeList = sizeList;
            }
            // The list is sent to every server that was logged in before the swap, with a copy
            // of the old map each (the send thread removes matched entries from it) and
            // relativeFlg true, so that the loading check in sendSharedFileList does not block it.
            foreach (ServerInfo sinfo in sinfos)
            {
                sendSharedFileList(sinfo, true, new Dictionary<string, SharedFileInfo>(oldMap));
            }
        }

        /// <summary>
        /// 共有リストに新規ファイルを追加する
        /// </summary>
        public static void addShareLocalFilePath(string filePath)
        {
            // FileInfo.Length is read in the constructor, so a path that does not exist throws
            // here, before the map or lists are touched.
            SharedFileInfo fileInfo = new SharedFileInfo(new System.IO.FileInfo(filePath));
            lock (sharedInfoMapLock)
            {
                // A path that is still in the map (a file downloaded again after it was deleted)
                // replaces its entry; the key and size lists accept duplicates.
                sharedInfoMap[filePath] = fileInfo;
                sharedFileKeyList.Add(fileInfo.getConflictKey());
                sharedFileSizeList.Add(fileInfo.fileSize);
            }
        }

        /// <summary>
        /// 共有リストへの登録をチェックする。
        /// おもに送信広告の前にチェックすることで、
        /// 送信するかしないかを決定するのに使用する
        /// </summary>
        public static bool checkShared(string fileName, long fileSize)
        {
            // Example: name "movie.avi" with size 1024 gives key "1024:MOVIE.AVI". The name match
            // ignores letter case, while the size must match exactly.
            string key = SharedFileInfo.makeConflictKey(fileName, fileSize);
            lock (sharedInfoMapLock)
            {
                return sharedFileKeyList.Contains(key);
            }
        }

        /// <summary>
        /// 共有リストへの登録をチェックする。
        /// 検索結果検査用。IgnoreListの加工をした上で判定する前に使われる。
        /// </summary>
        public static bool checkSharedOnlySize(long fileSize)
        {
            // Only the size is compared, so any shared file of the same byte length gives true,
            // whatever its name.
            lock (sharedInfoMapLock)
            {
                return sharedFileSizeList.Contains(fileSize);
            }
        }

        /// <summary>
        /// 共有リストをサーバへ送信する
        /// </summary>
        /// <param name="relativeFlg">ロード完了から呼ばれた場合あるいは切り替え時に送信した場合にtrue</param>
        /// <param name="oldMap">ロード完了(relativeFlg==true)から呼ばれた場合にセットする。それ以外はnull</param>
        public static void sendSharedFileList(ServerInfo serverInfo, bool relativeFlg = false, Dictionary<string, SharedFileInfo> oldMap = null)
        {
            //ロード中であればまだ送信しない。ロードが終わると送られてくるから。
            if (loadingThread.alive && !relativeFlg)
            {
                // An ordinary send is skipped while a load is running, because the loader's swap
                // will send the list to every logged-in server anyway.
                return;
            }
            lock (sendingThreadList)
            {
                // Ordinary sends pass a null oldMap. The thread is started and registered under
                // the same lock that initSharedFileInfo uses to kill all send threads.
                ShareFileSendThread thread = new ShareFileSendThread(serverInfo, oldMap);
                thread.start();
                sendingThreadList.Add(thread);
            }
        }

        public static List<SharedFileInfo> getSharedFileList()
        {
            // Copies the records into a new list while the lock is held, so the caller can iterate
            // even after a later swap replaces the map.
            List<SharedFileInfo> result = new List<SharedFileInfo>();
            lock (sharedInfoMapLock)
            {
                foreach (string key in sharedInfoMap.Keys)
                {
                    result.Add(sharedInfoMap[key]);
                }
            }
            return result;
        }

        /// <summary>
        /// 全てのサーバープロトコルにファイルリストの送信リクエストを出してよいかどうか。
        /// falseの場合は、まだ１つ以上のファイル送信が途中である
        /// </summary>
        public static bool isRefreshOk()
        {
            //リスト作成中はだめ
            if (loadingThread.alive)
            {
                return false;
            }

            lock (sendingThreadList)
            {
                //送信中はだめ
                foreach (ShareFileSendThread thread in sendingThreadList)
                {
                    if (thread.alive)
                    {
                        return false;
                    }
                }
            }

            //fileInfoMapが空でなければ更新してよい
            if (sharedInfoMap.Count > 0)
            {
                // True only when no load is running, no send thread is alive and at least one file
                // is shared; an empty share list always gives false.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 外部向けGUIから使用する
        /// アップロード一覧を返す。
        /// </summary>
        public static UploadTaskInfo[] getTaskAry()
        {
            lock (taskQueue)
            {
                // Returns a snapshot array, so callers iterate without the lock while other tasks
                // add or remove entries.
                return taskQueue.ToArray();
            }
        }

        /// <summary>
        /// 外部向けGUIから使用する
        /// アップロード一覧から対象のアップロードを除外する
        /// </summary>
        /// <param name="removeTask">除外対象のアップロードタスク</param>
        public static void removeUploadTasks(UploadTaskInfo removeTask, bool refresh)
        {
            // Wraps the single task in an array so both overloads share one removal path.
            UploadTaskInfo[] array = { removeTask };
            removeUploadTasks(array, refresh);
        }

        public static void removeUploadTasks(UploadTaskInfo[] removeTaskAry, bool refresh)
        {
            lock (taskQueue)
            {
                foreach (UploadTaskInfo task in removeTaskAry)
                {
                    // Each task is cancelled before it is dropped. A task that is not in the queue
                    // is still cancelled, and Remove just returns false for it.
                    task.cancel();
                    taskQueue.Remove(task);
                }
            }
            if (refresh)
            {
                // The GUI refresh runs after the lock is released, so the redraw does not hold up
                // other threads that need taskQueue.
                FormTransfer.refreshUploadListALL();
            }
        }

        /// <summary>
        /// 送られてきたＵＬ要求をアップロード待ちキューに登録する。
        /// </summary>
        public static void receiveUploadRequest(ServerInfo serverInfo, string nick, string filePath, string speed)
        {
            // Requests from names on the ignore list are dropped with only a console line, and the
            // server gets no reply of any kind.
            if (AppCommon.setting.ignoreList.Contains(nick))
            {
                Console.WriteLine("イグノア UploadRequest [" + nick + "][" + filePath + "]");
                return;
            }

            // Only a path that is a key of the current shared map is served; any other path is
            // just logged at the end.
            if (sharedInfoMap.ContainsKey(filePath))
            {
                int allUploadNum = 0;
                int userUploadNum = 0;
                int queueStartNum = 0;
                UploadTaskInfo[] taskAry = getTaskAry();
                foreach (UploadTaskInfo t in taskAry)
                {
                    // A slot is counted for a task that is uploading, or that is waiting without
                    // being in the local queue, which means it was accepted and is waiting for the
                    // peer to connect. The per-user count also requires the same server index and
                    // nick.
                    if (t.state == UploadTaskState.UPLOADING || (t.state == UploadTaskState.WAIT && !t.queueing))
                    {
                        allUploadNum++;
                        if (serverInfo.index == t.serverInfo.index && t.user == nick)
                        {
                            userUploadNum++;
                        }
                    }

                    // Counts tasks queued locally that have not started yet; this gives the base
                    // of the queue position sent back.
                    if (t.queueing && t.state == UploadTaskState.WAIT)
                    {
                        queueStartNum++;
                    }
                }

                // Every request, accepted or not, uses up one pending want-queue command of this
                // user, so that none is left over for a later request.
                bool wantQueue = wantQueueCommandStack.ContainsKey(nick) && wantQueueCommandStack[nick] > 0;
                if (wantQueue)
                {
                    wantQueueCommandStack[nick]--;
                }

                // Either limit being reached sends the request to a queue; the accepting branch
                // below is taken only when both counts are under their limits.
                if (allUploadNum >= AppCommon.setting.maxUploadNum || userUploadNum >= AppCommon.setting.maxUploadNumAtUser)
                {
                    // Example: with maxUploadNum 3 and maxUploadNumAtUser 1, 3 slots in use (none
                    // by this user) and 2 queued tasks, the excesses are 0 and -1. That gives
                    // queueNum 0 + 2 = 2, and the reply position is 3.
                    int allUploadExcess = allUploadNum - AppCommon.setting.maxUploadNum;
                    int userUploadExcess = userUploadNum - AppCommon.setting.maxUploadNumAtUser;
                    int queueNum = 0;

                    if (allUploadExcess >= userUploadExcess)
                    {
                        queueNum = allUploadExcess;
                    }
                    else
                    {
                        queueNum = userUploadExcess;
                    }

                    queueNum += queueStartNum;

                    // A local queue entry is created only when this user has sent a want-queue
                    // command earlier. Otherwise the reply "0" leaves the waiting to the server.
                    if (wantQueue)
                    {
                        ServerManager.uploadQueueLimit(serverInfo, nick, filePath, (queueNum + 1).ToString());
                        
                        // The queued task is WAIT with queueing set, so it does not count as a
                        // slot; startQueuedTask clears queueing and accepts it once a slot frees.
                        UploadTaskInfo task = new UploadTaskInfo(serverInfo, nick, filePath, speed);

                        task.state = UploadTaskState.WAIT;
                        task.uploading = true;
                        task.queueing = true;
                        lock (taskQueue)
                        {
                            taskQueue.Add(task);
                        }
                        //redrawする
                        FormTransfer.refreshUploadListALL();
                    }
                    else
                    {
                        //サーバー上で待たされる
                        ServerManager.uploadQueueLimit(serverInfo, nick, filePath, "0");
                    }
                }
                else
                {
                    // The task is added to the queue before acceptUploadRequest, so when the peer
                    // connects normalUpload already finds it in WAIT state.
                    UploadTaskInfo task = new UploadTaskInfo(serverInfo, nick, filePath, speed);

                    task.state = UploadTaskState.WAIT;
                    task.uploading = true;
                    lock (taskQueue)
                    {
                        taskQueue.Add(task);
                    }
                    ServerManager.acceptUploadRequest(task);

                    //redrawする→内部でサーバーに返信すると、サーバーから接続がくるので、このバラモンについてはここでredrawするとなかなかrefreshがうまくいかない。
                    FormTransfer.refreshUploadListALL();
                }
            }
            else
            {
                FormTransfer.addConsoleMessage("不明なファイルがULリクエストされました " + nick + "[" + serverInfo.name + "]" + filePath);
            }
        }

        /// <summary>
        /// The running listener, or null when the upload server is stopped.
        /// </summary>
        static UploadServerThread serverThread = null;

        public static void startUploadServer()
        {
            // A restart stops the previous listener first; that stops its client connections and
            // frees the port before a new listener binds it.
            if (serverThread != null)
            {
                serverThread.stop();
            }
            serverThread = new UploadServerThread(AppCommon.setting.shareWaitPort);
            serverThread.start();
        }

        public static void stopUploadServer()
        {
            if (serverThread != null)
            {
                serverThread.stop();
                serverThread = null;
            }
            // Stopping the server also cancels and removes every upload task, including finished
            // ones, and redraws the list.
            removeUploadTasks(getTaskAry(), true);
        }

        public static void unshareALL()
        {
            // Empties the current map and lists in place; it stops neither load nor send threads,
            // and a later loader swap replaces all three.
            lock (sharedInfoMapLock)
            {
                sharedInfoMap.Clear();
                sharedFileKeyList.Clear();
                sharedFileSizeList.Clear();
            }
        }

        /// <summary>
        /// Counts want-queue commands per user name, not per server, that have not yet been used by
        /// an upload request.
        /// </summary>
        static Dictionary<string, int> wantQueueCommandStack = new Dictionary<string, int>();

        public static void wantQueueRecv(string user)
        {
            // Example: two want-queue commands from a user leave a count of 2, so that user's next
            // two upload requests may be queued locally and a third one is not.
            if (!wantQueueCommandStack.ContainsKey(user))
            {
                wantQueueCommandStack.Add(user, 0);
            }
            wantQueueCommandStack[user]++;
        }

        //クライアントスレッドが切断時に呼び出す
        public static void startQueuedTask()
        {
            // Slots are counted the same way as in receiveUploadRequest, since && binds tighter
            // than ||; a per-user tally keyed by nick is kept for the limit check below.
            UploadTaskInfo[] taskAry = getTaskAry();
            Dictionary<string, int> uploadingNumMap = new Dictionary<string, int>();
            int allUploadNum = 0;
            foreach (UploadTaskInfo t in taskAry)
            {
                if (t.state == UploadTaskState.WAIT && !t.queueing || t.state == UploadTaskState.UPLOADING)
                {
                    if (!uploadingNumMap.ContainsKey(t.user))
                    {
                        uploadingNumMap.Add(t.user, 0);
                    }
                    uploadingNumMap[t.user]++;
                    allUploadNum++;
                }
            }
            // With every global slot in use nothing starts; the next connection that ends will
            // call this again.
            if (allUploadNum >= AppCommon.setting.maxUploadNum)
            {
                return;
            }
            // Tasks are scanned in queue order, and the first queued task whose user is under the
            // per-user limit is started; each call starts at most one task.
            foreach (UploadTaskInfo task in taskAry)
            {
                if (task.state == UploadTaskState.WAIT && task.queueing)
                {
                    if (!uploadingNumMap.ContainsKey(task.user) || uploadingNumMap[task.user] < AppCommon.setting.maxUploadNumAtUser)
                    {
                        // Clearing queueing makes the task count as an accepted slot from now on,
                        // before the server is told to accept it.
                        task.queueing = false;
                        ServerManager.acceptUploadRequest(task);
                        FormTransfer.refreshUploadListViewItem(task);
                        break;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// ポート０ダウンロード要求に応じて、こちらから相手に接続してファイルを送信する
        /// </summary>
        public static void alternateDownloadAckThread(ServerInfo serverInfo, string nick, string ip, string port, string filePath, string md5, string speed)
        {
            // Runs on a pool task so the caller returns at once. Whether the transfer succeeds or
            // fails, the finally block frees the stream and offers the slot to a queued task.
            Task.Factory.StartNew(() =>
            {
                UploadTaskInfo[] taskAry = getTaskAry();
                UploadTaskInfo nowTask = null;
                // If several waiting tasks match the nick and path, the last one in the snapshot
                // is used.
                foreach (UploadTaskInfo currentTask in taskAry)
                {
                    if (currentTask.state == UploadTaskState.WAIT && currentTask.user == nick && currentTask.filePath == filePath)
                    {
                        nowTask = currentTask;
                    }
                }
                if (nowTask == null)
                {
                    FormTransfer.addConsoleMessage("ファイルアップロードでエラー(不明なポート０アップロードファイル要求):");
                    return;
                }
                if (!sharedInfoMap.ContainsKey(nowTask.filePath))
                {
                    FormTransfer.addConsoleMessage("ファイルアップロード(ポート０)でエラー(ファイルが共有対象ではない):" + nick + " " + filePath);
                    return;
                }
                SharedFileInfo sharedFileInfo = sharedInfoMap[nowTask.filePath];

                NetworkStream clientStream = null;
                try
                {
                    // The state is set to UPLOADING before connecting, so a failure from here on
                    // is reported in the catch as an interrupted upload.
                    nowTask.state = UploadTaskState.UPLOADING;
                    FormTransfer.refreshUploadListViewItem(nowTask);

                    string host = AppCommon.ipStr2hostStr(ip);
                    int portNum = int.Parse(port);
                    TcpClient tcpClient = new TcpClient(host, portNum);
                    tcpClient.SendTimeout = AppCommon.setting.sockTimeoutSec * AppCommon.SEC_TO_MILLSEC_RATE;
                    tcpClient.ReceiveTimeout = AppCommon.setting.sockTimeoutSec * AppCommon.SEC_TO_MILLSEC_RATE;
                    clientStream = tcpClient.GetStream();

                    //相手からIDの`1`が来る
                    int procId = clientStream.ReadByte();
                    // The peer must first send the byte '1', the same id that
                    // UploadClientThread.start writes; anything else marks the task dead and ends
                    // without sending.
                    if (procId != '1')
                    {
                        nowTask.state = UploadTaskState.DEAD;
                        nowTask.errorString = "エラー中断";
                        FormTransfer.addConsoleMessage("ファイルアップロード(ポート０)　エラー中断します(不正な接続先)");
                        return;
                    }

                    // Sends the SND command, then the command line with our login name on that
                    // server, the quoted path and the file size, encoded in Shift-JIS.
                    byte[] sendBytes = AppCommon.DOWNLOAD_SEND_BYTES;
                    clientStream.Write(sendBytes, 0, sendBytes.Length);
                    clientStream.Flush();

                    //ユーザー名 "ファイルパス" ファイルサイズ
                    string commandLine = serverInfo.user + " \"" + filePath + "\" " + sharedFileInfo.fileSize;
                    sendBytes = AppCommon.ENC_SJIS.GetBytes(commandLine);
                    clientStream.Write(sendBytes, 0, sendBytes.Length);
                    clientStream.Flush();

                    //レジューム開始位置が返ってくる
                    byte[] rbyte = new byte[255];
                    // The resume offset is taken from one Read of at most 255 bytes and parsed as
                    // a decimal number; an empty or non-numeric reply throws into the catch below.
                    int len = clientStream.Read(rbyte, 0, rbyte.Length);
                    MemoryStream linestream = new MemoryStream();
                    linestream.Write(rbyte, 0, len);
                    linestream.Close();
                    string resumeLine = AppCommon.ENC_SJIS.GetString(linestream.ToArray());
                    long resumePos = long.Parse(resumeLine);

                    normalUploadBody(nowTask, clientStream, resumePos, sharedFileInfo);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                    // Only a task already marked UPLOADING is reported as interrupted and set
                    // DEAD; any other failure is logged as an unknown error.
                    if (nowTask != null && nowTask.state == UploadTaskState.UPLOADING)
                    {
                        string delmsg = "アップロードが中断されました　";
                        delmsg += nowTask.user + "[" + nowTask.serverInfo.name + "]：" + nowTask.fileName + " " + ex.Message;
                        FormTransfer.addConsoleMessage(delmsg);
                        nowTask.state = UploadTaskState.DEAD;
                        nowTask.errorString = "中断されました";
                        FormTransfer.refreshUploadListViewItem(nowTask);
                    }
                    else
                    {
                        FormTransfer.addConsoleMessage("ファイルアップロードで不明なエラー(2)：" + ex.Message + "\n" + ex.StackTrace);
                    }
                }
                finally
                {
                    try
                    {
                        if (clientStream != null)
                        {
                            // Close errors are swallowed, so startQueuedTask below always runs.
                            clientStream.Close();
                        }
                    }
                    catch (Exception) { }
                    // 空いた枠を待機中のアップロードに回す
                    startQueuedTask();
                }
            });
        }

        /// <summary>
        /// Listens on the configured port and gives each accepted connection its own
        /// UploadClientThread, which it tracks until the connection ends.
        /// </summary>
        class UploadServerThread
        {
            int port;

            /// <summary>
            /// Cleared by stop; it ends the accept loop and keeps the error caused by closing the
            /// listener from being logged.
            /// </summary>
            private bool running;

            private TcpListener listener;

            /// <summary>
            /// Live client handlers, locked on itself; a handler removes itself here when its
            /// connection ends.
            /// </summary>
            List<UploadClientThread> clThreadList = new List<UploadClientThread>();

            public UploadServerThread(int port)
            {
                this.port = port;
                running = true;
            }

            public void stop()
            {
                // running is cleared before the listener stops, so the exception that this raises
                // in the blocked accept call ends the loop without an error message.
                running = false;
                disposeListener();
                UploadClientThread[] thArray = null;
                lock (clThreadList)
                {
                    // The list is copied under the lock and each handler is stopped outside it, so
                    // a handler that removes itself while stopping does not change the list during
                    // iteration.
                    thArray = clThreadList.ToArray();
                }
                foreach (UploadClientThread th in thArray)
                {
                    th.stop();
                }
            }

            private void disposeListener()
            {
                try
                {
                    if (listener != null)
                    {
                        listener.Stop();
                    }
                }
                catch (Exception) { }
                finally
                {
                    listener = null;
                }
            }

            public void removeClientThread(UploadClientThread cl)
            {
                // The first Contains is a quick check without the lock; the second one, under the
                // lock, decides whether Remove runs.
                if (clThreadList.Contains(cl))
                {
                    lock (clThreadList)
                    {
                        if (clThreadList.Contains(cl))
                        {
                            clThreadList.Remove(cl);
                        }
                    }
                }
            }

            public void start()
            {
                FormTransfer.addConsoleMessage("ファイルアップロード待受開始します　ポート:" + port);
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Binds on all local addresses; a port already in use throws into the
                        // catch, which logs it as a start failure.
                        listener = new TcpListener(IPAddress.Any, port);
                        listener.Start();
                        while (running)
                        {
                            TcpClient tcpClient = listener.AcceptTcpClient();
                            tcpClient.SendTimeout = AppCommon.setting.sockTimeoutSec * AppCommon.SEC_TO_MILLSEC_RATE;
                            tcpClient.ReceiveTimeout = AppCommon.setting.sockTimeoutSec * AppCommon.SEC_TO_MILLSEC_RATE;
                            UploadClientThread cl = new UploadClientThread(this, tcpClient);
                            lock (clThreadList)
                            {
                                // running is checked under the same lock that stop uses to copy
                                // the list, so a connection accepted after stop is closed instead
                                // of being tracked.
                                if (running)
                                {
                                    clThreadList.Add(cl);
                                    cl.start();
                                }
                                else
                                {
                                    cl.stop();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (running)
                        {
                            FormTransfer.addConsoleMessage("エラー：サーバーを正常に起動できません(port番号衝突等)。 " + ex.Message);
                        }
                    }
                    finally
                    {
                        // The listener is disposed whether the loop ended normally, by stop or by
                        // an error, and the end of listening is always logged.
                        disposeListener();
                        FormTransfer.addConsoleMessage("ファイルアップロード待受を終了します　ポート:" + port);
                    }
                });
            }
        }

        /// <summary>
        /// Handles one accepted connection: it sends the id, reads the command and then serves a
        /// file upload or receives a port-zero download.
        /// </summary>
        class UploadClientThread
        {
            public TcpClient tcpclient;

            private bool running;

            private UploadServerThread parent;

            public UploadClientThread(UploadServerThread parent, TcpClient tcpclient)
            {
                this.tcpclient = tcpclient;
                this.parent = parent;
                running = true;
            }

            public void stop()
            {
                running = false;
                // Closing the client makes a blocked read or write on its stream throw; running is
                // already false, so the handler logs no error for it.
                disposeClient();
            }

            private void disposeClient()
            {
                try
                {
                    if (tcpclient != null)
                    {
                        tcpclient.Close();
                    }
                }
                catch (Exception) { }
                finally
                {
                    tcpclient = null;
                }
            }

            public void start()
            {
                NetworkStream clientStream = null;
                //待受スレッド内で処理を行うと、アップロード数が多くなった時、クライアントAbortエラーの原因になる
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Work runs on its own task so the accept loop goes straight back to
                        // accepting.
                        clientStream = tcpclient.GetStream();
                        //このIDは`1`固定
                        clientStream.WriteByte((byte)'1');
                        clientStream.Flush();
                        //①最初にIDの代わりに３バイトコマンドが来る。
                        byte[] commandBytes = new byte[3];
                        int len = 0;
                        // The 3 command bytes may come in several reads; a connection that ends
                        // before all 3 arrive is dropped.
                        int readLen;
                        // The loop stops at 3 bytes or when Read returns 0 because the peer closed
                        // the stream.
                        while (len < commandBytes.Length && (readLen = clientStream.Read(commandBytes, len, commandBytes.Length - len)) > 0)
                        {
                            len += readLen;
                        }
                        if (len != commandBytes.Length)
                        {
                            return;
                        }

                        //２．←ptn2 Port0Download モードならコマンド"SND"、通常モードなら"GET"が来る。

                        //(ptn1)
                        //NomalUpload_ptn1.txt 送信順 44 ～ 111行
                        bool isNormalUpload = false;
                        // GET means the peer downloads from us, so the handler goes to
                        // normalUpload.
                        if (commandBytes[0] == AppCommon.DOWNLOAD_GET_BYTES[0] && commandBytes[1] == AppCommon.DOWNLOAD_GET_BYTES[1] && commandBytes[2] == AppCommon.DOWNLOAD_GET_BYTES[2])
                        {
                            isNormalUpload = true;
                            Console.WriteLine("GETリクエスト");
                        }
                        //(ptn2)
                        //Port0Download_ptn2.txt 送信順 31 ～ 43行
                        else if (commandBytes[0] == AppCommon.DOWNLOAD_SEND_BYTES[0] && commandBytes[1] == AppCommon.DOWNLOAD_SEND_BYTES[1] && commandBytes[2] == AppCommon.DOWNLOAD_SEND_BYTES[2])
                        {
                            //最後のデータ１バイトを捨てるだけ。
                            clientStream.ReadByte();
                            // SND means this side is the downloader of a port-zero transfer; the
                            // one extra byte after the command has already been discarded above.
                            isNormalUpload = false;
                            Console.WriteLine("SENDリクエスト");
                        }
                        else
                        {
                            // An unknown command is logged as Shift-JIS text, and the connection
                            // is then closed by the finally block.
                            FormTransfer.addConsoleMessage("ファイルアップロードでエラー(不明な接続):[" + AppCommon.ENC_SJIS.GetString(commandBytes) + "]");
                            return;
                        }

                        //③間に空白一つを挟んでprocID:〔User〕(空白1つ)"〔filePath〕"(ptn2 空白1つ)〔resumeLength〕く来る。
                        //例　1:たろう "ソース¥ファイルども¥Todo.docx" 100
                        byte[] cbyte = new byte[510];
                        // The command line is taken from one Read of at most 510 bytes and decoded
                        // as Shift-JIS.
                        len = clientStream.Read(cbyte, 0, cbyte.Length);
                        MemoryStream linestream = new MemoryStream();
                        linestream.Write(cbyte, 0, len);
                        linestream.Close();

                        string commandLine = AppCommon.ENC_SJIS.GetString(linestream.ToArray());

                        //ptn1
                        if (isNormalUpload)
                        {
                            normalUpload(clientStream, commandLine);
                        }
                        //ptn2
                        else
                        {
                            port0download(clientStream, commandLine);
                        }

                    }
                    catch (Exception ex)
                    {
                        if (running)
                        {
                            FormTransfer.addConsoleMessage("ファイルアップロードで不明なエラー(1)：" + ex.Message + "\n" + ex.StackTrace);
                        }
                    }
                    finally
                    {
                        // Every connection end closes the stream and client, removes this handler
                        // from the listener and offers the freed slot to a queued upload.
                        if (clientStream != null)
                        {
                            try
                            {
                                clientStream.Close();
                            }
                            catch (Exception) { }
                        }
                        disposeClient();
                        parent.removeClientThread(this);

                        UploadManager.startQueuedTask();
                    }
                });
            }

            private void normalUpload(NetworkStream clientStream, string commandLine)
            {
                UploadTaskInfo nowTask = null;
                try
                {
                    //procID(4 or 5) ユーザー名"(or 文字)ファイルパス"(or 文字)ファイルのサイズ
                    string[] recvCommand = AppCommon.splitMessageToString(commandLine, 3);
                    // The line is split into 3 fields: user, file path and resume offset.
                    UploadTaskInfo[] taskAry = UploadManager.getTaskAry();
                    foreach (UploadTaskInfo currentTask in taskAry)
                    {
                        // Only WAIT tasks match; if several match the user and path, the last one
                        // in the snapshot is used.
                        if (currentTask.state == UploadTaskState.WAIT && currentTask.user == recvCommand[0] && currentTask.filePath == recvCommand[1])
                        {
                            nowTask = currentTask;
                        }
                    }
                    if (nowTask == null)
                    {
                        FormTransfer.addConsoleMessage("ファイルアップロードでエラー(不明なファイル要求):" + commandLine);
                        return;
                    }

                    // A task whose uploading flag is already cleared is dropped without any reply
                    // to the peer.
                    if (!nowTask.uploading)
                    {
                        return;
                    }

                    long resumePos = long.Parse(recvCommand[2]);
                    if (!sharedInfoMap.ContainsKey(nowTask.filePath))
                    {
                        FormTransfer.addConsoleMessage("ファイルアップロードでエラー(ファイルが共有対象ではない):" + commandLine);
                        return;
                    }
                    SharedFileInfo sharedFileInfo = sharedInfoMap[nowTask.filePath];

                    // The file size is sent as decimal Shift-JIS text before the body, which
                    // normalUploadBody then streams from the resume offset.
                    byte[] fileSizeByte = AppCommon.ENC_SJIS.GetBytes(sharedFileInfo.fileSize.ToString());
                    clientStream.Write(fileSizeByte, 0, fileSizeByte.Length);
                    clientStream.Flush();

                    normalUploadBody(nowTask, clientStream, resumePos, sharedFileInfo);
                }
                catch (Exception ex)
                {
                    if (running)
                    {
                        // A failure after a task was found marks it DEAD with a message; a failure
                        // before that is logged as an unknown error.
                        if (nowTask != null)
                        {
                            string delmsg = "アップロードが中断されました　";
                            delmsg += nowTask.user + "[" + nowTask.serverInfo.name + "]：" + nowTask.fileName;
                            FormTransfer.addConsoleMessage(delmsg);
                            nowTask.state = UploadTaskState.DEAD;
                            nowTask.errorString = "中断されました";
                            FormTransfer.refreshUploadListViewItem(nowTask);
                        }
                        else
                        {
                            FormTransfer.addConsoleMessage("ファイルアップロードで不明なエラー(2)：" + ex.Message + "\n" + ex.StackTrace);
                        }
                    }
                }
                finally
                {
                    if (nowTask != null)
                    {
                        // The uploading flag is cleared on every exit, so a repeated request for
                        // this task is refused at the check above.
                        nowTask.uploading = false;
                    }
                }
            }

            /// <summary>
            /// The peer is uploading to us here: the matching port-zero download task is found, its
            /// work file opened, and DownloadManager receives the body.
            /// </summary>
            private void port0download(NetworkStream clientStream, string commandLine)
            {
                DownloadTaskInfo nowTask = null;
                FileStream fs = null;
                try
                {
                    //Port0Download_ptn2.txt 送信順 31 ～ 43行
                    //procID(4 or 5) ユーザー名"(or 文字)ファイルパス"(or 文字)ファイルサイズ

                    //NomalUpload_ptn1.txt 送信順 70 ～ 64行 逆順
                    //ファイルサイズ（０の場合はファイルが移っていないのでダウンロードキャンセル
                    //あるいはエラー
                    string[] recvCommand = AppCommon.splitMessageToString(commandLine, 3);
                    DownloadTaskInfo[] taskAry = DownloadManager.getTaskAry();
                    foreach (DownloadTaskInfo currentTask in taskAry)
                    {
                        // Matches a port-zero download by the sender's nick and remote file path;
                        // the last match in the snapshot wins.
                        if (currentTask.portZeroDownloadFlg && recvCommand[0] == currentTask.searchResult.nick && recvCommand[1] == currentTask.searchResult.filepath)
                        {
                            nowTask = currentTask;
                        }
                    }
                    if (nowTask == null)
                    {
                        FormTransfer.addConsoleMessage("ポート０ダウンロードエラー(対象不明)：" + commandLine);
                        return;
                    }
                    //この瞬間に再ダウンロード処理自体はスタートする。
                    ServerManager.downloadStart(nowTask);
                    // The state is set to DOWNLOADING right after the server is told the download
                    // started.
                    nowTask.state = DownloadTaskState.DOWNLOADING;

                    //NomalUpload_ptn1.txt 送信順 54～56行
                    if (nowTask.isResume)
                    {
                        // On resume the existing work file is opened and written from its end, and
                        // completeSize starts at resumeLength; otherwise the work file is created
                        // or truncated.
                        fs = new FileStream(nowTask.localWorkFilePath, FileMode.Open);
                        fs.Seek(0, SeekOrigin.End);
                        nowTask.completeSize = nowTask.resumeLength;
                    }
                    else
                    {
                        fs = new FileStream(nowTask.localWorkFilePath, FileMode.Create);
                    }
                    DownloadManager.addResumeInfo(nowTask.searchResult.filename, nowTask.searchResult.sizeNum, nowTask.localWorkFileName);

                    //NomalUpload_ptn1.txt 送信順 57 ～ 58行
                    byte[] resumePos = AppCommon.ENC_SJIS.GetBytes(nowTask.resumeLength.ToString());
                    // The resume offset is sent as decimal Shift-JIS text, matching what
                    // alternateDownloadAckThread parses on the sending side.
                    clientStream.Write(resumePos, 0, resumePos.Length);
                    clientStream.Flush();

                    //NomalUpload_ptn1.txt 送信順 61 ～ 111行
                    DownloadManager.normalDownloadBody(nowTask, clientStream, fs);

                }
                catch (Exception ex)
                {
                    // A failure before a matching task is found is reported as it is.
                    if (running && nowTask == null)
                    {
                        // A failure before a matching task is found is only logged; after that,
                        // the task is marked DEAD only while its downloading flag is still set.
                        FormTransfer.addConsoleMessage("ポート０ダウンロードエラー：" + ex.Message + "\n" + ex.StackTrace);
                    }
                    else if (running && nowTask.downloading)
                    {
                        nowTask.state = DownloadTaskState.DEAD;
                        nowTask.errorString = "エラー";
                        FormTransfer.addConsoleMessage("エラー発生。中断します：" + nowTask.logInfo() + "\n" + ex.Message + "\n" + ex.StackTrace);
                    }
                }
                finally
                {
                    if (nowTask != null)
                    {
                        // The downloading flag is cleared and the file closed on every exit,
                        // before the server is told the download ended and the next download is
                        // started.
                        nowTask.downloading = false;
                    }
                    try
                    {
                        if (fs != null)
                        {
                            fs.Close();
                            fs = null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    //以下の２つは、nowTaskがnullでもきちんと動くよう設計されているので
                    //try finallyで囲う必要はない。
                    ServerManager.downloadComplete(nowTask);
                    DownloadManager.startDownloadIfAble(true);
                }
            }
        }

        /// <summary>
        /// アップロードタスクオブジェクトのSocket通信を利用して
        /// ファイルを送信する(upload実処理部)
        /// </summary>
        public static void normalUploadBody(UploadTaskInfo task, NetworkStream clientStream, long uploadStartPos, SharedFileInfo fileInfo)
        {
            // The file is opened by the task's path, read only; the record passed in supplies only
            // the total size.
            FileStream fs = null;
            try
            {
                fs = new FileStream(task.filePath, FileMode.Open, FileAccess.Read);
                // Sending starts at the resume offset given by the receiver, and completeSize
                // starts there too; the speed figure counts only the bytes sent now.
                fs.Seek(uploadStartPos, SeekOrigin.Begin);
                // Example: a 1,000,000-byte file resumed at 400,000 starts reading at byte 400,000
                // with completeSize 400,000, and only the remaining 600,000 bytes are sent.
                task.completeSize = uploadStartPos;
                task.fileSize = fileInfo.fileSize;
                FormTransfer.addConsoleMessage("アップロード要求を受け付けました　" + task.user + "[" + task.serverInfo.name + "]：" + task.fileName);
                ServerManager.uploadingStart(task);
                task.state = UploadTaskState.UPLOADING;

                FormTransfer.refreshUploadListViewItem(task);
                byte[] readbyte = new byte[AppCommon.UL_BUFFER_SIZE];
                int readlen = -1;

                long checkStart = DateTime.Now.ToFileTime();
                long lastRefreshTime = checkStart;

                bool successComplete = false;

                // The loop runs while task.uploading is set; if another thread clears it, the loop
                // ends without EOF and the else branch below runs.
                while (task.uploading)
                {
                    readlen = fs.Read(readbyte, 0, readbyte.Length);

                    // A read of 0 bytes means end of file, which is the only way the transfer
                    // counts as complete.
                    if (readlen <= 0) //EOF時
                    {
                        successComplete = true;
                        break;
                    }
                    clientStream.Write(readbyte, 0, readlen);
                    clientStream.Flush();

                    long checktime = DateTime.Now.ToFileTime();
                    task.completeSize += readlen;
                    //１秒毎に転送速度を更新
                    if ((checktime - lastRefreshTime) > 10000000)
                    {
                        // ToFileTime ticks are 100 ns, so 10000000 is one second. Example:
                        // 25,000,000 ticks gives secs 2.5, and 3,000,000 bytes sent gives 1200.00.
                        float secs = (checktime - checkStart) / 10000000f;
                        float kbps = ((task.completeSize - uploadStartPos) / secs) / 1000;
                        task.ulSpeed = kbps.ToString("0.00");
                        // compPct is the sent fraction from 0 to 1; example: 257,000 of 1,000,000
                        // bytes gives 0.257 and the string "25%", since it is truncated to a whole
                        // number.
                        task.compPct = (float)task.completeSize / (float)task.fileSize;
                        task.compPctString = ((int)(task.compPct * 100)).ToString() + "%";

                        FormTransfer.refreshUploadListViewItem(task);

                        lastRefreshTime = checktime;
                    }
                }
                if (successComplete)
                {
                    task.state = UploadTaskState.COMPLETE;
                    FormTransfer.addConsoleMessage("アップロード完了しました　" + task.user + "[" + task.serverInfo.name + "]：" + task.fileName);
                }
                else
                {
                    // A task that was cancelled keeps the CANCELED state; any other early end is
                    // marked DEAD as a disconnect.
                    if (task.state != UploadTaskState.CANCELED)
                    {
                        task.state = UploadTaskState.DEAD;
                        task.errorString = "切断されました";
                        FormTransfer.addConsoleMessage("アップロードが切断されました　" + task.user + "[" + task.serverInfo.name + "]：" + task.fileName);
                    }
                }
                FormTransfer.refreshUploadListViewItem(task);
            }
            finally
            {
                // The server is told the upload ended on every exit, even when opening the file
                // threw, and then the file is closed with close errors swallowed.
                ServerManager.uploadComplete(task);
                if (fs != null)
                {
                    try
                    {
                        fs.Close();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

    }


    /// <summary>
    /// Holds the path, name, folder and size of one shared file, taken from a FileInfo when the
    /// record is created; the values are not refreshed later.
    /// </summary>
    public class SharedFileInfo
    {
        public string filePath;
        public string fileName;
        public string dirPath;
        public long fileSize;

        public SharedFileInfo(System.IO.FileInfo fi)
        {
            filePath = fi.FullName;
            // dirPath always ends with the platform's directory separator.
            dirPath = fi.Directory.FullName + System.IO.Path.DirectorySeparatorChar;
            fileName = fi.Name;
            fileSize = fi.Length;
        }

        public string getConflictKey()
        {
            return makeConflictKey(fileName, fileSize);
        }

        public static string makeConflictKey(string fileName, long fileSize)
        {
            // The size comes first, then a colon and the name in upper case, so two files match
            // only when their byte sizes are equal and their names are equal ignoring case.
            return fileSize.ToString() + ":" + fileName.ToUpper();
        }
    }
}
