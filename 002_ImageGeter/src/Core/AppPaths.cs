/*
 * Works out the program's folder layout once, in a static constructor, and builds an error log and
 * a file-name cleaner on top of it. When usersetting.ini sits beside the executable, every folder
 * lives under the executable's directory. Otherwise app data goes under the local application-data
 * folder and downloads under the documents folder, each in a subfolder named after the product.
 * The static constructor creates the setting, Data, cmd and script folders when the class is first
 * used, and the first error logged counts as a first use.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Core
{
	/// <summary>
	/// Every ErrorLogger call takes this one lock, so appends from different threads to error.log
	/// happen one at a time.
	/// </summary>
	static class SharedLocks
	{
		public static object SharedLock = new object();
	}
	public static class ErrorLogger
	{
		public static void LogError(Exception e)
		{
			LogErrorWithMessage(e, string.Empty);
		}
		public static void LogErrorWithMessage(Exception e, string message)
		{
			// Each entry is the local time, a tab and the message (empty when it comes from
			// LogError), then the exception's full text on the following lines.
			lock (SharedLocks.SharedLock)
				File.AppendAllText(Path.Combine(AppPaths.AppDataFolder.FullName, "error.log"), DateTime.Now + "\t" + message + Environment.NewLine + e + Environment.NewLine);
		}
	}
}
namespace Core
{
	public static class AppPaths
	{
		public const string DownLoadSettingFile = "DownLoadSetting.ini";
		public const string ProxyFile = "Proxy.txt";
		public const string UserSettingFile = "usersetting.ini";
		public const string CmdFolderName = "cmd";
		public const string IgcFolder = "igc";

		public static readonly FileInfo HelpFile;
		public static readonly DirectoryInfo SettingFolder;
		public static readonly DirectoryInfo DataFolder;
		public static readonly DirectoryInfo CmdFolder;
		public static readonly DirectoryInfo ScriptFolder;
		public static readonly DirectoryInfo AppDataFolder;

		static AppPaths()
		{
			FileInfo exeFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
			DirectoryInfo exeDir = exeFile.Directory;
			DirectoryInfo dataBase;
			// Only the presence of usersetting.ini next to the executable selects the portable
			// layout; the file's content is not read here.
			if (!File.Exists(Path.Combine(exeDir.FullName, UserSettingFile)))
			{
				AppDataFolder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName));
				dataBase = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Application.ProductName));
			}
			else
			{
				AppDataFolder = exeDir;
				dataBase = exeDir;
			}

			// DirectoryInfo.Create also creates missing parent folders, so in the non-portable
			// layout this step brings AppDataFolder itself into being.
			SettingFolder = new DirectoryInfo(Path.Combine(AppDataFolder.FullName, "setting"));
			if (!SettingFolder.Exists)
				SettingFolder.Create();

			DataFolder = new DirectoryInfo(Path.Combine(dataBase.FullName, "Data"));
			if (!DataFolder.Exists)
				DataFolder.Create();

			CmdFolder = new DirectoryInfo(Path.Combine(AppDataFolder.FullName, CmdFolderName));
			if (!CmdFolder.Exists)
				CmdFolder.Create();

			// Scripts and the help file are always looked up beside the executable, whichever
			// layout was chosen.
			ScriptFolder = new DirectoryInfo(Path.Combine(exeDir.FullName, "script"));
			if (!ScriptFolder.Exists)
				ScriptFolder.Create();

			HelpFile = new FileInfo(Path.Combine(exeDir.FullName, "ImageGeter.chm"));
		}

		/// <summary>
		/// Replaces each invalid path character, the path, volume and directory separators, and ?,
		/// *, newline, tab and carriage return with a space, so the length is kept. For example, on
		/// Windows "a/b:c?" becomes "a b c ".
		/// </summary>
		public static string SanitizeFileName(string name)
		{
			string invalidChars = string.Empty;
			invalidChars += new string(Path.GetInvalidPathChars());
			invalidChars += Path.PathSeparator;
			invalidChars += Path.VolumeSeparatorChar;
			invalidChars += Path.AltDirectorySeparatorChar;
			invalidChars += Path.DirectorySeparatorChar;
			invalidChars += new string(new char[] { '?', '*', '\n', '\t', '\r' });

			string result = name;
			foreach (char c in invalidChars)
				result = result.Replace(c, ' ');
			return result;
		}
	}
}
