/*
 * A user control that lists the children of one module in an ObjectListView and lets the user
 * open, close or show details for the selected children. Assigning Module hooks that module's
 * ChildStatusChanged event. Each raise of that event rebuilds the list from Children. While the
 * list draws, list_FormatCell gives each name cell a status image, the module's name and its
 * argument text. The context menu items and a double click all go through Apply, which runs one
 * action per selected module. Dispose removes the event handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bradeto.Gui;
using Bradeto.Gui.Gpl;

namespace Bradeto.App.Gpl
{
    /// <summary>
    /// Returns true when the action counts as done for the module; Apply counts these results to
    /// decide whether to show its error box.
    /// </summary>
    public delegate bool ModuleAction(ComputingModule m);

    /// <summary>
    /// A listview of the children of a module
    /// </summary>
    public class OlvModuleChildren : StandardUserControl
    {
        /// <summary>
        /// The module whose children are shown, or null when none is set. It is the only module
        /// whose ChildStatusChanged this control handles.
        /// </summary>
        private ComputingModule _Module;

        public OlvModuleChildren()
        {
            InitializeComponent();

            // The cell text is blanked so the name appears only through the decoration's title set
            // in list_FormatCell.
            column_Name.AspectToStringConverter = delegate(object x)
            {
                return "";
            };
        }

        public ComputingModule Module
        {
            get
            {
                return _Module;
            }
            set
            {
                // Assigning the same module again does nothing, so it causes no rebuild.
                if (value != _Module)
                {
                    if (_Module != null)
                    {
                        // Unhook the old module so its child status changes no longer rebuild this
                        // list.
                        _Module.ChildStatusChanged -= new EventHandler(_Module_ChildStatusChanged);
                    }
                    _Module = value;
                    if (_Module != null)
                    {
                        _Module.ChildStatusChanged += new EventHandler(_Module_ChildStatusChanged);
                    }
                    // Fill the list at once for the new module, or leave it empty for null,
                    // without waiting for a status event.
                    _Module_ChildStatusChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Any child status change rebuilds the whole list from Children; a null module leaves it
        /// empty.
        /// </summary>
        void _Module_ChildStatusChanged(object sender, EventArgs e)
        {
            list.ClearObjects();
            if (_Module != null)
            {
                // The list holds whatever Children returns at this moment, so later changes appear
                // only on the next status event.
                list.SetObjects(_Module.Children);
            }
        }

        #region Private
        /// <summary>
        /// Runs aAction on each selected module and counts the true results. The error box appears
        /// only when none succeeded, including an empty selection; aActionName is a format string,
        /// e.g. "Modules opened: {0}" shows "Modules opened: None".
        /// </summary>
        private void Apply(ModuleAction aAction, string aActionName)
        {
            int sCount = 0;

            // foreach casts each selected object to ComputingModule. This holds because the list
            // is filled only from Children.
            foreach (ComputingModule iModule in list.SelectedObjects)
            {
                if (aAction(iModule))
                    sCount++;
            }

            // Any success passes silently, even when some of the selected modules were skipped.
            // For example, two selected modules with one already open give a count of 1 and no
            // message.
            if (sCount > 0)
            {
                // Do Nothing
            }
            else
            {
                MessageBox.Show(string.Format(aActionName, "None"), "Module Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Public
        public void OpenSelected()
        {
            Apply(
                m =>
                {
                    // Modules that are already open are skipped and not counted, so a selection of
                    // only open modules shows the error box.
                    if (!m.IsOpen)
                    {
                        m.Open();
                        return true;
                    }
                    return false;
                },
                "Modules opened: {0}");
        }

        public void CloseSelected()
        {
            Apply(
                m =>
                {
                    if (m.IsOpen)
                    {
                        m.Close();
                        return true;
                    }
                    return false;
                },
                "Modules closed: {0}");
        }

        public void DetailSelected()
        {
            Apply(
                m =>
                {
                    // Always counts, so the box appears only when nothing is selected.
                    OlvModuleDetails.Open(m);
                    return true;
                },
                "Modules shown: {0}");
        }
        #endregion

        #region Events
        private void menuItem_Start_Click(object sender, EventArgs e)
        {
            OpenSelected();
        }

        private void menuItem_Stop_Click(object sender, EventArgs e)
        {
            CloseSelected();
        }

        private void menuItem_Details_Click(object sender, EventArgs e)
        {
            DetailSelected();
        }

        private void list_DoubleClick(object sender, EventArgs e)
        {
            DetailSelected();
        }

        private void list_FormatCell(object sender, BrightIdeasSoftware.FormatCellEventArgs e)
        {
            // Only the first column, Name, gets a decoration. The Status column shows StatusText
            // as plain text.
            if (e.ColumnIndex == 0)
            {
                ComputingModule iModule = (ComputingModule)e.Model;

                // A new decoration is built on every format call, so the image always follows the
                // module's current state.
                NamedDescriptionDecoration iDeco = new NamedDescriptionDecoration();
                iDeco.ImageList = imageList_48;
                // Failure is checked first, so a failed module shows "Error" even while open.
                // Image names must match the keys set on imageList_48.
                if (iModule.IsFailed)
                {
                    iDeco.ImageName = "Error";
                }
                else if (iModule.IsOpen)
                {
                    iDeco.ImageName = "Running";
                }
                else
                {
                    iDeco.ImageName = "Stopped";
                }
                iDeco.Title = iModule.Name;
                // The argument text appears under the title as the description line.
                iDeco.Description = iModule.ArgumentsText;

                e.SubItem.Decoration = iDeco;
            }
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // The module outlives this control, so its handler is removed here.
            if (disposing && (_Module != null))
            {
                _Module.ChildStatusChanged -= new EventHandler(_Module_ChildStatusChanged);
            }
            // components owns the context menu and the image list, so disposing it disposes both.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// UseCellFormatEvents is set to true below. Without it ObjectListView does not raise
        /// FormatCell, and list_FormatCell would never set the decorations.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OlvModuleChildren));
            this.list = new BrightIdeasSoftware.ObjectListView();
            this.column_Name = new BrightIdeasSoftware.OLVColumn();
            this.column_Status = new BrightIdeasSoftware.OLVColumn();
            this.menu_List = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItem_Start = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_Stop = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_Details = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList_48 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.list)).BeginInit();
            this.menu_List.SuspendLayout();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.AllColumns.Add(this.column_Name);
            this.list.AllColumns.Add(this.column_Status);
            this.list.AlternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.column_Name,
            this.column_Status});
            this.list.ContextMenuStrip = this.menu_List;
            this.list.Cursor = System.Windows.Forms.Cursors.Default;
            this.list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list.FullRowSelect = true;
            this.list.HideSelection = false;
            this.list.Location = new System.Drawing.Point(0, 0);
            this.list.Name = "list";
            this.list.RowHeight = 52;
            this.list.ShowGroups = false;
            this.list.Size = new System.Drawing.Size(389, 310);
            this.list.TabIndex = 1;
            this.list.UseCellFormatEvents = true;
            this.list.UseCompatibleStateImageBehavior = false;
            this.list.UseTranslucentSelection = true;
            this.list.View = System.Windows.Forms.View.Details;
            this.list.FormatCell += new System.EventHandler<BrightIdeasSoftware.FormatCellEventArgs>(this.list_FormatCell);
            this.list.DoubleClick += new System.EventHandler(this.list_DoubleClick);
            // 
            // column_Name
            // 
            this.column_Name.AspectName = "Name";
            this.column_Name.FillsFreeSpace = true;
            this.column_Name.HeaderFont = null;
            this.column_Name.IsEditable = false;
            this.column_Name.Text = "Name";
            this.column_Name.UseInitialLetterForGroup = true;
            // 
            // column_Status
            // 
            this.column_Status.AspectName = "StatusText";
            this.column_Status.HeaderFont = null;
            this.column_Status.IsEditable = false;
            this.column_Status.Text = "Status";
            this.column_Status.Width = 80;
            // 
            // menu_List
            // 
            this.menu_List.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_Start,
            this.menuItem_Stop,
            this.menuItem_Details});
            this.menu_List.Name = "menu_List";
            this.menu_List.Size = new System.Drawing.Size(109, 70);
            // 
            // menuItem_Start
            // 
            this.menuItem_Start.Name = "menuItem_Start";
            this.menuItem_Start.Size = new System.Drawing.Size(108, 22);
            this.menuItem_Start.Text = "Start";
            this.menuItem_Start.Click += new System.EventHandler(this.menuItem_Start_Click);
            // 
            // menuItem_Stop
            // 
            this.menuItem_Stop.Name = "menuItem_Stop";
            this.menuItem_Stop.Size = new System.Drawing.Size(108, 22);
            this.menuItem_Stop.Text = "Stop...";
            this.menuItem_Stop.Click += new System.EventHandler(this.menuItem_Stop_Click);
            // 
            // menuItem_Details
            // 
            this.menuItem_Details.Name = "menuItem_Details";
            this.menuItem_Details.Size = new System.Drawing.Size(108, 22);
            this.menuItem_Details.Text = "Details";
            this.menuItem_Details.Click += new System.EventHandler(this.menuItem_Details_Click);
            // 
            // imageList_48
            // 
            this.imageList_48.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_48.ImageStream")));
            this.imageList_48.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_48.Images.SetKeyName(0, "Error");
            this.imageList_48.Images.SetKeyName(1, "Stopped");
            this.imageList_48.Images.SetKeyName(2, "Running");
            // 
            // OlvModuleChildren
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.list);
            this.Name = "OlvModuleChildren";
            this.Size = new System.Drawing.Size(389, 310);
            ((System.ComponentModel.ISupportInitialize)(this.list)).EndInit();
            this.menu_List.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The view that shows the child modules. Its context menu is menu_List, and it raises
        /// FormatCell and DoubleClick to this control.
        /// </summary>
        private BrightIdeasSoftware.ObjectListView list;
        private BrightIdeasSoftware.OLVColumn column_Name;
        private BrightIdeasSoftware.OLVColumn column_Status;
        /// <summary>
        /// Holds the status images under the keys Error, Stopped and Running. list_FormatCell picks
        /// images by these keys.
        /// </summary>
        private ImageList imageList_48;
        private ContextMenuStrip menu_List;
        private ToolStripMenuItem menuItem_Start;
        private ToolStripMenuItem menuItem_Stop;
        private ToolStripMenuItem menuItem_Details;

        #endregion

    }
}
