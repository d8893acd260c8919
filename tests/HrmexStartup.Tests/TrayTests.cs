/*
 * Checks that minimizing MainForm hides it and shows a tray icon, and that a left click on the
 * icon brings the window back. The window's X mapping state is read through xwininfo. The private
 * notifyIcon field and NotifyIcon's protected OnMouseClick are reached by reflection, because the
 * test cannot get at them otherwise.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FMStartup;
using NUnit.Framework;

namespace HrmexStartup.Tests
{
    /// <summary>
    /// 托盘：最小化时隐藏窗口、显示托盘图标，单击托盘图标恢复窗口（需要窗口管理器和系统托盘）
    /// </summary>
    [TestFixture]
    public class TrayTests : InstallFolderTest{

        [Test]
        public void minimizeHidesToTrayAndClickRestores() {
            MainForm form = launch();
            NotifyIcon notifyIcon = (NotifyIcon)typeof(MainForm).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.IsFalse(notifyIcon.Visible);

            form.WindowState = FormWindowState.Minimized;
            // Without IsViewable in xwininfo's output, the X window is not mapped, meaning it is
            // hidden from the screen.
            Assert.IsTrue(waitFor(() => !xwininfo("-id " + form.Handle).Contains("IsViewable") && notifyIcon.Visible, 10), "the window was not hidden to the tray");

            //单击托盘图标，经由设计器连接的 MouseClick 事件
            typeof(NotifyIcon).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(notifyIcon, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            //Mono 恢复窗口后 form.Visible 仍为 false，所以读取 X 窗口的映射状态
            Assert.IsTrue(waitFor(() => xwininfo("-id " + form.Handle).Contains("IsViewable") && !notifyIcon.Visible, 10), "the window did not come back");
            //Mono 释放隐藏的窗口时不释放托盘图标；留给终结器，测试进程退出时会卡住
            notifyIcon.Dispose();
            form.Dispose();
        }
    }
}
