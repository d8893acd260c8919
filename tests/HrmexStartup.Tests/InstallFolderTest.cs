/*
 * Gives each NUnit test a fresh install folder under the system temp path. SetUp copies it with cp
 * and makes it the working directory. TearDown force-kills every process whose command line
 * contains that folder path before deleting the folder. Helpers shell out to cp, pkill and
 * xwininfo, so the tests need a Unix-like system with an X display. launch shows a MainForm on the
 * calling thread. waitFor pumps window messages while it polls, so the form's events and timers
 * keep running while a test waits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FMStartup;
using NUnit.Framework;

namespace HrmexStartup.Tests
{
    /// <summary>
    /// 每个测试在 stubs/ 的临时副本中运行，并以它为工作目录（安装目录）
    /// </summary>
    public abstract class InstallFolderTest{

        protected String installPath;

        protected static String testFolder() {
            return Path.GetDirectoryName(typeof(InstallFolderTest).Assembly.Location);
        }

        [SetUp]
        public void copyStubs() {
            // Resolves four directory levels above the test assembly's folder, so the result
            // depends on where the build places the assembly.
            String stubs = Path.GetFullPath(Path.Combine(testFolder(), "../../../../stubs"));
            // A GUID in N format (32 hex digits, no dashes) keeps each test's folder apart and
            // gives pkill and pgrep a pattern unique to this test.
            installPath = Path.Combine(Path.GetTempPath(), "hrmex-" + Guid.NewGuid().ToString("N"));
            run("cp", "-a \"" + stubs + "\" \"" + installPath + "\"");
            Environment.CurrentDirectory = installPath;
        }

        [TearDown]
        public void deleteInstallFolder() {
            //结束本测试留下的数据库和服务器进程
            run("pkill", "-9 -f \"" + installPath + "\"");
            // Moves the working directory out of the folder before removing it, so later code does
            // not run inside a deleted directory.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(installPath, true);
        }

        /// <summary>
        /// 运行命令，返回退出码
        /// </summary>
        protected static int run(String fileName, String arguments) {
            Process proc = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
            proc.WaitForExit();
            return proc.ExitCode;
        }

        /// <summary>
        /// 运行 xwininfo，返回它的输出（窗口名称、映射状态）
        /// </summary>
        protected static String xwininfo(String arguments) {
            Process proc = Process.Start(new ProcessStartInfo("xwininfo", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // All output is read before WaitForExit, so a full pipe buffer cannot block the child
            // process while this method waits for it.
            String info = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            return info;
        }

        protected void putFile(String relativePath) {
            String path = Path.Combine(installPath, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
        }

        protected void deleteFolder(String relativePath) {
            if (Directory.Exists(Path.Combine(installPath, relativePath)))
                Directory.Delete(Path.Combine(installPath, relativePath), true);
        }

        protected static MainForm launch() {
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        protected static String log(Form form) {
            return form.Controls["messageBox"].Text;
        }

        /// <summary>
        /// 等待条件成立，最多 seconds 秒；期间处理窗口消息
        /// </summary>
        protected static Boolean waitFor(Func<Boolean> condition, int seconds) {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // The condition is checked before the deadline, so a condition that is already true
            // returns true at once. Each round pumps messages and then sleeps 100 ms, so seconds =
            // 10 gives roughly 100 polls.
            while (!condition()) {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(100);
            }
            return true;
        }
    }
}
