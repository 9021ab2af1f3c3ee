/*
 * Tests the MacNs modules against a made-up ARP table, found through the ARP_TABLE variable, and a
 * temporary names file written before each test. The tests cover the scanner filling the database,
 * the hosts writer's delayed writes, the name converter and MAC filter, and the main form opening
 * its modules. Where modules work asynchronously, AppFormTest.Pump runs the message loop until a
 * condition holds or a timeout in milliseconds passes. The test then asserts the condition itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Bradeto;
using Bradeto.App.Test;
using BrightIdeasSoftware;
using NUnit.Framework;

namespace MacNs.Test
{
    [TestFixture]
    public class MacNsTest
    {
        /// <summary>
        /// Path of the per-test names file. A GUID file name keeps runs apart, and TearDown deletes
        /// the file.
        /// </summary>
        string _Names;

        [SetUp]
        public void UseTheMadeUpArpTable()
        {
            Environment.SetEnvironmentVariable("ARP_TABLE",
                Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "..", "..", "stubs", "arp-table"));
            _Names = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            // Maps one MAC name to printer so the converter has a hit.
            File.WriteAllText(_Names, "[Names]\nMAC020000000001=printer\n");
        }

        [TearDown]
        public void DeleteNames()
        {
            File.Delete(_Names);
        }

        [Test]
        public void ScannerNamesTheAddressesOfTheSubnet()
        {
            using (new Control())
            {
                NameDatabase lDatabase = new NameDatabase();
                MacFilter lFilter = new MacFilter { FilterText = "^MAC02000000000[12]$" };
                IpToMacScanner lScanner = new IpToMacScanner(lDatabase, new MacToNameConverter(_Names), lFilter);
                lScanner.Subnet = "127.0.0.";
                lScanner.Open();
                // The first sweep goes on from payload to payload; it ends when the delay grows.
                lScanner.Poll();
                // The Delay growing to 5 seconds marks the end of the first sweep, and the wait is
                // capped at 10 seconds.
                AppFormTest.Pump(() => lScanner.Delay == 5.Seconds(), 10000);
                lScanner.Close();
                AppFormTest.Pump(() => !lScanner.IsClosing, 2000);

                // Address 1 appears under both its MAC name and its converted name, printer.
                // Sorting makes the comparison independent of the order in the database.
                string[] lLines = lDatabase.AsHostsFile().Trim().Split('\n').Select(l => l.Trim()).OrderBy(l => l).ToArray();
                Assert.AreEqual(new[] { "127.0.0.1 MAC020000000001", "127.0.0.1 printer", "127.0.0.2 MAC020000000002" }, lLines);
                Assert.IsFalse(lScanner.IsOpen);
            }
        }

        [Test]
        public void DatabaseChangesDriveTheHostsFile()
        {
            NameDatabase lDatabase = new NameDatabase();
            List<string> lChanges = new List<string>();
            lDatabase.Changed += (s, e) => lChanges.Add(e.Address + " " + e.Name);
            string lHosts = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hosts");
            HostsFileWriter w = new HostsFileWriter(lDatabase) { HostsFile = lHosts };
            w.Open();
            // Setting the file schedules a first write at once.
            w.Poll();
            // The first poll writes the empty database as an empty file.
            Assert.AreEqual("", File.ReadAllText(lHosts));

            lDatabase.AddMapping("10.0.0.1", "a");
            // Repeating an identical mapping raises no Changed event, while giving a name a new
            // address does, as the expected change list shows.
            lDatabase.AddMapping("10.0.0.1", "a");
            lDatabase.AddMapping("10.0.0.2", "b");
            lDatabase.AddMapping("10.0.0.3", "a");
            CollectionAssert.AreEqual(new[] { "10.0.0.1 a", "10.0.0.2 b", "10.0.0.3 a" }, lChanges);
            Thread.Sleep(5100);
            w.Poll();
            // 5.1 seconds after the last change, nothing has been written yet.
            Assert.AreEqual("", File.ReadAllText(lHosts));

            // The write comes 10 seconds after the last change.
            Thread.Sleep(5500);
            w.Poll();
            Assert.AreEqual("10.0.0.3 a" + Environment.NewLine + "10.0.0.2 b" + Environment.NewLine, File.ReadAllText(w.QualifiedHostsFile));
            w.Close();
            // ShortFileName gives back the HostsFile value as it was set.
            Assert.AreEqual(lHosts, w.ShortFileName);
            File.Delete(lHosts);
        }

        [Test]
        public void ConverterAndFilterApplyTheUsersSettings()
        {
            MacToNameConverter c = new MacToNameConverter(_Names);
            Assert.AreEqual("printer", c.Convert("MAC020000000001"));
            // An unknown MAC name passes through unchanged.
            Assert.AreEqual("MAC020000000009", c.Convert("MAC020000000009"));

            MacFilter f = new MacFilter();
            // With no filter text, every name is accepted.
            Assert.IsTrue(f.Accepts("MAC020000000001"));
            f.FilterText = "^MAC0200";
            Assert.IsTrue(f.Accepts("MAC020000000001"));
            Assert.IsFalse(f.Accepts("MAC110000000001"));
            Assert.Throws<InvalidOperationException>(() => ArpClient.IpToMacName("127.0.0.4"));
            Assert.AreEqual("MAC020000000003", ArpClient.IpToMacName("127.0.0.3"));
        }

        [Test]
        public void MainFormListsItsModulesOnceOpen()
        {
            MainForm f = new MainForm();
            f.Show();
            // The module list is found by its control name, "list". A row counts as open when its
            // second column reads Open, and its Tag holds the module.
            ObjectListView lList = (ObjectListView)f.Controls.Find("list", true)[0];
            string[] lModules = { "IpToMacScanner", "HostsFileWriter", "DiagExLogWriter", "DiagExRegistration" };
            Func<string[]> lOpen = () => lList.Items.Cast<ListViewItem>().Where(i => i.SubItems[1].Text == "Open")
                .Select(i => ((ComputingModule)i.Tag).GetType().Name).ToArray();
            // Other modules may also be open; only these four must be.
            AppFormTest.Pump(() => lModules.All(m => lOpen().Contains(m)), 5000);
            CollectionAssert.IsSubsetOf(lModules, lOpen());
            Assert.AreEqual("MacNs", f.Text);
            f.Close();
            // Disposal is awaited by pumping for up to 3 seconds.
            AppFormTest.Pump(() => f.IsDisposed, 3000);
            Assert.IsTrue(f.IsDisposed);
        }
    }
}
