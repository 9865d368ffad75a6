#pragma warning disable 1591

namespace Kingdee.BOS.WinForm.CommonFilter
{
    partial class ConditionPanel
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridFilter = new DevExpress.XtraGrid.GridControl();
            this.gridViewFilter = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColP = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemComboBoxPre = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gridColField = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemLookUpEditFieldName = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.gridColCompare = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColSu = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemComboBoxSu = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gridColLogic = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemLookUpEditLogic = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.repositoryItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addRow = new System.Windows.Forms.ToolStripButton();
            this.deleteRow = new System.Windows.Forms.ToolStripButton();
            this.insertRow = new System.Windows.Forms.ToolStripButton();
            this.refreshRow = new System.Windows.Forms.ToolStripButton();
            this.contextMenuGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuAddRow = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuDelRow = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuInsertRow = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.gridFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxPre)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditFieldName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxSu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditLogic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.contextMenuGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridFilter
            // 
            this.gridFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // gridFilter.EmbeddedNavigator
            // 
            this.gridFilter.EmbeddedNavigator.Name = "";
            this.gridFilter.Location = new System.Drawing.Point(0, 25);
            this.gridFilter.MainView = this.gridViewFilter;
            this.gridFilter.Name = "gridFilter";
            this.gridFilter.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit,
            this.repositoryItemComboBoxPre,
            this.repositoryItemLookUpEditFieldName,
            this.repositoryItemLookUpEditLogic,
            this.repositoryItemComboBoxSu});
            this.gridFilter.Size = new System.Drawing.Size(544, 456);
            this.gridFilter.TabIndex = 1;
            this.gridFilter.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewFilter});
            // 
            // gridViewFilter
            // 
            this.gridViewFilter.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColP,
            this.gridColField,
            this.gridColCompare,
            this.gridColValue,
            this.gridColSu,
            this.gridColLogic});
            this.gridViewFilter.GridControl = this.gridFilter;
            this.gridViewFilter.Name = "gridViewFilter";
            this.gridViewFilter.OptionsView.ShowGroupPanel = false;
            this.gridViewFilter.OptionsView.ShowIndicator = false;
            this.gridViewFilter.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridViewFilter_CellValueChanged);
            this.gridViewFilter.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridViewFilter_CustomRowCellEdit);
            this.gridViewFilter.ShownEditor += new System.EventHandler(this.gridViewFilter_ShownEditor);
            // 
            // gridColP
            // 
            this.gridColP.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColP.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColP.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridColP.Caption = "(";
            this.gridColP.ColumnEdit = this.repositoryItemComboBoxPre;
            this.gridColP.FieldName = "LeftBracket";
            this.gridColP.MinWidth = 30;
            this.gridColP.Name = "gridColP";
            this.gridColP.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridColP.OptionsColumn.AllowIncrementalSearch = false;
            this.gridColP.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.gridColP.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColP.OptionsFilter.AllowAutoFilter = false;
            this.gridColP.OptionsFilter.AllowFilter = false;
            this.gridColP.ToolTip = Kingdee.BOS.Resource.ResManager.LoadKDString("左括号", "002427030012247", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColP.Visible = true;
            this.gridColP.VisibleIndex = 0;
            this.gridColP.Width = 50;
            // 
            // repositoryItemComboBoxPre
            // 
            this.repositoryItemComboBoxPre.AutoHeight = false;
            this.repositoryItemComboBoxPre.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBoxPre.Items.AddRange(new object[] {
            "",
            "(",
            "((",
            "(((",
            "((((",
            "((((("});
            this.repositoryItemComboBoxPre.Name = "repositoryItemComboBoxPre";
            this.repositoryItemComboBoxPre.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBoxPre.EditValueChanged += new System.EventHandler(this.repositoryItemComboBoxPre_EditValueChanged);
            // 
            // gridColField
            // 
            this.gridColField.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColField.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColField.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridColField.Caption = Kingdee.BOS.Resource.ResManager.LoadKDString("字段", "002427030012283", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColField.ColumnEdit = this.repositoryItemLookUpEditFieldName;
            this.gridColField.FieldName = "FilterField";
            this.gridColField.MinWidth = 50;
            this.gridColField.Name = "gridColField";
            this.gridColField.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColField.OptionsFilter.AllowAutoFilter = false;
            this.gridColField.OptionsFilter.AllowFilter = false;
            this.gridColField.ToolTip = Kingdee.BOS.Resource.ResManager.LoadKDString("字段", "002427030012283", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColField.Visible = true;
            this.gridColField.VisibleIndex = 1;
            this.gridColField.Width = 150;
            // 
            // repositoryItemLookUpEditFieldName
            // 
            this.repositoryItemLookUpEditFieldName.AutoHeight = false;
            this.repositoryItemLookUpEditFieldName.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemLookUpEditFieldName.Name = "repositoryItemLookUpEditFieldName";
            this.repositoryItemLookUpEditFieldName.NullText = "";
            this.repositoryItemLookUpEditFieldName.ShowHeader = false;
            this.repositoryItemLookUpEditFieldName.EditValueChanged += new System.EventHandler(this.repositoryItemLookUpEditFieldName_EditValueChanged);
            this.repositoryItemLookUpEditFieldName.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.repositoryItemLookUpEdit_CustomDisplayText);
            // 
            // gridColCompare
            // 
            this.gridColCompare.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColCompare.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColCompare.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridColCompare.Caption = Kingdee.BOS.Resource.ResManager.LoadKDString("比较", "002427030012286", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColCompare.FieldName = "CompareType";
            this.gridColCompare.MinWidth = 30;
            this.gridColCompare.Name = "gridColCompare";
            this.gridColCompare.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColCompare.OptionsFilter.AllowAutoFilter = false;
            this.gridColCompare.OptionsFilter.AllowFilter = false;
            this.gridColCompare.ToolTip = Kingdee.BOS.Resource.ResManager.LoadKDString("比较符", "002427030012289", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColCompare.Visible = true;
            this.gridColCompare.VisibleIndex = 2;
            this.gridColCompare.Width = 60;
            // 
            // gridColValue
            // 
            this.gridColValue.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColValue.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridColValue.Caption = Kingdee.BOS.Resource.ResManager.LoadKDString("比较值", "002427030012292", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColValue.FieldName = "Value";
            this.gridColValue.MinWidth = 40;
            this.gridColValue.Name = "gridColValue";
            this.gridColValue.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColValue.OptionsFilter.AllowAutoFilter = false;
            this.gridColValue.OptionsFilter.AllowFilter = false;
            this.gridColValue.ToolTip = Kingdee.BOS.Resource.ResManager.LoadKDString("比较值", "002427030012292", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColValue.Visible = true;
            this.gridColValue.VisibleIndex = 3;
            this.gridColValue.Width = 150;
            // 
            // gridColSu
            // 
            this.gridColSu.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColSu.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColSu.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridColSu.Caption = ")";
            this.gridColSu.ColumnEdit = this.repositoryItemComboBoxSu;
            this.gridColSu.FieldName = "RightBracket";
            this.gridColSu.MinWidth = 30;
            this.gridColSu.Name = "gridColSu";
            this.gridColSu.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColSu.OptionsFilter.AllowAutoFilter = false;
            this.gridColSu.OptionsFilter.AllowFilter = false;
            this.gridColSu.ToolTip = Kingdee.BOS.Resource.ResManager.LoadKDString("右括号", "002427030012295", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColSu.Visible = true;
            this.gridColSu.VisibleIndex = 4;
            this.gridColSu.Width = 50;
            // 
            // repositoryItemComboBoxSu
            // 
            this.repositoryItemComboBoxSu.AutoHeight = false;
            this.repositoryItemComboBoxSu.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBoxSu.Items.AddRange(new object[] {
            "",
            ")",
            "))",
            ")))",
            "))))",
            ")))))"});
            this.repositoryItemComboBoxSu.Name = "repositoryItemComboBoxSu";
            this.repositoryItemComboBoxSu.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBoxSu.EditValueChanged += new System.EventHandler(this.repositoryItemComboBoxSu_EditValueChanged);
            // 
            // gridColLogic
            // 
            this.gridColLogic.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColLogic.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColLogic.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridColLogic.Caption = Kingdee.BOS.Resource.ResManager.LoadKDString("逻辑", "002427030012298", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.gridColLogic.ColumnEdit = this.repositoryItemLookUpEditLogic;
            this.gridColLogic.FieldName = "Logic";
            this.gridColLogic.MinWidth = 30;
            this.gridColLogic.Name = "gridColLogic";
            this.gridColLogic.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColLogic.OptionsFilter.AllowAutoFilter = false;
            this.gridColLogic.OptionsFilter.AllowFilter = false;
            this.gridColLogic.Visible = true;
            this.gridColLogic.VisibleIndex = 5;
            this.gridColLogic.Width = 80;
            // 
            // repositoryItemLookUpEditLogic
            // 
            this.repositoryItemLookUpEditLogic.AutoHeight = false;
            this.repositoryItemLookUpEditLogic.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemLookUpEditLogic.Name = "repositoryItemLookUpEditLogic";
            this.repositoryItemLookUpEditLogic.NullText = "";
            this.repositoryItemLookUpEditLogic.ShowHeader = false;
            this.repositoryItemLookUpEditLogic.EditValueChanged += new System.EventHandler(this.repositoryItemLookUpEditLogic_EditValueChanged);
            // 
            // repositoryItemTextEdit
            // 
            this.repositoryItemTextEdit.AutoHeight = false;
            this.repositoryItemTextEdit.Name = "repositoryItemTextEdit";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addRow,
            this.deleteRow,
            this.insertRow,
            this.refreshRow});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(544, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("工具栏", "002427030012301", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            // 
            // addRow
            // 
            this.addRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.addRow.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_insert;
            this.addRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addRow.Name = "addRow";
            this.addRow.Size = new System.Drawing.Size(23, 22);
            this.addRow.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("增加行", "002427030022936", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            // 
            // deleteRow
            // 
            this.deleteRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.deleteRow.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_deleteline;
            this.deleteRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteRow.Name = "deleteRow";
            this.deleteRow.Size = new System.Drawing.Size(23, 22);
            this.deleteRow.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("删除行", "002427030022937", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            // 
            // insertRow
            // 
            this.insertRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.insertRow.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_insert;
            this.insertRow.Name = "insertRow";
            this.insertRow.Size = new System.Drawing.Size(23, 22);
            this.insertRow.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("插入行", "002427000005092", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            // 
            // refreshRow
            // 
            this.refreshRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.refreshRow.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_downview;
            this.refreshRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.refreshRow.Name = "refreshRow";
            this.refreshRow.Size = new System.Drawing.Size(23, 22);
            this.refreshRow.Text = "&Save";
            this.refreshRow.ToolTipText = Kingdee.BOS.Resource.ResManager.LoadKDString("刷新数据", "002427030022938", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            this.refreshRow.Visible = false;
            // 
            // contextMenuGrid
            // 
            this.contextMenuGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuAddRow,
            this.MenuInsertRow,
            this.MenuDelRow});
            this.contextMenuGrid.Name = "contextMenuGrid";
            this.contextMenuGrid.Size = new System.Drawing.Size(154, 52);
            // 
            // MenuAddRow
            // 
            this.MenuAddRow.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_insert;
            this.MenuAddRow.Name = "MenuAddRow";
            this.MenuAddRow.Size = new System.Drawing.Size(153, 24);
            this.MenuAddRow.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("新增一行", "002427030022939", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            // 
            // MenuDelRow
            // 
            this.MenuDelRow.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_deleteline;
            this.MenuDelRow.Name = "MenuDelRow";
            this.MenuDelRow.Size = new System.Drawing.Size(153, 24);
            this.MenuDelRow.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("删除当前行", "002427030022940", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            // 
            // MenuInsertRow
            // 
            this.MenuInsertRow.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_insert;
            this.MenuInsertRow.Name = "MenuInsertRow";
            this.MenuInsertRow.Size = new System.Drawing.Size(153, 24);
            this.MenuInsertRow.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("插入一行", "002427000005093", Kingdee.BOS.Resource.SubSystemType.SZHCLR);
            // 
            // ConditionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridFilter);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ConditionPanel";
            this.Size = new System.Drawing.Size(544, 481);
            this.Load += new System.EventHandler(this.ConditionPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxPre)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditFieldName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxSu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditLogic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuGrid.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraGrid.Columns.GridColumn gridColP;
        private DevExpress.XtraGrid.Columns.GridColumn gridColSu;
        private DevExpress.XtraGrid.Columns.GridColumn gridColField;
        private DevExpress.XtraGrid.Columns.GridColumn gridColCompare;
        private DevExpress.XtraGrid.Columns.GridColumn gridColValue;
        private System.Windows.Forms.ToolStripButton addRow;
        private System.Windows.Forms.ToolStripButton deleteRow;
        private System.Windows.Forms.ContextMenuStrip contextMenuGrid;
        private System.Windows.Forms.ToolStripMenuItem MenuAddRow;
        private System.Windows.Forms.ToolStripMenuItem MenuDelRow;
        private System.Windows.Forms.ToolStripButton refreshRow;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxPre;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEditFieldName;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxSu;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEditLogic;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewFilter;
        private DevExpress.XtraGrid.GridControl gridFilter;
        private DevExpress.XtraGrid.Columns.GridColumn gridColLogic;
        private System.Windows.Forms.ToolStripButton insertRow;
        private System.Windows.Forms.ToolStripMenuItem MenuInsertRow;
    }
}
