/*
 * Lets tests drive the real program. start runs the program's entry point on a background STA
 * thread, waits for the main form and closes the server dialog shown on first launch. The other
 * helpers act on that form through reflection to repeat user actions such as adding a server,
 * connecting, joining and typing. run waits for the UI thread through Invoke, while post uses
 * BeginInvoke and does not wait. waitUntil polls a condition and fails the test on timeout. main
 * must be set by start before any other helper, because run and post dereference it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MineLia.Tests
{
    /// <summary>
    /// プログラムを Program.Main から UI スレッドで起動し、テストから操作するための補助。
    /// setting.xml は実行ファイルの横に置かれるので、起動前に消して初回起動の状態にする。
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Stays null until start has seen a created handle, so run or post called earlier throws
        /// NullReferenceException.
        /// </summary>
        public static MainForm main;
        /// <summary>
        /// Set once start has seen the server edit dialog that opens on a fresh launch.
        /// </summary>
        public static bool startDialogOpened;
        /// <summary>
        /// Guards start so that test classes running in parallel launch the program only once.
        /// </summary>
        static readonly object startLock = new object();

        public static void start()
        {
            lock (startLock)
            {
                // Later calls return here, so the setting files are deleted and the program
                // launched only on the first call.
                if (main != null) return;
                File.Delete(Path.Combine(Application.StartupPath, AppCommon.SETTING_FILE));
                File.Delete(AppCommon.EXCLUDE_FILE);
                File.Delete(AppCommon.RESUME_FILE);
                // Main is found as a non-public static method and invoked with no arguments, so it
                // must take no parameters.
                var t = new Thread(() =>
                    typeof(MainForm).Assembly.GetType("MineLia.Program")
                        .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
                // WinForms needs an STA thread, and a background thread keeps the message loop
                // from holding the test process open.
                t.SetApartmentState(ApartmentState.STA);
                t.IsBackground = true;
                t.Start();
                // Invoke needs a created window handle, so the form being non-null is not enough.
                waitUntil(() => ServerManager.mainForm != null && ServerManager.mainForm.IsHandleCreated);
                main = ServerManager.mainForm;
                // Mono は終了時に通信スレッドを中断させ、その例外処理が止まった UI スレッドへ
                // Invoke して終わらなくなるので、先に全接続を切断済みにし、転送画面への出力も止めておく
                AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                {
                    var map = (System.Collections.IDictionary)typeof(ServerManager)
                        .GetField("serverConnectMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    // Marks every connection in the static map as disconnected by writing its
                    // public isConnected field.
                    foreach (object c in map.Values) c.GetType().GetField("isConnected").SetValue(c, false);
                    typeof(FormTransfer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                };
                // With the settings deleted, the program opens a server edit dialog on its own,
                // and it must be dismissed before other steps.
                Form dlg = waitForm<FormServerEdit>();
                startDialogOpened = true;
                run(() => dlg.Close());
                // Closing is asynchronous; waiting keeps a later findForm<FormServerEdit> from
                // returning this dialog.
                waitUntil(() => findForm<FormServerEdit>() == null);
            }
        }

        /// <summary>サーバ追加ダイアログの OK と同じ経路でサーバを登録する</summary>
        public static ServerInfo addServer(string name, int port = 1, string user = "me")
        {
            // Host and password are fixed; pass a port from freePort when a real local server is
            // listening.
            var info = new ServerInfo();
            info.name = name;
            info.host = "localhost";
            info.port = port;
            info.user = user;
            info.pass = "pw";
            run(() => main.formServerEditCallback(info, false));
            return info;
        }

        /// <summary>チャンネルツリーでの選択と同じ</summary>
        public static void select(ServerInfo serverInfo, ChannelInfo chInfo)
        {
            // The tree's private tag type is built from the server and channel, so selectTreeView
            // sees the same object a tree click would give it.
            Type tagType = typeof(MainForm).GetNestedType("ServerInfoTag", BindingFlags.NonPublic);
            object tag = Activator.CreateInstance(tagType, serverInfo, chInfo);
            run(() => call(main, "selectTreeView", tag));
        }

        static string key(ServerInfo serverInfo, ChannelInfo chInfo)
        {
            // Gives the key shared by textBoxMap and listViewMap for a server, or for one of its
            // channels.
            return (string)call(main, "getKeyStr", serverInfo, chInfo);
        }

        public static string panelText(ServerInfo serverInfo, ChannelInfo chInfo = null)
        {
            // Throws KeyNotFoundException if the panel does not exist yet, which is why join waits
            // for the key first.
            return run(() => field<System.Collections.Generic.Dictionary<string, RichTextBox>>(main, "textBoxMap")[key(serverInfo, chInfo)].Text);
        }

        public static ListView userList(ServerInfo serverInfo, ChannelInfo chInfo)
        {
            return run(() => field<System.Collections.Generic.Dictionary<string, ListView>>(main, "listViewMap")[key(serverInfo, chInfo)]);
        }

        /// <summary>接続メニューで接続し、ログインを待つ</summary>
        public static void connect(ServerInfo info)
        {
            select(info, null);
            // click only posts the handler, so the login is detected by polling the server panel
            // for its message.
            click(main, "tsMenuItemServerConnect_Click");
            waitPanel(info, null, info.name + "　ログインしました");
        }

        public static void waitPanel(ServerInfo info, ChannelInfo ch, string text)
        {
            waitUntil(() => panelText(info, ch).Contains(text));
        }

        public static ChannelInfo channel(ServerInfo info, string name)
        {
            // getChannel は無ければ作るので、受信スレッドと同時に呼ぶと同じキーを二重に追加しうる。表を見るだけにする
            var map = (System.Collections.IDictionary)typeof(ServerManager)
                .GetField("serverConnectMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Reads the connection found under info.index directly, so nothing is created from the
            // test thread.
            var channels = field<System.Collections.Generic.Dictionary<string, ChannelInfo>>(map[info.index], "publicChannels");
            return channels.TryGetValue(name, out ChannelInfo ch) ? ch : null;
        }

        /// <summary>チャンネルツリーのダブルクリックで入室し、入室を待つ</summary>
        public static ChannelInfo join(ServerInfo info, string name)
        {
            // Waits for both the channel entry and its panel, because select and key need both to
            // exist.
            waitUntil(() => channel(info, name) != null && run(() => field<System.Collections.Generic.Dictionary<string, RichTextBox>>(main, "textBoxMap")
                .ContainsKey(key(info, channel(info, name)))));
            ChannelInfo ch = channel(info, name);
            select(info, ch);
            // The handler gets a null sender and acts on the selection just made by select.
            run(() => call(main, "chtree_DoubleClick", null, EventArgs.Empty));
            // joined is polled from the test thread until the handler's join completes.
            waitUntil(() => ch.joined);
            return ch;
        }

        /// <summary>入力欄に書いて Enter</summary>
        public static void say(ServerInfo info, ChannelInfo ch, string text)
        {
            select(info, ch);
            run(() =>
            {
                var box = (TextBox)field(main, "inputbox");
                box.Text = text;
                // Calls the key handler directly with Return, the same path as pressing Enter in
                // the box.
                call(main, "inputbox_keydown", box, new KeyEventArgs(Keys.Return));
            });
        }

        /// <summary>メンバー一覧の名前を右クリックする</summary>
        public static void rightClickUser(ServerInfo info, ChannelInfo ch, string nick)
        {
            select(info, ch);
            ListView lv = userList(info, ch);
            // Members arrive asynchronously, so this waits until the nick is listed.
            waitUntil(() => run(() => lv.Items.Cast<ListViewItem>().Any(i => i.Text == nick)));
            run(() =>
            {
                var item = lv.Items.Cast<ListViewItem>().First(i => i.Text == nick);
                var p = item.Bounds.Location;
                // Clicks 2 px inside the item's bounds so the handler's hit test lands on that
                // item.
                call(main, "userList_MouseDown", lv, new MouseEventArgs(MouseButtons.Right, 1, p.X + 2, p.Y + 2, 0));
                // Closes the context menu the handler opened, so it does not stay on screen.
                field<ContextMenuStrip>(main, "ctxMenuUserInfo").Close();
            });
        }

        public static string settingXml()
        {
            return File.ReadAllText(Path.Combine(Application.StartupPath, AppCommon.SETTING_FILE));
        }

        public static int freePort()
        {
            // Port 0 lets the OS pick a free loopback port, which is released by Stop before it is
            // returned.
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static void run(Action a) { main.Invoke(a); }
        /// <summary>
        /// Invoke returns object, so the result is cast back to T.
        /// </summary>
        public static T run<T>(Func<T> f) { return (T)main.Invoke(f); }
        /// <summary>モーダルを開く操作など、戻らない操作を UI スレッドに投げる</summary>
        public static void post(Action a) { main.BeginInvoke(a); }

        public static void waitUntil(Func<bool> cond, int timeoutMs = 20000)
        {
            var limit = DateTime.Now.AddMilliseconds(timeoutMs);
            // The condition is checked before any sleep, so one that already holds returns at
            // once; otherwise it is polled every 50 ms.
            while (!cond())
            {
                // Fails the test with "timeout" once timeoutMs (20 s by default) has passed.
                Assert.True(DateTime.Now < limit, "timeout");
                Thread.Sleep(50);
            }
        }

        public static T findForm<T>() where T : Form
        {
            // Takes the last match in OpenForms, normally the newest form of that type.
            return run(() => Application.OpenForms.OfType<T>().LastOrDefault());
        }

        public static Form findForm(string typeNamePart)
        {
            // Matches on a part of the type name, for forms whose type is not public, such as the
            // message box.
            return run(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name.Contains(typeNamePart)));
        }

        public static T waitForm<T>() where T : Form
        {
            T f = null;
            // The lambda stores the found form in f, so the value checked is the one returned.
            waitUntil(() => (f = findForm<T>()) != null);
            return f;
        }

        /// <summary>メッセージボックスが出るのを待って閉じ、その本文を返す</summary>
        public static string closeMessageBox()
        {
            Form box = null;
            waitUntil(() => (box = findForm("MessageBox")) != null);
            // Mono のメッセージボックスは本文をラベルでなくフィールドに持つ
            string text = run(() => string.Join("\n", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))));
            // Reads the strings before closing the box, so the fields are still set.
            run(() => box.Close());
            return text;
        }

        public static System.Collections.Generic.IEnumerable<Control> allControls(Control c)
        {
            // Walks the tree depth-first, yielding each control before its descendants.
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control g in allControls(child)) yield return g;
            }
        }

        public static object field(object o, string name)
        {
            // Looks only at fields declared on the runtime type and not private fields of its base
            // types; an unknown name gives a null FieldInfo and so a NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(o);
        }

        public static T field<T>(object o, string name) { return (T)field(o, name); }

        public static object call(object o, string name, params object[] args)
        {
            // A Type argument selects a static method on that type, invoked with no target.
            Type t = o as Type ?? o.GetType();
            // Finds the method by name alone, so an overloaded name throws
            // AmbiguousMatchException.
            MethodInfo m = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return m.Invoke(o is Type ? null : o, args);
        }

        /// <summary>メニュー等のクリック処理を UI スレッドで呼ぶ（戻りを待たない）</summary>
        public static void click(object form, string handler)
        {
            // Event handlers are called as (null, EventArgs.Empty), and posting lets a handler
            // that opens a modal dialog block without stalling the test.
            post(() => call(form, handler, null, EventArgs.Empty));
        }

        public static void clickButton(Form f, string name)
        {
            // Posted so that a button opening a modal dialog does not block the test thread.
            post(() => ((Button)field(f, name)).PerformClick());
        }

        /// <summary>メッセージボックスの、文字列を含むボタンを押す</summary>
        public static void answerMessageBox(string buttonText)
        {
            Form box = null;
            waitUntil(() => (box = findForm("MessageBox")) != null);
            // Presses the first button whose text contains buttonText, then waits until the box
            // has closed.
            post(() => allControls(box).OfType<Button>().First(b => b.Text.Contains(buttonText)).PerformClick());
            waitUntil(() => findForm("MessageBox") == null);
        }

        public static void setText(Form f, string name, string text)
        {
            run(() => { ((Control)field(f, name)).Text = text; });
        }
    }
}
