namespace DiagnosticExplorer
{
    /// <summary>
    /// One entry of a PropertyBag: a named value as text, with an optional category and
    /// description.
    /// </summary>
    public class Property
    {
        public Property(string name, string category, string value, string description)
        {
            Name = name;
            Category = category;
            Value = value;
            Description = description;
        }

        public string Name { get; set; }
        public string Category { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }

        public override string ToString()
        {
            return string.Format("[{0}] {1} = {2}", Category, Name, Value);
        }
    }
}
