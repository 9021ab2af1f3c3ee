using Bradeto.Gui;

namespace Bradeto.App.Gpl
{
    /// <summary>
    /// Shows the details of a module modally: its properties, with their categories and descriptions.
    /// </summary>
    public static class OlvModuleDetails
    {
        public static void Open(ComputingModule aModule)
        {
            using (PropertyDialog lDialog = new PropertyDialog())
            {
                lDialog.Text = aModule.Name;
                lDialog.ShowReadonlyObject(aModule);
                lDialog.ShowDialog();
            }
        }
    }
}
