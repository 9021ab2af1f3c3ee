using System;
using System.Collections.Generic;
using System.IO;


namespace Bradeto
{
  /*
   Utility object to assist in recursing over the folder structure in a folder
   */
	public class DirectoryEnumerator
	{
		private DirectoryInfo _BaseDir;
		private String _Pattern;
		
		public DirectoryEnumerator(DirectoryInfo ABaseDir, String APattern)
		{
			_BaseDir=ABaseDir;
			_Pattern=APattern;
		}
		
    // Files of the directory and all its subdirectories
		public IEnumerable<FileInfo> Files
		{
			
      get
			{
				// Subdirectories are handled first, depth-first, so their files come before this
				// directory's own files.
				foreach(DirectoryInfo dir in _BaseDir.GetDirectories())
				{
					DirectoryEnumerator recursor=new DirectoryEnumerator(dir,_Pattern);
					foreach(FileInfo child in recursor.Files)
					{
						yield return child;
					}
				}
				// The pattern is only applied to files. Every subdirectory is entered whatever its
				// name.
				foreach(FileInfo file in _BaseDir.GetFiles(_Pattern))
				{
					yield return file;
				}
			}
		}
		
	}
}
