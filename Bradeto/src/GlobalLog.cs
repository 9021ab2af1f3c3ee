/*
 * Provides static logging calls that format a message, quote any arguments with ToQuotedString,
 * and raise one static event with a GlobalLogEventArgs. With no subscriber, the entry is dropped.
 * The event arguments work out severity and display text lazily. They also split the message lines
 * and the exception chain into paragraphs. Each paragraph separates a 13-character tag from its
 * text and word-wraps the text under a fixed tag column.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Bradeto
{
    public class GlobalLogParagraph
    {
        /// <summary>
        /// Thirteen spaces, the width of a tag, so continuation lines line up under the first
        /// line's text.
        /// </summary>
        private const string EmptyTag = "             ";
        private string _UntaggedMessage;
        private string _Tag;

        protected GlobalLogParagraph()
        {

        }

        /// <summary>
        /// A tag is found when the message is longer than 14 characters, has "-" at positions 3 and
        /// 7 and a space at 13. For example, "ERR-EXC-12345 Disk full" gives the tag
        /// "ERR-EXC-12345" and the text "Disk full". On a miss, the text is the whole message and
        /// the tag is blank.
        /// </summary>
        protected bool ExtractTag(string aFullMessage, out string aUntaggedMessage, out string aTag)
        {
            aUntaggedMessage = aFullMessage;
            aTag = EmptyTag;
            if (aFullMessage.Length > 14 &&
                aFullMessage[3] == '-' &&
                aFullMessage[7] == '-' &&
                aFullMessage[13] == ' '
            )
            {
                aTag = aFullMessage.Substring(0, 13);
                aUntaggedMessage = aFullMessage.Substring(14);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Writes straight into the fields. On a miss _Tag is blank, so subclasses replace it with
        /// SetTag.
        /// </summary>
        protected bool ExtractTag(string aFullMessage)
        {
            return ExtractTag(aFullMessage, out _UntaggedMessage, out _Tag);
        }

        protected void SetTag(string aTag)
        {
            _Tag = aTag;
        }

        /// <summary>
        /// Subtracts 14 for the tag plus its space. With 80, the text wraps at 66, so each line is
        /// 80 characters. Only the first line carries the tag.
        /// </summary>
        public IEnumerable<string> ToLines(int aMaxLength)
        {
            aMaxLength -= 14;

            string Prefix = _Tag;
            foreach (string Line in _UntaggedMessage.WordWrap(aMaxLength))
            {
                yield return Prefix + " " + Line;
                Prefix = EmptyTag;
            }
        }
    }

    public class StringGlobalLogParagraph : GlobalLogParagraph
    {
        /// <summary>
        /// Untagged messages get an information default tag.
        /// </summary>
        public StringGlobalLogParagraph(string aMessage)
        {
            if (!ExtractTag(aMessage))
            {
                SetTag("INF-MSG-xxxxx");
            }
        }

    }

    public class ExceptionGlobalLogParagraph : GlobalLogParagraph
    {
        /// <summary>
        /// The tag is read from the exception's Message. If there is none, an error default is
        /// used.
        /// </summary>
        public ExceptionGlobalLogParagraph(Exception aException)
        {
            if (!ExtractTag(aException.Message))
            {
                SetTag("ERR-EXC-xxxxx");
            }
        }
    }
    
    public class GlobalLogEventArgs : EventArgs
    {
        private GlobalLogSeverity _Severity;
        private string _Message;
        private DateTime _TimeStamp;
        private Exception _Exception;
        private List<GlobalLogParagraph> _Paragraphs;

        
        public GlobalLogEventArgs(GlobalLogSeverity aSeverity, string aMessage, DateTime aTimeStamp, Exception aException)
        {
            _Severity = aSeverity;
            _Message = aMessage;
            _TimeStamp = aTimeStamp;
            _Exception = aException;
        }

        /// <summary>
        /// Log(string) passes Unknown. On the first read, that becomes Information without an
        /// exception and Error with one, and the result is stored.
        /// </summary>
        public GlobalLogSeverity Severity
        {
            get
            {
                if (_Severity == GlobalLogSeverity.Unknown)
                {
                    if (_Exception == null)
                    {
                        _Severity = GlobalLogSeverity.Information;
                    }
                    else
                    {
                        _Severity = GlobalLogSeverity.Error;
                    }
                }
                return _Severity;
            }
        }
        
        /// <summary>
        /// Built on the first read and then reused. It holds one paragraph per message line, then
        /// one per exception in FullHistory, in that order.
        /// </summary>
        public IEnumerable<GlobalLogParagraph> Paragraphs
        {
            get
            {
                if (_Paragraphs == null)
                {
                    _Paragraphs = new List<GlobalLogParagraph>();
                    if (_Message != null)
                    {
                        foreach (string SingleMessage in  _Message.ToLines())
                        {
                            _Paragraphs.Add(new StringGlobalLogParagraph(SingleMessage));
                        }
                    }
                    if (_Exception != null)
                    {
                        foreach (Exception E in _Exception.FullHistory())
                        {
                            _Paragraphs.Add(new ExceptionGlobalLogParagraph(E));
                        }
                    }
                }
                return _Paragraphs;
            }

        }
        
        /// <summary>
        /// Falls back from the message to the exception's message, then to the time stamp, so it is
        /// never null.
        /// </summary>
        public string Message
        {
            get
            {
                if (_Message != null)
                {
                    return _Message;
                }
                else if (_Exception != null)
                {
                    return _Exception.Message;
                }
                else
                    return _TimeStamp.ToString();

            }
        }

        public DateTime TimeStamp
        {
            get { return _TimeStamp; }
        }

        public Exception Exception
        {
            get { return _Exception; }
        }

        /// <summary>
        /// Uses Message, so an entry with neither a message nor an exception shows its time stamp
        /// twice.
        /// </summary>
        public override string ToString()
        {
            return _TimeStamp.ToUniversalString() + " " + Message;
        }

        public void AppendTo(System.Text.StringBuilder sb)
        {
            sb.AppendLine(ToString());
        }
    }

    public class GlobalLog
    {
         public static event GlobalLogEventHandler EventLogged;

         /// <summary>
         /// The event has a null sender, because the logger is static.
         /// </summary>
         private static void DoLog(GlobalLogSeverity aSeverity, string aMessage, DateTime aTimeStamp, Exception aException)
         {
             if (EventLogged != null)
             {
                 EventLogged(null, new GlobalLogEventArgs(aSeverity, aMessage, aTimeStamp, aException));
             }
         }

        public static void Log(string s)
        {
            DoLog(GlobalLogSeverity.Unknown, s, DateTime.Now, null);
        }

        /// <summary>
        /// Each argument is passed through ToQuotedString before string.Format fills the
        /// placeholders.
        /// </summary>
        public static void Log(string s, object o1)
        {
            Log(string.Format(s, o1.ToQuotedString()));
        }

        public static void Log(string s, object o1, object o2)
        {
            Log(string.Format(s, o1.ToQuotedString(), o2.ToQuotedString()));
        }

        public static void Log(string s, object o1, object o2, object o3)
        {
            Log(string.Format(s, o1.ToQuotedString(), o2.ToQuotedString(), o3.ToQuotedString()));
        }

        /// <summary>
        /// A null message makes Message fall back to ex.Message, and Paragraphs then holds only the
        /// exception chain.
        /// </summary>
        public static void Log(Exception ex)
        {
            Log(ex, null);
        }

        public static void Log(Exception ex, string s)
        {
            // Severity is set to Error directly, so the Unknown resolution is never used for
            // exceptions.
            DoLog(GlobalLogSeverity.Error, s, DateTime.Now, ex);   
        }

        public static void Log(Exception ex, string s, object o1)
        {
            Log(ex, string.Format(s, o1.ToQuotedString()));
        }

        public static void Log(Exception ex, string s, object o1, object o2)
        {
            Log(ex, string.Format(s, o1.ToQuotedString(), o2.ToQuotedString()));
        }

        public static void Log(Exception ex, string s, object o1, object o2, object o3)
        {
            Log(ex, string.Format(s, o1.ToQuotedString(), o2.ToQuotedString(), o3.ToQuotedString()));
        }
    }
}
