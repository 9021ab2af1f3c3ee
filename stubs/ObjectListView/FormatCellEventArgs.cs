// Stand-in for the ObjectListView library: the cell formatting event and its decorations.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Something drawn over a cell, after the cell itself.
    /// </summary>
    public interface IDecoration
    {
        void Draw(ObjectListView olv, Graphics g, Rectangle r);
    }

    public class OLVListSubItem : ListViewItem.ListViewSubItem
    {
        public IDecoration Decoration { get; set; }
    }

    public class FormatCellEventArgs : EventArgs
    {
        public FormatCellEventArgs(int columnIndex, object model, OLVListSubItem subItem)
        {
            ColumnIndex = columnIndex;
            Model = model;
            SubItem = subItem;
        }

        public int ColumnIndex { get; private set; }
        public object Model { get; private set; }
        public OLVListSubItem SubItem { get; private set; }
    }
}
