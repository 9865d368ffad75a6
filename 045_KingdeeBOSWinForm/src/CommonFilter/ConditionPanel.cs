/*
 * Edits a list of filter conditions in a grid, one condition per row, with columns for left
 * bracket, field, comparison, value, right bracket and AND/OR logic, all bound to the FilterRows
 * list of a FilterObject. Assigning FilterObject fills the field and logic drop-downs, makes sure
 * at least one row exists, resets the comparison-editor cache and binds the grid. From then on,
 * CustomRowCellEdit picks an editor for each row's comparison and value cells from that row's
 * field, and CellValueChanged writes each edit back into the matching FilterRow. CellValueChanged
 * also keeps an empty row at the end and resets values that no longer fit. Toolbar buttons and
 * context-menu items share the add, insert and delete handlers, and edits and row inserts or
 * deletes are reported through OnCellValueChanged.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Kingdee.BOS.WinForm.KDRepositoryItem;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.WinForm.CommonFilter
{
    #pragma warning disable 1591
    /// <summary>
    /// 条件面板
    /// </summary>
    public partial class ConditionPanel : UserControl, IKDControl
    {
        #region 变量、属性
        /// <summary>
        /// Filter configuration whose FilterRows list is the grid's data source. Most handlers use
        /// it without a null check, so FilterObject must be assigned before the grid is edited.
        /// </summary>
        private FilterObject _filterObject;

        /// <summary>
        /// Caches one comparison lookup editor per list. List&lt;T&gt; does not override Equals, so
        /// the key matches by reference. Fields that share the same CompareType list instance get
        /// one editor, while a separate list with equal content gets its own.
        /// </summary>
        private Dictionary<List<CompareType>, RepositoryItemLookUpEdit> _compareEditors;

        /// <summary>
        /// 筛选控件筛选行变化对应控件数据
        /// </summary>
        public delegate void CellValueChangedHandler(object sender, EventArgs e);

        /// <summary>
        /// 信息配置
        /// </summary>
        public FilterObject FilterObject
        {
            get
            {
                return _filterObject;
            }
            // The value must not be null, because SetFilterFieldList and the FilterRows check
            // below dereference it.
            set
            {
                // The field is assigned first because SetFilterFieldList reads FilterFieldList
                // through the FilterObject getter.
                _filterObject = value;
                this.SetFilterFieldList();
                this.SetLogicList();
                // Keeps at least one row so that an empty filter still shows an editable line.
                if (_filterObject.FilterRows.Count == 0)
                {
                    _filterObject.AddFilterRow(new FilterRow());
                }
                // A fresh cache is built for each filter object, so editors made for earlier
                // CompareType lists are not looked up again.
                this._compareEditors = new Dictionary<List<CompareType>, RepositoryItemLookUpEdit>();
                // Binding happens last, after the list is known to have at least one row.
                this.gridFilter.DataSource = this._filterObject.FilterRows;
            }
        }

        /// <summary>
        /// 筛选控件筛选行变化对应控件数据变化事件
        /// </summary>
        public event CellValueChangedHandler OnCellValueChanged;
        #endregion 变量、属性

        /// <summary>
        /// 动态表单内可以设置过滤信息配置，此处可以设置是否显示
        /// </summary>
        /// <param name="config"></param>
        public void LoadSubConfig(JSONObject config)
        {
            // Assigning through the property (not the field) replaces any current filter with an
            // empty one, which gets a single blank row.
            this.FilterObject = new FilterObject();

            object needShowFilter = null;
            bool isShowFilter = true;
            // If the key is missing, the columns stay visible. If it is present, its value is cast
            // straight to bool, so any other type throws.
            if (config.TryGetValue("IsRuntime", out needShowFilter))
            {
                isShowFilter = (bool)needShowFilter;
            }
            // When the value is false, every column except the field column is hidden, leaving
            // only field selection.
            if (!isShowFilter)
            {
                this.gridColP.Visible = false;
                this.gridColCompare.Visible = false;
                this.gridColValue.Visible = false;
                this.gridColSu.Visible = false;
                this.gridColLogic.Visible = false;
            }
        }

        /// <summary>
        /// 筛选条件行控件
        /// </summary>
        public GridView GridViewFilter { get { return this.gridViewFilter; } }

        /// <summary>
        /// 左括号列
        /// </summary>
        public GridColumn GridColumnStartSign { get { return this.gridColP; } }

        /// <summary>
        /// 右括号列
        /// </summary>
        public GridColumn GridColumnEndSign { get { return this.gridColSu; } }

        /// <summary>
        /// 逻辑列
        /// </summary>
        public GridColumn GridColumnEndLogic { get { return this.gridColLogic; } }

        /// <summary>
        /// 字段列
        /// </summary>
        public GridColumn GridColumnField { get { return this.gridColField; } }

        /// <summary>
        /// 比较列
        /// </summary>
        public GridColumn GridColumnCompare { get { return this.gridColCompare; } }

        /// <summary>
        /// 比较值列
        /// </summary>
        public GridColumn GridColumnValue { get { return this.gridColValue; } }

        /// <summary>
        /// 筛选表格
        /// </summary>
        public DevExpress.XtraGrid.GridControl GridFilter { get { return this.gridFilter; } }

        /// <summary>
        /// 筛选表格视图
        /// </summary>
        public GridView GridFilterView { get { return this.gridViewFilter; } }

        /// <summary>
        /// 自身
        /// </summary>
        /// <returns></returns>
        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// 语言
        /// </summary>
        public LocaleValue LocalText { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConditionPanel()
        {
            // InitializeComponent must run before the wiring below because it creates the menu
            // items and buttons. Each toolbar button shares its handler with the matching
            // context-menu item.
            this.InitializeComponent();
            this.MenuAddRow.Click += new EventHandler(this.MenuAddRow_Click);
            this.MenuDelRow.Click += new EventHandler(this.MenuDelRow_Click);
            this.MenuInsertRow.Click += new EventHandler(this.MenuInsertRow_Click);
            this.addRow.Click += new EventHandler(this.MenuAddRow_Click);
            this.deleteRow.Click += new EventHandler(this.MenuDelRow_Click);
            this.insertRow.Click += new EventHandler(this.MenuInsertRow_Click);
            this.refreshRow.Click += new EventHandler(this.MenuRefRow_Click);
        }

        #region 方法
        private void MenuAddRow_Click(object sender, EventArgs e)
        {
            // Adds the row at the end. LayoutChanged makes the view re-read the bound list so the
            // new row shows. Unlike insert and delete, this handler does not raise
            // OnCellValueChanged.
            this.FilterObject.AddFilterRow(new FilterRow());
            this.gridFilter.MainView.LayoutChanged();
        }

        /// <summary>
        /// 删行
        /// </summary>
        private void MenuDelRow_Click(object sender, EventArgs e)
        {
            // A negative handle means no data row is focused, and then nothing happens. Otherwise
            // the handle is used directly as the list index, which relies on rows showing in list
            // order; the designer turns sorting off on every column.
            if (this.gridViewFilter.FocusedRowHandle >= 0)
            {
                _filterObject.RemoveFilterRow(this.gridViewFilter.FocusedRowHandle);

                // Deleting the last row puts a blank one back, keeping the rule of at least one
                // row.
                if (_filterObject.FilterRows.Count == 0)
                {
                    _filterObject.AddFilterRow(new FilterRow());
                }

                this.gridFilter.MainView.LayoutChanged();
                if (OnCellValueChanged != null)
                {
                    OnCellValueChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 插行
        /// </summary>
        private void MenuInsertRow_Click(object sender, EventArgs e)
        {
            // Inserts before the focused row, pushing it down. With no focused row the new row
            // goes in at index 0. For example, focus on handle 2 puts the new row at index 2 and
            // the old row moves to 3.
            int iRow = 0;
            if (this.gridViewFilter.FocusedRowHandle >= 0)
            {
                iRow = this.gridViewFilter.FocusedRowHandle;
            }
            this.FilterObject.AddFilterRow(iRow,new FilterRow());
            this.gridFilter.MainView.LayoutChanged();
            if (OnCellValueChanged != null)
            {
                OnCellValueChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// 刷新行
        /// </summary>
        private void MenuRefRow_Click(object sender, EventArgs e)
        {
            this.gridFilter.MainView.LayoutChanged();
        }

        /// <summary>
        /// 设置字段列表
        /// </summary>
        private void SetFilterFieldList()
        {
            // The lookup shows only the Caption column of FilterFieldList. No ValueMember is set,
            // so the selected item object itself becomes the cell value; this is why the
            // FilterField cell is later read with "as FilterField".
            LookUpColumnInfo info = new LookUpColumnInfo();
            info.FieldName = "Caption";

            // Clearing first stops a duplicate Caption column from being added each time
            // FilterObject is reassigned.
            this.repositoryItemLookUpEditFieldName.Columns.Clear();
            this.repositoryItemLookUpEditFieldName.Columns.Add(info);
            this.repositoryItemLookUpEditFieldName.DataSource = this.FilterObject.FilterFieldList;
            this.repositoryItemLookUpEditFieldName.ShowHeader = false;
            this.repositoryItemLookUpEditFieldName.ShowFooter = false;
            this.repositoryItemLookUpEditFieldName.DisplayMember = "Caption";
        }

        /// <summary>
        /// 设置逻辑列表
        /// </summary>
        private void SetLogicList()
        {
            // Two-row table: FID holds the stored value ("AND" or "OR") and FLogic holds the
            // localized text shown in the drop-down.
            DataTable table = new DataTable();
            table.BeginInit();
            table.Columns.Add("FID");
            table.Columns.Add("FLogic");
            table.EndInit();

            table.Rows.Add("AND", ResManager.LoadKDString("并且", "002427030007483", Kingdee.BOS.Resource.SubSystemType.SZHCLR));
            table.Rows.Add("OR", ResManager.LoadKDString("或", "002427030007564", Kingdee.BOS.Resource.SubSystemType.SZHCLR));

            LookUpColumnInfo info = new LookUpColumnInfo();
            info.FieldName = "FLogic";

            this.repositoryItemLookUpEditLogic.NullText = "";
            this.repositoryItemLookUpEditLogic.Columns.Add(info);
            this.repositoryItemLookUpEditLogic.DataSource = table;
            this.repositoryItemLookUpEditLogic.DisplayMember = "FLogic";
            this.repositoryItemLookUpEditLogic.ValueMember = "FID";
        }

        /// <summary>
        /// CellEditor显示
        /// </summary>
        private void gridViewFilter_ShownEditor(object sender, EventArgs e)
        {
            // Runs only when the value cell's editor opens. It lines the editor's selection up
            // with the stored cell value. Every exception inside is swallowed, so opening the
            // editor never fails on a value it cannot match.
            if (string.Compare(this.gridViewFilter.FocusedColumn.FieldName, "Value", true) == 0)
            {
                try
                {
                    var value = this.gridViewFilter.GetRowCellValue(this.gridViewFilter.FocusedRowHandle, this.gridColValue);
                    RepositoryItemLookUpEdit itemLookUpEdit = this.gridViewFilter.ActiveEditor.Properties as RepositoryItemLookUpEdit;
                    if (itemLookUpEdit != null)
                    {
                        DataTable table = itemLookUpEdit.DataSource as DataTable;
                        if (table != null)
                        {
                            // 取得显示值的行
                            DataRow[] foundRows = table.Select(string.Format("{0}={1}", itemLookUpEdit.ValueMember, value));
                            if (foundRows.Length > 0)
                            {
                                // The filter string takes the form ValueMember=value, for example
                                // "FID=3". The position of the first matching row becomes the
                                // lookup's selected item.
                                itemLookUpEdit.OwnerEdit.ItemIndex = table.Rows.IndexOf(foundRows[0]);
                            }
                        }
                    }
                    else if (this.gridViewFilter.ActiveEditor is CheckEdit)
                    {
                        // 如果筛选字段类型为布尔型，则判断比较值中的值是否为0等同意uncheck，非0的为check
                        var isEdit = this.gridViewFilter.ActiveEditor as CheckEdit;
                        try
                        {
                            // Convert.ToBoolean accepts bool, numbers (non-zero is true) and the
                            // strings "True" and "False". Any other value throws, the exception is
                            // ignored, and the check state is left unchanged.
                            isEdit.Checked = Convert.ToBoolean(value);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Picks per-row editors for the comparison and value cells from the field chosen in that
        /// row. If the field is missing, has an empty FieldName or has no comparison types,
        /// e.RepositoryItem is not touched, so the column's default editor is used.
        /// </summary>
        private void gridViewFilter_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            // 字段
            var filterField = this.gridViewFilter.GetRowCellValue(e.RowHandle, this.gridColField) as FilterField;
            // 比较
            if (string.Compare(e.Column.FieldName, "CompareType", true) == 0)
            {
                //当筛选的字段为空时，则不设置比较编辑器
                var sCType = new List<CompareType>();
                if (filterField != null && !string.IsNullOrWhiteSpace(filterField.FieldName))
                {
                    sCType = filterField.CompareType;
                }
                if (sCType.Count > 0)
                {
                    try
                    {
                        // Comparison editors come from the cache, so every row whose field shares
                        // a CompareType list instance uses one editor object.
                        e.RepositoryItem = this.GetCompareEditor(sCType);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
            // 比较值
            if (string.Compare(e.Column.FieldName, "Value", true) == 0)
            {
                //当筛选的字段为空时，则不设置比较值编辑器
                var sCType = new List<CompareType>();
                if (filterField != null && !string.IsNullOrWhiteSpace(filterField.FieldName))
                {
                    sCType = filterField.CompareType;
                }
                if (sCType.Count > 0)
                {
                    // A new value editor is built on every call and depends on the row's current
                    // comparison type (see GetValueEditor).
                    e.RepositoryItem = this.GetValueEditor(e.RowHandle, sCType);
                    RepositoryItemLookUpEdit look = e.RepositoryItem as RepositoryItemLookUpEdit;
                    if (look != null)
                    {
                        DataTable table = look.DataSource as DataTable;
                        if (table != null)
                        {
                            object rowValue = this.gridViewFilter.GetRowCellValue(e.RowHandle, this.gridColValue);
                            // DBNull would make an invalid filter expression, so "-1" is used as
                            // the value to look for.
                            if (rowValue == DBNull.Value)
                            {
                                rowValue = "-1";
                            }
                            DataRow[] foundRows;
                            try
                            {
                                // The unquoted form is tried first for numeric keys. If Select
                                // throws, for example because "FID=ABC" treats ABC as a column
                                // name, it retries with the quoted form "FID='ABC'".
                                foundRows = table.Select(string.Format("{0}={1}", look.ValueMember, rowValue));
                            }
                            catch
                            {
                                foundRows = table.Select(string.Format("{0}='{1}'", look.ValueMember, rowValue));
                            }
                            // A value not found in a non-empty lookup table is replaced by the key
                            // of the table's first row, so the cell always holds a selectable
                            // entry.
                            if (foundRows.Length == 0 && table.Rows.Count > 0)
                            {
                                this.gridViewFilter.SetRowCellValue(e.RowHandle, this.gridColValue, table.Rows[0][look.ValueMember]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes grid edits back into the bound FilterRow, using the row handle as its index in
        /// FilterRows, and then always raises OnCellValueChanged.
        /// </summary>
        private void gridViewFilter_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var filterRow = this.FilterObject.FilterRows[e.RowHandle];
            // Records the row's current position, which RemoveFilterRow uses below.
            filterRow.RowIndex = e.RowHandle; // 记录此行在Grid中的绝对Index
            //字段
            if (string.Compare(e.Column.FieldName, "FilterField", true) == 0)
            {
                FilterField value = e.Value as FilterField;
                // The old value is read from the focused row, not from e.RowHandle. It is used
                // only to decide whether to clear the value.
                object objValue = gridViewFilter.GetRowCellValue(gridViewFilter.FocusedRowHandle, gridColValue);
                // A newly chosen field resets the comparison to its first allowed type.
                if (value != null && value.CompareType.Count > 0)
                {
                    filterRow.CompareType = value.CompareType[0];
                    // Picking an entry with an empty FieldName removes the row, and a blank row is
                    // put back if the list becomes empty.
                    if (StringUtils.IsEmpty(value.FieldName))
                    {
                        // 删除此行
                        this._filterObject.RemoveFilterRow(filterRow.RowIndex);
                        if (_filterObject.FilterRows.Count == 0)
                        {
                            _filterObject.AddFilterRow(new FilterRow());
                        }
                        this.gridViewFilter.LayoutChanged(); //刷新下面板
                    }
                    else if (filterRow.RowIndex == (this._filterObject.FilterRows.Count - 1))
                    {
                        // 如果当前行是最后一行，且字段不为空，则添加一空行
                        this._filterObject.AddFilterRow(new FilterRow());
                        this.gridViewFilter.LayoutChanged(); //刷新下面板
                    }
                }
                // Changing the field clears a value entered for the previous field.
                if (objValue != null && objValue.ToString() != "")
                {
                    filterRow.Value = "";
                }
                // These defaults run after the clear, so decimal fields start at "0" and SqlChar
                // fields at "False".
                if (filterRow.FilterField != null && filterRow.FilterField.FieldType == SqlStorageType.SqlDecimal)
                {
                    filterRow.Value = "0";
                }
                if (filterRow.FilterField != null && filterRow.FilterField.FieldType == SqlStorageType.SqlChar)
                {
                    filterRow.Value = "False";
                }
            }
            //比较
            else if (string.Compare(e.Column.FieldName, "CompareType", true) == 0)
            {
                // Comparisons that take no input drop any stored value.
                if (!filterRow.CompareType.NeedInput)
                {
                    filterRow.Value = "";
                }
            }
            else if (string.Compare(e.Column.FieldName, "Value") == 0)
            {
                if (filterRow != null)
                {
                    // For date fields the value is normalized with ToLongDateString, which depends
                    // on the current culture. This does not apply to the listed relative-day
                    // comparisons, whose value is a day count from the spin editor (see
                    // GetFieldEditValueCtl). A value that cannot be converted becomes "".
                    switch (filterRow.FilterField.FieldType)
                    {
                        case SqlStorageType.SqlSmalldatetime:
                        case SqlStorageType.SqlDatetime:
                            try
                            {
                                if (string.Compare(filterRow.CompareType.Value, "TODAYBEFORE", true) != 0
                                    && string.Compare(filterRow.CompareType.Value, "TODAYAFTER", true) != 0
                                    && string.Compare(filterRow.CompareType.Value, "TODAYIN", true) != 0
                                    && string.Compare(filterRow.CompareType.Value, "TODAYBEFOREDAYSBEFORE", true) != 0
                                    && string.Compare(filterRow.CompareType.Value, "TODAYAFTERDAYSAFTER", true) != 0
                                    && string.Compare(filterRow.CompareType.Value, "DAYBEFORETODAY", true) != 0)
                                {
                                    filterRow.Value = Convert.ToDateTime(e.Value).ToLongDateString();
                                }
                            }
                            catch
                            {
                                filterRow.Value = "";
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (string.Compare(e.Column.FieldName, "FLogic", true) == 0)
            {
                // Only a value whose text equals "AND" gives AND. Any other value, and null, gives
                // OR.
                if (e.Value != null)
                {
                    if (e.Value.ToString() == LogicOperate.AND.ToString())
                    {
                        filterRow.Logic = LogicOperate.AND;
                    }
                    else
                    {
                        filterRow.Logic = LogicOperate.OR;
                    }
                }
                else
                {
                    filterRow.Logic = LogicOperate.OR;
                }
            }
            // The grid's CellValueChangedEventArgs is passed on as the EventArgs, so subscribers
            // can cast it to find the column and row.
            if (this.OnCellValueChanged != null)
            {
                this.OnCellValueChanged(this, e);
            }
        }

        /// <summary>
        /// 获取可输入的表达式编辑器
        /// </summary>
        /// <param name="sCType">比较类型列表</param>
        /// <returns>编辑器</returns>
        private RepositoryItemLookUpEdit GetCompareEditor(List<CompareType> sCType)
        {
            // Builds a lookup that shows each CompareType's Name. With no ValueMember, the cell
            // holds the CompareType object itself, which CellValueChanged and GetValueEditor read
            // through filterRow.CompareType.
            RepositoryItemLookUpEdit compareEditor = null;
            if (!_compareEditors.TryGetValue(sCType, out compareEditor))
            {
                //构造比较编辑器
                compareEditor = new RepositoryItemLookUpEdit();
                compareEditor.ShowHeader = false;
                compareEditor.DataSource = sCType;
                compareEditor.DisplayMember = "Name";
                compareEditor.NullText = "";
                compareEditor.EditValueChanged += new EventHandler(this.CompareEditor_EditValueChanged);
                LookUpColumnInfo info = new LookUpColumnInfo();
                info.FieldName = "Name";
                compareEditor.Columns.Add(info);

                //为了编辑器随着Grid一起释放
                this.gridFilter.RepositoryItems.Add(compareEditor);
                _compareEditors.Add(sCType, compareEditor);
            }
            return compareEditor;
        }

        /// <summary>
        /// PostEditor commits the selection to the row at once, so CellValueChanged runs without
        /// the user leaving the cell. The other EditValueChanged handlers below do the same for
        /// their columns.
        /// </summary>
        private void CompareEditor_EditValueChanged(object sender, EventArgs e)
        {
            this.gridViewFilter.PostEditor();
        }

        /// <summary>
        /// 获取值编辑器
        /// </summary>
        /// <param name="rowHandle">行位置</param>
        private RepositoryItem GetValueEditor(int rowHandle, List<CompareType> sCType)
        {
            // Row handles beyond the list, such as the grid's new-item row, get no editor. Rows
            // with no comparison type or one without a name get none either.
            if (rowHandle >= FilterObject.FilterRows.Count)
            {
                return null;
            }
            var filterRow = this.FilterObject.FilterRows[rowHandle];
            RepositoryItem repositoryItem = null;
            var compareType = filterRow.CompareType;
            if (compareType == null || string.IsNullOrEmpty(compareType.Name))
            {
                return null;
            }

            // Comparisons that need input get an editor built from the field. The rest get a radio
            // group that cannot take focus and has a yellow background, showing there is nothing
            // to enter. Either way, EditValueChanged is wired to post the value back to the grid.
            if (compareType.NeedInput)
            {
                repositoryItem = this.GetFieldEditValueCtl(filterRow);
            }
            else
            {
                
                repositoryItem = new RepositoryItemRadioGroup();
                repositoryItem.NullText="";
                repositoryItem.AllowFocused = false;
                repositoryItem.Appearance.BackColor = Color.Yellow;
            }

            //y用于信息列表的筛选控件，需获得值变化时将获得的值放到内存数据中（filterObj）
            repositoryItem.EditValueChanged += new EventHandler(this.repositoryItemComboBoxSu_EditValueChanged);
            return repositoryItem;
        }
        #endregion 方法

        /// <summary>
        /// 获取字段的输入值编辑控件
        /// </summary>
        /// <param name="filterRow">过滤行</param>
        /// <returns></returns>
        private RepositoryItem GetFieldEditValueCtl(FilterRow filterRow)
        {
            // The listed relative-day comparisons take a whole number of days from 0 to 9999 in a
            // spin editor. All other comparisons build an editor from the field's Editor JSON.
            RepositoryItem repositoryItem = null;
            if (string.Compare(filterRow.CompareType.Value, "TODAYBEFORE", true) == 0
                || string.Compare(filterRow.CompareType.Value, "TODAYAFTER", true) == 0
                || string.Compare(filterRow.CompareType.Value, "TODAYIN", true) == 0
                || string.Compare(filterRow.CompareType.Value, "TODAYBEFOREDAYSBEFORE", true) == 0
                || string.Compare(filterRow.CompareType.Value, "TODAYAFTERDAYSAFTER", true) == 0
                || string.Compare(filterRow.CompareType.Value, "DAYBEFORETODAY", true) == 0)
            {
                repositoryItem = new RepositoryItemSpinEdit() { MaxValue = 9999, MinValue = 0, IsFloatValue =false};
            }
            else
            {
                // editConfig is the field's own Editor object, so every Put below changes that
                // field's config for later calls too.
                JSONObject editConfig = filterRow.FilterField.Editor;

                // For lookup fields, SrcFieldName is pointed at the lookup's name property or
                // number property, depending on whether the filter source field is the lookup
                // object's name field or number field.
                if (filterRow.FilterField is FilterLookUpField && ((FilterLookUpField)filterRow.FilterField).LookUpField.LookUpObject!=null)
               {
                    if (StringUtils.EqualsIgnoreCase(((FilterLookUpField)filterRow.FilterField).LookUpField.LookUpObject.NameFieldName, ((FilterLookUpField)filterRow.FilterField).SrcFieldName))
                    {
                        editConfig.Put("SrcFieldName", ((FilterLookUpField)filterRow.FilterField).LookUpField.NameProperty.PropertyName);
                    }
                    else if (StringUtils.EqualsIgnoreCase(((FilterLookUpField)filterRow.FilterField).LookUpField.LookUpObject.NumberFieldName, ((FilterLookUpField)filterRow.FilterField).SrcFieldName))
                    {
                        editConfig.Put("SrcFieldName", ((FilterLookUpField)filterRow.FilterField).LookUpField.NumberProperty.PropertyName);
                    }

                    // Group fields with a table name are marked so the factory can build a
                    // group-aware editor.
                    if (((FilterLookUpField)filterRow.FilterField).LookUpField is GroupField)
                    {
                        var lookUpObjTable = ((FilterLookUpField)filterRow.FilterField).LookUpField.LookUpObject.TableName;
                        if (!string.IsNullOrWhiteSpace(lookUpObjTable))
                        {
                            editConfig.Put("IsGroupField", true);
                            editConfig.Put("GroupTableName", lookUpObjTable);
                        }
                    }
                }

                //判断物料是否是按物料类型分类,物料类型则需要输用户输入了物料类型值为筛选条件后，才能筛选出物料
                object sItemClassTypeFieldKey = string.Empty;
                // When the config names a type-key field, the lookup is limited to the type chosen
                // in the filter row for that field.
                editConfig.TryGetValue("ItemClassTypeFieldKey", out sItemClassTypeFieldKey);
                if (sItemClassTypeFieldKey != null
                    && !string.IsNullOrEmpty(sItemClassTypeFieldKey.ToString()))
                {
                    var itemClassKeyFilterRow = this.FilterObject.FilterRows.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.FilterField.FieldName, sItemClassTypeFieldKey.ToString()));
                    string itemClassKeyName = (string)editConfig.Get("ItemClassTypeFieldName");
                    // 没有添加物料类型的筛选条件
                    if (itemClassKeyFilterRow == null)
                    {
                        // The hint is thrown once per row, tracked by its hash code. The first
                        // call for a row throws KDExceptionValidate; later calls fall through and
                        // build the editor without a type restriction.
                        if (!this._ItemClassTypeFieldInputHinted.Contains(filterRow.GetHashCode()))
                        {
                            this._ItemClassTypeFieldInputHinted.Add(filterRow.GetHashCode());
                            editConfig.Put("ItemClassTypeFieldInputHinted", true);
                            string exceptionMsg = string.Format(ResManager.LoadKDString("请先设置{0}字段的值！", "002022030016636", SubSystemType.SZHCLR), itemClassKeyName);
                            throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.SZHCLR), exceptionMsg);
                        }
                    }
                    else
                    {
                        // 已经输入了物料类型条件
                        string itemClassKeyValue = itemClassKeyFilterRow.Value;
                        // Same one-time hint when the type row exists but has a blank value. After
                        // the hint, the blank value is still written as LookUpObjectFormID.
                        if (string.IsNullOrWhiteSpace(itemClassKeyValue) && !this._ItemClassTypeFieldInputHinted.Contains(filterRow.GetHashCode()))
                        {
                            this._ItemClassTypeFieldInputHinted.Add(filterRow.GetHashCode());
                            string exceptionMsg = string.Format(ResManager.LoadKDString("请先设置{0}字段的值！", "002022030016636", SubSystemType.SZHCLR), itemClassKeyName);
                            throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.SZHCLR), exceptionMsg);
                        }
                        // The type row's value decides which lookup object the editor lists.
                        editConfig.Put("LookUpObjectFormID", itemClassKeyValue);
                    }
                }
                // Both branches end here, so the factory always gets the config as changed above.
                repositoryItem = KDRepositoryItemFactory.CreateRepositoryItem(editConfig);
            }
            return repositoryItem;
        }

        /// <summary>
        /// Hash codes of filter rows that have already shown the type-key hint. The shown code
        /// never clears it, so entries stay after FilterObject is reassigned.
        /// </summary>
        private List<int> _ItemClassTypeFieldInputHinted = new List<int>();

        private void ItemButton_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            BaseEdit le = sender as BaseEdit;
            LookUp(le);
        }

        /// <summary>
        /// 弹出项目属性窗口
        /// </summary>
        /// <param name="ctl"></param>
        private void LookUp(BaseEdit ctl)
        {
        }

        private string GetField(int rowHandle)
        {
            string ret = null;
            object filterName = this.gridViewFilter.GetRowCellValue(rowHandle, "FFieldName");
            if (filterName != null && filterName.ToString().Length > 0)
            {
                foreach (string sName in this.FilterObject.GetSelectFieldNames())
                {
                    if (sName == filterName.ToString())
                    {
                        ret = sName;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 字段列
        /// </summary>
        private void repositoryItemLookUpEditFieldName_EditValueChanged(object sender, EventArgs e)
        {
            this.gridViewFilter.PostEditor();
        }

        /// <summary>
        /// 字段列
        /// </summary>
        private void repositoryItemLookUpEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // The display text is the value's ToString(), which for the field column is the
            // FilterField object itself, not its Caption member.
            if (e.Value != null)
            {
                e.DisplayText = e.Value.ToString();
            }
        }

        /// <summary>
        /// 左括号
        /// </summary>
        private void repositoryItemComboBoxPre_EditValueChanged(object sender, EventArgs e)
        {
            this.gridViewFilter.PostEditor();
        }

        /// <summary>
        /// 右括号
        /// </summary>
        private void repositoryItemComboBoxSu_EditValueChanged(object sender, EventArgs e)
        {
            // Besides the right-bracket column, this handler is also attached to every value
            // editor built in GetValueEditor.
            this.gridViewFilter.PostEditor();
        }

        /// <summary>
        /// 逻辑
        /// </summary>
        private void repositoryItemLookUpEditLogic_EditValueChanged(object sender, EventArgs e)
        {
            this.gridViewFilter.PostEditor();
        }

        /// <summary>
        /// 布尔型字段下拉框选择事件
        /// 当布尔型字段的比较值采用下拉框的方式一是有空白行，一是顺序有问题，故单独写一个事件
        /// </summary>
        private void repositoryItemLookUpEditBool_EditValueChanged(object sender, EventArgs e)
        {
            this.gridViewFilter.PostEditor();
        }

        private void ConditionPanel_Load(object sender, EventArgs e)
        {
            // Editing is switched on only if FilterObject was assigned before the control loaded.
            // Otherwise the view's Editable option is left as it is.
            if (this.FilterObject != null)
            {
                this.gridViewFilter.OptionsBehavior.Editable = true;
            }
        }

        internal void SetFilterGridAppearance(FilterGridAppearance filterGridAppearance)
        {
        }
    }
    #pragma warning restore 1591
}
