/*
 * Manages a family of files in a directory whose names match name + anything + ext. It finds the
 * newest by creation time, lists them oldest first and makes a new timestamped path. It also
 * archives by deleting every other match and renaming the kept file to the plain name+ext. Site
 * folders live under the settings folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Serialization {
	class FileFinder {
		string fileName;
		string fileExt;

		public FileFinder(string name, string ext) {
			fileName = name;
			fileExt = ext;
		}
		public string FindLatestFile(string dirPath) {
			FileInfo max = null;
			DirectoryInfo di = new DirectoryInfo(dirPath);
			string fn = fileName + "*" + fileExt;
			// The pattern is name*ext, so the plain name+ext file also matches.
			foreach (FileInfo i in di.GetFiles(fn))
				if (max == null || max.CreationTime < i.CreationTime)
					max = i;
			if (max != null)
				return max.FullName;
			return null;
		}
		public FileInfo[] GetFilesSorted(string path) {
			DirectoryInfo d = new DirectoryInfo(path);
			string f = fileName + "*" + fileExt;
			List<FileInfo> l = new List<FileInfo>();
			foreach(FileInfo i in d.GetFiles(f)) {
				bool inserted = false;
				// An insertion sort by creation time, ascending. A file with the same time as an
				// existing one goes after it.
				for(int n = 0;n < l.Count;n++)
					if(i.CreationTime < l[n].CreationTime) {
						l.Insert(n,i);
						inserted = true;
						break;
					}
				if(!inserted)
					l.Add(i);
			}
			return l.ToArray();
		}
		public string CreateUniquePath(string dirPath) {
			string s = string.Empty;
			while(true) {
				// Names have one-second resolution (-yyyyMMdd-HHmmss), so on a collision the loop
				// waits a second and tries again.
				string name = fileName + DateTime.Now.ToString("-yyyyMMdd-HHmmss") + fileExt;
				s = Path.Combine(dirPath,name);
				if(!File.Exists(s))
					break;
				System.Threading.Thread.Sleep(1000);
			}
			return s;
		}
		public void ArchiveFile(string filepath,string dirPath) {
			string f = fileName + "*" + fileExt;
			// Paths are compared without regard to case. A failed delete is logged and the loop
			// continues.
			foreach(string i in Directory.GetFiles(dirPath,f))
				if(i.ToLower() != filepath.ToLower())
					try {
						File.Delete(i);
					} catch(Exception e) {
						Core.ErrorLogger.LogError(e);
					}
			// The plain name+ext file matched the pattern, so it was deleted above unless it is
			// filepath itself.
			if(File.Exists(filepath))
				File.Move(filepath,Path.Combine(dirPath,fileName + fileExt));

		}
		public string GetPath(string site) {
			return Path.Combine(Core.AppPaths.SettingFolder.FullName,site);
		}
		public FileInfo[] GetFiles(string site) {
			return GetFilesSorted(GetPath(site));
		}
		public void Clean(string dirPath,string site) {
			// An empty dirPath deletes every matching file in the site folder. Otherwise the
			// newest file in dirPath is kept and archived.
			if(dirPath.Length == 0) {
				foreach(FileInfo i in GetFiles(site))
					i.Delete();
				return;
			}
			ArchiveFile(FindLatestFile(dirPath),dirPath);
		}
	}
}
