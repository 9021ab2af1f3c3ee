using System;

namespace DiagnosticExplorer
{
    /// <summary>
    /// A RateCounter shows "&lt;name&gt;/sec", and with ExposeTotal also "Total &lt;name&gt;".
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RatePropertyAttribute : Attribute
    {
        public bool ExposeTotal { get; set; }
    }
}
