/*
 * Extension methods that walk an exception's InnerException chain from outermost to innermost:
 * finding the innermost exception, formatting every level into one string, or yielding each level
 * lazily.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Bradeto
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Requires a non-null e, because InnerException is read before any check.
        /// </summary>
        public static Exception Deepest(this Exception e) 
        {
            while (e.InnerException != null) e = e.InnerException;
            return e;
        }

        public static string FullMessage(this Exception e) {
            string LINE = "--------------------------------------------------------------------";
            StringBuilder sb = new StringBuilder();
            // The outermost message is written here as a header and again on the first loop pass.
            sb.AppendLine(e.Message);
            while( e != null ) {
                sb.AppendLine(LINE);
                sb.AppendLine(e.Message);
                sb.AppendLine(e.StackTrace);
                e = e.InnerException;
            }
            return sb.ToString();
        }

        public static IEnumerable<Exception> FullHistory(this Exception e)
        {
            while (e != null)
            {
                // Runs only as the caller enumerates.
                yield return e;
                e = e.InnerException;
            }
        }
    }
}
