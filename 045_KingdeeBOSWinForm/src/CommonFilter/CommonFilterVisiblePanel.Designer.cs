namespace Kingdee.BOS.WinForm.CommonFilter
{
    partial class CommonFilterVisiblePanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.contextMenuGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuUp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuDown = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.ColFieldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColField = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColShow = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColWidth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuGrid
            // 
            this.contextMenuGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.MenuSelectAll,
                this.MenuClear,
                this.toolStripSeparator1,
                this.MenuUp,
                this.MenuDown});
            this.contextMenuGrid.Name = "contextMenuGrid";
            this.contextMenuGrid.Size = new System.Drawing.Size(109, 106);
            // 
            // MenuSelectAll
            // 
            this.MenuSelectAll.Image = Kingdee.BOS.WinForm.Properties.Resources.tbtn_selectAll;
            this.MenuSelectAll.Name = "MenuSelectAll";
            this.MenuSelectAll.Size = new System.Drawing.Size(108, 24);
            this.MenuSelectAll.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("全选", "002427030012337", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.MenuSelectAll.Click += new System.EventHandler(this.MenuSelectAll_Click);
            // 
            // MenuClear
            // 
            this.MenuClear.Image = Kingdee.BOS.WinForm.Properties.Resources.tbtn_clear;
            this.MenuClear.Name = "MenuClear";
            this.MenuClear.Size = new System.Drawing.Size(108, 24);
            this.MenuClear.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("全清", "002427030012340", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.MenuClear.Click += new System.EventHandler(this.MenuClear_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(105, 6);
            // 
            // MenuUp
            // 
            this.MenuUp.Image = Kingdee.BOS.WinForm.Properties.Resources.tbtn_upenumdel;
            this.MenuUp.Name = "MenuUp";
            this.MenuUp.Size = new System.Drawing.Size(108, 24);
            this.MenuUp.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("上移", "002427030012316", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.MenuUp.Click += new System.EventHandler(this.MenuUp_Click);
            // 
            // MenuDown
            // 
            this.MenuDown.Image = Kingdee.BOS.WinForm.Properties.Resources.tbtn_upenumnew;
            this.MenuDown.Name = "MenuDown";
            this.MenuDown.Size = new System.Drawing.Size(108, 24);
            this.MenuDown.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("下移", "002427030012304", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.MenuDown.Click += new System.EventHandler(this.MenuDown_Click);
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.ColFieldName,
                this.ColField,
                this.ColShow,
                this.ColWidth});
            this.dataGrid.ContextMenuStrip = this.contextMenuGrid;
            this.dataGrid.Location = new System.Drawing.Point(16, 14);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowTemplate.Height = 27;
            this.dataGrid.ShowCellErrors = false;
            this.dataGrid.ShowRowErrors = false;
            this.dataGrid.Size = new System.Drawing.Size(431, 362);
            this.dataGrid.TabIndex = 3;
            this.dataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellClick);
            this.dataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellValueChanged);
            // 
            // ColFieldName
            // 
            this.ColFieldName.HeaderText = "FieldName";
            this.ColFieldName.Name = "ColFieldName";
            this.ColFieldName.ReadOnly = true;
            this.ColFieldName.Visible = false;
            // 
            // ColField
            // 
            this.ColField.HeaderText = Kingdee.BOS.Resource.ResManager.LoadKDString("字段", "002427030012283", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.ColField.MinimumWidth = 20;
            this.ColField.Name = "ColField";
            this.ColField.ReadOnly = true;
            this.ColField.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColField.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColShow
            // 
            this.ColShow.HeaderText = Kingdee.BOS.Resource.ResManager.LoadKDString("显示", "002427030012343", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.ColShow.Name = "ColShow";
            this.ColShow.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColWidth
            // 
            dataGridViewCellStyle1.Format = "N0";
            dataGridViewCellStyle1.NullValue = "100";
            this.ColWidth.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColWidth.HeaderText = Kingdee.BOS.Resource.ResManager.LoadKDString("列宽(毫米)", "002427030012346", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.ColWidth.MinimumWidth = 10;
            this.ColWidth.Name = "ColWidth";
            this.ColWidth.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColWidth.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CommonFilterVisiblePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGrid);
            this.Name = "CommonFilterVisiblePanel";
            this.Size = new System.Drawing.Size(468, 399);
            this.Resize += new System.EventHandler(this.CommonFilterVisiblePanel_Resize);
            this.contextMenuGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuGrid;
        private System.Windows.Forms.ToolStripMenuItem MenuSelectAll;
        private System.Windows.Forms.ToolStripMenuItem MenuClear;
        private System.Windows.Forms.DataGridView dataGrid;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem MenuDown;
        private System.Windows.Forms.ToolStripMenuItem MenuUp;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColFieldName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColField;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColShow;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColWidth;
    }
}
