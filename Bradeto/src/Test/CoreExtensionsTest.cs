/*
 * Pins down the behavior of core helpers by feeding them literals and comparing exact output. It
 * covers command-line parsing, StringList, string, date, time-span and byte extensions, exception
 * chains, the global log's tagged paragraphs, a lexical analyzer subclass, the finite state
 * machine, the observable-object registry, configuration XML merging, Encapsulation and the
 * name-keyed collections. The expected strings therefore record the formatting rules a change must
 * keep. Tests that subscribe to static events on GlobalLog or ObservableObjects remove their
 * handlers in finally blocks, because those events outlive the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using NUnit.Framework;

namespace Bradeto.Test
{
    [TestFixture]
    public class StringTest
    {
        [Test]
        public void CommandLineSeparatesNamedAndUnnamedArguments()
        {
            // The first element is the program path. Named arguments start with / or -, and only
            // the first = splits name from value, so -hosts=a=b gives "a=b".
            CommandLine c = new CommandLine(new[] { "/usr/bin/program.exe", "/subnet=10.0.0.", "-hosts=a=b", "file.txt" });
            Assert.AreEqual("10.0.0.", c.GetNamedArgument("subnet"));
            Assert.AreEqual("a=b", c.GetNamedArgument("hosts"));
            string lValue;
            // "file.txt" has no prefix, so it is not a named argument.
            Assert.IsFalse(c.FindNamedArgument("file.txt", out lValue));
            // The path's leading / makes it count as a named argument with an empty value. An
            // unknown name throws.
            Assert.AreEqual("", c.GetNamedArgument("usr/bin/program.exe"));
            Assert.Throws<Exception>(() => c.GetNamedArgument("missing"));
        }

        [Test]
        public void StringListReadsAndWritesLines()
        {
            // Both \r\n and \n end a line, so the text gives three lines. PrefixWith changes each
            // line in place.
            StringList l = new StringList("one\r\ntwo\nthree");
            Assert.AreEqual(3, l.Count);
            l.PrefixWith("> ");
            Assert.AreEqual("> two", l[1]);
            // AllIn holds when every line is found in the text, and AnyIn when at least one line
            // is.
            Assert.IsTrue(new StringList("a\nb").AllIn("abc"));
            Assert.IsFalse(new StringList("a\nz").AllIn("abc"));
            Assert.IsTrue(new StringList("x\nb").AnyIn("abc"));

            MemoryStream s = new MemoryStream();
            l.SaveToStream(s);
            // The stream is rewound so loading reads what was just saved. The copy must match line
            // for line.
            s.Position = 0;
            StringList lCopy = new StringList();
            lCopy.LoadFromStream(s);
            CollectionAssert.AreEqual(l, lCopy);
        }

        [Test]
        public void StringExtensionsCutAroundTags()
        {
            Assert.AreEqual("b.c", "a.b.c".AfterFirst("."));
            Assert.AreEqual("c", "a.b.c".AfterLast("."));
            // The AndIncluding variants keep the tag. The last "." in "a.b.c" gives ".c" after it
            // and "a.b." before it.
            Assert.AreEqual(".c", "a.b.c".AfterAndIncludingLast("."));
            Assert.AreEqual("a", "a.b.c".BeforeFirst("."));
            Assert.AreEqual("a.b", "a.b.c".BeforeLast("."));
            Assert.AreEqual("a.b.", "a.b.c".BeforeAndIncludingLast("."));
            Assert.AreEqual("b", "a[b]c".BetweenFirst("[", "]"));
            // A tag that is not found gives null, while an empty tag throws ArgumentNullException.
            Assert.IsNull("abc".AfterFirst("."));
            Assert.Throws<ArgumentNullException>(() => "abc".AfterFirst(""));

            int lCount;
            // RemoveTrailing strips every repeat and RemoveOneTrailing strips just one. The count
            // overload removes at most that many: "a;;;" with 2 leaves "a;" and reports 2, and a
            // count of zero throws.
            Assert.AreEqual("a", "a;;;".RemoveTrailing(";"));
            Assert.AreEqual("a;;", "a;;;".RemoveOneTrailing(";"));
            Assert.AreEqual("a;", "a;;;".RemoveTrailing(";", 2, out lCount));
            Assert.AreEqual(2, lCount);
            Assert.Throws<ArgumentException>(() => "a".RemoveTrailing(";", 0));
        }

        [Test]
        public void StringExtensionsFormatAndSplit()
        {
            // Fix cuts or pads to the exact width, while Padded only pads, so "abc" stays whole at
            // width 2.
            Assert.AreEqual("ab", "abc".Fix(2));
            Assert.AreEqual("ab  ", "ab".Fix(4));
            Assert.AreEqual("abc", "abc".Padded(2));
            Assert.AreEqual("Some Camel Words", "SomeCamelWords".SeparateCamelWords());
            // SubStrings splits on the nul character and stops at the first empty piece, so "rest"
            // after the double nul is dropped.
            CollectionAssert.AreEqual(new[] { "one", "two" }, "one\0two\0\0rest".SubStrings().ToArray());
            Assert.AreEqual(7, "x".ToIntegerDef(7));
            Assert.AreEqual(12, "12".ToInteger());
            Assert.AreEqual("cd", "abcd".Last(2));
            Assert.AreEqual("ab", "abcd".First(2));
            Assert.AreEqual("«x»", "x".ToQuotedString());
            // ToLines skips the empty line between "a" and "b".
            CollectionAssert.AreEqual(new[] { "a", "b" }, "a\r\n\r\nb".ToLines());
            // WordWrap(10) fills a line until the next word would pass 10 characters. "one two" is
            // 7 characters, and adding " three" would make 13, so "three" starts a new line.
            CollectionAssert.AreEqual(new[] { "one two", "three four", "five" }, "one two three four five".WordWrap(10).ToArray());
            // Every line, the last included, ends with the platform newline.
            Assert.AreEqual("> a\r\n> b\r\n".Replace("\r\n", Environment.NewLine), "a\nb".LinesPrefixedWith("> "));
        }
    }

    [TestFixture]
    public class ValueExtensionsTest
    {
        [Test]
        public void DateTimeExtensionsNameTheDayAndItsPart()
        {
            // MinValue counts as no date, so the fallback text is returned.
            Assert.AreEqual("none", DateTime.MinValue.ToStringDef("d", "none"));
            Assert.AreEqual("Today", DateTime.Now.ToNearbyDateString(""));
            Assert.AreEqual("Yesterday", DateTime.Now.AddDays(-1).ToNearbyDateString(""));
            Assert.AreEqual("Tomorrow", DateTime.Now.AddDays(1).ToNearbyDateString(""));
            // 15:30 falls in the afternoon and 05:30 in the early morning. NormalizeDayPart moves
            // 15:30 back to 14:00, and YearAndMonth keeps only the year and month, on day 1.
            DateTime lAfternoon = new DateTime(2020, 5, 17, 15, 30, 0);
            Assert.AreEqual(DayPart.Afternoon, lAfternoon.ToDayPart());
            Assert.AreEqual("Early morning", lAfternoon.AddHours(-10).ToDayPartString());
            Assert.AreEqual(new DateTime(2020, 5, 17, 14, 0, 0), lAfternoon.NormalizeDayPart());
            Assert.AreEqual(new DateTime(2020, 5, 1), lAfternoon.YearAndMonth());
            // The sortable form is the date digits, a dot, and the time digits. A past moment
            // counts as reached.
            Assert.AreEqual("20200517.153000", lAfternoon.ToSortableString());
            Assert.AreEqual("2020-05-17 15:30:00", lAfternoon.ToUniversalString());
            Assert.IsTrue(lAfternoon.Reached());
        }

        [Test]
        public void TimeSpanExtensionsCountFromNow()
        {
            // The integer extensions build TimeSpans, so one hour plus thirty minutes equals
            // ninety minutes.
            Assert.AreEqual(TimeSpan.FromMinutes(90), 1.Hours() + 30.Minutes());
            // ElapsedSince holds once the span has passed since the given moment: it does for a
            // moment six seconds back, but not for now.
            Assert.IsTrue(5.Seconds().ElapsedSince(DateTime.Now.AddSeconds(-6)));
            Assert.IsFalse(5.Seconds().ElapsedSince(DateTime.Now));
            Assert.Greater(1.Minutes().FromNow(), DateTime.Now.AddSeconds(59));
        }

        [Test]
        public void ByteArraysAreDumpedAndResized()
        {
            byte[] b = { 0x41, 0x00, 0x7F, 0x42 };
            // HexDump(3) prints three bytes per row, then their characters with 00 and 7F shown as
            // dots. The short last row is padded so its character column lines up.
            Assert.AreEqual("41 00 7F A..\r\n42       B\r\n", b.HexDump(3));
            // Resize cuts the array, or extends it with zero bytes.
            CollectionAssert.AreEqual(new byte[] { 0x41, 0x00 }, b.Resize(2));
            CollectionAssert.AreEqual(new byte[] { 0x41, 0x00, 0x7F, 0x42, 0 }, b.Resize(5));

            // The builder starts with a capacity of 1 and grows as bytes arrive: 40 single bytes
            // plus a 100-byte block make 140. Reset empties it.
            MessageBuilder m = new MessageBuilder(1);
            for (int i = 0; i < 40; i++)
                m.Append((byte)i);
            m.Append(new byte[100]);
            Assert.AreEqual(140, m.Length);
            Assert.AreEqual(39, m[39]);
            Assert.AreEqual(140, m.ToBytes().Length);
            m.Reset();
            Assert.AreEqual(0, m.ToBytes().Length);
        }

        [Test]
        public void ExceptionExtensionsWalkTheInnerExceptions()
        {
            Exception e = new Exception("outer", new Exception("middle", new Exception("inner")));
            // Deepest follows InnerException to the end of the chain. FullHistory lists the outer
            // exception first, and FullMessage includes the inner messages.
            Assert.AreEqual("inner", e.Deepest().Message);
            CollectionAssert.AreEqual(new[] { "outer", "middle", "inner" }, e.FullHistory().Select(x => x.Message).ToArray());
            StringAssert.Contains("middle", e.FullMessage());
        }
    }

    [TestFixture]
    public class GlobalLogTest
    {
        [Test]
        public void LoggedEntriesCarryTheirSeverityAndTaggedParagraphs()
        {
            List<GlobalLogEventArgs> lEntries = new List<GlobalLogEventArgs>();
            GlobalLogEventHandler h = (s, e) => lEntries.Add(e);
            GlobalLog.EventLogged += h;
            try
            {
                // Format arguments are quoted in « ». The first line keeps its own tag, and the
                // untagged second line gets the default information tag.
                GlobalLog.Log("MSG-ABC-00001 Module {0} opened\nsecond line", "X");
                // Giving an exception makes an Error entry whose Message is the text argument.
                // That text comes first as a paragraph, followed by each message in the exception
                // chain; an untagged message gets the exception tag.
                GlobalLog.Log(new Exception("ERR-XYZ-00002 broken", new Exception("plain cause")), "failed");
            }
            finally
            {
                GlobalLog.EventLogged -= h;
            }

            Assert.AreEqual(GlobalLogSeverity.Information, lEntries[0].Severity);
            string[] lLines = lEntries[0].Paragraphs.SelectMany(p => p.ToLines(80)).ToArray();
            CollectionAssert.AreEqual(new[] { "MSG-ABC-00001 Module «X» opened", "INF-MSG-xxxxx second line" }, lLines);

            Assert.AreEqual(GlobalLogSeverity.Error, lEntries[1].Severity);
            Assert.AreEqual("failed", lEntries[1].Message);
            lLines = lEntries[1].Paragraphs.SelectMany(p => p.ToLines(80)).ToArray();
            CollectionAssert.AreEqual(new[] { "INF-MSG-xxxxx failed", "ERR-XYZ-00002 broken", "ERR-EXC-xxxxx plain cause" }, lLines);
        }

        [Test]
        public void LongParagraphsWrapUnderAnEmptyTag()
        {
            StringGlobalLogParagraph p = new StringGlobalLogParagraph("MSG-ABC-00001 aaaa bbbb cccc");
            // At width 22, "MSG-ABC-00001 aaaa" is 18 characters, and adding " bbbb" would make
            // 23, so bbbb moves to the next line. Continuation lines are indented by the tag's
            // width plus one space, 14 blanks.
            CollectionAssert.AreEqual(new[] { "MSG-ABC-00001 aaaa", "              bbbb", "              cccc" }, p.ToLines(22).ToArray());
        }
    }

    /// <summary>
    /// Skips spaces, then gathers a run of characters that are either all digits or all non-digits.
    /// So "12de" splits into "12" and "de". The type and text set here are what the base enumerator
    /// reports.
    /// </summary>
    public class DigitAnalyzer : LexicalAnalyzer
    {
        public DigitAnalyzer(string aSource) : base(aSource) { }

        protected override void GobbleNextSymbol()
        {
            while (More && Current == ' ')
                MoveNext();
            string lText = "";
            bool lDigits = More && char.IsDigit(Current);
            while (More && Current != ' ' && char.IsDigit(Current) == lDigits)
            {
                lText += Current;
                MoveNext();
            }
            SymbolType = lDigits ? LexicalToken.Integer : LexicalToken.Identifier;
            Representation = lText;
        }
    }

    [TestFixture]
    public class StructureTest
    {
        [Test]
        public void LexicalAnalyzerGivesTheSymbolsOfItsSubclass()
        {
            IEnumerator<ILexicalSymbol> a = new DigitAnalyzer("abc 12de");
            List<string> lSymbols = new List<string>();
            while (a.MoveNext())
                lSymbols.Add(a.Current.SymbolType + ":" + a.Current.Representation);
            // Symbol types print as the integer values of the LexicalToken members that
            // GobbleNextSymbol assigns.
            CollectionAssert.AreEqual(new[] { "65537:abc", "65538:12", "65537:de" }, lSymbols);
        }

        [Test]
        public void FiniteStateMachineRunsTheHandlerOfTheCurrentState()
        {
            FiniteStateMachine<char> m = new FiniteStateMachine<char>();
            FiniteStateMachineState<char> lOther = new FiniteStateMachineState<char>("Other");
            // The handler for 'a' on the initial state switches to lOther.
            m.InitialState.AddHandler('a', () => m.CurrentState = lOther);
            Assert.AreSame(m.InitialState, m.CurrentState);
            // Step returns true when the current state had a handler for the input. lOther has
            // none, so the second step returns false.
            Assert.IsTrue(m.Step('a'));
            Assert.AreEqual("Other", m.CurrentState.ToString());
            Assert.IsFalse(m.Step('a'));
            // A second handler for the same input on the same state is refused.
            Assert.Throws<Exception>(() => m.InitialState.AddHandler('a', () => { }));
        }

        [Test]
        public void ObservableObjectsListTheLivingObjects()
        {
            object o = new object();
            object lAdded = null;
            object lRemoved = null;
            EventHandler<ObservableObjectEventArgs> a = (s, e) => lAdded = e.Target;
            EventHandler<ObservableObjectEventArgs> r = (s, e) => lRemoved = e.Target;
            ObservableObjects.ObjectAdded += a;
            ObservableObjects.ObjectRemoved += r;
            try
            {
                // Add raises ObjectAdded with the object and lists a record carrying the given
                // category. Remove raises ObjectRemoved and drops the record.
                ObservableObjects.Add(o, "name", "Tests");
                Assert.AreSame(o, lAdded);
                Assert.IsTrue(ObservableObjects.Contains(o));
                Assert.AreEqual("Tests", ObservableObjects.All.First(x => x.IsObject(o)).Category);
                ObservableObjects.Remove(o);
                Assert.AreSame(o, lRemoved);
                Assert.IsFalse(ObservableObjects.Contains(o));
            }
            finally
            {
                ObservableObjects.ObjectAdded -= a;
                ObservableObjects.ObjectRemoved -= r;
            }
        }

        [Test]
        public void ConfigurationBuilderMergesKeyedAndIndexedElements()
        {
            XmlDocument lTarget = new XmlDocument();
            lTarget.LoadXml("<configuration><appSettings><add key='a' value='1'/><add key='b' value='2'/></appSettings><x>old</x></configuration>");
            XmlDocument lAddition = new XmlDocument();
            lAddition.LoadXml("<configuration><appSettings><add key='b' value='3'/><add key='c' value='4'/></appSettings><x>new</x></configuration>");
            // Keyed add elements merge by their key attribute: b takes the new value, c is
            // appended, and a is kept. The unkeyed x element replaces the target's element in its
            // place.
            ConfigurationBuilder.Merge(lAddition, lTarget);
            Assert.AreEqual("1", lTarget.SelectSingleNode("//add[@key='a']/@value").Value);
            Assert.AreEqual("3", lTarget.SelectSingleNode("//add[@key='b']/@value").Value);
            Assert.AreEqual("4", lTarget.SelectSingleNode("//add[@key='c']/@value").Value);
            Assert.AreEqual("new", lTarget.SelectSingleNode("//x").InnerText);
        }

        [Test]
        public void ConfigurationBuilderMergesLaterFilesOverTheFirst()
        {
            string lFirst = Path.GetTempFileName();
            string lSecond = Path.GetTempFileName();
            string lMerged = Path.GetTempFileName();
            File.WriteAllText(lFirst, "<configuration><appSettings><add key='color' value='red'/><add key='size' value='10'/></appSettings></configuration>");
            File.WriteAllText(lSecond, "<configuration><appSettings><add key='color' value='blue'/><add key='shape' value='round'/></appSettings></configuration>");
            // Later files win. color takes the second file's value, and the new key shape follows
            // the first file's keys under a single configuration root.
            ConfigurationBuilder b = new ConfigurationBuilder(lFirst);
            b.Add(lSecond);
            b.Save(lMerged);
            XmlDocument d = new XmlDocument();
            d.Load(lMerged);
            Assert.AreEqual(1, d.SelectNodes("/configuration").Count);
            Assert.AreEqual(new[] { "color=blue", "size=10", "shape=round" },
                d.SelectNodes("//add").Cast<XmlElement>().Select(x => x.GetAttribute("key") + "=" + x.GetAttribute("value")).ToArray());
            foreach (string lName in new[] { lFirst, lSecond, lMerged })
                File.Delete(lName);
        }

        [Test]
        public void EncapsulationGivesItsObjectUntilDisposed()
        {
            Encapsulation<string> e = new Encapsulation<string>("text");
            bool lDisposed = false;
            // Dispose raises Disposed, and any later read of NativeObject throws
            // ObjectDisposedException.
            e.Disposed += (s, a) => lDisposed = true;
            Assert.AreEqual("text", e.NativeObject);
            e.Dispose();
            Assert.IsTrue(lDisposed);
            Assert.Throws<ObjectDisposedException>(() => { string s = e.NativeObject; });
            // A null object is refused at construction with NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new Encapsulation<string>(null));
        }

        class Named : IHasName
        {
            public string Name { get; set; }
        }

        [Test]
        public void KeyedCollectionsFileItemsByName()
        {
            NamedCollection<Named> c = new NamedCollection<Named>();
            Named a = new Named { Name = "a" };
            c.Add(a);
            // Items are looked up by Name, and a second item with the same name throws
            // ArgumentException.
            Assert.AreSame(a, c["a"]);
            Assert.Throws<ArgumentException>(() => c.Add(new Named { Name = "a" }));

            NamedList<Named> l = new NamedList<Named>();
            l.Add(a);
            Assert.AreSame(a, l["a"]);
        }
    }
}
