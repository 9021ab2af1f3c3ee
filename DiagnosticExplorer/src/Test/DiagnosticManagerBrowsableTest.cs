/*
 * NUnit tests for how DiagnosticManager.ObjectToPropertyBag picks and describes an object's
 * properties from component-model Browsable, Description and Category attributes, together with
 * PropertyAttribute and DiagnosticClass settings. Two nested classes carry the same attribute mix
 * on nine properties, and one of them is marked to take attributed properties only. Each test
 * fills every property with a distinct value, builds a bag and traces it. It then checks the
 * expected properties and the exact count, which shows which ones were left out.
 */
using System;
using System.Linq;
using NUnit.Framework;
using System.ComponentModel;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;

namespace DiagnosticExplorer.Test
{
    [TestFixture]
    public class DiagnosticManagerBrowsableTest
    {
        /// <summary>
        /// Covers the default mode. Prop3 (Browsable false only), Prop5 and Prop6 (Ignore) must be
        /// left out. Prop4 (PropertyAttribute despite Browsable false), Prop7 and the bare Prop8
        /// must appear.
        /// </summary>
        class PropsBrowsable
        {
            [Browsable(true)]
            [Description("This is Prop1")]
            public string Prop1 { get; set; }
            [Browsable(true)]
            [Description("This is Prop2")]
            [Category("Cat2")]
            public string Prop2 { get; set; }
            /// <summary>
            /// Category and Description on PropertyAttribute are expected to win over the
            /// component-model Category and Description on the same property.
            /// </summary>
            [PropertyAttribute(Category = "Cat2A", Description = "This is Prop2A")]
            [Browsable(true)]
            [Description("This will be overridden")]
            [Category("This will be overridden")]
            public string Prop2A { get; set; }
            [Browsable(false)]
            public string Prop3 { get; internal set; }
            [PropertyAttribute]
            [Browsable(false)]
            public string Prop4 { get; internal set; }
            [PropertyAttribute(Ignore = true)]
            [Browsable(false)]
            public string Prop5 { get; internal set; }
            /// <summary>
            /// Ignore = true excludes the property even though Browsable(true) is set.
            /// </summary>
            [PropertyAttribute(Ignore = true)]
            [Browsable(true)]
            public string Prop6 { get; internal set; }
            [PropertyAttribute]
            public string Prop7 { get; internal set; }
            public string Prop8 { get; internal set; }
        }

        /// <summary>
        /// Same properties as PropsBrowsable, but AttributedPropertiesOnly is expected to drop only
        /// Prop8, the one property with no attribute at all. Prop1 and Prop2, which carry only
        /// component-model attributes, still appear.
        /// </summary>
        [DiagnosticClass(AttributedPropertiesOnly = true)]
        class PropsBrowsableAttributedOnly
        {
            [Browsable(true)]
            [Description("This is Prop1")]
            public string Prop1 { get; set; }
            [Category("Cat2")]
            [Browsable(true)]
            [Description("This is Prop2")]
            public string Prop2 { get; set; }
            [Browsable(true)]
            [Category("This will be overridden")]
            [PropertyAttribute(Category = "Cat2A", Description = "This is Prop2A")]
            [Description("This will be overridden")]
            public string Prop2A { get; set; }
            [Browsable(false)]
            public string Prop3 { get; internal set; }
            [PropertyAttribute]
            [Browsable(false)]
            public string Prop4 { get; internal set; }
            [PropertyAttribute(Ignore = true)]
            [Browsable(false)]
            public string Prop5 { get; internal set; }
            [Browsable(true)]
            [PropertyAttribute(Ignore = true)]
            public string Prop6 { get; internal set; }
            [PropertyAttribute]
            public string Prop7 { get; internal set; }
            public string Prop8 { get; internal set; }
        }

        [Test]
        public void TestBrowsable()
        {
            PropsBrowsable obj = new PropsBrowsable();
            obj.Prop1 = "Val1";
            obj.Prop2 = "Val2";
            obj.Prop2A = "Val2A";
            obj.Prop3 = "Val3";
            obj.Prop4 = "Val4";
            obj.Prop5 = "Val5";
            obj.Prop6 = "Val6";
            obj.Prop7 = "Val7";
            obj.Prop8 = "Val8";
            // The name and category given here do not show in the property categories checked
            // below, which stay null or as set on the attributes.
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(obj, "Name", "Cat");

            TraceBag(bag);
            AssertProp(bag, null /*category*/, "Prop1", "This is Prop1", "Val1");
            AssertProp(bag, "Cat2", "Prop2", "This is Prop2", "Val2");
            AssertProp(bag, "Cat2A", "Prop2A", "This is Prop2A", "Val2A");
            AssertProp(bag, null /*category*/, "Prop4", null /*description*/, "Val4");
            AssertProp(bag, null /*category*/, "Prop7", null /*description*/, "Val7");
            AssertProp(bag, null /*category*/, "Prop8", null /*description*/, "Val8");
            // Six of nine, with Prop3, Prop5 and Prop6 excluded.
            Assert.AreEqual(6, bag.Properties.Count);
        }
        [Test]
        public void TestBrowsableAttributedOnly()
        {
            PropsBrowsableAttributedOnly obj = new PropsBrowsableAttributedOnly();
            obj.Prop1 = "Val1";
            obj.Prop2 = "Val2";
            obj.Prop2A = "Val2A";
            obj.Prop3 = "Val3";
            obj.Prop4 = "Val4";
            obj.Prop5 = "Val5";
            obj.Prop6 = "Val6";
            obj.Prop7 = "Val7";
            obj.Prop8 = "Val8";
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(obj, "Name", "Cat");

            TraceBag(bag);
            AssertProp(bag, null /*category*/, "Prop1", "This is Prop1", "Val1");
            AssertProp(bag, "Cat2", "Prop2", "This is Prop2", "Val2");
            AssertProp(bag, "Cat2A", "Prop2A", "This is Prop2A", "Val2A");
            AssertProp(bag, null /*category*/, "Prop4", null /*description*/, "Val4");
            AssertProp(bag, null /*category*/, "Prop7", null /*description*/, "Val7");
            // Five, with the same three exclusions as TestBrowsable plus Prop8.
            Assert.AreEqual(5, bag.Properties.Count);
        }

        /// <summary>
        /// Writes each property to Trace output for inspection and asserts nothing.
        /// </summary>
        private void TraceBag(PropertyBag bag)
        {
            foreach (Property prop in bag.Properties)
                System.Diagnostics.Trace.WriteLine(prop);
        }
        /// <summary>
        /// Looks up a property by category and name, then checks its description and value. A null
        /// category is passed for properties expected to have no category.
        /// </summary>
        private void AssertProp(PropertyBag bag, string cat, string name, string description, string expected)
        {
            Property prop = bag.GetProperty(cat, name);
            Assert.IsNotNull(prop, "Can't find property '{0}' category '{1}'", name, cat);
            Assert.AreEqual(description, prop.Description, "Property '{0}' description incorrect", name, cat);
            Assert.AreEqual(expected, prop.Value, "Property '{0}' category incorrect", name, cat);
        }
    }
}
