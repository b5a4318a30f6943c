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

        static string settingXml()
        {
            return File.ReadAllText(Path.Combine(Application.StartupPath, AppCommon.SETTING_FILE));
        }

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
            Assert.Contains("入力して下さい", Ui.closeMessageBox());
            Assert.NotNull(Ui.findForm<FormServerEdit>());

            Ui.setText(dlg, "textBoxName", "srvA");
            Ui.clickButton(dlg, "buttonOK");
            Ui.waitUntil(() => Ui.findForm<FormServerEdit>() == null);
            Assert.Contains("<name>srvA</name>", settingXml());
            Assert.Contains("<port>7777</port>", settingXml());

            ServerInfo info = AppCommon.setting.infos.Single(i => i.name == "srvA");
            Ui.run(() => Ui.call(Ui.main, "selectTreeView", Ui.main.GetType().GetNestedType("ServerInfoTag", System.Reflection.BindingFlags.NonPublic)
                .GetConstructors()[0].Invoke(new object[] { info, null })));
            Ui.click(Ui.main, "tsMenuItemServerEdit_Click");
            dlg = Ui.waitForm<FormServerEdit>();
            Ui.setText(dlg, "textBoxName", "srvB");
            Ui.clickButton(dlg, "buttonOK");
            Ui.waitUntil(() => Ui.findForm<FormServerEdit>() == null);
            Assert.Contains("<name>srvB</name>", settingXml());

            Ui.click(Ui.main, "tsMenuItemServerDel_Click");
            Ui.answerMessageBox("Yes");
            Ui.waitUntil(() => AppCommon.setting.infos.All(i => i.name != "srvB"));
            Assert.DoesNotContain("srvB", settingXml());
        }
    }
}
