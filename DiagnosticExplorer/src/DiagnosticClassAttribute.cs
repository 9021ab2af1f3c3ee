using System;

namespace DiagnosticExplorer
{
    /// <summary>
    /// With AttributedPropertiesOnly, only the properties that carry an attribute are read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DiagnosticClassAttribute : Attribute
    {
        public bool AttributedPropertiesOnly { get; set; }
    }
}
