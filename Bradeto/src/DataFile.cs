/*
 * Holds a file name and creates a FileInfo for it only when FileInfo is first read, then returns
 * that same instance on every later read.
 */
using System.IO;

namespace Bradeto
{
    public class DataFile
    {
        private string _Name;
        private FileInfo _FileInfo;

        public DataFile(string aName)
        {
            _Name = aName;
        }
        public string Name
        {
            get { return _Name; }
        }

        public FileInfo FileInfo
        {
            get
            {
                if (_FileInfo == null)
                {
                    _FileInfo = new FileInfo(_Name);
                }
                return _FileInfo;
            }
        }
    }
}
