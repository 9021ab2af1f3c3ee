/*
 * Adds file actions to FileInfo: appending text, opening the file with its associated program or
 * with Notepad, getting the Windows short path, and building a path relative to a directory. The
 * elevated variants open the file directly when WindowsUser reports administrative rights.
 * Otherwise they start the process with the "runas" verb, which makes Windows ask for elevation.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;

namespace Bradeto
{
    public static class FileInfoExtensions
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern int GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)]
            string path,
            [MarshalAs(UnmanagedType.LPTStr)]
            StringBuilder shortPath,
            int shortPathLength);

        public static void AppendAllText(this FileInfo f, string aText)
        {
            // File.AppendAllText creates the file if it does not exist.
            File.AppendAllText(f.FullName, aText);
        }

        public static void Edit(this FileInfo f)
        {
            // Starting a document path goes through shell execution, so the file opens in the
            // program registered for its extension.
            Process.Start(f.FullName);
        }

        public static void EditElevated(this FileInfo f)
        {
            if (WindowsUser.HasAdministrativeRights)
            {
                f.Edit();
            }
            else
            {
                Process.Start(new ProcessStartInfo { Verb = "runas", FileName = f.FullName });
            }
        }

        public static void EditText(this FileInfo f)
        {
            Process.Start("notepad.exe", f.FullName);
        }

        public static void EditTextElevated(this FileInfo f)
        {
            if (WindowsUser.HasAdministrativeRights)
            {
                f.EditText();
            }
            else
            {
                Process.Start(new ProcessStartInfo
                {
                    Verb = "runas",
                    FileName = "notepad.exe",
                    Arguments = f.FullName,
                });
            }
        }

        public static string ShortFileName(this FileInfo f)
        {
            StringBuilder b = new StringBuilder(255);
            // The buffer capacity of 255 is also passed as its length. If the call writes nothing,
            // the method returns an empty string.
            GetShortPathName(f.FullName, b, 255);
            return b.ToString();
        }

        public static string RelativePathFrom(this FileInfo f, DirectoryInfo d)
        {
            // The prefix check ignores case through ToUpper. The separator after the directory is
            // kept, so C:\Data\a.txt relative to C:\Data gives \a.txt; a file outside d is
            // returned as its full path.
            if (f.FullName.ToUpper().StartsWith(d.FullName.ToUpper()))
            {
                return f.FullName.Substring(d.FullName.Length);
            }
            else
            {
                return f.FullName;
            }
        }
    }
}
