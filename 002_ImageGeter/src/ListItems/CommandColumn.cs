using System.Windows.Forms;

namespace ListItems {
	///<summary>項目の値を表示する列</summary>
	class CommandColumn: ColumnHeader {
		public static readonly CommandId[] DefaultCommands = {
			CommandId.Label, CommandId.Title, CommandId.MediaType, CommandId.ContentLength, CommandId.Size, CommandId.StatusCode,
			CommandId.Length, CommandId.Depth, CommandId.CompletedCount, CommandId.Score, CommandId.LinkSource,
		};
		static readonly string[] texts = { "", "URL", "タイトル", "サイズ", "取得サイズ", "応答", "内部リンク", "外部リンク", "対象数", "種類", "スコア", "", "リンク元" };
		public readonly CommandId Command;

		public CommandColumn(CommandId command) {
			Command = command;
			Text = texts[(int)command];
			Width = command == CommandId.Label || command == CommandId.LinkSource ? 240 : 70;
		}

		public static CommandColumn[] CreateColumns(CommandId[] commands) {
			CommandColumn[] r = new CommandColumn[commands.Length];
			for(int i = 0;i < r.Length;i++)
				r[i] = new CommandColumn(commands[i]);
			return r;
		}
	}
}
