/*
 * These NUnit tests turn objects, and one static type, into PropertyBag instances through
 * DiagnosticManager.ObjectToPropertyBag, then check the names, values, descriptions, categories
 * and counts that come out. The nested classes are fixtures, and each one carries a different mix
 * of Property, CollectionProperty, ExtendedProperty, RateProperty, DateProperty and
 * DiagnosticClass attributes whose effect a test pins down. A test builds an instance, converts
 * it, writes the bag to Trace with TraceBag, and then looks properties up by name or by category
 * and name through AssertProp. The final test checks instead that an EventSink caps how many
 * events it keeps.
 */
using System;
using System.Reflection;
using NUnit.Framework;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using DiagnosticExplorer;

namespace DiagnosticExplorer.Test
{
    [TestFixture]
    public class DiagnosticManagerTest
    {

        /// <summary>
        /// Static fixture that TestStaticBag converts by passing its Type rather than an instance.
        /// Its static state is shared by every test in the run, so any test that changes Things
        /// changes it for the others too.
        /// </summary>
        private static class StaticTest
        {
            static StaticTest()
            {
                // The static constructor seeds the scalar values before the first access. Things
                // is not seeded here, so it stays null until TestStaticBag assigns it.
                Prop1 = "PropOne";
                Prop2 = "PropTwo";
                Num = 1234;
            }

            public static string Prop1 { get; set; }
            public static string Prop2 { get; set; }
            /// <summary>
            /// The format string wraps the raw value, so Num = 1234 is expected to be shown as "Num
            /// is [1234]".
            /// </summary>
            [PropertyAttribute(FormatString = "Num is [{0}]")]
            public static int Num { get; set; }
            /// <summary>
            /// Each list element becomes one property. Its name comes from the element's Prop1 and
            /// its value is the element's Num passed through the format string, so TestThing(2)
            /// gives "Prop1_2" = "Num is 2!".
            /// </summary>
            [CollectionProperty(CollectionMode.List, NameProperty = "Prop1", ValueProperty = "Num", FormatString = "Num is {0}!")]
            public static List<TestThing> Things { get; set; }
        }

        [Test]
        public void TestStaticBag()
        {
            // The list has to be assigned before the conversion, because the static constructor
            // leaves Things null.
            StaticTest.Things = new List<TestThing>
            {
                new TestThing(1),
                new TestThing(2),
                new TestThing(3)
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(typeof(StaticTest), "StaticBag", "StaticCat");
            TraceBag(bag);
            // Six is three scalar properties plus one per list element. The Things property does
            // not add an entry of its own.
            Assert.AreEqual(6, bag.Properties.Count);
            Assert.AreEqual("PropOne", bag.GetProperty("Prop1").Value);
            Assert.AreEqual("PropTwo", bag.GetProperty("Prop2").Value);
            Assert.AreEqual("Num is [1234]", bag.GetProperty("Num").Value);
            Assert.AreEqual("Num is 1!", bag.GetProperty("Prop1_1").Value);
            Assert.AreEqual("Num is 2!", bag.GetProperty("Prop1_2").Value);
            Assert.AreEqual("Num is 3!", bag.GetProperty("Prop1_3").Value);
        }

        [Test]
        public void TestExtendedAttributeNoExtension()
        {
            // ExtenderNo has no ExtendedProperty attribute, so its Extension member is expected to
            // be flattened into one root-level property.
            ExtenderNo num = new ExtenderNo(2);
            PropertyBag xbag = DiagnosticManager.ObjectToPropertyBag(num, "Foobar", "SomeCat");
            TraceBag(xbag);

            AssertProp(xbag, null, "Prop1", "Prop1_2");
            AssertProp(xbag, null, "Prop2", "Prop2_2");
            // With no extension, the value is Extension.ToString() and the Extension's own members
            // do not appear.
            AssertProp(xbag, null, "ExtendedObj", "Extension ToString");
        }

        [Test]
        public void TestExtendedAttributeWithExtension()
        {
            ExtenderYes num = new ExtenderYes(2);
            PropertyBag xbag = DiagnosticManager.ObjectToPropertyBag(num, "Foobar", "SomeCat");
            TraceBag(xbag);

            AssertProp(xbag, null, "Prop1", "Prop1_2");
            AssertProp(xbag, null, "Prop2", "Prop2_2");
            // With a bare ExtendedProperty, the Extension's members move into a category named
            // after the property, "ExtendedObj". Prop1 has no category of its own, so it sits
            // directly in that category.
            AssertProp(xbag, "ExtendedObj", "Prop1", "Prop1 Val");
            // Extension.Prop2 declares Category "Prop2Cat", and the test expects that category to
            // nest under the extended one, joined by a dot.
            AssertProp(xbag, "ExtendedObj.Prop2Cat", "Prop2", "Prop2 Val");
        }

        [Test]
        public void TestExtendedAttributeWithExtensionAndCat()
        {
            ExtenderCat num = new ExtenderCat(2);
            PropertyBag xbag = DiagnosticManager.ObjectToPropertyBag(num, "Foobar", "SomeCat");
            TraceBag(xbag);

            AssertProp(xbag, null, "Prop1", "Prop1_2");
            AssertProp(xbag, null, "Prop2", "Prop2_2");
            // Setting Name on ExtendedProperty replaces the property name as the category, so
            // "Extended Cat" takes the place of "ExtendedObj", including as the prefix of the
            // nested "Prop2Cat".
            AssertProp(xbag, "Extended Cat", "Prop1", "Prop1 Val");
            AssertProp(xbag, "Extended Cat.Prop2Cat", "Prop2", "Prop2 Val");
        }

        /// <summary>
        /// Looks a property up by category and name, where a null category means the bag's root
        /// level. It first asserts that the property exists, so a missing entry fails with a clear
        /// message instead of a NullReferenceException. It then compares the value.
        /// </summary>
        private void AssertProp(PropertyBag bag, string cat, string name, string expected)
        {
            Property xprop = bag.GetProperty(cat, name);
            Assert.IsNotNull(xprop, "Can't find property '{0}' category '{1}'", name, cat);
            Assert.AreEqual(expected, xprop.Value, "Property '{0}' category '{1}', incorrect", name, cat);
        }

        /// <summary>
        /// Element type for the collection tests. When a CollectionProperty names no ValueProperty,
        /// ToString() gives the value shown, which is why TestCollectionsWithNameProp expects
        /// "Prop1_1 Prop2_1 1".
        /// </summary>
        public class TestThing
        {

            public TestThing(int num)
            {
                Prop1 = string.Format("Prop1_{0}", num);
                Prop2 = string.Format("Prop2_{0}", num);
                Num = num;
            }

            public string Prop1 { get; set; }
            public string Prop2 { get; set; }
            public int Num { get; set; }

            /// <summary>
            /// Left null unless a test sets it. It feeds DescriptionProperty and CategoryProperty
            /// in the description and category tests.
            /// </summary>
            public string Description { get; set; }

            public override string ToString()
            {
                return string.Format("{0} {1} {2}", Prop1, Prop2, Num);
            }
        }

        /// <summary>
        /// Same shape as ExtenderYes but without ExtendedProperty on ExtendedObj, which is the
        /// baseline for the extension tests.
        /// </summary>
        public class ExtenderNo
        {
            public ExtenderNo(int num)
            {
                Prop1 = string.Format("Prop1_{0}", num);
                Prop2 = string.Format("Prop2_{0}", num);
                Num = num;
                ExtendedObj = new Extension();
            }

            public string Prop1 { get; set; }
            public string Prop2 { get; set; }
            public int Num { get; set; }
            public Extension ExtendedObj { get; set; }

            public override string ToString()
            {
                return "ExtenderNo ToString";
            }
        }

        public class ExtenderYes
        {
            public ExtenderYes(int num)
            {
                Prop1 = string.Format("Prop1_{0}", num);
                Prop2 = string.Format("Prop2_{0}", num);
                Num = num;
                ExtendedObj = new Extension();
            }

            public string Prop1 { get; set; }
            public string Prop2 { get; set; }
            public int Num { get; set; }
            [ExtendedProperty]
            public Extension ExtendedObj { get; set; }

            public override string ToString()
            {
                return string.Format("{0} {1} {2}", Prop1, Prop2, Num);
            }
        }

        public class ExtenderCat
        {
            public ExtenderCat(int num)
            {
                Prop1 = string.Format("Prop1_{0}", num);
                Prop2 = string.Format("Prop2_{0}", num);
                Num = num;
                ExtendedObj = new Extension();
            }

            public string Prop1 { get; set; }
            public string Prop2 { get; set; }
            public int Num { get; set; }
            /// <summary>
            /// The Name given here becomes the category that holds the Extension's members.
            /// </summary>
            [ExtendedProperty(Name = "Extended Cat")]
            public Extension ExtendedObj { get; set; }

            public override string ToString()
            {
                return string.Format("{0} {1} {2}", Prop1, Prop2, Num);
            }
        }

        /// <summary>
        /// Extension builds a linked chain of itself through Extensor, and Extensor is marked
        /// ExtendedProperty, so converting it exercises nested extension. The public constructor
        /// starts the chain at depth 1.
        /// </summary>
        public class Extension
        {
            public Extension()
            {
                Prop1 = "Prop1 Val";
                Prop2 = "Prop2 Val";
                Extensor = new Extension(1);
            }
            /// <summary>
            /// Each level builds the next while depth &lt; 5, so a root built by the public
            /// constructor holds levels 1 to 5, six objects in all, and level 5's Extensor is null.
            /// The bound keeps both construction and the recursive conversion finite.
            /// </summary>
            private Extension(int depth)
            {
                Prop1 = "Prop1 Val";
                Prop2 = "Prop2 Val";
                if (depth < 5)
                    Extensor = new Extension(depth + 1);
            }

            public string Prop1 { get; set; }
            /// <summary>
            /// This category is what produces the "Prop2Cat" suffix in the extension tests.
            /// </summary>
            [Property(Category = "Prop2Cat")]
            public string Prop2 { get; set; }
            [ExtendedProperty]
            public Extension Extensor { get; set; }

            public override string ToString()
            {
                return "Extension ToString";
            }
        }

        public class BasicProps
        {
            public BasicProps()
            { }
        }

        /// <summary>
        /// A class without DiagnosticClass, so all public properties are exposed. TestNonAttributed
        /// expects exactly two entries, Name and "Rate/sec". An unattributed RateCounter therefore
        /// gives only a rate line and no total.
        /// </summary>
        public class MyPropertiesNonAttributed
        {
            public string Name { get; set; }
            public RateCounter Rate { get; set; }

            public MyPropertiesNonAttributed()
            {
                Rate = new RateCounter(1);
            }
        }

        /// <summary>
        /// AttributedPropertiesOnly limits the bag to properties that carry a diagnostic attribute,
        /// so Name and RateNoAttribute are expected to be absent.
        /// </summary>
        [DiagnosticClass(AttributedPropertiesOnly = true)]
        public class MyPropertiesAttributed
        {
            public string Name { get; set; }
            /// <summary>
            /// ExposeTotal = false keeps the "&lt;name&gt;/sec" entry but drops the "Total
            /// &lt;name&gt;" entry.
            /// </summary>
            [RateProperty(ExposeTotal = false)]
            public RateCounter RateNoTotal { get; set; }
            /// <summary>
            /// ExposeDate gives an entry under the property's own name, and ExposeElapsed gives one
            /// named "Time since &lt;name&gt;". The three date properties cover both flags on, date
            /// only, and elapsed only.
            /// </summary>
            [DateProperty(ExposeDate = true, ExposeElapsed = true)]
            public DateTime DateBoth { get; set; }
            [DateProperty(ExposeDate = true, ExposeElapsed = false)]
            public DateTime DateAttrDateOnly { get; set; }
            [DateProperty(ExposeDate = false, ExposeElapsed = true)]
            public DateTime DateElapsedOnly { get; set; }
            public RateCounter RateNoAttribute { get; set; }
            [RateProperty(ExposeTotal = true)]
            public RateCounter RateWithTotal { get; set; }

            /// <summary>
            /// The RateCounters are created here, while the DateTime properties are left to the
            /// test's initializer.
            /// </summary>
            public MyPropertiesAttributed()
            {
                RateWithTotal = new RateCounter(1);
                RateNoAttribute = new RateCounter(1);
                RateNoTotal = new RateCounter(1);
            }
        }

        public class MyCollectionProperties
        {
            /// <summary>
            /// List mode over plain strings. TestCollections expects one property per element, and
            /// a single property when the array is null or empty.
            /// </summary>
            [CollectionProperty(CollectionMode.List)]
            public string[] Strings { get; set; }
        }

        public class MyCollectionPropertiesWithNameProp
        {
            [CollectionProperty(CollectionMode.List, NameProperty = "Prop1")]
            public List<TestThing> Things { get; set; }
        }

        /// <summary>
        /// Only ValueProperty is given, so the names fall back to the collection property's name
        /// plus a zero-based index, such as "Things 0".
        /// </summary>
        public class MyCollectionPropertiesWithValueProp
        {
            [CollectionProperty(CollectionMode.List, ValueProperty = "Prop2")]
            public List<TestThing> Things { get; set; }
        }

        public class MyCollectionPropertiesWithNameAndValueProp
        {
            [CollectionProperty(CollectionMode.List, NameProperty = "Prop1", ValueProperty = "Num", FormatString = "Num is {0}!")]
            public List<TestThing> Things { get; set; }
        }

        public class MyCollectionPropertiesWithDescriptionProp
        {
            [CollectionProperty(CollectionMode.List, NameProperty = "Prop1", ValueProperty = "Num", DescriptionProperty = "Description")]
            public List<TestThing> Things { get; set; }
        }

        /// <summary>
        /// DescriptionProperty should be used for the category
        /// </summary>
        [DiagnosticClass(AttributedPropertiesOnly = true)]
        public class MyCollectionPropertiesWithCategoryProp
        {
            /// <summary>
            /// Categories mode turns each element into its own category, named by the element's
            /// Description, and holding all of that element's properties.
            /// </summary>
            [CollectionProperty(CollectionMode.Categories, CategoryProperty = "Description")]
            public List<TestThing> Things { get; set; }
        }

        [DiagnosticClass(AttributedPropertiesOnly = true)]
        public class MyCollectionPropertiesWithCatAndCatProp
        {
            /// <summary>
            /// Category adds a fixed parent in front of each element's category, giving
            /// "CatName.Thing 1" and so on.
            /// </summary>
            [CollectionProperty(CollectionMode.Categories, Category="CatName", CategoryProperty = "Description")]
            public List<TestThing> Things { get; set; }
        }

        public class MyCollectionPropertiesWithSeparator
        {
            /// <summary>
            /// Concatenate mode folds the collection into a single property, with " # " between the
            /// items. The test expects one entry whether the array has three items, is null, or is
            /// empty.
            /// </summary>
            [CollectionProperty(CollectionMode.Concatenate, Separator = " # ")]
            public string[] Strings { get; set; }
        }

        /// <summary>
        /// Writes each property through Trace.WriteLine, which uses the object's ToString(). It is
        /// only for inspection: it asserts nothing and shows output only when a trace listener is
        /// attached.
        /// </summary>
        private void TraceBag(PropertyBag bag)
        {
            foreach (Property prop in bag.Properties)
                Trace.WriteLine(prop);
        }

        [Test]
        public void TestNonAttributed()
        {
            MyPropertiesNonAttributed t = new MyPropertiesNonAttributed();
            t.Name = "Fred";
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(t, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual("Fred", bag.GetProperty("Name").Value);
            Assert.AreEqual(2, bag.Properties.Count);
            // A new RateCounter with no events recorded is expected to report its rate as "0.00".
            Assert.AreEqual("0.00", bag.GetProperty("Rate/sec").Value);
        }

        [Test]
        public void TestCollections()
        {
            MyCollectionProperties coll = new MyCollectionProperties()
            {
                Strings = "One Two Three".Split(' ')
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            // Three strings give three list entries.
            Assert.AreEqual(3, bag.Properties.Count);

            // A blank trace line separates the output of the three conversions.
            Trace.WriteLine("");

            // A null collection is expected to still produce one placeholder property and not
            // throw.
            coll.Strings = null;
            bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(1, bag.Properties.Count);

            Trace.WriteLine("");

            // An empty array behaves like null and also gives one property.
            coll.Strings = new string[] { };
            bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(1, bag.Properties.Count);
        }

        [Test]
        public void TestCollectionsWithSeparator()
        {
            MyCollectionPropertiesWithSeparator coll = new MyCollectionPropertiesWithSeparator()
            {
                Strings = "One Two Three".Split(' ')
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(1, bag.Properties.Count);

            Trace.WriteLine("");

            coll.Strings = null;
            bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(1, bag.Properties.Count);

            Trace.WriteLine("");

            coll.Strings = new string[] { };
            bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(1, bag.Properties.Count);
        }

        [Test]
        public void TestCollectionsWithNameProp()
        {
            MyCollectionPropertiesWithNameProp coll = new MyCollectionPropertiesWithNameProp()
            {
                Things = new List<TestThing>
                {
                    new TestThing(1),
                    new TestThing(2),
                    new TestThing(3)
                }
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(3, bag.Properties.Count);
            // NameProperty picks the name, and with no ValueProperty the element's ToString() is
            // the value.
            Assert.AreEqual("Prop1_1 Prop2_1 1", bag.GetProperty("Prop1_1").Value);
            Assert.AreEqual("Prop1_2 Prop2_2 2", bag.GetProperty("Prop1_2").Value);
            Assert.AreEqual("Prop1_3 Prop2_3 3", bag.GetProperty("Prop1_3").Value);
        }

        [Test]
        public void TestCollectionsWithValueProp()
        {
            MyCollectionPropertiesWithValueProp coll = new MyCollectionPropertiesWithValueProp()
            {
                Things = new List<TestThing>
                {
                    new TestThing(1),
                    new TestThing(2),
                    new TestThing(3)
                }
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(3, bag.Properties.Count);
            // Indices start at 0, so the first element is "Things 0" and its value is Prop2.
            Assert.AreEqual("Prop2_1", bag.GetProperty("Things 0").Value);
            Assert.AreEqual("Prop2_2", bag.GetProperty("Things 1").Value);
            Assert.AreEqual("Prop2_3", bag.GetProperty("Things 2").Value);
        }

        [Test]
        public void TestCollectionsWithNameAndValueProp()
        {
            MyCollectionPropertiesWithNameAndValueProp coll = new MyCollectionPropertiesWithNameAndValueProp()
            {
                Things = new List<TestThing>
                {
                    new TestThing(1),
                    new TestThing(2),
                    new TestThing(3)
                }
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(3, bag.Properties.Count);
            Assert.AreEqual("Num is 1!", bag.GetProperty("Prop1_1").Value);
            Assert.AreEqual("Num is 2!", bag.GetProperty("Prop1_2").Value);
            Assert.AreEqual("Num is 3!", bag.GetProperty("Prop1_3").Value);
        }

        [Test]
        public void TestCollectionsWithDescription()
        {
            MyCollectionPropertiesWithDescriptionProp coll = new MyCollectionPropertiesWithDescriptionProp()
            {
                Things = new List<TestThing>
                {
                    new TestThing(1) { Description = "Thing 1" },
                    new TestThing(2) { Description = "Thing 2" },
                    new TestThing(3) { Description = "Thing 3" }
                }
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Name", "Cat");
            TraceBag(bag);
            Assert.AreEqual(3, bag.Properties.Count);
            // DescriptionProperty fills the Property's Description. The name and value still come
            // from Prop1 and Num, so only Description is checked here.
            Assert.AreEqual("Thing 1", bag.GetProperty("Prop1_1").Description);
            Assert.AreEqual("Thing 2", bag.GetProperty("Prop1_2").Description);
            Assert.AreEqual("Thing 3", bag.GetProperty("Prop1_3").Description);
        }

        [Test]
        public void TestCollectionsWithCategoryProp()
        {
            MyCollectionPropertiesWithCategoryProp coll = new MyCollectionPropertiesWithCategoryProp()
            {
                Things = new List<TestThing>
                {
                    new TestThing(1) { Description = "Thing 1" },
                    new TestThing(2) { Description = "Thing 2" },
                    new TestThing(3) { Description = "Thing 3" }
                }
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Foo", "Bar");
            TraceBag(bag);
            // Twelve is three elements times the four public properties of TestThing (Prop1,
            // Prop2, Num and Description). The collection property itself adds nothing.
            Assert.AreEqual(12, bag.Properties.Count);
            AssertProp(bag, "Thing 1", "Prop1", "Prop1_1");
            AssertProp(bag, "Thing 1", "Prop2", "Prop2_1");
            // Num is an int, but it is compared as the string "1", so values are expected to be
            // stored as text.
            AssertProp(bag, "Thing 1", "Num", "1");
            AssertProp(bag, "Thing 1", "Description", "Thing 1");
            AssertProp(bag, "Thing 2", "Prop1", "Prop1_2");
            AssertProp(bag, "Thing 2", "Prop2", "Prop2_2");
            AssertProp(bag, "Thing 2", "Num", "2");
            AssertProp(bag, "Thing 2", "Description", "Thing 2");
            AssertProp(bag, "Thing 3", "Prop1", "Prop1_3");
            AssertProp(bag, "Thing 3", "Prop2", "Prop2_3");
            AssertProp(bag, "Thing 3", "Num", "3");
            AssertProp(bag, "Thing 3", "Description", "Thing 3");
        }

        [Test]
        public void TestCollectionsWithCategoryAndCategoryProp()
        {
            MyCollectionPropertiesWithCatAndCatProp coll = new MyCollectionPropertiesWithCatAndCatProp()
            {
                Things = new List<TestThing>
                {
                    new TestThing(1) { Description = "Thing 1" },
                    new TestThing(2) { Description = "Thing 2" },
                    new TestThing(3) { Description = "Thing 3" }
                }
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(coll, "Foo", "Bar");
            TraceBag(bag);
            // Each element's category is the fixed Category, a dot, and then the element's
            // Description. The count is not asserted in this test.
            AssertProp(bag, "CatName.Thing 1", "Prop1", "Prop1_1");
            AssertProp(bag, "CatName.Thing 1", "Prop2", "Prop2_1");
            AssertProp(bag, "CatName.Thing 1", "Num", "1");
            AssertProp(bag, "CatName.Thing 1", "Description", "Thing 1");
            AssertProp(bag, "CatName.Thing 2", "Prop1", "Prop1_2");
            AssertProp(bag, "CatName.Thing 2", "Prop2", "Prop2_2");
            AssertProp(bag, "CatName.Thing 2", "Num", "2");
            AssertProp(bag, "CatName.Thing 2", "Description", "Thing 2");
            AssertProp(bag, "CatName.Thing 3", "Prop1", "Prop1_3");
            AssertProp(bag, "CatName.Thing 3", "Prop2", "Prop2_3");
            AssertProp(bag, "CatName.Thing 3", "Num", "3");
            AssertProp(bag, "CatName.Thing 3", "Description", "Thing 3");
        }

        [Test]
        public void TestAttributed()
        {
            // The base time is parsed with the current culture. The three dates sit two, three and
            // four minutes before it, so each one has a different expected text.
            var dt = DateTime.Parse("23 Jun 2008 10:16");
            MyPropertiesAttributed t = new MyPropertiesAttributed()
            {
                Name = "Fred",
                DateBoth = dt - TimeSpan.FromMinutes(2),
                DateAttrDateOnly = dt - TimeSpan.FromMinutes(3),
                DateElapsedOnly = dt - TimeSpan.FromMinutes(4),
            };
            PropertyBag bag = DiagnosticManager.ObjectToPropertyBag(t, "Name", "Cat");
            TraceBag(bag);
            // The class is attributed-only and Name has no attribute, so Name is expected to be
            // missing.
            Assert.IsNull(bag.GetProperty("Name"), "Name property should not appear as it doesn't have an attribute");
            Assert.IsNull(bag.GetProperty("RateNoAttribute"));
            Assert.IsNull(bag.GetProperty("Total RateNoAttribute"));
            Assert.IsNotNull(bag.GetProperty("RateNoTotal/sec"));
            Assert.IsNull(bag.GetProperty("Total RateNoTotal"));
            Assert.IsNotNull(bag.GetProperty("RateWithTotal/sec"));
            // Only RateWithTotal, with ExposeTotal = true, is expected to produce a "Total <name>"
            // entry.
            Assert.IsNotNull(bag.GetProperty("Total RateWithTotal"));

            // The date text is expected as day, abbreviated month, year and time with seconds, two
            // minutes before the base. This depends on the formatting used by the manager.
            Assert.AreEqual("23 Jun 2008 10:14:00", bag.GetProperty("DateBoth").Value);
            // The elapsed value depends on the current clock, so only its presence is checked.
            Assert.IsNotNull(bag.GetProperty("Time since DateBoth").Value);

            Assert.AreEqual("23 Jun 2008 10:13:00", bag.GetProperty("DateAttrDateOnly").Value);
            Assert.IsNotNull(bag.GetProperty("Time since DateElapsedOnly").Value);

            // With ExposeDate = false there is no entry under the bare property name, and with
            // ExposeElapsed = false there is no "Time since" entry.
            Assert.IsNull(bag.GetProperty("DateElapsedOnly"));
            Assert.IsNull(bag.GetProperty("Time since DateAttrDateOnly"));
        }

        [Test]
        public void TestMaxLen()
        {
            // GetSink takes a name and returns the sink that the test logs into.
            EventSink sink = EventSink.GetSink("MaxLenTest");
            Assert.IsTrue(true);
            // Logs 3000 events, three times the 1000 the assertion allows, so the sink must drop
            // or trim entries to stay within the limit.
            for (int i = 0; i < 3000; i++)
            {
                sink.LogEvent(EventSeverity.Low, string.Format("Test Message # {0}", i));
            }
            // Only the upper bound is checked. How many events are kept, and which ones, is not
            // asserted.
            Assert.IsFalse(sink.Events.Count > 1000);
        }
    }
}
