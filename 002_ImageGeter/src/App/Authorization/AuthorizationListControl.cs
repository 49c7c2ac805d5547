/*
 * Shows a queue of authorization entries as a three-column list and lets the user add, edit and
 * remove entries through AuthorizationDialog. Setting Authorizations replaces the held queue and
 * rebuilds the list rows from it. After that, the add and remove handlers change the queue and the
 * list rows side by side, so both keep the same entries. Double-clicking a row and the edit button
 * share one handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Authorization
{
	// 認証情報リストコントロール
	internal class AuthorizationListControl : UserControl
	{
		private System.Windows.Forms.ListView _DataList;
		private System.Windows.Forms.ColumnHeader _colSite;
		private System.Windows.Forms.ColumnHeader _colUserName;
		private Container components = null;
		private System.Windows.Forms.ColumnHeader _colAuth;
		private System.Windows.Forms.Label _ControlLabel;
		private System.Windows.Forms.Button _Add;
		private System.Windows.Forms.Button _Remove;
		private System.Windows.Forms.Button _Edit;
		/// <summary>
		/// Returned by the Authorizations getter. It stays null until the property is first set.
		/// </summary>
		private Scheduling.RequestQueue _Authorization;

		// 認証情報保持リストプロパティ
		public Scheduling.RequestQueue Authorizations
		{
			get { return _Authorization; }
			set
			{
				// A fresh queue is made on every set, so the object passed in is not stored as the
				// field. A null value leaves an empty queue.
				_Authorization = new Scheduling.RequestQueue();
				if( value != null )
				{
					_Authorization.Add( value );
				}
				// Rows are rebuilt only after the queue is in place, because the rebuild reads
				// _Authorization.Items.
				this._ResetListItems();
			}
		}

		public AuthorizationListControl()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing ){ if( components != null ){ components.Dispose(); } }
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード
		private void InitializeComponent()
		{
			this._DataList = new System.Windows.Forms.ListView();
			this._colSite = new System.Windows.Forms.ColumnHeader();
			this._colUserName = new System.Windows.Forms.ColumnHeader();
			this._colAuth = new System.Windows.Forms.ColumnHeader();
			this._ControlLabel = new System.Windows.Forms.Label();
			this._Add = new System.Windows.Forms.Button();
			this._Remove = new System.Windows.Forms.Button();
			this._Edit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _DataList
			// 
			this._DataList.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this._DataList.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
																						 this._colSite,
																						 this._colUserName,
																						 this._colAuth} );
			this._DataList.FullRowSelect = true;
			this._DataList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._DataList.HideSelection = false;
			this._DataList.Location = new System.Drawing.Point( 0, 24 );
			this._DataList.MultiSelect = false;
			this._DataList.Name = "_DataList";
			this._DataList.Size = new System.Drawing.Size( 520, 168 );
			this._DataList.TabIndex = 0;
			this._DataList.UseCompatibleStateImageBehavior = false;
			this._DataList.View = System.Windows.Forms.View.Details;
			this._DataList.DoubleClick += new System.EventHandler(this._OpenDlgAuth);
			// 
			// _colSite
			// 
			this._colSite.Text = "認証サイト";
			this._colSite.Width = 279;
			// 
			// _colUserName
			// 
			this._colUserName.Text = "ユーザー名";
			this._colUserName.Width = 106;
			// 
			// _colAuth
			// 
			this._colAuth.Text = "認証方法";
			this._colAuth.Width = 108;
			// 
			// _ControlLabel
			// 
			this._ControlLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this._ControlLabel.Location = new System.Drawing.Point( 0, 0 );
			this._ControlLabel.Name = "_ControlLabel";
			this._ControlLabel.Size = new System.Drawing.Size( 520, 24 );
			this._ControlLabel.TabIndex = 18;
			this._ControlLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// _Add
			// 
			this._Add.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this._Add.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._Add.Location = new System.Drawing.Point( 304, 0 );
			this._Add.Name = "_Add";
			this._Add.Size = new System.Drawing.Size( 72, 24 );
			this._Add.TabIndex = 15;
			this._Add.Text = "追加";
			this._Add.Click += new System.EventHandler(this._Add_Click);
			// 
			// _Remove
			// 
			this._Remove.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this._Remove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._Remove.Location = new System.Drawing.Point( 448, 0 );
			this._Remove.Name = "_Remove";
			this._Remove.Size = new System.Drawing.Size( 72, 24 );
			this._Remove.TabIndex = 16;
			this._Remove.Text = "削除";
			this._Remove.Click += new System.EventHandler(this._Remove_Click);
			// 
			// _Edit
			// 
			this._Edit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this._Edit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._Edit.Location = new System.Drawing.Point( 376, 0 );
			this._Edit.Name = "_Edit";
			this._Edit.Size = new System.Drawing.Size( 72, 24 );
			this._Edit.TabIndex = 17;
			this._Edit.Text = "編集";
			this._Edit.Click += new System.EventHandler(this._OpenDlgAuth);
			// 
			// AuthorizationListControl
			// 
			this.Controls.Add( this._Edit );
			this.Controls.Add( this._Remove );
			this.Controls.Add( this._Add );
			this.Controls.Add( this._ControlLabel );
			this.Controls.Add( this._DataList );
			this.Name = "AuthorizationList";
			this.Size = new System.Drawing.Size( 520, 192 );
			this.ResumeLayout( false );

		}
		#endregion

		// 編集ボタン
		private void _OpenDlgAuth( object sender, EventArgs e )
		{
			// Nothing happens when no row has focus, for example when the list is empty.
			if( _DataList.FocusedItem != null )
			{
				AuthorizationListItem		item = (AuthorizationListItem) _DataList.FocusedItem;

				// 認証情報編集ダイアログを開く
				Scheduling.AuthorizationEntry	data = item.Data;
				AuthorizationDialog	dlg = new AuthorizationDialog( data );
				DialogResult	result = dlg.ShowDialog( this.TopLevelControl );
				// The dialog works on the entry object the row holds, and the row is refreshed
				// only on OK. Any other result returns first.
				if( result != DialogResult.OK )
				{
					return;
				}
				item.OnUpData();
			}
		}

		private void _Add_Click( object sender, EventArgs e )
		{
			Scheduling.AuthorizationEntry			data = new Scheduling.AuthorizationEntry();
			AuthorizationDialog		dlg = new AuthorizationDialog( data );
			DialogResult	result = dlg.ShowDialog( this.TopLevelControl );
			if( result != DialogResult.OK )
			{
				return;
			}

			// 認証情報追加
			_DataList.Items.Add( new AuthorizationListItem( data ) );
			// The row and the queue get the same entry object, which lets the remove handler find
			// it in the queue through item.Data.
			_Authorization.Add( data );
		}

		private void _Remove_Click( object sender, EventArgs e )
		{
			// 認証情報を削除
			AuthorizationListItem		item = (AuthorizationListItem)_DataList.FocusedItem;
			if( item == null )
			{
				return;
			}

			DialogResult	ok = MessageBox.Show(
				this.TopLevelControl,
				"この認証方法を削除します。" + "\r\n" + "よろしいですか？",
				"削除の確認",
				MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question );
			if( ok != DialogResult.OK )
			{
				return;
			}
			// Removal happens only after the user confirms with OK. The entry leaves the queue
			// first, then its row leaves the list.
			_Authorization.RemoveRequest( item.Data );
			_DataList.Items.Remove( item );
		}

		// 認証情報を再設定
		private void _ResetListItems()
		{
			// Clearing first keeps rows from piling up when the setter runs more than once.
			_DataList.Items.Clear();
			foreach( Scheduling.AuthorizationEntry data in _Authorization.Items )
			{
				_DataList.Items.Add( new AuthorizationListItem( data ) );
			}
		}
	}
}
