using System;
using Process = System.Diagnostics.Process;

namespace Core
{
    /// <summary>ソフトウェア起動を行います。</summary>
    public static class ProcessLauncher
    {
        /// <summary>設定したブラウザでウェブページを開きます。</summary>
        /// <param name="url"></param>
        public static void OpenInPreferredBrowser(string url)
        {
            if (!AppContext.Settings.UseDefaultBrowser && System.IO.File.Exists(AppContext.Settings.BrowserPath))
            {
                Process.Start(AppContext.Settings.BrowserPath, @"""" + url.Replace("\"", "%22") + @"""");
            }
            else
            {
                try
                {
                    Process.Start(url);
                }
                catch (Exception er)
                {
                    ErrorLogger.LogError(er);
                }
            }
        }


        /// <summary>設定した別のブラウザでウェブページを開きます。</summary>
        /// <param name="url"></param>
        public static void OpenInAlternateBrowser(string url)
        {
            if (!AppContext.Settings.UseDefaultAltBrowser && System.IO.File.Exists(AppContext.Settings.AltBrowserPath))
            {
                Process.Start(AppContext.Settings.AltBrowserPath, @"""" + url.Replace("\"", "%22") + @"""");
            }
            else
            {
                try
                {
                    Process.Start(url);
                }
                catch (Exception er)
                {
                    ErrorLogger.LogError(er);
                }
            }
        }

        /// <summary>ExplorerでパスかWebサイトを開きます。</summary>
        /// <param name="url"></param>
        public static void OpenUrl(string url)
        {
            Process.Start(url);
        }
    }
}
