/*
 * Property panel for a data grid element in the print designer. It lets the user bind the grid to
 * a data source, choose one sort field and direction, edit that source's filter text and set the
 * column count. On servers that support it, it also sets a flag that stops output when the source
 * is empty. PrepareSupplyValue must run first: it stores the page container, model and data
 * manager and fills the data-source and direction lists. PrepareCtrlValue then selects entries in
 * those lists to match the selected grids, and updateElementValue writes the choices back for each
 * element path. The sort choice and filter text are stored on the source's DataExtend, not on the
 * grid.
 */
#pragma warning disable CA1416

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid
{
    public class PanelDataGrid : AbstractPropertyPanel
    {
        /// <summary>
        /// Column-count editor; its row controls are always disabled here, so only the column count
        /// is applied back to the grid.
        /// </summary>
        private RowsColsPane _rowsColsPane;
        /// <summary>
        /// Property key on a DataExtend whose value is the list of SystemR1PrintDataSortItem
        /// entries; system entries are kept, and this panel manages at most one non-system entry.
        /// </summary>
        public const string Key_Data_Sort = "dataExtend_sorts";

        #region Component Designer

        private Label lblBindDs;
        private ComboBox cmbBindDs;
        private Panel pnlTop;
        private Panel pnlButtom;
        private ComboBox cmbSortType;
        private Label label2;
        private ComboBox cmbSortField;
        private Label label1;
        /// <summary>
        /// _dm, _model and _core are null until PrepareSupplyValue sets them, so the other override
        /// methods depend on it being called first.
        /// </summary>
        private IR1DataManager _dm;
        private ReportModel _model;
        private bool _isSingleSelected;
        private PageContainer _core;
        private Label label5;
        private RichTextBox rtbFilterScript;
        private Label lbTips;
        private CheckBox cbIsDataSourceEmpty;
        /// <summary>
        /// Name of the data source last seen as selected; BindDsChangedHandle compares against it
        /// to tell a real change of source from a reselection of the same one.
        /// </summary>
        private string currentDSName = string.Empty;

        #endregion

        public PanelDataGrid()
        {
            InitializeComponent();
            InitText();
        }

        #region Component Initializer

        private void InitializeComponent()
        {
            this.lblBindDs = new Label();
            this.cmbBindDs = new ComboBox();
            this.pnlTop = new Panel();
            this.label5 = new Label();
            this.rtbFilterScript = new RichTextBox();
            this.cmbSortType = new ComboBox();
            this.label2 = new Label();
            this.cmbSortField = new ComboBox();
            this.label1 = new Label();

            this.pnlTop.SuspendLayout();

            this.pnlButtom = new Panel();
            this._rowsColsPane = new RowsColsPane();
            this.lbTips = new System.Windows.Forms.Label();
            this.cbIsDataSourceEmpty = new System.Windows.Forms.CheckBox();
            this.pnlButtom.SuspendLayout();

            this.SuspendLayout();
            this.lblBindDs.AutoSize = true;
            this.lblBindDs.Location = new System.Drawing.Point(25, 19);
            this.lblBindDs.Name = "lblBindDs";
            this.lblBindDs.Size = new System.Drawing.Size(55, 14);
            this.lblBindDs.TabIndex = 0;
            this.lblBindDs.Text = ResManager.LoadKDString("数据表格", "002024030006745", SubSystemType.BOS);

            this.cmbBindDs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindDs.FormattingEnabled = true;
            this.cmbBindDs.Location = new System.Drawing.Point(95, 14);
            this.cmbBindDs.Name = "cmbBindDs";
            this.cmbBindDs.Size = new System.Drawing.Size(445, 22);
            this.cmbBindDs.TabIndex = 1;
            this.cmbBindDs.SelectedIndexChanged += new EventHandler(this.cmbBindDs_SelectedIndexChanged);

            this.pnlTop.Controls.Add(this.lbTips);
            this.pnlTop.Controls.Add(this.label5);
            this.pnlTop.Controls.Add(this.rtbFilterScript);
            this.pnlTop.Controls.Add(this.cmbSortType);
            this.pnlTop.Controls.Add(this.label2);
            this.pnlTop.Controls.Add(this.cmbSortField);
            this.pnlTop.Controls.Add(this.label1);
            this.pnlTop.Controls.Add(this.cmbBindDs);
            this.pnlTop.Controls.Add(this.lblBindDs);
            this.pnlTop.Controls.Add(this.cbIsDataSourceEmpty);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(700, 247);
            this.pnlTop.TabIndex = 2;

            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(19, 86);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(91, 14);
            this.label5.TabIndex = 11;
            this.label5.Text = ResManager.LoadKDString("数据源过滤条件", "002024030027222", SubSystemType.BOS);

            this.cbIsDataSourceEmpty.AutoSize = true;
            this.cbIsDataSourceEmpty.Location = new System.Drawing.Point(22, 212);
            this.cbIsDataSourceEmpty.Size = new System.Drawing.Size(260, 22);
            this.cbIsDataSourceEmpty.TabIndex = 12;
            this.cbIsDataSourceEmpty.Text = ResManager.LoadKDString("数据源为空时，数据表格不输出", "002024000008064", SubSystemType.BOS);

            this.rtbFilterScript.Location = new System.Drawing.Point(22, 113);
            this.rtbFilterScript.Name = "rtbFilterScript";
            this.rtbFilterScript.Size = new System.Drawing.Size(520, 93);
            this.rtbFilterScript.TabIndex = 10;
            this.rtbFilterScript.Text = "";
            //
            this.cmbSortType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSortType.FormattingEnabled = true;
            this.cmbSortType.Location = new System.Drawing.Point(418, 45);
            this.cmbSortType.Name = "cmbSortType";
            this.cmbSortType.Size = new System.Drawing.Size(124, 22);
            this.cmbSortType.TabIndex = 5;
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(328, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 14);
            this.label2.TabIndex = 4;
            this.label2.Text = ResManager.LoadKDString("排序方式", "002024030024399", SubSystemType.BOS);
            //
            this.cmbSortField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSortField.FormattingEnabled = true;
            this.cmbSortField.Location = new System.Drawing.Point(95, 45);
            this.cmbSortField.Name = "cmbSortField";
            this.cmbSortField.Size = new System.Drawing.Size(170, 22);
            this.cmbSortField.TabIndex = 3;
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 14);
            this.label1.TabIndex = 2;
            this.label1.Text = ResManager.LoadKDString("排序字段", "002024030024398", SubSystemType.BOS);

            //
            this.pnlButtom.Controls.Add(this._rowsColsPane);
            this.pnlButtom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButtom.Location = new System.Drawing.Point(0, 247);
            this.pnlButtom.Name = "pnlButtom";
            this.pnlButtom.Size = new System.Drawing.Size(700, 126);
            this.pnlButtom.TabIndex = 3;
            //
            this._rowsColsPane.Dock = System.Windows.Forms.DockStyle.Top;
            this._rowsColsPane.Location = new System.Drawing.Point(0, 0);
            this._rowsColsPane.Name = "_rowsColsPane";
            this._rowsColsPane.Size = new System.Drawing.Size(700, 117);
            this._rowsColsPane.TabIndex = 0;

            this.lbTips.AutoSize = true;
            this.lbTips.Location = new System.Drawing.Point(25, 211);
            this.lbTips.Name = "lbTips";
            this.lbTips.Size = new System.Drawing.Size(450, 28);
            this.lbTips.TabIndex = 12;
            this.lbTips.Text = ResManager.LoadKDString("审批路线的过滤条件只支持简单的OR和AND逻辑运算", "002024000007306", SubSystemType.BOS);

            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.pnlButtom);
            this.Controls.Add(this.pnlTop);
            this.Name = "PanelDataGrid";
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlButtom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resizes the grid to newCols columns through the model. Shrinking removes columns from
        /// the last index downward so the indexes still to be removed stay valid: 5 to 3 removes
        /// index 4, then 3. Growing appends newCols minus the current count, and each new column
        /// gets an id through the model. Equal counts change nothing.
        /// </summary>
        private void adjustCols(AbstractDataGrid grid, int newCols)
        {
            int curCols = grid.getColumnsCount();
            if (newCols < curCols)
            {
                //从后往前删除
                for (int i = curCols - 1; i >= newCols; i--)
                {
                    _core.GetModel().removeElement(grid, grid.getColumn(i));
                }
            }
            else if (newCols > curCols)
            {
                for (int i = 0, max = newCols - curCols; i < max; i++)
                {
                    AbstractColumn addCol = grid.addColumn();
                    _core.GetModel().AllotSubElementIdWidthFire(grid, addCol);
                }
            }
        }
        /// <summary>
        /// Sets the same localized label texts as InitializeComponent a second time; the checkbox
        /// text is not set here.
        /// </summary>
        private void InitText()
        {
            this.lblBindDs.Text = ResManager.LoadKDString("数据表格", "002024030006745", SubSystemType.BOS);
            this.label5.Text = ResManager.LoadKDString("数据源过滤条件", "002024030027222", SubSystemType.BOS);
            this.label2.Text = ResManager.LoadKDString("排序方式", "002024030024399", SubSystemType.BOS);
            this.label1.Text = ResManager.LoadKDString("排序字段", "002024030024398", SubSystemType.BOS);
            this.lbTips.Text = ResManager.LoadKDString("审批路线的过滤条件只支持简单的OR和AND逻辑运算", "002024000007306", SubSystemType.BOS);
        }

        #endregion

        #region Override methods

        public override string GetTitle()
        {
            return ResManager.LoadKDString("数据表格", "002024030006745", SubSystemType.BOS);
        }
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            _core = core;
            _model = core.GetModel();
            _dm = core.GetModel().DataManager;
            // Rebuilt on every call, so entries offered for the previously selected grid do not
            // remain.
            this.cmbBindDs.Items.Clear();
            // Only the first selected grid decides which sources are offered: a source is listed
            // only when the data manager returns an object for it and the grid's binding accepts
            // that object's type name.
            AbstractDataGrid grid = (AbstractDataGrid)eps[0].getLastPathComponent();
            IBindDataSource bindDs = grid.GetDataSource();
            //
            DataExtend[] dataExtends = _dm.GetAllDataExtends(new string[] { "param.context" });
            for (int i = 0; i < dataExtends.Length; i++)
            {
                DataExtend ext = dataExtends[i];

                Object obj = _dm.GetObject(ext.Name);
                if (obj == null || !bindDs.IsTypeSupport(obj.GetType().Name))
                {
                    continue;
                }
                cmbBindDs.Items.Add(ext);
            }
            // Nothing is selected yet; PrepareCtrlValue chooses the entry afterwards.
            this.cmbBindDs.SelectedIndex = -1;

            this.cmbSortType.Items.Clear();
            // Entry values are sort codes as strings: the blank entry at index 0, then 0 and 1.
            // BindSortType matches these against a field's SortType, and UpdateSortField parses
            // them back.
            this.cmbSortType.Items.Add(new ItemObject("", ""));
            this.cmbSortType.Items.Add(new ItemObject(0.ToString(), ResManager.LoadKDString("升序", "002024030024400", SubSystemType.BOS)));
            this.cmbSortType.Items.Add(new ItemObject(1.ToString(), ResManager.LoadKDString("降序", "002024030024568", SubSystemType.BOS)));
            this.cmbSortType.SelectedIndex = -1;

            // The filter box is re-enabled on each call and disabled only when the data selector's
            // form has one of the listed ModeTypeSubId values.
            rtbFilterScript.Enabled = true;
            BusinessInfo businessInfo = core.GetDataSelector(); ;
            if (businessInfo != null)
            {
                Kingdee.BOS.Core.Metadata.FormElement.Form form = businessInfo.GetForm();
                if (form != null && (form.ModeTypeSubId == 900 || form.ModeTypeSubId == 902 ||
                    form.ModeTypeSubId == 904 || form.ModeTypeSubId == 903 || form.ModeTypeSubId == 500))
                {
                    rtbFilterScript.Enabled = false;
                }
            }
            // The empty-source checkbox is shown only when the server version check for this key
            // passes and the property builds for the grid; its state is then read from the grid,
            // defaulting to unchecked.
            if (CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20230921"))
            {
                if (!IsDataSourceEmptyProperty.Instance().BuildProperty(grid))
                {
                    cbIsDataSourceEmpty.Visible = false;
                }
                else
                {
                    cbIsDataSourceEmpty.Visible = true;
                    cbIsDataSourceEmpty.Checked = ObjectUtils.Object2Bool(IsDataSourceEmptyProperty.Instance().GetValue(grid), false);
                }
            }
            else
            {
                cbIsDataSourceEmpty.Visible = false;
            }
        }

        /// <summary>
        /// Selects entries in the lists that PrepareSupplyValue filled, so it depends on that call
        /// having run.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            this._isSingleSelected = (eps.Length == 1);
            // Rows are never edited from this panel. Columns are editable only when exactly one
            // grid is selected, because updateElementValue calls adjustCols only then.
            this._rowsColsPane.setRowsCtrlEnabled(false);
            this._rowsColsPane.setColsCtrlEnabled(_isSingleSelected);

            AbstractDataGrid grid = (AbstractDataGrid)eps[0].getLastPathComponent();
            this._rowsColsPane.SetGrid(grid);
            this.cmbSortField.Items.Clear();

            //数据绑定
            string firstDs = grid.GetDataSource().GetDs();
            // Set when any selected grid binds a source different from the first one's, compared
            // by ordinal string equality. No single source, sort field or direction can then be
            // shown, so all three selections are cleared.
            bool isMixMultiDSs = false;
            for (int i = 1; i < eps.Length; i++)
            {
                grid = (AbstractDataGrid)eps[i].getLastPathComponent();
                if (!isMixMultiDSs && !string.Equals(firstDs, grid.GetDataSource().GetDs()))
                {
                    isMixMultiDSs = true;
                }
            }

            if (isMixMultiDSs)
            {
                this.cmbBindDs.SelectedIndex = -1;
                this.cmbSortField.SelectedIndex = -1;
                this.cmbSortType.SelectedIndex = -1;
            }
            else
            {
                DataExtend ext = null;
                // For the context source, the entry is taken from the list as it stands, and no
                // sort fields are loaded.
                if (string.Compare(firstDs, "context", true) == 0)
                {
                    foreach (Object item in this.cmbBindDs.Items)
                    {
                        if (item == null) { continue; }
                        DataExtend candidate = item as DataExtend;
                        if (candidate.Name.Equals(firstDs))
                        {
                            ext = candidate;
                            break;
                        }
                    }
                    if (ext != null)
                    {
                        this.rtbFilterScript.Text = ext.FilterString;
                    }
                }
                else
                {
                    // Sort fields come from the fields the model reports as used for this source;
                    // when there are none, the sort selections are cleared instead of bound.
                    ext = _dm.GetDataExtend(firstDs);
                    if (ext != null)
                    {
                        IList fields = _model.GetUsedFieldObjects(ext.Name);
                        if (fields == null || fields.Count == 0)
                        {
                            this.cmbSortField.SelectedItem = null;
                            this.cmbSortType.SelectedIndex = -1;
                        }
                        else
                        {
                            this.BindSortField(ext, fields);
                            this.BindSortType();
                        }
                        this.rtbFilterScript.Text = ext.FilterString;
                    }
                }

                // currentDSName is set before the entry is selected, so the SelectedIndexChanged
                // handler sees the same name and does not clear the sort selections that were just
                // bound.
                if (ext != null)
                {
                    currentDSName = ext.Name;
                    this.cmbBindDs.SelectedItem = ext;
                }
                // Called directly because SelectedIndexChanged does not fire when the entry was
                // already selected or no entry was found, and the tip label must still be updated.
                BindDsChangedHandle();
            }
        }

        /// <summary>
        /// Runs once for each selected element path.
        /// </summary>
        protected override void updateElementValue(ElementPath elePath)
        {
            AbstractDataGrid grid = (AbstractDataGrid)elePath.getLastPathComponent();
            if (this._isSingleSelected) //备注：_rowsColsPane的逻辑处理已经修改，允许多选，但是行操作在多选时屏蔽，列操作屏蔽无影响，所以此处无需修改
            {
                //修改行和列
                adjustCols(grid, this._rowsColsPane.getCols());
            }

            //接下来修改数据源
            if (this.cmbBindDs.SelectedIndex >= 0)
            {
                // A change of source clears the value of every cell in every row and column, since
                // existing cell bindings refer to the old source; rebinding the same source keeps
                // the cell values.
                DataExtend ext = (DataExtend)this.cmbBindDs.SelectedItem;
                //如果数据源名称和绑定名称不相同,清空所有单元格绑定信息
                if (grid.GetDataSource().GetDs() != ext.Name)
                {
                    grid.GetDataSource().SetDs(ext.Name);
                    //清除所有单元格的绑定信息
                    for (int i = 0, max = grid.getRowsCount(); i < max; i++)
                    {
                        for (int j = 0, max2 = grid.getColumnsCount(); j < max2; j++)
                        {
                            (grid.getCell(i, j) as AbstractDataGridCell).setValue(null);
                        }
                    }
                }
                // Sort choice and filter text are written to the selected source's DataExtend even
                // when the source did not change.
                this.UpdateSortField(ext);
                ext.FilterString = rtbFilterScript.Text;
            }

            //数据源为空 不输出
            if (IsDataSourceEmptyProperty.Instance().BuildProperty(grid))
            {
                // Guarded by the same BuildProperty check that decides whether the checkbox is
                // shown, so grids without the property are left untouched.
                IsDataSourceEmptyProperty.Instance().SetValue(grid, this.cbIsDataSourceEmpty.Checked);
            }
        }

        #region 数据源

        /// <summary>绑定排序字段</summary>
        private void BindSortField(DataExtend ext, IList usedFields)
        {
            // Only the first non-system sort item of the source is reflected in the selection;
            // system items are never shown.
            this.cmbSortField.Items.Clear();
            SystemR1PrintDataSortItem firstSort = null;
            IList orginSorts = (IList)ext.GetProperty(Key_Data_Sort);
            if (orginSorts != null)
            {
                foreach (SystemR1PrintDataSortItem item in orginSorts)
                {
                    if (item.IsSystem) { continue; }
                    firstSort = item;
                    break;
                }
            }
            // A blank Field is always the first entry, so the user can choose no sort field.
            this.cmbSortField.Items.Add(new Field());
            foreach (Field item in usedFields)
            {
                if (item == null)
                {
                    continue;
                }
                // Fields that are base properties of a sub-field, and related flex-group extension
                // fields, are left out of the list.
                if (item.IsBaseProperty && item.IsSubFieldBaseProperty)
                {
                    continue;
                }
                if (item.IsRelatedFlexGroupFieldExtend)
                {
                    continue;
                }
                cmbSortField.Items.Add(item);
                if (firstSort != null && firstSort.getSortField() != null)
                {
                    // Names are matched ignoring case. For example, a saved item with field fqty
                    // and type 1 gives a field named FQty SortType 1 and selects it; BindSortType
                    // then turns that into the direction entry with value 1.
                    if (firstSort.getSortField().Equals(item.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        item.SortType = (SotrTypeEnum)firstSort.getSortType();
                        cmbSortField.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>绑定排序方式</summary>
        private void BindSortType()
        {
            // Clears the direction first, so it stays empty when no field is selected or no
            // entry's value equals the field's SortType as an integer string; the blank entry
            // never matches.
            this.cmbSortType.SelectedIndex = -1;
            Field field = (Field)this.cmbSortField.SelectedItem;
            if (field == null)
            {
                return;
            }
            int sortType = (int)field.SortType;

            for (int i = 0, max = this.cmbSortType.Items.Count; i < max; i++)
            {
                if (this.cmbSortType.Items[i] != null)
                {
                    ItemObject item = this.cmbSortType.Items[i] as ItemObject;
                    if (sortType.ToString() == item.value)
                    {
                        this.cmbSortType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>更新排序字段</summary>
        private void UpdateSortField(DataExtend ext)
        {
            // Rebuilds the source's user sort from the current field and direction selections.
            Field fSortField = this.cmbSortField.SelectedItem as Field;

            ArrayList sortfields = ext.GetProperty(Key_Data_Sort) as ArrayList;
            // With no list yet, a new one is stored that holds one item for the selected field
            // with sort type 0, whatever direction is chosen; with no field selected, the stored
            // list is empty.
            if (sortfields == null)
            {
                sortfields = new ArrayList();
                if (fSortField != null)
                {
                    SystemR1PrintDataSortItem sitem = new SystemR1PrintDataSortItem();
                    sitem.IsSystem = false;
                    sitem.setSortType(0);
                    sitem.setSortField(fSortField.Name);
                    sortfields.Add(sitem);
                }
                ext.SetProperty(Key_Data_Sort, sortfields);
            }
            else
            {
                // Walks backward so that removing every non-system item skips nothing, while
                // system items stay in place; one item for the selected field is then appended.
                // For example, [system A, user B] with field C and direction 1 becomes [system A,
                // user C type 1].
                for (int i = sortfields.Count - 1; i >= 0; i--)
                {
                    SystemR1PrintDataSortItem sitem = sortfields[i] as SystemR1PrintDataSortItem;
                    if (sitem != null && !sitem.IsSystem)
                    {
                        sortfields.Remove(sitem);
                    }
                }
                if (fSortField != null)
                {
                    SystemR1PrintDataSortItem sitem = new SystemR1PrintDataSortItem();
                    sitem.IsSystem = false;
                    ItemObject iSortType = (ItemObject)this.cmbSortType.SelectedItem;
                    // A missing or blank direction falls back to 0.
                    if (fSortField == null || fSortField.Name == null || iSortType == null || string.IsNullOrEmpty(iSortType.value))
                    {
                        sitem.setSortType(0);
                    }
                    else
                    {
                        sitem.setSortType(int.Parse(iSortType.value));
                    }

                    sitem.setSortField(fSortField.Name);

                    sortfields.Add(sitem);
                }
            }
        }
        #endregion

        #region event handler

        /// <summary>
        /// When no direction is selected, this puts the text of the first entry, the blank one,
        /// into the direction box.
        /// </summary>
        protected void cmbSortField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbSortType.SelectedIndex == -1)
            {
                //默认第一个选中
                this.cmbSortType.Text = this.cmbSortType.Items[0].ToString(); 
            }
        }

        #endregion

        #endregion

        private void cmbBindDs_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDsChangedHandle();
        }

        /// <summary>
        /// Shows the tip label only for the workflow.approveLine source. When a different source
        /// replaces a non-blank currentDSName, the sort field and direction selections are cleared
        /// because they belonged to the old source; currentDSName then follows the selection.
        /// </summary>
        private void BindDsChangedHandle()
        {
            if (this.cmbBindDs.SelectedItem != null)
            {
                DataExtend itemSelected = this.cmbBindDs.SelectedItem as DataExtend;
                if (itemSelected.Name.Equals("workflow.approveLine"))
                    lbTips.Visible = true;
                else
                    lbTips.Visible = false;
                if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentDSName) && !itemSelected.Name.Equals(currentDSName))
                {
                    this.cmbSortField.SelectedIndex = -1;
                    this.cmbSortType.SelectedIndex = -1;
                }
                currentDSName = itemSelected.Name;
            }
            else
                lbTips.Visible = false;
        }
    }
}
