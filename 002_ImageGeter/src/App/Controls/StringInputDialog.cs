/*
 * A modal single-line text prompt. The caller sets the title, the prompt and an optional
 * validator, calls ShowDialog, and reads EnteredText once the result is OK. Only the OK handler
 * sets OK, and only after the text passes its checks; the cancel button closes with Cancel through
 * its DialogResult.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Controls
{
	// string editing dialog 
	internal class StringInputDialog : Form
	{
		// 有効な文字列かどうかを判定するデリゲート
		public delegate bool StringValidationHandler( string NewString );

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _Cancel;
		private System.Windows.Forms.Button _OK;
		private Container components = null;
		protected System.Windows.Forms.TextBox InputBox;
		/// <summary>
		/// Optional. When it is null, only the blank-text check applies.
		/// </summary>
		private StringInputDialog.StringValidationHandler _IsValid;
		public string EnteredText
		{
			// Returns the raw, untrimmed text, even though the OK check trims it.
			get { return( InputBox.Text ); }
		}
		public string DialogTitle
		{
			set { this.Text = value; }
		}
		public string PromptText
		{
			set { this.label1.Text = value; }
		}
		// 引数に渡した判定方法で有効かどうか判定する
		public StringInputDialog.StringValidationHandler Validator
		{
			set { _IsValid = value; }
		}


		public StringInputDialog()
		{
			InitializeComponent();
		}
		// リストの値を編集するために使用する。
		public StringInputDialog( string s ) : this()
		{
			InputBox.Text = s;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{ 
				if( components != null )
				{ components.Dispose(); }
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.InputBox = new System.Windows.Forms.TextBox();
			this._Cancel = new System.Windows.Forms.Button();
			this._OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 16, 8 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 240, 16 );
			this.label1.TabIndex = 0;
			this.label1.Text = "追加する文字列を入力してください";
			// 
			// InputBox
			// 
			this.InputBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.InputBox.Location = new System.Drawing.Point( 32, 32 );
			this.InputBox.Name = "_NewString";
			this.InputBox.Size = new System.Drawing.Size( 408, 23 );
			this.InputBox.TabIndex = 1;
			// 
			// _Cancel
			// 
			this._Cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._Cancel.Location = new System.Drawing.Point( 352, 64 );
			this._Cancel.Name = "_Cancel";
			this._Cancel.Size = new System.Drawing.Size( 88, 24 );
			this._Cancel.TabIndex = 7;
			this._Cancel.Text = "キャンセル";
			this._Cancel.Click += new System.EventHandler(this._Cancel_Click);
			// 
			// _OK
			// 
			this._OK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._OK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._OK.Location = new System.Drawing.Point( 256, 64 );
			this._OK.Name = "_OK";
			this._OK.Size = new System.Drawing.Size( 88, 24 );
			this._OK.TabIndex = 6;
			this._OK.Text = "OK";
			this._OK.Click += new System.EventHandler(this._OK_Click);
			// 
			// StringInputDialog
			// 
			this.AcceptButton = this._OK;
			this.AutoScaleBaseSize = new System.Drawing.Size( 7, 16 );
			this.CancelButton = this._Cancel;
			this.ClientSize = new System.Drawing.Size( 448, 93 );
			this.Controls.Add( this._Cancel );
			this.Controls.Add( this._OK );
			this.Controls.Add( this.InputBox );
			this.Controls.Add( this.label1 );
			this.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "NewStringDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "NewStringDialog";
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion

		// Control Event Handlers
		// 文字列が有効かどうかを判定し、
		private void _OK_Click( object sender, EventArgs e )
		{
			// Whitespace-only text such as "   " trims to length 0, so the dialog stays open and
			// shows no message.
			if( InputBox.Text.Trim().Length == 0 )
			{
				return;
			}			
			if( _IsValid != null && ! _IsValid( InputBox.Text ) )
			{
				return;
			}
			// Setting DialogResult on a modal form closes it. The Enter key also reaches this
			// handler through AcceptButton.
			this.DialogResult = DialogResult.OK;
		}

		// ダイアログを閉じる
		private void _Cancel_Click( object sender, EventArgs e )
		{
			this.DialogResult = DialogResult.Cancel;
		}
	}
}
