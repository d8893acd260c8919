/*
 * Checks what MainForm does at startup in the install folder. It should rewrite backup.bat and
 * recovery.bat with absolute mysql tool paths, leave the server work, server logs and app log
 * folders existing and empty, and report the result in the messageBox log. Most tests create the
 * form in process through launch. The second-copy test instead starts the built executable twice
 * as separate processes, to check that a refused copy changes nothing the running copy uses.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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
            // Expected text is installPath followed by backslash-separated parts, for example
            // /tmp/hrmex-<guid>\system\mysql\bin\mysqldump. TrimEnd ignores any trailing newline
            // the form writes.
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
            // The work folder must be recreated even when it is absent before launch.
            deleteFolder("system/server/work");
            putFile("system/server/logs/catalina.log");
            putFile("dorvevik/log/app.log");

            launch().Dispose();

            assertFoldersEmpty();
        }

        [Test]
        public void secondCopyIsRefusedAndTouchesNothing() {
            String backup = Path.Combine(installPath, "dorvevik/app/WEB-INF/ext/db/backup.bat");
            String work = Path.Combine(installPath, "system/server/work");
            // With work removed first, its reappearance shows that the first copy has finished its
            // startup steps.
            deleteFolder("system/server/work");
            Process first = startCopy();
            Process second = null;
            try {
                Assert.IsTrue(waitFor(() => File.Exists(backup) && Directory.Exists(work), 30), "first copy did not launch");
                // These markers would vanish if the second copy rewrote the scripts or cleared the
                // folders.
                putFile("system/server/work/keep");
                File.WriteAllText(backup, "kept");

                second = startCopy();
                //第二个副本启动时不启动其他进程（isRunning 扫描进程表时，结束的进程会使它失败）
                Thread.Sleep(5000);
                // A quoted name in xwininfo's tree output means a window with exactly that title
                // exists somewhere on the display.
                Assert.IsTrue(waitFor(() => xwininfo("-root -tree").Contains("\"错误提示\""), 30), "no error box");
                // The refused copy stays open behind its error box, so it must still be running
                // here.
                Assert.IsFalse(second.HasExited);
                Assert.AreEqual("kept", File.ReadAllText(backup));
                Assert.IsTrue(File.Exists(Path.Combine(work, "keep")));
            } finally {
                // Killing both copies in finally keeps a failed assertion from leaving a copy
                // running.
                first.Kill();
                if (second != null)
                    second.Kill();
            }
        }

        /// <summary>
        /// 像用户一样启动构建出的程序（经由名为 HrmexStartup 的 Mono 运行时）
        /// </summary>
        private Process startCopy() {
            String bin = Path.GetFullPath(Path.Combine(testFolder(), "../../../../src/HrmexStartup/bin/Debug"));
            // The launcher gets the exe path as one quoted argument, so spaces in the build path
            // do not split it.
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(bin, "HrmexStartup"), "\"" + Path.Combine(bin, "HrmexStartup.exe") + "\"");
            info.UseShellExecute = false;
            // The working directory, not the executable's location, makes installPath the install
            // folder for this copy.
            info.WorkingDirectory = installPath;
            return Process.Start(info);
        }

        private void assertFoldersEmpty() {
            // Each folder must exist and be empty. The folder name is the assertion message, so a
            // failure says which folder it was.
            foreach (String folder in new String[] { "system/server/work", "system/server/logs", "dorvevik/log" }) {
                Assert.IsTrue(Directory.Exists(Path.Combine(installPath, folder)), folder);
                Assert.IsEmpty(Directory.GetFileSystemEntries(Path.Combine(installPath, folder)), folder);
            }
        }

        [Test]
        public void launchWithoutDbFolderLogsFailure() {
            // Without the db folder the scripts cannot be rewritten, and the log must report
            // failure instead of success.
            Directory.Delete(Path.Combine(installPath, "dorvevik/app/WEB-INF/ext/db"), true);
            MainForm form = launch();
            StringAssert.Contains("【初始化】失败", log(form));
            form.Dispose();
        }
    }
}
