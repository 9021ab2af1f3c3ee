/*
 * Sorts command-line arguments into named and unnamed ones as they are added, first through the
 * constructor and later through AddArguments or AddArgument. An argument starting with "/" or "-"
 * becomes a named entry with a possibly empty value. Any other argument is kept in order in a
 * list. Named values are looked up by exact name: FindNamedArgument reports a miss, while
 * GetNamedArgument throws on one.
 */
using System;
using System.Collections.Generic;

namespace Bradeto
{
    /// <summary>
    /// A class to assist with command line parsing
    /// </summary>
    public class CommandLine
    {
        /// <summary>
        /// Plain arguments, kept in the order they were added.
        /// </summary>
        private List<string> _UnnamedArguments = new List<string>();
        /// <summary>
        /// The default comparer makes names case-sensitive, so "/Out" and "/out" are separate
        /// entries.
        /// </summary>
        private Dictionary<string, string> _NamedArguments = new Dictionary<string, string>();

        public CommandLine(string[] args)
        {
            AddArguments(args);
        }

        /// <summary>
        /// Arguments are added one at a time, so if a repeated name throws, the arguments before it
        /// stay recorded.
        /// </summary>
        public void AddArguments(string[] aArgs)
        {
            foreach (string S in aArgs)
            {
                AddArgument(S);
            }
        }

        /// <summary>
        /// Only one leading "/" or "-" is removed, so "--verbose" gives the name "-verbose". The
        /// method is virtual so a subclass can change what counts as a keyword.
        /// </summary>
        protected virtual bool IsValuedKeyword(string aEntry, out string aName, out string aValue)
        {
            if (aEntry.StartsWith("/") || aEntry.StartsWith("-"))
            {
                aEntry = aEntry.Substring(1);
                // A keyword without "=", such as a Linux program path, has an empty value.
                aName = aEntry.BeforeFirst("=") ?? aEntry;
                aValue = aEntry.AfterFirst("=") ?? "";
                return true;
            }
            else
            {
                aName = "";
                aValue = "";
                return false;
            }
        }

        public void AddArgument(string s)
        {
            string Name;
            string Value;
            if (IsValuedKeyword(s, out Name, out Value))
            {
                AddNamedArgument(Name, Value);
            }
            else
            {
                AddUnnamedArgument(s);
            }
        }

        /// <summary>
        /// Use FindNamedArgument to test for a name without catching an exception.
        /// </summary>
        public string GetNamedArgument(string aName)
        {
            string Result;
            if (FindNamedArgument(aName, out Result))
            {
                return Result;
            }
            else
            {
                throw new Exception("MSG-8xxxx Unable to find argument");
            }
        }

        /// <summary>
        /// On a miss, TryGetValue sets aValue to null and the method returns false.
        /// </summary>
        public bool FindNamedArgument(string aName, out string aValue)
        {
            return _NamedArguments.TryGetValue(aName, out aValue);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name is already present.
        /// </summary>
        public void AddNamedArgument(string aName, string aValue)
        {
            _NamedArguments.Add(aName, aValue);
        }

        public void AddUnnamedArgument(string aValue)
        {
            _UnnamedArguments.Add(aValue);
        }
    }
}
