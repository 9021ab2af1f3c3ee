// Stand-in for the ObjectListView library (namespace BrightIdeasSoftware), written from the calls
// that OlvModuleChildren makes: a ListView in details view whose rows show the aspects of a list
// of objects, selected rows in the highlight colours, with a FormatCell event whose decorations are
// drawn over their cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        private List<OLVColumn> _allColumns = new List<OLVColumn>();
        private int _rowHeight = -1;

        public ObjectListView()
        {
            OwnerDraw = true;
        }

        public List<OLVColumn> AllColumns
        {
            get { return _allColumns; }
        }

        public Color AlternateRowBackColor { get; set; }

        /// <summary>
        /// Set through a small image list as tall as the rows.
        /// </summary>
        public int RowHeight
        {
            get { return _rowHeight; }
            set
            {
                _rowHeight = value;
                SmallImageList = new ImageList { ImageSize = new Size(1, value) };
            }
        }

        public bool UseCellFormatEvents { get; set; }
        public bool UseTranslucentSelection { get; set; }

        public event EventHandler<FormatCellEventArgs> FormatCell;

        /// <summary>
        /// Replaces the rows with one row for each object.
        /// </summary>
        public void SetObjects(IEnumerable objects)
        {
            BeginUpdate();
            Items.Clear();
            if (objects != null)
            {
                foreach (object model in objects)
                    Items.Add(MakeItem(model));
            }
            EndUpdate();
        }

        public void ClearObjects()
        {
            SetObjects(null);
        }

        public IList SelectedObjects
        {
            get
            {
                ArrayList objects = new ArrayList();
                foreach (ListViewItem item in SelectedItems)
                    objects.Add(item.Tag);
                return objects;
            }
        }

        private ListViewItem MakeItem(object model)
        {
            ListViewItem item = new ListViewItem { Tag = model, UseItemStyleForSubItems = false };
            item.SubItems.Clear();
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                OLVListSubItem subItem = new OLVListSubItem { Text = column == null ? "" : column.GetStringValue(model) };
                if (i == 0)
                    item.SubItems[0] = subItem;
                else
                    item.SubItems.Add(subItem);
                if (AlternateRowBackColor != Color.Empty && Items.Count % 2 == 1)
                    subItem.BackColor = AlternateRowBackColor;
                if (UseCellFormatEvents && FormatCell != null)
                    FormatCell(this, new FormatCellEventArgs(i, model, subItem));
            }
            return item;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            base.OnDrawSubItem(e);
            if (e.Item.Selected)
            {
                // This stub always paints selected cells solid in the system highlight colours,
                // whatever UseTranslucentSelection says. ObjectListView instead draws a
                // translucent overlay when that property is set.
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, e.SubItem.Font, e.Bounds, SystemColors.HighlightText, TextFormatFlags.VerticalCenter);
            }
            else
            {
                e.DrawBackground();
                e.DrawText(TextFormatFlags.VerticalCenter);
            }
            OLVListSubItem subItem = e.SubItem as OLVListSubItem;
            if (subItem != null && subItem.Decoration != null)
                subItem.Decoration.Draw(this, e.Graphics, e.Bounds);
        }

        /// <summary>
        /// The columns that fill free space share the width left by the others.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            int fixedWidth = 0;
            List<OLVColumn> fillers = new List<OLVColumn>();
            foreach (ColumnHeader header in Columns)
            {
                OLVColumn column = header as OLVColumn;
                if (column != null && column.FillsFreeSpace)
                    fillers.Add(column);
                else
                    fixedWidth += header.Width;
            }
            foreach (OLVColumn column in fillers)
                column.Width = Math.Max(30, (ClientSize.Width - fixedWidth) / fillers.Count);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
