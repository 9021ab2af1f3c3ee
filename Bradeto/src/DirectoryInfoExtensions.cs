using System.IO;

namespace Bradeto
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Empty or null parts are skipped; with no base and no parts the result is an empty
        /// string.
        /// </summary>
        static string CombinePaths(DirectoryInfo aBase, params string[] parts)
        {
            string lPart = aBase == null ? null : aBase.FullName;
            foreach (string lPart2 in parts)
            {
                if (!string.IsNullOrEmpty(lPart2))
                {
                    if (lPart == null)
                    {
                        lPart = lPart2;
                    }
                    else
                    {
                        // Path.Combine discards what came before a rooted part, so an absolute
                        // part replaces the path built so far.
                        lPart = Path.Combine(lPart, lPart2);
                    }
                }
            }
            if (lPart == null)
            {
                return string.Empty;
            }
            else
            {
                return lPart;
            }
        }

        public static DirectoryInfo CombinePathsToDir(params string[] parts)
        {
            // An all-empty list gives an empty path, which makes the DirectoryInfo constructor
            // throw.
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

        /// <summary>
        /// Creates the folder and any missing parents, and does nothing if it already exists.
        /// </summary>
        public static void Create(this DirectoryInfo d)
        {
            Directory.CreateDirectory(d.FullName);
        }
    }
}
