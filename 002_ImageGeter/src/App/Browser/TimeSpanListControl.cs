/*
 * Turns the string list control into a list of TimeSpan values, each kept as a private item whose
 * text is the span's default string form. Entries are added and edited through StringInputDialog
 * with a validator that only accepts spans shorter than one day. Because of that, the
 * TimeSpan.Parse after an OK result only sees text the validator has already accepted.
 * TimeSpanArrayBinding connects the TimeSpans property to a settings tag, reading and writing the
 * whole array at once.
 */
using System;
using System.Windows.Forms;
using App.Controls;
using BindingBase = Settings3.SettingsBinder2.BindingBase;

namespace App.Browser
{
	// 表示間隔時間リストの編集用ユーザーコントロール
	// 表示間隔時間自体の編集はダイアログによって行う。

	internal class TimeSpanListControl : App.Controls.StringListControl
	{
		public class TimeSpanArrayBinding : BindingBase
		{
			private TimeSpanListControl _List;

			public TimeSpanArrayBinding( string tag, TimeSpanListControl list ) : base( tag )
			{
				_List = list;
			}

			override public void SetValue( object data )
			{
				// The cast requires data to be a TimeSpan[], and SupportsType names that as the
				// only accepted type.
				_List.TimeSpans = (TimeSpan[]) data;
			}

			override public object GetValue()
			{
				return _List.TimeSpans;
			}

			override public bool SupportsType( Type type )
			{
				return( type == typeof( TimeSpan[] ) );
			}

			public override bool OwnsControl( object key )
			{
				// This is a reference comparison, so only this exact control instance counts as
				// owned.
				return( _List == key );
			}
		}

		// 表示間隔時間コレクションのプロパティ
		public TimeSpan[] TimeSpans
		{
			get
			{
				// A new array is built on each get, in list order, so changing the returned array
				// does not change the list.
				TimeSpan[]	result = new TimeSpan[ItemList.Items.Count];
				for( int i = 0; i < ItemList.Items.Count; ++i )
				{
					result[i] = ((TimeSpanItem)ItemList.Items[i]).Span;
				}
				return result;
			}

			set
			{
				ItemList.Items.Clear();
				// Replaces all entries. value must not be null, since foreach over null throws.
				foreach( TimeSpan time in value )
				{
					ItemList.Items.Add( new TimeSpanItem( time ) );
				}
			}
		}

		// 表示間隔時間編集ダイアログを開く
		override protected void AddItem()
		{
			StringInputDialog dlg = new StringInputDialog();
			dlg.DialogTitle = this.DialogTitle;
			dlg.PromptText = this.DialogLabel;
			dlg.Validator = new StringInputDialog.StringValidationHandler( this.IsValidString );

			DialogResult result = dlg.ShowDialog();
			if( result != DialogResult.OK )
			{
				dlg.Dispose();
				return;
			}
			// Parse only gets text that IsValidString accepted, because the dialog returns OK only
			// after the validator passes.
			ItemList.Items.Add( new TimeSpanItem( TimeSpan.Parse( dlg.EnteredText ) ) );
			dlg.Dispose();
		}

		override protected void EditSelectedItem()
		{
			// Pre-fills the box with the selected span's text. The base click handler returns
			// early when nothing is selected, so SelectedItem is set here.
			StringInputDialog dlg = new StringInputDialog(
				((TimeSpanItem)ItemList.SelectedItem).Span.ToString()
			);
			dlg.DialogTitle = this.DialogTitle;
			dlg.PromptText = this.DialogLabel;
			dlg.Validator = new StringInputDialog.StringValidationHandler( this.IsValidString );

			DialogResult result = dlg.ShowDialog();
			if( result != DialogResult.OK )
			{
				dlg.Dispose();
				return;
			}
			// A new item object always replaces the old one, and TimeSpanItem keeps reference
			// equality. So the base handler reports a change after any OK, even when the same time
			// is entered again.
			ItemList.Items[ ItemList.SelectedIndex ]
				= new TimeSpanItem( TimeSpan.Parse( dlg.EnteredText ) );
			dlg.Dispose();
		}

		private bool IsValidString( string time )
		{
			TimeSpan	tmpTimeSpan;
			if( ! TimeSpan.TryParse( time, out tmpTimeSpan ) )
			{
				return false;
			}
			// 24時ちょうどを含む以降は無効とする
			if( tmpTimeSpan.Days >= 1 )
			{
				return false;
			}
			return true;
		}

		private class TimeSpanItem
		{
			public TimeSpan Span;

			public TimeSpanItem( TimeSpan span )
			{
				Span = span;
			}

			public override string ToString()
			{
				return Span.ToString();
			}
		}
	}
}
