using System.Collections.Generic;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Reads the diagnostic properties of an object.
    /// </summary>
    internal abstract class PropertyGetter
    {
        public abstract IEnumerable<Property> GetProperties(object obj);
    }
}
