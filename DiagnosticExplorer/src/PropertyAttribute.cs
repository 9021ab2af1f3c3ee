using System;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Marks a property for diagnostics; its Category and Description win over those of
    /// System.ComponentModel, and Ignore leaves the property out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttribute : Attribute
    {
        public string Category { get; set; }
        public string Description { get; set; }
        public string FormatString { get; set; }
        public bool Ignore { get; set; }
    }
}
