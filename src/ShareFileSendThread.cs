/*
 * Sends this client's shared file list to one server on a background task. With no previous map it
 * sends the full list grouped by folder; otherwise it sends only files added and removed since
 * that map. kill() clears the alive flag, which stops the sends, and the final UI update and log
 * line are reached only if every send finished.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

	namespace MineLia{

		/// <summary>
		/// サーバから新規接続したとき、共有ファイル情報を送信するスレッド
		/// </summary>
		public class ShareFileSendThread{

			public bool alive = false;

			private ServerInfo serverInfo = null;
			/// <summary>
			/// sendSwitch removes every still-present path from this dictionary itself, so
			/// afterwards it holds only the paths that were removed.
			/// </summary>
			private Dictionary<string, SharedFileInfo> oldMap = null;

			public ShareFileSendThread(ServerInfo serverInfo, Dictionary<string, SharedFileInfo> oldMap) {
				this.serverInfo = serverInfo;
				this.oldMap = oldMap;
			}

			public void kill(){
				if (alive) {
					FormTransfer.addConsoleMessage("共有ファイル情報送信を中断["+serverInfo.name+"]");
				}
				alive = false;
			}

			public void start(){
				alive = true;
				Task.Factory.StartNew(() => {
					try {
						// A null or empty previous map means there is nothing to diff against, so
						// the whole list is sent.
						if(oldMap == null || oldMap.Count == 0){
							sendNew();
						}
						else{
							sendSwitch();
						}
					}
					catch(Exception e){
						FormTransfer.addConsoleMessage("エラー：共有ファイル送信に失敗:"+e.Message+"\n"+e.StackTrace);
					}
					finally {
						alive = false;
					}
				});
			}

			private void sendNew(){
				FormTransfer.addConsoleMessage("共有ファイル情報を送信します["+serverInfo.name+"]");
				List<SharedFileInfo> fileList = UploadManager.getSharedFileList();
				
				// Files are grouped by folder because each command begins with one quoted folder
				// path followed by that folder's entries.
				Dictionary<string,List<SharedFileInfo>> dirMap = new Dictionary<string,List<SharedFileInfo>>();
				foreach(SharedFileInfo info in fileList){
					if(! dirMap.ContainsKey(info.dirPath)){
						dirMap.Add(info.dirPath,new List<SharedFileInfo>());
					}
					dirMap[info.dirPath].Add(info);
				}

				List<string> commandList = new List<string>();
				foreach(string dirPath in dirMap.Keys){
					List<SharedFileInfo> subFileList = dirMap[dirPath];
					string command = "\""+dirPath+"\"";
					foreach(SharedFileInfo info in subFileList){
						// Each entry holds the quoted file name, DUMMY_MD5 and the size joined by
						// a hyphen, the size again, then the fixed values 24, 16000 and 600.
						string entry = " \""+info.fileName+"\" "+AppCommon.DUMMY_MD5+"-"+info.fileSize+" "+info.fileSize+" "+"24" +" "+"16000"+" "+"600";
						// For example, if the command is 1000 characters long and the entry is 40,
						// the total of 1040 is over 1024, so the command is stored and a new one
						// starts with the folder header.
						if(command.Length+entry.Length>1024){
							commandList.Add(command);
							command = "\""+dirPath+"\"";
						}
						command += entry;
					}
					commandList.Add(command);
				}
				// Every command is built before any is sent, so a kill() during building sends
				// nothing.
				if(! alive)return;
				foreach(string command in commandList){
					if(! alive)return;
					ServerManager.sendShareFileList(serverInfo, command);
				}
				ServerManager.mainForm.updateSharedFileListInvoke(serverInfo.user, ""+fileList.Count);
				FormTransfer.addConsoleMessage("共有ファイル情報を送信しました["+serverInfo.name+"] "+fileList.Count+"files");
			}

			private void sendSwitch(){
				FormTransfer.addConsoleMessage("共有ファイル差し替え情報を送信します["+serverInfo.name+"]");
				int add = 0;
				int remove = 0;
				List<SharedFileInfo> fileList = UploadManager.getSharedFileList();
				List<string> curKey = new List<string>();
				foreach(SharedFileInfo info in fileList){
					if(! oldMap.ContainsKey(info.filePath)){
						if(! alive)return;
						// Each new path is announced to the server with its own call, not in a
						// batch.
						ServerManager.notifyShareFile(serverInfo, info.filePath, info.fileSize);
						add++;
					}
					else{
						oldMap.Remove(info.filePath);
					}
					curKey.Add(info.filePath);
				}

				// The keys left here are files that were in the old map but not in the current
				// list, so each one is reported as removed.
				foreach(string path in oldMap.Keys){
					if(! alive)return;
					ServerManager.removeFile(serverInfo, path);
					remove++;
				}

				ServerManager.mainForm.updateSharedFileListInvoke(serverInfo.user, ""+fileList.Count);
				FormTransfer.addConsoleMessage("共有ファイル差し替え情報を送信しました["+serverInfo.name+"] 追加："+add+" 削除："+remove);
			}

		}
	}
