using System;
using System.Windows.Forms;
using Dialogs;

namespace App
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			SingleInstanceGuard guard = new SingleInstanceGuard();
			if (!guard.IsFirstInstance)
				return;
			Application.EnableVisualStyles();
			SplashForm splash = new SplashForm(new Icons2.AboutBox());
			splash.Show();
			Application.DoEvents();
			splash.SetLoadingText("設定");
			Model.AppSettings settings = Core.AppContext.Settings;
			splash.SetLoadingText("アイコン");
			Icons2.IconCatalog catalog = Icons2.IconCatalog.Instance;
			splash.SetLoadingText("ウィンドウ");
			Icons2.MainForm form = new Icons2.MainForm();
			form.Shown += delegate { splash.Close(); };
			Application.Run(form);
			guard.Release();
		}
	}
}
