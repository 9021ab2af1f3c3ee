/*
 * Holds general helpers: exception types for computing-module failures, a lexical analyzer base
 * that turns a character source into an enumerator of symbols, a line list with file and stream
 * load and save, string slicing and formatting extensions, a dispose-event base, and a job queue
 * built on a computing module. The analyzer's MoveNext has subclasses fill SymbolType and
 * Representation through GobbleNextSymbol, and Current copies those two values into a
 * LexicalSymbol once per step. StringList.Text and the line extensions read text back through a
 * reader, one entry per line. The job queue hands out jobs only while the module reports itself
 * open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Bradeto {
	public class ComputingModuleFailure : Exception {
		public ComputingModuleFailure(string aMessage) : base(aMessage) { }
	}
	public class ComputingModuleParentFailedException : Exception {
		public ComputingModuleParentFailedException()
			: base("ERR-CMO-xxxxx One of the parents is failed") {
		}
	}
	public class ComputingModuleImplementationException : Exception {
		public ComputingModuleImplementationException(string aMessage) : base(aMessage) { }
	}
	/// <summary>
	/// Derives from the implementation exception, so a handler catching
	/// ComputingModuleImplementationException also catches this one.
	/// </summary>
	public class ComputingModuleParentIdleException : ComputingModuleImplementationException {
		public ComputingModuleParentIdleException()
			: base("ERR-CMO-xxxxx One of the parents was idle") {
		}

	}

	/// <summary>
	/// Copies type and representation when built, so a symbol taken from the analyzer keeps its
	/// values after the analyzer moves on.
	/// </summary>
	public class LexicalSymbol : ILexicalSymbol {
		private int _SymbolType;
		private string _Representation;

		public LexicalSymbol(ILexicalSymbol aSource) {
			_SymbolType = aSource.SymbolType;
			_Representation = aSource.Representation;
		}

		public int SymbolType { get { return _SymbolType; } }

		public string Representation { get { return _Representation; } }
	}

	public abstract class LexicalAnalyzer : EnumerationConsumer<char>, ILexicalSymbol, IEnumerator<ILexicalSymbol>, IDisposable, System.Collections.IEnumerator {
		public LexicalAnalyzer(IEnumerable<char> aSource) : base(aSource) { }

		private int _CurrentType;

		public int SymbolType {
			get { return _CurrentType; }
			protected set { _CurrentType = value; }
		}

		private string _CurrentRepresentation;

		public string Representation {
			get { return _CurrentRepresentation; }
			protected set { _CurrentRepresentation = value; }
		}

		/// <summary>
		/// Cached copy of the current symbol; MoveNext clears it, so reading Current twice in one
		/// step gives the same object while the next step builds a new one.
		/// </summary>
		private ILexicalSymbol _Current;

		private ILexicalSymbol InstantiateCurrent() {
			if(_Current == null) _Current = new LexicalSymbol(this);
			return _Current;
		}

		ILexicalSymbol System.Collections.Generic.IEnumerator<ILexicalSymbol>.Current {
			get { return InstantiateCurrent(); }
		}

		/// <summary>
		/// Empty, so a foreach that disposes the enumerator leaves the analyzer as it was.
		/// </summary>
		void System.IDisposable.Dispose() { }

		object System.Collections.IEnumerator.Current {
			get { return InstantiateCurrent(); }
		}

		/// <summary>
		/// When More is false the type becomes the end marker and false is returned; otherwise the
		/// subclass reads the next symbol and the result is true unless it set the type to
		/// LexicalToken.Eof.
		/// </summary>
		bool System.Collections.IEnumerator.MoveNext() {
			_Current = null;
			if(More) GobbleNextSymbol();
			else {
				// LexicalToken.Eof serves as the end-of-input type, so GobbleNextSymbol must never
				// report it for a real symbol, or enumeration stops early.
				_CurrentType = LexicalToken.Eof;
				_CurrentRepresentation = null;
			}
			return _CurrentType != LexicalToken.Eof;
		}

		/// <summary>
		/// Reset throws, so the analyzer is single-pass; re-reading the source needs a new
		/// analyzer.
		/// </summary>
		void System.Collections.IEnumerator.Reset() {
			throw new NotSupportedException();
		}

		protected abstract void GobbleNextSymbol();
	}

	public class StringList : List<string> {
		public StringList() {
		}

		public StringList(string aText) {
			Text = aText;
		}

		public void SaveToFile(string aFileName) {
			// File.Create truncates an existing file before the lines are written.
			using(Stream f = File.Create(aFileName)) {
				SaveToStream(f);
			}
		}

		public void LoadFromFile(string aFileName) {
			using(Stream f = File.OpenRead(aFileName)) {
				LoadFromStream(f);
			}
		}

		public void LoadFromStream(Stream s) {
			LoadFromReader(new StreamReader(s));
		}

		/// <summary>
		/// Clears first, so loading replaces the contents; ReadLine splits on \n, \r or \r\n and
		/// drops the terminators.
		/// </summary>
		public void LoadFromReader(TextReader r) {
			Clear();
			string l;
			while((l = r.ReadLine()) != null) Add(l);
		}

		/// <summary>
		/// AppendLine adds Environment.NewLine after every entry, the last included, so ["a","b"]
		/// gives "a", newline, "b", newline; setting that text back yields the same two entries,
		/// since the trailing newline adds no empty line.
		/// </summary>
		public string Text {
			get {
				StringBuilder b = new StringBuilder();
				foreach(string l in this) b.AppendLine(l);
				return b.ToString();
			}
			set {
				LoadFromReader(new StringReader(value));
			}
		}

		public override string ToString() { return Text; }

		/// <summary>
		/// Flushes but does not dispose the writer, so the stream stays open for the caller;
		/// SaveToFile closes it with its using block.
		/// </summary>
		public void SaveToStream(Stream s) {
			StreamWriter w = new StreamWriter(s);
			foreach(string l in this) w.WriteLine(l);
			w.Flush();
		}

		public void PrefixWith(string p) {
			for(int i = 0; i < Count; i++) this[i] = p + this[i];
		}

		/// <summary>
		/// True when every entry occurs in p, and true for an empty list; AnyIn is false for an
		/// empty list, and an empty entry always matches because Contains of an empty string is
		/// true.
		/// </summary>
		public bool AllIn(string p) {
			foreach(string l in this) if(!p.Contains(l)) return false;
			return true;
		}

		public bool AnyIn(string p) {
			foreach(string l in this) if(p.Contains(l)) return true;
			return false;
		}
	}

	public static class StringExtensions {
		public static readonly char[] LineSeparators = { '\n', '\r' };

		public static readonly char[] WordSeparators = { ' ', '\t', '\n', '\r' };

		/// <summary>
		/// Returns null, not an empty string, when the tag is absent; "a=b=c".AfterFirst("=") is
		/// "b=c" while AfterLast gives "c".
		/// </summary>
		public static string AfterFirst(this string s, string aTag) {
			AssertNotEmpty(aTag, "aTag");
			int i = s.IndexOf(aTag);
			if(i < 0) return null;
			return s.Substring(i + aTag.Length);
		}

		public static string AfterLast(this string s, string aTag) {
			AssertNotEmpty(aTag, "aTag");
			int i = s.LastIndexOf(aTag);
			if(i < 0) return null;
			return s.Substring(i + aTag.Length);
		}

		public static string AfterAndIncludingLast(this string s, string aTag) {
			AssertNotEmpty(aTag, "aTag");
			int i = s.LastIndexOf(aTag);
			if(i < 0) return null;
			return s.Substring(i);
		}

		public static string BeforeFirst(this string s, string aTag) {
			AssertNotEmpty(aTag, "aTag");
			int i = s.IndexOf(aTag);
			if(i < 0) return null;
			return s.Substring(0, i);
		}

		public static string BeforeLast(this string s, string aTag) {
			AssertNotEmpty(aTag, "aTag");
			int i = s.LastIndexOf(aTag);
			if(i < 0) return null;
			return s.Substring(0, i);
		}

		/// <summary>
		/// Keeps the tag itself: "a=b=c".BeforeAndIncludingLast("=") is "a=b=".
		/// </summary>
		public static string BeforeAndIncludingLast(this string s, string aTag) {
			AssertNotEmpty(aTag, "aTag");
			int i = s.LastIndexOf(aTag);
			if(i < 0) return null;
			return s.Substring(0, i + aTag.Length);
		}

		/// <summary>
		/// Takes the text after the first start tag up to the next end tag: "x[a]y[b]" with "[" and
		/// "]" gives "a"; null if either tag is missing.
		/// </summary>
		public static string BetweenFirst(this string s, string aStartTag, string aEndTag) {
			AssertNotEmpty(aStartTag, "aStartTag");
			AssertNotEmpty(aEndTag, "aEndTag");
			string r = AfterFirst(s, aStartTag);
			if(r == null) return null;
			return BeforeFirst(r, aEndTag);
		}

		public static string RemoveOneTrailing(this string s, string aTrailer) {
			return RemoveTrailing(s, aTrailer, 1);
		}

		/// <summary>
		/// Each removal shortens the string by at least one character, so the string's length
		/// bounds the number of removals.
		/// </summary>
		public static string RemoveTrailing(this string s, string aTrailer) {
			return RemoveTrailing(s, aTrailer, s.Length);
		}

		public static string RemoveTrailing(this string s, string aTrailer, int aMax) {
			int c;
			return RemoveTrailing(s, aTrailer, aMax, out c);
		}

		/// <summary>
		/// Removes up to aMax copies of the trailer: "a;;;" with ";" and 2 gives "a;" and a count
		/// of 2. An empty trailer is refused because EndsWith of an empty string is always true.
		/// </summary>
		public static string RemoveTrailing(this string s, string aTrailer, int aMax, out int aCount) {
			AssertNotEmpty(aTrailer, "aTrailer");
			if(aMax <= 0) throw new ArgumentException("Must be a positive integer", "aMax");
			aCount = 0;
			while(aCount < aMax) {
				if(!s.EndsWith(aTrailer)) break;
				++aCount;
				s = s.Substring(0, s.Length - aTrailer.Length);
			}
			return s;
		}

		/// <summary>
		/// Treats an empty string like null and throws ArgumentNullException for both.
		/// </summary>
		public static void AssertNotEmpty(this string s, string aParamName) {
			if(string.IsNullOrEmpty(s)) throw new ArgumentNullException(aParamName);
		}

		/// <summary>Prepends lines contained the string with a string</summary>
		public static string LinesPrefixedWith(this string s, string aPrefix) {
			StringList l = new StringList(s);
			l.PrefixWith(aPrefix);
			return l.Text;
		}

		/// <summary>Returns an enumerator for the lines contained in the string</summary>
		public static StringList Lines(this string s) {
			return new StringList(s);
		}

		/// <summary>Fixes a string to a given size.</summary>
		/// <param name="l">The fixed lenegth.
		/// The final string will either be truncated or padded to suit.</param>
		public static string Fix(this string s, int l) {
			// "abcdef".Fix(4) is "abcd" and "ab".Fix(4) is "ab" plus two spaces.
			if(s.Length == l) return s;
			if(s.Length > l) return s.Substring(0, l);
			StringBuilder sb = new StringBuilder(s);
			sb.Append(' ', l - s.Length);
			return sb.ToString();
		}

		/// <summary>Pads the string to a given length</summary>
		/// <param name="l">The minimum lenegth of the string.</param>
		public static string Padded(this string s, int l) {
			// Unlike Fix, never truncates; a longer string is returned unchanged.
			if(s.Length >= l) return s;
			StringBuilder sb = new StringBuilder(s);
			sb.Append(' ', l - s.Length);
			return sb.ToString();
		}

		public static string SeparateCamelWords(this string s) {
			StringBuilder b = new StringBuilder();
			bool f = true;
			foreach(char c in s) {
				// Only ASCII capitals count; a space goes before a capital only when the previous
				// character was not one, and f starts true so no leading space. "ParseXMLFile"
				// gives "Parse XMLFile".
				bool u = 'A' <= c && c <= 'Z';
				if(u && !f) b.Append(' ');
				f = u;
				b.Append(c);
			}
			return b.ToString();
		}

		///<summary>Generates a set of substrings containing all characters delimited by the separators.</summary>
		public static IEnumerable<string> SubStrings(this string s) {
			StringBuilder b = new StringBuilder();
			foreach(char c in s)
				if(c == '\0') {
					// An empty segment ends the whole enumeration: "a\0b\0\0c" yields "a" and "b"
					// only, and "c" is never reached.
					if(b.Length == 0) break;
					yield return b.ToString();
					b = new StringBuilder();
					continue;
				} else b.Append(c);
			if(b.Length > 0) yield return b.ToString();
		}

		public static int ToInteger(this string s) {
			return int.Parse(s);
		}

		public static int ToIntegerDef(this string s, int aDefault) {
			int r;
			if(int.TryParse(s, out r)) return r;
			return aDefault;
		}

		///<summary>Gets the bytes ffor a string as if it were translated from ASCII bytes to Unicode</summary>
		public static byte[] ToAsciiBytes(this string s) {
			// ASCIIEncoding replaces each non-ASCII character with '?', so the byte count equals
			// the character count.
			return new ASCIIEncoding().GetBytes(s);
		}

		///<summary>Gets the <paramref name="l"/> last characters in the string</summary>
		public static string Last(this string s, int l) {
			// Returns the same string when it is no longer than l.
			if(s.Length <= l) return s;
			return s.Substring(s.Length - l, l);
		}

		///<summary>Gets the <paramref name="l"/> first characters in the string</summary>
		public static string First(this string s, int l) {
			if(s.Length <= l) return s;
			return s.Substring(0, l);
		}

		///<summary>Formats</summary>
		public static string Format(this string s, params object[] args) {
			return string.Format(s, args);
		}

		public static string ToQuotedString(this object o) {
			return "«" + o.ToString() + "»";
		}

		public static string[] ToLines(this string s) {
			// Removes empty entries, so blank lines are dropped, unlike Lines, which keeps them.
			return s.Split(LineSeparators, StringSplitOptions.RemoveEmptyEntries);
		}
		public static string[] ToWords(this string s) {
			return s.Split(WordSeparators, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>Combines the enumerated words up to approximately the maximum length
		/// supplied.</summary>
		public static IEnumerable<string> CombineMaxLength(IEnumerable<string> aWords, int aMaxLength) {
			StringBuilder b = null;
			foreach(string w in aWords) {
				int l = w.Length; // The length of this word
				if(b == null) {
					b = new StringBuilder(w);
					continue;
				}
				// The separating space is not counted, so a line can reach aMaxLength exactly;
				// with a limit of 10, "hello world ab" gives "hello" then "world ab". A single
				// word longer than the limit is emitted alone, unbroken.
				if(b.Length + l >= aMaxLength) {
					yield return b.ToString();
					b = new StringBuilder(w);
				} else {
					b.Append(' ');
					b.Append(w);
				}
			}
			if(b != null) yield return b.ToString();
		}

		public static IEnumerable<string> WordWrap(this string s, int aMaxLength) {
			return CombineMaxLength(s.ToWords(), aMaxLength);
		}
	}

	/// <summary>Provides disposability with a standard event.</summary>
	public class StandardDisposable : IDisposable {
		/// <summary>Dispose the object.</summary>
		public void Dispose() {
			// Raises Disposed on every call; repeated Dispose calls raise it again.
			OnDispose(EventArgs.Empty);
		}

		#region Chained Dispose logic
		/// <summary>Occurs when the object is disposed.</summary>
		public event EventHandler Disposed;

		/// <summary>Raises the event Disposed.</summary>
		protected virtual void OnDispose(EventArgs e) { if(Disposed != null) Disposed(this, e); }
		#endregion
	}

	/// <summary>
	/// Completes open and close at once by calling DeclareOpen and DeclareClosed from the hooks,
	/// with no other work.
	/// </summary>
	public class SimpleComputingModule : ComputingModule {
		protected override void DoOpen() {
			DeclareOpen();
		}

		protected override void DoClose() {
			DeclareClosed();
		}
	}

	/// <summary>Provides a queue of jobs.</summary>
	public class JobQueue<T> : SimpleComputingModule where T : Job {
		public T Pop() {
			// Gives default(T), null for reference job types, when the module is not open or the
			// queue is empty, so callers must check before use.
			if(!IsOpen || _Queue.Count == 0) return default(T);
			return _Queue.Dequeue();
		}

		public void Push(T aQuery) {
			// Enqueues whether or not the module is open, so jobs pushed while closed wait until
			// Pop sees it open; neither method locks the queue.
			_Queue.Enqueue(aQuery);
		}

		private Queue<T> _Queue = new Queue<T>();
	}
}
