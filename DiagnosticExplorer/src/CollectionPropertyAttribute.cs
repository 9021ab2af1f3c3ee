using System;

namespace DiagnosticExplorer
{
    public enum CollectionMode
    {
        /// <summary>A property for each item.</summary>
        List,
        /// <summary>A category for each item, holding the item's properties.</summary>
        Categories,
        /// <summary>One property joining the items with Separator.</summary>
        Concatenate
    }

    /// <summary>
    /// How the items of a collection become properties. NameProperty, ValueProperty,
    /// DescriptionProperty and CategoryProperty name the item properties to read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CollectionPropertyAttribute : Attribute
    {
        public CollectionPropertyAttribute(CollectionMode mode)
        {
            Mode = mode;
        }

        public CollectionMode Mode { get; private set; }
        public string NameProperty { get; set; }
        public string ValueProperty { get; set; }
        public string DescriptionProperty { get; set; }
        public string CategoryProperty { get; set; }
        public string Category { get; set; }
        public string Separator { get; set; }
        public string FormatString { get; set; }
    }
}
