/*
 * Builds the application's modules from command-line settings and shows them. A single
 * NameDatabase links the IpToMacScanner, which fills it, with the HostsFileWriter, which writes it
 * out. These two and two DiagEx modules start automatically, and the master module's children are
 * listed in a view that fills the window.
 */
using System.Windows.Forms;
using Bradeto;
using Bradeto.App;
using Bradeto.App.Gpl;

namespace MacNs
{
    /// <summary>
    /// The program's window: it creates the modules from the command line's settings, /subnet=,
    /// /hosts=, /filter= and /names=, and lists them.
    /// </summary>
    public class MainForm : AppForm
    {
        public MainForm()
        {
            Text = "MacNs";
            NameDatabase lDatabase = new NameDatabase();
            MacFilter lFilter = new MacFilter();
            lFilter.FilterText = Setting("filter", "");
            IpToMacScanner lScanner = new IpToMacScanner(lDatabase,
                new MacToNameConverter(FileSystem.DataFile(Setting("names", "names.ini")).FullName), lFilter);
            lScanner.Subnet = Setting("subnet", "");
            HostsFileWriter lWriter = new HostsFileWriter(lDatabase);
            lWriter.HostsFile = Setting("hosts", "hosts");

            ModuleManager.AddAutoStartModule(lScanner);
            ModuleManager.AddAutoStartModule(lWriter);
            ModuleManager.AddAutoStartModule(new DiagExLogWriter());
            ModuleManager.AddAutoStartModule(new DiagExRegistration());
            ModuleManager.AddStrategy(new ModuleCloseStrategy(typeof(IpToMacScanner)));

            OlvModuleChildren lModules = new OlvModuleChildren();
            lModules.Dock = DockStyle.Fill;
            lModules.Module = ComputingModule.MasterModule;
            Controls.Add(lModules);
        }

        /// <summary>
        /// Returns the named argument's value when it is present, and the default otherwise. For
        /// example, /subnet=10.0.0. gives "10.0.0.", and its absence gives "".
        /// </summary>
        private string Setting(string aName, string aDefault)
        {
            string lValue;
            return CommandLine.FindNamedArgument(aName, out lValue) ? lValue : aDefault;
        }
    }
}
