/*
 * Runs one search at a time across the logged-in servers, collects the hits into a list view, and
 * lets the user refilter, sort, export, browse a user's shares or queue downloads. The static
 * fields tie all open windows together. searchExec records the one searching window, disables
 * every window and shows a blocking owned form. receiveSearchResponse passes non-ignored hits to
 * that window through Invoke, and receiveSearchComplete counts finished servers until all have
 * reported, then calls unlockProc to re-enable every window. Each window keeps every hit in
 * originalResultList and the filtered hits waiting for display in searchResultTmpList;
 * setEnable(true) appends the waiting hits to the view.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MineLia
{
  /// <summary>
  /// 検索ウィンドウ
  /// 接続中のサーバーへ検索を投げ、結果の一覧・絞込み・ファイル出力・ダウンロード開始を行います。
  /// </summary>
  public class FormSearch : Form
  {
    // リストビューとのカラム連動を行うので、文字を修正するなら連動しなきゃいけない点、留意しよう。
    public const string COLNAME_FNAME = "Filename";
    /// <summary>
    /// These header texts are matched in the constructor and in ColumnWidthChanged to store widths,
    /// and Bytes is also matched by the sorter to choose numeric comparison, so a rename affects
    /// all three.
    /// </summary>
    public const string COLNAME_BYTES = "Bytes";
    public const string COLNAME_USERS = "User";
    public const string COLNAME_SPEED = "Speed";
    public const string COLNAME_SERVE = "Server";

    /// <summary>
    /// Holds every open search window: openNew adds it and FormClosing removes it. It is locked
    /// whenever it is walked, because server threads reach it through unlockProc and completion
    /// notices.
    /// </summary>
    static public List<FormSearch> instanceList = new List<FormSearch>();
    /// <summary>
    /// 検索実行中フォームの参照をフレームワーク全体で単一しか保持しないようにして
    /// 検索リクエストは、ほかからは同時に叩けないようにする
    /// </summary>
    static FormSearch searchingForm = null;
    /// <summary>
    /// その時に表示されている検索ブロックフォーム
    /// 検索終了後にダイアログが出た場合に、クロージングする可能性があるので、参照を保持しているだけー
    /// </summary>
    static FormSearchBlock blockForm = null;
    /// <summary>
    /// 実行中の検索条件
    /// </summary>
    static SearchKeyInfo searchKey = null;
    /// <summary>
    /// searchServerNum is the number of servers the running search targets, and searchServerCounter
    /// counts their completion notices. With 3 servers, the third notice raises the counter to 3
    /// and ends the search.
    /// </summary>
    static int searchServerNum = 0;
    static int searchServerCounter = 0;
    /// <summary>
    /// Maps a server index to its hit count for the running search. searchExec seeds it with 0 for
    /// each target server, so only those servers are counted.
    /// </summary>
    static Dictionary<string , int> searchCountMap = new Dictionary<string , int>();

    /// <summary>
    /// Position of the window last created or moved; the constructor places the next window 50 px
    /// right and down from it.
    /// </summary>
    static int lastWindowPosX = 0;
    static int lastWindowPosY = 0;

    /// <summary>
    /// Each new window takes the next value, so the first is named FormSearch20, the second
    /// FormSearch21.
    /// </summary>
    static int indexCounter = 20;

    // 前面になる仕組みで使っているので、他から使わないように
    public static long lastActivateTime = 0;

    // この検索で使うリストビューのカラムソーター
    // 通常の上に、ファイルサイズでの数値ソートを行えるようにしています。
    public class SearchListViewColumnSorter : ListViewColumnSorter
    {
      /// <summary>
      /// When the sorted column's header is Bytes, both cells lose their commas and are compared as
      /// long, so "1,024" sorts after "512". If either cell fails to parse, the exception is
      /// swallowed and the base string comparison decides.
      /// </summary>
      protected override int compareColumn(ListViewItem listViewX, ListViewItem listViewY)
      {
        if (COLNAME_BYTES == listViewX.ListView.Columns[_columnToSort].Text)
        {
          // オーダーカラムがバイト数なら、数値として比較を行う
          string str1 = listViewX.SubItems[_columnToSort].Text;
          string str2 = listViewY.SubItems[_columnToSort].Text;
          // カンマが入っていたらパースしようとすると落ちるので、カンマ抜いて整数で比較
          // パースできなければ、ディフォルトの文字列比較
          str1 = str1.Replace("," , "");
          str2 = str2.Replace("," , "");
          try
          {
            // long.Parse keeps sizes over 2,147,483,647 bytes numeric, so "3,000,000,000" sorts
            // after "900,000,000".
            long val1 = long.Parse(str1);
            long val2 = long.Parse(str2);
            return _objectCompare.Compare(val1 , val2);
          }
          catch (Exception exp)
          {
          }
        }
        // ディフォルトの比較処理
        return base.compareColumn(listViewX , listViewY);
      }
    }

    /// <summary>
    /// リストビューの表示順序を崩さずに、加えられないので、
    /// ソート時は、ここに加える。ソート終了通知や、再検索後の
    /// フィルター完了通知などで表示リストにアペンドする
    /// </summary>
    List<ListViewItem> originalResultList = new List<ListViewItem>();
    /// <summary>
    /// Filtered hits not yet shown. Rows collect here during a search or a refilter and are
    /// appended in one AddRange by setEnable(true). setEnable clears the list on every call.
    /// </summary>
    List<ListViewItem> searchResultTmpList = new List<ListViewItem>();

    /// <summary>
    /// Replaced in the constructor by the flags saved in the settings.
    /// </summary>
    FilterInfo filterInfo = new FilterInfo("" , true , false , true);

    /// <summary>
    /// 検索結果をリストビューにアペンドしている時か
    /// 絞込み作業をしている時まで、リストビューを押さえる
    /// </summary>
    bool target;

    /// <summary>
    /// フォーム生成元
    /// 多数ウィンドウを生成するので、別のフォームからでは生成しないで
    /// メインフォームから生成する
    /// </summary>
    MainForm parent;
    int index;
    public string indexedName;
    /// <summary>
    /// Menu item whose text becomes "検索：" plus the word when a search starts; it may be null.
    /// </summary>
    public ToolStripMenuItem parentTsmi;

    /// <summary>
    /// FILETIME of the last progress dot. It starts at 0, so the first hit always draws a dot.
    /// </summary>
    long searchOldTime;

    /// <summary>
    /// Returns null while a block form is shown, that is, while a search runs, so callers must
    /// check. The window is shown before it joins instanceList.
    /// </summary>
    public static FormSearch openNew(MainForm parent) {
      if (blockForm != null) {
        return null;
      }
      var f = new FormSearch(parent);
      f.Show();
      lock (instanceList) {
        instanceList.Add(f);
      }
      return f;
    }

    /// <summary>
    /// Copies the list under the lock, sorts it by activation time oldest first, and toggles
    /// TopMost on each window in turn. The most recently activated window is raised last and ends
    /// up in front without staying topmost.
    /// </summary>
    public static void windowToTop() {
      List<FormSearch> localCopy = new List<FormSearch>();
      lock (instanceList) {
        foreach (var o in instanceList){
          localCopy.Add(o);
        }
      }
      localCopy.Sort(compareFormSearch);
      // アクティブになった順に前面へ出していく
      foreach (var o in localCopy)
      {
        o.TopMost = true;
        o.TopMost = false;
      }
    }


    /// <summary>
    /// Windows never activated keep 0 and sort first, so they end up furthest back.
    /// </summary>
    private static int compareFormSearch(FormSearch x , FormSearch y) {
      return x.lastActivateTimeLocal.CompareTo(y.lastActivateTimeLocal);
    }

    /// <summary>
    /// サーバーから、検索結果クエリが飛んできた時にコールされるリクエスト
    /// ロジックは、どのインスタンスに返すのか、で。
    /// </summary>
    /// <param name="result"></param>
    public static void receiveSearchResponse(SearchResult result) {
      // 無視リストの人は、ここでカットばっさり
      if (AppCommon.setting.ignoreList.Contains(result.nick)) {
        // Hits from ignored nicks are only written to the debug console and never reach a window
        // or the counts.
        Console.WriteLine("イグノア searchResponse [" + result.nick + "][" + result.filepath + "]");
        return;
      }
      // Each server's read thread reports here, so the searching window is read once and the count
      // map is locked; a cancel on the UI thread may clear searchingForm meanwhile.
      FormSearch form = searchingForm;
      // With no searching window, for example after unlockProc, late hits are dropped.
      if (form != null) {
        lock (searchCountMap) {
          // Hits from servers that were not seeded in searchExec are still shown but not counted.
          // Removing and re-adding the key replaces the count with one more.
          if (searchCountMap.ContainsKey(result.serverInfo.index)) {
            int counter = searchCountMap[result.serverInfo.index] + 1;
            searchCountMap.Remove(result.serverInfo.index);
            searchCountMap.Add(result.serverInfo.index , counter);
          }
        }
        // Invoke blocks this server thread until the UI thread has stored the row.
        form.receiveSearchResponseInvoke(result);
      }
    }
    /// <summary>
    /// 検索サーバー完了通知が飛んできた時にコールされるメソッド
    /// カウントしておいてマルチスレッド同期を行う
    /// </summary>
    /// <param name="serverInfo"></param>
    public static void receiveSearchComplete(ServerInfo serverInfo) {
      // A notice that arrives after unlockProc cleared searchingForm is ignored and does not
      // count.
      FormSearch form = searchingForm;
      if (form != null) {
        form.writeConsoleMessageInvoke("[" + serverInfo.name + "] から検索完了通知");
        // Interlocked.Increment makes each notice from concurrent server threads count once, and
        // the notice that reaches searchServerNum closes the search.
        if (System.Threading.Interlocked.Increment(ref searchServerCounter) >= searchServerNum) {
          // 全サーバーからの検索完了通知が届いたので、検索中状態を閉幕する
          string strFin = "検索が完了しました ";
          lock (searchCountMap) {
            // Builds the summary in target-server order, for example " [A：12件] [B：0件]".
            foreach (var info in searchKey.targetServers) {
              if (searchCountMap.ContainsKey(info.index)) {
                strFin += " [" + info.name + "：" + searchCountMap[info.index] + "件]";
              }
            }
          }
          form.writeConsoleMessageInvoke(strFin);
          // Passes false, so no "中断しました" line is written.
          unlockProc(false);
        }
      }
    }

    /// <summary>
    /// All the static state is set before searchRequest is sent, so hits arriving immediately find
    /// the searching window and its seeded counts.
    /// </summary>
    private static void searchExec(FormSearch parent , SearchKeyInfo info) {
      parent.target = true;
      lock (instanceList) {
        foreach (var o in FormSearch.instanceList) {
          o.setEnable(false);
        }
      }
      searchingForm = parent;
      searchServerNum = info.targetServers.Length;
      searchServerCounter = 0;
      lock (searchCountMap) {
        searchCountMap.Clear();
        foreach (var server in info.targetServers) {
          searchCountMap.Add(server.index , 0);
        }
      }
      searchKey = info;
      ServerManager.searchRequest(info);
      // オーナードフォームを出力して、検索中でございますと保持しておく
      var f = new FormSearchBlock();
      blockForm = f;
      parent.AddOwnedForm(f);
      f.StartPosition = FormStartPosition.Manual;
      f.Location = new Point(
        parent.Location.X + (parent.Width - f.Width) / 2
      , parent.Location.Y + (parent.Height - f.Height) / 2
      );
      f.Show();
    }

    /// <summary>
    /// 別スレッド？の検索待ち受け、それの中断処理時、検索終了時に
    /// 検索中かもしれないフォームの関連を解除し
    /// ロック中のフォーム群を解除開始する
    /// </summary>
    public static void unlockProc(bool breakFlg) {
      // Clearing searchingForm first makes responses and notices arriving after this point drop
      // out. The block form is closed through its Invoke variant because this can run on a server
      // thread.
      searchingForm = null;

      if (blockForm != null) {
        blockForm.closeBlockInvoke(false);
        blockForm = null;
      }

      // Every window is re-enabled through Invoke, and windows with target set get their pending
      // filtered rows appended. Only a break writes "中断しました", and only to target windows.
      lock (instanceList) {
        foreach (var o in FormSearch.instanceList) {
          if (o.target) {
            if (breakFlg) {
              o.writeConsoleMessageInvoke("中断しました　");
            }
          }
          o.setEnableInvoke(true);
        }
      }
    }
    /// <summary>
    /// ログアウト時に、このインスタンスを、もって、フレームワーク状態を
    /// クリアできる
    /// ブロックだけクローズしておけば良いのだ
    /// </summary>
    public static void closeALL() {
      // Clears the search state, then closes every window. It iterates an array copy because
      // FormClosing removes each window from the list. Monitor locks are re-entrant, so
      // FormClosing's own lock on the same UI thread does not block.
      searchingForm = null;
      if (blockForm != null) {
        blockForm.closeBlockInvoke(false);
        blockForm = null;
      }
      FormSearch[] forms;
      lock (instanceList) {
        forms = instanceList.ToArray();
        foreach (var v in forms) {
          v.Close();
        }
      }
    }

    /// <summary>
    /// ctor
    /// </summary>
    private FormSearch(MainForm parent) {
      // The position must be set before InitializeComponent, and the size after it, because
      // InitializeComponent assigns ClientSize and would overwrite an earlier size.
      if (AppCommon.setting.saveWindowPos) {
        // 自動位置だと位置の保存が出来ないので
        StartPosition = FormStartPosition.Manual;
        int x = AppCommon.setting.searchWindowPosX;
        int y = AppCommon.setting.searchWindowPosY;
        // The saved position is used only for the first window; later windows cascade from the
        // last created or moved one.
        if (FormSearch.instanceList.Count > 0) {
          // 2個目以降はずらしていく
          x = lastWindowPosX + 50;
          y = lastWindowPosY + 50;
        }

        AppCommon.sanitNum(ref x , 0 , Screen.PrimaryScreen.Bounds.Width , 0);
        AppCommon.sanitNum(ref y , 0 , Screen.PrimaryScreen.Bounds.Height - 100 , 0);
        // ディバッグ確認用
        Console.WriteLine("lasX:" + x + " lasY" + y);
        Console.WriteLine("w:" + Screen.PrimaryScreen.Bounds.Width);
        Console.WriteLine("h:" + Screen.PrimaryScreen.Bounds.Height);


        this.Location = new Point(x , y);
        lastWindowPosX = x;
        lastWindowPosY = y;
      }
      InitializeComponent();
      if (AppCommon.setting.saveWindowPos) {
        // サイズだけの保存、位置が、上で生成してあげる必要あり
        int w = AppCommon.setting.searchWindowWidth;
        int h = AppCommon.setting.searchWindowHeight;
        // Width and height pass through sanitNum with bounds of 100 and 50 up to the screen size
        // and fallbacks of 620 and 300.
        AppCommon.sanitNum(ref w , 100 , Screen.PrimaryScreen.Bounds.Width , 620);
        AppCommon.sanitNum(ref h , 50 , Screen.PrimaryScreen.Bounds.Height , 300);
        this.Width = w;
        this.Height = h;

        // Widths are matched to headers by text, so they follow the COLNAME constants rather than
        // column order; an unknown header is only logged.
        foreach (ColumnHeader ch in this.listViewSearchResult.Columns) {
          switch (ch.Text) {
          case COLNAME_FNAME:
            ch.Width = AppCommon.setting.searchListColWidthFname;
            break;
          case COLNAME_BYTES:
            ch.Width = AppCommon.setting.searchListColWidthBytes;
            break;
          case COLNAME_USERS:
            ch.Width = AppCommon.setting.searchListColWidthUser;
            break;
          case COLNAME_SPEED:
            ch.Width = AppCommon.setting.searchListColWidthSpeed;
            break;
          case COLNAME_SERVE:
            ch.Width = AppCommon.setting.searchListColWidthServer;
            break;
          default:
            Console.WriteLine("不明なカラム：" + ch.Text + "/" + ch.Width);
            break;
          }
        }

      }
      this.parent = parent;
      index = indexCounter++;
      indexedName = "FormSearch" + index;
      // The column-click handler casts the list view's sorter and relies on this instance.
      listViewSearchResult.ListViewItemSorter = new SearchListViewColumnSorter();
      // カラーの適用
      textBoxSearchWord.BackColor = AppCommon.setting.colorInfo.colorBackground;
      textBoxSearchWord.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;

      // リストビューの部
      listViewSearchResult.BackColor = AppCommon.setting.colorInfo.colorBackground;
      listViewSearchResult.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;

      textBoxConsole.BackColor = AppCommon.setting.colorInfo.colorBackground;
      textBoxConsole.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;

      // 開始時には検索結果0件なので、絞込みしようがないwww
      buttonFilter.Enabled = false;
      buttonFileDump.Enabled = false;

      // 設定の名前がアレなので。。。
      filterInfo = new FilterInfo(
        "" ,
        AppCommon.setting.lastFilterWithoutSharedFile ,
        AppCommon.setting.lastFilterWithoutSharedOnlySize ,
        AppCommon.setting.lastFilterEnableDisregardList
      );
    }

    private void FormSearch_Shown(object sender , EventArgs e) {
      // Tells the main form once the window is on screen; FormClosing mirrors this with
      // closeSearchWindow.
      this.parent.openNewSearchWindow(this);
    }

    public long lastActivateTimeLocal = 0;
    private void FormSearch_Activated(object sender , EventArgs e) {
      // 関係するかもしれない方面に、伝搬するためのフレームワークの仕組み。
      lastActivateTimeLocal = DateTime.Now.ToFileTime();
      lastActivateTime = lastActivateTimeLocal;
    }

    private void FormSearch_FormClosing(object sender , FormClosingEventArgs e) {
      lock (instanceList) {
        // Once removed, the static search code no longer enables, disables or messages this
        // window.
        instanceList.Remove(this);
      }
      this.parent.closeSearchWindow(this);
    }

    private delegate void setEnableDelegate(bool enable);
    /// <summary>
    /// Invoke marshals to the UI thread and waits, so callers on server or Task threads return only
    /// after setEnable has run.
    /// </summary>
    private void setEnableInvoke(bool enable) {
      this.Invoke(new setEnableDelegate(this.setEnable) , enable);
    }
    /// <summary>
    /// Disabling only greys the controls and drops the pending list. Enabling a target window also
    /// appends its pending rows, logs "絞込み結果：shown/total件", raises the window and clears target.
    /// </summary>
    private void setEnable(bool enable) {
      this.buttonSearchExec.Enabled = enable;
      this.buttonSearchExecNew.Enabled = enable;
      this.buttonFilter.Enabled = enable;
      this.buttonFileDump.Enabled = enable;
      this.textBoxSearchWord.Enabled = enable;
      if (this.target) {
        if (enable) {
          // Rows gathered during a whole search or refilter enter the view here in a single
          // AddRange.
          this.listViewSearchResult.Items.AddRange(this.searchResultTmpList.ToArray());
          this.writeConsoleMessage("絞込み結果：" + this.searchResultTmpList.Count + "/" + this.originalResultList.Count + "件");
          // 絞込み終わって、ボタンが使えるようになった時に、常に上に押し上げる
          // おせっかいな気もするのだが、紛らわしくて危ないので
          this.TopMost = true;
          this.TopMost = false;
          this.target = false;
        }
      }
      searchResultTmpList.Clear();
    }

    private void textBoxSearchWord_keydown(object sender , KeyEventArgs e) {
      if (e.KeyCode == Keys.Return) {
        // SuppressKeyPress stops Enter from reaching the text box after it has started the search.
        e.SuppressKeyPress = true;
        this.searchStart();
      }
    }

    private void buttonSearchExec_Click(object sender , EventArgs e) {
      this.searchStart();
    }

    /// <summary>
    /// Clears the view and both lists so a repeated search starts empty, then logs the query and
    /// the target servers, such as "[A][B]", renames the menu item and hands over to searchExec.
    /// </summary>
    private void searchStart() {
      if (!validation()) {
        return;
      }
      this.listViewSearchResult.Items.Clear();
      this.searchResultTmpList.Clear();
      this.originalResultList.Clear();
      ServerInfo[] targetServers = ServerManager.getLoginedServerInfoList();
      SearchKeyInfo info = new SearchKeyInfo(targetServers , this.textBoxSearchWord.Text);
      writeConsoleMessage("検索リクエストを送信します");
      writeConsoleMessage("クエリ=" + info.toRequestString());
      string serverList = "";
      foreach (var server in targetServers) {
        serverList += "[" + server.name + "]";
      }
      writeConsoleMessage("対象=" + serverList);
      if (parentTsmi != null) {
        parentTsmi.Text = "検索：" + textBoxSearchWord.Text;
      }
      searchExec(this , info);
    }

    /// <summary>
    /// Lets another caller fill in the word and search in this window, as buttonSearchExecNew does
    /// with a fresh window.
    /// </summary>
    public void execSearch(string word) {
      this.textBoxSearchWord.Text = word;
      this.searchStart();
    }

    private void buttonSearchExecNew_Click(object sender , EventArgs e) {
      if (!validation()) {
        return;
      }
      // 新しく開く時にはメソッドから新しいインスタンスを生成して、検索開始してあげる必要が
      var form = FormSearch.openNew(this.parent);
      // openNew returns null while a search runs, and then no new window appears.
      if (form != null) {
        form.execSearch(this.textBoxSearchWord.Text);
      }
    }
    private bool validation() {
      // An empty word is refused silently; only the no-server case shows a message.
      if (this.textBoxSearchWord.Text.Length == 0) {
        return false;
      }
      if (ServerManager.getLoginedServerInfoList().Length == 0) {
        MessageBox.Show("接続中のサーバーがありません" , "検索エラー" , MessageBoxButtons.OK , MessageBoxIcon.Error);
        return false;
      }
      return true;
    }
    private void refreshFilter() {
      // refreshFilter takes the same window-wide lock as a search; buttons stay disabled until
      // filterThread, or during a search the search's end, re-enables every window.
      target = true;
      lock (instanceList) {
        foreach (var o in FormSearch.instanceList) {
          o.setEnable(false);
        }
      }
      // The view is cleared on the UI thread before the background filter refills the pending list
      // from the full list.
      listViewSearchResult.Items.Clear();
      searchResultTmpList.Clear();
      filterThread();
    }

    /// <summary>
    /// Filters every stored hit on a Task and appends the passing ones to searchResultTmpList. When
    /// no search is running it then re-enables all windows through Invoke, and setEnable(true)
    /// shows the new rows.
    /// </summary>
    private void filterThread() {
      Task.Factory.StartNew(() => {
        Console.WriteLine("フィルタ更新：" + filterInfo.logStr());
        foreach (var o in originalResultList) {
          SearchResult result = (SearchResult)o.Tag;
          if (filterInfo.check(result)) {
            searchResultTmpList.Add(o);
          }
        }
        lock (instanceList) {
          // While a search runs, its end (unlockProc) re-enables every window and shows this
          // window's filtered results too, so the searching window keeps its target flag.
          if (searchingForm == null) {
            foreach (var o in FormSearch.instanceList) {
              o.setEnableInvoke(true);
            }
          }
        }
        return;
      });

    }

    private void buttonFilter_Click(object sender , EventArgs e) {
      // The dialog is modal, and the callback runs refreshFilter before ShowDialog returns.
      FormSearchFilter fsf = new FormSearchFilter(filterChangeCallBack , filterInfo.filterWord , filterInfo.withoutSharedFile , filterInfo.withoutSharedOnlySize , filterInfo.enableDisregardList);
      fsf.StartPosition = FormStartPosition.CenterParent;
      fsf.ShowDialog(this);
      fsf.Dispose();
    }

    /// <summary>
    /// Only the three flags are saved to the settings; the filter word lives only in this window's
    /// FilterInfo.
    /// </summary>
    public void filterChangeCallBack(string filterWord , bool filterWithoutSharedFile , bool filterWithoutSharedOnlySize , bool filterEnableDisregardList) {
      filterInfo = new FilterInfo(filterWord , filterWithoutSharedFile , filterWithoutSharedOnlySize , filterEnableDisregardList);
      AppCommon.setting.lastFilterWithoutSharedFile = filterWithoutSharedFile;
      AppCommon.setting.lastFilterWithoutSharedOnlySize = filterWithoutSharedOnlySize;
      AppCommon.setting.lastFilterEnableDisregardList = filterEnableDisregardList;
      AppCommon.save();
      // 新しいフィルター条件で絞込み直す
      refreshFilter();
    }

    /// <summary>
    /// Writes one "filename,nick" line for each row now in the view, so filtered-out hits are left
    /// out. The default name has the form "[yyMMdd][検索結果][word].csv", and any write failure is
    /// reported in a message box.
    /// </summary>
    private void buttonFileDump_Click(object sender , EventArgs e) {
      string dateStamp = DateTime.Now.ToString("yyMMdd");
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      // ファイル名
      // 日付と検索語を付けた名前にしておく
      saveFileDialog.FileName = "[" + dateStamp + "][検索結果][" + this.textBoxSearchWord.Text + "].csv";
      // 保存先のフォルダ
      saveFileDialog.InitialDirectory = @".";
      saveFileDialog.Filter = "すべてのファイル(*.*)|*.*";
      saveFileDialog.FilterIndex = 0;
      saveFileDialog.Title = "出力先";
      saveFileDialog.RestoreDirectory = true;
      saveFileDialog.OverwritePrompt = true;
      saveFileDialog.CheckPathExists = true;
      if (saveFileDialog.ShowDialog() == DialogResult.OK) {
        try {
          using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName , false , AppCommon.ENC_SJIS)) {
            foreach (ListViewItem lvi in listViewSearchResult.Items) {
              // ファイル名とユーザー名を1行ずつ出力します。
              SearchResult sr = (SearchResult)lvi.Tag;
              sw.WriteLine(sr.filename + "," + sr.nick);
            }
            sw.Close();
          }
          MessageBox.Show(this , "検索結果ファイル出力しました" , "" , MessageBoxButtons.OK , MessageBoxIcon.Information);
        }
        catch (Exception exp) {
          MessageBox.Show(this , "ファイル作成に失敗しました：" + exp.Message , "エラー" , MessageBoxButtons.OK , MessageBoxIcon.Error);
        }

      }
    }

    // クリックされたカラムでソートする。同じカラムなら昇順と降順を切り替える
    private void listViewSearchResult_ColumnClick(object sender , ColumnClickEventArgs e) {
      var listView = this.listViewSearchResult;
      // A new column starts ascending, and a repeat click on the same column flips the order.
      var sorter = listView.ListViewItemSorter as ListViewColumnSorter;
      if (e.Column == sorter.SortColumn) {
        if (sorter.Order == SortOrder.Ascending)
          sorter.Order = SortOrder.Descending;
        else
          sorter.Order = SortOrder.Ascending;
      }
      else {
        sorter.SortColumn = e.Column;
        sorter.Order = SortOrder.Ascending;
      }
      listView.Sort();
    }

    private delegate void receiveSearchResponseDelegate(SearchResult result);
    /// <summary>
    /// Called from a server thread; Invoke makes it wait until the row is built on the UI thread.
    /// </summary>
    public void receiveSearchResponseInvoke(SearchResult result) {
      this.Invoke(new receiveSearchResponseDelegate(this.receiveSearchResponseInner) , result);
    }
    
    /// <summary>
    /// Cells follow the header order Filename, Bytes, User, Speed, Server. The SearchResult in Tag
    /// is what filtering, export, download and browsing read back. Every hit goes to the full list,
    /// but passing hits wait in the pending list until the search ends.
    /// </summary>
    private void receiveSearchResponseInner(SearchResult result) {
      string[] strArray = {
        result.filename
        , result.sizeStr
        , result.nick
        , result.linktype
        , result.serverInfo.name
        };
      ListViewItem lvItem = new ListViewItem(strArray);
      lvItem.Tag = result;
      // フルリストには、フィルターに引っ掛からない行も放り込んでいるので、絞込み直すと、みえるようになる
      this.originalResultList.Add(lvItem);

      // フィルタークラスが更新されるメソッドでフィルター文字列のパースが行われているので
      // ここで個別な更新処理は不要
      if (filterInfo.check(result)) {
        this.searchResultTmpList.Add(lvItem);
      }

      // 負荷軽減のため一定間隔に一度だけ処理する
      long currentTime = DateTime.Now.ToFileTime();
      // ToFileTime counts 100-nanosecond ticks, so the progress dot is drawn at most once per
      // SEARCH_REFRESH_RATE_NS interval in those units.
      if (currentTime - searchOldTime > AppCommon.SEARCH_REFRESH_RATE_NS) {
        int start = textBoxConsole.Text.Length;
        textBoxConsole.SelectionStart = start;

        // The "検索結果取得中" header is written only at a dot tick when exactly one filtered hit is
        // pending, normally the first hit.
        if (searchResultTmpList.Count == 1) {
          textBoxConsole.AppendText(Environment.NewLine);
          textBoxConsole.AppendText("検索結果取得中");
          textBoxConsole.SelectionStart = textBoxConsole.Text.Length;
          textBoxConsole.ScrollToCaret();
        }
        textBoxConsole.AppendText("．");
        // 追加した部分を選択して保護しておく
        textBoxConsole.Select(start , textBoxConsole.Text.Length);
        textBoxConsole.SelectionProtected = true;
        searchOldTime = currentTime;
      }
    }

    private delegate void writeConsoleMessageDelegate(string msg);
    public void writeConsoleMessageInvoke(string msg) {
      this.Invoke(new writeConsoleMessageDelegate(this.writeConsoleMessage) , msg);
    }
    /// <summary>
    /// Writes a newline, the time in colorTime and the message in the normal color, then protects
    /// the message. When the text passes PANEL_LOG_DROP_LIMIT, the first PANEL_LOG_DROP_STEP
    /// characters are unprotected and removed, and the caret moves to the end so the log stays
    /// scrolled down.
    /// </summary>
    private void writeConsoleMessage(string msg) {
      textBoxConsole.SelectionColor = AppCommon.setting.colorInfo.colorTime;
      string timestr = DateTime.Now.ToString("HH:mm:ss") + " ";
      textBoxConsole.AppendText(Environment.NewLine);
      textBoxConsole.AppendText(timestr);
      textBoxConsole.SelectionColor = AppCommon.setting.colorInfo.colorNormalMsg;
      int start = textBoxConsole.Text.Length;
      textBoxConsole.SelectionStart = start;
      textBoxConsole.AppendText(msg);
      textBoxConsole.Select(start , textBoxConsole.Text.Length);
      textBoxConsole.SelectionProtected = true;
      // あふれたら古い文字から1000文字消す
      if (textBoxConsole.Text.Length > AppCommon.PANEL_LOG_DROP_LIMIT) {
        textBoxConsole.Select(0 , AppCommon.PANEL_LOG_DROP_STEP);
        textBoxConsole.SelectionProtected = false;
        textBoxConsole.SelectedText = "";
      }
      textBoxConsole.SelectionStart = textBoxConsole.Text.Length;
      textBoxConsole.ScrollToCaret();
    }

    /// <summary>
    /// The menu opens only over a row. User browse is enabled only when exactly one row is
    /// selected, because its handler reads SelectedItems[0].
    /// </summary>
    private void listViewSearchResult_MouseDown(object sender , MouseEventArgs e) {
      if (e.Button == MouseButtons.Right) {
        var hit = listViewSearchResult.GetItemAt(e.X , e.Y);
        if (hit != null) {
          // なにかクリックしていた場合自ウィンドウ合わせの右クリックメニュー
          // 右クリックした時点でなんで選択されていないことが起こるのだっけか
          // lviで取得してselected状態にしようとしてもだめっぽいので、
          // ユーザーに任せる
          bool single = (listViewSearchResult.SelectedItems.Count == 1);
          toolStripMenuItemUserBrowse.Enabled = single;
          ctxMenuStripRightClick.Show(Control.MousePosition);
        }
      }
    }

    private void listViewSearchResult_MouseDoubleClick(object sender , MouseEventArgs e) {
      var hit = listViewSearchResult.GetItemAt(e.X , e.Y);
      if (hit != null) {
        // A double click queues only the row under the pointer, whatever else is selected.
        this.downloadStart((SearchResult)hit.Tag);
      }
    }
    private void toolStripMenuItemDownload_Click(object sender , EventArgs e) {
      if (listViewSearchResult.SelectedItems.Count > 0) {
        foreach (var item in listViewSearchResult.SelectedItems) {
          // Queues one download for each selected row.
          this.downloadStart((SearchResult)((ListViewItem)item).Tag);
        }
      }
    }

    private void toolStripMenuItemUserBrowse_Click(object sender , EventArgs e) {
      if (listViewSearchResult.SelectedItems.Count == 1) {
        var item = listViewSearchResult.SelectedItems[0];
        SearchResult result = (SearchResult)item.Tag;
        FormPersonalBrowse.startNew(result.serverInfo , result.nick);
      }
    }

    /// <summary>
    /// Sends the filenames of all selected rows to addExcludeFiles, then refilters so the view is
    /// rebuilt under the current filter.
    /// </summary>
    private void toolStripMenuItemExclude_Click(object sender , EventArgs e) {
      List<string> list = new List<string>();
      foreach (ListViewItem item in listViewSearchResult.SelectedItems) {
        SearchResult result = (SearchResult)item.Tag;
        list.Add(result.filename);
      }
      AppCommon.addExcludeFiles(this , list);
      refreshFilter();
    }

    private void downloadStart(SearchResult result) {
      DownloadManager.addDownloadTaskFromSearchWindow(result.serverInfo , result);
    }
    /// <summary>
    /// リサイズ処理時に、変更サイズを保存する専用
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void FormSearch_ResizeEnd(object sender , EventArgs e) {
      // Only a Normal-state size is saved, so a maximised or minimised size never replaces the
      // stored one.
      if (this.WindowState == System.Windows.Forms.FormWindowState.Normal && AppCommon.setting.saveWindowPos) {
        AppCommon.setting.searchWindowWidth = this.Width;
        AppCommon.setting.searchWindowHeight = this.Height;
        AppCommon.save();
      }
    }

    private void FormSearch_Move(object sender , EventArgs e) {

      if (this.WindowState == System.Windows.Forms.FormWindowState.Normal && AppCommon.setting.saveWindowPos) {
        AppCommon.setting.searchWindowPosX = this.Location.X;
        AppCommon.setting.searchWindowPosY = this.Location.Y;
        AppCommon.save();
      }
      // Updated even when saving is off, so the next new window cascades from wherever this one
      // was moved.
      lastWindowPosX = Location.X;
      lastWindowPosY = Location.Y;
    }

    private void listViewSearchResult_ColumnWidthChanged(object sender , ColumnWidthChangedEventArgs e) {
      // 位置保存が有効な時だけ実行する
      if (AppCommon.setting.saveWindowPos) {
        // カラムの幅を設定に保存し直す
        foreach (ColumnHeader ch in this.listViewSearchResult.Columns) {
          switch (ch.Text) {
          case COLNAME_FNAME:
            AppCommon.setting.searchListColWidthFname = ch.Width;
            break;
          case COLNAME_BYTES:
            AppCommon.setting.searchListColWidthBytes = ch.Width;
            break;
          case COLNAME_USERS:
            AppCommon.setting.searchListColWidthUser = ch.Width;
            break;
          case COLNAME_SPEED:
            AppCommon.setting.searchListColWidthSpeed = ch.Width;
            break;
          case COLNAME_SERVE:
            AppCommon.setting.searchListColWidthServer = ch.Width;
            break;
          default:
            Console.WriteLine("不明なカラム：" + ch.Text + "/" + ch.Width);
            break;
          }
        }
        AppCommon.save();
      }
    }

    /// <summary>
    /// Returns a new list of the items whose Tag passes the filter, in source order; the source
    /// list is not changed.
    /// </summary>
    public static List<ListViewItem> filterCheck(FilterInfo filterInfo , List<ListViewItem> srcList) {
      List<ListViewItem> retList = new List<ListViewItem>();
      foreach (ListViewItem lvi in srcList) {
        SearchResult result = (SearchResult)lvi.Tag;
        if (filterInfo.check(result)) {
          retList.Add(lvi);
        }
      }
      return retList;
    }

    /// <summary>
    /// Holds the components created with this container, such as the context menu, and Dispose
    /// releases them.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: a horizontal split with the search and other button groups above the
    /// five-column list view, the log below it, and the right-click menu. It also wires every event
    /// handler used above.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSearch));
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.listViewSearchResult = new System.Windows.Forms.ListView();
      this.Filename = new System.Windows.Forms.ColumnHeader();
      this.Bytes = new System.Windows.Forms.ColumnHeader();
      this.User = new System.Windows.Forms.ColumnHeader();
      this.Speed = new System.Windows.Forms.ColumnHeader();
      this.Server = new System.Windows.Forms.ColumnHeader();
      this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
      this.textBoxSearchWord = new System.Windows.Forms.TextBox();
      this.buttonSearchExec = new System.Windows.Forms.Button();
      this.buttonSearchExecNew = new System.Windows.Forms.Button();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
      this.buttonFilter = new System.Windows.Forms.Button();
      this.buttonFileDump = new System.Windows.Forms.Button();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.textBoxConsole = new System.Windows.Forms.RichTextBox();
      this.ctxMenuStripRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItemDownload = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemUserBrowse = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemExclude = new System.Windows.Forms.ToolStripMenuItem();
      this.tableLayoutPanel1.SuspendLayout();
      this.flowLayoutPanel2.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.flowLayoutPanel3.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.flowLayoutPanel4.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.ctxMenuStripRightClick.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.listViewSearchResult, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 0);
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(708, 321);
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // listViewSearchResult
      // 
      this.listViewSearchResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Filename,
            this.Bytes,
            this.User,
            this.Speed,
            this.Server});
      this.listViewSearchResult.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listViewSearchResult.FullRowSelect = true;
      this.listViewSearchResult.LabelWrap = false;
      this.listViewSearchResult.Location = new System.Drawing.Point(0, 44);
      this.listViewSearchResult.Margin = new System.Windows.Forms.Padding(0);
      this.listViewSearchResult.Name = "listViewSearchResult";
      this.listViewSearchResult.Size = new System.Drawing.Size(708, 277);
      this.listViewSearchResult.TabIndex = 4;
      this.listViewSearchResult.UseCompatibleStateImageBehavior = false;
      this.listViewSearchResult.View = System.Windows.Forms.View.Details;
      this.listViewSearchResult.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewSearchResult_ColumnClick);
      this.listViewSearchResult.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listViewSearchResult_ColumnWidthChanged);
      this.listViewSearchResult.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewSearchResult_MouseDoubleClick);
      this.listViewSearchResult.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewSearchResult_MouseDown);
      // 
      // Filename
      // 
      this.Filename.Text = COLNAME_FNAME;
      this.Filename.Width = 272;
      // 
      // Bytes
      // 
      this.Bytes.Text = COLNAME_BYTES;
      this.Bytes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.Bytes.Width = 99;
      // 
      // User
      // 
      this.User.Text = COLNAME_USERS;
      this.User.Width = 111;
      // 
      // Speed
      // 
      this.Speed.Text = COLNAME_SPEED;
      this.Speed.Width = 47;
      // 
      // Server
      // 
      this.Server.Text = COLNAME_SERVE;
      this.Server.Width = 67;
      // 
      // flowLayoutPanel2
      // 
      this.flowLayoutPanel2.Controls.Add(this.groupBox1);
      this.flowLayoutPanel2.Controls.Add(this.groupBox2);
      this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
      this.flowLayoutPanel2.Name = "flowLayoutPanel2";
      this.flowLayoutPanel2.Size = new System.Drawing.Size(708, 44);
      this.flowLayoutPanel2.TabIndex = 2;
      this.flowLayoutPanel2.WrapContents = false;
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.flowLayoutPanel3);
      this.groupBox1.Location = new System.Drawing.Point(0, 0);
      this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(314, 42);
      this.groupBox1.TabIndex = 5;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "検索";
      // 
      // flowLayoutPanel3
      // 
      this.flowLayoutPanel3.Controls.Add(this.textBoxSearchWord);
      this.flowLayoutPanel3.Controls.Add(this.buttonSearchExec);
      this.flowLayoutPanel3.Controls.Add(this.buttonSearchExecNew);
      this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel3.Location = new System.Drawing.Point(3, 15);
      this.flowLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
      this.flowLayoutPanel3.Name = "flowLayoutPanel3";
      this.flowLayoutPanel3.Size = new System.Drawing.Size(308, 24);
      this.flowLayoutPanel3.TabIndex = 0;
      // 
      // textBoxSearchWord
      // 
      this.textBoxSearchWord.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.textBoxSearchWord.Location = new System.Drawing.Point(0, 0);
      this.textBoxSearchWord.Margin = new System.Windows.Forms.Padding(0);
      this.textBoxSearchWord.Name = "textBoxSearchWord";
      this.textBoxSearchWord.Size = new System.Drawing.Size(151, 22);
      this.textBoxSearchWord.TabIndex = 0;
      this.textBoxSearchWord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSearchWord_keydown);
      // 
      // buttonSearchExec
      // 
      this.buttonSearchExec.Location = new System.Drawing.Point(154, 0);
      this.buttonSearchExec.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
      this.buttonSearchExec.Name = "buttonSearchExec";
      this.buttonSearchExec.Size = new System.Drawing.Size(73, 23);
      this.buttonSearchExec.TabIndex = 1;
      this.buttonSearchExec.Text = "検索";
      this.buttonSearchExec.UseVisualStyleBackColor = true;
      this.buttonSearchExec.Click += new System.EventHandler(this.buttonSearchExec_Click);
      // 
      // buttonSearchExecNew
      // 
      this.buttonSearchExecNew.Location = new System.Drawing.Point(230, 0);
      this.buttonSearchExecNew.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
      this.buttonSearchExecNew.Name = "buttonSearchExecNew";
      this.buttonSearchExecNew.Size = new System.Drawing.Size(73, 23);
      this.buttonSearchExecNew.TabIndex = 2;
      this.buttonSearchExecNew.Text = "検索(新窓)";
      this.buttonSearchExecNew.UseVisualStyleBackColor = true;
      this.buttonSearchExecNew.Click += new System.EventHandler(this.buttonSearchExecNew_Click);
      // 
      // groupBox2
      // 
      this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox2.Controls.Add(this.flowLayoutPanel4);
      this.groupBox2.Location = new System.Drawing.Point(314, 0);
      this.groupBox2.Margin = new System.Windows.Forms.Padding(0);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(182, 42);
      this.groupBox2.TabIndex = 8;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "ほか";
      // 
      // flowLayoutPanel4
      // 
      this.flowLayoutPanel4.Controls.Add(this.buttonFilter);
      this.flowLayoutPanel4.Controls.Add(this.buttonFileDump);
      this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel4.Location = new System.Drawing.Point(3, 15);
      this.flowLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
      this.flowLayoutPanel4.Name = "flowLayoutPanel4";
      this.flowLayoutPanel4.Size = new System.Drawing.Size(176, 24);
      this.flowLayoutPanel4.TabIndex = 0;
      // 
      // buttonFilter
      // 
      this.buttonFilter.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.buttonFilter.Location = new System.Drawing.Point(3, 0);
      this.buttonFilter.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
      this.buttonFilter.Name = "buttonFilter";
      this.buttonFilter.Size = new System.Drawing.Size(73, 23);
      this.buttonFilter.TabIndex = 5;
      this.buttonFilter.Text = "結果絞込み";
      this.buttonFilter.UseVisualStyleBackColor = true;
      this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
      // 
      // buttonFileDump
      // 
      this.buttonFileDump.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.buttonFileDump.Location = new System.Drawing.Point(82, 0);
      this.buttonFileDump.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
      this.buttonFileDump.Name = "buttonFileDump";
      this.buttonFileDump.Size = new System.Drawing.Size(73, 23);
      this.buttonFileDump.TabIndex = 6;
      this.buttonFileDump.Text = "ファイル出力";
      this.buttonFileDump.UseVisualStyleBackColor = true;
      this.buttonFileDump.Click += new System.EventHandler(this.buttonFileDump_Click);
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.textBoxConsole);
      this.splitContainer1.Size = new System.Drawing.Size(709, 403);
      this.splitContainer1.SplitterDistance = 322;
      this.splitContainer1.TabIndex = 1;
      // 
      // textBoxConsole
      // 
      this.textBoxConsole.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxConsole.Location = new System.Drawing.Point(0, 0);
      this.textBoxConsole.Margin = new System.Windows.Forms.Padding(0);
      this.textBoxConsole.Name = "textBoxConsole";
      this.textBoxConsole.Size = new System.Drawing.Size(709, 77);
      this.textBoxConsole.TabIndex = 0;
      this.textBoxConsole.Text = "";
      this.textBoxConsole.WordWrap = false;
      // 
      // ctxMenuStripRightClick
      // 
      this.ctxMenuStripRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDownload,
            this.toolStripSeparator1,
            this.toolStripMenuItemUserBrowse,
            this.toolStripSeparator2,
            this.toolStripMenuItemExclude});
      this.ctxMenuStripRightClick.Name = "ctxMenuStripRightClick";
      this.ctxMenuStripRightClick.Size = new System.Drawing.Size(153, 104);
      // 
      // toolStripMenuItemDownload
      // 
      this.toolStripMenuItemDownload.Name = "toolStripMenuItemDownload";
      this.toolStripMenuItemDownload.Size = new System.Drawing.Size(152, 22);
      this.toolStripMenuItemDownload.Text = "ダウンロード";
      this.toolStripMenuItemDownload.Click += new System.EventHandler(this.toolStripMenuItemDownload_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
      // 
      // toolStripMenuItemUserBrowse
      // 
      this.toolStripMenuItemUserBrowse.Name = "toolStripMenuItemUserBrowse";
      this.toolStripMenuItemUserBrowse.Size = new System.Drawing.Size(152, 22);
      this.toolStripMenuItemUserBrowse.Text = "共有ファイル一覧";
      this.toolStripMenuItemUserBrowse.Click += new System.EventHandler(this.toolStripMenuItemUserBrowse_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
      // 
      // toolStripMenuItemExclude
      // 
      this.toolStripMenuItemExclude.Name = "toolStripMenuItemExclude";
      this.toolStripMenuItemExclude.Size = new System.Drawing.Size(152, 22);
      this.toolStripMenuItemExclude.Text = "除外リストに追加";
      this.toolStripMenuItemExclude.Click += new System.EventHandler(this.toolStripMenuItemExclude_Click);
      // 
      // FormSearch
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(709, 403);
      this.Controls.Add(this.splitContainer1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "FormSearch";
      this.ShowInTaskbar = false;
      this.Text = "検索";
      this.Activated += new System.EventHandler(this.FormSearch_Activated);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSearch_FormClosing);
      this.Shown += new System.EventHandler(this.FormSearch_Shown);
      this.ResizeEnd += new System.EventHandler(this.FormSearch_ResizeEnd);
      this.Move += new System.EventHandler(this.FormSearch_Move);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel2.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.flowLayoutPanel3.ResumeLayout(false);
      this.flowLayoutPanel3.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.flowLayoutPanel4.ResumeLayout(false);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ctxMenuStripRightClick.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.ListView listViewSearchResult;
    private System.Windows.Forms.ColumnHeader Filename;
    private System.Windows.Forms.ColumnHeader Bytes;
    private System.Windows.Forms.ColumnHeader User;
    private System.Windows.Forms.ColumnHeader Speed;
    private System.Windows.Forms.ColumnHeader Server;
    private System.Windows.Forms.TextBox textBoxSearchWord;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.Button buttonSearchExec;
    private System.Windows.Forms.Button buttonSearchExecNew;
    /// <summary>
    /// The log pane that writeConsoleMessage and the progress dots write to.
    /// </summary>
    private System.Windows.Forms.RichTextBox textBoxConsole;
    /// <summary>
    /// Opened from the MouseDown handler, with download, user browse and exclude entries.
    /// </summary>
    private System.Windows.Forms.ContextMenuStrip ctxMenuStripRightClick;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownload;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemUserBrowse;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
    private System.Windows.Forms.Button buttonFilter;
    private System.Windows.Forms.Button buttonFileDump;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExclude;
  }
}
