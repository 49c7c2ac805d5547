namespace Views2
{
    partial class FindConditionEditor : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        System.Windows.Forms.Button button1;
        System.Windows.Forms.Button button2;
        System.Windows.Forms.Button button3;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.DataGridView conditionGrid;
        System.Windows.Forms.DataGridViewComboBoxColumn typeColumn;
        System.Windows.Forms.DataGridViewTextBoxColumn textColumn;
        bool modified;
        Model.FindConditions conditions;

        protected override void Dispose(bool disposing)
        {
            if (disposing == true && components != null)
                components.Dispose();
            base.Dispose(disposing);
            return;
        }

        public FindConditionEditor()
        {
            InitializeComponent();
            InitTypeColumn();
            modified = false;
            return;
        }

        void ShowConditions()
        {
            conditionGrid.Rows.Clear();
            foreach (Model.ParserBase parser in conditions.Entries)
            {
                conditionGrid.Rows.Add((int)parser.Kind, parser.Pattern);
            }
            return;
        }

        void InitTypeColumn()
        {
            System.Data.DataTable table = new System.Data.DataTable("FindTypeTable");
            table.Columns.Add("Display", typeof(string));
            table.Columns.Add("Value", typeof(int));
            table.Rows.Add("拡張子一致", 0);
            table.Rows.Add("部分一致(File)", 1);
            table.Rows.Add("部分一致(URL)", 2);
            table.Rows.Add("正規表現", 3);
            typeColumn.DataSource = table;
            typeColumn.ValueMember = "Value";
            typeColumn.DisplayMember = "Display";
            return;
        }

        void OnDeleteClick(object sender, System.EventArgs e)
        {
            if (conditionGrid.SelectedCells.Count == 0)
                return;
            var dr = System.Windows.Forms.MessageBox.Show(this.TopLevelControl, "この一致条件を削除します。\r\nよろしいですか？", "削除の確認", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            if (dr != System.Windows.Forms.DialogResult.OK)
                return;
            conditionGrid.Rows.RemoveAt(conditionGrid.SelectedCells[0].RowIndex);
            return;
        }

        void OnEditClick(object sender, System.EventArgs e)
        {
            if (conditionGrid.SelectedCells.Count == 0)
                return;
            if (conditionGrid.SelectedCells[0] is System.Windows.Forms.DataGridViewTextBoxCell)
                conditionGrid.BeginEdit(true);
            return;
        }

        void OnGridDoubleClick(object sender, System.EventArgs e)
        {
            if (conditionGrid.SelectedCells.Count == 0)
                return;
            if (conditionGrid.SelectedCells[0] is System.Windows.Forms.DataGridViewTextBoxCell)
                conditionGrid.BeginEdit(true);
            return;
        }

        void OnCellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            modified = true;
            return;
        }

        void OnAddClick(object sender, System.EventArgs e)
        {
            int index = conditionGrid.Rows.Add(0, string.Empty);
            conditionGrid.CurrentCell = conditionGrid.Rows[index].Cells[1];
            conditionGrid.BeginEdit(true);
            return;
        }

        public Model.FindConditions Conditions
        {
            get
            {
                if (!modified)
                    return conditions;
                System.Collections.Generic.List<Model.ParserBase> list = new System.Collections.Generic.List<Model.ParserBase>();
                foreach (System.Windows.Forms.DataGridViewRow row in conditionGrid.Rows)
                {
                    string pattern = row.Cells[1].Value as string;
                    if (row.IsNewRow || string.IsNullOrEmpty(pattern))
                        continue;
                    list.Add(Model.ParserBase.Create(pattern, (Model.FilterKind)System.Convert.ToInt32(row.Cells[0].Value)));
                }
                conditions.Entries = list.ToArray();
                modified = false;
                return conditions;
            }

            set
            {
                conditions = value;
                ShowConditions();
                modified = false;
                return;
            }
        }

        void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.conditionGrid = new System.Windows.Forms.DataGridView();
            this.typeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.textColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).BeginInit();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 8);
            this.label1.Name = "label1";
            this.label1.Text = "ダウンロードするファイルの一致条件";
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button1.Location = new System.Drawing.Point(240, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 24);
            this.button1.Text = "追加";
            this.button1.Click += new System.EventHandler(this.OnAddClick);
            this.button2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button2.Location = new System.Drawing.Point(312, 0);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(72, 24);
            this.button2.Text = "編集";
            this.button2.Click += new System.EventHandler(this.OnEditClick);
            this.button3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button3.Location = new System.Drawing.Point(384, 0);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(72, 24);
            this.button3.Text = "削除";
            this.button3.Click += new System.EventHandler(this.OnDeleteClick);
            this.typeColumn.HeaderText = "種類";
            this.typeColumn.Name = "typeColumn";
            this.typeColumn.Width = 120;
            this.textColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.textColumn.HeaderText = "文字列";
            this.textColumn.Name = "textColumn";
            this.conditionGrid.AllowUserToAddRows = false;
            this.conditionGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.conditionGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.typeColumn, this.textColumn });
            this.conditionGrid.Location = new System.Drawing.Point(0, 28);
            this.conditionGrid.MultiSelect = false;
            this.conditionGrid.Name = "conditionGrid";
            this.conditionGrid.RowHeadersVisible = false;
            this.conditionGrid.Size = new System.Drawing.Size(456, 180);
            this.conditionGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            this.conditionGrid.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.OnRowsRemoved);
            this.conditionGrid.DoubleClick += new System.EventHandler(this.OnGridDoubleClick);
            this.Controls.Add(this.conditionGrid);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Name = "FindConditionEditor";
            this.Size = new System.Drawing.Size(456, 208);
            ((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        void OnRowsRemoved(object sender, System.Windows.Forms.DataGridViewRowsRemovedEventArgs e)
        {
            modified = true;
        }
    }
}
