/*
 * Pops up a small always-on-top tool window at the bottom-right of the primary screen's working
 * area, showing one message as time, nick and body in the configured colours, with the matched
 * span bolded in the system-message colour. The static proc is the only way in, since the
 * constructor is private: it shows the window, writes the text, then plays an optional wav file.
 * Colours and font all come from AppCommon.setting.
 */
using System;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// 呼出小窓
    /// 呼び出した発言を、一致した語を強調して最前面に表示する。
    /// </summary>
    public class FormCalling : Form
    {
        private RichTextBox textBoxMessage;

        /// <summary>
        /// 呼出窓を開く（設定されていればwavを鳴らす）
        /// </summary>
        public static void proc(Form owner, string timeStr, string pattern, string message1, string message2, int matchIdx)
        {
            FormCalling f = new FormCalling();
            f.StartPosition = FormStartPosition.Manual;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Placing the window flush with the working area's right and bottom edges keeps it
            // clear of the taskbar; Width and Height are the outer size, borders included.
            f.Location = new Point(area.Right - f.Width, area.Bottom - f.Height);
            f.Show();
            // 色付けは表示後に行う
            f.writeMessage(timeStr, pattern, message1, message2, matchIdx);

            string wav = AppCommon.setting.callingSoundFilePath;
            // Playback is skipped for an empty path or a missing file, and a failing load or play
            // is only logged to the console, so the popup stays open either way.
            if (!string.IsNullOrEmpty(wav) && File.Exists(wav))
            {
                try
                {
                    SoundPlayer player = new SoundPlayer(wav);
                    player.Play();
                }
                catch (Exception e)
                {
                    Console.WriteLine("呼出音の再生に失敗：[" + wav + "] " + e.Message);
                }
            }
        }

        private FormCalling()
        {
            InitializeComponent();
        }

        private void writeMessage(string timeStr, string pattern, string message1, string message2, int matchIdx)
        {
            this.Text = "呼出 " + message1;

            textBoxMessage.SelectionColor = AppCommon.setting.colorInfo.colorTime;
            textBoxMessage.AppendText(timeStr);
            textBoxMessage.SelectionColor = AppCommon.setting.colorInfo.colorNick;
            textBoxMessage.AppendText(message1 + " > ");
            // start is where message2 begins in the box, so matchIdx, an index into message2, maps
            // to start + matchIdx; with timeStr "12:00 " and message1 "bob", start is 6 + 6 = 12
            // and matchIdx 3 selects from 15.
            int start = textBoxMessage.TextLength;
            textBoxMessage.SelectionColor = AppCommon.setting.colorInfo.colorNormalMsg;
            textBoxMessage.AppendText(message2);

            // 一致した語を強調
            if (matchIdx >= 0 && matchIdx + pattern.Length <= message2.Length)
            {
                textBoxMessage.Select(start + matchIdx, pattern.Length);
                textBoxMessage.SelectionColor = AppCommon.setting.colorInfo.colorSysMsg;
                textBoxMessage.SelectionFont = new Font(textBoxMessage.Font, FontStyle.Bold);
                textBoxMessage.Select(0, 0);
            }
        }

        private void InitializeComponent()
        {
            this.textBoxMessage = new RichTextBox();
            this.SuspendLayout();
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.BackColor = AppCommon.setting.colorInfo.colorBackground;
            this.textBoxMessage.Dock = DockStyle.Fill;
            this.textBoxMessage.Font = AppCommon.setting.txtFont;
            this.textBoxMessage.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            // 
            // FormCalling
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(300, 100);
            this.Controls.Add(this.textBoxMessage);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "FormCalling";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
