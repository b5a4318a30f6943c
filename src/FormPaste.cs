/*
 * Lets the user edit pasted multi-line text before sending it. Send hands the box's current text
 * to the callback given at construction and then closes, while Cancel or Escape closes without
 * calling it; Enter inserts a newline and wrapping is off, so lines keep their breaks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// 複数行貼り付け画面
    /// 貼り付けた文字列を編集させ、送信でコールバックへ渡す。
    /// </summary>
    public class FormPaste : Form
    {
        public delegate void PasteCallBack(string msg);

        private PasteCallBack callBack;
        private TextBox textBoxPaste;
        private Button buttonSend;
        private Button buttonCancel;

        public FormPaste(string msg, PasteCallBack callBack)
        {
            InitializeComponent();
            this.callBack = callBack;
            this.textBoxPaste.Text = msg;
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            callBack(this.textBoxPaste.Text);
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.textBoxPaste = new TextBox();
            this.buttonSend = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // textBoxPaste
            // 
            this.textBoxPaste.AcceptsReturn = true;
            this.textBoxPaste.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxPaste.Location = new Point(12, 12);
            this.textBoxPaste.Multiline = true;
            this.textBoxPaste.Name = "textBoxPaste";
            this.textBoxPaste.ScrollBars = ScrollBars.Both;
            this.textBoxPaste.Size = new Size(400, 200);
            this.textBoxPaste.WordWrap = false;
            // 
            // buttonSend
            // 
            this.buttonSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonSend.Location = new Point(256, 220);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new Size(75, 23);
            this.buttonSend.Text = "送信";
            this.buttonSend.Click += new EventHandler(this.buttonSend_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new Point(337, 220);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormPaste
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(424, 255);
            this.Controls.Add(this.textBoxPaste);
            this.Controls.Add(this.buttonSend);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.Name = "FormPaste";
            this.ShowInTaskbar = false;
            this.Text = "複数行貼り付け";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
