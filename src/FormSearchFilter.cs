/*
 * Edits the search-result filter. A word box and three check boxes are seeded from the
 * constructor's values; OK passes all four current values to the callback and closes, while Cancel
 * or Escape closes without calling it. The size-only box is enabled only while the
 * exclude-own-shared-files box is checked, both at start and after each change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// 検索結果の絞込み条件画面
    /// </summary>
    public class FormSearchFilter : Form
    {
        public delegate void FilterChangeCallBack(string filterWord, bool withoutSharedFile, bool withoutSharedOnlySize, bool enableDisregardList);

        private FilterChangeCallBack callBack;
        private TextBox textBoxFilterWord;
        private CheckBox checkBoxWithoutSharedFile;
        private CheckBox checkBoxWithoutSharedOnlySize;
        private CheckBox checkBoxEnableDisregardList;
        private Button buttonOK;
        private Button buttonCancel;

        public FormSearchFilter(FilterChangeCallBack callBack, string filterWord, bool withoutSharedFile, bool withoutSharedOnlySize, bool enableDisregardList)
        {
            InitializeComponent();
            this.callBack = callBack;
            textBoxFilterWord.Text = filterWord;
            checkBoxWithoutSharedFile.Checked = withoutSharedFile;
            checkBoxWithoutSharedOnlySize.Checked = withoutSharedOnlySize;
            checkBoxEnableDisregardList.Checked = enableDisregardList;
            checkBoxWithoutSharedOnlySize.Enabled = withoutSharedFile;
        }

        private void checkBoxWithoutSharedFile_CheckedChanged(object sender, EventArgs e)
        {
            // サイズのみ一致は共有ファイル除外時のみ
            checkBoxWithoutSharedOnlySize.Enabled = checkBoxWithoutSharedFile.Checked;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The size-only value is passed as it stands even while its box is disabled, so the
            // callback always receives it.
            callBack(textBoxFilterWord.Text, checkBoxWithoutSharedFile.Checked,
                checkBoxWithoutSharedOnlySize.Checked, checkBoxEnableDisregardList.Checked);
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Adds the box to the form at x 12 on row y; a caller that wants it indented moves it
        /// afterwards, as is done for the size-only box at x 32.
        /// </summary>
        private CheckBox addCheckBox(string text, int y)
        {
            CheckBox c = new CheckBox();
            c.AutoSize = true;
            c.Location = new Point(12, y);
            c.Text = text;
            this.Controls.Add(c);
            return c;
        }

        private void InitializeComponent()
        {
            Label labelFilterWord = new Label();
            this.textBoxFilterWord = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelFilterWord
            // 
            labelFilterWord.AutoSize = true;
            labelFilterWord.Location = new Point(12, 12);
            labelFilterWord.Text = "絞込み文字（スペース区切りで全て含むもの）";
            // 
            // textBoxFilterWord
            // 
            this.textBoxFilterWord.Location = new Point(12, 32);
            this.textBoxFilterWord.Name = "textBoxFilterWord";
            this.textBoxFilterWord.Size = new Size(320, 19);
            // 
            // checkBoxes
            // 
            this.checkBoxWithoutSharedFile = addCheckBox("自分が共有しているファイルを除く", 60);
            this.checkBoxWithoutSharedFile.CheckedChanged += new EventHandler(this.checkBoxWithoutSharedFile_CheckedChanged);
            this.checkBoxWithoutSharedOnlySize = addCheckBox("サイズだけで一致と判定する", 84);
            this.checkBoxWithoutSharedOnlySize.Location = new Point(32, 84);
            this.checkBoxEnableDisregardList = addCheckBox("除外リストのファイルを除く", 108);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(176, 138);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(257, 138);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormSearchFilter
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(344, 173);
            this.Controls.Add(labelFilterWord);
            this.Controls.Add(this.textBoxFilterWord);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSearchFilter";
            this.ShowInTaskbar = false;
            this.Text = "絞込み";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
