using System;
using System.IO;
using System.Windows.Forms;
using FMStartup;
using NUnit.Framework;

namespace HrmexStartup.Tests
{
    /// <summary>
    /// 启动：MainForm_Load 以工作目录为安装目录，改写数据库脚本并清理工作区
    /// </summary>
    [TestFixture]
    public class LaunchTests{

        private String installPath;

        [SetUp]
        public void createInstallFolder() {
            installPath = Path.Combine(Path.GetTempPath(), "hrmex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(installPath);
            Environment.CurrentDirectory = installPath;
        }

        [TearDown]
        public void deleteInstallFolder() {
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(installPath, true);
        }

        private void putFile(String relativePath) {
            String path = Path.Combine(installPath, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
        }

        private String launch() {
            MainForm form = new MainForm();
            form.Show();
            String log = form.Controls["messageBox"].Text;
            form.Close();
            return log;
        }

        [Test]
        public void launchRewritesScriptsAndClearsFolders() {
            Directory.CreateDirectory(Path.Combine(installPath, "dorvevik/app/WEB-INF/ext/db"));
            putFile("system/server/work/Catalina/a.class");
            putFile("system/server/logs/catalina.log");
            putFile("dorvevik/log/app.log");

            String log = launch();

            Assert.AreEqual(installPath, MainForm.getCurrentPath());
            String db = Path.Combine(installPath, "dorvevik/app/WEB-INF/ext/db");
            Assert.AreEqual(installPath + "\\system\\mysql\\bin\\mysqldump -u%1 -p%2 %3 > %4",
                File.ReadAllText(Path.Combine(db, "backup.bat")).TrimEnd());
            Assert.AreEqual(installPath + "\\system\\mysql\\bin\\mysql -u%1 -p%2 %3 < %4",
                File.ReadAllText(Path.Combine(db, "recovery.bat")).TrimEnd());
            StringAssert.Contains("【初始化】成功！", log);
            foreach (String folder in new String[] { "system/server/work", "system/server/logs", "dorvevik/log" }) {
                Assert.IsTrue(Directory.Exists(Path.Combine(installPath, folder)), folder);
                Assert.IsEmpty(Directory.GetFileSystemEntries(Path.Combine(installPath, folder)), folder);
            }
        }

        [Test]
        public void launchWithoutDbFolderLogsFailure() {
            StringAssert.Contains("【初始化】失败", launch());
        }
    }
}
