// ========== ========== ========== ========== ==========

using System.Collections.Generic;
using System.Windows.Forms;
using Binding;
using Urls;
namespace Scheduling
{
	/// <summary>
	/// Entries keep insertion order. Find returns the first match, so the order decides which
	/// credentials apply.
	/// </summary>
	class RequestQueue
	{
		/// <summary>
		/// Removes the first entry equal to the argument. AuthorizationEntry does not override
		/// Equals, so this compares by reference.
		/// </summary>
		public void RemoveRequest(AuthorizationEntry entry)
		{
			entries.Remove(entry);
		}

		List<AuthorizationEntry> entries = new List<AuthorizationEntry>();

		public AuthorizationEntry[] Items
		{
			get { return entries.ToArray(); }
		}

		public void Add(AuthorizationEntry entry)
		{
			entries.Add(entry);
		}

		public void Add(RequestQueue queue)
		{
			// Clones are stored, so later edits in either queue do not reach the other. A shallow
			// copy is enough because every field is a string.
			foreach (AuthorizationEntry entry in queue.entries)
				entries.Add(entry.Clone());
		}

		/// <summary>
		/// URL が認証サイトで始まる認証情報を返します。
		/// </summary>
		public AuthorizationEntry Find(UrlInfo url)
		{
			foreach (AuthorizationEntry entry in entries)
			{
				// Entries with an empty Site are skipped, because StartsWith("") would match every
				// URL. A shorter site listed earlier wins over a longer site listed later.
				if (!string.IsNullOrEmpty(entry.Site) && url.AbsoluteUri.StartsWith(entry.Site))
					return entry;
			}
			return null;
		}

		/// <summary>
		/// 設定ファイルの Authorization セクションから読み込みます。
		/// </summary>
		public void Load(SettingsBinder ini)
		{
			// Reads Count from the Authorization section, then sections Authorization_0 through
			// Authorization_(Count-1). A Count of 2 reads Authorization_0 and Authorization_1, and
			// a Count of 0 leaves the list empty. Existing entries are replaced.
			AuthorizationCount count = new AuthorizationCount();
			ini.LoadObject(count, "Authorization");
			entries.Clear();
			for (int i = 0; i < count.Count; i++)
			{
				AuthorizationEntry entry = new AuthorizationEntry();
				ini.LoadObject(entry, "Authorization_" + i);
				entries.Add(entry);
			}
		}

		public void Save(SettingsBinder ini)
		{
			// The count is written first under the same key that Load reads. Load then reads
			// exactly this many numbered sections.
			AuthorizationCount count = new AuthorizationCount();
			count.Count = entries.Count;
			ini.SaveObject(count, "Authorization");
			for (int i = 0; i < entries.Count; i++)
				ini.SaveObject(entries[i], "Authorization_" + i);
		}

		/// <summary>
		/// Lets the count go through the same LoadObject and SaveObject binding as the entries.
		/// </summary>
		class AuthorizationCount
		{
			[Setting("Count")]
			public int Count;
		}
	}

	/// <summary>
	/// 認証情報 (サイト、ユーザー名、パスワード、認証方法)。
	/// </summary>
	class AuthorizationEntry
	{
		/// <summary>
		/// All fields default to non-null strings; Method defaults to Basic.
		/// </summary>
		[Setting("Site")]
		public string Site = string.Empty;
		[Setting("UserName")]
		public string UserName = string.Empty;
		[Setting("Password")]
		[Encrypted(true)]
		public string Password = string.Empty;
		[Setting("Method")]
		public string Method = "Basic";

		public AuthorizationEntry Clone()
		{
			return (AuthorizationEntry)MemberwiseClone();
		}
	}
}

// ========== ========== ========== ========== ==========
