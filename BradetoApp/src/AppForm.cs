/*
 * A Windows Forms base window that ties the application's lifetime to the master computing module
 * and decides where the window shows up: taskbar, system tray, or both. The virtual Should* hooks,
 * most of them derived from IsServer, choose whether closing minimizes, whether the form starts
 * minimized and where it appears in each state. OnLoad subscribes to the master's events and opens
 * the module manager and log writer. The designer timer then drives OnTimerTick, which polls
 * modules, shows pending credential prompts and runs scheduled exits. An exit goes
 * ExitApplication, then OnFormClosing, which closes the master and cancels until it is idle; a
 * master that reaches Closed calls ExitApplication again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bradeto;
using Bradeto.Gui;

namespace Bradeto.App
{
    public partial class AppForm : StandardForm
    {
        /// <summary>
        /// ExitApplication sets this before Close because that call also arrives with
        /// CloseReason.UserClosing. Without it, a server form would minimize instead of exiting.
        /// Once set, it stays set.
        /// </summary>
        private bool _Exiting = false;
        /// <summary>
        /// Starts true so the first minimize to the tray shows the warning. UpdateVisibility clears
        /// it after warning, and the minimize path in OnFormClosing sets it again, so each
        /// close-to-tray warns once.
        /// </summary>
        private bool _WarnMinimize = true;
        /// <summary>
        /// True only while OnFormClosing runs. ExitApplication checks it so that an exit requested
        /// from inside the close, such as the master reporting Closed, does not call Close
        /// re-entrantly.
        /// </summary>
        private bool _AlreadyClosing = false;
        /// <summary>
        /// Set by ScheduleExitApplication and consumed by the next timer tick, so the exit happens
        /// on the timer rather than inside the caller.
        /// </summary>
        private bool _ExitApplicationScheduled = false;

        private ModuleManager _GlobalModuleManager;
        private LogFileWriter _LogFileWriter;
        private SystemMenu _SystemMenu;
        private CommandLine _CommandLine;
        /// <summary>
        /// Set while a credential prompt is shown, so the ticks of its modal loop show no other.
        /// </summary>
        private bool _Prompting = false;

        /// <summary>
        /// InitializeComponent runs first so the designer controls exist. The LogFileWriter
        /// constructor creates the data directory through FileSystem.DataFile. The manager and
        /// writer are only built here; OnLoad opens them.
        /// </summary>
        public AppForm()
        {
            InitializeComponent();
            _LogFileWriter = new LogFileWriter("EventLog.txt");
            _GlobalModuleManager = new ModuleManager();
            _SystemMenu = new SystemMenu(this);
        }

        /// <summary>
        /// Applications register their modules here for auto-start and auto-stop, and add their
        /// recovery strategies.
        /// </summary>
        protected ModuleManager ModuleManager
        {
            get { return _GlobalModuleManager; }
        }

        /// <summary>
        /// The system menu sees each message first, so its entries act; a message it takes goes
        /// no further.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Messages that arrive before the constructor assigns _SystemMenu go straight to the
            // base window procedure.
            if (_SystemMenu == null || !_SystemMenu.Intercept(ref m))
            {
                base.WndProc(ref m);
            }
        }

        public CommandLine CommandLine
        {
            get
            {
                // Parsed once from the process arguments on first access, then cached.
                if (_CommandLine == null)
                {
                    _CommandLine = new CommandLine(System.Environment.GetCommandLineArgs());
                }
                return _CommandLine;
            }
        }

        /// <summary>
        /// Defaults to false. Through the defaults of the hooks below, a server form minimizes on
        /// close, starts minimized and, when minimized, sits in the tray instead of the taskbar.
        /// </summary>
        protected virtual bool IsServer()
        {
            return false;
        }

        protected virtual bool ShouldMinimizeOnClose()
        {
            return IsServer();
        }

        protected virtual bool ShouldShowSystrayNormal()
        {
            return false;
        }

        protected virtual bool ShouldShowSystrayMinimized()
        {
            return IsServer();
        }

        protected virtual bool ShouldShowTaskbarNormal()
        {
            return true;
        }

        protected virtual bool ShouldShowTaskbarMinimized()
        {
            return !IsServer();
        }

        protected virtual bool ShouldMinimizeOnStart()
        {
            return IsServer();
        }

        protected virtual bool ShouldBalloonOnMinimize()
        {
            return true;
        }

        private bool ShouldDialogOnMinimize()
        {
            return false;
        }

        /// <summary>
        /// Event handlers are attached before the manager opens. The "Exit Server" system-menu
        /// entry is added only when closing minimizes, since the close button then no longer exits.
        /// UpdateVisibility runs for the normal state first; setting Minimized afterwards raises
        /// SizeChanged, which reruns it for the minimized state.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.RegisterAsMain();
            ComputingModule.MasterModule.StatusChanged +=
                new ComputingModuleStatusChangedEventHandler(MasterModule_StatusChanged);
            ComputingModule.MasterModule.Closing += new System.ComponentModel.CancelEventHandler(MasterModule_Closing);

            _GlobalModuleManager.Open();
            _LogFileWriter.Open();

            notifyIcon.Icon = this.Icon;
            notifyIcon.Text = this.Text;
            if (ShouldMinimizeOnClose())
            {
                _SystemMenu.Append("Exit Server").Click += new EventHandler(ExitServer_Click);
            }
            UpdateVisibility();
            if (ShouldMinimizeOnStart())
            {
                this.WindowState = FormWindowState.Minimized;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A close that arrives already cancelled is left alone. base.OnFormClosing is not
            // called, so FormClosing subscribers are not raised.
            if (e.Cancel)
            {
                // abort the close operation if required
            }
            else
            {
                _AlreadyClosing = true;
                try
                {
                    if (MinimizeOnClose(e))
                    {
                        // Setting _WarnMinimize before minimizing lets UpdateVisibility, run from
                        // the resulting size change, show the tray warning again.
                        _WarnMinimize = true;
                        this.WindowState = FormWindowState.Minimized;
                        e.Cancel = true;
                    }
                    else if (!ComputingModule.MasterModule.IsIdle)
                    {
                        // Close is started only once. If the master turns Closed during this call,
                        // ExitApplication sees _AlreadyClosing and returns. If the master closes
                        // later, MasterModule_StatusChanged closes the form again.
                        if (!ComputingModule.MasterModule.IsClosing)
                        {
                            ComputingModule.MasterModule.Close();
                        }
                        // If ConfirmExit vetoes the close, the master stays open and so does the
                        // form.
                        e.Cancel = !ComputingModule.MasterModule.IsIdle;
                    }
                    // base.OnFormClosing, and with it the FormClosing event, runs only for a close
                    // that goes ahead.
                    if (!e.Cancel)
                    {
                        base.OnFormClosing(e);
                    }
                }
                finally
                {
                    // Cleared in finally so that a throw from the master's Close cannot leave
                    // ExitApplication blocked.
                    _AlreadyClosing = false;
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.UpdateVisibility();
        }

        
        /// <summary>
        /// Only CloseReason.UserClosing turns into a minimize, so shutdown and other closes exit,
        /// and _Exiting excludes closes that come from ExitApplication. Because of
        /// ShouldMinimizeOnClose, a non-server form never minimizes here by default.
        /// </summary>
        private bool MinimizeOnClose(FormClosingEventArgs e)
        {
            return e.CloseReason == CloseReason.UserClosing && ShouldMinimizeOnClose() && !_Exiting;
        }

        /// <summary>
        /// Called through MasterModule_Closing while the master closes; an override that returns
        /// false cancels that close.
        /// </summary>
        protected virtual bool ConfirmExit()
        {
            return true;
        }

        /// <summary>
        /// Example with IsServer true: when minimized there is no taskbar button, the tray icon is
        /// visible and Restore is enabled, which meets the warning condition. When restored there
        /// is a taskbar button, no tray icon, and Restore is disabled. With IsServer false the tray
        /// icon never shows, so no warning appears.
        /// </summary>
        private void UpdateVisibility()
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.ShowInTaskbar = ShouldShowTaskbarMinimized();
                this.notifyIcon.Visible = ShouldShowSystrayMinimized();
                this.menuItem_NotifyIcon_Restore.Enabled = true;
            }
            else
            {
                this.ShowInTaskbar = ShouldShowTaskbarNormal();
                this.notifyIcon.Visible = ShouldShowSystrayNormal();
                this.menuItem_NotifyIcon_Restore.Enabled = false;
            }
            if (!this.ShowInTaskbar && this.notifyIcon.Visible && _WarnMinimize)
            {
                _WarnMinimize = false;
                WarnUserAboutSystray();
            }
        }

        protected virtual string SystrayWarning()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0} has minimized to the System Tray.", this.Text);
            // The exit hint is added only when closing minimizes, because otherwise the close
            // button exits.
            if (ShouldMinimizeOnClose())
            {
                builder.AppendFormat(
                    "\r\nTo exit {0}, right click the icon and chose Exit",
                    this.Text);
            }
            return builder.ToString();
        }

        private void WarnUserAboutSystray()
        {
            if (ShouldBalloonOnMinimize())
            {
                // The balloon uses a 5000 ms timeout and the form text as its title.
                notifyIcon.ShowBalloonTip(5000, this.Text, SystrayWarning(), ToolTipIcon.Info);
            }
            if (ShouldDialogOnMinimize())
            {
                MessageBox.Show(SystrayWarning());
            }
        }

        protected void RestoreApplication()
        {
            // Setting Normal raises SizeChanged, so UpdateVisibility hides the tray icon as the
            // hooks decide.
            this.WindowState = FormWindowState.Normal;
        }

        protected void ExitApplication()
        {
            // Ignored while OnFormClosing runs, since that method decides the outcome itself.
            if (!_AlreadyClosing)
            {
                _Exiting = true;
                this.Close();
            }
        }

        protected void ScheduleExitApplication()
        {
            _ExitApplicationScheduled = true;
        }
        
        /// <summary>
        /// Does nothing here; derived forms override it.
        /// </summary>
        protected virtual void DisplayGlobalStatus(string aStatus)
        {
        }

        private void menuItem_NotifyIcon_Exit_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        private void menuItem_NotifyIcon_Restore_Click(object sender, EventArgs e)
        {
            RestoreApplication();
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            RestoreApplication();
        }

        private void ExitServer_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        /// <summary>
        /// Run by the designer timer every 500 ms. The flag is cleared before ExitApplication, so
        /// later ticks do not repeat an exit that was cancelled.
        /// </summary>
        protected virtual void OnTimerTick()
        {
            PolledComputingModule.PollAll();

            PromptForCredential();

            if (_ExitApplicationScheduled)
            {
                _ExitApplicationScheduled = false;
                ExitApplication();
            }
        }

        /// <summary>
        /// Shows a credential form for a pending credential prompt; the form removes the prompt
        /// when it is disposed, so each prompt is shown once.
        /// </summary>
        private void PromptForCredential()
        {
            IHasNetworkCredential lRequestor = InteractiveTasks.GetPrompt<IHasNetworkCredential>();
            if (lRequestor != null && !_Prompting)
            {
                _Prompting = true;
                try
                {
                    NetworkCredentialForm lForm = new NetworkCredentialForm();
                    lForm.Attach(lRequestor);
                    lForm.DisplayToUser();
                }
                finally
                {
                    // Cleared in finally so that a throw from the form does not block every later
                    // prompt.
                    _Prompting = false;
                }
            }
        }

        private void timer_App_Tick(object sender, EventArgs e)
        {
            OnTimerTick();
        }

        private void MasterModule_StatusChanged(object Sender, ComputingModuleStatusChangedEventArgs evt)
        {
            // Any status change that leaves the master Closed exits the form, no matter what
            // closed the master.
            if (ComputingModule.MasterModule.Status == ComputingModuleStatus.Closed)
            {
                ExitApplication();
            }
        }
        
        private void MasterModule_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Consulted each time the master starts closing.
            if (!ConfirmExit())
            {
                e.Cancel = true;
            }
        }

        protected void ShowLogFile()
        {
            _LogFileWriter.ShowFile();
        }
    }
}
