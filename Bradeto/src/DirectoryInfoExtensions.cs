/*
 * Builds DirectoryInfo and FileInfo objects from path fragments. CombinePaths joins the fragments
 * onto an optional base directory with Path.Combine, skipping null or empty fragments, and the
 * public helpers wrap its result. Create makes the directory on disk.
 */
using System.IO;

namespace Bradeto
{
    public static class DirectoryInfoExtensions
    {
        static string CombinePaths(DirectoryInfo aBase, params string[] parts)
        {
            // With no base, the first non-empty fragment starts the path. Path.Combine discards
            // everything before any rooted fragment.
            string lPath = aBase == null ? null : aBase.FullName;
            foreach (string lPart in parts)
            {
                if (!string.IsNullOrEmpty(lPart))
                {
                    if (lPath == null)
                    {
                        lPath = lPart;
                    }
                    else
                    {
                        lPath = Path.Combine(lPath, lPart);
                    }
                }
            }
            // No base and no usable fragments give an empty string instead of null.
            if (lPath == null)
            {
                return string.Empty;
            }
            else
            {
                return lPath;
            }
        }

        public static DirectoryInfo CombinePathsToDir(params string[] parts)
        {
            return new DirectoryInfo(CombinePaths(null, parts));
        }

        public static DirectoryInfo Subdirectory (this DirectoryInfo d, params string[] parts)
        {
            return new DirectoryInfo(CombinePaths(d, parts));
        }

        public static FileInfo File(this DirectoryInfo d, string n)
        {
            return new FileInfo(CombinePaths(d, n));
        }

        public static void Create(this DirectoryInfo d)
        {
            // Directory.CreateDirectory also creates missing parent folders and does nothing if
            // the directory already exists.
            Directory.CreateDirectory(d.FullName);
        }
    }
}
