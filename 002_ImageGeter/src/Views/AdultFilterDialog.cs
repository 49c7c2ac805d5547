// ========== ========== ========== ========== ==========

using System.Drawing;
using System.Windows.Forms;
using App.Controls;

namespace Views
{
	/// <summary>
	/// アダルトフィルタ解除の選択付き入力ダイアログ
	/// </summary>
	class AdultFilterDialog : StringInputDialog
	{
		System.ComponentModel.IContainer components;
		CheckBox _UnlockAdultFilter;

		public AdultFilterDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds the checkbox to the base StringInputDialog. The two SetChildIndex calls leave
		/// InputBox frontmost, with the checkbox directly behind it.
		/// </summary>
		private void InitializeComponent()
		{
			this._UnlockAdultFilter = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _UnlockAdultFilter
			// 
			this._UnlockAdultFilter.AutoSize = true;
			this._UnlockAdultFilter.Location = new System.Drawing.Point(32, 61);
			this._UnlockAdultFilter.Name = "_UnlockAdultFilter";
			this._UnlockAdultFilter.Size = new System.Drawing.Size(179, 20);
			this._UnlockAdultFilter.TabIndex = 8;
			this._UnlockAdultFilter.Text = "アダルトフィルタを解除";
			this._UnlockAdultFilter.UseVisualStyleBackColor = true;
			// 
			// ExNewStringDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(448, 100);
			this.Controls.Add(this._UnlockAdultFilter);
			this.Name = "ExNewStringDialog";
			this.Controls.SetChildIndex(this._UnlockAdultFilter, 0);
			this.Controls.SetChildIndex(this.InputBox, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Read-only: reflects the checkbox state at the time it is read, for example after the
		/// dialog closes.
		/// </summary>
		public bool UnlockAdultFilter
		{
			get { return _UnlockAdultFilter.Checked; }
		}
	}
}

// ========== ========== ========== ========== ==========
