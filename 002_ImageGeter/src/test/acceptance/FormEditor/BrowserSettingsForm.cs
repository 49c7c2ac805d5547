namespace App.Browser {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// ブラウザに関する設定を行うフォームを表します。
    /// </summary>
    internal class BrowserSettingsForm : App.Settings.SettingsForm {
        private global::Settings3.SettingsBinder2 _Binder;
        private System.ComponentModel.IContainer components = null;
        private Button _BrowseBrowserButton;
        private TextBox _BrowserPathText;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private Button button2;
        private TextBox textBox2;
        private RadioButton radioButton3;
        private RadioButton radioButton4;
        private global::MenuExtensionsUi.MenuEntryListControl _MenuEntryList;
        private CheckBox checkBox1;
        private NumericUpDown numericUpDown1;
        private NumericUpDown numericUpDown2;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private NumericUpDown numericUpDown3;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private NumericUpDown numericUpDown4;
        private CheckBox checkBox5;
        private NumericUpDown numericUpDown5;
        private RadioButton radioButton7;
        private RadioButton radioButton8;
        private RadioButton radioButton9;
        private App.Settings.PagePanel pagePanel1;
        private RadioButton _PortableSettingRadio;
        private RadioButton _StandardSettingRadio;

        /// <summary>
        /// 現在の設定をフォームに読み込みます。
        /// </summary>
        private void LoadSettings() {
            FileInfo assembly_file = new FileInfo( Assembly.GetExecutingAssembly().Location );
            DirectoryInfo directory = assembly_file.Directory;
            if( File.Exists( Path.Combine( directory.FullName, "usersetting.ini" ) ) ) {
                _PortableSettingRadio.Checked = true;
            }
            else {
                _StandardSettingRadio.Checked = true;
            }
            _MenuEntryList.LoadEntries();
            _Binder.Bind( (object)global::Core.AppContext.Settings );
        }

        /// <summary>
        /// フォームの内容を設定に反映して保存します。
        /// </summary>
        private void SaveSettings() {
            _Binder.Load( global::Core.AppContext.Settings );
            global::Core.AppContext.Settings.Save();
            _MenuEntryList.RemoveCheckedEntries();

            FileInfo assembly_file = new FileInfo( Assembly.GetExecutingAssembly().Location );
            DirectoryInfo directory = assembly_file.Directory;
            string setting_path = Path.Combine( directory.FullName, "usersetting.ini" );
            bool exists = File.Exists( setting_path );
            if( exists && _StandardSettingRadio.Checked ) {
                File.Delete( setting_path );
            }
            if( !exists && _PortableSettingRadio.Checked ) {
                File.WriteAllText( setting_path, string.Empty );
            }
        }

        private void SelectBrowser( object sender, EventArgs e ) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "プログラムファイル(*.exe)|*.exe";
            dialog.Title = "画像の表示を行うブラウザを指定してください";
            DialogResult result = dialog.ShowDialog( this );
            if( result != DialogResult.OK ) {
                return;
            }
            _BrowserPathText.Text = dialog.FileName;
        }

        /// <summary>
        /// リソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ アセットとアンマネージ アセットを破棄する場合に true。マネージ アセットのみを破棄する場合は false。</param>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
