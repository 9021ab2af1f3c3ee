/*
 * Exercises the module lifecycle through small subclasses. TestModule can hold back its open or
 * close so a test can finish it later by hand, TextModule wraps a string that lookups can return,
 * and the counting modules record each poll or triggered action. Each test drives state through
 * Open, Close, Pause, Poll or DeclareFailed and then reads Status, IsOpen and Failure, so every
 * assertion depends on the calls made before it. Opening any module also opens the static
 * ComputingModule.MasterModule, which all tests share, so tests release held modules that would
 * otherwise block a later close. Payload and job tests add worker threads, a Windows Forms
 * synchronization context, and a queue that feeds a processor one job per poll.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Bradeto.Test
{
    /// <summary>
    /// A module whose open and close finish at once, unless the test holds them back.
    /// </summary>
    public class TestModule : SimpleComputingModule
    {
        /// <summary>
        /// When true, DoClose returns without declaring the module closed. The module then stays in
        /// Closing until FinishClose is called.
        /// </summary>
        public bool HoldClose;
        /// <summary>
        /// When true, DoOpen returns without declaring the module open. The module then stays in
        /// Opening until FinishOpen is called.
        /// </summary>
        public bool HoldOpen;

        /// <summary>
        /// Every given module is added as a parent before this module can be opened, because an
        /// open module rejects new parents, as InvalidRelationsAreRejected shows.
        /// </summary>
        public TestModule(params ComputingModule[] aParents)
        {
            foreach (ComputingModule p in aParents)
                AddParent(p);
        }

        protected override void DoOpen()
        {
            if (!HoldOpen)
                DeclareOpen();
        }

        /// <summary>
        /// A held open can't be aborted: the module stays Opening.
        /// </summary>
        protected override void DoAbortOpen()
        {
        }

        protected override void DoClose()
        {
            if (!HoldClose)
                DeclareClosed();
        }

        /// <summary>
        /// Releases an open that HoldOpen kept back. Any request queued during Opening runs after
        /// this call.
        /// </summary>
        public void FinishOpen()
        {
            DeclareOpen();
        }

        public void FinishClose()
        {
            DeclareClosed();
        }

        /// <summary>
        /// Exposes the protected GetObject so tests can check which module supplies an object of
        /// type T: an open context, a parent, or the module itself.
        /// </summary>
        public T Find<T>() where T : class
        {
            return GetObject<T>();
        }
    }

    /// <summary>
    /// Opens and closes at once and encapsulates its string, so GetObject&lt;string&gt; on a
    /// related module can return that text.
    /// </summary>
    public class TextModule : EncapsulatingComputingModule<string>
    {
        public TextModule(string aText)
        {
            EncapsulatedObject = aText;
        }

        protected override void DoOpen() { DeclareOpen(); }
        protected override void DoClose() { DeclareClosed(); }
    }

    [TestFixture]
    public class ComputingModuleTest
    {
        /// <summary>
        /// The child holds its close. Closing the parent therefore stops at ClosingChildren, and
        /// the child sits in Closing until it is finished by hand.
        /// </summary>
        [Test]
        public void OpeningSpreadsToParentsAndClosingWaitsForChildren()
        {
            TestModule lParent = new TestModule();
            TestModule lChild = new TestModule(lParent);
            lChild.HoldClose = true;

            // Opening the child also opens its parent and the master module, as the three asserts
            // show.
            lChild.Open();
            Assert.IsTrue(lParent.IsOpen);
            Assert.IsTrue(lChild.IsOpen);
            Assert.IsTrue(ComputingModule.MasterModule.IsOpen);

            lParent.Close();
            Assert.AreEqual(ComputingModuleStatus.ClosingChildren, lParent.Status);
            Assert.AreEqual(ComputingModuleStatus.Closing, lChild.Status);
            // Releasing the child's close lets the waiting parent complete its own close with no
            // further call.
            lChild.FinishClose();
            Assert.AreEqual(ComputingModuleStatus.Closed, lParent.Status);
        }

        [Test]
        public void FailedParentFailsItsOpenChildren()
        {
            TestModule lParent = new TestModule();
            TestModule lChild = new TestModule(lParent);
            // lIdle is never opened, yet the asserts expect it to fail along with the parent.
            TestModule lIdle = new TestModule(lParent);
            lChild.Open();

            lParent.DeclareFailed(new Exception("ERR-TST-00001 broken"));
            Assert.IsTrue(lChild.IsFailed);
            // The child's Failure is a ComputingModuleParentFailedException rather than the
            // exception passed to the parent.
            Assert.IsInstanceOf<ComputingModuleParentFailedException>(lChild.Failure);
            Assert.IsTrue(lIdle.IsFailed);
            // The parent's StatusText carries the failure message.
            StringAssert.Contains("broken", lParent.StatusText);

            // A failed module counts as idle, so opening it starts it again.
            lChild.Open();
            Assert.IsTrue(lParent.IsOpen);
            Assert.IsTrue(lChild.IsOpen);
        }

        [Test]
        public void RequestsMadeWhileClosingOrOpeningRunAfterwards()
        {
            // The close is held, so an Open issued during Closing is queued. The status stays
            // Closing until FinishClose, and then the module reopens by itself.
            TestModule m = new TestModule { HoldClose = true };
            m.Open();
            m.Close();
            m.Open();
            Assert.AreEqual(ComputingModuleStatus.Closing, m.Status);
            m.FinishClose();
            Assert.IsTrue(m.IsOpen);
            // A held module left open would hold the master's close later.
            m.HoldClose = false;
            m.Close();

            // This is the reverse case. A Close issued during a held open waits for FinishOpen,
            // and after that the module closes at once.
            TestModule n = new TestModule { HoldOpen = true };
            n.Open();
            n.Close();
            Assert.AreEqual(ComputingModuleStatus.Opening, n.Status);
            n.FinishOpen();
            Assert.AreEqual(ComputingModuleStatus.Closed, n.Status);
        }

        [Test]
        public void OpeningAndClosingCanBeVetoed()
        {
            TestModule m = new TestModule();
            // Setting Cancel in the Opening handler stops the open, and the module stays Closed.
            m.Opening += (s, e) => e.Cancel = true;
            m.Open();
            Assert.AreEqual(ComputingModuleStatus.Closed, m.Status);

            TestModule n = new TestModule();
            bool lVeto = true;
            // The handler reads lVeto on every call. The first Close is vetoed and the module
            // stays open; the second goes through after the flag is cleared.
            n.Closing += (s, e) => e.Cancel = lVeto;
            n.Open();
            n.Close();
            Assert.IsTrue(n.IsOpen);
            lVeto = false;
            n.Close();
            Assert.IsFalse(n.IsOpen);
        }

        [Test]
        public void PauseAndResumeKeepTheModuleOpen()
        {
            TestModule m = new TestModule();
            m.Open();
            // A paused module is still open but not active, and its StatusText reads "Paused".
            m.Pause();
            Assert.IsTrue(m.IsOpen);
            Assert.IsFalse(m.IsActive);
            Assert.AreEqual("Paused", m.StatusText);

            // Cancelling Resuming vetoes the resume, so the module stays paused.
            m.Resuming += (s, e) => e.Cancel = true;
            m.Resume();
            Assert.IsTrue(m.IsPaused);
        }

        [Test]
        public void GetObjectPrefersOpenContextsOverParents()
        {
            TextModule lParentText = new TextModule("parent");
            TextModule lContextText = new TextModule("context");
            TestModule m = new TestModule(lParentText);
            m.AddContext(lContextText);

            // Opening m opens its parent text, so the parent's string is found first. The context
            // is consulted only after it is opened, and from then on it wins over the parent.
            m.Open();
            Assert.AreEqual("parent", m.Find<string>());
            lContextText.Open();
            Assert.AreEqual("context", m.Find<string>());
            // Asking for the module's own type returns the module itself. A type that no related
            // module holds gives null.
            Assert.AreSame(m, m.Find<TestModule>());
            Assert.IsNull(m.Find<Form>());
        }

        [Test]
        public void InvalidRelationsAreRejected()
        {
            TestModule a = new TestModule();
            TestModule b = new TestModule(a);
            // b is already a's child, so making b a's parent would close a loop. Making a module
            // its own child is refused too; both throw ComputingModuleFailure.
            Assert.Throws<ComputingModuleFailure>(() => a.AddParent(b));
            Assert.Throws<ComputingModuleFailure>(() => a.AddChild(a));

            // An open module can't get a parent; the rejected parent is not kept on its side.
            b.Open();
            TestModule c = new TestModule();
            Assert.Throws<ComputingModuleFailure>(() => b.AddParent(c));
            CollectionAssert.DoesNotContain(b.Parents, c);
            // Closing a closes its child b as well, so no module is left open to hold up the
            // master's close.
            a.Close();
        }
    }

    /// <summary>
    /// Counts DoPoll calls and can throw from one. Delay is the interval the poller waits after a
    /// run before it runs the module again.
    /// </summary>
    public class CountingPolledModule : PolledComputingModule
    {
        public int Runs;
        public bool Throw;

        public CountingPolledModule(TimeSpan aDelay)
        {
            Delay = aDelay;
        }

        protected override void DoPoll()
        {
            Runs++;
            if (Throw)
                throw new Exception("ERR-TST-00002 poll failed");
        }

        protected override void DoOpen() { DeclareOpen(); }
        protected override void DoClose() { DeclareClosed(); }
    }

    /// <summary>
    /// Counts triggered actions. Delay is zero here, yet TriggeredActionRunsAfterTheDelayOrOnClose
    /// shows the action still waits several seconds after a trigger.
    /// </summary>
    public class CountingTriggeredModule : TriggeredComputingModule
    {
        public int Actions;

        public CountingTriggeredModule()
        {
            Delay = TimeSpan.Zero;
        }

        protected override void ExecuteTriggeredAction()
        {
            Actions++;
        }
    }

    [TestFixture]
    public class PolledComputingModuleTest
    {
        [Test]
        public void PollRunsOnlyWhenActiveAndAfterTheDelay()
        {
            CountingPolledModule m = new CountingPolledModule(1.Hours());
            // A poll before Open does nothing.
            m.Poll();
            Assert.AreEqual(0, m.Runs);

            m.Open();
            // The first PollAll runs the open module. The second falls inside the one-hour delay
            // and is skipped, which leaves NextExecution about an hour ahead.
            PolledComputingModule.PollAll();
            PolledComputingModule.PollAll();
            Assert.AreEqual(1, m.Runs);
            Assert.Greater(m.NextExecution, 59.Minutes().FromNow());
        }

        [Test]
        public void ThrowingPollFailsTheModule()
        {
            // An exception thrown from DoPoll is caught by the poll and turned into the module's
            // failure, keeping the exception's message.
            CountingPolledModule m = new CountingPolledModule(TimeSpan.Zero);
            m.Throw = true;
            m.Open();
            m.Poll();
            Assert.IsTrue(m.IsFailed);
            StringAssert.Contains("poll failed", m.Failure.Message);
        }

        [Test]
        public void TriggeredActionRunsAfterTheDelayOrOnClose()
        {
            CountingTriggeredModule m = new CountingTriggeredModule();
            m.Open();
            m.Trigger();
            // A poll right after Trigger does not yet run the action, even with Delay zero. Only
            // after the test waits more than ten seconds does the next poll run it, and it runs
            // once per trigger.
            m.Poll();
            Assert.AreEqual(0, m.Actions);
            Thread.Sleep(10500);
            m.Poll();
            Assert.AreEqual(1, m.Actions);
            m.Poll();
            Assert.AreEqual(1, m.Actions);

            m.Trigger();
            // A trigger still pending at Close runs its action before the module closes.
            m.Close();
            Assert.AreEqual(2, m.Actions);
            Assert.IsFalse(m.IsOpen);
        }

        [Test]
        public void RepeatedTriggersRunTheActionWithinTheMaximumDelay()
        {
            CountingTriggeredModule m = new CountingTriggeredModule();
            m.Open();
            DateTime lStart = DateTime.Now;
            // Triggering every two seconds keeps putting the action off. The test passes only if
            // the action runs once, after close to a minute; the loop gives up at 70 seconds.
            while (m.Actions == 0 && DateTime.Now < lStart.AddSeconds(70))
            {
                m.Trigger();
                Thread.Sleep(2000);
                m.Poll();
            }
            Assert.AreEqual(1, m.Actions);
            Assert.GreaterOrEqual((DateTime.Now - lStart).TotalSeconds, 59);
        }
    }

    public class TestPayloadModule : PayloadComputingModule
    {
        public string Trace = "";
        public bool Fail;
        public bool Handle;

        public TestPayloadModule(bool aAsynchronous)
        {
            Asynchronous = aAsynchronous;
            Delay = TimeSpan.Zero;
        }

        protected override bool InitializePayload()
        {
            Trace += "I";
            return true;
        }

        protected override void ProcessPayload()
        {
            Trace += "P";
            if (Fail)
                throw new Exception("ERR-TST-00003 payload failed");
        }

        protected override void PayloadError(Exception e)
        {
            Trace += "E";
            if (!Handle)
                base.PayloadError(e);
        }

        protected override void FinalizePayload()
        {
            Trace += "F";
        }
    }

    /// <summary>
    /// Records payload, failure, success and completion in Trace, so a test can check that the
    /// steps ran and in which order.
    /// </summary>
    public class TestSynchronizedThread : SynchronizedThread
    {
        public string Trace = "";

        protected override void DoPayload() { Trace += "P"; }
        protected override void DoReportFailure(Exception aFailure) { Trace += "E"; }
        protected override void DoReportSuccess() { Trace += "S"; }
        protected override void DoReportComplete() { Trace += "C"; }
    }

    [TestFixture]
    public class PayloadComputingModuleTest
    {
        [Test]
        public void SynchronousPayloadRunsInThePoll()
        {
            TestPayloadModule m = new TestPayloadModule(false);
            m.Open();
            // A synchronous payload runs inside Poll itself, in the order I, P, F.
            m.Poll();
            Assert.AreEqual("IPF", m.Trace);

            m.Fail = true;
            m.Handle = true;
            // A failure handled in PayloadError adds E between P and F and leaves the module open.
            m.Poll();
            Assert.AreEqual("IPFIPEF", m.Trace);
            Assert.IsTrue(m.IsOpen);
        }

        [Test]
        public void AsynchronousPayloadReportsToTheMainThread()
        {
            // Creating a Control installs a WindowsFormsSynchronizationContext on this thread, as
            // the next line confirms. DoEvents then pumps the messages that carry the worker's
            // reports back to this thread.
            using (new Control())
            {
                Assert.IsInstanceOf<WindowsFormsSynchronizationContext>(SynchronizationContext.Current);
                TestPayloadModule m = new TestPayloadModule(true);
                m.Fail = true;
                m.Open();
                m.Poll();
                DateTime lLimit = 5.Seconds().FromNow();
                while (!m.Trace.EndsWith("F") && !lLimit.Reached())
                    Application.DoEvents();
                // The unhandled error reaches the base PayloadError, which fails the module with
                // the payload's exception.
                Assert.AreEqual("IPEF", m.Trace);
                Assert.IsTrue(m.IsFailed);
                StringAssert.Contains("payload failed", m.Failure.Message);
            }
        }

        [Test]
        public void PayloadsStartedWithoutAContextStillFinish()
        {
            TestPayloadModule m = new TestPayloadModule(true);
            TestSynchronizedThread t = null;
            // The starter thread has no synchronization context, so the reports cannot be posted
            // to a message loop. Both objects must still reach their final step, which the test
            // waits for with Sleep.
            Thread lStarter = new Thread(() =>
            {
                m.Open();
                m.Poll();
                t = new TestSynchronizedThread();
                t.Run();
            });
            lStarter.Start();
            lStarter.Join();
            DateTime lLimit = 5.Seconds().FromNow();
            while (!(m.Trace.EndsWith("F") && t.Trace.EndsWith("C")) && !lLimit.Reached())
                Thread.Sleep(10);
            Assert.AreEqual("IPF", m.Trace);
            Assert.AreEqual("PSC", t.Trace);
        }
    }

    public class TestJob : Job
    {
        public string Name;
    }

    /// <summary>
    /// Appends the name of each job it processes to Done. Delay is zero, so each poll can take a
    /// job.
    /// </summary>
    public class TestJobProcessor : SynchronousJobProcessor<TestJob>
    {
        public string Done = "";

        public TestJobProcessor()
        {
            Delay = TimeSpan.Zero;
        }

        protected override void DoProcess(TestJob aJob)
        {
            // The processor hands on a null job when its queues are empty.
            if (aJob != null)
                Done += aJob.Name;
        }
    }

    [TestFixture]
    public class JobProcessorTest
    {
        [Test]
        public void ProcessorTakesTheQueuedJobsInOrder()
        {
            JobQueue<TestJob> lQueue = new JobQueue<TestJob>();
            TestJobProcessor lProcessor = new TestJobProcessor();
            lProcessor.Attach(lQueue);
            TestJob a = new TestJob { Name = "a" };
            lQueue.Push(a);
            lQueue.Push(new TestJob { Name = "b" });

            lProcessor.Open();
            // Each poll takes one job from the queue. The first poll completes a, and the next
            // gives "ab".
            lProcessor.Poll();
            Assert.IsTrue(a.Complete);
            lProcessor.Poll();
            // This poll finds the queue empty and hands on a null job. Done is unchanged and the
            // processor stays open.
            lProcessor.Poll();
            Assert.AreEqual("ab", lProcessor.Done);
            Assert.IsTrue(lProcessor.IsOpen);
        }

        [Test]
        public void EachJobIsStartedBeforeItIsComplete()
        {
            JobQueue<TestJob> lQueue = new JobQueue<TestJob>();
            TestJobProcessor lProcessor = new TestJobProcessor();
            lProcessor.Attach(lQueue);
            TestJob a = new TestJob { Name = "a" };
            string lTrace = "";
            // The job raises StartedChanged and then CompleteChanged. The second poll, on the
            // emptied queue, adds nothing more.
            a.StartedChanged += (s, e) => lTrace += "S";
            a.CompleteChanged += (s, e) => lTrace += "C";
            lQueue.Push(a);

            lProcessor.Open();
            lProcessor.Poll();
            lProcessor.Poll();
            Assert.AreEqual("SC", lTrace);
        }
    }
}
