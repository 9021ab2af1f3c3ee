using Bradeto.Gui;

namespace Bradeto.App.Gpl
{
    /// <summary>
    /// Shows the details of a module: its properties, with their categories and descriptions.
    /// </summary>
    public static class OlvModuleDetails
    {
        public static void Open(ComputingModule aModule)
        {
            PropertyDialog lDialog = new PropertyDialog();
            lDialog.Text = aModule.Name;
            lDialog.ShowReadonlyObject(aModule);
            lDialog.Show();
        }
    }
}
