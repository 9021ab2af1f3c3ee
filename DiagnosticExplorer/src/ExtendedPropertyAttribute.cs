using System;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Reads the properties of the value itself, in a category named Name, or the property's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExtendedPropertyAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
