namespace Models {
	partial class DownloadManager {
		public partial class QueueCounts {
			///<summary>サイトの件数を合計します</summary>
			public static QueueCounts Sum( DownloadManager[] sites ) {
				QueueCounts total = new QueueCounts();
				foreach( DownloadManager site in sites ) {
					QueueCounts c = site.Counts;
					total.waiting += c.waiting; total.active += c.active; total.paused += c.paused; total.failed += c.failed;
					total.stopped += c.stopped; total.removed += c.removed; total.completed += c.completed; total.errors += c.errors;
				}
				return total;
			}
		}
	}
}
