/*
 * Shows a small searching notice and ends the search in one of four ways. closeBlockInvoke may be
 * called from any thread, while the cancel button, the watch timer and a manual close run on the
 * UI thread. The closed flag lets the ending run only once, so FormSearch.unlockProc(true) is
 * called at most once per window, and not at all when it is closed with breakFlg false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// 検索中表示
    /// キャンセル、手で閉じる、一定時間内に検索が終わらない、のいずれかで検索を中断する。
    /// </summary>
    public class FormSearchBlock : Form
    {
        private Label labelMessage;
        private Button buttonCancel;
        private Timer timerWatch;

        /// <summary>
        /// Start stamp in FILETIME units of 100 ns, taken when the form object is built; the timer
        /// compares the elapsed units against AppCommon.SEARCH_TIMEOUT_NS.
        /// </summary>
        private long startTime = DateTime.Now.ToFileTime();
        private bool closed = false;

        private delegate void closeBlockDelegate(bool breakFlg);

        public FormSearchBlock()
        {
            InitializeComponent();
            timerWatch.Start();
        }

        /// <summary>
        /// どのスレッドからでも閉じられる。breakFlg=true なら検索を中断する。
        /// </summary>
        public void closeBlockInvoke(bool breakFlg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new closeBlockDelegate(this.closeBlock), breakFlg);
            }
            else
            {
                closeBlock(breakFlg);
            }
        }

        private void closeBlock(bool breakFlg)
        {
            if (closed)
            {
                return;
            }
            // The flag is set before Close, so the FormClosing handler that Close triggers skips
            // its own unlock.
            closed = true;
            timerWatch.Stop();
            if (breakFlg)
            {
                FormSearch.unlockProc(true);
            }
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            closeBlock(true);
        }

        private void timerWatch_Tick(object sender, EventArgs e)
        {
            // 検索タイムアウト
            if (DateTime.Now.ToFileTime() - startTime > AppCommon.SEARCH_TIMEOUT_NS)
            {
                closeBlock(true);
            }
        }

        private void FormSearchBlock_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 手で閉じられた時も中断扱い（閉じる処理中なので Close は呼ばない）
            if (!closed)
            {
                closed = true;
                timerWatch.Stop();
                FormSearch.unlockProc(true);
            }
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.buttonCancel = new Button();
            this.timerWatch = new Timer();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(176, 20);
            this.labelMessage.Text = "検索中です…";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(113, 40);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // timerWatch
            // 
            this.timerWatch.Interval = AppCommon.SEARCH_TIMEOUT_WATCH_MS;
            this.timerWatch.Tick += new EventHandler(this.timerWatch_Tick);
            // 
            // FormSearchBlock
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(200, 75);
            this.ControlBox = true;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormSearchBlock";
            this.ShowInTaskbar = false;
            this.Text = "検索中";
            this.FormClosing += new FormClosingEventHandler(this.FormSearchBlock_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
