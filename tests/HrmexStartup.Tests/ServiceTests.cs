using System;
using System.IO;
using System.Net;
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

        private static Boolean answers(String url) {
            try {
                WebRequest.Create(url).GetResponse().Close();
            } catch (WebException ee) {
                return ee.Response != null;
            }
            return true;
        }

        [Test]
        public void startThenStopRunsMysqlAndTomcat() {
            MainForm form = launch();
            Control startBnt = form.Controls["startBnt"];
            Control stopBnt = form.Controls["stopBnt"];

            //本机已装 Tomcat 或 Java 时，环境中已有这两个变量
            Environment.SetEnvironmentVariable("CATALINA_HOME", "/usr/share/tomcat10");
            Environment.SetEnvironmentVariable("JRE_HOME", "/usr/lib/jvm/default-java");
            try {
                form.startBnt_Click(null, EventArgs.Empty);
                Assert.IsTrue(waitFor(() => stopBnt.Enabled || log(form).Contains("启动失败"), 90), log(form));
            } finally {
                Environment.SetEnvironmentVariable("CATALINA_HOME", null);
                Environment.SetEnvironmentVariable("JRE_HOME", null);
            }
            StringAssert.Contains("【数据库】启动成功！", log(form));
            StringAssert.Contains("【服务器】启动成功！", log(form));
            Assert.IsTrue(stopBnt.Enabled);
            Assert.IsFalse(startBnt.Enabled);
            Assert.IsTrue(answers("http://localhost:8080/"));

            form.stopBnt_Click(null, EventArgs.Empty);
            Assert.IsTrue(waitFor(() => log(form).Contains("【服务器】已停止") && log(form).Contains("【数据库】已停止") && startBnt.Enabled, 60), log(form));
            Assert.AreEqual(1, run("pgrep", "-f \"" + installPath + "\""), "a process of the test is left");
            form.Dispose();
        }

        [Test]
        public void startWithoutMysqldLogsFailure() {
            File.Delete(Path.Combine(installPath, "system/mysql/bin/mysqld.exe"));
            MainForm form = launch();

            form.startBnt_Click(null, EventArgs.Empty);
            Assert.IsTrue(waitFor(() => log(form).Contains("启动失败") && form.Controls["startBnt"].Enabled, 30), log(form));
            StringAssert.Contains("【数据库】启动失败", log(form));
            form.Dispose();
        }
    }
}
