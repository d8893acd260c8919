/*
 * Drives the start and stop buttons of an in-process MainForm and checks that the database and web
 * server come up and go down. startServices and stopServices call the click handlers directly.
 * They then poll the log text and button states through waitFor, which keeps pumping messages so
 * the form's updates arrive. closeForm answers a message box that would otherwise block Close,
 * using a timer on the same thread.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using FMStartup;
using NUnit.Framework;

namespace HrmexStartup.Tests
{
    /// <summary>
    /// 启动服务/停止服务：stubs/ 的 mysqld.exe、catalina.bat 交给 MariaDB 和 Tomcat 10
    /// </summary>
    [TestFixture]
    public class ServiceTests : InstallFolderTest{

        /// <summary>
        /// Any HTTP reply counts, error statuses such as 404 included, because the WebException
        /// then carries a Response. A refused connection leaves Response null and returns false.
        /// </summary>
        private static Boolean answers(String url) {
            try {
                WebRequest.Create(url).GetResponse().Close();
            } catch (WebException ee) {
                return ee.Response != null;
            }
            return true;
        }

        private static void startServices(MainForm form) {
            form.startBnt_Click(null, EventArgs.Empty);
            // Also stops waiting on 启动失败, so a failed start is reported at once, with the log as
            // the message, instead of after 90 seconds.
            Assert.IsTrue(waitFor(() => form.Controls["stopBnt"].Enabled || log(form).Contains("启动失败"), 90), log(form));
            StringAssert.Contains("【数据库】启动成功！", log(form));
            StringAssert.Contains("【服务器】启动成功！", log(form));
            Assert.IsTrue(form.Controls["stopBnt"].Enabled);
            Assert.IsFalse(form.Controls["startBnt"].Enabled);
        }

        private static void stopServices(MainForm form) {
            form.stopBnt_Click(null, EventArgs.Empty);
            // Both stopped messages and a re-enabled start button must appear within 60 seconds.
            Assert.IsTrue(waitFor(() => log(form).Contains("【服务器】已停止") && log(form).Contains("【数据库】已停止") && form.Controls["startBnt"].Enabled, 60), log(form));
        }

        /// <summary>
        /// 关闭窗口；期间弹出的消息框由计时器读出并关掉，返回其文字（没有则为 null）
        /// </summary>
        private static String closeForm(MainForm form) {
            String message = null;
            // A Windows Forms timer ticks on this thread. It still fires while Close sits in a
            // modal message box loop, which is how the box gets read and closed.
            Timer timer = new Timer();
            timer.Interval = 200;
            timer.Tick += (sender, e) => {
                // OpenForms is copied first, so closing a form inside the loop does not change the
                // collection being walked.
                foreach (Form open in new ArrayList(Application.OpenForms)) {
                    // Forms without a private msgbox_text field are skipped.
                    FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null) {
                        message = (String)text.GetValue(open);
                        open.Close();
                    }
                }
            };
            timer.Start();
            form.Close();
            // Close returns only after any box is answered. With no box it returns at once, and
            // message stays null.
            timer.Dispose();
            return message;
        }

        [Test]
        public void startThenStopRunsMysqlAndTomcat() {
            MainForm form = launch();
            //日志和按钮只在窗口线程上改动（启动/停止线程、进程退出事件都不在窗口线程上）
            int windowThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Boolean offThread = false;
            // Any text or Enabled change made on a thread other than the test's sets offThread,
            // which is checked after stopping.
            EventHandler changed = (sender, e) => offThread |= System.Threading.Thread.CurrentThread.ManagedThreadId != windowThread;
            form.Controls["messageBox"].TextChanged += changed;
            form.Controls["startBnt"].EnabledChanged += changed;
            form.Controls["stopBnt"].EnabledChanged += changed;
            //本机已装 Tomcat 或 Java 时，环境中已有这两个变量
            Environment.SetEnvironmentVariable("CATALINA_HOME", "/usr/share/tomcat10");
            Environment.SetEnvironmentVariable("JRE_HOME", "/usr/lib/jvm/default-java");
            try {
                startServices(form);
            } finally {
                // Cleared in finally, so later tests run without these variables even if starting
                // fails.
                Environment.SetEnvironmentVariable("CATALINA_HOME", null);
                Environment.SetEnvironmentVariable("JRE_HOME", null);
            }
            Assert.IsTrue(answers("http://localhost:8080/"));

            stopServices(form);
            // pgrep exits with 1 when nothing matches, so any leftover process whose command line
            // contains installPath fails this check.
            Assert.AreEqual(1, run("pgrep", "-f \"" + installPath + "\""), "a process of the test is left");
            Assert.IsFalse(offThread, "a control was changed off the window's thread");
            form.Dispose();
        }

        [Test]
        public void closeIsRefusedWhileServicesRun() {
            MainForm form = launch();
            startServices(form);

            // While the services run, closing must be refused with this text and the window must
            // stay shown.
            Assert.AreEqual("系统正处于运行状态，请先停止服务后，再关闭本程序。", closeForm(form));
            Assert.IsTrue(form.Visible);

            stopServices(form);
            // After stopping, closing shows no box and disposes the form.
            Assert.IsNull(closeForm(form));
            Assert.IsTrue(form.IsDisposed);
        }

        [Test]
        public void startWithoutMysqldLogsFailure() {
            // With mysqld.exe gone the database cannot start, and the start button must become
            // enabled again.
            File.Delete(Path.Combine(installPath, "system/mysql/bin/mysqld.exe"));
            MainForm form = launch();

            form.startBnt_Click(null, EventArgs.Empty);
            Assert.IsTrue(waitFor(() => log(form).Contains("启动失败") && form.Controls["startBnt"].Enabled, 30), log(form));
            StringAssert.Contains("【数据库】启动失败", log(form));
            form.Dispose();
        }
    }
}
