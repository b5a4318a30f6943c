	/*
	 * Holds the state of one upload to a server user: the file, the bytes sent, the display text
	 * for speed and percent, the state, and whether it is queued. Each instance gets an index from
	 * a static counter.
	 */
	namespace MineLia {

		public class UploadTaskInfo{
			
			public int index;

			// UploadSocketで送信中か
			public bool uploading;

			// 送信サイズ
			public long completeSize;

			// ファイルサイズ
			public long fileSize;

			// ファイル名
			public string fileName;

			// ファイルパス
			public string filePath;

			// アップロードユーザーニックネーム
			public string user;

			// 回線種別
			public string linktype;

			// サーバ情報
			public ServerInfo serverInfo;

			// 通信状態
			public UploadTaskState state;

			// エラーメッセージ
			public string errorString;

			// グラフィック向けデータ
			public float compPct;
			public string ulSpeed;
			public string compPctString;

			// キューイング中か
			public bool queueing;

			/// <summary>
			/// The counter is increased before it is read, so the first task gets index 41.
			/// </summary>
			private static int indexCounter = 40;

			public UploadTaskInfo (ServerInfo serverInfo, string nick, string filePath, string speed){
				this.filePath = filePath;
				this.fileName = AppCommon.filePath2FileName (this.filePath);
				this.serverInfo = serverInfo;
				this.user = nick;
				this.linktype = AppCommon.code2LinkType (speed);
				// A new task starts in the DEAD state.
				this.state = UploadTaskState.DEAD;
				UploadTaskInfo.indexCounter++;
				this.index = UploadTaskInfo.indexCounter;
			}

			/// <summary>
			/// Only uploading and state change here; queueing and the progress fields keep their
			/// values.
			/// </summary>
			public void cancel(){
				uploading = false;
				state = UploadTaskState.CANCELED;
			}

		}

	}
