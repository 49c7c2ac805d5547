/*
 * The header collection of an HTTP response, built from its status line, with typed accessors for
 * Location, chunking, Connection, Content-Encoding and Content-Type. Content-Type and
 * Content-Length are parsed together on the first read of MediaType, MediaSubType, CharSet or
 * ContentLength, and the parsed flag then freezes the results. Headers must therefore be added
 * before the first of these reads, because later changes are ignored.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Mime;

namespace Http {
	class ResponseHeaders: WebHeaderCollection {
		public readonly string Version;
		public readonly int StatusCode;
		bool parsed;
		string mediaType;
		string charSet;
		long? contentLength;

		///<summary>リダイレクト先ロケーション</summary>
		public string Location { get { return base["Location"]; } }
		///<summary>チャンク転送か</summary>
		public bool IsChunked { get { string t = base["Transfer-Encoding"]; if(t != null && t == "chunked")return true; else return false; } }
		///<summary>Connection</summary>
		public Network.SortKind Connection {
			get {
				string t = base["Connection"];
				if(t == null)
					return Network.SortKind.Not;
				// The comparison ignores case through ToLower. Missing or unrecognised values map
				// to Not.
				switch(t.ToLower()) {
				case "keep-alive":
					return Network.SortKind.Alive;
				case "close":
					return Network.SortKind.Close;
				default:
					return Network.SortKind.Not;
				}
			}
		}
		///<summary>Content-Encoding</summary>
		public Network.ViewKind ContentEncoding {
			get {
				string t = base["Content-Encoding"];
				if(t == null)
					return Network.ViewKind.None;
				// Any encoding other than gzip or deflate, including a missing header, reads as
				// None.
				switch(t.ToLower()) {
				case "gzip":
					return Network.ViewKind.Gzip;
				case "deflate":
					return Network.ViewKind.Deflate;
				default:
					return Network.ViewKind.None;
				}
			}
		}

		///<summary>メディアタイプのメジャー部分</summary>
		public string MediaType {
			get {
				ParseContentType();
				return mediaType;
			}
		}
		///<summary>メディアタイプのサブ部分</summary>
		public string MediaSubType {
			get {
				ParseContentType();
				return mediaSubType;
			}
		}
		///<summary>文字コード</summary>
		public string CharSet {
			get {
				ParseContentType();
				return charSet;
			}
		}

		private void ParseContentType() {
			if(parsed)
				return;
			string t;
			t = base["Content-Type"];
			if(t != null) {
				try {
					ContentType contentType = new ContentType(t);
					// "text/html; charset=utf-8" gives "text", "html" and "utf-8". Without a
					// Content-Type header, mediaType and charSet stay null while mediaSubType
					// stays empty.
					string[] parts = contentType.MediaType.Split('/');
					mediaType = parts[0];
					mediaSubType = parts[1];
					charSet = contentType.CharSet;
				} catch(FormatException) {
					mediaType = string.Empty;
					mediaSubType = string.Empty;
					charSet = string.Empty;
				}
			}
			t = base["Content-Length"];
			long length;
			// A missing or non-numeric Content-Length gives null.
			if(t != null && long.TryParse(t, out length)) {
				contentLength = length;
			} else {
				contentLength = null;
			}
			parsed = true;
		

		}

		///<summary>要素の内容の長さ</summary>
		public long? ContentLength {
			get {
				ParseContentType();
				return contentLength;
			}
		}

		/// <summary>
		/// "HTTP/1.1 200 OK" gives Version "HTTP/1.1" and StatusCode 200. A non-numeric code makes
		/// int.Parse throw, and a line without a space throws on parts[1].
		/// </summary>
		public ResponseHeaders(string line) {
			string[] parts = line.Split(' ');
			Version = parts[0];
			StatusCode = int.Parse(parts[1]);
			contentLength = null;
		}
		string mediaSubType = string.Empty;
	}
}
