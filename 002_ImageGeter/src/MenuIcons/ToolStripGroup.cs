// ========== ========== ========== ========== ==========

namespace MenuIcons
{
	/// <summary>
	/// Holds one IMenuBuilder for GroupedToolStrip, which skips the group when Content is null.
	/// </summary>
	class ToolStripGroup
	{
		IMenuBuilder content;

		public IMenuBuilder Content
		{
			get { return content; }
			set { content = value; }
		}
	}
}

// ========== ========== ========== ========== ==========
