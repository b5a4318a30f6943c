/*
 * Builds a fixed-size about dialog with a product label, a read-only scrolling notes box and an OK
 * button. The window title, the product line and the notes are filled from AppCommon constants
 * once the layout exists, and OK is the accept button carrying DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// バージョン情報画面
    /// </summary>
    public class AboutBox1 : Form
    {
        private Label labelProductName;
        private TextBox textBoxDescription;
        private Button okButton;

        public AboutBox1()
        {
            // The controls must exist before the texts below can be assigned.
            InitializeComponent();
            this.Text = AppCommon.APPNAME + " のバージョン情報";
            this.labelProductName.Text = AppCommon.APPNAME + "  バージョン " + AppCommon.APPVER;
            this.textBoxDescription.Text = AppCommon.RELEASE_NOTE;
        }

        private void InitializeComponent()
        {
            this.labelProductName = new Label();
            this.textBoxDescription = new TextBox();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // labelProductName
            // 
            this.labelProductName.Location = new Point(12, 9);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new Size(400, 20);
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxDescription.Location = new Point(12, 34);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ReadOnly = true;
            this.textBoxDescription.ScrollBars = ScrollBars.Both;
            this.textBoxDescription.Size = new Size(400, 250);
            this.textBoxDescription.TabStop = false;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(337, 292);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.Text = "OK";
            // 
            // AboutBox1
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(424, 327);
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox1";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
