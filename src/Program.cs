/*
 * Starts the WinForms app: loads the settings, creates the main form, gives it to ServerManager,
 * and then runs the message loop on it.
 */
using System;
using System.Windows.Forms;

namespace MineLia
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// 設定を読み込み、メイン画面をサーバ管理に渡してから起動する。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppCommon.load();

            MainForm mainForm = new MainForm();
            ServerManager.mainForm = mainForm;
            Application.Run(mainForm);
        }
    }
}
