/*
 * Tests the ObjectListView control that lists a module's children and the bridge to Diagnostic
 * Explorer. The list test fills the control from a parent module and watches it follow state
 * changes. A timer closes the dialogs that its actions open, recording their text, so that each
 * action returns. The DiagEx tests feed the global log into an event sink and check severities.
 * They also check that the LogReader service answers only while the registration module is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Bradeto.Gui;
using Bradeto.Gui.Gpl;
using Bradeto.Test;
using BrightIdeasSoftware;
using DiagnosticExplorer;
using NUnit.Framework;

namespace Bradeto.App.Gpl.Test
{
    [TestFixture]
    public class OlvModuleChildrenTest
    {
        [Test]
        public void ListShowsTheChildrenAndActsOnTheSelection()
        {
            // Two children of p: a stays closed and b is open, giving the rows in order "Closed",
            // "Open".
            TestModule p = new TestModule();
            TestModule a = new TestModule(p);
            TestModule b = new TestModule(p);
            b.Open();
            ObjectListView lList;
            using (Form f = new Form())
            {
                OlvModuleChildren c = new OlvModuleChildren { Dock = DockStyle.Fill };
                f.Controls.Add(c);
                c.Module = p;
                f.Show();
                Application.DoEvents();
                lList = (ObjectListView)c.Controls.Find("list", true)[0];
                Assert.AreEqual(new[] { "Closed", "Open" }, lList.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray());
                // The open child's name cell has a decoration showing the "Running" image from a
                // list of three images.
                NamedDescriptionDecoration lDecoration = (NamedDescriptionDecoration)((OLVListSubItem)lList.Items[1].SubItems[0]).Decoration;
                Assert.AreEqual("Running", lDecoration.ImageName);
                Assert.AreEqual(3, lDecoration.ImageList.Images.Count);

                // Closing b updates its row with no pump in between, so the list follows the
                // module directly.
                b.Close();
                Assert.AreEqual("Closed", lList.Items[1].SubItems[1].Text);

                List<string> lBoxes = new List<string>();
                List<string> lDetails = new List<string>();
                // Every 100 ms, presses OK on each property dialog and closes each "Module
                // Manager" box, recording the dialog title and the first box text with a colon;
                // the lists are copied first because closing changes Application.OpenForms.
                System.Windows.Forms.Timer lCloser = new System.Windows.Forms.Timer { Interval = 100 };
                lCloser.Tick += (s, e) =>
                {
                    foreach (PropertyDialog lDialog in Application.OpenForms.OfType<PropertyDialog>().ToList())
                    {
                        lDetails.Add(lDialog.Text);
                        ((Button)lDialog.Controls.Find("button_OK", true)[0]).PerformClick();
                    }
                    foreach (Form lBox in Application.OpenForms.Cast<Form>().Where(x => x.Text == "Module Manager").ToList())
                    {
                        lBoxes.Add(lBox.Controls.Cast<Control>().Select(x => x.Text).FirstOrDefault(x => x.Contains(":")) ?? "");
                        lBox.Close();
                    }
                };
                lCloser.Start();

                lList.Items[0].Selected = true;
                // Only a is selected, so only a opens and no box appears.
                c.OpenSelected();
                Assert.IsTrue(a.IsOpen);
                Assert.IsFalse(b.IsOpen);
                Assert.AreEqual(0, lBoxes.Count);
                // Opening the already open a again brings up one "Module Manager" box, which the
                // timer closes.
                lList.Items[0].Selected = true;
                c.OpenSelected();
                Assert.AreEqual(1, lBoxes.Count);

                lList.Items[0].Selected = true;
                c.CloseSelected();
                Assert.IsFalse(a.IsOpen);

                lList.Items[1].Selected = true;
                // The detail dialog for b is titled with its name, and the timer has already
                // closed it when the call returns.
                c.DetailSelected();
                Assert.AreEqual(new[] { b.Name }, lDetails);
                Assert.IsEmpty(Application.OpenForms.OfType<PropertyDialog>());
                lCloser.Dispose();
            }

            // The disposed list no longer follows the module.
            TestModule d = new TestModule(p);
            d.Open();
            Assert.IsFalse(lList.Items.Cast<ListViewItem>().Any(i => i.Tag == d));
            d.Close();
        }
    }

    [TestFixture]
    public class DiagExTest
    {
        /// <summary>
        /// Calls the private static GlobalLog.DoLog by reflection, passing the current time and
        /// null, so that any severity can be logged.
        /// </summary>
        static void Log(GlobalLogSeverity aSeverity, string aMessage)
        {
            typeof(GlobalLog).GetMethod("DoLog", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { aSeverity, aMessage, DateTime.Now, null });
        }

        [Test]
        public void LogWriterPassesTheGlobalLogToItsSink()
        {
            // The sink is shared and keeps earlier events, so the check below starts from this
            // test's own first entry.
            EventSink lSink = EventSink.GetSink("Global Log", "System");
            DiagExLogWriter w = new DiagExLogWriter();
            w.Open();
            GlobalLog.Log(new Exception("ERR-TST-00009 failure"));
            Log(GlobalLogSeverity.Fatal, "fatal");
            Log(GlobalLogSeverity.Error, "error");
            Log(GlobalLogSeverity.Warning, "warning");
            Log(GlobalLogSeverity.Audit, "audit");
            GlobalLog.Log("plain");
            w.Close();
            GlobalLog.Log("after close");

            List<SystemEvent> lEvents = lSink.Events;
            // Starts at the last event carrying this test's exception message and drops module
            // status messages.
            string[] lSeen = lEvents.Skip(lEvents.FindLastIndex(x => x.Message == "ERR-TST-00009 failure"))
                .Where(x => !x.Message.StartsWith("MSG-xxxxx Module"))
                .Select(x => x.Severity + ":" + x.Message).ToArray();
            // Fatal is reported as Error, and Audit and plain entries as Info; "after close" is
            // missing because the writer was closed.
            Assert.AreEqual(new[] { "Error:ERR-TST-00009 failure", "Error:fatal", "Error:error", "Warning:warning", "Info:audit", "Info:plain" }, lSeen);
        }

        [Test]
        public void RegistrationHostsTheDiagnosticsWhileOpen()
        {
            DiagExRegistration r = new DiagExRegistration();
            r.Open();
            Assert.IsTrue(r.IsOpen);
            LogReaderClient lClient = new LogReaderClient("LogReader");
            // While the registration is open, the LogReader endpoint answers a query.
            Assert.IsNotNull(lClient.GetMessages(new LogQuery()));
            lClient.Close();
            r.Close();
            lClient = new LogReaderClient("LogReader");
            // After Close the endpoint is gone, and Abort is used because a WCF client whose call
            // failed can throw on Close.
            Assert.Throws<EndpointNotFoundException>(() => lClient.GetMessages(new LogQuery()));
            lClient.Abort();
        }
    }
}
