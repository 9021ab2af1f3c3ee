/*
 * Keeps a hosts-format file in the data folder in step with a NameDatabase. Each Changed event
 * from the database and each new HostsFile value calls Trigger. ExecuteTriggeredAction then writes
 * the database's AsHostsFile text to the file and logs it. Open and close only declare the
 * module's state.
 */
using System.IO;
using Bradeto;
using Bradeto.App;

namespace MacNs
{
    public class HostsFileWriter : TriggeredComputingModule
    {
        private string _HostsFile;
        private NameDatabase _Database;

        public HostsFileWriter(NameDatabase aDatabase)
        {
            _Database = aDatabase;
            _Database.Changed += _Database_Changed;
        }

        void _Database_Changed(object sender, NameDatabaseEventArgs e)
        {
            Trigger();
        }

        public string HostsFile
        {
            get { return _HostsFile; }
            set 
            { 
                _HostsFile = value;
                Trigger();
            }
        }

        public string QualifiedHostsFile
        {
            get
            {
                return FileSystem.DataFile(HostsFile).FullName;
            }
        }

        protected override void DoOpen()
        {
            DeclareOpen();
        }

        protected override void DoClose()
        {
            DeclareClosed();
        }

        protected override void ExecuteTriggeredAction()
        {
            // WriteAllText replaces the file's whole contents, so each run writes the complete
            // current mapping rather than adding to it.
            File.WriteAllText(QualifiedHostsFile, _Database.AsHostsFile());
            GlobalLog.Log("Hosts file {0} written", _HostsFile);
        }

        public override string ArgumentsText
        {
            get { return _HostsFile; }
        }

        public string ShortFileName
        {
            get
            {
                return FileSystem.DataFile(HostsFile).ShortFileName();
            }
        }

    }
}
