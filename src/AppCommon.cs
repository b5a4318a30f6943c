/*
 * Holds the application's shared constants and process-wide state, and loads and saves the user
 * settings and the exclude list as XML files beside the executable. load reads setting.xml into
 * the static setting and clamps its numbers and strips banned characters through sanitizeSettings
 * and sanitNum. It then rebuilds the chat colours from their saved HTML strings, builds the chat
 * font, starts download resume and, when sharing is on, the upload side, and finally reads
 * excludelist.xml; members that read setting therefore depend on load having run first. Helper
 * methods split space-separated protocol messages, turn numeric codes and addresses into display
 * text, and derive the next free file name. SettingInfo, ServerInfo, ColorSetting and
 * ExcludeFileList are the serialized shapes, while ChannelInfo and UserInfo take identifiers from
 * the shared counters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace MineLia
{
    /// <summary>
    /// Every member is static or const, so the settings, exclude list, identifier counters and dump
    /// lock are shared by the whole process rather than held per instance.
    /// </summary>
    public class AppCommon
    {
        public const string APPNAME = "MineLia";
        /// <summary>
        /// Matches the first heading of RELEASE_NOTE; the two are separate literals with no link
        /// between them in code.
        /// </summary>
        public const string APPVER = "0.09.910";

        /// <summary>
        /// Release history, newest first: each version line is followed by its change lines, every
        /// line ends with CRLF, and the text closes with an empty line.
        /// </summary>
        public const string RELEASE_NOTE = ""
            + "ver.0.09.910\r\n"
            + "・共有ファイル更新時、権限のないディレクトリがあっても中断しないように修正\r\n"
            + "ver.0.09.900\r\n"
            + "・接続時に繋ぐチャンネルで自分の共有数がずっと0のままの問題に対応\r\n"
            + "・チャンネルからユーザ情報を開いた時、チャンネルリストの共有数を更新するように修正\r\n"
            + "・ダウンロード結果をダブルクリックして対象ファイルを開く用に修正\r\n"
            + "ver.0.09.800\r\n"
            + "・wmvがダウンロードできないバグに対応\r\n"
            + "ver.0.09.700\r\n"
            + "・転送状況ウィンドウ右クリックメニューにユーザ情報とファイル一覧を追加\r\n"
            + "ver.0.09.600\r\n"
            + "・URL履歴、呼出履歴機能追加\r\n"
            + "・検索結果絞込み機能を拡張\r\n"
            + "　（サイズだけで一致判定、検索除外リスト）\r\n"
            + "・検索結果のファイル出力機能追加\r\n"
            + "・チャット画面右クリックからファイル検索機能追加\r\n"
            + "ver.0.09.500\r\n"
            + "・呼び出し小窓開く時にwav再生する機能追加\r\n"
            + "ver.0.09.400\r\n"
            + "・前回検索結果を消してないバグを修正\r\n"
            + "・特定メッセージ受信時に解析不能で落ちるバグを修正\r\n"
            + "・例外dump時にメインスレッドをロックしないように修正\r\n"
            + "ver.0.09.300\r\n"
            + "・httpdが不慮の落ち方した際に再開するように変更\r\n"
            + "・不正メッセージ受信時にdumpを作成\r\n"
            + "ver.0.09.200\r\n"
            + "・共有ファイル一覧の差し替え判定を高速化\r\n"
            + "・フォント・色変更時にメッセージ出すように変更\r\n"
            + "・アセンブリ名・アイコン修正\r\n"
            + "・起動接続時の共有ファイル一覧を差し替えコマンドで送っていたバグ修正\r\n"
            + "・受信メッセージ752(キューリクエストの戻り)を処理していなかったバグ修正\r\n"
            + "・設定変更時、ダウンロードフォルダのみ変更しても共有リストを更新していなかったバグ修正\r\n"
            + "・サーバ設定削除時にタブを削除していなかったバグ修正\r\n"
            + "ver.0.09.100\r\n"
            + "・メインウィンドウのレイアウト調整\r\n"
            + "ver.0.09.000\r\n"
            + "・無視リスト\r\n"
            + "・2G越えファイル対応\r\n"
            + "・検索窓最小化時に新規窓が行方不明になるバグ修正\r\n"
            + "・自動フォントスケールを無効\r\n"
            + "ver.0.08.100\r\n"
            + "・設定ちょっと修正\r\n"
            + "ver.0.08.000\r\n"
            + "・タイムアウトリトライ\r\n"
            + "・自動リモートキュー\r\n"
            + "ver.0.07.000\r\n"
            + "・ユーザブラウズ\r\n"
            + "・検索拡張\r\n"
            + "ver.0.06.000\r\n"
            + "・検索と転送\r\n"
            + "ver.0.05.000\r\n"
            + "バグ修正\r\n"
            + "・鯖未登録でユーザリストヘッダ触ると落ちる\r\n"
            + "追加変更\r\n"
            + "・簡易httpd用css設定\r\n"
            + "・簡易httpdログ中のリンクをaタグに変換\r\n"
            + "ver.0.04.000\r\n"
            + "バグ修正\r\n"
            + "・httpd機能で入室/退室メッセージが重複していた\r\n"
            + "追加変更\r\n"
            + "・ユーザリストにソート機能\r\n"
            + "・ウィンドウ半透明機能\r\n"
            + "ver.0.03.001\r\n"
            + "バグ修正\r\n"
            + "・文字サイズ中で起動するとレイアウトが崩れる\r\n"
            + "・httpd機能のユーザ名が１文字だと認証が通らない\r\n"
            + "ver.0.03.000\r\n"
            + "バグ修正\r\n"
            + "・アイコン設定\r\n"
            + "・html画面の多重送信を抑止\r\n"
            + "・鯖側から切断された場合にチャットパネルが変になる\r\n"
            + "・フォントウィンドウを開く時に現在値が反映されない\r\n"
            + "・ログ出力が相対パス強制になってる\r\n"
            + "・htlm表示用にサニタイズされていない\r\n"
            + "・設定ダイアログをリサイズ不可に\r\n"
            + "追加変更\r\n"
            + "・デフォルトフォントをMSゴシック12ptに\r\n"
            + "・チャンネルツリーでダブルクリックで入室できるように\r\n"
            + "・複数行貼り付け時に複数行貼り付け画面を表示\r\n"
            + "・「常に前面表示」機能を追加\r\n"
            + "・呼び出し小窓機能を追加\r\n"
            + "ver.0.02.000\r\n"
            + "・公開版\r\n"
            + "ver.0.01.000\r\n"
            + "初版\r\n"
            + "\r\n";
        /// <summary>
        /// SETTING_FILE and EXCLUDE_FILE are joined to Application.StartupPath by load, save and
        /// addExcludeFiles, so those files sit beside the executable whatever the current directory
        /// is.
        /// </summary>
        public const string SETTING_FILE = "setting.xml";
        public const string RESUME_FILE = "resume.xml";
        public const string EXCLUDE_FILE = "excludelist.xml";

        /// <summary>
        /// keep-alive送信周期（ミリ秒）
        /// </summary>
        public const int KEEP_ALIVE_INTERVAL = 60 * 1000;

        /// <summary>
        /// httpd初期ポート
        /// </summary>
        public const int DEFAULT_HTTPD_PORT = 8001;

        // 禁止文字
        public const string ERROR_CHARS = "\\/:*?\"<>| ";

        /// <summary>
        /// チャットログが無制限に増えストアするとメモリを食いすぎちゃうので１万行超えた時点で1千行落とす
        /// </summary>
        public const int PANEL_LOG_DROP_LIMIT = 10000;
        public const int PANEL_LOG_DROP_STEP = 1000;

        /// <summary>
        /// HTTPログサーバーの上限ログ数。stringに対して参照1個分のリスト領域しか消費しないはずなので大目に。
        /// </summary>
        public const int HTTP_LOGSTORE_MAX = 1000;

        /// <summary>
        /// HTTPログサーバ用のキー
        /// </summary>
        public const string HTTP_LOGSTORE_KEY_CHANNEL = "HTTP_LOGSTORE_KEY_CHANNNEL";

        // ファイル転送
        /// <summary>
        /// muparv受信ポートデフォルト値
        /// </summary>
        public const int DEFAULT_SHARE_PORT = 6689;

        /// <summary>
        /// 最大ダウンロードスレッド数デフォルト値
        /// </summary>
        public const int DEFAULT_MAX_DL = 4;

        /// <summary>
        /// 最大アップロードスレッド数デフォルト値
        /// </summary>
        public const int DEFAULT_MAX_UL = 4;

        /// <summary>
        /// ユーザあたりの最大ダウンロードスレッド数デフォルト値
        /// </summary>
        public const int DEFAULT_MAX_DL_ATUSER = 2;

        /// <summary>
        /// ユーザあたりの最大アップロードスレッド数デフォルト値
        /// </summary>
        public const int DEFAULT_MAX_UL_ATUSER = 2;

        /// <summary>
        /// ファイルサイズに付与する3桁区切り文字列
        /// </summary>
        public const string FILE_SIZE_FORMAT = "###,###,###,##0";

        /// <summary>
        /// ソケット上のタイムアウトデフォルト秒数
        /// </summary>
        public const int DEFAULT_SOCK_TIMEOUT_SEC = 60;

        /// <summary>
        /// リクエスト完了までの猶予デフォルト秒数
        /// </summary>
        public const int DEFAULT_REQUEST_TIMEOUT_SEC = 120;

        /// <summary>
        /// 秒をミリ秒に変換する掛け値
        /// </summary>
        public const int SEC_TO_MILLSEC_RATE = 1000;

        /// <summary>
        /// 状況の生表示を再描画する間隔（ミリ共有）
        /// </summary>
        public const int SEARCH_REFRESH_RATE_MS = 300;

        /// <summary>
        /// 検索結果の再描画間隔（ナノ秒）
        /// </summary>
        public static int SEARCH_REFRESH_RATE_NS = 3000000;

        /// <summary>
        /// ダウンロードバッファ
        /// </summary>
        public const int DL_BUFFER_SIZE = 1024 * 200; // 200K

        /// <summary>
        /// ダウンロード状態を再描画間隔
        /// </summary>
        public const int DL_REFRESH_RATE_NS = 10000000; // 1sec (ToFileTime ticks)

        /// <summary>
        /// 検索タイムアウト
        /// </summary>
        public const int SEARCH_TIMEOUT_NS = 150000000;

        /// <summary>
        /// 検索タイムアウト監視間隔（ミリ秒）
        /// </summary>
        public const int SEARCH_TIMEOUT_WATCH_MS = 5000;

        /// <summary>
        /// 何件受けたら絞込みに更新を通知するか
        /// </summary> 
        public const int SEARCH_FILTER_REFRESH_STEP = 500;

        /// <summary>
        /// タイムアウト時のダウンロードリトライ間隔（ミリ秒）
        /// </summary>
        public const int DL_SPAN_SLEEP = 3000;

        /// <summary>
        /// ダウンロード失敗時自動リトライのリトライ間隔（秒間隔）
        /// </summary>
        public const int DL_AUTO_RETRY_SLEEP = 120;

        /// <summary>
        /// MD5値不明時のダミーハッシュ
        /// </summary>
        public const string DUMMY_MD5 = "00000000000000000000000000000000";

        /// <summary>
        /// ダウンロードレジューム識別用オフセット
        /// レジューム時のソースファイルサイズは完本のソースファイルのサイズ＋完本のファイル名なので
        /// 同一ファイル名・同一サイズの場合に完本のソースファイルの識別が必要
        /// </summary>
        public const int DOWNLOAD_START_BYTE = 49;

        /// <summary>
        /// アップロードバッファサイズ
        /// </summary>
        public const int UL_BUFFER_SIZE = 1024 * 200; // 200K

        /// <summary>
        /// ファイルが見つからない場合などキューアップロードを要求するメッセージ
        /// </summary>
        public const string UL_QUEUE_MSG = "//WantQueue";

        /// <summary>
        /// ダウンロード作業中のファイル拡張子
        /// </summary>
        public const string DL_WORK_FILE_EXP = ".download";

        /// <summary>
        /// 設定
        /// </summary>
        public static SettingInfo setting = null;

        /// <summary>
        /// 除外ファイル
        /// </summary>
        public static ExcludeFileList excludeFileList = new ExcludeFileList();

        /// <summary>
        /// URL判定パターン
        /// </summary>
        public const string URL_PATTERN = "s?https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+";

        /// <summary>
        /// サーバ識別番号管理用
        /// </summary>
        private static int serverIndexCounter = 0;
        /// <summary>
        /// チャンネル識別番号管理用
        /// </summary>
        private static int channelIndexCounter = 0;
        /// <summary>
        /// ユーザ識別番号管理用
        /// </summary>
        private static int userIndexCounter = 0;

        /// <summary>
        /// サーバあたりの識別番号取得
        /// </summary>
        public static string getNextServerIndex()
        {
            // Pre-increment makes the first number "1". One counter serves every ServerInfo, and a
            // server read from XML draws twice, once in its constructor and once in
            // sanitizeSettings: two loaded servers get "1" and "2" during deserialization, then
            // keep "3" and "4".
            serverIndexCounter++;
            return serverIndexCounter.ToString();
        }

        /// <summary>
        /// サーバあたりのチャンネル番号取得
        /// </summary>
        public static string getNextChannelIndex()
        {
            // Shared by every ChannelInfo regardless of server, so channel numbers keep rising
            // across servers within one run; the first channel created gets "1".
            channelIndexCounter++;
            return channelIndexCounter.ToString();
        }

        /// <summary>
        /// サーバあたりのユーザ番号取得
        /// </summary>
        public static string getNextUserIndex()
        {
            // Called by each UserInfo constructor, so every user entry, even the same name seen
            // again, gets a new number.
            userIndexCounter++;
            return userIndexCounter.ToString();
        }

        /// <summary>
        /// テキストエンコーディング
        /// </summary>
        public static Encoding ENC_SJIS = Encoding.GetEncoding("Shift_JIS");

        /// <summary>
        /// 初期フォント
        /// </summary>
        public static Font defaultFont = new Font("ＭＳ ゴシック", 12f);

        /// <summary>
        /// GET and SEND are plain ASCII letters, so their Shift_JIS bytes equal their ASCII bytes;
        /// the arrays are built once here for callers to reuse.
        /// </summary>
        public static byte[] DOWNLOAD_GET_BYTES = ENC_SJIS.GetBytes("GET");
        public static byte[] DOWNLOAD_SEND_BYTES = ENC_SJIS.GetBytes("SEND");

        /// <summary>
        /// 設定読み込み
        /// </summary>
        public static void load()
        {
            // 設定初期化
            /////////////////////
            //  設定
            /////////////////////
            try
            {
                // When the file is absent nothing is read and setting keeps its current value,
                // null on a first load, so the default branch below fills it.
                String settingFilePath = Application.StartupPath + "\\" + SETTING_FILE;
                if (File.Exists(settingFilePath))
                {
                    // If Deserialize throws, setting is never assigned, the error box is shown,
                    // and on a first load the null check below falls back to defaults.
                    XmlSerializer serializer = new XmlSerializer(typeof(SettingInfo));
                    // The stream is closed even when Deserialize throws.
                    using (FileStream fs = new FileStream(settingFilePath, FileMode.Open))
                    {
                        setting = (SettingInfo)serializer.Deserialize(fs);
                        fs.Close();
                    }
                    // 読み込み値のサニタイズ
                    sanitizeSettings();
                    Console.WriteLine(DateTime.Now + "設定ロードok");
                }

            }
            catch (Exception e)
            {
                MessageBox.Show("設定読み込みに失敗しました：" + e.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


            // A fresh SettingInfo gets its HTML colour strings from the ColorSetting defaults,
            // because only those strings are written by save; colorInfo itself is XmlIgnore.
            if (setting == null)
            {
                setting = new SettingInfo();

                // 色のhtml表記設定値
                setting.colorNormalMsgHtml = ColorTranslator.ToHtml(setting.colorInfo.colorNormalMsg);
                setting.colorBackgroundHtml = ColorTranslator.ToHtml(setting.colorInfo.colorBackground);
                setting.colorTimeHtml = ColorTranslator.ToHtml(setting.colorInfo.colorTime);
                setting.colorNickHtml = ColorTranslator.ToHtml(setting.colorInfo.colorNick);
                setting.colorSysMsgHtml = ColorTranslator.ToHtml(setting.colorInfo.colorSysMsg);
                setting.colorJoinMsgHtml = ColorTranslator.ToHtml(setting.colorInfo.colorJoinMsg);
                setting.colorPartMsgHtml = ColorTranslator.ToHtml(setting.colorInfo.colorPartMsg);
                setting.colorFocusChBackHtml = ColorTranslator.ToHtml(setting.colorInfo.colorFocusChBack);
                setting.colorFocusChForeHtml = ColorTranslator.ToHtml(setting.colorInfo.colorFocusChFore);
            }
            else
            {
                /////////////////////////////////////
                //  色設定
                /////////////////////////////////////
                try
                {
                    // Loaded settings go the other way: the saved HTML strings rebuild colorInfo.
                    // A string FromHtml rejects stops the block there, so the colours before it
                    // come from the file and the rest keep the ColorSetting defaults set by the
                    // field initializers.
                    setting.colorInfo.colorNormalMsg = ColorTranslator.FromHtml(setting.colorNormalMsgHtml);
                    setting.colorInfo.colorBackground = ColorTranslator.FromHtml(setting.colorBackgroundHtml);
                    setting.colorInfo.colorTime = ColorTranslator.FromHtml(setting.colorTimeHtml);
                    setting.colorInfo.colorNick = ColorTranslator.FromHtml(setting.colorNickHtml);
                    setting.colorInfo.colorSysMsg = ColorTranslator.FromHtml(setting.colorSysMsgHtml);
                    setting.colorInfo.colorJoinMsg = ColorTranslator.FromHtml(setting.colorJoinMsgHtml);
                    setting.colorInfo.colorPartMsg = ColorTranslator.FromHtml(setting.colorPartMsgHtml);
                    setting.colorInfo.colorFocusChBack = ColorTranslator.FromHtml(setting.colorFocusChBackHtml);
                    setting.colorInfo.colorFocusChFore = ColorTranslator.FromHtml(setting.colorFocusChForeHtml);
                }
                catch (Exception e)
                {
                    MessageBox.Show("色設定の読み込みに失敗しました：" + e.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            /////////////////////////////////////
            //  フォント
            /////////////////////////////////////
            try
            {
                // Font needs a positive size, so a fontSize of 0, which sanitizeSettings still
                // allows, makes this constructor throw and the catch below takes defaultFont
                // instead.
                setting.txtFont = new Font(setting.fontName, setting.fontSize);
            }
            catch (Exception e)
            {
                Console.WriteLine("フォントの初期化に失敗：[" + setting.fontName + "](" + setting.fontSize + ")　" + e.Message);
                // The fallback is the same static Font object, so disposing setting.txtFont would
                // also dispose defaultFont.
                setting.txtFont = defaultFont;
            }

            /////////////////////////////////////
            //  ダウンロード
            /////////////////////////////////////
            // レジューム情報を読み込む
            DownloadManager.initResumeInfo();

            /////////////////////////////////////
            //  アップロード
            /////////////////////////////////////
            // 共有ファイルリストを構築
            if (setting.enableShare)
            {
                // The share list is built before the upload server starts. Colour and font
                // failures above are caught, so they do not stop these steps; both are skipped
                // while enableShare is false, its default.
                UploadManager.initSharedFileInfo();
                UploadManager.startUploadServer();
            }

            /////////////////////////////////////
            //  除外ファイル
            /////////////////////////////////////
            try
            {

                // Like setting.xml, the exclude list lies beside the exe, so save and load find
                // it whatever the current directory is.
                String excludeFilePath = Application.StartupPath + "\\" + EXCLUDE_FILE;
                // A missing file leaves excludeFileList as the empty list it was initialized with;
                // a read error keeps whatever list was already there and shows a message.
                if (File.Exists(excludeFilePath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ExcludeFileList));
                    using (FileStream fs = new FileStream(excludeFilePath, FileMode.Open))
                    {
                        excludeFileList = (ExcludeFileList)serializer.Deserialize(fs);
                        fs.Close();
                    }
                }

            }
            catch (Exception e)
            {
                MessageBox.Show("除外ファイルリスト読み込みに失敗しました：" + e.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 設定値の無効値を弾く
        /// </summary>
        private static void sanitizeSettings()
        {
            // 鯖設定サニタイズチェック
            foreach (ServerInfo info in setting.infos)
            {
                // Replaces the index the constructor drew during deserialization; see
                // getNextServerIndex for the resulting numbers.
                info.index = getNextServerIndex();

                // Server names and user names lose every character of ERROR_CHARS, the space
                // included; see toSafeStr.
                info.name = toSafeStr(info.name);
                info.user = toSafeStr(info.user);
            }

            // 画面情報
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            // Limits are the primary screen size less 100 pixels: a 1920 by 1080 screen gives maxX
            // 1820 and maxY 980, so a saved X of 1900 is reset to its default 0.
            int maxX = screen.Width - 100;
            int maxY = screen.Height - 100;
            sanitNum(ref setting.windowPosX, 0, maxX, 0);
            sanitNum(ref setting.windowPosY, 0, maxY, 0);
            // A saved width of 0, the SettingInfo default, is below the minimum 1 and becomes 620;
            // the other sizes and column widths below work the same way with their own defaults.
            sanitNum(ref setting.windowWidth, 1, maxX, 620);
            sanitNum(ref setting.windowHeight, 1, maxY, 300);

            // 雑
            sanitNum(ref setting.fontSize, 0, 100, (int)defaultFont.Size);
            // Ports accept 0 to 65535; an out-of-range value such as 70000 is replaced by the
            // default constant, 8001 for httpd.
            sanitNum(ref setting.httpdPort, 0, 65535, AppCommon.DEFAULT_HTTPD_PORT);
            sanitNum(ref setting.transVolume, 0, 100, 100);
            sanitNum(ref setting.shareWaitPort, 0, 65535, AppCommon.DEFAULT_SHARE_PORT);

            // 検索ウィンドウ
            sanitNum(ref setting.searchWindowPosX, 0, maxX, 0);
            sanitNum(ref setting.searchWindowPosY, 0, maxY, 0);
            sanitNum(ref setting.searchWindowWidth, 1, maxX, 620);
            sanitNum(ref setting.searchWindowHeight, 1, maxY, 300);
            sanitNum(ref setting.searchListColWidthFname, 1, maxX, 280);
            sanitNum(ref setting.searchListColWidthBytes, 1, maxX, 100);
            sanitNum(ref setting.searchListColWidthUser, 1, maxX, 100);
            sanitNum(ref setting.searchListColWidthSpeed, 1, maxX, 50);
            sanitNum(ref setting.searchListColWidthServer, 1, maxX, 70);

            // DL/ULウィンドウ
            sanitNum(ref setting.transWindowPosX, 1, maxX, 0);
            sanitNum(ref setting.transWindowPosY, 1, maxY, 0);
            sanitNum(ref setting.transWindowWidth, 1, maxX, 620);
            sanitNum(ref setting.transWindowHeight, 1, maxY, 300);

            // DLウィンドウ
            sanitNum(ref setting.dlListColWidthdlFile, 1, maxX, 200);
            sanitNum(ref setting.dlListColWidthdlUser, 1, maxX, 80);
            sanitNum(ref setting.dlListColWidthdlSpeed, 1, maxX, 50);
            sanitNum(ref setting.dlListColWidthdlBytes, 1, maxX, 100);
            sanitNum(ref setting.dlListColWidthdlks, 1, maxX, AppCommon.DEFAULT_SOCK_TIMEOUT_SEC);
            sanitNum(ref setting.dlListColWidthdlStatus, 1, maxX, 100);

            // ULウィンドウ
            sanitNum(ref setting.ulListColWidthulFile, 1, maxX, 280);
            sanitNum(ref setting.ulListColWidthulUser, 1, maxX, 100);
            sanitNum(ref setting.ulListColWidthulSpeed, 1, maxX, 50);
            sanitNum(ref setting.ulListColWidthulBytes, 1, maxX, 80);
            sanitNum(ref setting.ulListColWidthulks, 1, maxX, AppCommon.DEFAULT_SOCK_TIMEOUT_SEC);
            sanitNum(ref setting.ulListColWidthulStatus, 1, maxX, 100);

            // 送受信設定
            sanitNum(ref setting.sockTimeoutSec, 10, 1000, AppCommon.DEFAULT_SOCK_TIMEOUT_SEC);
            // sockTimeoutSec, on the line above, is held to 10 to 1000 seconds; the total download
            // and upload limits take 1 to 100, and the per-user limits only 1 or 2, so a saved 3
            // falls back to the default 2.
            sanitNum(ref setting.maxDownloadNum, 1, 100, AppCommon.DEFAULT_MAX_DL);
            sanitNum(ref setting.maxUploadNum, 1, 100, AppCommon.DEFAULT_MAX_UL);
            sanitNum(ref setting.maxDownloadNumAtUser, 1, 2, AppCommon.DEFAULT_MAX_DL_ATUSER);
            sanitNum(ref setting.maxUploadNumAtUser, 1, 2, AppCommon.DEFAULT_MAX_UL_ATUSER);

            // 無視リスト
            if (setting.infos == null)
            {
                // A null array or list is replaced with an empty one, so later readers can
                // enumerate it without their own null check.
                setting.infos = new ServerInfo[0];
            }
            if (setting.appendKeywords == null)
            {
                setting.appendKeywords = new string[0];
            }
            if (setting.shareFolderList == null)
            {
                setting.shareFolderList = new string[0];
            }
            if (setting.ignoreList == null)
            {
                setting.ignoreList = new List<String>();
            }
        }

        /// <summary>
        /// 数値が目標値に対し許容される範囲の値をしているかチェックし、範囲外なら既定値に下げる
        /// </summary>
        public static void sanitNum(ref int target, int min, int max, int def)
        {
            // Both bounds are inclusive, and a value outside them is replaced outright, not
            // clamped to the nearer bound: sanitNum(ref x, 10, 1000, 60) turns x = 5 into 60, not
            // 10.
            if (target < min || target > max)
            {
                target = def;
            }
        }

        /// <summary>
        /// 設定を保存
        /// </summary>
        public static void save()
        {
            // setting.xmlの保存
            try
            {
                // FileMode.Create overwrites any existing setting.xml. Fields marked XmlIgnore,
                // such as colorInfo, txtFont, ServerInfo.index and the reconnect fields, are left
                // out of the file.
                XmlSerializer serializer = new XmlSerializer(typeof(SettingInfo));
                FileStream fs = new FileStream(Application.StartupPath + "\\" + SETTING_FILE, FileMode.Create);
                serializer.Serialize(fs, setting);
                fs.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("設定保存に失敗しました：" + e.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 除外ファイルリストにファイル名追加して書き込む
        /// </summary>
        /// <param name="owner">親コントロール</param>
        /// <param name="fileNames">ファイル名リスト</param>
        public static void addExcludeFiles(Form owner, List<string> fileNames)
        {
            // firstCreate is decided before the new names are appended, so the notice about
            // creating the file appears only when the list was empty at the call.
            bool firstCreate = (excludeFileList.fileNames.Count == 0);

            // Names are appended as given, so a name already in the list is added again. The
            // in-memory list keeps them even when writing fails, and the whole list is rewritten
            // to excludelist.xml on each call.
            excludeFileList.fileNames.AddRange(fileNames);

            // ファイルに保存する
            try
            {

                XmlSerializer serializer = new XmlSerializer(typeof(ExcludeFileList));
                FileStream fs = new FileStream(Application.StartupPath + "\\" + EXCLUDE_FILE, FileMode.Create);
                serializer.Serialize(fs, excludeFileList);
                fs.Close();

                if (firstCreate)
                {
                    MessageBox.Show(owner,
                        "除外ファイルリストを作成しました\n初期化する場合 excludelist.xml を削除して下さい",
                        "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(owner, "除外ファイルリスト保存に失敗しました：" + e.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// サーバ設定名称の禁止文字を置換する
        /// </summary>
        private static String toSafeStr(String str)
        {
            // Each banned character is removed wherever it occurs, not replaced: "my server/1"
            // becomes "myserver1".
            char[] chs = ERROR_CHARS.ToCharArray();
            foreach (char ch in chs)
            {
                if (str.IndexOf(ch) >= 0)
                {
                    str = str.Replace(ch.ToString(), "");
                }
            }
            return str;
        }

        /// <summary>
        /// ダウンロード先の末尾にセパレータを付与して返す
        /// </summary>
        /// <returns>ダウンロード先フォルダ文字列</returns>
        public static string getDownloadDirWithSeparator()
        {
            // downloadFolder is used as stored, so the default "download" gives "download\" on
            // Windows; a folder already ending in \ or / is returned unchanged.
            string dlDir = setting.downloadFolder;
            if (!dlDir.EndsWith("\\") && !dlDir.EndsWith("/"))
            {
                dlDir += Path.DirectorySeparatorChar;
            }
            return dlDir;
        }

        /// <summary>
        /// 回線種別コードから文字列に変換する
        /// </summary>
        /// <param name="code">回線種別コード</param>
        /// <returns>回線種別文字列</returns>
        public static string code2LinkType(string code)
        {
            // Codes are compared as strings, so only "1" through "10" are recognized; "0", the
            // SettingInfo default, "01", null or anything else yields "unknown".
            switch (code)
            {
                case "1":
                    return "14.4k";
                case "2":
                    return "28.8k";
                case "3":
                    return "33.6k";
                case "4":
                    return "56.7k";
                case "5":
                    return "64k";
                case "6":
                    return "128k";
                case "7":
                    return "Cable";
                case "8":
                    return "DSL";
                case "9":
                    return "T1";
                case "10":
                    return "T3+";
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// フルパスからファイル名を返す
        /// </summary>
        /// <param name="path">フルパス</param>
        /// <returns>ファイル名</returns>
        public static string filePath2FileName(String path)
        {
            // A backslash wins over a forward slash: "dir\sub/file.txt" yields "sub/file.txt",
            // "dir/file.txt" yields "file.txt", and a trailing separator yields an empty string.
            int idx = path.LastIndexOf("\\");
            if (idx < 0)
            {
                // 見付からなかったので相対パスセパレータを探してみる
                idx = path.LastIndexOf("/");
                if (idx < 0)
                {
                    // やっぱり見付からなかったのでpathをファイル名だと思う
                    return path;
                }
            }

            // ディレクトリ部を削りファイル名返す
            return path.Substring(idx + 1);
        }

        /// <summary>
        /// 次のファイル名を作る。
        /// (1).extの場合、拡張子が(1)のものになるので(2).extとする。
        /// </summary>
        /// <param name="fileName">元のファイル名</param>
        /// <returns>次のファイル名</returns>
        public static string nextFileName(string fileName)
        {
            // dotIndex > 0 treats a leading dot as no extension, so ".cfg" becomes ".cfg(1)".
            // Other examples: "a.txt" gives "a(1).txt", "a(1).txt" gives "a(2).txt", "a" gives
            // "a(1)" and "a(9)" gives "a(10)".
            int dotIndex = fileName.LastIndexOf('.');
            if (dotIndex > 0)
            {
                // ドットあり
                // (n).絡みを判定
                if (PATTERN_FILENAME1.IsMatch(fileName))
                {
                    // Reached only when the bracketed number sits right before the last dot, as in
                    // "x(3).jpg"; "x(3)a.jpg" does not match and becomes "x(3)a(1).jpg".
                    return procIncPattern(fileName);
                }

                // それ以外なら通常リネーム
                return fileName.Substring(0, dotIndex) + "(1)" + fileName.Substring(dotIndex);
            }

            // ドットなし
            // (n)絡みを判定
            if (PATTERN_FILENAME2.IsMatch(fileName))
            {
                return procIncPattern(fileName);
            }

            // それ以外なら通常リネーム
            return fileName + "(1)";
        }

        /// <summary>
        /// 識別用正規表現
        /// </summary>
        private static Regex PATTERN_FILENAME1 = new Regex("^.*\\([0-9]+\\)\\.[^\\.\\(\\)]+$");
        /// <summary>
        /// PATTERN_FILENAME1 forbids dots and brackets after "(n).", so in a matching name the last
        /// "(" and ")" are those around the number, which procIncPattern relies on; "x(2).tar.gz"
        /// does not match and becomes "x(2).tar(1).gz".
        /// </summary>
        private static Regex PATTERN_FILENAME2 = new Regex("^.*\\([0-9]+\\)$");

        /// <summary>
        /// 括弧付き数字を増加したファイル名を返す
        /// </summary>
        /// <param name="fileName">元ファイル名</param>
        /// <returns>次のファイル名</returns>
        private static String procIncPattern(string fileName)
        {
            // Splits around the last bracket pair. For "a(1).txt", pareStart is 1 and pareEnd 3,
            // so the prefix is "a(", the number "1" and the tail ").txt", giving "a(2).txt"; the
            // tail starts at ")" so the closing bracket and extension are kept.
            int pareStart = fileName.LastIndexOf("(");
            int pareEnd = fileName.LastIndexOf(")");
            String fileNameReal = fileName.Substring(0, pareStart + 1);
            string item = fileName.Substring(pareStart + 1, pareEnd - pareStart - 1);
            string fileExt = fileName.Substring(pareEnd);
            // Leading zeros are not kept: "a(007)" becomes "a(8)".
            int nextNum = int.Parse(item) + 1;
            return fileNameReal + nextNum + fileExt;
        }

        /// <summary>
        /// 受けたメッセージを文字列リストに分解する
        /// </summary>
        /// <param name="message">メッセージ全体</param>
        /// <param name="listPadding">メッセージ引数要素数、これに満たない場合は空文字要素を入れる</param>
        /// <returns>文字列配列</returns>
        public static String[] splitMessageToString(String message, int listPadding)
        {
            // リストを作る
            List<String> splitDatas = new List<string>();
            // Splits on single spaces, but a token that starts with a double quote runs to the
            // next double quote, so it may contain spaces. Quotes are removed from finished
            // tokens. Example: the message a "b c" d with listPadding 5 gives a, b c, d and two
            // empty strings. An empty message gives only the padding.
            while (message.Length > 0)
            {
                // The closing-quote search starts at index 1 so the opening quote is not found
                // again.
                if ('"' == message[0])
                {
                    // "で始まっている事に対する処理
                    int closeQuoteIndex = message.IndexOf('"', 1);
                    // An empty quoted item "\"\"" (closing quote at 1) gives an empty element; only a
                    // missing closing quote makes the whole remainder one element with its quotes
                    // kept.
                    if (closeQuoteIndex > 0)
                    {
                        // れっきとした "始まり"
                        String item = message.Substring(0, closeQuoteIndex + 1);
                        // 切った分を文字列の残りとして保存
                        message = message.Substring(closeQuoteIndex + 1);
                        // 残りの"間"を落とす
                        if (message.Length > 0 && ' ' == message[0])
                        {
                            message = message.Substring(1);
                        }
                        // "を除外して追加
                        splitDatas.Add(item.Replace("\"", ""));
                    }
                    else
                    {
                        // 不正な書式
                        Console.WriteLine("★ splitMessageToString 不正メッセージ1[" + message + "]");
                        // 残りの文字列を１要素として登録
                        splitDatas.Add(message);
                        message = "";
                    }
                }
                else
                {
                    // 非"始まり
                    int endChIndex = message.IndexOf(" ");
                    // endChIndex of 0 means the rest starts with a space, as after a double space.
                    // That case, like having no space at all, takes the whole remainder as the
                    // last element, leading space included, so "a  b" gives "a" and " b".
                    if (endChIndex > 0)
                    {
                        String lastItem = message.Substring(0, message.IndexOf(" "));
                        // Quote marks inside an unquoted token are stripped, so ab"c becomes abc;
                        // the remainder taken by the else branch keeps its quote marks.
                        splitDatas.Add(lastItem.Replace("\"", ""));
                        message = message.Substring(endChIndex + 1);
                    }
                    else
                    {
                        // 残りの文字列を１要素として登録
                        splitDatas.Add(message);
                        message = "";
                    }
                }
            }

            // 要素数が満たない時は空文字を入れる
            while (splitDatas.Count < listPadding)
            {
                // Padding only adds: a message with more tokens than listPadding keeps them all,
                // and a listPadding of 0 or less adds nothing.
                splitDatas.Add("");
            }

            return splitDatas.ToArray();
        }

        /// <summary>
        /// グローバルIPをドット区切り書式に変換する
        /// </summary>
        /// <param name="ipStr">nnnnnnnnnn整数値文字列</param>
        /// <returns>nnn.nnn.nnn.nnn書式文字列</returns>
        public static string ipStr2hostStr(String ipStr)
        {
             long longIP = long.Parse(ipStr);
             byte[] bytes = BitConverter.GetBytes(longIP);
             return bytes[0] + "." + bytes[1] + "." + bytes[2] + "." + bytes[3];
        }

        /// <summary>
        /// 非同期処理される箇所の例外スタックをダンプする
        /// </summary>
        /// <param name="e">例外情報</param>
        /// <param name="msg">補足</param>
        public static void dumpException(Exception e, string msg=null)
        {
            // The lock keeps dumps from several threads from interleaving in dump.log and on the
            // console. The file is opened for appending with Shift_JIS on each call and named
            // without a directory, so it lands in the current directory, unlike setting.xml.
            lock (AppCommon.logDumpLock)
            {
                StreamWriter sw = new StreamWriter("dump.log", true, AppCommon.ENC_SJIS);
                Console.WriteLine("▼▼▼dumpException▼▼▼");
                String nowStr = DateTime.Now.ToString("yyyyMMdd HH:mm:ss");
                Console.WriteLine(nowStr);
                sw.WriteLine(nowStr);
                if (msg != null)
                {
                 Console.WriteLine(msg);
                    sw.WriteLine(msg);
                }
                Console.WriteLine(e.Message);
                sw.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
                sw.WriteLine(e.StackTrace);
                sw.Close();
                Console.WriteLine("▲▲▲dumpException▲▲▲");
            }
        }
        /// <summary>
        /// Static field initializers run before any static method of AppCommon executes, so this
        /// object exists by the time dumpException locks on it even though it is declared later.
        /// </summary>
        private static object logDumpLock = new object();

    }

    /// <summary>
    /// アプリ設定情報
    /// </summary>
    public class SettingInfo
    {
        /* 一般設定 */
        public bool topMost = false;
        public bool taskTray = false;
        public bool enableLog = false;
        public string logDir = "log";
        public bool autoRetry = false;
        /// <summary>
        /// The attribute above the summary still applies to colorInfo; Color values persist through
        /// the Html strings below instead.
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// チャットパネルの色
        /// </summary>
        public ColorSetting colorInfo = new ColorSetting();
        /// <summary>
        /// 上記色設定を保存・ロードする用のフィールド
        /// </summary>
        public string colorNormalMsgHtml;
        /// <summary>
        /// Each string mirrors one colorInfo member in HTML notation. load converts the strings to
        /// colours, and save writes only the strings, so code that changes a colour must also set
        /// the matching string.
        /// </summary>
        public string colorBackgroundHtml;
        public string colorTimeHtml;
        public string colorNickHtml;
        public string colorSysMsgHtml;
        public string colorJoinMsgHtml;
        public string colorPartMsgHtml;
        public string colorFocusChBackHtml;
        public string colorFocusChForeHtml;
        /// <summary>
        /// チャットパネルのフォント
        /// </summary>
        [XmlIgnore]
        public Font txtFont;
        /// <summary>
        /// fontName and fontSize persist the font, and load rebuilds txtFont from them. fontSize is
        /// an int, so a fractional default size would be truncated; 12f stays 12.
        /// </summary>
        public string fontName = AppCommon.defaultFont.Name;
        public int fontSize = (int)AppCommon.defaultFont.Size;
        public bool saveWindowPos = false;
        public int windowPosX = 0;
        public int windowPosY = 0;
        /// <summary>
        /// Window sizes default to 0. sanitizeSettings turns a loaded 0 into 620 by 300, but a
        /// SettingInfo created because no file exists is not sanitized and keeps 0.
        /// </summary>
        public int windowWidth = 0;
        public int windowHeight = 0;
        public bool disableDebugProtocol = false;

        /* HTTPサーバ機能 */
        public bool httpdEnabled = false;
        public int httpdPort = AppCommon.DEFAULT_HTTPD_PORT;
        public string httpdUserName ="";
        public string httpdPassword = "";
        public bool httpdViewPort = false;
        public string httpdViewPortValue = "width=320";
        public string httpdUpperFrameSize = "40";
        
        /* サーバ情報 */
        public ServerInfo[] infos = new ServerInfo[0];

        /* 呼出設定 */
        public bool enableCalling = true;
        public bool callByNick = true;
        public string[] appendKeywords = new string[0];
        public string callingSoundFilePath = "";
        
        /* 音声転送設定 */
        public bool enableTrans = true;
        public int transVolume = 100;

        /* ファイル転送設定 */
        public bool enableShare = false;
        public bool enableSubFolder = false;
        public List<string> ignoreList = new List<string>();

        /* 呼出履歴表示数 */
        public int historySizeCall = 3;

        /* URL履歴表示数 */
        public int historySizeURL = 4;

        /* 履歴表示可能行数 */
        public int historyTextShowLimit = 100;

        /* 検索ウィンドウ設定 */
        public int searchWindowPosX = 0;
        /// <summary>
        /// Like the main window, these zero defaults are replaced by sanitizeSettings when loaded
        /// from file: 620 by 300 for the window and 280, 100, 100, 50 and 70 for the columns.
        /// </summary>
        public int searchWindowPosY = 0;
        public int searchWindowWidth = 0;
        public int searchWindowHeight = 0;
        public int searchListColWidthFname = 0;
        public int searchListColWidthBytes = 0;
        public int searchListColWidthUser = 0;
        public int searchListColWidthSpeed = 0;
        public int searchListColWidthServer = 0;

        /// <summary>
        /// 回線種別 0:指定なし 1:14.4k 2:28.8k 3:33.6k 4:56.7
        /// </summary>
        public string linktype = "0";

        /// <summary>
        /// 転送側のファイル要求用muparvポート
        /// </summary>
        public int shareWaitPort = AppCommon.DEFAULT_SHARE_PORT;

        /// <summary>
        /// ダウンロードフォルダ
        /// </summary>
        public string downloadFolder = "download";

        /// <summary>
        /// 共有リスト
        /// </summary>
        public string[] shareFolderList = new string[0];

        /// <summary>
        /// 送受信ウィンドウ設定
        /// </summary>
        public int transWindowPosX = 0;
        public int transWindowPosY = 0;
        public int transWindowWidth = 0;
        public int transWindowHeight = 0;
        public int dlListColWidthdlFile = 0;
        public int dlListColWidthdlUser = 0;
        public int dlListColWidthdlSpeed = 0;
        public int dlListColWidthdlBytes = 0;
        public int dlListColWidthdlks = 0;
        public int dlListColWidthdlStatus = 0;
        public int ulListColWidthulFile = 0;
        public int ulListColWidthulUser = 0;
        public int ulListColWidthulSpeed = 0;
        public int ulListColWidthulBytes = 0;
        public int ulListColWidthulks = 0;
        public int ulListColWidthulStatus = 0;

        /// <summary>
        /// 送受信設定
        /// </summary>
        public int sockTimeoutSec = AppCommon.DEFAULT_SOCK_TIMEOUT_SEC;
        public int requestTimeoutSec = AppCommon.DEFAULT_REQUEST_TIMEOUT_SEC;
        public bool timeout2retry = true;
        public bool remoteQueueAuto = true;
        public int maxDownloadNum = AppCommon.DEFAULT_MAX_DL;
        public int maxUploadNum = AppCommon.DEFAULT_MAX_UL;
        public int maxDownloadNumAtUser = AppCommon.DEFAULT_MAX_DL_ATUSER;
        public int maxUploadNumAtUser = AppCommon.DEFAULT_MAX_UL_ATUSER;

        /// <summary>
        /// 検索ウィンドウ動作設定
        /// </summary>
        public bool lastFilterWithoutSharedFile = true;
        public bool lastFilterWithoutSharedOnlySize = false;
        public bool lastFilterEnableDisregardList = true;
    }

    /// <summary>
    /// サーバ情報
    /// </summary>
    public class ServerInfo
    {
        /// <summary>
        /// index is runtime-only and drawn from the shared server counter, so it is not saved and a
        /// server's number can differ between runs.
        /// </summary>
        [XmlIgnore]
        public string index = "";
        public bool connectOnStart = false;
        public string name = "";
        public string host = "";
        public int port = 0;
        public string user = "";
        public string pass = "";
        public string[] channels = new string[0];
        /// <summary>
        /// The reconnect fields are not serialized, so every load starts with reconnectControlFlg
        /// true, reconnectLastTime at construction time and no reserve key.
        /// </summary>
        [XmlIgnore]
        public bool reconnectControlFlg = true;
        [XmlIgnore]
        public DateTime reconnectLastTime = DateTime.Now;
        [XmlIgnore]
        public string reconnectReserveKey = null;

        /// <summary>
        /// XmlSerializer also calls this constructor for each server read from setting.xml, so
        /// deserialization advances the server counter.
        /// </summary>
        public ServerInfo()
        {
            index = AppCommon.getNextServerIndex();
        }
    }

    /// <summary>
    /// 除外ファイルリストのXML永続化用
    /// </summary>
    public class ExcludeFileList
    {
        /// <summary>
        /// The root of excludelist.xml for load and addExcludeFiles; its initial empty list is what
        /// callers see when no file exists.
        /// </summary>
        public List<string> fileNames = new List<string>();
    }

    /// <summary>
    /// チャットパネルの色
    /// </summary>
    public class ColorSetting
    {
        /// <summary>
        /// 設定1
        /// </summary>
        public static Color SET1colorNormalMsg = Color.FromArgb(0xff, 0x00, 0x00, 0x00);
        /// <summary>
        /// SET1 and SET2 are two complete presets. The instance fields below start from SET2, and
        /// nothing in this class applies SET1.
        /// </summary>
        public static Color SET1colorBackground = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
        public static Color SET1colorTime = Color.FromArgb(0xff, 0x00, 0xaa, 0x00);
        public static Color SET1colorNick = Color.FromArgb(0xff, 0x00, 0x00, 0xaa);
        public static Color SET1colorSysMsg = Color.FromArgb(0xff, 0xaa, 0x00, 0xaa);
        public static Color SET1colorJoinMsg = Color.FromArgb(0xff, 0x66, 0x66, 0x66);
        public static Color SET1colorPartMsg = Color.FromArgb(0xff, 0x33, 0x33, 0x33);
        public static Color SET1colorFocusChBack = Color.FromArgb(0xff, 0x0a, 0x24, 0x6a);
        public static Color SET1colorFocusChFore = Color.FromArgb(0xff, 0xff, 0xff, 0xff);

        /// <summary>
        /// 設定2
        /// </summary>
        public static Color SET2colorNormalMsg = ColorTranslator.FromHtml("#ffffff");
        public static Color SET2colorBackground = ColorTranslator.FromHtml("#004040");
        public static Color SET2colorTime = ColorTranslator.FromHtml("#00ffff");
        public static Color SET2colorNick = ColorTranslator.FromHtml("#ffff00");
        public static Color SET2colorSysMsg = ColorTranslator.FromHtml("#ff0000");
        public static Color SET2colorJoinMsg = ColorTranslator.FromHtml("#00ff00");
        public static Color SET2colorPartMsg = ColorTranslator.FromHtml("#ff00ff");
        public static Color SET2colorFocusChBack = Color.FromArgb(0xff, 0x0a, 0x24, 0x6a);
        public static Color SET2colorFocusChFore = Color.FromArgb(0xff, 0xff, 0xff, 0xff);

        /// <summary>
        /// 通常のチャットメッセージ
        /// </summary>
        public Color colorNormalMsg = SET2colorNormalMsg;
        /// <summary>
        /// チャット背景色
        /// </summary>
        public Color colorBackground = SET2colorBackground;
        /// <summary>
        /// 時間表示色
        /// </summary>
        public Color colorTime = SET2colorTime;
        /// <summary>
        /// ニックネーム色
        /// </summary>
        public Color colorNick = SET2colorNick;
        /// <summary>
        /// システムメッセージ
        /// </summary>
        public Color colorSysMsg = SET2colorSysMsg;
        /// <summary>
        /// 入室メッセージ
        /// </summary>
        public Color colorJoinMsg = SET2colorJoinMsg;
        /// <summary>
        /// 退室メッセージ
        /// </summary>
        public Color colorPartMsg = SET2colorPartMsg;
        /// <summary>
        /// チャンネルツリーの選択色背景
        /// </summary>
        public Color colorFocusChBack = SET2colorFocusChBack;
        /// <summary>
        /// チャンネルツリーの選択色
        /// </summary>
        public Color colorFocusChFore = SET2colorFocusChFore;

        /// <summary>
        /// 転送ウィンドウ用設定
        /// </summary>
        public Color colorTaskReady = ColorTranslator.FromHtml("#ffff00");
        /// <summary>
        /// The task colours have no HTML string in SettingInfo, so they are never saved and always
        /// start from these values.
        /// </summary>
        public Color colorTaskActive = ColorTranslator.FromHtml("#00ff00");
        public Color colorTaskComp = ColorTranslator.FromHtml("#9999ff");
        public Color colorTaskFail = ColorTranslator.FromHtml("#ff3333");
    }

    /// <summary>
    /// チャンネル情報
    /// </summary>
    public class ChannelInfo
    {
        public String index = "";
        public String name;
        public String userNum = "";
        public String topic = "";
        public List<UserInfo> userList = new List<UserInfo>();
        public bool joined = false;
        public bool isPrivateMsgCh = false;

        /// <summary>
        /// Every construction takes a new channel number, even for a name that already has a
        /// ChannelInfo.
        /// </summary>
        public ChannelInfo(string name)
        {
            this.name = name;
            this.index = AppCommon.getNextChannelIndex();
        }
    }

    /// <summary>
    /// ユーザ情報
    /// </summary>
    public class UserInfo
    {
        public String index = "";
        public String name;
        public String sharing = "";
        public String linktype = "";

        /// <summary>
        /// linktype arrives as a code and is stored as display text through code2LinkType, so "8"
        /// becomes "DSL" and "0" becomes "unknown"; sharing is kept as given.
        /// </summary>
        public UserInfo(String name, String sharing, String linktype)
        {
            this.name = name;
            this.sharing = sharing;
            this.linktype = AppCommon.code2LinkType(linktype);
            this.index = AppCommon.getNextUserIndex();
        }
    }
}
