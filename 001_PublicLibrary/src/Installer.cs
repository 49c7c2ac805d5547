/*
 * Setup custom action. On install it scans the folder that holds this assembly for script INI
 * files and registers each one marked Default as an Internet Explorer context menu entry. On
 * uninstall it removes every ImageGeter menu entry before the base uninstall runs.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace IeMenuCleaner
{
    /// <summary>
    /// RunInstaller(true) lets installation tools find this class and call its Install and
    /// Uninstall.
    /// </summary>
    [RunInstaller(true)]
    class Installer1 : System.Configuration.Install.Installer
    {
        private System.ComponentModel.Container components = null;

        public Installer1()
        {
            // この呼び出しは、デザイナで必要です。
            InitializeComponent();
        }

        /// <summary> 
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード 
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
        public override void Uninstall(IDictionary savedState)
        {
            //フォルダを消す前にレジストリ掃除
            ImageGeter.IeMenu.FileCollection.ClearMenu();
            base.Uninstall(savedState);
        }
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // The scripts are looked for beside this assembly, so they must be installed into the
            // same folder.
            System.IO.FileInfo exeFile = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            ImageGeter.IeMenu.FileCollection fc = new ImageGeter.IeMenu.FileCollection(exeFile.Directory);
            foreach (ImageGeter.IeMenu.FileData dt in fc.Datas)
            {
                if (dt.Default)
                {
                    // Scripts not marked Default are read but not registered.
                    dt.SetRegistry();
                }
            }
        }
    }
}
