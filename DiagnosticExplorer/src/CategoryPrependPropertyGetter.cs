/*
 * Wraps another PropertyGetter and prefixes each property's category with a fixed category as the
 * wrapped results are enumerated, so they nest under it.
 */
namespace DiagnosticExplorer
{
    internal class CategoryPrependPropertyGetter : PropertyGetter
    {
        private string _category;
        private PropertyGetter _getter;

        public CategoryPrependPropertyGetter(PropertyGetter getter, string category)
        {
            _getter = getter;
            _category = category;
        }

        public override System.Collections.Generic.IEnumerable<Property> GetProperties(object obj)
        {
            foreach (Property prop in _getter.GetProperties(obj))
            {
                // With _category "Outer", a property in "Inner" becomes "Outer.Inner", and one
                // with a null or empty category becomes just "Outer". Each yielded object is
                // changed in place.
                prop.Category = _category +
                    (string.IsNullOrEmpty(prop.Category) ? "" : ".") +
                    prop.Category;
                yield return prop;
            }
        }
    }
}
