// Stand-in for the ObjectListView library: a column showing the property named by AspectName.
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Imitates a list column whose GetStringValue reads the model property named AspectName by
    /// reflection, then applies the converter or ToString.
    /// </summary>
    public delegate string AspectToStringConverterDelegate(object value);

    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public AspectToStringConverterDelegate AspectToStringConverter { get; set; }
        public bool FillsFreeSpace { get; set; }
        public Font HeaderFont { get; set; }
        public bool IsEditable { get; set; }
        public bool UseInitialLetterForGroup { get; set; }

        /// <summary>
        /// The aspect read from the model, as text.
        /// </summary>
        public string GetStringValue(object model)
        {
            object value = null;
            if (!string.IsNullOrEmpty(AspectName))
            {
                System.Reflection.PropertyInfo property = model.GetType().GetProperty(AspectName);
                if (property != null)
                    value = property.GetValue(model, null);
            }
            if (AspectToStringConverter != null)
                return AspectToStringConverter(value);
            return value == null ? "" : value.ToString();
        }
    }
}
