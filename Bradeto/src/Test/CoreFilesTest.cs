/*
 * Tests file-backed and device helpers against real resources: temporary INI files and folders,
 * the user's password file, TCP sockets and a serial port. IniFileTest and FileTest each make a
 * fresh GUID-named file or folder in SetUp and delete it in TearDown, so runs never share state.
 * The login tests drive a LoginModule subclass through stored, prompted, refused and background
 * connects. Each login test uses a fresh service name so its entries in the shared password file
 * stay apart, and it removes any prompt it leaves in InteractiveTasks.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Bradeto.Test
{
    [TestFixture]
    public class IniFileTest
    {
        string _Name;

        [SetUp]
        public void CreateName()
        {
            _Name = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        }

        [TearDown]
        public void DeleteFile()
        {
            File.Delete(_Name);
        }

        [Test]
        public void ValuesAreWrittenReadAndListed()
        {
            IniFile f = new IniFile(_Name);
            // A file or key that does not exist yet yields the given default.
            Assert.AreEqual("def", f.GetValue("Main", "Key", "def"));
            f.SetValue("Main", "Key", "one");
            f.SetValue("Other", "Name", "x");
            // Section and key names match regardless of case, so this overwrites Main/Key, and the
            // listed names keep their first spelling.
            f.SetValue("MAIN", "key", "two");
            f.SetValue("Main", "Second", "2");

            // A new IniFile on the same path reads the value that f wrote.
            Assert.AreEqual("two", new IniFile(_Name)["main"]["KEY"].Value);
            Assert.AreEqual("def", f.GetValue("Main", "Missing", "def"));
            Assert.AreEqual("def", f.GetValue("Missing", "Key", "def"));
            CollectionAssert.AreEqual(new[] { "Main", "Other" }, f.SectionNames.ToArray());
            CollectionAssert.AreEqual(new[] { "Key", "Second" }, f.Section("Main").Keys.Select(k => k.Name).ToArray());
        }

        [Test]
        public void KeysReadMissingAndTypedValues()
        {
            IniFile f = new IniFile(_Name);
            // The indexer returns a key object even when the key is absent. GetValue(ref) then
            // returns false, and Value reads as empty.
            IniKey k = f["Numbers", "Count"];
            string lValue = null;
            Assert.IsFalse(k.GetValue(ref lValue));
            Assert.AreEqual("", k.Value);
            Assert.AreEqual(7, k.IntegerValueDef(7));

            // Typed setters write text that the typed getters read back through a fresh lookup.
            k.IntegerValue = 42;
            Assert.AreEqual(42, f["Numbers", "Count"].IntegerValue);
            f["Numbers", "Ratio"].DoubleValue = 1.5;
            Assert.AreEqual(1.5, f["Numbers", "Ratio"].DoubleValue);
            f["Numbers", "Empty"].Value = "";
            // A key written with an empty string counts as present.
            Assert.IsTrue(f["Numbers", "Empty"].GetValue(ref lValue));
        }

        [Test]
        public void LongValuesAreCutToTheBuffer()
        {
            IniFile f = new IniFile(_Name);
            f.SetValue("Main", "Long", new string('x', 5000));
            // Values are read through a fixed buffer, so a 5000-character value comes back as 4095
            // characters.
            Assert.AreEqual(4095, f.GetValue("Main", "Long", "").Length);
        }
    }

    /// <summary>
    /// DoConnect records the credential and encapsulates its user name, or throws when Refuse is
    /// set. BackgroundConnect decides whether connecting runs on another thread.
    /// </summary>
    public class TestLoginModule : LoginModule<string>
    {
        public NetworkCredential Connected;
        public bool Refuse;

        public TestLoginModule(string aService, bool aBackground) : base(aService)
        {
            BackgroundConnect = aBackground;
        }

        protected override void DoConnect(NetworkCredential aCredential)
        {
            if (Refuse)
                throw new Exception("ERR-TST-00004 login refused");
            Connected = aCredential;
            EncapsulatedObject = aCredential.UserName;
        }
    }

    [TestFixture]
    public class LoginTest
    {
        static string NewService()
        {
            // A GUID gives each test its own section in the shared password file.
            return "Test" + Guid.NewGuid().ToString("N");
        }

        [Test]
        public void PasswordStoreKeepsTheCredentialEncrypted()
        {
            string lService = NewService();
            PasswordStore.SetFor(lService, new NetworkCredential("user", "secret", "domain"));
            // The credential round-trips through the store, while its password text never appears
            // in the file under ApplicationData.
            NetworkCredential c = PasswordStore.GetFor(lService);
            Assert.AreEqual("user", c.UserName);
            Assert.AreEqual("secret", c.Password);
            Assert.AreEqual("domain", c.Domain);

            string lFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Bradeto", "Passwords.ini");
            IniFile f = new IniFile(lFile);
            StringAssert.DoesNotContain("secret", File.ReadAllText(lFile));
            // The salt holds the user name, so a changed name cannot decrypt the password.
            f.SetValue(lService, "UserName", "other");
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => PasswordStore.GetFor(lService));
            // A service with no entry gives null.
            Assert.IsNull(PasswordStore.GetFor(NewService()));
        }

        [Test]
        public void StoredCredentialConnects()
        {
            string lService = NewService();
            PasswordStore.SetFor(lService, new NetworkCredential("user", "secret", ""));
            TestLoginModule m = new TestLoginModule(lService, false);
            // With a stored credential, Open connects at once. AsObject then gives the
            // encapsulated user name.
            m.Open();
            Assert.IsTrue(m.IsOpen);
            Assert.AreEqual("secret", m.Connected.Password);
            Assert.AreEqual("user", m.AsObject<string>());
        }

        [Test]
        public void MissingCredentialIsPromptedForAndSetInCode()
        {
            string lService = NewService();
            TestLoginModule m = new TestLoginModule(lService, false);
            // With no stored credential, Open stays in Opening and registers the module as a
            // credential prompt in InteractiveTasks. The test then removes that prompt.
            m.Open();
            Assert.AreEqual(ComputingModuleStatus.Opening, m.Status);
            Assert.AreSame(m, InteractiveTasks.GetPrompt<IHasNetworkCredential>());
            InteractiveTasks.Remove(m);

            // SetCredential finishes the open and stores the credential. Calling SetCredentials on
            // the now-open module throws.
            m.SetCredential(new NetworkCredential("user", "secret", "dom"));
            Assert.IsTrue(m.IsOpen);
            Assert.AreEqual("secret", PasswordStore.GetFor(lService).Password);
            Assert.Throws<Exception>(() => m.SetCredentials("a", "b", "c"));

            TestLoginModule n = new TestLoginModule(NewService(), false);
            n.Open();
            InteractiveTasks.Remove(n);
            // SetCredentials takes the user name, password and domain as plain strings, and
            // connects a module that is waiting for them.
            n.SetCredentials("a", "b", "c");
            Assert.AreEqual("a", n.Connected.UserName);
        }

        [Test]
        public void FailedConnectStopsTrustingTheStoredPassword()
        {
            string lService = NewService();
            PasswordStore.SetFor(lService, new NetworkCredential("user", "secret", ""));
            TestLoginModule m = new TestLoginModule(lService, false);
            m.Refuse = true;
            // A refused connect fails the module.
            m.Open();
            Assert.IsTrue(m.IsFailed);

            m.Refuse = false;
            // The next Open prompts for a credential instead of reusing the stored password.
            m.Open();
            Assert.AreEqual(ComputingModuleStatus.Opening, m.Status);
            Assert.AreSame(m, InteractiveTasks.GetPrompt<TestLoginModule>());
            InteractiveTasks.Remove(m);
        }

        [Test]
        public void BackgroundConnectOpensFromAThread()
        {
            // The Control gives this thread a message loop that the background connect reports
            // back to, and DoEvents pumps it.
            using (new Control())
            {
                string lService = NewService();
                PasswordStore.SetFor(lService, new NetworkCredential("user", "secret", ""));
                TestLoginModule m = new TestLoginModule(lService, true);
                m.Open();
                DateTime lLimit = 5.Seconds().FromNow();
                while (!m.IsOpen && !lLimit.Reached())
                    Application.DoEvents();
                Assert.IsTrue(m.IsOpen);
                Assert.AreEqual("user", m.Connected.UserName);
            }
        }
    }

    /// <summary>
    /// When the triggered action runs, the file's current lines are joined with commas. Delay is
    /// zero.
    /// </summary>
    public class TestFileMonitor : FileMonitor
    {
        public string Lines;

        public TestFileMonitor(string aFileName) : base(aFileName)
        {
            Delay = TimeSpan.Zero;
        }

        protected override void ExecuteTriggeredAction()
        {
            Lines = string.Join(",", FileLines);
        }
    }

    [TestFixture]
    public class FileTest
    {
        string _Folder;

        [SetUp]
        public void CreateFolder()
        {
            _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(_Folder, "sub"));
        }

        [TearDown]
        public void DeleteFolder()
        {
            Directory.Delete(_Folder, true);
        }

        [Test]
        public void ChangedFileRunsTheTriggeredAction()
        {
            string lFile = Path.Combine(_Folder, "watched.txt");
            File.WriteAllText(lFile, "a");
            TestFileMonitor m = new TestFileMonitor(lFile);
            // DirectoryName is the folder that holds the watched file.
            Assert.AreEqual(_Folder, m.DirectoryName);
            m.Open();
            // The pause after Open gives the watcher time to start before the file is changed.
            Thread.Sleep(500);
            File.AppendAllText(lFile, "\nb");
            // The action runs on close when a change triggered it.
            DateTime lLimit = 5.Seconds().FromNow();
            // Close is retried until the module reports closed or five seconds pass.
            while (m.IsOpen && !lLimit.Reached())
            {
                Thread.Sleep(200);
                m.Close();
            }
            Assert.AreEqual("a,b", m.Lines);
        }

        [Test]
        public void DirectoryEnumeratorWalksSubdirectoriesFirst()
        {
            File.WriteAllText(Path.Combine(_Folder, "top.txt"), "");
            File.WriteAllText(Path.Combine(_Folder, "top.dat"), "");
            File.WriteAllText(Path.Combine(_Folder, "sub", "low.txt"), "");
            DirectoryEnumerator e = new DirectoryEnumerator(new DirectoryInfo(_Folder), "*.txt");
            // Files yields matches in the subfolder before the folder's own files, and the pattern
            // leaves out top.dat.
            CollectionAssert.AreEqual(new[] { "low.txt", "top.txt" }, e.Files.Select(f => f.Name).ToArray());
        }

        [Test]
        public void StringListIsSavedToAFile()
        {
            string lFile = Path.Combine(_Folder, "list.txt");
            // The lines saved to the file load back unchanged.
            new StringList("one\ntwo").SaveToFile(lFile);
            StringList l = new StringList();
            l.LoadFromFile(lFile);
            CollectionAssert.AreEqual(new[] { "one", "two" }, l);
        }

        [Test]
        public void ShortFileNameIsTheFullPath()
        {
            FileInfo f = new FileInfo(Path.Combine(_Folder, "a long name.txt"));
            // For this path ShortFileName returns the same text as FullName.
            Assert.AreEqual(f.FullName, f.ShortFileName());
        }

        [Test]
        public void FileTimesAnHourApartAreTheSame()
        {
            DateTime t = new DateTime(2020, 3, 29, 2, 0, 0);
            FileContentIdentity a = new FileContentIdentity("id", t, 10);
            // IsSame accepts times that differ by exactly one hour either way but rejects 59
            // minutes, and it compares ids with case mattering.
            Assert.IsTrue(a.IsSame(new FileContentIdentity("id", t, 10)));
            Assert.IsTrue(a.IsSame(new FileContentIdentity("id", t.AddHours(1), 10)));
            Assert.IsTrue(a.IsSame(new FileContentIdentity("id", t.AddHours(-1), 10)));
            Assert.IsFalse(a.IsSame(new FileContentIdentity("id", t.AddMinutes(59), 10)));
            Assert.IsFalse(a.IsSame(new FileContentIdentity("ID", t, 10)));
        }
    }

    [TestFixture]
    public class DeviceTest
    {
        [Test]
        public void SystemPortsAreTakenFromTheTopDown()
        {
            using (Socket a = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            using (Socket b = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                // BindSystemPort picks a port from 512 to 1023, and while the first socket holds
                // its port the next bind takes a lower one.
                a.BindSystemPort();
                a.Listen(1);
                b.BindSystemPort();
                int lFirst = ((IPEndPoint)a.LocalEndPoint).Port;
                int lSecond = ((IPEndPoint)b.LocalEndPoint).Port;
                Assert.That(lFirst, Is.InRange(512, 1023));
                Assert.Less(lSecond, lFirst);
            }
        }

        [Test]
        public void ClosedSerialPortDropsMessages()
        {
            // Mono's SerialPort.Open sets DTR with a modem ioctl that a Linux pseudo-terminal
            // refuses, so only the closed port can be run here.
            SerialMessagePort p = new SerialMessagePort(new SerialPort("/dev/null"));
            // On a port that was never opened, a consumed message is dropped and both produce
            // calls return null.
            p.ConsumeMessage(new byte[] { 1 });
            Assert.IsNull(p.ProduceMessage());
            Assert.IsNull(p.ProduceSignal());
        }
    }
}
