using System;
using System.Drawing;
using System.IO;
using Core;
using Urls;
using Binding;
using System.Windows.Forms;
using Http;

namespace Models {
	class QueueEntry: IComparable<QueueEntry> {
		public readonly UrlInfo Source;
		DateTime lastModified;
		int attempts;
		long length;
		EntryKind kind;
		Size size;
		public bool Selected;
		bool dirty;
		FileInfo file;

		public QueueEntry(UrlInfo source,DateTime modified,long length,Size size,EntryKind kind,int attempts,FileInfo file) {
			this.Source = source;
			this.lastModified = modified;
			this.length = length;
			this.size = size;
			this.kind = kind;
			this.attempts = attempts;
			this.file = file;
		}

		public QueueEntry(UrlInfo source) {
			this.Source = source;
			this.lastModified = new DateTime(DateTime.Now.Ticks);
			this.length = 0;
			this.kind = EntryKind.Tertiary;
			this.file = null;
		}

		public void ResetAttempts() {
			this.attempts = 0;
		}

		public void ClearDirty() {
			this.dirty = false;
		}

		///<summary>ソート</summary>
		public int CompareTo(QueueEntry other) {
			return other.Source.SortKey.CompareTo(this.Source.SortKey);
		}

		public enum EntryKind {Primary,Secondary,Tertiary}
	}
}
