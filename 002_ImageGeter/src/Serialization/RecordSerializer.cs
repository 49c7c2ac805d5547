/*
 * Converts a queue entry to one tab-separated line of eight fields and back. The fields are
 * attempts, length, width, height, kind number, acquired time, address and saved file path, which
 * is empty when there is no saved file.
 */
using System;
using System.Drawing;
using System.IO;

using Models;
using Urls;
using Watchers;

namespace Serialization {
	class RecordSerializer : ILinkConverter {
		public string ToText( QueueEntry entry ) {
			return entry.Attempts + "\t" +
				entry.Length + "\t" +
				entry.ImageSize.Width + "\t" +
				entry.ImageSize.Height + "\t" +
				((int) entry.Kind) + "\t" +
				entry.AcquiredTime.ToString( "yyyy/MM/dd HH:mm:ss" ) + "\t" +
				entry.Source.Address + "\t" +
				(entry.SavedFile == null ? string.Empty : entry.SavedFile.FullName);
		}
		public QueueEntry FromText( string text ) {
			string[] parts = text.Split('\t');
			// Any line without exactly eight fields yields null, while malformed numbers or dates
			// still throw from Parse.
			if( parts.Length == 8 ) {
				int attempts = int.Parse( parts[0].Trim() );
				long length = long.Parse( parts[1].Trim() );
				Size size = new Size( int.Parse( parts[2].Trim() ), int.Parse( parts[3].Trim() ) );
				QueueEntry.EntryKind kind = (QueueEntry.EntryKind) int.Parse( parts[4].Trim() );
				DateTime time = DateTime.Parse( parts[5].Trim() );
				UrlInfo url = new UrlInfo( parts[6].Trim() );
				// An empty last field means no saved file, matching what ToText writes.
				FileInfo file = parts[7].Length == 0 ? null : new FileInfo(parts[7].Trim());
				return new QueueEntry( url, time, length, size, kind, attempts, file );
			}
			return null;
		}
	}
}
