namespace Icons2 {
	partial class AboutBox {
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AboutBox ) );
			this.SuspendLayout();
			// 
			// _Icon
			// 
			this.AppIconImage = ((System.Drawing.Image)(resources.GetObject("$this.AppIconImage")));
			// 
			// _Panel
			// 
			this.Name = "Version";
			this.ResumeLayout( false );

		}
	}
}
