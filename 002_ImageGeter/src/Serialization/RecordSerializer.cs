using System;
using System.Drawing;
using System.IO;

using Models;
using Urls;
using Watchers;

namespace Serialization {
	class RecordSerializer : ILinkConverter {
		public string ToText( QueueEntry e ) {
			string r = e.Number + "\t" +
				e.Length + "\t" +
				e.ImageSize.Width + "\t" +
				e.ImageSize.Height + "\t" +
				((int) e.Kind) + "\t" +
				e.AcquiredTime.ToString( "yyyy/MM/dd HH:mm:ss" ) + "\t" +
				e.Source.Address + "\t" +
				(e.SavedFile == null ? string.Empty : e.SavedFile.FullName);
			return r;
		}
		public QueueEntry FromText( string z ) {
			string[] parts = z.Split('\t');
			if( parts.Length == 8 ) {
				int s = int.Parse( parts[0].Trim() );
				long i = long.Parse( parts[1].Trim() );
				Size si = new Size( int.Parse( parts[2].Trim() ), int.Parse( parts[3].Trim() ) );
				QueueEntry.EntryKind st = (QueueEntry.EntryKind) int.Parse( parts[4].Trim() );
				DateTime u = DateTime.Parse( parts[5].Trim() );
				UrlInfo c = new UrlInfo( parts[6].Trim() );
				FileInfo f = parts[7].Length == 0 ? null : new FileInfo(parts[7].Trim());
				QueueEntry r = new QueueEntry( c, u, i, si, st, s, f );
				return r;
			}
			return null;
		}
	}
}
