namespace Bradeto.App
{
    partial class AppForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer_App = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.menu_NotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItem_NotifyIcon_Restore = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_NotifyIcon_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_NotifyIcon.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer_App
            // 
            this.timer_App.Enabled = true;
            this.timer_App.Interval = 500;
            this.timer_App.Tick += new System.EventHandler(this.timer_App_Tick);
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon.ContextMenuStrip = this.menu_NotifyIcon;
            this.notifyIcon.Text = "notifyIcon";
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // menu_NotifyIcon
            // 
            this.menu_NotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_NotifyIcon_Restore,
            this.menuItem_NotifyIcon_Exit});
            this.menu_NotifyIcon.Name = "menu_NotifyIcon";
            this.menu_NotifyIcon.Size = new System.Drawing.Size(113, 48);
            // 
            // menuItem_NotifyIcon_Restore
            // 
            this.menuItem_NotifyIcon_Restore.Name = "menuItem_NotifyIcon_Restore";
            this.menuItem_NotifyIcon_Restore.Size = new System.Drawing.Size(112, 22);
            this.menuItem_NotifyIcon_Restore.Text = "Restore";
            this.menuItem_NotifyIcon_Restore.Click += new System.EventHandler(this.menuItem_NotifyIcon_Restore_Click);
            // 
            // menuItem_NotifyIcon_Exit
            // 
            this.menuItem_NotifyIcon_Exit.Name = "menuItem_NotifyIcon_Exit";
            this.menuItem_NotifyIcon_Exit.Size = new System.Drawing.Size(112, 22);
            this.menuItem_NotifyIcon_Exit.Text = "Exit";
            this.menuItem_NotifyIcon_Exit.Click += new System.EventHandler(this.menuItem_NotifyIcon_Exit_Click);
            // 
            // AppForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "AppForm";
            this.Text = "AppForm";
            this.menu_NotifyIcon.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Timer timer_App;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip menu_NotifyIcon;
        private System.Windows.Forms.ToolStripMenuItem menuItem_NotifyIcon_Restore;
        private System.Windows.Forms.ToolStripMenuItem menuItem_NotifyIcon_Exit;

    }
}
