/*
 * Starts a MySQL server and then Tomcat as child processes from a small window, logging progress
 * in a read-only text box and moving to the tray when minimized. On load it refuses to run beside
 * another copy, loads a local page into the embedded browser, writes backup and recovery batch
 * files and empties work folders. Start and Stop each run their sequence on a new thread. Those
 * threads touch controls only through appendMessage and setEnabled, which hand the work to the
 * window thread with Invoke. mysqlProc and tomcatProc are shared by the start and stop threads,
 * the exit handlers and FormClosing, which blocks closing while either process is alive.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

namespace FMStartup
{
    public partial class MainForm : Form{
     
        /// <summary>
        /// 导入ShowWindow函数
        /// </summary>
        /// <param name="hWnd">句柄</param>
        /// <param name="nCmdShow">显示方式</param>
        /// <returns>窗口之前可见返回true，否则返回false</returns>
        [DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)] //声明外部函数dll引用
        //将ShowWindow函数导入MainForm类，用于将启动的tomcat显示的窗口隐藏
        private static extern Boolean ShowWindow(IntPtr hWnd, Int32 nCmdShow);

        public MainForm() {
            InitializeComponent();
        }

        /// <summary>
        /// 当前程序所在路径
        /// </summary>
        private static String currentPath;
        /// <summary>
        /// Returns the directory captured in MainForm_Load; it stays null until that handler has
        /// run.
        /// </summary>
        public static String getCurrentPath(){
            return currentPath;
        }

        private void MainForm_Load(object sender, EventArgs e) {

            //当前路径
            currentPath = Environment.CurrentDirectory;

            // The check comes before any file is touched, so a second copy closes without
            // rewriting scripts or clearing folders the first copy is using.
            if (isRunning()) {
                MessageBox.Show("启动失败：您之前已经启动了本程序，请在任务栏或右下角查找。", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();//关闭整个程序
                return;
            }

            // The page path is built from the working directory; for example, C:\app gives
            // C:\app\system\app.htm.
            wbLink.Url = new Uri(currentPath + "\\system\\app.htm");

            //初始化
            mysqlBackupCmd();//初始化：修改数据库脚本
            delTomcatWork();//初始化：清理Tomcat工作区
            // The tray icon stays hidden until the form is minimized, and Stop starts disabled
            // because no process has been launched yet.
            notifyIcon.Visible = false;//“托盘”图标
            startBnt.Enabled = true;//启动数据库/服务按钮可用
            stopBnt.Enabled = false;//停止服务按钮不可用
        }

        /// <summary>
        /// 判断程序是否运行
        /// </summary>
        /// <returns></returns>
        private Boolean isRunning() {
            // Processes are matched on name only, so any other process with the same executable
            // name, from any folder, counts as a running copy.
            Process[] processArr = Process.GetProcesses();
            foreach (Process pro in processArr) {
                // Skipping the current Id keeps this instance from matching itself.
                if (pro.Id != Process.GetCurrentProcess().Id){
                    if (pro.ProcessName.Equals(Process.GetCurrentProcess().ProcessName)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 删除Tomcat工作区临时文件
        /// </summary>
        private void delTomcatWork() {
            // Each folder is cleared and recreated on its own, so a missing one does not skip the
            // others.
            foreach (String folder in new String[] { "\\system\\server\\work", "\\system\\server\\logs", "\\dorvevik\\log" }) {
                try {
                    if (Directory.Exists(currentPath + folder))
                        Directory.Delete(currentPath + folder, true);
                    // CreateDirectory also runs when the folder was absent, so each path exists
                    // afterwards unless an exception stopped that folder.
                    Directory.CreateDirectory(currentPath + folder);
                } catch{}
            }
        }

        /// <summary>
        /// 修改数据库脚本
        /// </summary>
        private void mysqlBackupCmd() {
            try {

                // Each batch file is overwritten with a single line that holds the absolute path
                // of the bundled client. %1 to %4 are the batch arguments: user, password,
                // database and dump file.
                StreamWriter streamWriter = new StreamWriter(currentPath + "\\dorvevik\\app\\WEB-INF\\ext\\db\\backup.bat");
                streamWriter.WriteLine(currentPath + "\\system\\mysql\\bin\\mysqldump -u%1 -p%2 %3 > %4");
                streamWriter.Close();

                // recovery.bat mirrors backup.bat, but it feeds the file in %4 to the mysql client
                // instead of writing the dump into it.
                streamWriter = new StreamWriter(currentPath + "\\dorvevik\\app\\WEB-INF\\ext\\db\\recovery.bat");
                streamWriter.WriteLine(currentPath + "\\system\\mysql\\bin\\mysql -u%1 -p%2 %3 < %4");
                streamWriter.Close();

                //init log
                messageBox.AppendText("【初始化】成功！\r\n");
            } catch (Exception ee) {
                // This runs on the window thread during Load, so messageBox is appended to
                // directly rather than through appendMessage.
                messageBox.AppendText("【初始化】失败，无法生成数据库脚本，原因：" + ee.Message + "\r\n");
            }
        }

        /// <summary>
        /// 在窗口线程上追加日志（启动/停止线程和进程退出事件都不在窗口线程上）
        /// </summary>
        /// <param name="text">日志</param>
        private void appendMessage(String text) {
            // Invoke blocks the calling worker thread until the window thread has appended the
            // text, which keeps log fragments in order.
            Invoke(new Action<String>(messageBox.AppendText), text);
        }

        /// <summary>
        /// 在窗口线程上设置按钮是否可用
        /// </summary>
        /// <param name="button">按钮</param>
        /// <param name="enabled">是否可用</param>
        private void setEnabled(Button button, Boolean enabled) {
            // This uses the same blocking Invoke as appendMessage, so the caller continues only
            // after the button state has changed.
            Invoke(new MethodInvoker(() => button.Enabled = enabled));
        }

        /// <summary>
        /// Kept after start so the exit handler and FormClosing can check HasExited; each start
        /// replaces it with a new Process.
        /// </summary>
        private Process mysqlProc;//mysql进程
        private Process tomcatProc;//tomcat进程

        /// <summary>
        /// 启动mysql数据库
        /// </summary>
        /// <returns>成功返回true，失败false</returns>
        private Boolean startMysql(){
            // Any exception while building or starting the process is logged and turned into
            // false, so startService has a single failure path.
            try {
                //参数
                String arguments =
                    "--defaults-file=\"" + currentPath + "\\system\\mysql\\my.ini\" "
                    + "--console";
                String filename = currentPath + "\\system\\mysql\\bin\\mysqld.exe";

                //进程启动
                mysqlProc = new Process();
                // UseShellExecute must be false for CreateNoWindow to apply, which keeps the
                // server console hidden.
                mysqlProc.StartInfo.UseShellExecute = false;
                mysqlProc.StartInfo.CreateNoWindow = true;
                mysqlProc.StartInfo.FileName = filename;
                mysqlProc.StartInfo.Arguments = arguments;
                // Exited fires only when EnableRaisingEvents is set. The handler runs on a
                // thread-pool thread, which is why it logs through appendMessage.
                mysqlProc.EnableRaisingEvents = true;
                mysqlProc.Exited += mySqlProcessExit;
                appendMessage("【数据库】启动．．．");
                mysqlProc.Start();//启动mysql进程，未启动不能获取id

                // Startup is judged only by survival: mysqld counts as started if it is still
                // alive after 5 one-second checks. For example, a process that quits after 2 s
                // ends the loop at i = 2, and the method returns false.
                int num = 5;

                //等{num}秒，期间进程退出则不再等待
                int i = 0;
                while (i < num) {
                    i++;
                    Thread.Sleep(1000);
                    appendMessage("．");//不间断回车符刷新            
                    if (mysqlProc.HasExited)
                        break;//如果是数据库未启动错误，直接退出返回；否则继续等
                }
                appendMessage("\r\n");//不间断回车符刷新
                if (mysqlProc.HasExited) {
                    //中断
                    appendMessage("【数据库】启动失败。\r\n");
                    return false;
                } else {
                    //成功
                    appendMessage("【数据库】启动成功！\r\n");
                    return true;
                }
            } catch (Exception ee) {
                appendMessage("【数据库】启动失败：" + ee.Message + "\r\n");
                return false;
            }
        }

        /// <summary>
        /// mysql进程退出处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mySqlProcessExit(Object sender, EventArgs e) {
            // This also fires when stopMysql shuts the server down, so a normal stop logs this
            // line too.
            appendMessage("【数据库】已停止（" + mysqlProc.ExitCode + "）。\r\n");
        }

        /// <summary>
        /// 停止mysql数据库
        /// </summary>
        private void stopMysql() {
            try {
                String arguments = "-uroot -pYOUR_DB_PASSWORD shutdown";
                String filename = currentPath + "\\system\\mysql\\bin\\mysqladmin.exe";

                //进程
                Process proc = new Process();
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                // Output is redirected and read to the end before WaitForExit, so a full pipe
                // buffer cannot stall the child while the parent waits.
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.FileName = filename;
                proc.StartInfo.Arguments = arguments;

                //启动
                appendMessage("【数据库】停止．．．\r\n");
                // mysqladmin asks the running server to shut down; the Exited handler on mysqlProc
                // then logs the stop.
                proc.Start();

                //停止
                proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                proc.Close();
            } catch (Exception ee) {
                appendMessage("【数据库】停止失败：" + ee.Message + "\r\n");
            }
        }

        /// <summary>
        /// Tomcat进程退出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tomcatProcessExit(Object sender, EventArgs e) {
            appendMessage("【服务器】已停止（" + tomcatProc.ExitCode + "）。\r\n");
        }

        /// <summary>
        /// 停止Tomcat服务器
        /// </summary>
        private void stopTomcat() {
            appendMessage("【服务器】停止．．．\r\n");
            try {
                // Exceptions are swallowed here, including the one raised when tomcatProc is still
                // null because no start has happened.
                tomcatProc.CloseMainWindow();
            } catch{}
            try {
                // HasExited is checked first because Kill throws on a process that has already
                // exited.
                if (!tomcatProc.HasExited)
                    tomcatProc.Kill();
            } catch { 
            }
        }

        /// <summary>
        /// 启动Tomcat服务器
        /// </summary>
        /// <returns></returns>
        private Boolean startTomcat() {
            try {
                tomcatProc = new Process();
                String tomcatPath = currentPath + "\\system\\server";
                String jrePath = currentPath + "\\system\\server\\jre";
                // EnvironmentVariables starts with a copy of the launcher's environment; the
                // bundle's own values replace any CATALINA_HOME or JRE_HOME already there.
                tomcatProc.StartInfo.EnvironmentVariables["CATALINA_HOME"] = tomcatPath;
                tomcatProc.StartInfo.EnvironmentVariables["JRE_HOME"] = jrePath;
                // The run argument keeps Tomcat inside catalina.bat's own console, so tomcatProc
                // stays alive as long as the server does.
                tomcatProc.StartInfo.Arguments = "run";
                tomcatProc.StartInfo.FileName = tomcatPath + "\\bin\\catalina.bat";
                tomcatProc.StartInfo.UseShellExecute = false;
                // A console is created on purpose here; the loop below hides it with ShowWindow.
                tomcatProc.StartInfo.CreateNoWindow = false;
                tomcatProc.EnableRaisingEvents = true;
                tomcatProc.Exited += tomcatProcessExit;
                appendMessage("【服务器】启动．．．");
                tomcatProc.Start();

                //隐藏tomcat窗口
                while (!ShowWindow(tomcatProc.MainWindowHandle, 0)) {
                    Thread.Sleep(5);
                    tomcatProc.Refresh();
                }

                // This is the same survival test as startMysql, stretched over 10 seconds.
                int num = 10;

                int i = 0;//等待10秒钟，如果启动成功，退出
                while (i < num) {
                    i++;
                    Thread.Sleep(1000);
                    appendMessage("．");//不间断回车符刷新
                    if (tomcatProc.HasExited)
                        break;
                }
                appendMessage("\r\n");//不间断回车符刷新

                if (tomcatProc.HasExited) {
                    appendMessage("【服务器】启动失败。\r\n");
                    return false;
                } else {
                    appendMessage("【服务器】启动成功！\r\n");
                    return true;
                }
            } catch (Exception ee) {
                appendMessage("【服务器】启动失败：" + ee.Message + "\r\n");
                return false;
            }
        }

        /// <summary>
        /// 启动数据库/服务按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void startBnt_Click(Object sender, EventArgs e) {
            // The sequence runs on a new thread so the 5 s and 10 s waits do not freeze the
            // window.
            Thread thread = new Thread(new ThreadStart(startService));//定义一个线程启动事件
            thread.Start();//启动线程
        }

        /// <summary>
        /// 启动数据库/服务按钮处理
        /// </summary>
        private void startService() {
            // Start is disabled first so a second click cannot launch a parallel sequence. It is
            // re-enabled on either failure, and Stop is enabled only when both processes came up.
            setEnabled(startBnt, false);//启动按钮不可用
            if (!startMysql()) {
                setEnabled(startBnt, true);//启动按钮可用，终止
                return;
            }

            if (!startTomcat()) {
                setEnabled(startBnt, true);//启动按钮可用，终止
                return;
            }

            setEnabled(stopBnt, true);//关闭按钮可用
        }

        /// <summary>
        /// 停止服务按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void stopBnt_Click(Object sender, EventArgs e) {
            Thread thread = new Thread(new ThreadStart(stopService));//定义一个线程关闭事件
            thread.Start();//启动线程
        }

        /// <summary>
        /// 停止服务按钮事件处理
        /// </summary>
        private void stopService() {
            // Tomcat is stopped before MySQL. Start is enabled again even if a step failed, since
            // failures here are only logged.
            setEnabled(stopBnt, false);//关闭按钮不可用
            stopTomcat();
            stopMysql();
            setEnabled(startBnt, true);//启动按钮可用
        }

        /// <summary>
        /// 软件窗口关闭前事件，仅仅关闭“软件窗口”
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            // && binds tighter than ||, so the test reads as "MySQL alive, or Tomcat alive", and
            // either case cancels the close.
            if (mysqlProc != null && !mysqlProc.HasExited || (tomcatProc != null && !tomcatProc.HasExited)) {
                MessageBox.Show("系统正处于运行状态，请先停止服务后，再关闭本程序。", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 最小化-“隐藏”事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_SizeChanged(object sender, EventArgs e){
            // Minimizing hides the form and shows the tray icon in its place; showCurrWindow
            // reverses both.
            if (this.WindowState == FormWindowState.Minimized){
                this.Hide();//隐藏
                notifyIcon.Visible = true;//“托盘”图标
            }
        }

        /// <summary>
        /// “托盘”图标双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e) {
            showCurrWindow();
        }

        /// <summary>
        /// 显示窗口菜单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showWindowMenu_Click(object sender, EventArgs e) {
            showCurrWindow();
        }

        /// <summary>
        /// 显示程序窗口
        /// </summary>
        private void showCurrWindow(){
            Show();//显示出来
            notifyIcon.Visible = false; //“托盘”图标
            //如果“最小化”
            if (this.WindowState == FormWindowState.Minimized){
                // A form shown again after being hidden while minimized stays minimized, so its
                // state is reset to Normal here.
                this.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// The designer wires this to a single click, so one click on the tray icon brings the form
        /// back.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e) {
             showCurrWindow();
        }

        /// <summary>
        /// 咨询建议
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adviceLink_Click(object sender, EventArgs e) {
            // The address is opened with the system's default handler, and any failure, such as no
            // registered browser, is ignored.
            try {
                Process.Start("http://www.hr-vendor.example/hrmex.jsp");
            } catch (Exception) {
            }
        }

    }
}
