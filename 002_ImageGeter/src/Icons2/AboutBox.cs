/*
 * Configures an about panel with a fixed version, website and creation year after designer setup,
 * and disposes the designer's components when disposing.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;

using Dialogs;
using Settings3;

namespace Icons2 {
	partial class AboutBox : AboutPanel {
		public AboutBox() {
			this.InitializeComponent();
			this.Version = "2.1.0";
			this.WebSite = "http://app-site.example/";
			this.CreatedYear = 2015;
		}
		protected override void Dispose( bool disposing ) {
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
