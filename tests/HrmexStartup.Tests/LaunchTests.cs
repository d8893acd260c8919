using System;
using System.IO;
using FMStartup;
using NUnit.Framework;

namespace HrmexStartup.Tests
{
    /// <summary>
    /// 启动：MainForm_Load 以工作目录为安装目录，改写数据库脚本并清理工作区
    /// </summary>
    [TestFixture]
    public class LaunchTests : InstallFolderTest{

        [Test]
        public void launchRewritesScriptsAndClearsFolders() {
            putFile("system/server/work/Catalina/a.class");
            putFile("system/server/logs/catalina.log");
            putFile("dorvevik/log/app.log");

            MainForm form = launch();

            Assert.AreEqual(installPath, MainForm.getCurrentPath());
            String db = Path.Combine(installPath, "dorvevik/app/WEB-INF/ext/db");
            Assert.AreEqual(installPath + "\\system\\mysql\\bin\\mysqldump -u%1 -p%2 %3 > %4",
                File.ReadAllText(Path.Combine(db, "backup.bat")).TrimEnd());
            Assert.AreEqual(installPath + "\\system\\mysql\\bin\\mysql -u%1 -p%2 %3 < %4",
                File.ReadAllText(Path.Combine(db, "recovery.bat")).TrimEnd());
            StringAssert.Contains("【初始化】成功！", log(form));
            assertFoldersEmpty();
            form.Dispose();
        }

        [Test]
        public void launchRecreatesFoldersWhenWorkIsMissing() {
            if (Directory.Exists(Path.Combine(installPath, "system/server/work")))
                Directory.Delete(Path.Combine(installPath, "system/server/work"), true);
            putFile("system/server/logs/catalina.log");
            putFile("dorvevik/log/app.log");

            launch().Dispose();

            assertFoldersEmpty();
        }

        private void assertFoldersEmpty() {
            foreach (String folder in new String[] { "system/server/work", "system/server/logs", "dorvevik/log" }) {
                Assert.IsTrue(Directory.Exists(Path.Combine(installPath, folder)), folder);
                Assert.IsEmpty(Directory.GetFileSystemEntries(Path.Combine(installPath, folder)), folder);
            }
        }

        [Test]
        public void launchWithoutDbFolderLogsFailure() {
            Directory.Delete(Path.Combine(installPath, "dorvevik/app/WEB-INF/ext/db"), true);
            MainForm form = launch();
            StringAssert.Contains("【初始化】失败", log(form));
            form.Dispose();
        }
    }
}
