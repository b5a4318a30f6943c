namespace MineLia
{
    /// <summary>
    /// Values are implicit, from DEAD = 0 up to COMPLETE = 5. DEAD is therefore the value of an
    /// unset field, and inserting a member renumbers every member after it.
    /// </summary>
    public enum DownloadTaskState {
        DEAD, CANCELED, WAIT, REQUESTING, DOWNLOADING, COMPLETE
    }

    /// <summary>
    /// Sys is 0 and therefore the default. getChatPage also renders any value it does not list the
    /// same way as Sys.
    /// </summary>
    public enum HttpdAddMsgType {
        Sys, Join, Part, Pub
    }
    //定数値
    //パケット種別Const、種類の多さにちょっとめまい
    public enum MsgType
    {
        /// <summary>
        /// Each member has an explicit number, so the order here does not matter but the numbers
        /// do. UNKNOWN is -1, so default(MsgType) is ERROR (0), not UNKNOWN. Casting an unlisted
        /// int such as 1 still gives a MsgType value with no name; Enum.IsDefined tells such values
        /// apart from named ones.
        /// </summary>
        UNKNOWN = -1,
        /// <summary>
        /// エラー
        /// </summary>
        ERROR = 0,

        /* =================================================================================== */
        /*                             ログイン系msg                                           */
        /* =================================================================================== */

        /// <summary>
        /// ログイン要求
        /// </summary>
        LOGIN_REQ = 2,

        /// <summary>
        /// OK
        /// </summary>
        LOGIN_ACK = 3,

        /* =================================================================================== */
        /*                               ファイル系msg                                         */
        /* =================================================================================== */
        /// <summary>
        /// 共有ファイルを通知
        /// ※ファイルでも、ディレクトリでも使用する
        /// </summary>
        NOTIFY_SHARED_FILE = 100,

        /// <summary>
        /// 共有ファイルを削除
        /// ※ファイルでも、ディレクトリでも使用する
        /// </summary>
        REMOVE_SHARED_FILE = 102,

        /// <summary>
        /// 全ての共有ファイルを削除
        /// </summary>
        UNSHARE_ALL_FILES = 110,

        /* =================================================================================== */
        /*                           検索系、ダウンロード系msg                                  */
        /* =================================================================================== */

        /// <summary>
        /// 検索要求
        /// </summary>
        SEARCH_REQUEST = 200,

        /// <summary>
        /// 検索結果
        /// </summary>
        SEARCH_RESPONSE = 201,

        /// <summary>
        /// 検索完了
        /// </summary>
        SEARCH_COMPLETE = 202,

        /// <summary>
        /// ダウンロード要求
        /// </summary>
        DOWNLOAD_REQUEST = 203,

        /// <summary>
        /// ダウンロード要求OK
        /// </summary>
        DOWNLOAD_ACK = 204,

        /// <summary>
        /// 個人的な通知
        /// </summary>
        PRIVATE_MESSAGE = 205,

        /* =================================================================================== */
        /*                             ユーザ情報参照系msg                                      */
        /* =================================================================================== */

        /// <summary>
        /// ファイル一覧要求
        /// </summary>
        BROWSE_USER_REQ = 211,

        /// <summary>
        /// ファイル一覧
        /// </summary>
        BROWSE_USER_RESPONSE = 212,

        /// <summary>
        /// ファイル一覧完了
        /// </summary>
        BROWSE_USER_COMPLETE = 213,

        /// <summary>
        /// サーバの状態
        /// </summary>
        SERVER_STATUS = 214,

        /* =================================================================================== */
        /*                               統計系等、不明なmsg                                   */
        /* =================================================================================== */

        /// <summary>
        /// ダウンロード開始通知 NOTIFY_DL_ACCEPTED
        /// </summary>
        DOWNLOAD_START = 218,

        /// <summary>
        /// ダウンロード完了
        /// </summary>
        DOWNLOAD_COMPLETE = 219,

        /// <summary>
        /// アップロード開始通知
        /// </summary>
        UPLOAD_START = 220,

        /// <summary>
        /// アップロード完了通知
        /// </summary>
        UPLOAD_COMPLETE = 221,

        /// <summary>
        /// クライアントから切断
        /// </summary>
        CLIENT_DISCONNECT = 316,

        /// <summary>
        /// 無視リストを削除
        /// </summary>
        CLEAR_IGNORE_LIST = 326,

        /* =================================================================================== */
        /*                           チャットチャンネル係                                       */
        /* =================================================================================== */

        /// <summary>
        /// join
        /// </summary>
        JOIN_CHANNEL = 400,

        /// <summary>
        /// part
        /// </summary>
        PART_CHANNEL = 401,

        /// <summary>
        /// 書き込み
        /// </summary>
        SEND_PUBLIC_MESSAGE = 402,

        /// <summary>
        /// みんなに発言
        /// </summary>
        PUBLIC_MESSAGE = 403,

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        ERROR_MESSAGE = 404,

        /// <summary>
        /// join成功
        /// </summary>
        JOIN_ACK = 405,

        /// <summary>
        /// 入室通知
        /// </summary>
        USER_JOINED_CH = 406,

        /// <summary>
        /// 退室通知
        /// </summary>
        USER_PARTED_CH = 407,

        /// <summary>
        /// チャンネルのユーザユ覧
        /// </summary>
        CHANNEL_USER_LIST = 408,

        /// <summary>
        /// チャンネルのユーザユ覧送信完了
        /// </summary>
        END_CH_USER_LIST = 409,

        /// <summary>
        /// チャンネルのトピック
        /// </summary>
        CHANNEL_TOPIC = 410,

        /* =================================================================================== */
        /*                           選択ダウンロード係                                       */
        /* =================================================================================== */

        /// <summary>
        /// 選択ダウンロード要求
        /// </summary>
        ALTERNATE_DL_REQ = 500,

        /// <summary>
        /// 選択ダウンロード応答
        /// </summary>
        ALTERNATE_DL_ACK = 501,

        /* =================================================================================== */
        /*                           ユーザ情報参照系                                          */
        /* =================================================================================== */

        /// <summary>
        /// ユーザ取得：要求
        /// </summary>
        WHOIS_REQUEST = 603,

        /// <summary>
        /// ユーザ取得：応答
        /// </summary>
        WHOIS_RESPONSE = 604,

        /* =================================================================================== */
        /*                            ファイルマネージャ系                                       */
        /* =================================================================================== */

        /// <summary>
        /// ファイルマネージャ アップロード要求
        /// </summary>
        UPLOAD_REQUEST = 607,

        /// <summary>
        /// ファイルマネージャ アップロード要求OK
        /// </summary>
        UPLOAD_REQUEST_ACK = 608,

        /* =================================================================================== */
        /*                            チャンネル一覧 系                                        */
        /* =================================================================================== */

        /// <summary>
        /// チャンネル一覧の要求
        /// </summary>
        LIST_CHANNEL = 617,

        /// <summary>
        /// チャンネル一覧の受取
        /// </summary>
        CHANNEL_ENTRY = 618,

        /// <summary>
        /// 制限値取得要求
        /// </summary>
        QUEUE_LIMIT_C2S = 619,

        /// <summary>
        /// 制限値取得受取
        /// </summary>
        QUEUE_LIMIT_S2C = 620,

        /// <summary>
        /// MOTD
        /// </summary>
        MESSAGE_OF_DAY = 621,

        /* =================================================================================== */
        /*                             速度変更 系                                              */
        /* =================================================================================== */

        /// <summary>
        /// 速度変更リクエスト
        /// </summary>
        CHANGE_LINK_SPEED = 700,

        /// <summary>
        /// データポート変更リクエスト
        /// </summary>
        CHANGE_DATA_PORT = 703,

        /* =================================================================================== */
        /*                               不明（解析中も含む）                                   */
        /* =================================================================================== */

        /// <summary>
        /// サーバにログインを要求する
        /// </summary>
        LOGIN_ATTEMPT = 748,

        /// <summary>
        /// PONG応答
        /// </summary>
        PONG_RESPONSE = 752,

        /// <summary>
        /// ファイルを絶対パスでおくる
        /// </summary>
        ADD_FILE_BY_DIR = 870,
    }

    /// <summary>
    /// These are the same names as DownloadTaskState but with different numbers. COMPLETE is 4 here
    /// and 5 there, and UPLOADING takes the position that REQUESTING has in the other enum.
    /// Converting between the two by number would therefore mismatch states; convert by name.
    /// </summary>
    public enum UploadTaskState {
        DEAD, CANCELED, WAIT, UPLOADING, COMPLETE
    }
}
