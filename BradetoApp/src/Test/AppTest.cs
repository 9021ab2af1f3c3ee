/*
 * Exercises the module manager's auto-start, auto-stop and recovery strategies, then the
 * application form's polling timer, exit paths, credential prompt and log file. Small subclasses
 * supply the hooks the tests need. FailingModule throws on open while told to and counts its
 * closes. FastManager has a zero Delay, and TestAppForm sets its server role and exit confirmation
 * by fields and can drive its own window procedure and tray exit item. The form tests run the
 * message loop through Pump and share the static master module, so they wait for state changes
 * instead of expecting them at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Bradeto.Gui;
using Bradeto.Test;
using NUnit.Framework;

namespace Bradeto.App.Test
{
    /// <summary>
    /// A test module whose DoOpen throws while Fail is set, so recovery has a real failure to act
    /// on; otherwise it declares itself open, and each close adds one to Closes.
    /// </summary>
    public class FailingModule : TestModule
    {
        public bool Fail;
        public int Closes;

        protected override void DoOpen()
        {
            if (Fail)
                throw new InvalidOperationException("ERR-TST-00005 cannot open");
            DeclareOpen();
        }

        protected override void DoClose()
        {
            Closes++;
            base.DoClose();
        }
    }

    /// <summary>
    /// A module manager whose Delay is zero; tests use it where a single Poll must already act,
    /// while the recovery-timing test keeps a plain manager.
    /// </summary>
    public class FastManager : ModuleManager
    {
        public FastManager()
        {
            Delay = TimeSpan.Zero;
        }
    }

    /// <summary>
    /// An application form whose server role and exit confirmation come from public fields instead
    /// of the real checks.
    /// </summary>
    public class TestAppForm : AppForm
    {
        public bool Server;
        public bool Confirm = true;

        protected override bool IsServer() { return Server; }
        protected override bool ConfirmExit() { return Confirm; }

        /// <summary>
        /// Exposes the form's protected module manager to tests.
        /// </summary>
        public ModuleManager Manager { get { return ModuleManager; } }

        /// <summary>
        /// Builds message 0x112 for the form's own handle with aId as its wParam and calls WndProc
        /// directly, so the form handles it at once without the message queue.
        /// </summary>
        public void SystemCommand(int aId)
        {
            Message m = Message.Create(Handle, 0x112, (IntPtr)aId, IntPtr.Zero);
            WndProc(ref m);
        }

        public void ClickTrayExit()
        {
            // The tray exit item is held in a private field of AppForm and is reached by
            // reflection; if that field is renamed, GetField returns null and GetValue throws.
            ToolStripMenuItem lItem = (ToolStripMenuItem)typeof(AppForm)
                .GetField("menuItem_NotifyIcon_Exit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            lItem.PerformClick();
        }

    }

    [TestFixture]
    public class ModuleManagerTest
    {
        [Test]
        public void AutoStartReopensAndAutoStopClosesIdleParents()
        {
            // Module a is auto-started, and p is auto-stopped while its child c is open.
            FastManager lManager = new FastManager();
            TestModule a = new TestModule();
            lManager.AddAutoStartModule(a);
            TestModule p = new TestModule();
            TestModule c = new TestModule(p);
            c.Open();
            lManager.AddAutoStopModule(p);
            lManager.Open();

            // The first poll opens the closed auto-start module a, and p stays open because its
            // child c is still open.
            lManager.Poll();
            Assert.IsTrue(a.IsOpen);
            Assert.IsTrue(p.IsOpen);
            a.Close();
            c.Close();
            // Both a and c are now closed: the poll opens a again and closes p, which has no open
            // child left.
            lManager.Poll();
            Assert.IsTrue(a.IsOpen);
            Assert.IsFalse(p.IsOpen);
        }

        [Test]
        public void AttemptsFollowTheDelaysUpToTheMaximum()
        {
            ModuleManager lManager = new ModuleManager();
            FailingModule f = new FailingModule { Fail = true };
            // Open does not pass on the exception from DoOpen (the test would stop otherwise), so
            // f is left failed with an InvalidOperationException for the strategy to act on.
            f.Open();
            int lAttempts = 0;
            ModuleRecoveryStrategy s = new ModuleRecoveryStrategy(typeof(FailingModule), m => lAttempts++).WithMaxAttempts(2);
            s.FirstDelay = TimeSpan.FromMilliseconds(300);
            s.NextDelay = TimeSpan.FromMilliseconds(300);
            lManager.AddStrategy(s);

            // Worked timing with 300 ms delays and 400 ms sleeps: this first call only starts the
            // first delay, so no attempt runs yet.
            lManager.AttemptRecovery(f);
            Assert.AreEqual(0, lAttempts);
            Thread.Sleep(400);
            // After 400 ms the first delay is over and one attempt runs; the next call comes
            // within the following 300 ms delay and does nothing.
            lManager.AttemptRecovery(f);
            lManager.AttemptRecovery(f);
            Assert.AreEqual(1, lAttempts);
            Thread.Sleep(400);
            // Each 400 ms sleep would allow one more attempt, but WithMaxAttempts(2) keeps the
            // count at 2.
            lManager.AttemptRecovery(f);
            Thread.Sleep(400);
            lManager.AttemptRecovery(f);
            Assert.AreEqual(2, lAttempts);
        }

        [Test]
        public void StrategiesApplyByTypeAndInOrder()
        {
            ModuleManager lManager = new ModuleManager();
            FailingModule f = new FailingModule { Fail = true };
            f.Open();
            string lTrace = "";
            // Trace for "AB": T does not match because FailingModule is not a TextModule, and E
            // does not match because the failure is no ArgumentException. A matches and runs on
            // the first call. Its single attempt is then used up, so the second call falls through
            // to B.
            lManager.AddStrategy(Immediate(new ModuleRecoveryStrategy(typeof(TextModule), m => lTrace += "T")));
            lManager.AddStrategy(Immediate(new ModuleRecoveryStrategy(typeof(TestModule), typeof(ArgumentException), m => lTrace += "E")));
            lManager.AddStrategy(Immediate(new ModuleRecoveryStrategy(typeof(TestModule), typeof(InvalidOperationException), m => lTrace += "A").WithMaxAttempts(1)));
            lManager.AddStrategy(Immediate(new ModuleRecoveryStrategy(typeof(FailingModule), m => lTrace += "B")));

            // A short wait so that the zero delays have surely passed before the first call.
            Thread.Sleep(20);
            lManager.AttemptRecovery(f);
            lManager.AttemptRecovery(f);
            Assert.AreEqual("AB", lTrace);
        }

        /// <summary>
        /// Sets both delays to zero so the strategy may act on the next recovery call, and returns
        /// the same strategy so it can wrap a constructor inline.
        /// </summary>
        static ModuleRecoveryStrategy Immediate(ModuleRecoveryStrategy s)
        {
            s.FirstDelay = TimeSpan.Zero;
            s.NextDelay = TimeSpan.Zero;
            return s;
        }

        [Test]
        public void HistoryIsForgottenOnceTheModuleIsWell()
        {
            FastManager lManager = new FastManager();
            FailingModule f = new FailingModule { Fail = true };
            f.Open();
            int lAttempts = 0;
            // Counts only attempts made for f, with one attempt allowed until the history is
            // cleared.
            ModuleRecoveryStrategy s = Immediate(new ModuleRecoveryStrategy(typeof(FailingModule), m => { if (m == f) lAttempts++; }).WithMaxAttempts(1));
            s.RecoveryDelay = TimeSpan.FromMilliseconds(200);
            lManager.AddStrategy(s);
            lManager.Open();

            Thread.Sleep(20);
            lManager.AttemptRecovery(f);
            lManager.AttemptRecovery(f);
            Assert.AreEqual(1, lAttempts);

            // f opens, but the poll comes before RecoveryDelay has passed, so after the new
            // failure the old history still blocks a second attempt.
            f.Fail = false;
            f.Open();
            lManager.Poll();
            f.DeclareFailed(new Exception("ERR-TST-00006 again"));
            Thread.Sleep(20);
            lManager.AttemptRecovery(f);
            Assert.AreEqual(1, lAttempts);

            // This time f stays open for 300 ms, past the 200 ms RecoveryDelay. The poll clears
            // its history, so the next failure gets a fresh attempt and the count reaches 2.
            f.Open();
            Thread.Sleep(300);
            lManager.Poll();
            f.DeclareFailed(new Exception("ERR-TST-00006 again"));
            Thread.Sleep(20);
            lManager.AttemptRecovery(f);
            Assert.AreEqual(2, lAttempts);
        }

        [Test]
        public void CloseStrategyLetsAutoStartReopenTheModule()
        {
            FastManager lManager = new FastManager();
            FailingModule f = new FailingModule { Fail = true };
            lManager.AddAutoStartModule(f);
            lManager.AddStrategy(Immediate(new ModuleCloseStrategy(typeof(FailingModule))));
            lManager.Open();

            // This poll has auto-start open f, which fails, and the close strategy then closes it.
            lManager.Poll();
            Assert.IsFalse(f.IsOpen);
            f.Fail = false;
            // Once opening can succeed, later polls let auto-start reopen f. Closes staying at 1
            // shows that the strategy closed f only once.
            for (int i = 0; i < 5 && !f.IsOpen; i++)
            {
                Thread.Sleep(20);
                lManager.Poll();
            }
            Assert.AreEqual(1, f.Closes);
            Assert.IsTrue(f.IsOpen);
        }
    }

    [TestFixture]
    public class AppFormTest
    {
        /// <summary>
        /// Runs the message loop in 10 ms steps until aDone returns true or aMilliseconds have
        /// passed; a timeout is not reported here but by the caller's assert.
        /// </summary>
        public static void Pump(Func<bool> aDone, int aMilliseconds)
        {
            DateTime lLimit = DateTime.Now.AddMilliseconds(aMilliseconds);
            while (!aDone() && DateTime.Now < lLimit)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Test]
        public void TimerPollsAndClosedMasterClosesTheForm()
        {
            TestAppForm f = new TestAppForm();
            // A zero interval makes every timer tick run the module, so more than one run shows
            // repeated polling.
            CountingPolledModule m = new CountingPolledModule(TimeSpan.Zero);
            m.Open();
            f.Show();
            Pump(() => m.Runs > 1, 3000);
            Assert.Greater(m.Runs, 1);

            // Closing the shared master module makes the form dispose itself and closes m along
            // with it.
            ComputingModule.MasterModule.Close();
            Pump(() => f.IsDisposed, 3000);
            Assert.IsTrue(f.IsDisposed);
            Assert.IsFalse(m.IsOpen);
        }

        [Test]
        public void ServerFormMinimizesOnCloseAndExitsFromItsMenus()
        {
            // With Server set, closing the form is refused and the master module stays open.
            TestAppForm f = new TestAppForm { Server = true };
            f.Show();
            // Xvfb has no window manager to minimize the window, so only the refused close shows.
            f.Close();
            Assert.IsFalse(f.IsDisposed);
            Assert.IsTrue(ComputingModule.MasterModule.IsOpen);

            // System command 0x100 through WndProc and, for a second form, the tray exit item both
            // end with the form disposed.
            f.SystemCommand(0x100);
            Pump(() => f.IsDisposed, 3000);
            Assert.IsTrue(f.IsDisposed);

            TestAppForm g = new TestAppForm { Server = true };
            g.Show();
            g.ClickTrayExit();
            Pump(() => g.IsDisposed, 3000);
            Assert.IsTrue(g.IsDisposed);
        }

        [Test]
        public void ConfirmExitCanVetoTheExit()
        {
            TestAppForm f = new TestAppForm { Confirm = false };
            f.Show();
            // Waits for the shared master module to be open, since earlier tests close it.
            Pump(() => ComputingModule.MasterModule.IsOpen, 3000);
            // ConfirmExit returns false, so the tray exit leaves both the form and the master
            // module open; the same click after setting Confirm closes the form.
            f.ClickTrayExit();
            Application.DoEvents();
            Assert.IsFalse(f.IsDisposed);
            Assert.IsTrue(ComputingModule.MasterModule.IsOpen);
            f.Confirm = true;
            f.ClickTrayExit();
            Pump(() => f.IsDisposed, 3000);
            Assert.IsTrue(f.IsDisposed);
        }

        [Test]
        public void CredentialPromptConnectsTheLoginModule()
        {
            TestAppForm f = new TestAppForm();
            f.Show();
            // A unique name per run keeps this login module apart from any other module of the
            // same type.
            TestLoginModule m = new TestLoginModule("Test" + Guid.NewGuid().ToString("N"), false);
            m.Open();
            // Every 100 ms, fills any open credential form and presses OK, standing in for the
            // user.
            System.Windows.Forms.Timer lAnswer = new System.Windows.Forms.Timer { Interval = 100 };
            lAnswer.Tick += (s, e) =>
            {
                NetworkCredentialForm lForm = Application.OpenForms.OfType<NetworkCredentialForm>().FirstOrDefault();
                if (lForm != null)
                {
                    lForm.Controls.Find("textBox_UserName", true)[0].Text = "user";
                    lForm.Controls.Find("textBox_Password", true)[0].Text = "secret";
                    ((Button)lForm.Controls.Find("button_OK", true)[0]).PerformClick();
                }
            };
            lAnswer.Start();
            Pump(() => m.IsOpen, 5000);
            lAnswer.Dispose();
            Assert.IsTrue(m.IsOpen);
            Assert.AreEqual("secret", m.Connected.Password);
            // Once the credential has been given, no credential prompt remains registered.
            Assert.IsNull(InteractiveTasks.GetPrompt<IHasNetworkCredential>());
            f.Dispose();
        }

        [Test]
        public void LogIsAppendedToTheDataFolder()
        {
            FileInfo lLog = FileSystem.DataFile("EventLog.txt");
            // The length before the test is recorded so that only text appended by this test is
            // checked.
            int lLength = lLog.Exists ? File.ReadAllText(lLog.FullName).Length : 0;

            TestAppForm f = new TestAppForm();
            f.Show();
            GlobalLog.Log("MSG-TST-00007 first entry");
            GlobalLog.Log("MSG-TST-00008 second entry");
            f.Close();
            Pump(() => f.IsDisposed, 3000);
            lLog.Refresh();
            // The file is read only after the form is disposed, and only past the old length.
            string lText = File.ReadAllText(lLog.FullName).Substring(lLength);
            StringAssert.Contains("first entry", lText);
            StringAssert.Contains("second entry", lText);
        }

        [Test]
        public void ModuleExplorerFormOpens()
        {
            // The explorer's title is checked against the master module as its parent.
            using (ModuleExplorerForm f = new ModuleExplorerForm { ParentModule = ComputingModule.MasterModule })
            {
                f.Show();
                Assert.IsTrue(f.Visible);
                Assert.AreEqual("Computing Module Explorer", f.Text);
            }
        }
    }
}
