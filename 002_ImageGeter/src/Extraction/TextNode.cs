/*
 * A lightweight view (start, length) over a shared char buffer that splits itself at the first
 * separator into a Head node and a Next node. Repeated Split calls on Next walk a delimited list
 * without copying the buffer, and the nodes form a chain through Previous. Text is built lazily
 * and cached on first access.
 */
using System.Windows.Forms;

namespace Extraction {
	public class TextNode {
		readonly char[] buffer;
		readonly int start;
		readonly int length;
		private string text;
		private TextNode parent;
		private TextNode next;
		private TextNode previous;
		private char separator;
		private TextNode head;

		public TextNode Next {
			get { return next; }
		}
		public TextNode Previous {
			get { return previous; }
		}
		public TextNode(char[] buffer, int start, int length) {
			this.buffer = buffer;
			this.start = start;
			this.length = length;
			this.text = null;
		}

		/// <summary>切り出した文字列</summary>
		public string Text {
			get {
				if (text == null)
					text = new string(buffer, start, length);
				return text;
			}
		}

		/// <summary>Split で分けた先頭部分</summary>
		public TextNode Head {
			get { return head; }
		}

		/// <summary>
		/// 最初の区切り文字で先頭部分(Head)と残り(Next)に分けます。空白 ' ' は空白文字全般を表します。
		/// </summary>
		/// <param name="separators">区切り文字</param>
		/// <param name="blanks">区切りの前後で読み飛ばす文字</param>
		public void Split(char[] separators, char[] blanks) {
			// Example with " a , b", separators {','} and blanks {' '}: the leading blank is
			// skipped (p=1), s stops at the comma (3), and e trims back to 2. Head is "a",
			// separator is ',', and Next starts after the blank at "b".
			int end = start + length;
			int p = start;
			while (p < end && Contains(blanks, buffer[p]))
				p++;
			int s = p;
			while (s < end && !Contains(separators, buffer[s]))
				s++;
			int e = s;
			while (e > p && Contains(blanks, buffer[e - 1]))
				e--;
			head = new TextNode(buffer, p, e - p);
			head.parent = this;
			// Without a separator, Head is the whole trimmed text, and Next and separator stay
			// unset.
			if (s == end)
				return;
			separator = buffer[s];
			for (s++; s < end && Contains(blanks, buffer[s]); s++) { }
			next = new TextNode(buffer, s, end - s);
			next.previous = this;
			// Next is a sibling, so it shares this node's parent, while Head's parent is this
			// node.
			next.parent = parent;
		}

		static bool Contains(char[] set, char c) {
			// A ' ' in the set matches any whitespace character, so a tab also counts as a blank
			// or separator.
			return System.Array.IndexOf(set, c) != -1 || (char.IsWhiteSpace(c) && System.Array.IndexOf(set, ' ') != -1);
		}
	}
}
