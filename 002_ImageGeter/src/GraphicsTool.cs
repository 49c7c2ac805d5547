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
	}
}
