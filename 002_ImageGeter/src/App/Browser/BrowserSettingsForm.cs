/*
 * Builds an options dialog on top of SettingsForm with six pages: settings location, browser, IE
 * menu, connection, view and file. It moves values between their controls and the shared
 * application settings. The constructor lays out the controls, registers one binding per setting
 * name on a binder keyed to the AppSettings type, and then loads. Loading picks the portable or
 * standard radio from whether the user setting file sits beside the executing assembly, loads the
 * menu entries and binds the current settings. When OK is accepted, OnApplied writes the form
 * back, saves, registers the checked menu entries, and creates or deletes the setting file to
 * match the chosen location.
 */
namespace App.Browser {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// ブラウザに関する設定を行うフォームを表します。
    /// </summary>
    internal class BrowserSettingsForm : App.Settings.SettingsForm {
        /// <summary>
        /// Links setting names on the AppSettings type to the controls that edit them; it is filled
        /// in InitializeBindings and used by both LoadSettings and SaveSettings, so it must exist
        /// before either runs.
        /// </summary>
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
        /// <summary>
        /// LoadSettings checks exactly one of this pair, and SaveSettings compares the checked one
        /// with the file on disk to decide whether to create or delete the setting file.
        /// </summary>
        private RadioButton _PortableSettingRadio;
        private RadioButton _StandardSettingRadio;
        /// <summary>
        /// These SettingPage fields are never named elsewhere; the base form finds them by
        /// reflecting over this type's instance fields, so a page shows in the tree only because it
        /// is stored in a field of type SettingPage.
        /// </summary>
        private App.Settings.SettingPage _BrowserPage;
        private App.Settings.SettingPage _MenuPage;
        private App.Settings.SettingPage _ConnectionPage;
        private App.Settings.SettingPage _ViewPage;
        private App.Settings.SettingPage _FilePage;
        private App.Settings.SettingPage _SettingFilePage;

        /// <summary>
        /// 新しくこのフォームのインスタンスを生成し、現在の設定を読み込みます。
        /// </summary>
        public BrowserSettingsForm() {
            // The order matters: the bindings refer to controls created by InitializeComponent,
            // and LoadSettings needs the binder built by InitializeBindings.
            InitializeComponent();
            InitializeBindings();
            LoadSettings();
        }

        private void InitializeBindings() {
            // Setting names are plain strings tied to the AppSettings type passed here, so they
            // must be kept in step with that type by hand.
            _Binder = new global::Settings3.SettingsBinder2( typeof( global::Model.AppSettings ) );
            // A RadioPairBinding takes its two buttons in a fixed order, first radioButton1 then
            // radioButton2; the viewer and preview pairs below follow the same pattern.
            _Binder.Add( new global::Settings3.SettingsBinder2.RadioPairBinding( "DefaultBrowser", radioButton1, radioButton2 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.TextBoxBinding( "BrowserPath", _BrowserPathText ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.RadioPairBinding( "DefaultImageViewer", radioButton3, radioButton4 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.TextBoxBinding( "BrowserImageViewerPath", textBox2 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.CheckBoxBinding( "ConnectionAutoBalanser", checkBox1 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.NumericBinding<int>( "TotalConnectionCount", numericUpDown1 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.NumericBinding<int>( "MaxConnectionsPerSite", numericUpDown2 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.RadioPairBinding( "PreviewMouseClickMenu", radioButton5, radioButton6 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.NumericBinding<int>( "ThumbnailSize", numericUpDown3 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.CheckBoxBinding( "ShowListWithoutQueue", checkBox2 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.CheckBoxBinding( "ToolBarTextVisible", checkBox3 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.CheckBoxBinding( "InTasktryEnable", checkBox4 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.NumericBinding<int>( "ItemRefreashInterval", numericUpDown4 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.CheckBoxBinding( "DeleteToGarbagebox", checkBox5 ) );
            _Binder.Add( new global::Settings3.SettingsBinder2.NumericBinding<int>( "AutoSaveFileCount", numericUpDown5 ) );
            // The button and value arrays are parallel by index: radioButton7 stands for Text,
            // radioButton8 for ExportCsv and radioButton9 for ExportXml, so reordering one array
            // without the other would swap the formats.
            _Binder.Add( new global::Settings3.SettingsBinder2.RadioGroupBinding<global::Model.ExportKind>( "GetFileSaveType", new RadioButton[] { radioButton7, radioButton8, radioButton9 }, new global::Model.ExportKind[] { global::Model.ExportKind.Text, global::Model.ExportKind.ExportCsv, global::Model.ExportKind.ExportXml } ) );
        }

        /// <summary>
        /// ＯＫ で設定を保存します。
        /// </summary>
        protected override void OnApplied( EventArgs e ) {
            // Saving runs before base.OnApplied raises Applied, so handlers of that event see the
            // settings already written.
            SaveSettings();
            base.OnApplied( e );
        }

        /// <summary>
        /// Writes the chosen path into the viewer text box only when the dialog returns OK; on
        /// cancel the box keeps its text, and the dialog is disposed in both cases.
        /// </summary>
        private void SelectViewer( object sender, EventArgs e ) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "プログラムファイル(*.exe)|*.exe";
            dialog.Title = "画像の表示を行うビューアを指定してください";
            if( dialog.ShowDialog( this ) == DialogResult.OK ) {
                textBox2.Text = dialog.FileName;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Places a control at (x, y) with the given width inside parent and returns it, so callers
        /// can chain a Click handler or a Height; a null text leaves the control's own text
        /// untouched.
        /// </summary>
        private static T Put<T>( T control, Control parent, int x, int y, int width, string text ) where T : Control {
            control.Location = new System.Drawing.Point( x, y );
            control.Width = width;
            if( text != null ) {
                control.Text = text;
            }
            parent.Controls.Add( control );
            return control;
        }

        /// <summary>
        /// Puts a 240-pixel label at x 8 and the number box at x 256 on one row, with the label 3
        /// pixels lower to line up with the box text; for example, the refresh-interval row allows
        /// 100 to 600000 in steps of 100.
        /// </summary>
        private static NumericUpDown PutNumber( NumericUpDown control, Control parent, int y, string text, int min, int max, int step ) {
            Put( new Label(), parent, 8, y + 3, 240, text );
            Put( control, parent, 256, y, 96, null );
            control.Minimum = min;
            control.Maximum = max;
            control.Increment = step;
            return control;
        }

        /// <summary>
        /// Creates the SettingPage through ref so the caller's field is assigned, links it to the
        /// panel, and adds the panel to this form's Controls, where the base form's OnLoad later
        /// finds it and moves it into the page area.
        /// </summary>
        private App.Settings.PagePanel NewPage( App.Settings.PagePanel panel, ref App.Settings.SettingPage page, string title ) {
            page = new App.Settings.SettingPage();
            page.Title = title;
            page.Page = panel;
            Controls.Add( panel );
            return panel;
        }

        /// <summary>
        /// Builds the six pages in tree-field order (settings location, browser, IE menu,
        /// connection, view, file), each a PagePanel filled through Put and PutNumber, and attaches
        /// hints to the portable radio and the menu list.
        /// </summary>
        private void InitializeComponent() {
            _BrowseBrowserButton = new Button(); _BrowserPathText = new TextBox(); radioButton1 = new RadioButton(); radioButton2 = new RadioButton();
            button2 = new Button(); textBox2 = new TextBox(); radioButton3 = new RadioButton(); radioButton4 = new RadioButton();
            _MenuEntryList = new global::MenuExtensionsUi.MenuEntryListControl();
            checkBox1 = new CheckBox(); numericUpDown1 = new NumericUpDown(); numericUpDown2 = new NumericUpDown();
            radioButton5 = new RadioButton(); radioButton6 = new RadioButton(); numericUpDown3 = new NumericUpDown();
            checkBox2 = new CheckBox(); checkBox3 = new CheckBox(); checkBox4 = new CheckBox(); numericUpDown4 = new NumericUpDown();
            checkBox5 = new CheckBox(); numericUpDown5 = new NumericUpDown(); radioButton7 = new RadioButton(); radioButton8 = new RadioButton(); radioButton9 = new RadioButton();
            _PortableSettingRadio = new RadioButton(); _StandardSettingRadio = new RadioButton();
            SuspendLayout();
            // 
            // _SettingFilePage (pagePanel1)
            // 
            App.Settings.PagePanel page = NewPage( pagePanel1 = new App.Settings.PagePanel(), ref _SettingFilePage, "設定の保存場所" );
            GroupBox group = Put( new GroupBox(), page, 0, 0, 552, "設定とデータの保存場所 (次回の起動から有効)" );
            group.Height = 80;
            Put( _StandardSettingRadio, group, 16, 20, 520, "標準 (ユーザーごとのフォルダに保存する)" );
            Put( _PortableSettingRadio, group, 16, 48, 520, "ポータブル (実行ファイルのフォルダに保存する)" );
            SetHint( _PortableSettingRadio, "実行ファイルと同じフォルダに usersetting.ini を置き、設定とデータをそのフォルダに保存します。" );
            // 
            // _BrowserPage
            // 
            page = NewPage( new App.Settings.PagePanel(), ref _BrowserPage, "ブラウザ" );
            group = Put( new GroupBox(), page, 0, 0, 552, "画像を開くブラウザ" );
            group.Height = 104;
            Put( radioButton1, group, 16, 20, 520, "既定のブラウザを使う" );
            Put( radioButton2, group, 16, 44, 520, "次のブラウザを使う" );
            Put( _BrowserPathText, group, 32, 72, 400, null );
            Put( _BrowseBrowserButton, group, 440, 70, 96, "参照..." ).Click += new EventHandler( SelectBrowser );
            group = Put( new GroupBox(), page, 0, 112, 552, "画像ビューア" );
            group.Height = 104;
            Put( radioButton3, group, 16, 20, 520, "既定の画像ビューアを使う" );
            Put( radioButton4, group, 16, 44, 520, "次の画像ビューアを使う" );
            Put( textBox2, group, 32, 72, 400, null );
            Put( button2, group, 440, 70, 96, "参照..." ).Click += new EventHandler( SelectViewer );
            // 
            // _MenuPage
            // 
            page = NewPage( new App.Settings.PagePanel(), ref _MenuPage, "IE メニュー" );
            Put( new Label(), page, 0, 0, 552, "Internet Explorer の右クリック メニューに追加する項目" );
            Put( _MenuEntryList, page, 0, 24, 552, null ).Height = 256;
            SetHint( _MenuEntryList, "チェックした項目を Internet Explorer のメニューに登録します。" );
            // 
            // _ConnectionPage
            // 
            page = NewPage( new App.Settings.PagePanel(), ref _ConnectionPage, "接続" );
            PutNumber( numericUpDown1, page, 0, "全体の最大接続数", 1, 256, 1 );
            PutNumber( numericUpDown2, page, 32, "サイトごとの最大接続数", 0, 256, 1 );
            Put( checkBox1, page, 8, 64, 520, "接続数を自動で調整する" );
            // 
            // _ViewPage
            // 
            page = NewPage( new App.Settings.PagePanel(), ref _ViewPage, "表示" );
            group = Put( new GroupBox(), page, 0, 0, 552, "プレビュー" );
            group.Height = 72;
            Put( radioButton5, group, 16, 20, 520, "ダブルクリックで表示する" );
            Put( radioButton6, group, 16, 44, 520, "クリックで表示する" );
            PutNumber( numericUpDown3, page, 84, "サムネイルの大きさ (ピクセル)", 16, 1024, 1 );
            PutNumber( numericUpDown4, page, 116, "一覧の更新間隔 (ミリ秒)", 100, 600000, 100 );
            Put( checkBox2, page, 8, 148, 520, "完了した項目を一覧に表示しない" );
            Put( checkBox3, page, 8, 172, 520, "ツールバーに文字を表示する" );
            Put( checkBox4, page, 8, 196, 520, "最小化したときタスク トレイに入れる" );
            // 
            // _FilePage
            // 
            page = NewPage( new App.Settings.PagePanel(), ref _FilePage, "ファイル" );
            Put( checkBox5, page, 8, 0, 520, "削除したファイルをごみ箱に移す" );
            PutNumber( numericUpDown5, page, 28, "取得一覧を自動保存するファイル数 (0 で無効)", 0, 1000000, 10 );
            group = Put( new GroupBox(), page, 0, 64, 552, "取得一覧の保存形式" );
            group.Height = 96;
            Put( radioButton7, group, 16, 20, 520, "テキスト" );
            Put( radioButton8, group, 16, 44, 520, "CSV" );
            Put( radioButton9, group, 16, 68, 520, "XML" );
            // 
            // BrowserSettingsForm
            // 
            Name = "BrowserSettingsForm";
            Text = "オプション";
            ResumeLayout( false );
        }

        /// <summary>
        /// 現在の設定をフォームに読み込みます。
        /// </summary>
        private void LoadSettings() {
            // Portable mode is inferred only from whether the user setting file exists in the
            // executing assembly's folder; its content is not read here.
            FileInfo assembly_file = new FileInfo( Assembly.GetExecutingAssembly().Location );
            DirectoryInfo directory = assembly_file.Directory;
            if( File.Exists( Path.Combine( directory.FullName, global::Core.AppPaths.UserSettingFile ) ) ) {
                _PortableSettingRadio.Checked = true;
            }
            else {
                _StandardSettingRadio.Checked = true;
            }
            _MenuEntryList.LoadEntries();
            // Bind receives the live AppContext settings object once, from the constructor, after
            // the radio choice and menu entries are in place.
            _Binder.Bind( global::Core.AppContext.Settings );
        }

        /// <summary>
        /// フォームの内容を設定に反映して保存します。
        /// </summary>
        private void SaveSettings() {
            // Load is called on the binder with the same settings object before Save, so anything
            // it changes on that object is part of what Save writes.
            _Binder.Load( global::Core.AppContext.Settings );
            global::Core.AppContext.Settings.Save();
            // Menu registration runs after the settings are saved and does not go through the
            // binder.
            _MenuEntryList.RegisterCheckedEntries();

            FileInfo assembly_file = new FileInfo( Assembly.GetExecutingAssembly().Location );
            DirectoryInfo directory = assembly_file.Directory;
            // The existence check is taken once before any change, so at most one of the two
            // branches below can run.
            string setting_path = Path.Combine( directory.FullName, global::Core.AppPaths.UserSettingFile );
            bool exists = File.Exists( setting_path );
            // Only a mismatch acts: standard chosen with the file present deletes it, and portable
            // chosen with the file absent creates it empty. Switching from portable to standard
            // removes the file, while pressing OK again unchanged does nothing; the group label
            // says the change takes effect on the next launch.
            if( exists && _StandardSettingRadio.Checked ) {
                File.Delete( setting_path );
            }
            if( !exists && _PortableSettingRadio.Checked ) {
                File.WriteAllText( setting_path, string.Empty );
            }
        }

        /// <summary>
        /// Same flow as SelectViewer, but for the browser path box, disposing the dialog on both
        /// the cancel and OK paths.
        /// </summary>
        private void SelectBrowser( object sender, EventArgs e ) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "プログラムファイル(*.exe)|*.exe";
            dialog.Title = "画像の表示を行うブラウザを指定してください";
            DialogResult result = dialog.ShowDialog( this );
            if( result != DialogResult.OK ) {
                dialog.Dispose();
                return;
            }
            _BrowserPathText.Text = dialog.FileName;
            dialog.Dispose();
        }

        /// <summary>
        /// リソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ アセットとアンマネージ アセットを破棄する場合に true。マネージ アセットのみを破棄する場合は false。</param>
        protected override void Dispose( bool disposing ) {
            // Only the components container is released here before the base form's disposal.
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
