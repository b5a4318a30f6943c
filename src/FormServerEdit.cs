/*
 * Adds or edits a server entry. A null ServerInfo opens an empty add form; otherwise the fields
 * are loaded from the given object. On OK the input is validated, then written either into that
 * same object or into a new one, and passed to MainForm.formServerEditCallback with the mode flag
 * before the form closes. The fields are built as label and text-box pairs in a two-column table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// サーバ設定の追加・編集画面
    /// ServerInfo が null なら追加、それ以外は編集。
    /// </summary>
    public class FormServerEdit : Form
    {
        private MainForm parent;
        private ServerInfo info;
        private bool editMode;

        private TableLayoutPanel tableLayoutPanel1;
        private TextBox textBoxName;
        private TextBox textBoxHost;
        private TextBox textBoxPort;
        private TextBox textBoxUser;
        private TextBox textBoxPass;
        private CheckBox checkBoxConnectOnStart;
        private Button buttonOK;
        private Button buttonCancel;

        public FormServerEdit(MainForm parent, ServerInfo info)
        {
            InitializeComponent();
            this.parent = parent;
            this.info = info;
            this.editMode = (info != null);

            if (editMode)
            {
                this.Text = "サーバ編集";
                textBoxName.Text = info.name;
                textBoxHost.Text = info.host;
                textBoxPort.Text = info.port.ToString();
                textBoxUser.Text = info.user;
                textBoxPass.Text = info.pass;
                checkBoxConnectOnStart.Checked = info.connectOnStart;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string err = validation();
            if (err != null)
            {
                MessageBox.Show(this, err, "入力エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Edit mode writes into the caller's object in place, so the change is visible through
            // every other reference to it even before the callback runs.
            ServerInfo target = editMode ? info : new ServerInfo();
            target.name = textBoxName.Text;
            target.host = textBoxHost.Text;
            // This parse cannot throw, because validation has already proved that the text parses
            // to a value from 1 to 65535.
            target.port = int.Parse(textBoxPort.Text);
            target.user = textBoxUser.Text;
            target.pass = textBoxPass.Text;
            target.connectOnStart = checkBoxConnectOnStart.Checked;

            parent.formServerEditCallback(target, editMode);
            this.Close();
        }

        /// <summary>
        /// 入力チェック　エラーならメッセージを返す
        /// </summary>
        private string validation()
        {
            // The checks run in order and the first failure is returned: required fields, then
            // forbidden characters in the name or user, then the port. Host and password are not
            // checked for characters, and the password may be empty.
            if (textBoxName.Text.Length == 0 || textBoxHost.Text.Length == 0 || textBoxUser.Text.Length == 0)
            {
                return "サーバ名、ホスト、ユーザ名を入力して下さい";
            }
            if (textBoxName.Text.IndexOfAny(AppCommon.ERROR_CHARS.ToCharArray()) >= 0
                || textBoxUser.Text.IndexOfAny(AppCommon.ERROR_CHARS.ToCharArray()) >= 0)
            {
                return "サーバ名、ユーザ名に使用できない文字が含まれています：" + AppCommon.ERROR_CHARS;
            }
            int port;
            // For example, "0" and "70000" parse but fall outside the range, and "80a" fails to
            // parse; each case returns the port message.
            if (!int.TryParse(textBoxPort.Text, out port) || port < 1 || port > 65535)
            {
                return "ポートは1～65535の数値で入力して下さい";
            }
            return null;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private TextBox addRow(string label, int row)
        {
            Label l = new Label();
            l.Text = label;
            l.Anchor = AnchorStyles.Left;
            l.AutoSize = true;
            TextBox t = new TextBox();
            t.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Controls.Add(l, 0, row);
            this.tableLayoutPanel1.Controls.Add(t, 1, row);
            return t;
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.checkBoxConnectOnStart = new CheckBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Location = new Point(12, 12);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.Size = new Size(300, 174);
            this.textBoxName = addRow("サーバ名", 0);
            this.textBoxHost = addRow("ホスト", 1);
            this.textBoxPort = addRow("ポート", 2);
            this.textBoxUser = addRow("ユーザ名", 3);
            this.textBoxPass = addRow("パスワード", 4);
            this.textBoxPass.PasswordChar = '*';
            // 
            // checkBoxConnectOnStart
            // 
            this.checkBoxConnectOnStart.AutoSize = true;
            this.checkBoxConnectOnStart.Name = "checkBoxConnectOnStart";
            this.checkBoxConnectOnStart.Text = "起動時に接続する";
            this.tableLayoutPanel1.Controls.Add(this.checkBoxConnectOnStart, 1, 5);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(156, 194);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(237, 194);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormServerEdit
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(324, 229);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormServerEdit";
            this.ShowInTaskbar = false;
            this.Text = "サーバ追加";
            this.ResumeLayout(false);
        }
    }
}
