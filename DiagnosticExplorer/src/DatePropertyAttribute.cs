using System;

namespace DiagnosticExplorer
{
    /// <summary>
    /// A date shows itself with ExposeDate, and "Time since &lt;name&gt;" with ExposeElapsed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DatePropertyAttribute : Attribute
    {
        public bool ExposeDate { get; set; }
        public bool ExposeElapsed { get; set; }
    }
}
