/*
 * One queued download: mutable fields shared by DownloadManager's threads and the list view,
 * holding the task's state, progress, resume paths and flags, plus an index from a static counter.
 */
namespace MineLia
{
  public class DownloadTaskInfo
  {
    /// <summary>
    /// Each new task increments the counter and takes the result, so the first task gets index 11.
    /// </summary>
    private static int indexCounter = 10;
    public  int    index;

    // モード
    public bool downloading;
    public DownloadTaskState state;

    // データ
    public ServerInfo serverInfo;
    public SearchResult searchResult;
    public long completeSize;
    public string dlSpeed;
    public string errorString;

    // 表示用文字列
    public string compPctString;
    public float  compPct;

    // リジューム用情報
    public bool isResume;
    public long resumeLength;
    public string localTrueFilePath;
    public string localTrueFileName ; //保存する本当のパス名
    public string localWorkFilePath ;
    public string localWorkFileName ; //一時的なパス名

    public bool queueLimitFlg;
    public bool remoteQueueflg;
    public string remoteQueueSize;

    public bool autoRetryflg;
    public bool autoRetrySleeping;
    public bool portZeroDownloadFlg;

    public DownloadTaskInfo(ServerInfo serverInfo, SearchResult searchResult) {
      this.serverInfo = serverInfo;
      this.searchResult = searchResult;
      this.state = DownloadTaskState.WAIT;

      indexCounter++;
      this.index = indexCounter;
    }
    /// <summary>
    /// Compares only server index and nick, so two tasks for different files from the same user
    /// count as equal.
    /// </summary>
    public bool eqCheck(DownloadTaskInfo op) {
      if( this.serverInfo.index == op.serverInfo.index &&
          this.searchResult.nick == op.searchResult.nick) {
        return true;
      }

      return false;
    }

    public void cancel()
    {
      downloading = false;
      state = DownloadTaskState.CANCELED;       
    }

    public string logInfo()
    {
      return "  " + searchResult.nick + "[" + serverInfo.name + "] " + searchResult.filename;
    }
  }
}
