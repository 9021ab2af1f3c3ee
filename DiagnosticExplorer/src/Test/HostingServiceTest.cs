/*
 * Tests the diagnostics path end to end: events logged through EventSink are read back through a
 * LogReaderClient while DiagnosticHostingService runs. A second test checks a RateCounter's rate
 * and total over time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using NUnit.Framework;

namespace DiagnosticExplorer.Test
{
    [TestFixture]
    public class HostingServiceTest
    {
        [Test]
        public void LoggedEventsAreReadThroughTheHostingService()
        {
            EventSink.GetSink("Hosting", "Tests").LogEvent(EventSeverity.Warning, "disk nearly full");
            EventSink.GetSink("Hosting").LogEvent(EventSeverity.Error, "disk full");
            // GetSink returns the same sink for the same names, so events logged through one
            // lookup are held for later ones.
            Assert.AreSame(EventSink.GetSink("Hosting", "Tests"), EventSink.GetSink("Hosting", "Tests"));

            DiagnosticHostingService.Start();
            try
            {
                using (LogReaderClient client = new LogReaderClient("LogReader"))
                {
                    IList<DiagnosticMsg> messages = client.GetMessages(new LogQuery());
                    DiagnosticMsg warning = messages.Single(m => m.Message == "disk nearly full");
                    Assert.AreEqual((int)EventSeverity.Warning, warning.Level);
                    Assert.AreEqual("Tests", warning.Category);
                    Assert.AreEqual(Environment.MachineName, warning.Machine);
                    DiagnosticMsg error = messages.Single(m => m.Message == "disk full");
                    Assert.AreEqual((int)EventSeverity.Error, error.Level);
                    // A sink obtained with only one name has a null category.
                    Assert.IsNull(error.Category);
                }
            }
            finally
            {
                DiagnosticHostingService.Stop();
            }

            // After Stop the endpoint is gone, so the call fails. Abort releases the channel
            // without the Close that a faulted channel would reject.
            LogReaderClient stopped = new LogReaderClient("LogReader");
            Assert.Throws<EndpointNotFoundException>(() => stopped.GetMessages(new LogQuery()));
            stopped.Abort();
        }

        [Test]
        public void RateCounterGivesTheRateAndTheTotal()
        {
            // The test expects registrations of 3 and 1 to give a total of 4 and a rate of 4 / 2 =
            // 2.0 per second. After 2.1 seconds the rate falls to 0 while the total stays at 4.
            RateCounter counter = new RateCounter(2);
            counter.Register(3);
            counter.Register(1);
            Assert.AreEqual(2.0, counter.Rate);
            Assert.AreEqual(4, counter.Total);
            Thread.Sleep(2100);
            Assert.AreEqual(0.0, counter.Rate);
            Assert.AreEqual(4, counter.Total);
        }
    }
}
