/*
 * Provides a base settings dialog with a page tree on the left, the current page and its title on
 * the right, a hint panel below, and OK, Cancel, Help and wizard buttons. Derived forms store
 * SettingPage objects in fields and add their PagePanels to the form. On load the panels move into
 * the page area, the tree is built by reflecting over those fields, the first page with a panel is
 * shown, and nodes marked ExpandOnLoad are expanded. Selecting a node brings its panel forward,
 * marks it active with a bold font and selected image, and clears the hint. OK raises Applying,
 * which may cancel, then Applied; Cancel raises Canceled, and both set DialogResult.
 */
namespace App.Settings {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// 設定を行うフォームを表します。
    /// </summary>
    [ProvideProperty("Hint", typeof(Control))]
    internal partial class SettingsForm : System.Windows.Forms.Form, IExtenderProvider {
        private const string CATEGORY_TREE = "ツリー";
        private const string CATEGORY_WINDOW_STYLE = "ウィンドウ スタイル";
        private const string CATEGORY_PAGE = "設定ページ";

        /// <summary>
        /// Backing delegates for the Applying and Canceled events, whose add and remove accessors
        /// are declared further down.
        /// </summary>
        private CancelEventHandler _Applying;
        private EventHandler _Canceled;
        private System.Collections.Generic.List<PageEntry> _TreeNodes;
        /// <summary>
        /// The panel currently in front; it is null until OnLoad selects the first page, and
        /// SelectSettingPage and the wizard compare against it to know where the user is.
        /// </summary>
        private PagePanel _CurrentPage;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _Wizard;
        private System.Windows.Forms.Button _OK;
        private System.Windows.Forms.Button _Cancel;
        private System.Windows.Forms.Panel _HelpButtonPanel;
        private System.Windows.Forms.Button _Help;
        private System.Windows.Forms.Panel _PagePanel;
        private System.Windows.Forms.TextBox _SettingHintText;
        private System.Windows.Forms.Panel _MainPanel;
        private SettingTree _SettingTree;
        private System.Windows.Forms.Panel _HintPanel;
        private System.Windows.Forms.Panel _UnderLinePanel;
        private System.Windows.Forms.Label _PageTitle;

        /// <summary>
        /// フォームの設定が完了した場合に発生するイベント
        /// </summary>
        public event EventHandler Applied = null;

        /// <summary>
        /// フォームの設定が完了した場合に発生するイベント
        /// </summary>
        protected virtual void OnApplied( EventArgs e ) {
            // Raised from CompleteSettingPage only after no Applying handler cancelled; derived
            // forms override this to save before calling the base.
            if( Applied != null ) {
                Applied( this, e );
            }
        }

        /// <summary>
        /// 設定ツリーの開いた要素に使用するイメージのリスト内インデックスを取得または設定します。
        /// </summary>
        [
        Category( CATEGORY_TREE ),
        DefaultValue( 1 ),
        TypeConverter( typeof( ImageIndexConverter ) ),
        Editor( "System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof( System.Drawing.Design.UITypeEditor ) )
        ]
        public int ExpandedImageIndex {
            // These three image index properties store nothing themselves and forward to the tree;
            // their defaults 1, 2 and 3 match the tree's own initial values, while the collapsed
            // index 0 is set only on the tree directly.
            get {
                return _SettingTree.ExpandedImageIndex;
            }
            set {
                _SettingTree.ExpandedImageIndex = value;
            }
        }

        /// <summary>
        /// 設定ツリーのページ要素に使用するイメージのリスト内インデックスを取得または設定します。
        /// </summary>
        [
        Category( CATEGORY_TREE ),
        DefaultValue( 2 ),
        TypeConverter( typeof( ImageIndexConverter ) ),
        Editor( "System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof( System.Drawing.Design.UITypeEditor ) )
        ]
        public int PageImageIndex {
            get {
                return _SettingTree.PageImageIndex;
            }
            set {
                _SettingTree.PageImageIndex = value;
            }
        }

        /// <summary>
        /// 設定ツリーの選択された要素に使用するイメージのリスト内インデックスを取得または設定します。
        /// </summary>
        [
        Category( CATEGORY_TREE ),
        DefaultValue( 3 ),
        TypeConverter( typeof( ImageIndexConverter ) ),
        Editor( "System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof( System.Drawing.Design.UITypeEditor ) )
        ]
        public int SelectedImageIndex {
            get {
                return _SettingTree.SelectedImageIndex;
            }
            set {
                _SettingTree.SelectedImageIndex = value;
            }
        }

        private bool _ShowSettingTree = true;

        private bool _ShowHintPanel = true;
        /// <summary>
        /// ヒント パネルの表示を行うかを示す値を取得または設定します。
        /// </summary>
        [
        Category( CATEGORY_WINDOW_STYLE ),
        DefaultValue( true )
        ]
        public bool HintPanelVisible {
            get {
                return _ShowHintPanel;
            }
            set {
                // Only a real change touches the panel, so the field and _HintPanel.Visible stay
                // in step; both start out true.
                if( _ShowHintPanel != value ) {
                    _ShowHintPanel = value;
                    _HintPanel.Visible = _ShowHintPanel;
                }
            }
        }

        private bool _ShowWizard = false;
        /// <summary>
        /// 設定ウィザード ボタンの表示を行うかを示す値を取得または設定します。
        /// </summary>
        [
        Category( CATEGORY_WINDOW_STYLE ),
        DefaultValue( false )
        ]
        public bool WizardButtonVisible {
            get {
                return _ShowWizard;
            }
            set {
                // Same pattern as HintPanelVisible; false here matches the button being hidden in
                // InitializeComponent, so the wizard stays off until a derived form turns it on.
                if( _ShowWizard != value ) {
                    _ShowWizard = value;
                    _Wizard.Visible = _ShowWizard;
                }
            }
        }
        
        /// <summary>
        /// フォントを取得または設定します。設定ツリーにも同じフォントを設定します。
        /// </summary>
        public override Font Font {
            get {
                return base.Font;
            }
            set {
                // Passing the font on lets the tree derive its bold variant from the form font;
                // see SettingTree.Font.
                base.Font = value;
                _SettingTree.Font = value;
            }
        }

        private bool _IsOpen = true;
        /// <summary>
        /// このフォームが開いているかどうかを示す値を取得します。
        /// </summary>
        [Browsable( false ), DefaultValue( true )]
        public bool IsOpen {
            get {
                return _IsOpen;
            }
            private set {
                // The OK and Cancel paths set this to false, and only the constructor sets it to
                // true.
                _IsOpen = value;
            }
        }

        /// <summary>
        /// 新しくこのフォームのインスタンスを生成します。
        /// </summary>
        public SettingsForm () {
            // InitializeComponent runs first so that the controls the window-style properties
            // forward to already exist.
            InitializeComponent();
            _TreeNodes = new System.Collections.Generic.List<PageEntry>();
            _ShowSettingTree = true;
            _ShowHintPanel = true;
            _ShowWizard = false;
			IsOpen = true;
        }

        /// <summary>
        /// 設定ツリーの子要素を作成します。
        /// </summary>
        protected void RefreshTree() {
            // The inner call clears the root nodes and returns the top-level pages. The outer call
            // then adds a node for each enabled one, and each node builds its own children.
            CreateChildNode( _SettingTree.Nodes, CreateChildNode( _SettingTree.Nodes ), _SettingTree );
        }

        /// <summary>
        /// Starts from a fully collapsed tree and walks it breadth-first, expanding every node
        /// whose page has ExpandOnLoad set and refreshing every node's image and font, including
        /// the active state set by the earlier selection.
        /// </summary>
        private void ShrinkFirstNode() {
            _SettingTree.CollapseAll();

            System.Collections.Generic.Queue<SettingTreeNode> nodes = new System.Collections.Generic.Queue<SettingTreeNode>();
            foreach( SettingTreeNode node in _SettingTree.Nodes ) {
                nodes.Enqueue( node );
            }

            while( nodes.Count != 0 ) {
                SettingTreeNode current = nodes.Dequeue();

                if( current.Data.ExpandOnLoad ) {
                    current.Expand();
                }

                current.UpdateAppearance();

                foreach( SettingTreeNode child in current.Nodes ) {
                    nodes.Enqueue( child );
                }
            }
        }

        /// <summary>
        /// OnLoad イベントを発生させます。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad (EventArgs e) {
            // The order matters: panels must be moved and the tree built before a page can be
            // found, and ShrinkFirstNode refreshes appearance after the selection has marked the
            // active node. With _CurrentPage still null, SelectPage shows the first node in tree
            // order that has a panel.
            DeliveryTreeParentPageToChildPage();
            SelectPage( _CurrentPage );
            ShrinkFirstNode();
            base.OnLoad( e );
        }

        /// <summary>
        /// Both handlers are attached by SetHint, so focus and mouse entry show the same hint text.
        /// </summary>
        private void ShowHintOnEnter( object sender, EventArgs e ) {
            ShowHint( (Control)sender );
        }

        private void ShowHintOnMouseEnter ( object sender, EventArgs e ) {
            ShowHint( (Control)sender );
        }

        /// <summary>
        /// OK path: an Applying handler may set Cancel to keep the dialog open with nothing
        /// applied; otherwise Applied is raised and the dialog closes.
        /// </summary>
        private void CompleteSettingPage ( object sender, EventArgs e ) {
            CancelEventArgs cancelArgs = new CancelEventArgs();
			OnApplying( cancelArgs );

			if ( cancelArgs.Cancel )
			    return;

            OnApplied( EventArgs.Empty );

            // Setting DialogResult closes a modal dialog by itself; a modeless one does not close
            // that way, hence the explicit Close below.
            DialogResult = DialogResult.OK;
            IsOpen = false;
            if( Modal == false ) {
                Close();
            }
        }

        private void StartWizard ( object sender, EventArgs e ) {
            // The wizard button moves to the next page in tree order, wrapping at the end; see
            // ShowNextPage.
            ShowNextPage( e );
        }

        /// <summary>
        /// コントロールが拡張プロパティ プロバイダによって拡張可能かどうかを取得する値を示します。
        /// </summary>
        /// <param name="extendee"></param>
        /// <returns></returns>
        public bool CanExtend (object extendee) {
            // Part of IExtenderProvider for the Hint property declared by ProvideProperty;
            // anything that is not a Control is refused.
            if( !( extendee is Control ) )
                return false;

            Control extend_control = (Control)extendee;

            // A control that cannot take focus and also implements UnselectableControl gets no
            // hint; a selectable control that implements it is still extended.
            if( extend_control.CanSelect == false && extend_control is UnselectableControl )
                return false;

            // The search starts at the parent, so a PagePanel itself qualifies only if it sits
            // inside another PagePanel; for example, a check box in a group box on a page
            // qualifies through the group box's parent.
            extend_control = extend_control.Parent;
            while( extend_control != null ) {
                if( extend_control is PagePanel )
                    return true;
                extend_control = extend_control.Parent;
            }

            return false;
        }

        /// <summary>
        /// リソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ アセットとアンマネージ アセットを破棄する場合に true。マネージ アセットのみを破棄する場合は false。</param>
        protected override void Dispose( bool disposing ) {
            // Only the components container is released here before the base form's disposal.
            if( disposing ) {
                if( components != null ) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent () {
            // Layout-only panels, the splitter and the separator labels are locals; only controls
            // used after construction are kept in fields.
            System.Windows.Forms.Panel _BottomPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel _ButtonPanel = new System.Windows.Forms.Panel();
            this._Wizard = new System.Windows.Forms.Button();
            this._OK = new System.Windows.Forms.Button();
            this._Cancel = new System.Windows.Forms.Button();
            this._HelpButtonPanel = new System.Windows.Forms.Panel();
            this._Help = new System.Windows.Forms.Button();
            System.Windows.Forms.Panel _SettingPanel = new System.Windows.Forms.Panel();
            this._PageTitle = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _PageLine1 = new System.Windows.Forms.Label();
            this._PagePanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Splitter _CenterSplitter = new System.Windows.Forms.Splitter();
            this._HintPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _PageLine2 = new System.Windows.Forms.Label();
            this._SettingHintText = new System.Windows.Forms.TextBox();
            this._MainPanel = new System.Windows.Forms.Panel();
            this._UnderLinePanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label _PageLine3 = new System.Windows.Forms.Label();
            this._SettingTree = new SettingTree();
            _BottomPanel.SuspendLayout();
            _ButtonPanel.SuspendLayout();
            this._HelpButtonPanel.SuspendLayout();
            _SettingPanel.SuspendLayout();
            this._HintPanel.SuspendLayout();
            this._MainPanel.SuspendLayout();
            this._UnderLinePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _BottomPanel
            // 
            _BottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            _BottomPanel.Controls.Add(_ButtonPanel);
            _BottomPanel.Controls.Add(this._HelpButtonPanel);
            _BottomPanel.Location = new System.Drawing.Point(8, 425);
            _BottomPanel.Name = "_BottomPanel";
            _BottomPanel.Size = new System.Drawing.Size(776, 32);
            _BottomPanel.TabIndex = 6;
            // 
            // _ButtonPanel
            // 
            _ButtonPanel.Controls.Add(this._Wizard);
            _ButtonPanel.Controls.Add(this._OK);
            _ButtonPanel.Controls.Add(this._Cancel);
            _ButtonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ButtonPanel.Location = new System.Drawing.Point(0, 0);
            _ButtonPanel.Name = "_ButtonPanel";
            _ButtonPanel.Size = new System.Drawing.Size(648, 32);
            _ButtonPanel.TabIndex = 4;
            // 
            // _Wizard
            // 
            this._Wizard.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._Wizard.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._Wizard.Location = new System.Drawing.Point(0, 8);
            this._Wizard.Name = "_Wizard";
            this._Wizard.Size = new System.Drawing.Size(120, 24);
            this._Wizard.TabIndex = 2;
            this._Wizard.Text = "設定ウィザード";
            this._Wizard.Visible = false;
            this._Wizard.Click += new EventHandler( StartWizard );
            // 
            // _OK
            // 
            this._OK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this._OK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._OK.Location = new System.Drawing.Point(400, 8);
            this._OK.Name = "_OK";
            this._OK.Size = new System.Drawing.Size(120, 24);
            this._OK.TabIndex = 0;
            this._OK.Text = "ＯＫ";
            // OK has no DialogResult of its own; CompleteSettingPage sets one only when Applying
            // is not cancelled, and Enter through AcceptButton follows the same path.
            this._OK.Click += new EventHandler( CompleteSettingPage );
            // 
            // _Cancel
            // 
            this._Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            // Cancel carries its own DialogResult and is also the form's CancelButton, so Escape
            // cancels too; its Click handler still raises Canceled.
            this._Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._Cancel.Location = new System.Drawing.Point(528, 8);
            this._Cancel.Name = "_Cancel";
            this._Cancel.Size = new System.Drawing.Size(120, 24);
            this._Cancel.TabIndex = 1;
            this._Cancel.Text = "キャンセル";
            this._Cancel.Click += new EventHandler(CancelSettingPage);
            // 
            // _HelpButtonPanel
            // 
            this._HelpButtonPanel.Controls.Add( this._Help );
            this._HelpButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this._HelpButtonPanel.Location = new System.Drawing.Point(648, 0);
            this._HelpButtonPanel.Name = "_HelpButtonPanel";
            this._HelpButtonPanel.Size = new System.Drawing.Size(128, 32);
            this._HelpButtonPanel.TabIndex = 3;
            // 
            // _Help
            // 
            this._Help.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this._Help.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._Help.Location = new System.Drawing.Point(8, 8);
            this._Help.Name = "_Help";
            this._Help.Size = new System.Drawing.Size(120, 24);
            this._Help.TabIndex = 2;
            this._Help.Text = "ヘルプ";
            // 
            // _SettingPanel
            // 
            _SettingPanel.Controls.Add( this._PagePanel );
            _SettingPanel.Controls.Add( this._PageTitle );
            _SettingPanel.Controls.Add(_PageLine1);
            _SettingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _SettingPanel.Location = new System.Drawing.Point(192, 0);
            _SettingPanel.Name = "_SettingPanel";
            _SettingPanel.Size = new System.Drawing.Size(584, 314);
            _SettingPanel.TabIndex = 7;
            // 
            // _PageTitle
            // 
            this._PageTitle.AutoSize = true;
            this._PageTitle.Location = new System.Drawing.Point( 8, 0 );
            this._PageTitle.Name = "_PageTitle";
            this._PageTitle.Size = new System.Drawing.Size(29, 12);
            this._PageTitle.TabIndex = 4;
            this._PageTitle.Text = "設定";
            // 
            // _PageLine1
            // 
            _PageLine1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _PageLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _PageLine1.Location = new System.Drawing.Point( 16, 8 );
            _PageLine1.Name = "_PageLine1";
            _PageLine1.Size = new System.Drawing.Size(560, 2);
            _PageLine1.TabIndex = 3;
            // 
            // _PagePanel
            // 
            this._PagePanel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            // This panel is the container OnLoad fills with the derived form's PagePanels, each of
            // which docks to fill it.
            this._PagePanel.Location = new System.Drawing.Point(16, 24);
            this._PagePanel.Name = "_PagePanel";
            this._PagePanel.Size = new System.Drawing.Size(560, 284);
            this._PagePanel.TabIndex = 7;
            // 
            // _CenterSplitter
            // 
            _CenterSplitter.Location = new System.Drawing.Point(184, 0);
            _CenterSplitter.Name = "_CenterSplitter";
            _CenterSplitter.Size = new System.Drawing.Size(8, 412);
            _CenterSplitter.TabIndex = 1;
            _CenterSplitter.TabStop = false;
            // 
            // _HintPanel
            // 
            this._HintPanel.Controls.Add( label1 );
            this._HintPanel.Controls.Add(_PageLine2);
            this._HintPanel.Controls.Add(this._SettingHintText);
            this._HintPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._HintPanel.Location = new System.Drawing.Point(192, 314);
            this._HintPanel.Name = "_HintPanel";
            this._HintPanel.Size = new System.Drawing.Size(584, 96);
            this._HintPanel.TabIndex = 9;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(8, 8);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(30, 12);
            label1.TabIndex = 7;
            label1.Text = "ヒント";
            // 
            // _PageLine2
            // 
            _PageLine2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _PageLine2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _PageLine2.Location = new System.Drawing.Point(16, 16);
            _PageLine2.Name = "_PageLine2";
            _PageLine2.Size = new System.Drawing.Size(560, 2);
            _PageLine2.TabIndex = 8;
            // 
            // _SettingHintText
            // 
            this._SettingHintText.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this._SettingHintText.BackColor = System.Drawing.SystemColors.Info;
            this._SettingHintText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._SettingHintText.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this._SettingHintText.ForeColor = System.Drawing.SystemColors.HotTrack;
            this._SettingHintText.Location = new System.Drawing.Point(16, 32);
            this._SettingHintText.Multiline = true;
            this._SettingHintText.Name = "_SettingHintText";
            this._SettingHintText.ReadOnly = true;
            this._SettingHintText.Size = new System.Drawing.Size(560, 56);
            this._SettingHintText.TabIndex = 6;
            this._SettingHintText.TabStop = false;
            // 
            // _MainPanel
            // 
            this._MainPanel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            // Docked children are laid out from the back of the z-order, so the tree (added last,
            // docked left) is placed first, then the splitter, then the bottom-docked underline
            // and hint panels, and the settings panel fills what remains.
            this._MainPanel.Controls.Add(_SettingPanel);
            this._MainPanel.Controls.Add(this._HintPanel);
            this._MainPanel.Controls.Add( this._UnderLinePanel );
            this._MainPanel.Controls.Add( _CenterSplitter );
            this._MainPanel.Controls.Add( this._SettingTree );
            this._MainPanel.Location = new System.Drawing.Point(8, 13);
            this._MainPanel.Name = "_MainPanel";
            this._MainPanel.Size = new System.Drawing.Size(776, 412);
            this._MainPanel.TabIndex = 5;
            // 
            // _UnderLinePanel
            // 
            this._UnderLinePanel.Controls.Add(_PageLine3);
            this._UnderLinePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._UnderLinePanel.Location = new System.Drawing.Point(192, 410);
            this._UnderLinePanel.Name = "_UnderLinePanel";
            this._UnderLinePanel.Size = new System.Drawing.Size(584, 2);
            this._UnderLinePanel.TabIndex = 10;
            // 
            // _PageLine3
            // 
            _PageLine3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _PageLine3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _PageLine3.Location = new System.Drawing.Point(8, 0);
            _PageLine3.Name = "_PageLine3";
            _PageLine3.Size = new System.Drawing.Size(568, 2);
            _PageLine3.TabIndex = 5;
            // 
            // _SettingTree
            // 
            this._SettingTree.CollapsedImageIndex = 0;
            this._SettingTree.Dock = System.Windows.Forms.DockStyle.Left;
            this._SettingTree.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            this._SettingTree.Location = new System.Drawing.Point(0, 0);
            this._SettingTree.Name = "_SettingTree";
            this._SettingTree.ExpandedImageIndex = 1;
            this._SettingTree.PageImageIndex = 2;
            this._SettingTree.SelectedImageIndex = 3;
            this._SettingTree.ShowLines = false;
            this._SettingTree.ShowPlusMinus = false;
            this._SettingTree.ShowRootLines = false;
            this._SettingTree.Size = new System.Drawing.Size(184, 412);
            this._SettingTree.TabIndex = 8;
            // The form listens on BeforeSelect, which SettingTree raises only for nodes that have
            // a panel, so selecting a node without one never changes the shown page.
            this._SettingTree.BeforeSelect += new TreeViewCancelEventHandler(SelectSettingPage);
            // 
            // Form
            // 
            this.AcceptButton = this._OK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this._Cancel;
            this.ClientSize = new System.Drawing.Size(792, 470);
            this.Controls.Add(_BottomPanel);
            this.Controls.Add(this._MainPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "設定";
            _BottomPanel.ResumeLayout(false);
            _ButtonPanel.ResumeLayout(false);
            this._HelpButtonPanel.ResumeLayout(false);
            _SettingPanel.ResumeLayout(false);
            _SettingPanel.PerformLayout();
            this._HintPanel.ResumeLayout( false );
            this._HintPanel.PerformLayout();
            this._MainPanel.ResumeLayout(false);
            this._UnderLinePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Hint text per control; GetHint returns an empty string for a control that is absent from
        /// the map.
        /// </summary>
        private System.Collections.Generic.Dictionary<Control, string> _Hints = new System.Collections.Generic.Dictionary<Control, string>();

        /// <summary>
        /// 設定の適用前に発生するイベント (Cancel で適用を中止)
        /// </summary>
        public event CancelEventHandler Applying {
            add { _Applying += value; }
            remove { _Applying -= value; }
        }

        /// <summary>
        /// 設定が取り消された場合に発生するイベント
        /// </summary>
        public event EventHandler Canceled {
            add { _Canceled += value; }
            remove { _Canceled -= value; }
        }

        /// <summary>
        /// コントロールのヒントを取得します。
        /// </summary>
        [DefaultValue( "" )]
        public string GetHint( Control control ) {
            string hint;
            return _Hints.TryGetValue( control, out hint ) ? hint : string.Empty;
        }

        /// <summary>
        /// コントロールのヒントを設定します。フォーカスやマウスが入るとヒント パネルに表示されます。
        /// </summary>
        public void SetHint( Control control, string hint ) {
            // Handlers are attached only the first time a control is registered, so calling
            // SetHint again just replaces the text; two calls give one Enter handler and the
            // second text.
            if( !_Hints.ContainsKey( control ) ) {
                control.Enter += ShowHintOnEnter;
                control.MouseEnter += ShowHintOnMouseEnter;
            }
            _Hints[control] = hint;
        }

        /// <summary>
        /// 選択不可能なコントロールを表します (ヒントの対象外)。
        /// </summary>
        internal interface UnselectableControl {
        }

        /// <summary>
        /// このフォームのフィールドが持つ設定ページのうち、他のページの子でないものを返します。
        /// </summary>
        private SettingPage[] CreateChildNode( TreeNodeCollection nodes ) {
            // Clears the given collection first, which lets RefreshTree rebuild the tree
            // repeatedly without duplicate root nodes.
            nodes.Clear();
            System.Collections.Generic.List<SettingPage> pages = new System.Collections.Generic.List<SettingPage>();
            // Walks from the runtime type up to, but not including, SettingsForm, reading each
            // type's declared instance fields whose type is exactly SettingPage; null fields and
            // pages already seen are skipped.
            for( Type type = GetType(); type != typeof( SettingsForm ); type = type.BaseType ) {
                foreach( System.Reflection.FieldInfo field in type.GetFields( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly ) ) {
                    SettingPage page = field.FieldType == typeof( SettingPage ) ? (SettingPage)field.GetValue( this ) : null;
                    if( page != null && !pages.Contains( page ) )
                        pages.Add( page );
                }
            }
            // Iterates over a snapshot so removal is allowed, and drops every page listed as a
            // child of another collected page, leaving only roots. For fields A and B with
            // A.Children = {B}, the result is {A}, and B becomes A's child node later.
            foreach( SettingPage page in pages.ToArray() ) {
                foreach( SettingPage child in page.Children )
                    pages.Remove( child );
            }
            return pages.ToArray();
        }

        /// <summary>
        /// A disabled page gets no node, and because children are built inside the node
        /// constructor, its whole subtree goes with it.
        /// </summary>
        private static void CreateChildNode( TreeNodeCollection nodes, SettingPage[] pages, SettingTree owner ) {
            foreach( SettingPage page in pages ) {
                if( page.Enabled )
                    nodes.Add( new SettingTreeNode( page, owner ) );
            }
        }

        /// <summary>
        /// フォームに置かれた設定ページをページ パネルへ移し、ツリーを作成します。
        /// </summary>
        private void DeliveryTreeParentPageToChildPage() {
            // Copying Controls first is needed because adding a control to _PagePanel removes it
            // from the form's collection, which would otherwise change the collection while it is
            // being enumerated.
            foreach( Control control in new System.Collections.ArrayList( Controls ) ) {
                if( control is PagePanel )
                    _PagePanel.Controls.Add( control );
            }
            // The tree is built after the move, so reading each page's Page property finds its
            // panel already inside _PagePanel.
            RefreshTree();
        }

        /// <summary>
        /// Looks up the node for the panel; if none matches, nothing changes and the current page
        /// stays.
        /// </summary>
        private void SelectPage( PagePanel page ) {
            SettingTreeNode node = FindNode( _SettingTree.Nodes, page );
            if( node == null )
                return;
            // ShowPage runs before SelectedNode is set; the resulting BeforeSelect reaches
            // SelectSettingPage, which sees _CurrentPage already equal and does not show the page
            // twice.
            ShowPage( node );
            if( _SettingTree.SelectedNode != node )
                _SettingTree.SelectedNode = node;
        }

        private void ShowPage( SettingTreeNode node ) {
            // Reading Page already moves panels to child index 0, and BringToFront keeps the
            // chosen panel on top even after lookups such as FindNode have read other nodes' Page
            // and reordered them.
            _CurrentPage = node.Data.Page;
            _CurrentPage.BringToFront();
            _PageTitle.Text = node.Text;
            // Clears the previous page's hint so it does not linger on the new page.
            _SettingHintText.Text = string.Empty;
        }

        /// <summary>
        /// Searches depth-first, parents before children. A null page matches the first node with
        /// any panel, which is how OnLoad picks the initial page; nodes without a panel are
        /// skipped, but their children are still searched.
        /// </summary>
        private SettingTreeNode FindNode( TreeNodeCollection nodes, PagePanel page ) {
            foreach( SettingTreeNode node in nodes ) {
                if( node.Data.Page != null && ( page == null || node.Data.Page == page ) )
                    return node;
                SettingTreeNode found = FindNode( node.Nodes, page );
                if( found != null )
                    return found;
            }
            return null;
        }

        private void ShowHint( Control control ) {
            _SettingHintText.Text = GetHint( control );
        }

        private void OnApplying( CancelEventArgs e ) {
            if( _Applying != null )
                _Applying( this, e );
        }

        /// <summary>
        /// ウィザード: ツリー順で次の設定ページを表示します。
        /// </summary>
        private void ShowNextPage( EventArgs e ) {
            System.Collections.Generic.List<SettingTreeNode> order = new System.Collections.Generic.List<SettingTreeNode>();
            CollectNodes( _SettingTree.Nodes, order );
            // If the current panel is not in the list, index is -1, so the first step lands on
            // position 0.
            int index = order.FindIndex( delegate( SettingTreeNode n ) { return n.Data.Page == _CurrentPage; } );
            // Steps forward with wrap-around, skipping nodes without a panel. With 6 nodes and the
            // current one at index 5, i = 1 gives (5 + 1) % 6 = 0, the first node; the final step
            // i = Count returns to the current node, and an empty tree does nothing.
            for( int i = 1; i <= order.Count; i++ ) {
                SettingTreeNode next = order[( index + i ) % order.Count];
                if( next.Data.Page != null ) {
                    SelectPage( next.Data.Page );
                    return;
                }
            }
        }

        /// <summary>
        /// Flattens the tree in preorder, the same order FindNode searches in.
        /// </summary>
        private static void CollectNodes( TreeNodeCollection nodes, System.Collections.Generic.List<SettingTreeNode> order ) {
            foreach( SettingTreeNode node in nodes ) {
                order.Add( node );
                CollectNodes( node.Nodes, order );
            }
        }

        private void SelectSettingPage( object sender, TreeViewCancelEventArgs e ) {
            SettingTreeNode node = (SettingTreeNode)e.Node;
            // Switches panels only when the node's page differs from the one shown; the selection
            // itself is never cancelled here.
            if( node.Data.Page != _CurrentPage )
                ShowPage( node );
        }

        /// <summary>
        /// Canceled handlers run before the dialog closes, and Applied is not raised; as with OK,
        /// only a modeless form needs the explicit Close.
        /// </summary>
        private void CancelSettingPage( object sender, EventArgs e ) {
            if( _Canceled != null )
                _Canceled( this, e );
            DialogResult = DialogResult.Cancel;
            IsOpen = false;
            if( Modal == false ) {
                Close();
            }
        }

        /// <summary>
        /// 設定ページのコントロールと見出しを保持する要素
        /// </summary>
        private class PageEntry {
            /// <summary>
            /// Pairs a control with a caption, both fixed at construction.
            /// </summary>
            public readonly Control target;
            public readonly string caption;
            /// <summary>
            /// 関連付けられたコントロールを指定して、
            /// PageEntry の新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="target">要素に関連付けられたコントロール</param>
            /// <param name="caption">要素に関連付けられた見出し</param>
            public PageEntry (Control target, string caption) {
                this.target = target;
                this.caption = caption;
            }
        }

        /// <summary>
        /// 設定画面コントロール要素を保持するノード要素
        /// </summary>
        private class SettingTreeNode : System.Windows.Forms.TreeNode {
            /// <summary>
            /// _Colored backs IsActive, the flag SettingTree.OnBeforeSelect sets on the selected
            /// node so its image and font can mark it.
            /// </summary>
            private SettingPage _Tag;
            private SettingTree _ownerTree;
            private bool _Colored;
            /// <summary>
            /// このノードに関連付けられた設定ページを取得します。
            /// </summary>
            public SettingPage Data {
                get {
                    return _Tag;
                }
            }

			/// <summary>
			/// このノードが選択状態として表示されているかを示す値を取得または設定します。
			/// </summary>
            public bool IsActive {
                get {
                    return _Colored;
                }
                set {
                    _Colored = value;
                }
            }

            /// <summary>
            /// 指定された設定ページの子要素を子ノード要素に持つノード要素を作成します。
            /// </summary>
            /// <param name="tag">ノードに関連付ける設定ページ</param>
            /// <param name="owner">ノードを保持するツリー</param>
            public SettingTreeNode ( SettingPage tag, SettingTree owner ) {
                _Tag = tag;
                _ownerTree = owner;
                Text = _Tag.Title;
                // Child nodes are built at once and recursively from the page's Children, with the
                // same Enabled filter used for the roots.
                SettingsForm.CreateChildNode( Nodes, _Tag.Children, _ownerTree );
            }

            private void RefreshNodeImage() {
                // The active node uses the tree's selected image unless that index is -1, in which
                // case it falls through to the image for its page kind.
                if( IsActive && _ownerTree.SelectedImageIndex != -1 ) {
                    ImageIndex = _ownerTree.SelectedImageIndex;
                    SelectedImageIndex = _ownerTree.SelectedImageIndex;
                    return;
                }
                // AutoSelect nodes show the expanded or collapsed image according to their current
                // state, which is why the tree refreshes nodes after expand and collapse. OnlyLeaf
                // nodes always show the page image, and any other kind leaves the indexes as they
                // were. Both indexes get one value, so selection alone never swaps the icon.
                switch( Data.PageKind ) {
                    case ExtraKind.AutoSelect: {
                        if( IsExpanded ) {
                            ImageIndex = _ownerTree.ExpandedImageIndex;
                            SelectedImageIndex = _ownerTree.ExpandedImageIndex;
                        }
                        else {
                            ImageIndex = _ownerTree.CollapsedImageIndex;
                            SelectedImageIndex = _ownerTree.CollapsedImageIndex;
                        }
                    }
                    break;
                    case ExtraKind.OnlyLeaf: {
                        ImageIndex = _ownerTree.PageImageIndex;
                        SelectedImageIndex = _ownerTree.PageImageIndex;
                    }
                    break;
                }
            }

            private void RefreshNodeFont() {
                if( IsActive ) {
                    // The active node is drawn with the tree's bold font and every other node with
                    // the normal one.
                    NodeFont = _ownerTree.BoldFont;
                    return;
                }
                NodeFont = _ownerTree.Font;
            }

            /// <summary>
            /// Must be called after IsActive or the expanded state changes, since neither refreshes
            /// the node by itself.
            /// </summary>
            public void UpdateAppearance() {
                RefreshNodeImage();
                RefreshNodeFont();
            }
        }

        private class SettingTree : TreeView {
            private Font _BoldFont;
            public Font BoldFont {
                get {
                    return _BoldFont;
                }
            }

            private Font _NormalFont;
            /// <summary>
            /// The control's own font is always the bold variant while the getter returns the
            /// normal one, and nodes set NodeFont explicitly; node text is therefore measured
            /// against the bold font, so a bold active node fits the space the control reserves.
            /// </summary>
            public override Font Font {
                get {
                    // On the first read, with no font assigned yet, this captures the current base
                    // font as the normal one, creates the bold copy and switches the control to
                    // it; later reads return the stored normal font.
                    if( _NormalFont == null ) {
                        _NormalFont = base.Font;
                        _BoldFont = new Font( base.Font, base.Font.Style | FontStyle.Bold );
                        base.Font = _BoldFont;
                    }
                    return _NormalFont;
                }
                set {
                    _NormalFont = value;
                    // Each assignment rebuilds the bold copy from the new font and applies it to
                    // the control, keeping the same normal/bold split.
                    _BoldFont = new Font( _NormalFont, _NormalFont.Style | FontStyle.Bold );
                    base.Font = _BoldFont;
                }
            }

            protected override void Dispose( bool disposing ) {
                base.Dispose( disposing );
                // The bold font is created by this class, so the tree disposes it itself after the
                // base control has been disposed.
                if( disposing && _BoldFont != null ) {
                    _BoldFont.Dispose();
                }
            }

            /// <summary>
            /// Image index defaults are 0 collapsed, 1 expanded, 2 page and 3 selected; a
            /// SelectedImageIndex of -1 turns off the selected image in RefreshNodeImage.
            /// </summary>
            private int _NodeClosedIndex = 0;
            public int CollapsedImageIndex {
                get {
                    return _NodeClosedIndex;
                }
                set {
                    _NodeClosedIndex = value;
                }
            }

            private int _NodeOpenedIndex = 1;
            public int ExpandedImageIndex {
                get {
                    return _NodeOpenedIndex;
                }
                set {
                    _NodeOpenedIndex = value;
                }
            }

            private int _NodePageIndex = 2;
            public int PageImageIndex {
                get {
                    return _NodePageIndex;
                }
                set {
                    _NodePageIndex = value;
                }
            }

            private int _NodeSelectedIndex = 3;
            /// <summary>
            /// The new modifier hides TreeView.SelectedImageIndex, so this setter leaves the base
            /// property unchanged; nodes read this value through a SettingTree reference.
            /// </summary>
            public new int SelectedImageIndex {
                get {
                    return _NodeSelectedIndex;
                }
                set {
                    _NodeSelectedIndex = value;
                }
            }

            /// <summary>
            /// Expanding or collapsing refreshes the node so AutoSelect pages switch between their
            /// expanded and collapsed images.
            /// </summary>
            protected override void OnAfterExpand ( TreeViewEventArgs e ) {
                SettingTreeNode expanded_node = (SettingTreeNode)e.Node;
                expanded_node.UpdateAppearance();

                base.OnAfterExpand( e );
            }
            protected override void OnAfterCollapse ( TreeViewEventArgs e ) {
                SettingTreeNode collapsed_node = (SettingTreeNode)e.Node;
                collapsed_node.UpdateAppearance();

                base.OnAfterCollapse( e );
            }

            protected override void OnBeforeSelect ( TreeViewCancelEventArgs e ) {
                // Nodes without a panel get no active marking and the base method is skipped, so
                // the BeforeSelect event is not raised for them.
                if( ( (SettingTreeNode)e.Node ).Data.Page != null ) {
                    // Walks the whole tree breadth-first so that exactly the target node ends up
                    // active; only nodes whose flag actually changes are refreshed.
                    System.Collections.Generic.Queue<SettingTreeNode> nodes = new System.Collections.Generic.Queue<SettingTreeNode>();
                    foreach( SettingTreeNode node in Nodes ) {
                        nodes.Enqueue( node );
                    }

                    while( nodes.Count != 0 ) {
                        SettingTreeNode current = nodes.Dequeue();

                        // 指定されたノードがマッチングすれば、色を付ける
                        if( current == e.Node && !current.IsActive ) {
                            current.IsActive = true;
                            current.UpdateAppearance();
                        }
                        // 指定されたノードがマッチングしなければかつ、色がついていた場合は色を削除
                        if( current != e.Node && current.IsActive ) {
                            current.IsActive = false;
                            current.UpdateAppearance();
                        }

                        foreach( SettingTreeNode child in current.Nodes ) {
                            nodes.Enqueue( child );
                        }
                    }
                    base.OnBeforeSelect( e );
                }
            }
        }
    }

    /// <summary>
    /// 設定画面コントロールに格納されるタブ要素
    /// </summary>
    internal class SettingPage : System.ComponentModel.Component {
        private string _Name;
        private PagePanel _Page;
        private bool _Expanded;
        private bool _ShowAllowed;
        private ExtraKind _PageKind;
        private SettingPage[] _ChildNodes;

        /// <summary>
        /// ツリーに表示する子要素が形作る要素をどのように表示するのかを表すオブジェクトを取得または設定します。
        /// </summary>
        public ExtraKind PageKind {
            get {
                return _PageKind;
            }
            set {
                _PageKind = value;
            }
        }


        /// <summary>
        /// この要素に関連付けられたページを取得または設定します。
        /// </summary>
        [DefaultValue( null )]
        public PagePanel Page {
            get {
                // Reading Page has a side effect: a non-null panel is moved to child index 0 of
                // its parent, placing it in front of its siblings, so each read expects the panel
                // to already belong to a control's collection.
                if( _Page != null ) {
                    Control parent = _Page.Parent;
                    parent.Controls.SetChildIndex( _Page, 0 );
                }
                return _Page;
            }
            set {
                _Page = value;
            }
        }

        /// <summary>
        /// 要素の名称を取得または設定します。
        /// </summary>
        [DefaultValue( "未設定" )]
        public string Title {
            get {
                return _Name;
            }
            set {
                _Name = value;
            }
        }

        /// <summary>
        /// 読み込み時にこの要素を展開するかを示す値を取得または設定します。
        /// </summary>
        [DefaultValue( true )]
        public bool ExpandOnLoad {
            get {
                return _Expanded;
            }
            set {
                _Expanded = value;
            }
        }

        /// <summary>
        /// この要素が有効であるかを示す値を取得または設定します。
        /// </summary>
        [DefaultValue( true )]
        public bool Enabled {
            get {
                return _ShowAllowed;
            }
            set {
                // Assigning the same value returns early; a change shows up only when the tree is
                // rebuilt, since nodes for disabled pages are simply not created.
                if( _ShowAllowed == value )
                    return;

                _ShowAllowed = value;
            }
        }
        
        /// <summary>
        /// 新しく既定の値でインスタンスを初期化します。
        /// </summary>
        public SettingPage () {
            // Defaults are a placeholder title, the OnlyLeaf kind, an empty child array rather
            // than null so the tree can always iterate it, expand on load, and enabled.
            _Name = "未設定";
            _PageKind = ExtraKind.OnlyLeaf;
            _ChildNodes = new SettingPage[0];
			_Expanded = true;
            _ShowAllowed = true;
        }

        /// <summary>
        /// この要素の子要素の一覧を取得または設定します
        /// </summary>
        public SettingPage[] Children {
            // Children link pages into a hierarchy: CreateChildNode removes listed children from
            // the roots, and each SettingTreeNode builds nodes for them.
            get {
                return _ChildNodes;
            }
            set {
                _ChildNodes = value;
            }
        }
    }

    /// <summary>
    /// 設定画面コントロール
    /// </summary>
    internal class PagePanel : Panel {
        private string _PageKey;
        /// <summary>
        /// ページのキーを取得または設定します。
        /// </summary>
        public string PageKey {
            get {
                return _PageKey;
            }
            set {
                _PageKey = value;
            }
        }

        /// <summary>
        /// PagePanel クラスのインスタンスを初期化します。
        /// </summary>
        public PagePanel () {
            // Every page fills its container, so whichever panel is brought to the front is the
            // one the user sees.
            base.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// 要素がフォーム上のどの位置で固定されるかを表す値を取得します。
        /// </summary>
        [
        Browsable( false ),
        DefaultValue( DockStyle.Fill )
        ]
        public DockStyle LockedDock {
            // LockedDock reports the actual Dock value, which stays Fill unless Dock itself is
            // changed; assignments to LockedDock are ignored.
            get {
                return base.Dock;
            }
            set {
                // 値の設定を無効化する
            }
        }
    }
}
