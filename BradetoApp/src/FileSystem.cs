/*
 * Finds and caches per-application locations: an app name taken from the executable's file name, a
 * data directory in Bradeto\<app> under the common application data folder, and the system folder.
 * Each value lives in a static field that is filled on the first call and returned from then on.
 * DataFile places named files in the data directory.
 */
using System;
using System.IO;
using Bradeto;

namespace Bradeto.App
{
    public class FileSystem
    {
        static private String _App = null;
        static private DirectoryInfo _DataDirectory = null;
        static private DirectoryInfo _WindowsDirectory = null;
        

        static private String App()
        {
            if (_App == null)
            {
                // Environment.GetCommandLineArgs()[0] is the program path; only its file name, cut
                // by BeforeFirst("."), becomes the app name.
                _App = System.IO.Path.GetFileName(
                    System.Environment.GetCommandLineArgs()[0])
                    .BeforeFirst(".");

            }
            return _App;
        }

        /// <summary>
        /// Creates the directory under the common application data folder, in Bradeto\&lt;app&gt;,
        /// the first time it is called; the result is cached afterwards.
        /// </summary>
        static public DirectoryInfo DataDirectory()
        {
            if (_DataDirectory == null)
            {
                _DataDirectory = DirectoryInfoExtensions.CombinePathsToDir(
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonApplicationData),
                    "Bradeto",
                    App()
                    );
                // The directory is created only on the first call. If it is removed later, cached
                // calls return it without creating it again.
                _DataDirectory.Create();
                return _DataDirectory;
            }
            else
            {
                return _DataDirectory;
            }
        }

        static public DirectoryInfo WindowsDirectory()
        {
            if (_WindowsDirectory == null)
            {
                // SpecialFolder.System is the system folder, and nothing is created here.
                _WindowsDirectory = new DirectoryInfo(
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.System)
                );



            }
            return _WindowsDirectory;
        }

        static public FileInfo DataFile(String n)
        {
            // The first call of any kind creates the data directory.
            return DataDirectory().File(n);
        }
    }
}
