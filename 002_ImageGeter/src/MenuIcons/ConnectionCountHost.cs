// ========== ========== ========== ========== ==========

using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace MenuIcons
{
	/// <summary>
	/// ツールバーに置く数値入力
	/// </summary>
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
	public class ConnectionCountHost : ToolStripControlHost
	{
		/// <summary>
		/// The base constructor hosts a new NumericUpDown. NumericControl later returns that same
		/// control.
		/// </summary>
		public ConnectionCountHost()
			: base(new NumericUpDown())
		{
			NumericControl.Controls[1].BringToFront();	// 数値の欄を上下ボタンより先に並べる(Mono は欄を上下ボタンの下まで広げ、右寄せの数字が隠れる)
		}

		public NumericUpDown NumericControl
		{
			// The hosted control is always the NumericUpDown created in the constructor, so this
			// cast does not yield null.
			get { return Control as NumericUpDown; }
		}

		/// <summary>
		/// NumericUpDown rejects values outside Minimum..Maximum with an exception. Callers must
		/// therefore keep values within that range, as the toolbar's add and remove buttons do.
		/// </summary>
		public decimal Value
		{
			get { return NumericControl.Value; }
			set { NumericControl.Value = value; }
		}

		public HorizontalAlignment NumberAlignment
		{
			get { return NumericControl.TextAlign; }
			set { NumericControl.TextAlign = value; }
		}

		public decimal Maximum
		{
			get { return NumericControl.Maximum; }
			set { NumericControl.Maximum = value; }
		}

		public decimal Minimum
		{
			get { return NumericControl.Minimum; }
			set { NumericControl.Minimum = value; }
		}

		/// <summary>
		/// ツールバーにはデザイナで決めた大きさで置く
		/// </summary>
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
		{
			return Size;
		}

		/// <summary>
		/// Subscribe and unsubscribe are paired by ToolStripControlHost. Removing a new delegate
		/// works because delegates compare equal by target and method.
		/// </summary>
		protected override void OnSubscribeControlEvents(Control control)
		{
			base.OnSubscribeControlEvents(control);
			NumericUpDown numeric = control as NumericUpDown;
			numeric.ValueChanged += new EventHandler(OnNumericValueChanged);
		}

		protected override void OnUnsubscribeControlEvents(Control control)
		{
			base.OnUnsubscribeControlEvents(control);
			NumericUpDown numeric = control as NumericUpDown;
			numeric.ValueChanged -= new EventHandler(OnNumericValueChanged);
		}

		public event EventHandler ValueChanged;

		/// <summary>
		/// Re-raises the NumericUpDown's ValueChanged with the host as sender. Toolbar handlers
		/// therefore see the tool strip item rather than the inner control.
		/// </summary>
		void OnNumericValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}
	}
}

// ========== ========== ========== ========== ==========
