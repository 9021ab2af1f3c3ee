/*
 * Turns the readable, non-indexed public properties of one type into a flat stream of Property
 * entries, each with a name, a category, a value and a description, steered by attributes. The
 * public GetProperties picks which properties to show: it honours PropertyAttribute.Ignore,
 * Browsable(false) and DiagnosticClassAttribute.AttributedPropertiesOnly. It then hands each value
 * to the private overload, which renders it as a nested object, a collection, a RateCounter rate
 * and total, a DateTime or plain text. Nested objects and collection items recurse through new
 * instance-property getters wrapped in CategoryPrependPropertyGetter with an outer name. Every
 * result comes from an iterator, so property getters run only as the caller enumerates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Reads the public properties of an object, or the public static properties of a type, as the
    /// attributes on them ask.
    /// </summary>
    internal class ReflectionPropertyGetter : PropertyGetter
    {
        /// <summary>
        /// The type whose properties are read. For instance properties, obj must be an instance of
        /// this type.
        /// </summary>
        private Type _type;
        /// <summary>
        /// Selects static properties, where obj is not used by GetValue, or instance properties.
        /// </summary>
        private bool _static;

        public ReflectionPropertyGetter(Type type, bool isStatic)
        {
            _type = type;
            _static = isStatic;
        }

        public override IEnumerable<Property> GetProperties(object obj)
        {
            DiagnosticClassAttribute classAttribute = GetAttribute<DiagnosticClassAttribute>(_type);
            // Only a class attribute that asks for it restricts the list; without the attribute
            // every public property is considered.
            bool attributedOnly = classAttribute != null && classAttribute.AttributedPropertiesOnly;
            BindingFlags flags = BindingFlags.Public | (_static ? BindingFlags.Static : BindingFlags.Instance);

            foreach (PropertyInfo info in _type.GetProperties(flags))
            {
                // Indexers need arguments and properties without a public getter cannot be read,
                // so both are skipped.
                if (info.GetIndexParameters().Length > 0 || info.GetGetMethod() == null)
                    continue;

                PropertyAttribute propertyAttribute = GetAttribute<PropertyAttribute>(info);
                BrowsableAttribute browsable = GetAttribute<BrowsableAttribute>(info);
                if (propertyAttribute != null && propertyAttribute.Ignore)
                    continue;
                // Browsable(false) hides a property only when it carries no PropertyAttribute. A
                // PropertyAttribute overrides it.
                if (browsable != null && !browsable.Browsable && propertyAttribute == null)
                    continue;
                // Any attribute at all, inherited ones included, counts as marking the property
                // under AttributedPropertiesOnly.
                if (attributedOnly && info.GetCustomAttributes(true).Length == 0)
                    continue;

                // The value is read here, while the caller is enumerating. An exception from a
                // property getter therefore propagates out of the enumeration.
                foreach (Property prop in GetProperties(info, info.GetValue(obj, null), propertyAttribute))
                    yield return prop;
            }
        }

        private IEnumerable<Property> GetProperties(PropertyInfo info, object value, PropertyAttribute propertyAttribute)
        {
            DescriptionAttribute descriptionAttribute = GetAttribute<DescriptionAttribute>(info);
            CategoryAttribute categoryAttribute = GetAttribute<CategoryAttribute>(info);
            // PropertyAttribute's own description and category win when they are non-null.
            // Otherwise the standard DescriptionAttribute and CategoryAttribute are used, and
            // failing those the value is null.
            string description = propertyAttribute != null && propertyAttribute.Description != null
                ? propertyAttribute.Description
                : descriptionAttribute == null ? null : descriptionAttribute.Description;
            string category = propertyAttribute != null && propertyAttribute.Category != null
                ? propertyAttribute.Category
                : categoryAttribute == null ? null : categoryAttribute.Category;

            ExtendedPropertyAttribute extended = GetAttribute<ExtendedPropertyAttribute>(info);
            CollectionPropertyAttribute collection = GetAttribute<CollectionPropertyAttribute>(info);
            DatePropertyAttribute date = GetAttribute<DatePropertyAttribute>(info);
            // The branches below are tried in order: ExtendedProperty, CollectionProperty, a
            // RateCounter value, a DateProperty on a DateTime, then plain text. A property that
            // matches several of them takes only the first.
            RateCounter rate = value as RateCounter;

            if (extended != null)
            {
                // A null extended value yields no entries. Otherwise the value's runtime type, not
                // the declared type, is walked as instance properties, under extended.Name or else
                // the property name.
                if (value != null)
                {
                    PropertyGetter getter = new CategoryPrependPropertyGetter(
                        new ReflectionPropertyGetter(value.GetType(), false), extended.Name ?? info.Name);
                    foreach (Property prop in getter.GetProperties(value))
                        yield return prop;
                }
            }
            else if (collection != null)
            {
                foreach (Property prop in GetCollectionProperties(info.Name, value as IEnumerable, collection, category, description))
                    yield return prop;
            }
            else if (rate != null)
            {
                RatePropertyAttribute rateAttribute = GetAttribute<RatePropertyAttribute>(info);
                // For a property named Hits this yields "Hits/sec" with two decimals, such as
                // "2.00". When ExposeTotal is set it also yields "Total Hits".
                yield return new Property(info.Name + "/sec", category, rate.Rate.ToString("0.00"), description);
                if (rateAttribute != null && rateAttribute.ExposeTotal)
                    yield return new Property("Total " + info.Name, category, rate.Total.ToString(), description);
            }
            else if (date != null && value is DateTime)
            {
                // Either entry, both or neither may be produced. Elapsed time is measured against
                // local DateTime.Now and prints as a TimeSpan, such as "00:05:12.3456789".
                if (date.ExposeDate)
                    yield return new Property(info.Name, category, ((DateTime)value).ToString("dd MMM yyyy HH:mm:ss"), description);
                if (date.ExposeElapsed)
                    yield return new Property("Time since " + info.Name, category, (DateTime.Now - (DateTime)value).ToString(), description);
            }
            else
            {
                yield return new Property(info.Name, category, Format(value, propertyAttribute == null ? null : propertyAttribute.FormatString), description);
            }
        }

        /// <summary>
        /// Items are first copied to a list so they can be counted and indexed, and a null
        /// collection acts as empty. Concatenate gives one joined entry. In the other modes an
        /// empty collection gives one entry with a null value. Categories recurses into each item,
        /// and any other mode gives one entry per item.
        /// </summary>
        private IEnumerable<Property> GetCollectionProperties(string name, IEnumerable items, CollectionPropertyAttribute attribute, string category, string description)
        {
            List<object> list = new List<object>();
            if (items != null)
                foreach (object item in items)
                    list.Add(item);
            if (attribute.Category != null)
                category = attribute.Category;

            if (attribute.Mode == CollectionMode.Concatenate)
            {
                // Items 1, 2 and 3 with no Separator give "1, 2, 3". An empty list gives an empty
                // string rather than null.
                yield return new Property(name, category,
                    string.Join(attribute.Separator ?? ", ", list.ConvertAll(item => Format(item, attribute.FormatString)).ToArray()),
                    description);
                yield break;
            }
            if (list.Count == 0)
            {
                yield return new Property(name, category, null, description);
                yield break;
            }
            for (int i = 0; i < list.Count; i++)
            {
                object item = list[i];
                if (attribute.Mode == CollectionMode.Categories)
                {
                    // Without a CategoryProperty, items are numbered from zero, as in "Queues 0"
                    // and "Queues 1". With an outer category, the first item becomes "Outer.Queues
                    // 0".
                    string itemCategory = attribute.CategoryProperty == null
                        ? name + " " + i
                        : Format(ItemValue(item, attribute.CategoryProperty), null);
                    if (category != null)
                        itemCategory = category + "." + itemCategory;
                    PropertyGetter getter = new CategoryPrependPropertyGetter(new ReflectionPropertyGetter(item.GetType(), false), itemCategory);
                    foreach (Property prop in getter.GetProperties(item))
                        yield return prop;
                }
                else
                {
                    // The item's name, value and description may each come from a named property
                    // of the item, read through ItemValue.
                    string itemName = attribute.NameProperty == null
                        ? name + " " + i
                        : Format(ItemValue(item, attribute.NameProperty), null);
                    object value = attribute.ValueProperty == null ? item : ItemValue(item, attribute.ValueProperty);
                    string itemDescription = attribute.DescriptionProperty == null
                        ? description
                        : Format(ItemValue(item, attribute.DescriptionProperty), null);
                    yield return new Property(itemName, category, Format(value, attribute.FormatString), itemDescription);
                }
            }
        }

        /// <summary>
        /// The named property must exist on the item's runtime type.
        /// </summary>
        private static object ItemValue(object item, string propertyName)
        {
            return item.GetType().GetProperty(propertyName).GetValue(item, null);
        }

        /// <summary>
        /// A format string is used as a composite format, so it needs a placeholder such as
        /// "{0:N0}". Without a format string, null stays null and any other value uses ToString.
        /// </summary>
        private static string Format(object value, string formatString)
        {
            if (formatString != null)
                return string.Format(formatString, value);
            return value == null ? null : value.ToString();
        }

        private static T GetAttribute<T>(MemberInfo member) where T : Attribute
        {
            // Passing inherit true lets attributes declared on base members count.
            // GetCustomAttribute throws AmbiguousMatchException if more than one attribute of T
            // matches.
            return (T)Attribute.GetCustomAttribute(member, typeof(T), true);
        }
    }
}
