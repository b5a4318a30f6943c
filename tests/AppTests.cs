/*
 * UI tests on the running main form: adding, editing and deleting a server entry, the settings
 * dialog, the version box, multi-line paste, member-list sorting and the search filter dialog.
 * Handlers are invoked by name and controls are reached through their field names. Results are
 * checked in the form, in AppCommon.setting and in the saved setting XML. Parallel execution is
 * off for the assembly because every test acts on the same static settings and main form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MineLia.Tests
{
    public class AppTests
    {
        public AppTests() { Ui.start(); }

        [Fact]
        public void StartLoadsSettingsAndOpensServerDialogWhenNoServerIsSet()
        {
            Assert.NotNull(AppCommon.setting);
            Assert.Same(Ui.main, ServerManager.mainForm);
            Assert.True(Ui.startDialogOpened);
        }

        [Fact]
        public void ServerIsAddedEditedAndDeletedInSettingXml()
        {
            Ui.click(Ui.main, "tsMenuItemServerAdd_Click");
            var dlg = Ui.waitForm<FormServerEdit>();
            Ui.setText(dlg, "textBoxHost", "localhost");
            Ui.setText(dlg, "textBoxPort", "7777");
            Ui.setText(dlg, "textBoxUser", "alice");
            Ui.clickButton(dlg, "buttonOK");
            // OK without a name must raise the input-required message and leave the dialog open.
            // The name is filled in next.
            Assert.Contains("入力して下さい", Ui.closeMessageBox());
            Assert.NotNull(Ui.findForm<FormServerEdit>());

            Ui.setText(dlg, "textBoxName", "srvA");
            Ui.clickButton(dlg, "buttonOK");
            // The XML is read only after the dialog has closed, so the save has finished.
            Ui.waitUntil(() => Ui.findForm<FormServerEdit>() == null);
            Assert.Contains("<name>srvA</name>", Ui.settingXml());
            Assert.Contains("<port>7777</port>", Ui.settingXml());

            ServerInfo info = AppCommon.setting.infos.Single(i => i.name == "srvA");
            // A null channel selects the server entry itself, which the edit and delete commands
            // then act on.
            Ui.select(info, null);
            Ui.click(Ui.main, "tsMenuItemServerEdit_Click");
            dlg = Ui.waitForm<FormServerEdit>();
            Ui.setText(dlg, "textBoxName", "srvB");
            Ui.clickButton(dlg, "buttonOK");
            Ui.waitUntil(() => Ui.findForm<FormServerEdit>() == null);
            Assert.Contains("<name>srvB</name>", Ui.settingXml());

            Ui.click(Ui.main, "tsMenuItemServerDel_Click");
            // The confirmation is answered Yes, and removal from the in-memory list is awaited
            // before the XML is checked.
            Ui.answerMessageBox("Yes");
            Ui.waitUntil(() => AppCommon.setting.infos.All(i => i.name != "srvB"));
            Assert.DoesNotContain("srvB", Ui.settingXml());
        }
    
        [Fact]
        public void SettingsDialogIsSavedAndApplied()
        {
            // One ignore entry is added so that index 0 exists to select and delete. After OK the
            // list must be empty.
            AppCommon.setting.ignoreList.Add("spammer");
            Ui.click(Ui.main, "configToolStripMenuItem_Click");
            var dlg = Ui.waitForm<FormConfig>();
            Ui.run(() =>
            {
                ((CheckBox)Ui.field(dlg, "checkBoxTopMost")).Checked = true;
                ((CheckBox)Ui.field(dlg, "checkBoxTrans")).Checked = true;
                ((NumericUpDown)Ui.field(dlg, "transVolume")).Value = 80;
                ((ListBox)Ui.field(dlg, "listBoxIgnore")).SelectedIndex = 0;
            });
            // 無視リストの削除ボタンは折り返されず、追加ボタンと同じ行に見えている
            Ui.run(() => Assert.Equal(Ui.field<Button>(dlg, "buttonIgnoreAdd").Top, Ui.field<Button>(dlg, "buttonIgnoreDel").Top));
            Ui.clickButton(dlg, "buttonIgnoreDel");
            Ui.clickButton(dlg, "buttonOK");
            Ui.waitUntil(() => Ui.findForm<FormConfig>() == null);
            Assert.True(Ui.run(() => Ui.main.TopMost));
            // A transVolume of 80 is expected to become an opacity of 0.8, compared to two decimal
            // places.
            Assert.Equal(0.8, Ui.run(() => Ui.main.Opacity), 2);
            Assert.Contains("<topMost>true</topMost>", Ui.settingXml());
            Assert.Contains("<transVolume>80</transVolume>", Ui.settingXml());
            Assert.Empty(AppCommon.setting.ignoreList);
        }

        [Fact]
        public void VersionDialogShowsVersionAndReleaseNotes()
        {
            Ui.click(Ui.main, "versionToolStripMenuItem_Click");
            var dlg = Ui.waitForm<AboutBox1>();
            // The product label must contain the version, and the description box must show the
            // release notes exactly.
            Assert.Contains(AppCommon.APPVER, Ui.run(() => ((Label)Ui.field(dlg, "labelProductName")).Text));
            Assert.Equal(AppCommon.RELEASE_NOTE, Ui.run(() => ((TextBox)Ui.field(dlg, "textBoxDescription")).Text));
            Ui.clickButton(dlg, "okButton");
            Ui.waitUntil(() => Ui.findForm<AboutBox1>() == null);
        }

        [Fact]
        public void MultiLinePasteOpensPasteDialogAndSendsEachLine()
        {
            ServerInfo info = Ui.addServer("pasteSrv");
            Ui.select(info, null);
            var box = Ui.run(() => Ui.field(Ui.main, "inputbox"));
            Ui.run(() => Clipboard.SetText("first line\r\nsecond line"));
            // The key press is queued instead of awaited because it opens the FormPaste dialog,
            // which the test then waits for.
            Ui.post(() =>
            {
                var msg = new Message();
                // Ctrl+V is sent straight to ProcessCmdKey. The clipboard holds two lines, so the
                // text is not inserted, and FormPaste is expected to appear.
                Ui.call(box, "ProcessCmdKey", msg, Keys.Control | Keys.V);
            });
            var dlg = Ui.waitForm<FormPaste>();
            Ui.clickButton(dlg, "buttonSend");
            Ui.waitUntil(() => Ui.findForm<FormPaste>() == null);
            string[] lines = Ui.panelText(info).Split('\n');
            // Each sent line ends up in the panel after a prefix, so only the line endings are
            // matched.
            Assert.Contains(lines, l => l.EndsWith(" first line"));
            Assert.Contains(lines, l => l.EndsWith(" second line"));
            // The input box must stay empty, because the multi-line text was never inserted into
            // it.
            Assert.Equal("", Ui.run(() => ((TextBox)box).Text));
        }

        [Fact]
        public void MemberListSortsByClickedColumnAndFlipsOnSecondClick()
        {
            ServerInfo info = Ui.addServer("sortSrv");
            var ch = new ChannelInfo("#sort");
            Ui.main.updateChannelListEntryInvoke(info, ch);
            // The users join in the order bob, Carol, alice with mixed case, so neither join order
            // nor an ordinal comparison gives the expected result.
            Ui.main.userJoinedInvoke(info, ch, new UserInfo("bob", "5", "0"), true);
            Ui.main.userJoinedInvoke(info, ch, new UserInfo("Carol", "12", "0"), true);
            Ui.main.userJoinedInvoke(info, ch, new UserInfo("alice", "7", "0"), true);
            Ui.select(info, ch);
            ListView lv = Ui.userList(info, ch);
            Func<string> names = () => Ui.run(() => string.Join(",", lv.Items.Cast<ListViewItem>().Select(i => i.Text)));

            Ui.run(() => Ui.call(Ui.main, "userList_ColumnClick", lv, new ColumnClickEventArgs(0)));
            // Ascending and case-insensitive: alice,bob,Carol. An ordinal comparison would put
            // Carol first.
            Assert.Equal("alice,bob,Carol", names());
            Ui.run(() => Ui.call(Ui.main, "userList_ColumnClick", lv, new ColumnClickEventArgs(0)));
            // A second click on the same column is expected to reverse the order.
            Assert.Equal("Carol,bob,alice", names());
        }

        [Fact]
        public void SearchFilterDialogValuesReachTheSearchWindowFilter()
        {
            FormSearch search = Ui.run(() => FormSearch.openNew(Ui.main));
            // The test enables the button itself rather than reaching that state through the
            // window.
            Ui.run(() => Ui.field<Button>(search, "buttonFilter").Enabled = true);
            Ui.clickButton(search, "buttonFilter");
            var dlg = Ui.waitForm<FormSearchFilter>();
            Ui.run(() =>
            {
                Ui.field<TextBox>(dlg, "textBoxFilterWord").Text = "abc def";
                Ui.field<CheckBox>(dlg, "checkBoxWithoutSharedFile").Checked = false;
                Ui.field<CheckBox>(dlg, "checkBoxEnableDisregardList").Checked = false;
            });
            // With checkBoxWithoutSharedFile cleared, the size-only option that depends on it must
            // be disabled.
            Assert.False(Ui.run(() => Ui.field<CheckBox>(dlg, "checkBoxWithoutSharedOnlySize").Enabled));
            Ui.clickButton(dlg, "buttonOK");
            Ui.waitUntil(() => Ui.findForm<FormSearchFilter>() == null);

            FilterInfo filter = Ui.run(() => Ui.field<FilterInfo>(search, "filterInfo"));
            Assert.Equal("abc def", filter.filterWord);
            Assert.False(filter.withoutSharedFile);
            Assert.False(filter.enableDisregardList);
            // The cleared option must reach both the window's filterInfo and the last-used value
            // stored in settings.
            Assert.False(AppCommon.setting.lastFilterWithoutSharedFile);
            Ui.run(() => search.Close());
        }
    }
}
