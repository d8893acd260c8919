namespace FMStartup
{
    partial class MainForm	{
        /// <summary>
        /// 有关设计器的变量.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button startBnt;
        private System.Windows.Forms.Button stopBnt;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.WebBrowser wbLink;
        private System.Windows.Forms.RichTextBox messageBox;
        private System.Windows.Forms.Label adviceLink;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.startBnt = new System.Windows.Forms.Button();
            this.stopBnt = new System.Windows.Forms.Button();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.wbLink = new System.Windows.Forms.WebBrowser();
            this.messageBox = new System.Windows.Forms.RichTextBox();
            this.adviceLink = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // startBnt
            // 
            this.startBnt.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.startBnt.Location = new System.Drawing.Point(22, 96);
            this.startBnt.Name = "startBnt";
            this.startBnt.Size = new System.Drawing.Size(102, 32);
            this.startBnt.TabIndex = 2;
            this.startBnt.Text = "启动服务";
            this.startBnt.UseVisualStyleBackColor = true;
            this.startBnt.Click += new System.EventHandler(this.startBnt_Click);
            // 
            // stopBnt
            // 
            this.stopBnt.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.stopBnt.Location = new System.Drawing.Point(156, 96);
            this.stopBnt.Name = "stopBnt";
            this.stopBnt.Size = new System.Drawing.Size(102, 32);
            this.stopBnt.TabIndex = 5;
            this.stopBnt.Text = "停止服务";
            this.stopBnt.UseVisualStyleBackColor = true;
            this.stopBnt.Click += new System.EventHandler(this.stopBnt_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "锦程人事管理系统 5.0";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
            // 
            // wbLink
            // 
            this.wbLink.AllowNavigation = false;
            this.wbLink.AllowWebBrowserDrop = false;
            this.wbLink.IsWebBrowserContextMenuEnabled = false;
            this.wbLink.Location = new System.Drawing.Point(337, 96);
            this.wbLink.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbLink.Name = "wbLink";
            this.wbLink.ScrollBarsEnabled = false;
            this.wbLink.Size = new System.Drawing.Size(177, 30);
            this.wbLink.TabIndex = 0;
            this.wbLink.WebBrowserShortcutsEnabled = false;
            // 
            // messageBox
            // 
            this.messageBox.BackColor = System.Drawing.Color.White;
            this.messageBox.Location = new System.Drawing.Point(22, 152);
            this.messageBox.Name = "messageBox";
            this.messageBox.ReadOnly = true;
            this.messageBox.Size = new System.Drawing.Size(492, 171);
            this.messageBox.TabIndex = 6;
            this.messageBox.Text = "";
            // 
            // adviceLink
            // 
            this.adviceLink.AutoSize = true;
            this.adviceLink.BackColor = System.Drawing.Color.Transparent;
            this.adviceLink.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.adviceLink.ForeColor = System.Drawing.Color.White;
            this.adviceLink.Location = new System.Drawing.Point(442, 37);
            this.adviceLink.Name = "adviceLink";
            this.adviceLink.Size = new System.Drawing.Size(72, 16);
            this.adviceLink.TabIndex = 8;
            this.adviceLink.Text = "咨询建议";
            this.adviceLink.Click += new System.EventHandler(this.adviceLink_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(314, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 16);
            this.label1.TabIndex = 9;
            this.label1.Text = "5.0";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(539, 349);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.adviceLink);
            this.Controls.Add(this.messageBox);
            this.Controls.Add(this.wbLink);
            this.Controls.Add(this.stopBnt);
            this.Controls.Add(this.startBnt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "锦程人事管理系统 5.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
