/*
 * Edits a list of entries through add, edit and remove buttons, and a double-click on a row acts
 * like the edit button. Adding and editing go through the virtual AddItem and EditSelectedItem.
 * The click handlers wrap these calls: each compares the list before and after, and raises the
 * change events only when something differs. This lets subclasses replace the dialog step without
 * raising events themselves. ValuesChanged and Changed are always raised together from
 * OnValuesChanged, and Strings loads or reads the whole list as strings.
 */
using System;
using System.Collections ;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Controls
{
	// 文字列リストの編集用ユーザーコントロール
	// 文字列はダイアログによって編集可能とする
	internal partial class StringListControl : UserControl
	{
		// 文字列リストの内容が変更された時発生するイベントデリゲートです。
		public delegate void StringListEventHandler( object sender, StringListEventArgs e );

		// 文字列リストの内容変更イベント引数クラス
		public class StringListEventArgs : EventArgs
		{
			/// <summary>
			/// OnValuesChanged sets this to true before raising the event.
			/// </summary>
			public bool	Modified;

			public StringListEventArgs()
			{
				Modified = false;
			}
		}

		private System.Windows.Forms.Button _RemoveString;
		private System.Windows.Forms.Button _AddString;
		protected System.Windows.Forms.ListBox ItemList;
		private Container components = null;
		private string _Caption;
		private System.Windows.Forms.Button _EditString;
		private System.Windows.Forms.Label _ControlLabel;
		private string _EditCaption;
    private StringListControl.StringListEventHandler _ValuesChanged;
		private System.EventHandler _Changed;
		/// <summary>
		/// Passed to the add dialog as its validator. The base edit dialog gets no validator.
		/// </summary>
		private StringInputDialog.StringValidationHandler _IsValid;

		public string DialogTitle
		{
			get { return _Caption; }
      set { _Caption = value; }
		}
		public string DialogLabel
		{
			get { return _EditCaption; }
      set { _EditCaption = value; }
		}

		// コンストラクタ＆デストラクタ
		public StringListControl()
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
			this._RemoveString = new System.Windows.Forms.Button();
			this._AddString = new System.Windows.Forms.Button();
			this.ItemList = new System.Windows.Forms.ListBox();
			this._EditString = new System.Windows.Forms.Button();
			this._ControlLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _RemoveString
			// 
			this._RemoveString.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this._RemoveString.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._RemoveString.Location = new System.Drawing.Point( 240, 0 );
			this._RemoveString.Name = "_RemoveString";
			this._RemoveString.Size = new System.Drawing.Size( 72, 24 );
			this._RemoveString.TabIndex = 12;
			this._RemoveString.Text = "削除";
			this._RemoveString.Click += new System.EventHandler(this._RemoveString_Click);
			// 
			// _AddString
			// 
			this._AddString.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this._AddString.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._AddString.Location = new System.Drawing.Point( 96, 0 );
			this._AddString.Name = "_AddString";
			this._AddString.Size = new System.Drawing.Size( 72, 24 );
			this._AddString.TabIndex = 11;
			this._AddString.Text = "追加";
			this._AddString.Click += new System.EventHandler(this._AddString_Click);
			// 
			// ItemList
			// 
			this.ItemList.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.ItemList.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.ItemList.ItemHeight = 16;
			this.ItemList.Location = new System.Drawing.Point( 24, 24 );
			this.ItemList.Name = "_StringList";
			this.ItemList.Size = new System.Drawing.Size( 288, 84 );
			this.ItemList.TabIndex = 10;
			this.ItemList.DoubleClick += new System.EventHandler(this._OpenDlgString_Handler);
			// 
			// _EditString
			// 
			this._EditString.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this._EditString.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._EditString.Location = new System.Drawing.Point( 168, 0 );
			this._EditString.Name = "_EditString";
			this._EditString.Size = new System.Drawing.Size( 72, 24 );
			this._EditString.TabIndex = 13;
			this._EditString.Text = "編集";
			this._EditString.Click += new System.EventHandler(this._OpenDlgString_Handler);
			// 
			// _ControlLabel
			// 
			this._ControlLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this._ControlLabel.Location = new System.Drawing.Point( 0, 0 );
			this._ControlLabel.Name = "_ControlLabel";
			this._ControlLabel.Size = new System.Drawing.Size( 312, 24 );
			this._ControlLabel.TabIndex = 14;
			this._ControlLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// StringListControl
			// 
			this.Controls.Add( this._EditString );
			this.Controls.Add( this._RemoveString );
			this.Controls.Add( this._AddString );
			this.Controls.Add( this.ItemList );
			this.Controls.Add( this._ControlLabel );
			this.Name = "StringList";
			this.Size = new System.Drawing.Size( 312, 112 );
			this.ResumeLayout( false );

		}
		#endregion

		// ListControl Methods
		// 選択された文字列を削除
		private void _RemoveString_Click( object sender, EventArgs e )
		{
			if( ItemList.SelectedItem == null )
			{
				return;
			}
			int		result = ItemList.SelectedIndex;
			Stack<int>	indices = new Stack<int>();
			// Indices are collected in ascending order and popped in reverse. The highest index is
			// removed first, so the lower ones don't shift.
			foreach( int idx in ItemList.SelectedIndices )
			{
				indices.Push( idx );
			}
			while( indices.Count != 0 )
			{
				ItemList.Items.RemoveAt( indices.Pop() );
			}
			OnValuesChanged( EventArgs.Empty );

			// 選択位置を残りの項目内に収める
			while( ItemList.Items.Count <= result )
			{
				--result;
			}

			if( ItemList.Items.Count != 0 )
			{
			  ItemList.SelectedIndex = result;
			}
		}

		// リスト文字列編集
		private void _OpenDlgString_Handler( object sender, EventArgs e )
		{
			if( ItemList.SelectedItem == null )
			{
				return;
			}
			// The index and item are saved to compare after editing. String Equals compares text,
			// so entering the same text again raises no event.
			int index = ItemList.SelectedIndex;
			object item = ItemList.SelectedItem;
			EditSelectedItem();
			if( !Equals( item, ItemList.Items[index] ) )
			{
				OnValuesChanged( EventArgs.Empty );
			}
		}

		protected virtual void EditSelectedItem()
		{
			StringInputDialog	newString = new StringInputDialog( (string) ItemList.SelectedItem );
			newString.DialogTitle = _Caption;
			newString.PromptText = _EditCaption;
			DialogResult	ok = newString.ShowDialog();
			if( DialogResult.OK != ok )
			{
				newString.Dispose();
				return;
			}
			// Writing to the index replaces the entry in place and keeps its position.
			ItemList.Items[ItemList.SelectedIndex] = newString.EnteredText;
			newString.Dispose();
		}

		// 文字列追加
		private void _AddString_Click( object sender, EventArgs e )
		{
			// A change is reported only when AddItem actually added an entry, so a cancelled
			// dialog raises nothing.
			int count = ItemList.Items.Count;
			AddItem();
			if( ItemList.Items.Count != count )
			{
				OnValuesChanged( EventArgs.Empty );
			}
		}

		protected virtual void AddItem()
		{
			StringInputDialog	newString = new StringInputDialog();
			newString.DialogTitle = _Caption;
			newString.PromptText = _EditCaption;
			newString.Validator = _IsValid;
			if( DialogResult.OK != newString.ShowDialog() )
			{
				newString.Dispose();
				return;
			}
			ItemList.Items.Add( newString.EnteredText );
			newString.Dispose();
		}

		protected virtual void OnValuesChanged( EventArgs e )
		{
			StringListEventArgs args = new StringListEventArgs();
			args.Modified = true;
			// Each event is raised only if it has a subscriber.
			if( _ValuesChanged != null ) { _ValuesChanged( this, args ); }
			if( _Changed != null ) { _Changed( this, e ); }
		}

		public event StringListEventHandler ValuesChanged
		{
			add { _ValuesChanged += value; }
			remove { _ValuesChanged -= value; }
		}
		public event EventHandler Changed
		{
			add { _Changed += value; }
			remove { _Changed -= value; }
		}

		// 文字列リストの内容
		public string[] Strings
		{
			get
			{
				string[] result = new string[ItemList.Items.Count];
				// CopyTo into a string array needs every item to be a string. Items of any other
				// type make the copy throw.
				ItemList.Items.CopyTo( result, 0 );
				return result;
			}
			set
			{
				ItemList.Items.Clear();
				// Replaces every entry. value must not be null.
				foreach( string s in value ) { ItemList.Items.Add( s ); }
			}
		}
		public IEnumerable Values
		{
			// Returns the live item collection, not a copy, so it reflects later edits.
			get { return ItemList.Items; }
		}
	}
}
