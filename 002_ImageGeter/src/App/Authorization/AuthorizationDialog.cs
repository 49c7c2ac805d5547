using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Authorization
{
	// 認証情報リストの項目
	internal class AuthorizationListItem : ListViewItem
	{
		public readonly Scheduling.AuthorizationEntry Data;

		public AuthorizationListItem( Scheduling.AuthorizationEntry data )
		{
			Data = data;
			SubItems.Add( string.Empty );
			SubItems.Add( string.Empty );
			OnUpData();
		}

		// 認証情報を表示し直す
		public void OnUpData()
		{
			Text = Data.Site;
			SubItems[1].Text = Data.UserName;
			SubItems[2].Text = Data.Method;
		}
	}

	// 認証情報編集ダイアログ
	internal class AuthorizationDialog : Form
	{
		private Scheduling.AuthorizationEntry _Data;
		private TextBox _Site;
		private TextBox _UserName;
		private TextBox _Password;
		private ComboBox _Method;
		private Button _OK;
		private Button _Cancel;

		public AuthorizationDialog( Scheduling.AuthorizationEntry data )
		{
			_Data = data;
			InitializeComponent();
			_Site.Text = data.Site;
			_UserName.Text = data.UserName;
			_Password.Text = data.Password;
			_Method.Text = data.Method;
		}

		private void InitializeComponent()
		{
			string[] labels = { "認証サイト", "ユーザー名", "パスワード", "認証方法" };
			_Site = new TextBox();
			_UserName = new TextBox();
			_Password = new TextBox();
			_Method = new ComboBox();
			_OK = new Button();
			_Cancel = new Button();
			SuspendLayout();
			Control[] fields = { _Site, _UserName, _Password, _Method };
			for( int i = 0; i < fields.Length; i++ )
			{
				Label label = new Label();
				label.Location = new Point( 8, 12 + i * 32 );
				label.Size = new Size( 96, 20 );
				label.Text = labels[i];
				label.TextAlign = ContentAlignment.MiddleLeft;
				fields[i].Location = new Point( 112, 12 + i * 32 );
				fields[i].Size = new Size( 288, 20 );
				fields[i].TabIndex = i;
				Controls.Add( label );
				Controls.Add( fields[i] );
			}
			_Site.Name = "_Site";
			_UserName.Name = "_UserName";
			_Password.Name = "_Password";
			_Password.UseSystemPasswordChar = true;
			_Method.Name = "_Method";
			_Method.DropDownStyle = ComboBoxStyle.DropDownList;
			_Method.Items.Add( "Basic" );
			_OK.FlatStyle = FlatStyle.System;
			_OK.Location = new Point( 224, 144 );
			_OK.Name = "_OK";
			_OK.Size = new Size( 84, 24 );
			_OK.TabIndex = 4;
			_OK.Text = "ＯＫ";
			_OK.Click += new EventHandler( _OK_Click );
			_Cancel.DialogResult = DialogResult.Cancel;
			_Cancel.FlatStyle = FlatStyle.System;
			_Cancel.Location = new Point( 316, 144 );
			_Cancel.Name = "_Cancel";
			_Cancel.Size = new Size( 84, 24 );
			_Cancel.TabIndex = 5;
			_Cancel.Text = "キャンセル";
			Controls.Add( _OK );
			Controls.Add( _Cancel );
			AcceptButton = _OK;
			CancelButton = _Cancel;
			ClientSize = new Size( 412, 180 );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AuthorizationDialog";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "認証情報";
			ResumeLayout( false );
		}

		private void _OK_Click( object sender, EventArgs e )
		{
			_Data.Site = _Site.Text;
			_Data.UserName = _UserName.Text;
			_Data.Password = _Password.Text;
			_Data.Method = _Method.Text;
			DialogResult = DialogResult.OK;
		}
	}
}
