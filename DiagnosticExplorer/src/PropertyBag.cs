using System.Collections.Generic;

namespace DiagnosticExplorer
{
    /// <summary>
    /// The properties read from one object or type, under a name and a category.
    /// </summary>
    public class PropertyBag
    {
        private List<Property> _properties = new List<Property>();

        public PropertyBag(string name, string category)
        {
            Name = name;
            Category = category;
        }

        public string Name { get; private set; }
        public string Category { get; private set; }

        public List<Property> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// The first property with this name, whatever its category; null when there is none.
        /// </summary>
        public Property GetProperty(string name)
        {
            return _properties.Find(p => p.Name == name);
        }

        /// <summary>
        /// A null category finds a property that has none.
        /// </summary>
        public Property GetProperty(string category, string name)
        {
            return _properties.Find(p => p.Name == name && (category == null ? string.IsNullOrEmpty(p.Category) : p.Category == category));
        }
    }
}
