using System;

namespace DiagnosticExplorer
{
    public static class DiagnosticManager
    {
        /// <summary>
        /// Reads the public properties of an object, or the public static properties of a Type,
        /// into a bag.
        /// </summary>
        public static PropertyBag ObjectToPropertyBag(object obj, string name, string category)
        {
            PropertyBag bag = new PropertyBag(name, category);
            Type type = obj as Type;
            PropertyGetter getter = type != null
                ? new ReflectionPropertyGetter(type, true)
                : new ReflectionPropertyGetter(obj.GetType(), false);
            bag.Properties.AddRange(getter.GetProperties(type != null ? null : obj));
            return bag;
        }
    }
}
