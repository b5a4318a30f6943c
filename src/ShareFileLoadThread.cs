/*
 * Scans the configured share folders and then the download folder on a background task, building a
 * map of shared file info. It hands the finished map to UploadManager under
 * UploadManager.sharedLock. The public alive flag is shared between the task and kill(): every
 * loop checks it, so kill() stops the scan and keeps a partial map from being handed off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MineLia{
	/// <summary>
	/// 共有ファイル情報読み込み
	/// </summary>
	public class ShareFileLoadThread{
		
		/// <summary>
		/// Keyed by full file path, and the first entry for a path wins, so a file reached through
		/// two configured folders is stored once.
		/// </summary>
		private Dictionary<string,SharedFileInfo> sharedInfoMap = new Dictionary<string, SharedFileInfo>();

		public bool alive = false;

		public void kill(){
			if(alive){
				FormTransfer.addConsoleMessage("共有ファイル情報初期化を中断");
			}
			alive = false;
		}

		public void start(){
			// Set before the task runs, so a kill() right after start() is not undone.
			alive = true;
			Task.Factory.StartNew (() => {
				try {
					FormTransfer.addConsoleMessage ("共有ファイル情報を初期化します");
					loadDirInfo (AppCommon.setting.shareFolderList);
					loadDirInfo (new string[]{ AppCommon.setting.downloadFolder});
					if (alive) {
						lock (UploadManager.sharedLock){
							// Checked again inside the lock, because kill() may run while this
							// task waits for the lock.
							if(alive){
								UploadManager.switchSharedInfoMap (sharedInfoMap);
							}
						}
					}
				} catch (Exception e) {
					FormTransfer.addConsoleMessage ("エラー：共有ファイル初期化に失敗:" + e.Message + "\n" + e.StackTrace);
				} finally {
					if(alive){
						FormTransfer.addConsoleMessage ("共有ファイル情報を初期化しました " + sharedInfoMap.Count + "files");
					}
					alive = false;
				}
			});
		}

		private void loadDirInfo(string[] dirPathList){
			if(dirPathList == null)return;
			foreach (string dirPath in dirPathList) {
				// A break here only ends this level; a nested call that stops returns to its
				// caller's loop, which then sees alive is false too.
				if(!alive)break;
				try {
					if(! Directory.Exists(dirPath))continue;
					string[] filePathList = Directory.GetFiles(dirPath);
					foreach(string filePath in filePathList){
						if(! alive)return;
						// Download work files, identified by their extension, are left out of the
						// shared list.
						if(filePath.EndsWith(AppCommon.DL_WORK_FILE_EXP))continue;
						SharedFileInfo info = new SharedFileInfo(new FileInfo(filePath));
						if(!sharedInfoMap.ContainsKey(info.filePath)){
							sharedInfoMap.Add(info.filePath,info);
						}
					}
					if(AppCommon.setting.enableSubFolder){
						// Subfolders are walked depth-first through recursion, and each level has
						// its own try, so an unreadable folder is logged and its siblings are
						// still scanned.
						string[] subDirList = Directory.GetDirectories(dirPath);
						loadDirInfo(subDirList);
					}
				}
				catch (Exception e) {
					FormTransfer.addConsoleMessage ("フォルダ情報の取得に失敗 Path:" + dirPath + " Message:" + e.Message);
				}
			}
		}

	}
}
