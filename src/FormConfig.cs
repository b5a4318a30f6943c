/*
 * Settings dialog that copies the shared AppCommon.setting object into its controls when it is
 * constructed and lets the user edit them. On save it writes every control back, persists through
 * AppCommon.save and applies the result to the owning MainForm. The constructor also records the
 * sharing settings in the old* fields, and buttonOK_Click compares them with the new values to
 * decide whether to start, stop or refresh the upload server and which logged-in servers to
 * notify. Colour and font buttons hold pending choices in their own ForeColor, BackColor and Font
 * and only set colorChanged, so nothing reaches the settings until save. Small handlers keep
 * dependent controls enabled or disabled to match their checkboxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MineLia {
	/// <summary>
	/// 設定画面
	/// </summary>
	public class FormConfig : Form {

		/// <summary>
		/// One dialog instance is reused by every colour handler, and each handler seeds its Color
		/// from the button being edited before showing it.
		/// </summary>
		private ColorDialog cdBox = new ColorDialog();
		/// <summary>
		/// Main window that receives the applied settings on save; its current location and size
		/// are read when window position saving is on.
		/// </summary>
		private MainForm parent;

		/// <summary>
		/// 色・フォント情報の変更を記憶しておく
		/// </summary>
		private bool colorChanged = false;

		// フォーム表示時の情報を記憶しておく。
		private bool oldShareFlg;
		/// <summary>
		/// These snapshots are compared in buttonOK_Click with the values just written back, so
		/// only sharing changes made in this dialog trigger server actions.
		/// </summary>
		private int oldSharePort;
		private String oldLinkType;
		private bool oldShareSubDirFlg;
		private String oldDownloadFolder;
		/// <summary>
		/// Holds the same array object as setting.shareFolderList at open time. buttonOK_Click
		/// assigns a new array to the setting, so this reference still shows the old folder list
		/// during the comparison.
		/// </summary>
		private String[] oldShareDirs;
		
		#region コンストラクタ
		public FormConfig(MainForm parent) {
			InitializeComponent();
			AutoScaleMode = AutoScaleMode.None;
			this.parent = parent;

			// cdBoxのプロパティ設定
			cdBox.AllowFullOpen = true;
			cdBox.SolidColorOnly = false;

			// Local alias for the same object as AppCommon.setting; the code below uses both names
			// for it.
			SettingInfo setting = AppCommon.setting;

			// チェックボックス、テキストボックスへ反映
			this.checkBoxTopMost.Checked = setting.topMost;
			this.checkBoxTaskTray.Checked = setting.taskTray;
			this.checkBoxLogEnable.Checked = setting.enableLog;
			this.textBoxLogDir.Text = setting.logDir;
			this.checkBoxAutoRetry.Checked = setting.autoRetry;
			this.checkBoxSaveWindow.Checked = setting.saveWindowPos;
			this.checkBoxTrans.Checked = setting.enableTrans;
			// Values from the designer's Minimum of 10 to its default Maximum of 100 are loaded.
			// Anything outside that range leaves the control at its designer value of 100.
			if (this.transVolume.Minimum <= setting.transVolume && setting.transVolume <= this.transVolume.Maximum) {
                this.transVolume.Value = setting.transVolume;
            }
			// CheckedChanged only fires when the value actually changes, so the enabled state is
			// set explicitly here for the case where the checkbox stays unchecked.
			this.checkBoxTransChange();

			//NGリストへ反映
			this.listBoxIgnore.Items.Clear();
			// The list box is refilled from ignoreList, and buttonOK_Click rebuilds ignoreList
			// from the list box, so the two stay in the same order.
			this.listBoxIgnore.Items.AddRange(setting.ignoreList.ToArray());

			//フォント情報へ反映
			buttonFont.Text = setting.txtFont.Name;
			// The button shows the font name drawn in that font as a preview; buttonOK_Click reads
			// the font back from this button.
			buttonFont.Font = setting.txtFont;

			// 色情報へ反映
			buttonColor1.BackColor = AppCommon.setting.colorInfo.colorBackground;
			buttonColor1.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;
			buttonColor2.BackColor = AppCommon.setting.colorInfo.colorBackground;
			buttonColor2.ForeColor = AppCommon.setting.colorInfo.colorNormalMsg;
			buttonColor3.BackColor = AppCommon.setting.colorInfo.colorBackground;
			buttonColor3.ForeColor = AppCommon.setting.colorInfo.colorTime;
			buttonColor4.BackColor = AppCommon.setting.colorInfo.colorBackground;
			buttonColor4.ForeColor = AppCommon.setting.colorInfo.colorNick;
			buttonColor5.BackColor = AppCommon.setting.colorInfo.colorBackground;
			buttonColor5.ForeColor = AppCommon.setting.colorInfo.colorSysMsg;
			buttonColor6.BackColor = AppCommon.setting.colorInfo.colorBackground;
			buttonColor6.ForeColor = AppCommon.setting.colorInfo.colorJoinMsg;
			buttonColor7.BackColor = AppCommon.setting.colorInfo.colorBackground;
			buttonColor7.ForeColor = AppCommon.setting.colorInfo.colorPartMsg;
			buttonColor8.BackColor = AppCommon.setting.colorInfo.colorFocusChBack;
			buttonColor8.ForeColor = AppCommon.setting.colorInfo.colorFocusChFore;
			buttonColor9.BackColor = AppCommon.setting.colorInfo.colorFocusChBack;
			buttonColor9.ForeColor = AppCommon.setting.colorInfo.colorFocusChFore;

			#region httpd設定
			this.checkBoxHttpdEnabled.Checked        = AppCommon.setting.httpdEnabled;
			this.textBoxHttpdPort.Text               = AppCommon.setting.httpdPort.ToString();
			this.textBoxHttpdUserName.Text           = AppCommon.setting.httpdUserName;
			this.textBoxHttpdPassword.Text           = AppCommon.setting.httpdPassword;
			this.checkBoxHttpdViewport.Checked       = AppCommon.setting.httpdViewPort;
			this.textBoxHttpdUpperFrame.Text         = AppCommon.setting.httpdUpperFrameSize;
			this.textBoxHttpdViewport.Text           = AppCommon.setting.httpdViewPortValue;
			// Called with null arguments to set the initial enabled state of the httpd controls;
			// this also updates the viewport text box through the chained handler.
			this.checkBoxHttpdEnabled_CheckedChanged(null, null);
			#endregion 

			#region 呼出小窓設定
			this.checkBoxCalling.Checked             = AppCommon.setting.enableCalling;
			this.checkBoxCallByNick.Checked          = AppCommon.setting.callByNick;
			this.textBoxCallingSoundFile.Text       = AppCommon.setting.callingSoundFilePath;
			this.listBoxAddKeyword.Items.Clear();
			if (AppCommon.setting.appendKeywords != null) {
				foreach(String keyword in AppCommon.setting.appendKeywords){
					this.listBoxAddKeyword.Items.Add(keyword);				
				}
			}
			// Sets the initial enabled state of the calling controls to match the loaded checkbox.
			this.callingSetEnableChange();
			#endregion

			#region 共有設定
			this.oldShareFlg = AppCommon.setting.enableShare;
			this.checkBoxEnableShare.Checked         = this.oldShareFlg;
			try {
				// linktype is stored as the combo index in string form. For example, "3" selects
				// "33.6k". A non-numeric value makes Parse throw, and an index outside 0 to 10
				// makes the SelectedIndex setter throw; either way the catch falls back to index
				// 0, "unknown".
				this.comboBoxLinkType.SelectedIndex  = int.Parse( AppCommon.setting.linktype );
			} catch( Exception ) {
				this.comboBoxLinkType.SelectedIndex  = 0;
			}
			this.textBoxSharedPort.Text              = AppCommon.setting.shareWaitPort.ToString();
			this.textBoxDownloadFolder.Text          = AppCommon.setting.downloadFolder;
			this.checkBoxShareSubfolder.Checked      = AppCommon.setting.enableSubFolder;
			// The subfolder flag, folder list and download folder are captured here for the change
			// check in buttonOK_Click.
			this.oldShareSubDirFlg					 = AppCommon.setting.enableSubFolder;
			this.oldShareDirs						 = AppCommon.setting.shareFolderList;
			this.oldDownloadFolder					 = AppCommon.setting.downloadFolder;
			// 共有フォルダ設定
			this.listBoxShareDirList.Items.Clear();
			if (AppCommon.setting.shareFolderList != null) {
				foreach (String shareDir in AppCommon.setting.shareFolderList) {
					this.listBoxShareDirList.Items.Add(shareDir);
				}
			}
			// Port and link type snapshots decide whether logged-in servers are told about a new
			// data port or link speed after saving.
			this.oldSharePort = AppCommon.setting.shareWaitPort;
			this.oldLinkType = AppCommon.setting.linktype;
			#endregion
			// Applies the enabled state for the sharing controls once all of them are filled.
			this.shareCheckChange();
		}
		#endregion 

		#region ボタンクリック

		/// <summary>
		/// 保存ボタン押下処理
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e) {
			SettingInfo setting = AppCommon.setting;
			int httpPort;
			// Credentials and port are only required while the httpd checkbox is on. Each failed
			// check shows an error and returns before anything is written, leaving the dialog
			// open.
			if (checkBoxHttpdEnabled.Checked) { // 簡易Httpd有効時のチェック
				if (textBoxHttpdUserName.Text.Length == 0 || textBoxHttpdPassword.Text.Length == 0) {
					MessageBox.Show("簡易HTTP機能を使用する際は認証情報が必須です",
						"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (textBoxHttpdPort.Text.Length == 0) {
					MessageBox.Show("簡易HTTP機能を使用する際はポート番号が必須です",
						"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			// Both ports are parsed before any setting is changed, so a bad value aborts the whole
			// save with nothing applied. Only format and overflow errors are caught here. For
			// example, "99999999999" overflows int and shows the error.
			try {
				httpPort = int.Parse(textBoxHttpdPort.Text);
			} catch (Exception ex) when (ex is FormatException || ex is OverflowException) {
				MessageBox.Show("httpdポートの設定値が不正です。",
					"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			int shareport;
			try {
				shareport = int.Parse(textBoxSharedPort.Text);
			} catch (Exception ex) when (ex is FormatException || ex is OverflowException) {
				MessageBox.Show("共有ポートの設定値が不正です。",
					"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// チェックボックス、テキストボックスの値を反映
			setting.topMost = this.checkBoxTopMost.Checked;
			setting.taskTray = this.checkBoxTaskTray.Checked;
			setting.enableLog = this.checkBoxLogEnable.Checked;
			setting.logDir = this.textBoxLogDir.Text;
			setting.autoRetry = this.checkBoxAutoRetry.Checked;
			setting.saveWindowPos = this.checkBoxSaveWindow.Checked;
			// The main window's current bounds are stored only when position saving is enabled;
			// otherwise the earlier saved values are left as they are.
			if(setting.saveWindowPos){
				setting.windowPosX = this.parent.Location.X;
				setting.windowPosY = this.parent.Location.Y;
				setting.windowWidth = this.parent.Width;
				setting.windowHeight = this.parent.Height;
			}
			setting.enableTrans = this.checkBoxTrans.Checked;
			// The decimal Value is truncated to int; the control allows no decimal places by
			// default, so nothing is lost.
			setting.transVolume = (int)this.transVolume.Value;

			// NGリストへ反映
			setting.ignoreList.Clear();
			foreach (String word in this.listBoxIgnore.Items) {
				setting.ignoreList.Add(word);	
			}

			// フォント設定へ反映
			setting.fontName = buttonFont.Font.Name;
			// The cast truncates the point size, so a 10.5 pt font is stored as 10 in fontSize
			// while txtFont keeps the full Font object.
			setting.fontSize = (int)buttonFont.Font.Size;
			setting.txtFont = buttonFont.Font;
			// 色設定
			AppCommon.setting.colorInfo.colorNormalMsg = buttonColor1.ForeColor;
			AppCommon.setting.colorInfo.colorBackground = buttonColor2.BackColor;
			AppCommon.setting.colorInfo.colorTime = buttonColor3.ForeColor;
			AppCommon.setting.colorInfo.colorNick = buttonColor4.ForeColor;
			AppCommon.setting.colorInfo.colorSysMsg = buttonColor5.ForeColor;
			AppCommon.setting.colorInfo.colorJoinMsg = buttonColor6.ForeColor;
			AppCommon.setting.colorInfo.colorPartMsg = buttonColor7.ForeColor;
			AppCommon.setting.colorInfo.colorFocusChBack = buttonColor8.BackColor;
			AppCommon.setting.colorInfo.colorFocusChFore = buttonColor9.ForeColor;
			// 色設定 Html
			AppCommon.setting.colorNormalMsgHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorNormalMsg );
			AppCommon.setting.colorBackgroundHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorBackground );
			AppCommon.setting.colorTimeHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorTime );
			AppCommon.setting.colorNickHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorNick );
			AppCommon.setting.colorSysMsgHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorSysMsg );
			AppCommon.setting.colorJoinMsgHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorJoinMsg );
			AppCommon.setting.colorPartMsgHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorPartMsg );
			AppCommon.setting.colorFocusChBackHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorFocusChBack );
			AppCommon.setting.colorFocusChForeHtml = ColorTranslator.ToHtml( AppCommon.setting.colorInfo.colorFocusChFore );

			// 簡易HTTPD設定
			AppCommon.setting.httpdEnabled                = this.checkBoxHttpdEnabled.Checked;
			AppCommon.setting.httpdPort                   = httpPort;
			AppCommon.setting.httpdUserName               = this.textBoxHttpdUserName.Text;
			AppCommon.setting.httpdPassword               = this.textBoxHttpdPassword.Text;
			AppCommon.setting.httpdViewPort               = this.checkBoxHttpdViewport.Checked;
			AppCommon.setting.httpdUpperFrameSize         = this.textBoxHttpdUpperFrame.Text;
			AppCommon.setting.httpdViewPortValue          = this.textBoxHttpdViewport.Text;

			// 呼出小窓設定
			AppCommon.setting.enableCalling               = this.checkBoxCalling.Checked;
			AppCommon.setting.callByNick                  = this.checkBoxCallByNick.Checked;
			AppCommon.setting.callingSoundFilePath     = this.textBoxCallingSoundFile.Text;
			// A new array sized to the list box count replaces the old one, so an empty list is
			// stored as a zero-length array rather than null.
			AppCommon.setting.appendKeywords              = new String[this.listBoxAddKeyword.Items.Count];
			for(int i=0; i<=this.listBoxAddKeyword.Items.Count-1;i++){
				AppCommon.setting.appendKeywords[i]       = this.listBoxAddKeyword.Items[i].ToString();								
			}

			// 共有設定
			AppCommon.setting.enableShare               = this.checkBoxEnableShare.Checked;
			AppCommon.setting.linktype                  = this.comboBoxLinkType.SelectedIndex.ToString();
			AppCommon.setting.enableSubFolder           = this.checkBoxShareSubfolder.Checked;
			AppCommon.setting.shareWaitPort             = shareport;
			AppCommon.setting.downloadFolder            = this.textBoxDownloadFolder.Text;
			AppCommon.setting.shareFolderList           = new String[this.listBoxShareDirList.Items.Count];
			for (int i = 0; i < this.listBoxShareDirList.Items.Count; i++) {
				AppCommon.setting.shareFolderList[i] = this.listBoxShareDirList.Items[i].ToString();
			}

			// Every setting has already been written in memory before this point. If saving or
			// applying throws, the error and its stack trace are shown, the remaining steps in the
			// block are skipped, and the form still closes below.
			try {
				AppCommon.save();
				// 色・フォントの再設定
				if (this.colorChanged) {
					this.parent.reflectColorEdit();
					MessageBox.Show("色・フォント設定変更を反映させる為には、ウィンドウを開き直す必要があります。");
				}
				// 黒板メインウィンドウのTopMost設定
				this.parent.TopMost = setting.topMost;
				// 黒板メインウィンドウの透明度設定
				this.parent.setTransparent();
				// タスクトレイアイコンの表示設定
				this.parent.setTrayIconVisible();
				// httpd有効ならHttpサーバ起動、無効なら終了
				if (AppCommon.setting.httpdEnabled) {
					Httpd.getInstance(this.parent.httpdLogStore).start();
				} else {
					Httpd.getInstance(this.parent.httpdLogStore).stop();
				}
				// 共有設定が変更された場合はアップロードサーバ
				ServerInfo[] loginedServerInfoList = ServerManager.getLoginedServerInfoList();

				// Sharing that was off and is now on rebuilds the shared file information before
				// starting the upload server. Sharing that stays off takes no branch.
				if (!this.oldShareFlg) {
					if (AppCommon.setting.enableShare) {
						UploadManager.initSharedFileInfo();
						UploadManager.startUploadServer();
					}
				} else if (this.oldShareFlg && !AppCommon.setting.enableShare) {
					foreach (ServerInfo serverInfo in loginedServerInfoList) {
						ServerManager.unShareAllFiles(serverInfo);
					}
					FormTransfer.stopALL();
					UploadManager.stopUploadServer();
					UploadManager.unshareALL();
				} else if (this.oldShareFlg && AppCommon.setting.enableShare) {
					bool isShareFileListUpdate = false;
					if (this.oldDownloadFolder != AppCommon.setting.downloadFolder) {
						// ダウンロードフォルダが変更されていたら
						isShareFileListUpdate = true;
					}
					if (this.oldShareSubDirFlg != AppCommon.setting.enableSubFolder) {
						// サブディレクトリの扱いが変わったら
						isShareFileListUpdate = true;
					}
					// Both lists are sorted and joined so that only the contents count, not the
					// order. For example, old {"B","A"} and new {"A","B"} both give "AB", so no
					// rebuild happens.
					if (!isShareFileListUpdate) {
						// 共有フォルダ一覧が変更されていたら
						List<String> oldShareDirList = new List<String>(this.oldShareDirs);
						List<String> newShareDirList = new List<String>(AppCommon.setting.shareFolderList);
						oldShareDirList.Sort();
						newShareDirList.Sort();
						String oldShareDirsConcat = "";
						String newShareDirsConcat = "";
						foreach (String oldShareDir in oldShareDirList) {
							oldShareDirsConcat += oldShareDir;
						}
						foreach (String newShareDir in newShareDirList) {
							newShareDirsConcat += newShareDir;
						}
						if (oldShareDirsConcat != newShareDirsConcat) {
							isShareFileListUpdate = true;
						}
					}
					if (isShareFileListUpdate) {
						UploadManager.initSharedFileInfo();
					}
					// 待受ポートが変わったら、共有を止めた時と同じく古い待受とアップロードを止め、新しいポートで待ち受け直す
					if (this.oldSharePort != AppCommon.setting.shareWaitPort) {
						UploadManager.stopUploadServer();
						UploadManager.startUploadServer();
					}
					// Each logged-in server is told about a changed data port or link type; when
					// neither changed, the loop makes no calls.
					foreach (ServerInfo serverInfo in loginedServerInfoList) {
						if (this.oldSharePort != AppCommon.setting.shareWaitPort) {
							ServerManager.changeDataPort(serverInfo);
						}
						if (this.oldLinkType != AppCommon.setting.linktype) {
							ServerManager.changeLinkSpeed(serverInfo);
						}
					}

				}
				// Runs after every sharing branch, including when sharing was and stays off.
				this.parent.reflectSharedMode();

			} catch (Exception ecp) {
				MessageBox.Show("設定保存に失敗しました：" + ecp.Message + "\n" + ecp.StackTrace,
					"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Reached after a successful save or after the save error message; only the validation
			// failures above keep the dialog open.
			this.Close();
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e) {
			// Nothing has been copied into AppCommon.setting by the dialog's controls, so closing
			// here discards every edit, including picked colours and fonts.
			this.Close();
		}
		#endregion

		#region 基本設定
		// 項目なし
		#endregion

		#region 色設定

		/// <summary>
		/// フォント設定ボタン押下
		/// </summary>
		private void buttonFont_Click(object sender, EventArgs e) {
			// Writes the saved font name to the console before the dialog opens.
			Console.Write("Font:" + AppCommon.setting.txtFont.Name);
			FontDialog fontDialog = new FontDialog();
			// The dialog starts from the saved font, not from the pending one on buttonFont, so
			// reopening it before saving shows the stored choice.
			fontDialog.Font = AppCommon.setting.txtFont;
			fontDialog.FontMustExist = true;
			fontDialog.AllowVerticalFonts = false;
			fontDialog.ShowColor = false;
			fontDialog.ShowEffects = false;
			fontDialog.FixedPitchOnly = false;
			fontDialog.AllowVectorFonts = true;
			// Any result other than Cancel is taken as acceptance; the chosen font is kept only on
			// buttonFont until save.
			if (fontDialog.ShowDialog() != DialogResult.Cancel) {
				buttonFont.Text = fontDialog.Font.Name;
				buttonFont.Font = fontDialog.Font;
				this.colorChanged = true;
			}
			// The dialog is created per click and disposed after use; its Font was already copied
			// to the button.
			fontDialog.Dispose();
		}

		/// <summary>
		/// 共通部のボタンイベント
		/// </summary>
		private void buttonColorCmn_Click(object sender, EventArgs e) {
			// Shared by buttons 3 to 7 and called from the handlers for buttons 1 and 9; the
			// sender must be a Button. It edits only ForeColor and leaves the background alone.
			Button b = (Button)sender;
			this.cdBox.Color = b.ForeColor;
			if (this.cdBox.ShowDialog() == DialogResult.OK) {
				b.ForeColor = this.cdBox.Color;
				this.colorChanged = true;
			}
		}
		/// <summary>
		/// メッセージ色設定
		/// </summary>
		private void buttonColor1_Click(object sender, EventArgs e) {
			this.buttonColorCmn_Click(sender, e);
			// Keeps button 2's text in step with the message colour so the background button keeps
			// previewing message text.
			this.buttonColor2.ForeColor = this.buttonColor1.ForeColor;
		}
		/// <summary>
		/// 背景設定
		/// </summary>
		private void buttonColor2_Click(object sender, EventArgs e) {
			// The background pick is copied to buttons 1 to 7, all of which preview text on the
			// chat background; buttons 8 and 9 keep their separate focus background.
			cdBox.Color = buttonColor2.BackColor;
			if (this.cdBox.ShowDialog() == DialogResult.OK) {
				buttonColor1.BackColor = cdBox.Color;
				buttonColor2.BackColor = cdBox.Color;
				buttonColor3.BackColor = cdBox.Color;
				buttonColor4.BackColor = cdBox.Color;
				buttonColor5.BackColor = cdBox.Color;
				buttonColor6.BackColor = cdBox.Color;
				buttonColor7.BackColor = cdBox.Color;
				this.colorChanged = true;
			}
		}
		/// <summary>
		/// フォーカス背景設定
		/// </summary>
		private void buttonColor8_Click(object sender, EventArgs e) {
			// Buttons 8 and 9 share one focus background, so both are updated from one pick.
			cdBox.Color = buttonColor8.BackColor;
			if (cdBox.ShowDialog() == DialogResult.OK) {
				buttonColor8.BackColor = cdBox.Color;
				buttonColor9.BackColor = cdBox.Color;
				this.colorChanged = true;
			}
		}
		/// <summary>
		/// フォーカス文字設定
		/// </summary>
		private void buttonColor9_Click(object sender, EventArgs e) {
			this.buttonColorCmn_Click(sender, e);
			// Mirrors the new focus text colour onto button 8 so both focus buttons preview the
			// same pair.
			this.buttonColor8.ForeColor = this.buttonColor9.ForeColor;
		}

		/// <summary>
		/// 白背景セット クリックイベント
		/// </summary>
		private void buttonColorSet2_Click(object sender, EventArgs e) {
			// The white-background button applies the SET1 palette and the blackboard button
			// applies SET2. Each preset writes all nine buttons and sets colorChanged.
			buttonColor1.ForeColor = ColorSetting.SET1colorNormalMsg;
			buttonColor2.ForeColor = ColorSetting.SET1colorNormalMsg;
			buttonColor3.ForeColor = ColorSetting.SET1colorTime;
			buttonColor4.ForeColor = ColorSetting.SET1colorNick;
			buttonColor5.ForeColor = ColorSetting.SET1colorSysMsg;
			buttonColor6.ForeColor = ColorSetting.SET1colorJoinMsg;
			buttonColor7.ForeColor = ColorSetting.SET1colorPartMsg;
			buttonColor8.ForeColor = ColorSetting.SET1colorFocusChFore;
			buttonColor9.ForeColor = ColorSetting.SET1colorFocusChFore;
			buttonColor1.BackColor = ColorSetting.SET1colorBackground;
			buttonColor2.BackColor = ColorSetting.SET1colorBackground;
			buttonColor3.BackColor = ColorSetting.SET1colorBackground;
			buttonColor4.BackColor = ColorSetting.SET1colorBackground;
			buttonColor5.BackColor = ColorSetting.SET1colorBackground;
			buttonColor6.BackColor = ColorSetting.SET1colorBackground;
			buttonColor7.BackColor = ColorSetting.SET1colorBackground;
			buttonColor8.BackColor = ColorSetting.SET1colorFocusChBack;
			buttonColor9.BackColor = ColorSetting.SET1colorFocusChBack;
			this.colorChanged = true;
		}
		/// <summary>
		/// 黒板色セット クリックイベント
		/// </summary>
		private void buttonColorSet1_Click(object sender, EventArgs e) {
			buttonColor1.ForeColor = ColorSetting.SET2colorNormalMsg;
			buttonColor2.ForeColor = ColorSetting.SET2colorNormalMsg;
			buttonColor3.ForeColor = ColorSetting.SET2colorTime;
			buttonColor4.ForeColor = ColorSetting.SET2colorNick;
			buttonColor5.ForeColor = ColorSetting.SET2colorSysMsg;
			buttonColor6.ForeColor = ColorSetting.SET2colorJoinMsg;
			buttonColor7.ForeColor = ColorSetting.SET2colorPartMsg;
			buttonColor8.ForeColor = ColorSetting.SET2colorFocusChFore;
			buttonColor9.ForeColor = ColorSetting.SET2colorFocusChFore;
			buttonColor1.BackColor = ColorSetting.SET2colorBackground;
			buttonColor2.BackColor = ColorSetting.SET2colorBackground;
			buttonColor3.BackColor = ColorSetting.SET2colorBackground;
			buttonColor4.BackColor = ColorSetting.SET2colorBackground;
			buttonColor5.BackColor = ColorSetting.SET2colorBackground;
			buttonColor6.BackColor = ColorSetting.SET2colorBackground;
			buttonColor7.BackColor = ColorSetting.SET2colorBackground;
			buttonColor8.BackColor = ColorSetting.SET2colorFocusChBack;
			buttonColor9.BackColor = ColorSetting.SET2colorFocusChBack;
			this.colorChanged = true;
		}
		#endregion 

		#region httpd設定


		/// <summary>
		/// 簡易HTTPD 利用有効チェック状態変更
		/// </summary>
		private void checkBoxHttpdEnabled_CheckedChanged(object sender, EventArgs e) {
			this.textBoxHttpdPort.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.textBoxHttpdUserName.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.textBoxHttpdPassword.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.checkBoxHttpdViewport.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.textBoxHttpdUpperFrame.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.labelhttpd1.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.labelhttpd2.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.labelhttpd3.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.labelhttpd4.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.labelhttpd5.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.labelhttpd6.Enabled = this.checkBoxHttpdEnabled.Checked;
			this.checkBoxHttpdViewport_CheckedChanged(null, null);
		}

		/// <summary>
		/// 簡易HTTPD viewport指定チェック状態変更
		/// </summary>
		private void checkBoxHttpdViewport_CheckedChanged(object sender, EventArgs e) {
			// The viewport text box needs both checkboxes on; turning httpd off disables it even
			// if viewport stays checked.
			this.textBoxHttpdViewport.Enabled = this.checkBoxHttpdEnabled.Checked && this.checkBoxHttpdViewport.Checked;
		}

		/// <summary>
		/// 簡易HTTPDポート キー押下
		/// </summary>
		private void textBoxHttpdPort_KeyPress(object sender, KeyPressEventArgs e) {
			if (Char.IsDigit(e.KeyChar) || e.KeyChar == '\b') {
				e.Handled = false;
			} else {
				e.Handled = true;
			}
		}
		#endregion 

		#region 呼出小窓設定

		/// <summary>
		/// 呼出ウィンドウ使用変更イベント
		/// </summary>
		private void callingSetEnableChange() {
			bool callingSetEnableFlg = this.checkBoxCalling.Checked;
			this.checkBoxCallByNick.Enabled = callingSetEnableFlg;
			this.labelCallByNick.Enabled = callingSetEnableFlg;
			this.labelAddKeywords.Enabled = callingSetEnableFlg;
			this.listBoxAddKeyword.Enabled = callingSetEnableFlg;
			this.textBoxAddKeyword.Enabled = callingSetEnableFlg;
			this.buttonKWAdd.Enabled = callingSetEnableFlg;
			this.buttonKWDel.Enabled = callingSetEnableFlg;

		}

		/// <summary>
		/// 呼出ウィンドウチェック状態変更イベント
		/// </summary>
		private void checkBoxCalling_CheckedChanged(object sender, EventArgs e) {
			this.callingSetEnableChange();
		}

		#endregion 

		#region キーワードボタンイベント

		/// <summary>
		/// 呼出文字列追加ボタン
		/// </summary>
		private void buttonKWAdd_Click(object sender, EventArgs e) {
			// Empty input is ignored and the typed text is kept; duplicates are not checked and
			// are added again.
			if (this.textBoxAddKeyword.Text != null && this.textBoxAddKeyword.Text.Length > 0) {
				this.listBoxAddKeyword.Items.Add(this.textBoxAddKeyword.Text);
				this.textBoxAddKeyword.Text = "";
			}
		}

		/// <summary>
		/// 呼出文字列削除ボタン
		/// </summary>
		private void buttonKWDel_Click(object sender, EventArgs e) {
			int idx;
			idx = this.listBoxAddKeyword.SelectedIndex;
			// SelectedIndex is -1 when nothing is selected, so the range check makes the button do
			// nothing in that case.
			if ((idx >= 0) && (idx < this.listBoxAddKeyword.Items.Count)) {
				this.listBoxAddKeyword.Items.RemoveAt(idx);
			}
		}
		#endregion 

		#region 呼出音ボタンイベント

		/// <summary>
		/// 呼出音ファイル設定ボタン
		/// </summary>
		private void buttonCallingSoundFile_Click(object sender, EventArgs e) {
			// A new dialog is used per click and limited to existing .wav files; the chosen path
			// goes into the text box and is stored only on save.
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = "ダイアログのタイトルをココに書く";
			openFileDialog.InitialDirectory = ".";
			openFileDialog.FileName = "";
			openFileDialog.Filter = "wav ファイル|*.wav";
			openFileDialog.FilterIndex = 1;
			// RestoreDirectory puts the process's current directory back after the dialog closes,
			// which keeps relative paths used elsewhere stable.
			openFileDialog.RestoreDirectory = true;
			openFileDialog.Multiselect = false;
			openFileDialog.ShowHelp = false;
			openFileDialog.ShowReadOnly = false;
			openFileDialog.ReadOnlyChecked = false;
			openFileDialog.CheckFileExists = true;
			openFileDialog.CheckPathExists = true;
			openFileDialog.AddExtension = true;
			openFileDialog.ValidateNames = true;
			if (openFileDialog.ShowDialog() == DialogResult.OK) {
				this.textBoxCallingSoundFile.Text = openFileDialog.FileName;
			}
			openFileDialog.Dispose();
		}
		#endregion 

		#region チェックボックス設定

		/// <summary>
		/// チェックボックスの状態変更イベント
		/// </summary>
		private void checkBoxTransChange() {
			// The percentage box and its labels follow the transparency checkbox; the stored value
			// is still saved when the box is disabled.
			bool enabled = this.checkBoxTrans.Checked;
			this.transVolume.Enabled = enabled;
			this.labelTrans1.Enabled = enabled;
			this.labelTrans2.Enabled = enabled;
		}

		/// <summary>
		/// チェックボックスの状態変更イベント
		/// </summary>
		private void checkBoxTrans_CheckedChanged(object sender, EventArgs e) {
			this.checkBoxTransChange();
		}
		#endregion

		#region 共有フォルダダイアログボタンイベント

		/// <summary>
		/// ダウンロードフォルダ設定ボタン
		/// </summary>
		private void buttonDownloadFolder_Click(object sender, EventArgs e) {
			// 「フォルダ参照」ダイアログの設定。
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
			// ダイアログの説明文を指定する。
			folderBrowserDialog.Description = "ダウンロードフォルダ選択";
			// RootFolderの初期値はDesktop
			folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;
			// 新規作成が可能か否かを指定する。
			folderBrowserDialog.ShowNewFolderButton = true;
			// ダイアログを表示する。
			// 「OK」ボタンが選択されたら、選択したフォルダ・パスを表示する。
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK) {
				// Only an OK result replaces the text, so cancelling keeps the previous download
				// folder.
				this.textBoxDownloadFolder.Text = folderBrowserDialog.SelectedPath;
			}
			folderBrowserDialog.Dispose();
		}

		/// <summary>
		/// 共有ディレクトリ追加ボタン押下イベント
		/// </summary>
		private void buttonAddShareDir_Click(object sender, EventArgs e) {
			// 「フォルダ参照」ダイアログの設定。
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
			// ダイアログの説明文を指定する。
			folderBrowserDialog.Description = "共有フォルダ選択";
			// RootFolderの初期値はDesktop
			folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;
			// 新規作成が可能か否かを指定する。
			folderBrowserDialog.ShowNewFolderButton = true;
			// ダイアログを表示する。
			// 「OK」ボタンが選択されたら、選択したフォルダ・パスを一覧に追加する。
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK) {
				// The selected path is appended without checking whether it is already listed, so
				// the same folder can appear twice.
				this.listBoxShareDirList.Items.Add(folderBrowserDialog.SelectedPath);
			}
			folderBrowserDialog.Dispose();
		}

		/// <summary>
		/// 共有ディレクトリ削除ボタン押下イベント
		/// </summary>
		private void buttonDelShareDir_Click(object sender, EventArgs e) {
			// Removes only the selected entry; with no selection the index is -1 and nothing
			// happens.
			int idx = this.listBoxShareDirList.SelectedIndex;
			if (idx >= 0 && idx < this.listBoxShareDirList.Items.Count) {
				this.listBoxShareDirList.Items.RemoveAt(idx);
			}
		}
		#endregion

		#region 共有チェックボックス設定

		/// <summary>
		/// 共有フォルダ使用チェックボックスの状態変更イベント
		/// </summary>
		private void checkBoxEnableShare_CheckedChanged(object sender, EventArgs e) {
			this.shareCheckChange();
		}

		/// <summary>
		/// 共有フォルダ使用チェックボックスの状態変更イベント
		/// </summary>
		private void shareCheckChange() {
			// All sharing inputs follow the checkbox. Their values are still written on save while
			// disabled, so a disabled port field must still hold a valid number.
			bool enabled = this.checkBoxEnableShare.Checked;
			this.labelShare1.Enabled = enabled;
			this.labelShare4.Enabled = enabled;
			this.labelShare5.Enabled = enabled;
			this.labelShare6.Enabled = enabled;
			this.textBoxSharedPort.Enabled = enabled;
			this.textBoxDownloadFolder.Enabled = enabled;
			this.buttonDownloadFolder.Enabled = enabled;
			this.checkBoxShareSubfolder.Enabled = enabled;
			this.listBoxShareDirList.Enabled = enabled;
			this.buttonAddShareDir.Enabled = enabled;
			this.buttonDelShareDir.Enabled = enabled;
			this.comboBoxLinkType.Enabled = enabled;
		}
		#endregion

		#region 無視NGワードイベント
		private void buttonIgnoreAdd_Click(object sender, EventArgs e) {
			// Only non-empty text is added, and no duplicate check is made.
			if (this.textBoxIgnore.Text != null && this.textBoxIgnore.Text.Length > 0) {
				this.listBoxIgnore.Items.Add(this.textBoxIgnore.Text);
			}
			// The input is cleared whether or not anything was added, unlike the keyword add
			// button.
			this.textBoxIgnore.Text = "";
		}

		private void buttonIgnoreDel_Click(object sender, EventArgs e) {

			int idx;

			idx = this.listBoxIgnore.SelectedIndex;
			// Removes the selected word when there is one; -1 means no selection.
			if (idx >= 0) {
				this.listBoxIgnore.Items.RemoveAt(idx);
			}
			// Clears the selection so a second click does not remove a neighbouring entry that
			// shifted into the same index.
			this.listBoxIgnore.SelectedIndex = -1;
		}
		#endregion

		#region デザイナ無視部分
		#pragma warning disable 1591

		/// <summary>
		/// Disposes the components container when present, then lets Form dispose its child
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the five tabs (basic, colour, calling, httpd, sharing) and the OK and Cancel
		/// buttons, and wires the click and CheckedChanged handlers. The constructor runs it before
		/// loading the settings, so setting Checked values there can already fire these handlers.
		/// </summary>
		private void InitializeComponent() {
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.label1 = new Label();
			this.label3 = new Label();
			this.checkBoxLogEnable = new CheckBox();
			this.checkBoxAutoRetry = new CheckBox();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.label4 = new Label();
			this.textBoxLogDir = new TextBox();
			this.tableLayoutPanel3 = new TableLayoutPanel();
			this.label2 = new Label();
			this.label5 = new Label();
			this.checkBoxSaveWindow = new CheckBox();
			this.label12 = new Label();
			this.checkBoxTopMost = new CheckBox();
			this.tableLayoutPanel13 = new TableLayoutPanel();
			this.label16 = new Label();
			this.tableLayoutPanel12 = new TableLayoutPanel();
			this.checkBoxTrans = new CheckBox();
			this.transVolume = new NumericUpDown();
			this.labelTrans1 = new Label();
			this.labelTrans2 = new Label();
			this.label7 = new Label();
			this.checkBoxTaskTray = new CheckBox();
			this.tableLayoutPanel17 = new TableLayoutPanel();
			this.label11 = new Label();
			this.listBoxIgnore = new ListBox();
			this.flowLayoutPanel5 = new FlowLayoutPanel();
			this.textBoxIgnore = new TextBox();
			this.buttonIgnoreAdd = new Button();
			this.buttonIgnoreDel = new Button();
			this.tableLayoutPanel4 = new TableLayoutPanel();
			this.tableLayoutPanel9 = new TableLayoutPanel();
			this.label10 = new Label();
			this.buttonColorSet2 = new Button();
			this.buttonColorSet1 = new Button();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this.buttonColor1 = new Button();
			this.buttonColor2 = new Button();
			this.buttonColor3 = new Button();
			this.buttonColor4 = new Button();
			this.buttonColor5 = new Button();
			this.buttonColor6 = new Button();
			this.buttonColor7 = new Button();
			this.buttonColor8 = new Button();
			this.buttonColor9 = new Button();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.tabControl1 = new TabControl();
			this.tabPage1 = new TabPage();
			this.tabPage2 = new TabPage();
			this.textBox3 = new TextBox();
			this.textBox1 = new TextBox();
			this.tableLayoutPanel5 = new TableLayoutPanel();
			this.tableLayoutPanel8 = new TableLayoutPanel();
			this.label9 = new Label();
			this.buttonFont = new Button();
			this.tabPage3 = new TabPage();
			this.tableLayoutPanel7 = new TableLayoutPanel();
			this.label14 = new Label();
			this.tableLayoutPanel10 = new TableLayoutPanel();
			this.labelAddKeywords = new Label();
			this.label13 = new Label();
			this.checkBoxCalling = new CheckBox();
			this.tableLayoutPanel11 = new TableLayoutPanel();
			this.listBoxAddKeyword = new ListBox();
			this.flowLayoutPanel2 = new FlowLayoutPanel();
			this.textBoxAddKeyword = new TextBox();
			this.buttonKWAdd = new Button();
			this.buttonKWDel = new Button();
			this.labelCallByNick = new Label();
			this.checkBoxCallByNick = new CheckBox();
			this.flowLayoutPanel6 = new FlowLayoutPanel();
			this.textBoxCallingSoundFile = new TextBox();
			this.buttonCallingSoundFile = new Button();
			this.tabPage4 = new TabPage();
			this.tableLayoutPanel14 = new TableLayoutPanel();
			this.labelhttpd4 = new Label();
			this.labelhttpd6 = new TextBox();
			this.label6 = new Label();
			this.checkBoxHttpdEnabled = new CheckBox();
			this.labelhttpd1 = new Label();
			this.textBoxHttpdPort = new TextBox();
			this.labelhttpd2 = new Label();
			this.textBoxHttpdUserName = new TextBox();
			this.labelhttpd3 = new Label();
			this.textBoxHttpdPassword = new TextBox();
			this.tableLayoutPanel16 = new TableLayoutPanel();
			this.checkBoxHttpdViewport = new CheckBox();
			this.textBoxHttpdViewport = new TextBox();
			this.labelhttpd5 = new Label();
			this.textBoxHttpdUpperFrame = new TextBox();
			this.tabPage5 = new TabPage();
			this.tableLayoutPanel15 = new TableLayoutPanel();
			this.label17 = new Label();
			this.labelShare4 = new Label();
			this.checkBoxShareSubfolder = new CheckBox();
			this.labelShare5 = new Label();
			this.flowLayoutPanel3 = new FlowLayoutPanel();
			this.textBoxDownloadFolder = new TextBox();
			this.buttonDownloadFolder = new Button();
			this.flowLayoutPanel4 = new FlowLayoutPanel();
			this.buttonAddShareDir = new Button();
			this.buttonDelShareDir = new Button();
			this.listBoxShareDirList = new ListBox();
			this.labelShare1 = new Label();
			this.textBoxSharedPort = new TextBox();
			this.checkBoxEnableShare = new CheckBox();
			this.labelShare6 = new Label();
			this.comboBoxLinkType = new ComboBox();
			this.label8 = new Label();
			this.tableLayoutPanel6 = new TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.tableLayoutPanel13.SuspendLayout();
			this.tableLayoutPanel12.SuspendLayout();
			((ISupportInitialize)(this.transVolume)).BeginInit();
			this.tableLayoutPanel17.SuspendLayout();
			this.flowLayoutPanel5.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.tableLayoutPanel9.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tableLayoutPanel5.SuspendLayout();
			this.tableLayoutPanel8.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tableLayoutPanel7.SuspendLayout();
			this.tableLayoutPanel10.SuspendLayout();
			this.tableLayoutPanel11.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.flowLayoutPanel6.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tableLayoutPanel14.SuspendLayout();
			this.tableLayoutPanel16.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.tableLayoutPanel15.SuspendLayout();
			this.flowLayoutPanel3.SuspendLayout();
			this.flowLayoutPanel4.SuspendLayout();
			this.tableLayoutPanel6.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.label3, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxLogEnable, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxAutoRetry, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.label5, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxSaveWindow, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this.label12, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxTopMost, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel13, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel12, 1, 6);
			this.tableLayoutPanel1.Controls.Add(this.label7, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxTaskTray, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel17, 0, 7);
			this.tableLayoutPanel1.Controls.Add(this.listBoxIgnore, 1, 7);
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel5, 1, 8);
			this.tableLayoutPanel1.Location = new Point(5, 3);
			this.tableLayoutPanel1.Margin = new Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 10;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 38F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 58F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new Size(268, 320);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Left;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(3, 54);
			this.label1.Name = "label1";
			this.label1.Size = new Size(72, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "ログ保存する：";
			// 
			// label3
			// 
			this.label3.Anchor = AnchorStyles.Left;
			this.label3.AutoSize = true;
			this.label3.Location = new Point(3, 122);
			this.label3.Name = "label3";
			this.label3.Size = new Size(71, 12);
			this.label3.TabIndex = 2;
			this.label3.Text = "自動再接続：";
			// 
			// checkBoxLogEnable
			// 
			this.checkBoxLogEnable.Anchor = AnchorStyles.Left;
			this.checkBoxLogEnable.AutoSize = true;
			this.checkBoxLogEnable.Location = new Point(105, 53);
			this.checkBoxLogEnable.Name = "checkBoxLogEnable";
			this.checkBoxLogEnable.Size = new Size(15, 14);
			this.checkBoxLogEnable.TabIndex = 4;
			this.checkBoxLogEnable.UseVisualStyleBackColor = true;
			// 
			// checkBoxAutoRetry
			// 
			this.checkBoxAutoRetry.Anchor = AnchorStyles.Left;
			this.checkBoxAutoRetry.AutoSize = true;
			this.checkBoxAutoRetry.Location = new Point(105, 121);
			this.checkBoxAutoRetry.Name = "checkBoxAutoRetry";
			this.checkBoxAutoRetry.Size = new Size(15, 14);
			this.checkBoxAutoRetry.TabIndex = 6;
			this.checkBoxAutoRetry.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.label4, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.textBoxLogDir, 0, 0);
			this.tableLayoutPanel2.Location = new Point(102, 72);
			this.tableLayoutPanel2.Margin = new Padding(0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel2.Size = new Size(134, 44);
			this.tableLayoutPanel2.TabIndex = 6;
			// 
			// label4
			// 
			this.label4.Anchor = AnchorStyles.Left;
			this.label4.AutoSize = true;
			this.label4.Location = new Point(3, 28);
			this.label4.Name = "label4";
			this.label4.Size = new Size(111, 12);
			this.label4.TabIndex = 1;
			this.label4.Text = "(無い場合作成します)";
			// 
			// textBoxLogDir
			// 
			this.textBoxLogDir.Location = new Point(3, 3);
			this.textBoxLogDir.Name = "textBoxLogDir";
			this.textBoxLogDir.Size = new Size(128, 19);
			this.textBoxLogDir.TabIndex = 5;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.ColumnCount = 1;
			this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel3.Controls.Add(this.label2, 0, 0);
			this.tableLayoutPanel3.Location = new Point(0, 75);
			this.tableLayoutPanel3.Margin = new Padding(0, 3, 0, 0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 2;
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel3.Size = new Size(94, 41);
			this.tableLayoutPanel3.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.Anchor = AnchorStyles.Left;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 4);
			this.label2.Name = "label2";
			this.label2.Size = new Size(88, 12);
			this.label2.TabIndex = 1;
			this.label2.Text = "ログ保存フォルダ：";
			// 
			// label5
			// 
			this.label5.Anchor = AnchorStyles.Left;
			this.label5.AutoSize = true;
			this.label5.Location = new Point(3, 146);
			this.label5.Name = "label5";
			this.label5.Size = new Size(96, 12);
			this.label5.TabIndex = 8;
			this.label5.Text = "ｳｨﾝﾄﾞｳ位置保存：";
			// 
			// checkBoxSaveWindow
			// 
			this.checkBoxSaveWindow.Anchor = AnchorStyles.Left;
			this.checkBoxSaveWindow.AutoSize = true;
			this.checkBoxSaveWindow.Location = new Point(105, 145);
			this.checkBoxSaveWindow.Name = "checkBoxSaveWindow";
			this.checkBoxSaveWindow.Size = new Size(15, 14);
			this.checkBoxSaveWindow.TabIndex = 7;
			this.checkBoxSaveWindow.UseVisualStyleBackColor = true;
			// 
			// label12
			// 
			this.label12.Anchor = AnchorStyles.Left;
			this.label12.AutoSize = true;
			this.label12.Location = new Point(3, 6);
			this.label12.Name = "label12";
			this.label12.Size = new Size(80, 12);
			this.label12.TabIndex = 17;
			this.label12.Text = "常に前面表示：";
			// 
			// checkBoxTopMost
			// 
			this.checkBoxTopMost.Anchor = AnchorStyles.Left;
			this.checkBoxTopMost.AutoSize = true;
			this.checkBoxTopMost.Location = new Point(105, 5);
			this.checkBoxTopMost.Name = "checkBoxTopMost";
			this.checkBoxTopMost.Size = new Size(15, 14);
			this.checkBoxTopMost.TabIndex = 2;
			this.checkBoxTopMost.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel13
			// 
			this.tableLayoutPanel13.ColumnCount = 1;
			this.tableLayoutPanel13.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel13.Controls.Add(this.label16, 0, 0);
			this.tableLayoutPanel13.Location = new Point(0, 167);
			this.tableLayoutPanel13.Margin = new Padding(0, 3, 0, 0);
			this.tableLayoutPanel13.Name = "tableLayoutPanel13";
			this.tableLayoutPanel13.RowCount = 2;
			this.tableLayoutPanel13.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel13.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel13.Size = new Size(94, 29);
			this.tableLayoutPanel13.TabIndex = 8;
			// 
			// label16
			// 
			this.label16.Anchor = AnchorStyles.Left;
			this.label16.AutoSize = true;
			this.label16.Location = new Point(3, 1);
			this.label16.Name = "label16";
			this.label16.Size = new Size(71, 12);
			this.label16.TabIndex = 1;
			this.label16.Text = "窓半透明化：";
			// 
			// tableLayoutPanel12
			// 
			this.tableLayoutPanel12.ColumnCount = 3;
			this.tableLayoutPanel12.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel12.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel12.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel12.Controls.Add(this.checkBoxTrans, 0, 0);
			this.tableLayoutPanel12.Controls.Add(this.transVolume, 1, 0);
			this.tableLayoutPanel12.Controls.Add(this.labelTrans1, 2, 0);
			this.tableLayoutPanel12.Controls.Add(this.labelTrans2, 0, 1);
			this.tableLayoutPanel12.Location = new Point(105, 167);
			this.tableLayoutPanel12.Name = "tableLayoutPanel12";
			this.tableLayoutPanel12.RowCount = 2;
			this.tableLayoutPanel12.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel12.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel12.Size = new Size(127, 32);
			this.tableLayoutPanel12.TabIndex = 5;
			// 
			// checkBoxTrans
			// 
			this.checkBoxTrans.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.checkBoxTrans.AutoSize = true;
			this.checkBoxTrans.Location = new Point(0, 0);
			this.checkBoxTrans.Margin = new Padding(0);
			this.checkBoxTrans.Name = "checkBoxTrans";
			this.checkBoxTrans.Size = new Size(20, 19);
			this.checkBoxTrans.TabIndex = 8;
			this.checkBoxTrans.UseVisualStyleBackColor = true;
			this.checkBoxTrans.CheckedChanged += new EventHandler(this.checkBoxTrans_CheckedChanged);
			// 
			// transVolume
			// 
			this.transVolume.Anchor = AnchorStyles.Left;
			this.transVolume.Location = new Point(20, 0);
			this.transVolume.Margin = new Padding(0);
			this.transVolume.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
			this.transVolume.Name = "transVolume";
			this.transVolume.Size = new Size(59, 19);
			this.transVolume.TabIndex = 9;
			this.transVolume.Value = new decimal(new int[] { 100, 0, 0, 0 });
			// 
			// labelTrans1
			// 
			this.labelTrans1.Anchor = AnchorStyles.Left;
			this.labelTrans1.AutoSize = true;
			this.labelTrans1.Location = new Point(82, 3);
			this.labelTrans1.Name = "labelTrans1";
			this.labelTrans1.Size = new Size(17, 12);
			this.labelTrans1.TabIndex = 2;
			this.labelTrans1.Text = "％";
			// 
			// labelTrans2
			// 
			this.labelTrans2.AutoSize = true;
			this.tableLayoutPanel12.SetColumnSpan(this.labelTrans2, 3);
			this.labelTrans2.Location = new Point(3, 19);
			this.labelTrans2.Name = "labelTrans2";
			this.labelTrans2.Size = new Size(73, 12);
			this.labelTrans2.TabIndex = 3;
			this.labelTrans2.Text = "(対応OSのみ)";
			// 
			// label7
			// 
			this.label7.Anchor = AnchorStyles.Left;
			this.label7.AutoSize = true;
			this.label7.Location = new Point(3, 30);
			this.label7.Name = "label7";
			this.label7.Size = new Size(86, 12);
			this.label7.TabIndex = 18;
			this.label7.Text = "タスクトレイ格納：";
			// 
			// checkBoxTaskTray
			// 
			this.checkBoxTaskTray.Anchor = AnchorStyles.Left;
			this.checkBoxTaskTray.AutoSize = true;
			this.checkBoxTaskTray.Location = new Point(105, 29);
			this.checkBoxTaskTray.Name = "checkBoxTaskTray";
			this.checkBoxTaskTray.Size = new Size(15, 14);
			this.checkBoxTaskTray.TabIndex = 3;
			this.checkBoxTaskTray.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel17
			// 
			this.tableLayoutPanel17.ColumnCount = 1;
			this.tableLayoutPanel17.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel17.Controls.Add(this.label11, 0, 0);
			this.tableLayoutPanel17.Location = new Point(0, 205);
			this.tableLayoutPanel17.Margin = new Padding(0, 3, 0, 0);
			this.tableLayoutPanel17.Name = "tableLayoutPanel17";
			this.tableLayoutPanel17.RowCount = 2;
			this.tableLayoutPanel17.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel17.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel17.Size = new Size(94, 29);
			this.tableLayoutPanel17.TabIndex = 19;
			// 
			// label11
			// 
			this.label11.Anchor = AnchorStyles.Left;
			this.label11.AutoSize = true;
			this.label11.Location = new Point(3, 1);
			this.label11.Name = "label11";
			this.label11.Size = new Size(59, 12);
			this.label11.TabIndex = 1;
			this.label11.Text = "無視リスト：";
			// 
			// listBoxIgnore
			// 
			this.listBoxIgnore.FormattingEnabled = true;
			this.listBoxIgnore.ItemHeight = 12;
			this.listBoxIgnore.Location = new Point(105, 205);
			this.listBoxIgnore.Name = "listBoxIgnore";
			this.listBoxIgnore.Size = new Size(131, 52);
			this.listBoxIgnore.TabIndex = 20;
			// 
			// flowLayoutPanel5
			// 
			this.flowLayoutPanel5.Controls.Add(this.textBoxIgnore);
			this.flowLayoutPanel5.Controls.Add(this.buttonIgnoreAdd);
			this.flowLayoutPanel5.Controls.Add(this.buttonIgnoreDel);
			this.flowLayoutPanel5.Location = new Point(102, 260);
			this.flowLayoutPanel5.Margin = new Padding(0);
			this.flowLayoutPanel5.Name = "flowLayoutPanel5";
			this.flowLayoutPanel5.Size = new Size(166, 26);
			this.flowLayoutPanel5.TabIndex = 21;
			// 
			// textBoxIgnore
			// 
			this.textBoxIgnore.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxIgnore.Location = new Point(3, 3);
			this.textBoxIgnore.Margin = new Padding(3, 0, 0, 0);
			this.textBoxIgnore.Name = "textBoxIgnore";
			this.textBoxIgnore.Size = new Size(75, 19);
			this.textBoxIgnore.TabIndex = 34;
			// 
			// buttonIgnoreAdd
			// 
			this.buttonIgnoreAdd.Anchor = AnchorStyles.Left;
			this.buttonIgnoreAdd.Location = new Point(83, 1);
			this.buttonIgnoreAdd.Margin = new Padding(1);
			this.buttonIgnoreAdd.Name = "buttonIgnoreAdd";
			this.buttonIgnoreAdd.Size = new Size(38, 23);
			this.buttonIgnoreAdd.TabIndex = 0;
			this.buttonIgnoreAdd.TabStop = false;
			this.buttonIgnoreAdd.Text = "追加";
			this.buttonIgnoreAdd.UseVisualStyleBackColor = true;
			this.buttonIgnoreAdd.Click += new EventHandler(this.buttonIgnoreAdd_Click);
			// 
			// buttonIgnoreDel
			// 
			this.buttonIgnoreDel.Anchor = AnchorStyles.Left;
			this.buttonIgnoreDel.Location = new Point(123, 1);
			this.buttonIgnoreDel.Margin = new Padding(1);
			this.buttonIgnoreDel.Name = "buttonIgnoreDel";
			this.buttonIgnoreDel.Size = new Size(38, 23);
			this.buttonIgnoreDel.TabIndex = 2;
			this.buttonIgnoreDel.TabStop = false;
			this.buttonIgnoreDel.Text = "削除";
			this.buttonIgnoreDel.UseVisualStyleBackColor = true;
			this.buttonIgnoreDel.Click += new EventHandler(this.buttonIgnoreDel_Click);
			// 
			// tableLayoutPanel4
			// 
			this.tableLayoutPanel4.ColumnCount = 1;
			this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel9, 0, 1);
			this.tableLayoutPanel4.Controls.Add(this.buttonColorSet2, 0, 3);
			this.tableLayoutPanel4.Controls.Add(this.buttonColorSet1, 0, 2);
			this.tableLayoutPanel4.Location = new Point(0, 39);
			this.tableLayoutPanel4.Margin = new Padding(0);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			this.tableLayoutPanel4.RowCount = 4;
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel4.Size = new Size(97, 147);
			this.tableLayoutPanel4.TabIndex = 10;
			// 
			// tableLayoutPanel9
			// 
			this.tableLayoutPanel9.ColumnCount = 1;
			this.tableLayoutPanel9.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel9.Controls.Add(this.label10, 0, 0);
			this.tableLayoutPanel9.Location = new Point(0, 3);
			this.tableLayoutPanel9.Margin = new Padding(0, 3, 0, 0);
			this.tableLayoutPanel9.Name = "tableLayoutPanel9";
			this.tableLayoutPanel9.RowCount = 1;
			this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel9.Size = new Size(94, 26);
			this.tableLayoutPanel9.TabIndex = 9;
			// 
			// label10
			// 
			this.label10.Anchor = AnchorStyles.Left;
			this.label10.AutoSize = true;
			this.label10.Location = new Point(3, 7);
			this.label10.Name = "label10";
			this.label10.Size = new Size(47, 12);
			this.label10.TabIndex = 1;
			this.label10.Text = "色設定：";
			// 
			// buttonColorSet2
			// 
			this.buttonColorSet2.Location = new Point(3, 121);
			this.buttonColorSet2.Name = "buttonColorSet2";
			this.buttonColorSet2.Size = new Size(88, 23);
			this.buttonColorSet2.TabIndex = 6;
			this.buttonColorSet2.TabStop = false;
			this.buttonColorSet2.Text = "白背景セット";
			this.buttonColorSet2.UseVisualStyleBackColor = true;
			this.buttonColorSet2.Click += new EventHandler(this.buttonColorSet2_Click);
			// 
			// buttonColorSet1
			// 
			this.buttonColorSet1.Location = new Point(3, 92);
			this.buttonColorSet1.Name = "buttonColorSet1";
			this.buttonColorSet1.Size = new Size(88, 23);
			this.buttonColorSet1.TabIndex = 3;
			this.buttonColorSet1.TabStop = false;
			this.buttonColorSet1.Text = "黒板色セット";
			this.buttonColorSet1.UseVisualStyleBackColor = true;
			this.buttonColorSet1.Click += new EventHandler(this.buttonColorSet1_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.buttonColor1);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor2);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor3);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor4);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor5);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor6);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor7);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor8);
			this.flowLayoutPanel1.Controls.Add(this.buttonColor9);
			this.flowLayoutPanel1.Location = new Point(97, 39);
			this.flowLayoutPanel1.Margin = new Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new Size(170, 147);
			this.flowLayoutPanel1.TabIndex = 11;
			// 
			// buttonColor1
			// 
			this.buttonColor1.Location = new Point(3, 3);
			this.buttonColor1.Name = "buttonColor1";
			this.buttonColor1.Size = new Size(78, 23);
			this.buttonColor1.TabIndex = 22;
			this.buttonColor1.TabStop = false;
			this.buttonColor1.Text = "メッセージ";
			this.buttonColor1.UseVisualStyleBackColor = true;
			this.buttonColor1.Click += new EventHandler(this.buttonColor1_Click);
			// 
			// buttonColor2
			// 
			this.buttonColor2.Location = new Point(87, 3);
			this.buttonColor2.Name = "buttonColor2";
			this.buttonColor2.Size = new Size(78, 23);
			this.buttonColor2.TabIndex = 23;
			this.buttonColor2.TabStop = false;
			this.buttonColor2.Text = "背景";
			this.buttonColor2.UseVisualStyleBackColor = true;
			this.buttonColor2.Click += new EventHandler(this.buttonColor2_Click);
			// 
			// buttonColor3
			// 
			this.buttonColor3.Location = new Point(3, 32);
			this.buttonColor3.Name = "buttonColor3";
			this.buttonColor3.Size = new Size(78, 23);
			this.buttonColor3.TabIndex = 24;
			this.buttonColor3.TabStop = false;
			this.buttonColor3.Text = "時刻";
			this.buttonColor3.UseVisualStyleBackColor = true;
			this.buttonColor3.Click += new EventHandler(this.buttonColorCmn_Click);
			// 
			// buttonColor4
			// 
			this.buttonColor4.Location = new Point(87, 32);
			this.buttonColor4.Name = "buttonColor4";
			this.buttonColor4.Size = new Size(78, 23);
			this.buttonColor4.TabIndex = 3;
			this.buttonColor4.TabStop = false;
			this.buttonColor4.Text = "名前";
			this.buttonColor4.UseVisualStyleBackColor = true;
			this.buttonColor4.Click += new EventHandler(this.buttonColorCmn_Click);
			// 
			// buttonColor5
			// 
			this.buttonColor5.Location = new Point(3, 61);
			this.buttonColor5.Name = "buttonColor5";
			this.buttonColor5.Size = new Size(78, 23);
			this.buttonColor5.TabIndex = 4;
			this.buttonColor5.TabStop = false;
			this.buttonColor5.Text = "システム";
			this.buttonColor5.UseVisualStyleBackColor = true;
			this.buttonColor5.Click += new EventHandler(this.buttonColorCmn_Click);
			// 
			// buttonColor6
			// 
			this.buttonColor6.Location = new Point(87, 61);
			this.buttonColor6.Name = "buttonColor6";
			this.buttonColor6.Size = new Size(78, 23);
			this.buttonColor6.TabIndex = 5;
			this.buttonColor6.TabStop = false;
			this.buttonColor6.Text = "入室";
			this.buttonColor6.UseVisualStyleBackColor = true;
			this.buttonColor6.Click += new EventHandler(this.buttonColorCmn_Click);
			// 
			// buttonColor7
			// 
			this.buttonColor7.Location = new Point(3, 90);
			this.buttonColor7.Name = "buttonColor7";
			this.buttonColor7.Size = new Size(78, 23);
			this.buttonColor7.TabIndex = 6;
			this.buttonColor7.TabStop = false;
			this.buttonColor7.Text = "退室";
			this.buttonColor7.UseVisualStyleBackColor = true;
			this.buttonColor7.Click += new EventHandler(this.buttonColorCmn_Click);
			// 
			// buttonColor8
			// 
			this.buttonColor8.Location = new Point(87, 90);
			this.buttonColor8.Name = "buttonColor8";
			this.buttonColor8.Size = new Size(78, 23);
			this.buttonColor8.TabIndex = 7;
			this.buttonColor8.TabStop = false;
			this.buttonColor8.Text = "ﾌｫｰｶｽ(背景";
			this.buttonColor8.UseVisualStyleBackColor = true;
			this.buttonColor8.Click += new EventHandler(this.buttonColor8_Click);
			// 
			// buttonColor9
			// 
			this.buttonColor9.Location = new Point(3, 119);
			this.buttonColor9.Name = "buttonColor9";
			this.buttonColor9.Size = new Size(78, 23);
			this.buttonColor9.TabIndex = 8;
			this.buttonColor9.TabStop = false;
			this.buttonColor9.Text = "ﾌｫｰｶｽ(文字";
			this.buttonColor9.UseVisualStyleBackColor = true;
			this.buttonColor9.Click += new EventHandler(this.buttonColor9_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new Point(3, 3);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(94, 23);
			this.buttonOK.TabIndex = 11;
			this.buttonOK.Text = "保存";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new Point(103, 3);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(94, 23);
			this.buttonCancel.TabIndex = 12;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Controls.Add(this.tabPage4);
			this.tabControl1.Controls.Add(this.tabPage5);
			this.tabControl1.Location = new Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(292, 352);
			this.tabControl1.TabIndex = 1;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.tableLayoutPanel1);
			this.tabPage1.Location = new Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new Padding(3);
			this.tabPage1.Size = new Size(284, 326);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "基本";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.textBox3);
			this.tabPage2.Controls.Add(this.textBox1);
			this.tabPage2.Controls.Add(this.tableLayoutPanel5);
			this.tabPage2.Location = new Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new Padding(3);
			this.tabPage2.Size = new Size(284, 326);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "色";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// textBox3
			// 
			this.textBox3.BackColor = SystemColors.InactiveBorder;
			this.textBox3.BorderStyle = BorderStyle.None;
			this.textBox3.Font = new Font("MS UI Gothic", 10F);
			this.textBox3.Location = new Point(6, 242);
			this.textBox3.Multiline = true;
			this.textBox3.Name = "textBox3";
			this.textBox3.ReadOnly = true;
			this.textBox3.Size = new Size(267, 43);
			this.textBox3.TabIndex = 6;
			this.textBox3.Text = "色分け設定は新規メッセージから反映されます。";
			// 
			// textBox1
			// 
			this.textBox1.BackColor = SystemColors.InactiveBorder;
			this.textBox1.BorderStyle = BorderStyle.None;
			this.textBox1.Font = new Font("MS UI Gothic", 10F);
			this.textBox1.Location = new Point(6, 206);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new Size(267, 43);
			this.textBox1.TabIndex = 5;
			this.textBox1.Text = "色・フォント設定を変更すると、現在画面に残っているメッセージの色分けが解除されます。";
			// 
			// tableLayoutPanel5
			// 
			this.tableLayoutPanel5.ColumnCount = 2;
			this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel4, 0, 1);
			this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel8, 0, 0);
			this.tableLayoutPanel5.Controls.Add(this.flowLayoutPanel1, 1, 1);
			this.tableLayoutPanel5.Controls.Add(this.buttonFont, 1, 0);
			this.tableLayoutPanel5.Location = new Point(6, 6);
			this.tableLayoutPanel5.Name = "tableLayoutPanel5";
			this.tableLayoutPanel5.RowCount = 2;
			this.tableLayoutPanel5.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel5.Size = new Size(267, 194);
			this.tableLayoutPanel5.TabIndex = 4;
			// 
			// tableLayoutPanel8
			// 
			this.tableLayoutPanel8.ColumnCount = 1;
			this.tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel8.Controls.Add(this.label9, 0, 0);
			this.tableLayoutPanel8.Location = new Point(0, 3);
			this.tableLayoutPanel8.Margin = new Padding(0, 3, 0, 0);
			this.tableLayoutPanel8.Name = "tableLayoutPanel8";
			this.tableLayoutPanel8.RowCount = 1;
			this.tableLayoutPanel8.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel8.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel8.Size = new Size(94, 26);
			this.tableLayoutPanel8.TabIndex = 8;
			// 
			// label9
			// 
			this.label9.Anchor = AnchorStyles.Left;
			this.label9.AutoSize = true;
			this.label9.Location = new Point(3, 7);
			this.label9.Name = "label9";
			this.label9.Size = new Size(68, 12);
			this.label9.TabIndex = 1;
			this.label9.Text = "フォント設定：";
			// 
			// buttonFont
			// 
			this.buttonFont.Location = new Point(100, 3);
			this.buttonFont.Name = "buttonFont";
			this.buttonFont.Size = new Size(162, 33);
			this.buttonFont.TabIndex = 21;
			this.buttonFont.TabStop = false;
			this.buttonFont.Text = "フォント";
			this.buttonFont.UseVisualStyleBackColor = true;
			this.buttonFont.Click += new EventHandler(this.buttonFont_Click);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.tableLayoutPanel7);
			this.tabPage3.Location = new Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new Size(284, 326);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "呼出";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel7
			// 
			this.tableLayoutPanel7.ColumnCount = 2;
			this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));
			this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 68F));
			this.tableLayoutPanel7.Controls.Add(this.label14, 0, 2);
			this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel10, 0, 3);
			this.tableLayoutPanel7.Controls.Add(this.label13, 0, 0);
			this.tableLayoutPanel7.Controls.Add(this.checkBoxCalling, 1, 0);
			this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel11, 1, 3);
			this.tableLayoutPanel7.Controls.Add(this.labelCallByNick, 0, 1);
			this.tableLayoutPanel7.Controls.Add(this.checkBoxCallByNick, 1, 1);
			this.tableLayoutPanel7.Controls.Add(this.flowLayoutPanel6, 1, 2);
			this.tableLayoutPanel7.Location = new Point(3, 3);
			this.tableLayoutPanel7.Name = "tableLayoutPanel7";
			this.tableLayoutPanel7.RowCount = 4;
			this.tableLayoutPanel7.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel7.Size = new Size(325, 259);
			this.tableLayoutPanel7.TabIndex = 0;
			// 
			// label14
			// 
			this.label14.Anchor = AnchorStyles.Left;
			this.label14.AutoSize = true;
			this.label14.Location = new Point(3, 46);
			this.label14.Name = "label14";
			this.label14.Size = new Size(62, 12);
			this.label14.TabIndex = 24;
			this.label14.Text = "音を鳴らす：";
			// 
			// tableLayoutPanel10
			// 
			this.tableLayoutPanel10.ColumnCount = 1;
			this.tableLayoutPanel10.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel10.Controls.Add(this.labelAddKeywords, 0, 0);
			this.tableLayoutPanel10.Location = new Point(0, 67);
			this.tableLayoutPanel10.Margin = new Padding(0, 3, 0, 0);
			this.tableLayoutPanel10.Name = "tableLayoutPanel10";
			this.tableLayoutPanel10.RowCount = 2;
			this.tableLayoutPanel10.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel10.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel10.Size = new Size(94, 42);
			this.tableLayoutPanel10.TabIndex = 21;
			// 
			// labelAddKeywords
			// 
			this.labelAddKeywords.Anchor = AnchorStyles.Left;
			this.labelAddKeywords.AutoSize = true;
			this.labelAddKeywords.Location = new Point(3, 4);
			this.labelAddKeywords.Name = "labelAddKeywords";
			this.labelAddKeywords.Size = new Size(83, 12);
			this.labelAddKeywords.TabIndex = 1;
			this.labelAddKeywords.Text = "追加キーワード：";
			// 
			// label13
			// 
			this.label13.Anchor = AnchorStyles.Left;
			this.label13.AutoSize = true;
			this.label13.Location = new Point(3, 4);
			this.label13.Name = "label13";
			this.label13.Size = new Size(92, 12);
			this.label13.TabIndex = 18;
			this.label13.Text = "呼出小窓を使用：";
			// 
			// checkBoxCalling
			// 
			this.checkBoxCalling.Anchor = AnchorStyles.Left;
			this.checkBoxCalling.AutoSize = true;
			this.checkBoxCalling.Location = new Point(107, 3);
			this.checkBoxCalling.Name = "checkBoxCalling";
			this.checkBoxCalling.Size = new Size(15, 14);
			this.checkBoxCalling.TabIndex = 31;
			this.checkBoxCalling.UseVisualStyleBackColor = true;
			this.checkBoxCalling.CheckedChanged += new EventHandler(this.checkBoxCalling_CheckedChanged);
			// 
			// tableLayoutPanel11
			// 
			this.tableLayoutPanel11.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel11.ColumnCount = 1;
			this.tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel11.Controls.Add(this.listBoxAddKeyword, 0, 0);
			this.tableLayoutPanel11.Controls.Add(this.flowLayoutPanel2, 0, 1);
			this.tableLayoutPanel11.Location = new Point(104, 64);
			this.tableLayoutPanel11.Margin = new Padding(0);
			this.tableLayoutPanel11.Name = "tableLayoutPanel11";
			this.tableLayoutPanel11.RowCount = 3;
			this.tableLayoutPanel11.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel11.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel11.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel11.Size = new Size(221, 195);
			this.tableLayoutPanel11.TabIndex = 22;
			// 
			// listBoxAddKeyword
			// 
			this.listBoxAddKeyword.FormattingEnabled = true;
			this.listBoxAddKeyword.ItemHeight = 12;
			this.listBoxAddKeyword.Location = new Point(0, 0);
			this.listBoxAddKeyword.Margin = new Padding(0);
			this.listBoxAddKeyword.Name = "listBoxAddKeyword";
			this.listBoxAddKeyword.Size = new Size(172, 88);
			this.listBoxAddKeyword.TabIndex = 33;
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.Controls.Add(this.textBoxAddKeyword);
			this.flowLayoutPanel2.Controls.Add(this.buttonKWAdd);
			this.flowLayoutPanel2.Controls.Add(this.buttonKWDel);
			this.flowLayoutPanel2.Location = new Point(0, 88);
			this.flowLayoutPanel2.Margin = new Padding(0);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new Size(172, 26);
			this.flowLayoutPanel2.TabIndex = 1;
			// 
			// textBoxAddKeyword
			// 
			this.textBoxAddKeyword.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxAddKeyword.Location = new Point(0, 3);
			this.textBoxAddKeyword.Margin = new Padding(0);
			this.textBoxAddKeyword.Name = "textBoxAddKeyword";
			this.textBoxAddKeyword.Size = new Size(90, 19);
			this.textBoxAddKeyword.TabIndex = 34;
			// 
			// buttonKWAdd
			// 
			this.buttonKWAdd.Anchor = AnchorStyles.Left;
			this.buttonKWAdd.Location = new Point(91, 1);
			this.buttonKWAdd.Margin = new Padding(1);
			this.buttonKWAdd.Name = "buttonKWAdd";
			this.buttonKWAdd.Size = new Size(38, 23);
			this.buttonKWAdd.TabIndex = 0;
			this.buttonKWAdd.TabStop = false;
			this.buttonKWAdd.Text = "追加";
			this.buttonKWAdd.UseVisualStyleBackColor = true;
			this.buttonKWAdd.Click += new EventHandler(this.buttonKWAdd_Click);
			// 
			// buttonKWDel
			// 
			this.buttonKWDel.Anchor = AnchorStyles.Left;
			this.buttonKWDel.Location = new Point(131, 1);
			this.buttonKWDel.Margin = new Padding(1);
			this.buttonKWDel.Name = "buttonKWDel";
			this.buttonKWDel.Size = new Size(38, 23);
			this.buttonKWDel.TabIndex = 2;
			this.buttonKWDel.TabStop = false;
			this.buttonKWDel.Text = "削除";
			this.buttonKWDel.UseVisualStyleBackColor = true;
			this.buttonKWDel.Click += new EventHandler(this.buttonKWDel_Click);
			// 
			// labelCallByNick
			// 
			this.labelCallByNick.Anchor = AnchorStyles.Left;
			this.labelCallByNick.AutoSize = true;
			this.labelCallByNick.Location = new Point(3, 24);
			this.labelCallByNick.Name = "labelCallByNick";
			this.labelCallByNick.Size = new Size(86, 12);
			this.labelCallByNick.TabIndex = 23;
			this.labelCallByNick.Text = "ユーザ名に反応：";
			// 
			// checkBoxCallByNick
			// 
			this.checkBoxCallByNick.Anchor = AnchorStyles.Left;
			this.checkBoxCallByNick.AutoSize = true;
			this.checkBoxCallByNick.Location = new Point(107, 23);
			this.checkBoxCallByNick.Name = "checkBoxCallByNick";
			this.checkBoxCallByNick.Size = new Size(15, 14);
			this.checkBoxCallByNick.TabIndex = 32;
			this.checkBoxCallByNick.UseVisualStyleBackColor = true;
			// 
			// flowLayoutPanel6
			// 
			this.flowLayoutPanel6.Controls.Add(this.textBoxCallingSoundFile);
			this.flowLayoutPanel6.Controls.Add(this.buttonCallingSoundFile);
			this.flowLayoutPanel6.Dock = DockStyle.Fill;
			this.flowLayoutPanel6.Location = new Point(104, 40);
			this.flowLayoutPanel6.Margin = new Padding(0);
			this.flowLayoutPanel6.Name = "flowLayoutPanel6";
			this.flowLayoutPanel6.Size = new Size(221, 24);
			this.flowLayoutPanel6.TabIndex = 33;
			// 
			// textBoxCallingSoundFile
			// 
			this.textBoxCallingSoundFile.Anchor = AnchorStyles.Left;
			this.textBoxCallingSoundFile.Location = new Point(0, 2);
			this.textBoxCallingSoundFile.Margin = new Padding(0);
			this.textBoxCallingSoundFile.Name = "textBoxCallingSoundFile";
			this.textBoxCallingSoundFile.Size = new Size(111, 19);
			this.textBoxCallingSoundFile.TabIndex = 0;
			// 
			// buttonCallingSoundFile
			// 
			this.buttonCallingSoundFile.Anchor = AnchorStyles.Left;
			this.buttonCallingSoundFile.Location = new Point(111, 0);
			this.buttonCallingSoundFile.Margin = new Padding(0);
			this.buttonCallingSoundFile.Name = "buttonCallingSoundFile";
			this.buttonCallingSoundFile.Size = new Size(41, 23);
			this.buttonCallingSoundFile.TabIndex = 1;
			this.buttonCallingSoundFile.Text = "選択";
			this.buttonCallingSoundFile.UseVisualStyleBackColor = true;
			this.buttonCallingSoundFile.Click += new EventHandler(this.buttonCallingSoundFile_Click);
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.tableLayoutPanel14);
			this.tabPage4.Location = new Point(4, 22);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new Size(284, 326);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "httpd";
			this.tabPage4.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel14
			// 
			this.tableLayoutPanel14.ColumnCount = 2;
			this.tableLayoutPanel14.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 41.9708F));
			this.tableLayoutPanel14.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 58.0292F));
			this.tableLayoutPanel14.Controls.Add(this.labelhttpd4, 0, 4);
			this.tableLayoutPanel14.Controls.Add(this.labelhttpd6, 0, 6);
			this.tableLayoutPanel14.Controls.Add(this.label6, 0, 0);
			this.tableLayoutPanel14.Controls.Add(this.checkBoxHttpdEnabled, 1, 0);
			this.tableLayoutPanel14.Controls.Add(this.labelhttpd1, 0, 1);
			this.tableLayoutPanel14.Controls.Add(this.textBoxHttpdPort, 1, 1);
			this.tableLayoutPanel14.Controls.Add(this.labelhttpd2, 0, 2);
			this.tableLayoutPanel14.Controls.Add(this.textBoxHttpdUserName, 1, 2);
			this.tableLayoutPanel14.Controls.Add(this.labelhttpd3, 0, 3);
			this.tableLayoutPanel14.Controls.Add(this.textBoxHttpdPassword, 1, 3);
			this.tableLayoutPanel14.Controls.Add(this.tableLayoutPanel16, 1, 4);
			this.tableLayoutPanel14.Controls.Add(this.labelhttpd5, 0, 5);
			this.tableLayoutPanel14.Controls.Add(this.textBoxHttpdUpperFrame, 1, 5);
			this.tableLayoutPanel14.Location = new Point(3, 3);
			this.tableLayoutPanel14.Name = "tableLayoutPanel14";
			this.tableLayoutPanel14.RowCount = 7;
			this.tableLayoutPanel14.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel14.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel14.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel14.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel14.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel14.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel14.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel14.Size = new Size(274, 308);
			this.tableLayoutPanel14.TabIndex = 0;
			// 
			// labelhttpd4
			// 
			this.labelhttpd4.Anchor = AnchorStyles.Left;
			this.labelhttpd4.AutoSize = true;
			this.labelhttpd4.Location = new Point(3, 102);
			this.labelhttpd4.Name = "labelhttpd4";
			this.labelhttpd4.Size = new Size(78, 12);
			this.labelhttpd4.TabIndex = 1;
			this.labelhttpd4.Text = "viewport指定：";
			// 
			// labelhttpd6
			// 
			this.labelhttpd6.BackColor = SystemColors.InactiveBorder;
			this.labelhttpd6.BorderStyle = BorderStyle.None;
			this.tableLayoutPanel14.SetColumnSpan(this.labelhttpd6, 2);
			this.labelhttpd6.Font = new Font("MS UI Gothic", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.labelhttpd6.Location = new Point(3, 149);
			this.labelhttpd6.Multiline = true;
			this.labelhttpd6.Name = "labelhttpd6";
			this.labelhttpd6.ReadOnly = true;
			this.labelhttpd6.Size = new Size(267, 49);
			this.labelhttpd6.TabIndex = 31;
			this.labelhttpd6.Text = "html表示を変更する場合、実行フォルダに出力されるスタイルシート(httpd.css)を変更して下さい。";
			// 
			// label6
			// 
			this.label6.Anchor = AnchorStyles.Left;
			this.label6.AutoSize = true;
			this.label6.Location = new Point(3, 4);
			this.label6.Name = "label6";
			this.label6.Size = new Size(72, 12);
			this.label6.TabIndex = 19;
			this.label6.Text = "簡易HTTPD：";
			// 
			// checkBoxHttpdEnabled
			// 
			this.checkBoxHttpdEnabled.Anchor = AnchorStyles.Left;
			this.checkBoxHttpdEnabled.AutoSize = true;
			this.checkBoxHttpdEnabled.Location = new Point(117, 3);
			this.checkBoxHttpdEnabled.Name = "checkBoxHttpdEnabled";
			this.checkBoxHttpdEnabled.Size = new Size(15, 14);
			this.checkBoxHttpdEnabled.TabIndex = 41;
			this.checkBoxHttpdEnabled.UseVisualStyleBackColor = true;
			this.checkBoxHttpdEnabled.CheckedChanged += new EventHandler(this.checkBoxHttpdEnabled_CheckedChanged);
			// 
			// labelhttpd1
			// 
			this.labelhttpd1.Anchor = AnchorStyles.Left;
			this.labelhttpd1.AutoSize = true;
			this.labelhttpd1.Location = new Point(3, 26);
			this.labelhttpd1.Name = "labelhttpd1";
			this.labelhttpd1.Size = new Size(76, 12);
			this.labelhttpd1.TabIndex = 21;
			this.labelhttpd1.Text = "HTTPDポート：";
			// 
			// textBoxHttpdPort
			// 
			this.textBoxHttpdPort.Location = new Point(117, 23);
			this.textBoxHttpdPort.Name = "textBoxHttpdPort";
			this.textBoxHttpdPort.Size = new Size(100, 19);
			this.textBoxHttpdPort.TabIndex = 42;
			// 
			// labelhttpd2
			// 
			this.labelhttpd2.Anchor = AnchorStyles.Left;
			this.labelhttpd2.AutoSize = true;
			this.labelhttpd2.Location = new Point(3, 51);
			this.labelhttpd2.Name = "labelhttpd2";
			this.labelhttpd2.Size = new Size(102, 12);
			this.labelhttpd2.TabIndex = 23;
			this.labelhttpd2.Text = "HTTPD認証ユーザ：";
			// 
			// textBoxHttpdUserName
			// 
			this.textBoxHttpdUserName.Location = new Point(117, 48);
			this.textBoxHttpdUserName.Name = "textBoxHttpdUserName";
			this.textBoxHttpdUserName.Size = new Size(100, 19);
			this.textBoxHttpdUserName.TabIndex = 43;
			// 
			// labelhttpd3
			// 
			this.labelhttpd3.Anchor = AnchorStyles.Left;
			this.labelhttpd3.AutoSize = true;
			this.labelhttpd3.Location = new Point(3, 76);
			this.labelhttpd3.Name = "labelhttpd3";
			this.labelhttpd3.Size = new Size(91, 12);
			this.labelhttpd3.TabIndex = 25;
			this.labelhttpd3.Text = "HTTPD認証パス：";
			// 
			// textBoxHttpdPassword
			// 
			this.textBoxHttpdPassword.Location = new Point(117, 73);
			this.textBoxHttpdPassword.Name = "textBoxHttpdPassword";
			this.textBoxHttpdPassword.Size = new Size(100, 19);
			this.textBoxHttpdPassword.TabIndex = 44;
			// 
			// tableLayoutPanel16
			// 
			this.tableLayoutPanel16.ColumnCount = 2;
			this.tableLayoutPanel16.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel16.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel16.Controls.Add(this.checkBoxHttpdViewport, 0, 0);
			this.tableLayoutPanel16.Controls.Add(this.textBoxHttpdViewport, 1, 0);
			this.tableLayoutPanel16.Location = new Point(114, 95);
			this.tableLayoutPanel16.Margin = new Padding(0);
			this.tableLayoutPanel16.Name = "tableLayoutPanel16";
			this.tableLayoutPanel16.RowCount = 1;
			this.tableLayoutPanel16.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel16.Size = new Size(137, 26);
			this.tableLayoutPanel16.TabIndex = 28;
			// 
			// checkBoxHttpdViewport
			// 
			this.checkBoxHttpdViewport.Anchor = AnchorStyles.Left;
			this.checkBoxHttpdViewport.AutoSize = true;
			this.checkBoxHttpdViewport.Location = new Point(3, 6);
			this.checkBoxHttpdViewport.Name = "checkBoxHttpdViewport";
			this.checkBoxHttpdViewport.Size = new Size(15, 14);
			this.checkBoxHttpdViewport.TabIndex = 45;
			this.checkBoxHttpdViewport.UseVisualStyleBackColor = true;
			this.checkBoxHttpdViewport.CheckedChanged += new EventHandler(this.checkBoxHttpdViewport_CheckedChanged);
			// 
			// textBoxHttpdViewport
			// 
			this.textBoxHttpdViewport.Location = new Point(24, 3);
			this.textBoxHttpdViewport.Name = "textBoxHttpdViewport";
			this.textBoxHttpdViewport.Size = new Size(100, 19);
			this.textBoxHttpdViewport.TabIndex = 46;
			// 
			// labelhttpd5
			// 
			this.labelhttpd5.Anchor = AnchorStyles.Left;
			this.labelhttpd5.AutoSize = true;
			this.labelhttpd5.Location = new Point(3, 127);
			this.labelhttpd5.Name = "labelhttpd5";
			this.labelhttpd5.Size = new Size(101, 12);
			this.labelhttpd5.TabIndex = 29;
			this.labelhttpd5.Text = "上部フレームサイズ：";
			// 
			// textBoxHttpdUpperFrame
			// 
			this.textBoxHttpdUpperFrame.Location = new Point(117, 124);
			this.textBoxHttpdUpperFrame.Name = "textBoxHttpdUpperFrame";
			this.textBoxHttpdUpperFrame.Size = new Size(100, 19);
			this.textBoxHttpdUpperFrame.TabIndex = 47;
			// 
			// tabPage5
			// 
			this.tabPage5.Controls.Add(this.tableLayoutPanel15);
			this.tabPage5.Location = new Point(4, 22);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new Size(284, 326);
			this.tabPage5.TabIndex = 4;
			this.tabPage5.Text = "共有";
			this.tabPage5.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel15
			// 
			this.tableLayoutPanel15.ColumnCount = 3;
			this.tableLayoutPanel15.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel15.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 51F));
			this.tableLayoutPanel15.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel15.Controls.Add(this.label17, 0, 0);
			this.tableLayoutPanel15.Controls.Add(this.labelShare4, 0, 4);
			this.tableLayoutPanel15.Controls.Add(this.checkBoxShareSubfolder, 2, 6);
			this.tableLayoutPanel15.Controls.Add(this.labelShare5, 0, 6);
			this.tableLayoutPanel15.Controls.Add(this.flowLayoutPanel3, 1, 5);
			this.tableLayoutPanel15.Controls.Add(this.flowLayoutPanel4, 1, 8);
			this.tableLayoutPanel15.Controls.Add(this.listBoxShareDirList, 1, 7);
			this.tableLayoutPanel15.Controls.Add(this.labelShare1, 0, 2);
			this.tableLayoutPanel15.Controls.Add(this.textBoxSharedPort, 2, 2);
			this.tableLayoutPanel15.Controls.Add(this.checkBoxEnableShare, 2, 0);
			this.tableLayoutPanel15.Controls.Add(this.labelShare6, 0, 1);
			this.tableLayoutPanel15.Controls.Add(this.comboBoxLinkType, 2, 1);
			this.tableLayoutPanel15.Controls.Add(this.label8, 2, 3);
			this.tableLayoutPanel15.Location = new Point(3, 3);
			this.tableLayoutPanel15.Name = "tableLayoutPanel15";
			this.tableLayoutPanel15.RowCount = 11;
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 16F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 67F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
			this.tableLayoutPanel15.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel15.Size = new Size(281, 311);
			this.tableLayoutPanel15.TabIndex = 0;
			// 
			// label17
			// 
			this.label17.Anchor = AnchorStyles.Left;
			this.label17.AutoSize = true;
			this.tableLayoutPanel15.SetColumnSpan(this.label17, 2);
			this.label17.Location = new Point(3, 6);
			this.label17.Name = "label17";
			this.label17.Size = new Size(69, 12);
			this.label17.TabIndex = 11;
			this.label17.Text = "ファイル共有：";
			// 
			// labelShare4
			// 
			this.labelShare4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.labelShare4.AutoSize = true;
			this.tableLayoutPanel15.SetColumnSpan(this.labelShare4, 3);
			this.labelShare4.Location = new Point(3, 100);
			this.labelShare4.Name = "labelShare4";
			this.labelShare4.Size = new Size(101, 12);
			this.labelShare4.TabIndex = 2;
			this.labelShare4.Text = "ダウンロードフォルダ：";
			// 
			// checkBoxShareSubfolder
			// 
			this.checkBoxShareSubfolder.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.checkBoxShareSubfolder.AutoSize = true;
			this.checkBoxShareSubfolder.Location = new Point(84, 149);
			this.checkBoxShareSubfolder.Margin = new Padding(3, 3, 3, 0);
			this.checkBoxShareSubfolder.Name = "checkBoxShareSubfolder";
			this.checkBoxShareSubfolder.Size = new Size(100, 16);
			this.checkBoxShareSubfolder.TabIndex = 55;
			this.checkBoxShareSubfolder.Text = "サブフォルダ含む";
			this.checkBoxShareSubfolder.UseVisualStyleBackColor = true;
			// 
			// labelShare5
			// 
			this.labelShare5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.labelShare5.AutoSize = true;
			this.tableLayoutPanel15.SetColumnSpan(this.labelShare5, 2);
			this.labelShare5.Location = new Point(3, 150);
			this.labelShare5.Margin = new Padding(3, 0, 3, 3);
			this.labelShare5.Name = "labelShare5";
			this.labelShare5.Size = new Size(70, 12);
			this.labelShare5.TabIndex = 3;
			this.labelShare5.Text = "共有フォルダ：";
			// 
			// flowLayoutPanel3
			// 
			this.flowLayoutPanel3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel15.SetColumnSpan(this.flowLayoutPanel3, 2);
			this.flowLayoutPanel3.Controls.Add(this.textBoxDownloadFolder);
			this.flowLayoutPanel3.Controls.Add(this.buttonDownloadFolder);
			this.flowLayoutPanel3.Location = new Point(30, 112);
			this.flowLayoutPanel3.Margin = new Padding(0);
			this.flowLayoutPanel3.Name = "flowLayoutPanel3";
			this.flowLayoutPanel3.Size = new Size(251, 29);
			this.flowLayoutPanel3.TabIndex = 5;
			// 
			// textBoxDownloadFolder
			// 
			this.textBoxDownloadFolder.Anchor = AnchorStyles.Left;
			this.textBoxDownloadFolder.Location = new Point(0, 5);
			this.textBoxDownloadFolder.Margin = new Padding(0);
			this.textBoxDownloadFolder.Name = "textBoxDownloadFolder";
			this.textBoxDownloadFolder.Size = new Size(191, 19);
			this.textBoxDownloadFolder.TabIndex = 54;
			// 
			// buttonDownloadFolder
			// 
			this.buttonDownloadFolder.Anchor = AnchorStyles.Left;
			this.buttonDownloadFolder.Location = new Point(194, 3);
			this.buttonDownloadFolder.Name = "buttonDownloadFolder";
			this.buttonDownloadFolder.Size = new Size(41, 23);
			this.buttonDownloadFolder.TabIndex = 1;
			this.buttonDownloadFolder.TabStop = false;
			this.buttonDownloadFolder.Text = "設定";
			this.buttonDownloadFolder.UseVisualStyleBackColor = true;
			this.buttonDownloadFolder.Click += new EventHandler(this.buttonDownloadFolder_Click);
			// 
			// flowLayoutPanel4
			// 
			this.tableLayoutPanel15.SetColumnSpan(this.flowLayoutPanel4, 2);
			this.flowLayoutPanel4.Controls.Add(this.buttonAddShareDir);
			this.flowLayoutPanel4.Controls.Add(this.buttonDelShareDir);
			this.flowLayoutPanel4.Location = new Point(30, 232);
			this.flowLayoutPanel4.Margin = new Padding(0);
			this.flowLayoutPanel4.Name = "flowLayoutPanel4";
			this.flowLayoutPanel4.Size = new Size(239, 26);
			this.flowLayoutPanel4.TabIndex = 6;
			// 
			// buttonAddShareDir
			// 
			this.buttonAddShareDir.Location = new Point(0, 0);
			this.buttonAddShareDir.Margin = new Padding(0);
			this.buttonAddShareDir.Name = "buttonAddShareDir";
			this.buttonAddShareDir.Size = new Size(67, 23);
			this.buttonAddShareDir.TabIndex = 1;
			this.buttonAddShareDir.TabStop = false;
			this.buttonAddShareDir.Text = "追加";
			this.buttonAddShareDir.UseVisualStyleBackColor = true;
			this.buttonAddShareDir.Click += new EventHandler(this.buttonAddShareDir_Click);
			// 
			// buttonDelShareDir
			// 
			this.buttonDelShareDir.Location = new Point(70, 0);
			this.buttonDelShareDir.Margin = new Padding(3, 0, 0, 0);
			this.buttonDelShareDir.Name = "buttonDelShareDir";
			this.buttonDelShareDir.Size = new Size(67, 23);
			this.buttonDelShareDir.TabIndex = 0;
			this.buttonDelShareDir.TabStop = false;
			this.buttonDelShareDir.Text = "削除";
			this.buttonDelShareDir.UseVisualStyleBackColor = true;
			this.buttonDelShareDir.Click += new EventHandler(this.buttonDelShareDir_Click);
			// 
			// listBoxShareDirList
			// 
			this.tableLayoutPanel15.SetColumnSpan(this.listBoxShareDirList, 2);
			this.listBoxShareDirList.FormattingEnabled = true;
			this.listBoxShareDirList.HorizontalScrollbar = true;
			this.listBoxShareDirList.ItemHeight = 12;
			this.listBoxShareDirList.Location = new Point(30, 165);
			this.listBoxShareDirList.Margin = new Padding(0);
			this.listBoxShareDirList.Name = "listBoxShareDirList";
			this.listBoxShareDirList.Size = new Size(239, 64);
			this.listBoxShareDirList.TabIndex = 56;
			// 
			// labelShare1
			// 
			this.labelShare1.Anchor = AnchorStyles.Left;
			this.labelShare1.AutoSize = true;
			this.tableLayoutPanel15.SetColumnSpan(this.labelShare1, 2);
			this.labelShare1.Location = new Point(3, 54);
			this.labelShare1.Name = "labelShare1";
			this.labelShare1.Size = new Size(63, 12);
			this.labelShare1.TabIndex = 0;
			this.labelShare1.Text = "待受ポート：";
			// 
			// textBoxSharedPort
			// 
			this.textBoxSharedPort.Anchor = AnchorStyles.Left;
			this.textBoxSharedPort.Location = new Point(84, 51);
			this.textBoxSharedPort.Name = "textBoxSharedPort";
			this.textBoxSharedPort.Size = new Size(79, 19);
			this.textBoxSharedPort.TabIndex = 53;
			// 
			// checkBoxEnableShare
			// 
			this.checkBoxEnableShare.Anchor = AnchorStyles.Left;
			this.checkBoxEnableShare.AutoSize = true;
			this.checkBoxEnableShare.Location = new Point(84, 5);
			this.checkBoxEnableShare.Name = "checkBoxEnableShare";
			this.checkBoxEnableShare.Size = new Size(15, 14);
			this.checkBoxEnableShare.TabIndex = 51;
			this.checkBoxEnableShare.UseVisualStyleBackColor = true;
			this.checkBoxEnableShare.CheckedChanged += new EventHandler(this.checkBoxEnableShare_CheckedChanged);
			// 
			// labelShare6
			// 
			this.labelShare6.Anchor = AnchorStyles.Left;
			this.labelShare6.AutoSize = true;
			this.tableLayoutPanel15.SetColumnSpan(this.labelShare6, 2);
			this.labelShare6.Location = new Point(3, 30);
			this.labelShare6.Name = "labelShare6";
			this.labelShare6.Size = new Size(61, 12);
			this.labelShare6.TabIndex = 13;
			this.labelShare6.Text = "回線タイプ：";
			// 
			// comboBoxLinkType
			// 
			this.comboBoxLinkType.Anchor = AnchorStyles.Left;
			this.comboBoxLinkType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLinkType.FormattingEnabled = true;
			this.comboBoxLinkType.Items.AddRange(new object[] {
				"unknown",
				"14.4k",
				"28.8k",
				"33.6k",
				"56.7k",
				"64k",
				"128k",
				"Cable",
				"DSL",
				"T1",
				"T3+"});
			this.comboBoxLinkType.Location = new Point(84, 27);
			this.comboBoxLinkType.MaxDropDownItems = 10;
			this.comboBoxLinkType.Name = "comboBoxLinkType";
			this.comboBoxLinkType.Size = new Size(79, 20);
			this.comboBoxLinkType.TabIndex = 52;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.label8.ForeColor = Color.Blue;
			this.label8.Location = new Point(84, 72);
			this.label8.Name = "label8";
			this.label8.Size = new Size(157, 12);
			this.label8.TabIndex = 57;
			this.label8.Text = "ポート開けていない場合0を設定";
			// 
			// tableLayoutPanel6
			// 
			this.tableLayoutPanel6.ColumnCount = 2;
			this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel6.Controls.Add(this.buttonOK, 0, 0);
			this.tableLayoutPanel6.Controls.Add(this.buttonCancel, 1, 0);
			this.tableLayoutPanel6.Location = new Point(104, 370);
			this.tableLayoutPanel6.Name = "tableLayoutPanel6";
			this.tableLayoutPanel6.RowCount = 1;
			this.tableLayoutPanel6.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel6.Size = new Size(200, 33);
			this.tableLayoutPanel6.TabIndex = 4;
			// 
			// FormConfig
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(327, 415);
			this.Controls.Add(this.tableLayoutPanel6);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormConfig";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "設定";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.tableLayoutPanel13.ResumeLayout(false);
			this.tableLayoutPanel13.PerformLayout();
			this.tableLayoutPanel12.ResumeLayout(false);
			this.tableLayoutPanel12.PerformLayout();
			((ISupportInitialize)(this.transVolume)).EndInit();
			this.tableLayoutPanel17.ResumeLayout(false);
			this.tableLayoutPanel17.PerformLayout();
			this.flowLayoutPanel5.ResumeLayout(false);
			this.flowLayoutPanel5.PerformLayout();
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel9.ResumeLayout(false);
			this.tableLayoutPanel9.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tableLayoutPanel5.ResumeLayout(false);
			this.tableLayoutPanel8.ResumeLayout(false);
			this.tableLayoutPanel8.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.tableLayoutPanel7.ResumeLayout(false);
			this.tableLayoutPanel7.PerformLayout();
			this.tableLayoutPanel10.ResumeLayout(false);
			this.tableLayoutPanel10.PerformLayout();
			this.tableLayoutPanel11.ResumeLayout(false);
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			this.flowLayoutPanel6.ResumeLayout(false);
			this.flowLayoutPanel6.PerformLayout();
			this.tabPage4.ResumeLayout(false);
			this.tableLayoutPanel14.ResumeLayout(false);
			this.tableLayoutPanel14.PerformLayout();
			this.tableLayoutPanel16.ResumeLayout(false);
			this.tableLayoutPanel16.PerformLayout();
			this.tabPage5.ResumeLayout(false);
			this.tableLayoutPanel15.ResumeLayout(false);
			this.tableLayoutPanel15.PerformLayout();
			this.flowLayoutPanel3.ResumeLayout(false);
			this.flowLayoutPanel3.PerformLayout();
			this.flowLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel6.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox checkBoxLogEnable;
		private System.Windows.Forms.CheckBox checkBoxAutoRetry;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxLogDir;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox checkBoxSaveWindow;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Button buttonColor2;
		private System.Windows.Forms.Button buttonColorSet1;
		private System.Windows.Forms.Button buttonColor1;
		private System.Windows.Forms.Button buttonColor3;
		private System.Windows.Forms.Button buttonColor4;
		private System.Windows.Forms.Button buttonColor5;
		private System.Windows.Forms.Button buttonColor6;
		private System.Windows.Forms.Button buttonColor7;
		private System.Windows.Forms.Button buttonColor8;
		private System.Windows.Forms.Button buttonColor9;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private Button buttonColorSet2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
		private System.Windows.Forms.Button buttonFont;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
		private TableLayoutPanel tableLayoutPanel9;
		private Label label10;
		private TableLayoutPanel tableLayoutPanel8;
		private Label label9;
		private Label label12;
		private CheckBox checkBoxTopMost;
		private TabPage tabPage3;
		private TableLayoutPanel tableLayoutPanel7;
		private TableLayoutPanel tableLayoutPanel10;
		private Label labelAddKeywords;
		private Label label13;
		private CheckBox checkBoxCalling;
		private TextBox textBox3;
		private TableLayoutPanel tableLayoutPanel11;
		private ListBox listBoxAddKeyword;
		private TextBox textBoxAddKeyword;
		private Button buttonKWAdd;
		private Label labelCallByNick;
		private CheckBox checkBoxCallByNick;
		private FlowLayoutPanel flowLayoutPanel2;
		private Button buttonKWDel;
		private Label label14;
		private TableLayoutPanel tableLayoutPanel13;
		private Label label16;
		private TableLayoutPanel tableLayoutPanel12;
		private CheckBox checkBoxTrans;
		/// <summary>
		/// Minimum is set to 10 in InitializeComponent and Maximum keeps its default of 100, which
		/// bounds the stored transparency percentage.
		/// </summary>
		private NumericUpDown transVolume;
		private Label labelTrans1;
		private Label labelTrans2;
		private TabPage tabPage4;
		private TableLayoutPanel tableLayoutPanel14;
		private Label label6;
		private CheckBox checkBoxHttpdEnabled;
		private Label labelhttpd1;
		private TextBox textBoxHttpdPort;
		private Label labelhttpd2;
		private TextBox textBoxHttpdUserName;
		private Label labelhttpd3;
		private TextBox textBoxHttpdPassword;
		private Label labelhttpd4;
		private TableLayoutPanel tableLayoutPanel16;
		private CheckBox checkBoxHttpdViewport;
		private TextBox textBoxHttpdViewport;
		private Label labelhttpd5;
		private TextBox textBoxHttpdUpperFrame;
		/// <summary>
		/// A read-only borderless TextBox used as a multi-line note; its Enabled state is toggled
		/// with the other httpd labels.
		/// </summary>
		private TextBox labelhttpd6;
		private Label label7;
		private CheckBox checkBoxTaskTray;
		private TableLayoutPanel tableLayoutPanel17;
		private Label label11;
		private ListBox listBoxIgnore;
		private FlowLayoutPanel flowLayoutPanel5;
		private TextBox textBoxIgnore;
		private Button buttonIgnoreAdd;
		private Button buttonIgnoreDel;
		private TabPage tabPage5;
		private TableLayoutPanel tableLayoutPanel15;
		private Label labelShare4;
		private Label labelShare1;
		/// <summary>
		/// Parsed as int on save, even while sharing is disabled; its note label says to use 0 when
		/// the port is not open.
		/// </summary>
		private TextBox textBoxSharedPort;
		private Label labelShare5;
		private ListBox listBoxShareDirList;
		private FlowLayoutPanel flowLayoutPanel3;
		private TextBox textBoxDownloadFolder;
		private Button buttonDownloadFolder;
		private CheckBox checkBoxShareSubfolder;
		private FlowLayoutPanel flowLayoutPanel4;
		private Button buttonAddShareDir;
		private Button buttonDelShareDir;
		private Label label17;
		private CheckBox checkBoxEnableShare;
		private Label labelShare6;
		/// <summary>
		/// A drop-down list of 11 link types; its selected index, not its text, is what gets stored
		/// in linktype.
		/// </summary>
		private ComboBox comboBoxLinkType;
		private Label label8;
		private FlowLayoutPanel flowLayoutPanel6;
		private TextBox textBoxCallingSoundFile;
		private Button buttonCallingSoundFile;
		#pragma warning restore 1591
		#endregion

	}
}
