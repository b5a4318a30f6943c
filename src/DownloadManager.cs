/*
 * Keeps one shared queue of download tasks and a saved resume record, and moves each task from
 * WAIT to REQUESTING and DOWNLOADING, then to COMPLETE, DEAD or CANCELED. addDownloadTask queues a
 * task, then startDownloadIfAble sends requests while the total and per-nick slot limits allow.
 * Server replies come back through downloadQueueLimit or downloadAcked, which find the requesting
 * task with checkAckWaitTask. An acknowledged task with a nonzero port gets a background transfer
 * that reads the real size, streams the file into a work path and renames it when complete.
 * Timeout and retry timers run on pool tasks that recheck the task's state after sleeping, and
 * each transfer run by normalDownloadThread calls startDownloadIfAble again when it ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace MineLia
{
  public class DownloadManager
  {
    // ダウンロードキュー
    private static List<DownloadTaskInfo> taskQueue = new List<DownloadTaskInfo>();

    /// <summary>
    /// The array is a copy, but its elements are the queued task objects themselves, so a state
    /// change made through the snapshot changes the queued task.
    /// </summary>
    public  static DownloadTaskInfo[] getTaskAry()
    {
      lock (taskQueue) {
        return taskQueue.ToArray();
      }
    }

    /// <summary>
    /// Queues the task like addDownloadTask, then brings the download tab to the front.
    /// </summary>
    public static void addDownloadTaskFromSearchWindow(ServerInfo serverInfo, SearchResult result)
    {
      addDownloadTask(serverInfo, result);
      FormTransfer.downloadTabActivate(); // この仕様はちょっと乱暴かも
    }

    /// <summary>
    /// ダウンロードキューにダウンロードタスクを放り込む
    /// </summary>
    public static void addDownloadTask(ServerInfo serverInfo, SearchResult result, bool enterRemoQflg=false, bool autoRetryflg=false)
    {
      // A null task from initDownloadTask means nothing is queued and no download is attempted.
      DownloadTaskInfo task = FormTransfer.initDownloadTask(serverInfo, result);
      if (task == null) return;
      // The flags are set before the task enters the queue, so startDownloadIfAble, called just
      // below, already knows whether to ask for a remote queue and whether a timeout should retry.
      task.remoteQueueflg = enterRemoQflg;
      task.autoRetryflg   = autoRetryflg;

      lock (taskQueue) {
        taskQueue.Add(task);
      }

      FormTransfer.refreshDownloadListALL();

      // false means no three-second pause before the request is sent.
      startDownloadIfAble(false);
    }

    public static void removeDownloadTasks(DownloadTaskInfo removeTask, bool refresh)
    {
      // Wraps the single task in an array for the array overload.
      removeDownloadTasks(new DownloadTaskInfo[] { removeTask }, refresh);
    }

    /// <summary>
    /// ダウンロードキューからダウンロードタスクを削除する
    /// </summary>
    public static void removeDownloadTasks(DownloadTaskInfo[] removeTaskAry, bool refresh)
    {
      lock (taskQueue) {
        foreach (var removeTask in removeTaskAry) {
          // cancel clears downloading and sets CANCELED before removal, so a running transfer loop
          // or a sleeping timer holding this task stops at its next check; a task not in the queue
          // is still canceled, and Remove just returns false.
          removeTask.cancel();
          taskQueue.Remove(removeTask);
        }
      }

      if (refresh) {
        FormTransfer.refreshDownloadListALL();
      }
    }

    /// <summary>
    /// 新しくダウンロード開始できるのならする
    /// </summary>
    public static void startDownloadIfAble(bool relativeTask)
    {
      // Counts slots from a snapshot; a waiting task is taken under the queue lock, so two
      // threads calling at once never start the same task.
      int activeTaskCount = 0;
      // Counts REQUESTING and DOWNLOADING tasks per nick, and the second pass adds the tasks it
      // starts. Example: maxDownloadNumAtUser 2, one active task from nick A and two waiting ones:
      // the first waiting task starts and brings A to 2, so the second is skipped.
      Dictionary<string, int> nickCountTable = new Dictionary<string, int>();
      DownloadTaskInfo[] qlist = getTaskAry();

      //ダウンロード中の数，そしてユーザ毎の数を確認する
      foreach (var task in qlist) {
        if (isActiveTask(task)) {
          activeTaskCount++;
          if (nickCountTable.ContainsKey(task.searchResult.nick)) {
            nickCountTable[task.searchResult.nick]++;
          } else {
            nickCountTable.Add(task.searchResult.nick,1);
          }
          // Returns as soon as the active count reaches maxDownloadNum, so with a limit of 3 and
          // three active tasks nothing is started.
          if (activeTaskCount >= AppCommon.setting.maxDownloadNum) {
            // 最大同時ダウンロード数超
            return;
          }
        }
      }

      // 待ちタスクにあたり，ダウンロード開始できるのなら開始する
      foreach (var task in qlist) {
        if (isWaitingTask(task)) {
          bool canDownload = true;
          // A nick with no active task is not in the table, so it always passes this check.
          if (nickCountTable.ContainsKey(task.searchResult.nick)
              && nickCountTable[task.searchResult.nick] >= AppCommon.setting.maxDownloadNumAtUser) {
            canDownload = false;
          }
          if (canDownload) {
            // ダウンロード開始
            if (relativeTask) {
              // After a finished or refused task, the caller's thread waits three seconds before
              // each request started in this call.
              int sleepsec = 3; 
              FormTransfer.addConsoleMessage("次処理待機中(" + sleepsec + "秒) ");
              Thread.Sleep(sleepsec * AppCommon.SEC_TO_MILLSEC_RATE);
            }

            string msg = "ダウンロード要求します：";
            if (task.remoteQueueflg) msg = "リモートキュー登録要求します：";
            FormTransfer.addConsoleMessage(msg + task.logInfo());
            // downloading and REQUESTING are set before the request is sent, so an ack arriving
            // immediately is matched by checkAckWaitTask. A task another thread has started in
            // the meantime is left to it.
            lock (taskQueue) {
              if (!isWaitingTask(task)) continue;
              task.downloading = true;
              task.state = DownloadTaskState.REQUESTING;
            }
            // A remote-queue task sends the queue request first, then the same download request
            // every task sends.
            if (task.remoteQueueflg) ServerManager.wantQueueRequest(task);
            ServerManager.downloadRequest (task);

            if (nickCountTable.ContainsKey(task.searchResult.nick)) {
              nickCountTable[task.searchResult.nick]++;
            } else {
              nickCountTable.Add(task.searchResult.nick, 1);
            }
            FormTransfer.refreshDownloadListViewItem(task);

            // Remote-queue tasks get no timer, so they stay REQUESTING and hold their slot until a
            // reply or a cancel.
            if (!task.remoteQueueflg) downloadTimeOutCheck(task);

            // 開始したタスクも同時ダウンロード数に数え、最大に達したらそれ以上は開始しない
            activeTaskCount++;
            if (activeTaskCount >= AppCommon.setting.maxDownloadNum) {
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Sleeps requestTimeoutSec seconds on a pool thread, then acts only if the task is still
    /// marked downloading and still REQUESTING; a canceled task, or one that has moved to another
    /// state, is left alone.
    /// </summary>
    private static void downloadTimeOutCheck(DownloadTaskInfo task)
    {
      Task.Factory.StartNew(() => {
        // ダウンロード開始するまで一定時間待機
        System.Threading.Thread.Sleep(AppCommon.setting.requestTimeoutSec * AppCommon.SEC_TO_MILLSEC_RATE);

        if (!task.downloading) return;
        if (task.state != DownloadTaskState.REQUESTING) return;

        // autoRetryProc keeps the task REQUESTING while it waits, so the slot stays taken until
        // the task is queued again.
        if (task.autoRetryflg || AppCommon.setting.timeout2retry) {
          autoRetryProc(task);
          return;
        }

        task.downloading = false;
        task.state = DownloadTaskState.DEAD;
        task.errorString = "タイムアウト";

        FormTransfer.addConsoleMessage("タイムアウトしました：" + task.logInfo());
        FormTransfer.refreshDownloadListViewItem(task);

        // A timed-out task is DEAD and no longer counts as active, so the next waiting task may
        // start.
        startDownloadIfAble(false);
      });
    }

    /// <summary>
    /// Waits DL_AUTO_RETRY_SLEEP seconds, then, if the task is still downloading and REQUESTING,
    /// removes it and queues a new task with the same server, result and flags. The new task gets a
    /// new index, the WAIT state and the last place in the queue.
    /// </summary>
    private static void autoRetryProc(DownloadTaskInfo task)
    {
      Task.Factory.StartNew(() => {
        // Set before the list row is refreshed just below, so the row shows it during the wait.
        task.autoRetrySleeping = true;
        int sleepMSec = AppCommon.DL_AUTO_RETRY_SLEEP * AppCommon.SEC_TO_MILLSEC_RATE;
        FormTransfer.addConsoleMessage("リトライ待機(" + AppCommon.DL_AUTO_RETRY_SLEEP + "秒)：" + task.logInfo());
        FormTransfer.refreshDownloadListViewItem(task);

        System.Threading.Thread.Sleep(sleepMSec);

        if (!task.downloading) return;
        if (task.state != DownloadTaskState.REQUESTING) return;

        task.downloading = false;
        task.state = DownloadTaskState.DEAD;
        task.errorString = "リトライ削除";

        //何食わぬ顔で，このtaskを削除し，再度登録する
        removeDownloadTasks(task, false);
        // removeDownloadTasks has just called cancel, so the removed object ends up CANCELED, not
        // DEAD.
        addDownloadTask(task.serverInfo, task.searchResult, task.remoteQueueflg, task.autoRetryflg);
      });
    }

    /// <summary>
    /// queueに対応するタスクが，ダウンロード要求した状態なら，そのタスクを返す
    /// </summary>
    private static DownloadTaskInfo checkAckWaitTask(ServerInfo serverInfo, string nick, string filepath)
    {
      // Picks the first REQUESTING task with the same server index, nick and file path, so a reply
      // for a task that has already timed out or started downloading finds nothing.
      DownloadTaskInfo task = null;
      DownloadTaskInfo[] qlist = getTaskAry();
      // queueに対応するダウンロードタスクを探す
      foreach (var t in qlist) {
        if (t.state == DownloadTaskState.REQUESTING
            && t.serverInfo.index == serverInfo.index
            && t.searchResult.nick == nick
            && t.searchResult.filepath == filepath ) {
          task = t;
          break;
        }
      }
      if (task == null) {
        Console.WriteLine("ack対応タスクがない[" + serverInfo.name + "][" + nick + "][" + filepath + "]");
        return null;
      } else if (!task.downloading) {
        Console.WriteLine("キャンセル済み[" + filepath + "]");
        return null;
      }

      return task;
    }

    /// <summary>
    /// ダウンロードキュー限界判定(選択した要求タスクに対応するファイルについて)
    /// </summary>
    public static void downloadQueueLimit(ServerInfo serverInfo, string nick, string filepath, string filesize, string digit)
    {
      // Handles the server saying its queue is full for the requested file.
      DownloadTaskInfo task = checkAckWaitTask(serverInfo, nick, filepath);
      if (task == null) return;

      //Dead化かキャンセルだったらここまできてない

      if (task.autoRetryflg) {
        // An auto-retry task waits and is queued again instead of being marked busy.
        autoRetryProc(task);
        return;
      }

      if (task.remoteQueueflg) { // リモートキューに入ることは続行する事前提
        // The reported value is stored unchanged; the task stays REQUESTING and keeps holding its
        // slot.
        task.remoteQueueSize = digit;
        FormTransfer.refreshDownloadListViewItem(task);

        return;
      }


      // キューリミット表示
      FormTransfer.addConsoleMessage("エラー：キュー限界(Server Busy)：" + task.logInfo());
      // With remoteQueueAuto the same result is queued again with the remote-queue flag set, so
      // its next request also asks for a place in the server's queue.
      if (AppCommon.setting.remoteQueueAuto) {
        FormTransfer.addConsoleMessage("->自動リモートキュー登録します");
        task.downloading = false;
        task.state = DownloadTaskState.DEAD;
        task.errorString = "リトライ削除";

        removeDownloadTasks(task, false);
        addDownloadTask(task.serverInfo, task.searchResult, true, task.autoRetryflg);
      } else {
        FormTransfer.addConsoleMessage("->このファイルはリモートキュー登録可能です");
        task.downloading = false;
        task.state = DownloadTaskState.DEAD;
        task.errorString = "キュー限界(Server Busy)";
        // Marks this DEAD task as one whose file can be put in a remote queue.
        task.queueLimitFlg = true;
        FormTransfer.refreshDownloadListViewItem(task);
      }

      // 現在のタスクの為に予約したダウンロード枠を解放するために再チェックする
      startDownloadIfAble(true);
    }

    /// <summary>
    /// ダウンロードの受付完了
    /// </summary>
    public static void downloadAcked(ServerInfo serverInfo, DownloadAckInfo ackInfo)
    {
      DownloadTaskInfo task = checkAckWaitTask(serverInfo, ackInfo.nick, ackInfo.filepath);
      if (task == null) return;

      // ダウンロードスレッド開始する
      FormTransfer.addConsoleMessage("ダウンロードを開始します：" + task.logInfo());
      if (task.isResume) FormTransfer.addConsoleMessage("->リジュームします " + task.resumeLength + "bytes");

      // The port arrives as text; int.Parse throws on text that is not a number, before any
      // transfer starts.
      ackInfo.portNum = int.Parse(ackInfo.port);
      if (ackInfo.portNum != 0) {
        normalDownloadThread(serverInfo, ackInfo, task);
      } else {
        // port==0
        task.portZeroDownloadFlg = true;
        // On port 0 the task stays REQUESTING here and only the flag and an alternate request are
        // set.
        ServerManager.altDownloadRequest(serverInfo, ackInfo);
      }
    }

    /// <summary>
    /// ダウンロードスレッド
    /// </summary>
    public static void normalDownloadThread(ServerInfo serverInfo, DownloadAckInfo ackInfo, DownloadTaskInfo task)
    {
      // Runs the whole transfer on a pool thread. The finally block runs on every path, including
      // a failed handshake or an exception: it clears downloading, closes both streams, reports to
      // ServerManager and calls startDownloadIfAble(true).
      Task.Factory.StartNew(() => {
        NetworkStream stream = null;
        FileStream fsLocal = null;

        try {
          ServerManager.downloadStart(task);

          task.state = DownloadTaskState.DOWNLOADING;
          if (task.isResume)
          {
            // When resuming, the existing work file is opened and written from its end.
            // completeSize starts at resumeLength, the same offset the path line sends.
            fsLocal = new FileStream(task.localWorkFilePath, FileMode.Open);
            fsLocal.Seek(0, SeekOrigin.End);
            task.completeSize = task.resumeLength;
          }
          else
          {
            fsLocal = new FileStream(task.localWorkFilePath, FileMode.Create);
          }

          // The resume entry is saved before connecting, so an interrupted transfer leaves both a
          // work file and a record of it.
          addResumeInfo(task.searchResult.filename, task.searchResult.sizeNum, task.localWorkFileName);

          // サーバに接続
          string ipStr = AppCommon.ipStr2hostStr(ackInfo.ip);

          // The constructor connects at once; the timeouts set below apply to later reads and
          // writes.
          TcpClient tcp = new TcpClient(ipStr, ackInfo.portNum);
          tcp.SendTimeout    = AppCommon.setting.sockTimeoutSec * AppCommon.SEC_TO_MILLSEC_RATE;
          tcp.ReceiveTimeout = AppCommon.setting.sockTimeoutSec * AppCommon.SEC_TO_MILLSEC_RATE;

          stream = tcp.GetStream();
          int recvChar = stream.ReadByte();
          // The first byte must be '1'; any other value marks the task DEAD and returns, and
          // finally still cleans up.
          if (recvChar != '1') {
            task.state = DownloadTaskState.DEAD;
            task.errorString = "エラー中断";
            FormTransfer.addConsoleMessage("エラー中断します(不正な接続先)：" + task.logInfo());
            return;
          }

          // GET送信
          stream.Write(AppCommon.DOWNLOAD_GET_BYTES, 0, AppCommon.DOWNLOAD_GET_BYTES.Length);
          stream.Flush();

          // パス送信
          string filePathLine = serverInfo.user + " \"" + task.searchResult.filepath + "\" ";

          if (task.isResume) {
            filePathLine += task.resumeLength.ToString();
          } else {
            filePathLine += "0";
          }
          byte[] filePathBytes = AppCommon.ENC_SJIS.GetBytes(filePathLine);
          stream.Write(filePathBytes, 0, filePathBytes.Length);
          stream.Flush();

          // サイズ(数値)は正確な値ではないらしく，真の値を取得し直す
          int recvSizeMaxCtr = task.searchResult.sizeNum.ToString().Length;
          int recvSizeCtr = 0;
          string recvSizeStr = "";
          int firstByte = -1;
          while (task.downloading) {
            int c = stream.ReadByte();
            if (('0' <= c && c <= '9') && recvSizeCtr < recvSizeMaxCtr) {
              recvSizeStr += (char)c;
              recvSizeCtr++;
            } else {
              firstByte = c;
              break;
            }
          }
          // long.Parse throws when no digits were read, so the catch ends the task as DEAD.
          task.searchResult.sizeNum= long.Parse(recvSizeStr);
          task.searchResult.sizeStr = task.searchResult.sizeNum.ToString(AppCommon.FILE_SIZE_FORMAT);

          // The byte that ended the size digits belongs to the file, so it is written and counted
          // before the main loop; a stream that ended after the size (-1) has no such byte.
          if (firstByte >= 0) {
            fsLocal.WriteByte((byte)firstByte);
            task.completeSize++;
          }

          normalDownloadBody(task, stream, fsLocal);

        } catch (Exception ex) {
          // Only a task still marked downloading is marked DEAD here; a canceled task keeps
          // CANCELED and logs nothing.
          if(task.downloading) {
            task.state = DownloadTaskState.DEAD;
            task.errorString = "エラー";
            FormTransfer.addConsoleMessage("エラー発生。中断します：" + task.logInfo() + "\n" + ex.Message + "\n" + ex.StackTrace);
            FormTransfer.refreshDownloadListViewItem(task);
          }
        } finally {
          task.downloading=false;
          try {
            if (stream != null) {
              stream.Close();
              stream = null;
            }
          } catch (Exception) {}
          try {
            if (fsLocal != null) {
              fsLocal.Close();
              fsLocal = null;
            }
          } catch (Exception) { }

          ServerManager.downloadComplete(task);
          startDownloadIfAble(true);
        }
      });
    }//THREAD　end

    /// <summary>
    /// Reads DL_BUFFER_SIZE chunks until the stream ends, the task is no longer marked downloading,
    /// or completeSize reaches sizeNum. Each chunk is flushed, so the work file on disk keeps up
    /// with completeSize for a later resume.
    /// </summary>
    public static void normalDownloadBody(DownloadTaskInfo task, NetworkStream stream, FileStream fsLocal)
    {
      byte[] buf = new byte[AppCommon.DL_BUFFER_SIZE];
      bool completeFlag = false;
      int bytesRead = -1;

      // ToFileTime is in 100 ns ticks, so DL_REFRESH_RATE_NS (10000000 ticks) is one second.
      long nowTicks = DateTime.Now.ToFileTime();
      long startTicks = nowTicks;
      long lastRefreshTicks = nowTicks;

      while (task.downloading) {
        bytesRead = stream.Read(buf, 0, buf.Length);

        if (bytesRead <= 0) { //終了条件
          break;
        }

        fsLocal.Write(buf, 0, bytesRead);
        fsLocal.Flush();
        task.completeSize += bytesRead;

        nowTicks = DateTime.Now.ToFileTime();

        // Completion is judged only by the byte count reaching the size; a stream that ends sooner
        // falls through to the disconnect branch.
        if (task.completeSize >= task.searchResult.sizeNum) {
          completeFlag = true;
          break;
        }

        // 1秒ごとに再描画する
        if (nowTicks - lastRefreshTicks > AppCommon.DL_REFRESH_RATE_NS) {
          float sec = (nowTicks - startTicks) / 10000000;
          float speed = task.completeSize / sec / 1000;
          task.dlSpeed = speed.ToString("0.00");
          task.compPct = (float)task.completeSize / (float)task.searchResult.sizeNum;
          task.compPctString = ((int)(task.compPct * 100)).ToString() + "%";
          FormTransfer.refreshDownloadListViewItem(task);

          lastRefreshTicks = nowTicks;
        }
      }

      if (completeFlag) {
        //ダウンロード完了
        long elapsedTicks = DateTime.Now.ToFileTime() - startTicks;
        // Whole seconds, raised to at least 1. Example: 3000000 bytes in 2.7 s gives stime 2 and a
        // speed of "1500.00".
        float stime = elapsedTicks / 10000000;
        if (stime < 1) stime = 1;

        float speed2 = task.completeSize / stime / 1000;
        task.dlSpeed = speed2.ToString("0.00");
        fsLocal.Close();
        // The file is renamed to its real path only on completion; then the resume entry is
        // dropped by name and size, and the file is shared and announced to the server.
        File.Move(task.localWorkFilePath, task.localTrueFilePath);
        delResumeInfo(task.searchResult.filename, task.searchResult.sizeNum);
        task.state = DownloadTaskState.COMPLETE;
        FormTransfer.addConsoleMessage("ダウンロード完了しました：" + task.logInfo());

        UploadManager.addShareLocalFilePath(task.localTrueFilePath);
        ServerManager.notifyShareFile(task.serverInfo, task.localTrueFilePath, task.completeSize);
      } else {
        // ダウンロード中断
        if (task.state != DownloadTaskState.CANCELED) {
          task.state = DownloadTaskState.DEAD;
          task.errorString = "切断されました";
          FormTransfer.addConsoleMessage("ダウンロードが切断されました：" + task.logInfo() + " " + task.completeSize + "bytes");
        }
      }
      FormTransfer.refreshDownloadListViewItem(task);
    }

    /// <summary>
    /// REQUESTING and DOWNLOADING both take up a download slot.
    /// </summary>
    public static bool isActiveTask(DownloadTaskInfo qt)
    {
      return (qt.state == DownloadTaskState.REQUESTING
               || qt.state == DownloadTaskState.DOWNLOADING);
    }

    public static bool isWaitingTask(DownloadTaskInfo qt)
    {
      // Only WAIT tasks can be started by startDownloadIfAble.
      return qt.state == DownloadTaskState.WAIT;
    }

    /**
     * リジューム
     */
    private static ResumeInfo resumeInfo = new ResumeInfo();

    /// <summary>
    /// Loads the XML record from the program folder if it exists. On a load error a message box is
    /// shown and the earlier record is kept. Either way, entries whose work file is no longer in
    /// the download folder are then dropped.
    /// </summary>
    public static void initResumeInfo()
    {
      string resumeFilePath = Application.StartupPath + "\\" + AppCommon.RESUME_FILE;
      if (File.Exists(resumeFilePath)) {
        try {
          XmlSerializer serializer = new XmlSerializer(typeof(ResumeInfo));
          using (FileStream fs = new FileStream(resumeFilePath, FileMode.Open)) {
            resumeInfo = (ResumeInfo)serializer.Deserialize(fs);
            fs.Close();
          }
        } catch (Exception ex) {
          MessageBox.Show("リジューム情報読み込みに失敗しました：" + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        string dldir = AppCommon.getDownloadDirWithSeparator();
        List<ResumeTaskInfo> list = new List<ResumeTaskInfo>();
        foreach (var t in resumeInfo.tasks) {
          if (File.Exists(dldir + t.workFileName)) {
            list.Add(t);
          }
        }
        resumeInfo.tasks = list.ToArray();
      }
    }

    /// <summary>
    /// resume.xml 保存
    /// </summary>
    private static void saveResumeInfo()
    {
      // Callers hold the resumeInfo lock. The whole record overwrites the file, and a failure is
      // only logged to the console view.
      try {
        XmlSerializer serializer = new XmlSerializer(typeof(ResumeInfo));
        FileStream fs = new FileStream(Application.StartupPath + "\\" + AppCommon.RESUME_FILE, FileMode.Create);
        serializer.Serialize(fs, resumeInfo);
        fs.Close();
      } catch (Exception ex) {
        FormTransfer.addConsoleMessage("リジューム情報保存に失敗しました：" + ex.Message);
      }
    }

    /// <summary>
    /// リジューム情報を追加して保存する
    /// </summary>
    public static void addResumeInfo(string srcFileName, long srcFileSize, string workFileName)
    {
      // Appends without checking for an existing entry for the same file, then saves at once.
      ResumeTaskInfo task = new ResumeTaskInfo();
      task.srcFileName = srcFileName;
      task.srcFileSize = srcFileSize;
      task.workFileName = workFileName;

      lock (resumeInfo) {
        List<ResumeTaskInfo> list = new List<ResumeTaskInfo>(resumeInfo.tasks);
        list.Add(task);
        resumeInfo.tasks = list.ToArray();

        saveResumeInfo();
      }
    }

    private static void delResumeInfo(string srcFileName, long srcFileSize)
    {
      // Removes every entry whose source name and size both match; the work file name is not
      // compared.
      lock (resumeInfo) {
        List<ResumeTaskInfo> list = new List<ResumeTaskInfo>();
        foreach (var t in resumeInfo.tasks) {
          if (!(t.srcFileName == srcFileName && t.srcFileSize == srcFileSize)) {
            list.Add(t);
          }
        }
        resumeInfo.tasks = list.ToArray();

        saveResumeInfo();
      }
    }

    public static ResumeTaskInfo[] getResumeTaskInfoAry()
    {
      List<ResumeTaskInfo> list = new List<ResumeTaskInfo>();

      // Copies the entries under the lock, so callers can loop over them while other threads add
      // or remove entries.
      lock (resumeInfo) {
        foreach (var t in resumeInfo.tasks) {
          list.Add(t);
        }
      }
      return list.ToArray();
    }
  }
  /**
   * end of DownloadManager.cs
   */
}
