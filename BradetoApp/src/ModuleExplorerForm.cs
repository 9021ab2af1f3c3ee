/*
 * A form titled Computing Module Explorer that stores a parent module through ParentModule;
 * nothing in the form reads it.
 */
using System.Windows.Forms;
using Bradeto;
using Bradeto.Gui;

namespace Bradeto.App
{
    public partial class ModuleExplorerForm : StandardForm
    {
        private ComputingModule _Parent;

        public ModuleExplorerForm()
        {
            InitializeComponent();
        }

        public ComputingModule ParentModule
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
    }
}
