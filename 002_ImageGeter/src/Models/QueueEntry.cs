/*
 * Holds the fetch metadata for one URL: acquired time, byte length, image size, kind, failure
 * count and saved file. Property setters and AddAttempt set a dirty flag that only ClearDirty
 * resets. Entries compare in descending order of the source's SortKey.
 */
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

		/// <summary>
		/// A new entry starts now, with Tertiary kind, no file, zero attempts and an empty image
		/// size.
		/// </summary>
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

		///<summary>失敗を1回数え、これまでの失敗回数を返す</summary>
		public int AddAttempt() {
			this.dirty = true;
			// Pre-increment returns the count including this failure. For example, 2 becomes 3 and
			// 3 is returned.
			return ++this.attempts;
		}

		public int Attempts { get { return attempts; } }
		public DateTime AcquiredTime { get { return lastModified; } set { lastModified = value; dirty = true; } }
		public FileInfo SavedFile { get { return file; } set { file = value; dirty = true; } }
		public long Length { get { return length; } set { length = value; dirty = true; } }
		public Size ImageSize { get { return size; } set { size = value; dirty = true; } }
		public EntryKind Kind { get { return kind; } set { kind = value; dirty = true; } }
		///<summary>取得からの日数</summary>
		public int Age { get { return (int)(DateTime.Now - lastModified).TotalDays; } }

		public void ClearDirty() {
			this.dirty = false;
		}

		///<summary>ソート</summary>
		public int CompareTo(QueueEntry other) {
			// The operands are swapped, so sorting puts higher SortKey values first.
			return other.Source.SortKey.CompareTo(this.Source.SortKey);
		}

		public enum EntryKind {Primary,Secondary,Tertiary}
	}
}
