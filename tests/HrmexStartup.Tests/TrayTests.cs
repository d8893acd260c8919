using System;
using System.Reflection;
using System.Windows.Forms;
using FMStartup;
using NUnit.Framework;

namespace HrmexStartup.Tests
{
    /// <summary>
    /// 托盘：最小化时隐藏窗口、显示托盘图标（需要窗口管理器）
    /// </summary>
    [TestFixture]
    public class TrayTests : InstallFolderTest{

        [Test]
        public void minimizeHidesToTray() {
            MainForm form = launch();
            NotifyIcon notifyIcon = (NotifyIcon)typeof(MainForm).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.IsFalse(notifyIcon.Visible);

            form.WindowState = FormWindowState.Minimized;
            Assert.IsTrue(waitFor(() => !form.Visible, 10), "the window was not hidden");
            Assert.IsTrue(notifyIcon.Visible);
            //Mono 释放隐藏的窗口时不释放托盘图标；留给终结器，测试进程退出时会卡住
            notifyIcon.Dispose();
            form.Dispose();
        }
    }
}
