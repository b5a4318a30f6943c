/*
 * Carries one chat log entry into the web view: its server and channel, its kind, a time string,
 * and up to two text parts that getChatPage escapes and renders by kind.
 */
namespace MineLia
{
    // Httpdへ引数として渡すチャットログの情報
    public class HttpdAddMsgLog
    {
        // サーバの情報
        public ServerInfo serverInfo;
        // チャンネルの情報
        public ChannelInfo chInfo;

        /* メッセージ種類 */
        public HttpdAddMsgType type;
        /* メッセージ時刻 */
        public string time;
        /* メッセージ１ */
        public string message1;
        /* メッセージ２ */
        public string message2;

        public HttpdAddMsgLog(ServerInfo serverInfo, ChannelInfo chInfo, HttpdAddMsgType type)
        {
            this.serverInfo = serverInfo;
            this.chInfo = chInfo;
            this.type = type;
        }

    }
}
