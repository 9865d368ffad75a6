/*
 * Shows a lookup dialog that loads records for one form id, or a group list when IsGroupField is
 * set, and lists each as a number and name row. The chosen record is handed back in SelectValue.
 * OnLoad fills _baseDataObjects, and BindData2View copies it into SelectData rows bound to the
 * grid. The OK and double-click handlers then map the chosen row Ids back to the loaded objects.
 * Single-select returns one DynamicObject; multi-select returns a DynamicObjectCollection of the
 * checked rows. HeadFilter, IsGroupField and GroupTableName must be set before the form loads,
 * because OnLoad reads them.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDBosF7Form : KDDynamicForm
    {
        private KDTable _grid;
        private GridView _gridView;
        public object SelectValue { get; private set; }

        private string _lookupObjectFormId = string.Empty;
        private string _numberPropertyName = string.Empty;
        private string _namePropertyName = string.Empty;
        public string HeadFilter { get; set; }

        public bool IsGroupField { get; set; }

        public string GroupTableName { get; set; }

        /// <summary>
        /// Static, so every instance of this form shares one array and each OnLoad replaces
        /// whatever an earlier instance loaded; the selection handlers take their results from
        /// here, not from the grid rows.
        /// </summary>
        private static DynamicObject[] _baseDataObjects;
        /// <summary>
        /// Rows bound to the grid; each Id is the string form of the source object's key and is the
        /// only link back to _baseDataObjects.
        /// </summary>
        private List<KDBosF7Form.SelectData> _selectDatas = new List<KDBosF7Form.SelectData>();

        private FormMetadata _meta;

        private BusinessInfo _businessinfo;
        private bool _isMultiSelect;
        /// <summary>
        /// Uses the fixed property names Number and Name for the display columns; IniGirdView runs
        /// after _isMultiSelect is set because it reads that flag.
        /// </summary>
        public KDBosF7Form(string lookupObjectId, bool isMultiSelect) : base("BOS_BaseDataSelector")
        {
            _lookupObjectFormId = lookupObjectId;
            _isMultiSelect = isMultiSelect;
            _numberPropertyName = "Number";
            _namePropertyName = "Name";
            IniGirdView();
        }
        /// <summary>
        /// Lets the caller name the properties that feed the number and name columns; BindData2View
        /// falls back to other values when the objects lack them.
        /// </summary>
        public KDBosF7Form(string lookupObjectId, bool isMultiSelect, string numberPropertyName, string namePropertyName)
            : base("BOS_BaseDataSelector")
        {
            _lookupObjectFormId = lookupObjectId;
            _isMultiSelect = isMultiSelect;
            _numberPropertyName = numberPropertyName;
            _namePropertyName = namePropertyName;
            IniGirdView();
        }


        /// <summary>
        /// Sets up the grid with the auto-filter row on and grouping and detail UI off. The
        /// FIsSelect, FNumber and FName columns are bound by FieldName to SelectData properties,
        /// and only the checkbox is editable.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this._grid = this.GetControl<KDTable>("FDataList");
            this._gridView = (GridView)_grid.MainView;
            this._gridView.OptionsView.ShowAutoFilterRow = true;
            this._gridView.OptionsView.ShowGroupPanel = false;
            this._gridView.OptionsView.ShowChildrenInGroupPanel = false;
            this._gridView.OptionsView.ShowDetailButtons = false;
            this._gridView.OptionsView.NewItemRowPosition = NewItemRowPosition.None;
            this._gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this._gridView.DoubleClick += _gridView_DoubleClick;
            this._gridView.MouseDown += _gridView_MouseDown;
            RepositoryItemCheckEdit repositoryItem = new RepositoryItemCheckEdit();
            repositoryItem.ReadOnly = false;
            repositoryItem.NullText = "";
            this._grid.RepositoryItems.Add(repositoryItem);
            GridColumn col = this.GetColumn("FIsSelect");
            col.FieldName = "IsSelect";
            col.OptionsColumn.ReadOnly = false;
            col.OptionsColumn.AllowEdit = true;
            col.ColumnEdit = repositoryItem;

            col = this.GetColumn("FNumber");
            col.AppearanceCell.Options.UseTextOptions = true;
            col.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            col.FieldName = "Number";
            col.OptionsColumn.AllowEdit = false;
            col.Visible = true;

            col = this.GetColumn("FName");
            col.AppearanceCell.Options.UseTextOptions = true;
            col.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            col.FieldName = "Name";
            col.OptionsColumn.AllowEdit = false;
            col.Visible = true;

            KDWorkButton kd = this.GetControl<KDWorkButton>("FBtnOk");
            kd.Click += btnOK_Click;
            kd.DialogResult = DialogResult.OK;
            kd = this.GetControl<KDWorkButton>("FBtnCancel");
            kd.DialogResult = DialogResult.Cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _meta = MCacheManager.Instance.Load(_lookupObjectFormId, false) as FormMetadata;
            _businessinfo = _meta.BusinessInfo;
            // The window caption is the lookup form's name followed by a localized suffix.
            this.Text = _businessinfo.GetForm().Name + ResManager.LoadKDString("列表", "002427030012274", SubSystemType.BOS);
            OQLFilter headfilter = OQLFilter.CreateHeadEntityFilter(HeadFilter);
            BusinessDataServiceProxy proxy = new BusinessDataServiceProxy();
            if (!IsGroupField)
            {
                _baseDataObjects = proxy.Load(_lookupObjectFormId, null, headfilter);
                // When both id and msterid exist, keeps only rows where they match as strings; for
                // example, rows (id 100, msterid 100) and (id 101, msterid 100) leave only the
                // first.
                if (_baseDataObjects.Length > 0 && _baseDataObjects[0].DynamicObjectType.Properties.Contains("id") &&
                    _baseDataObjects[0].DynamicObjectType.Properties.Contains("msterid"))
                {
                    _baseDataObjects = _baseDataObjects.Where(p => p["id"].ToString() == p["msterid"].ToString()).ToArray();
                }
            }
            else
            {
                // Group mode ignores HeadFilter and reads the list for GroupTableName.
                _baseDataObjects = proxy.LoadFormGroupList(GroupTableName);
            }
            BindData2View();
        }

        /// <summary>
        /// Rebuilds _selectDatas from _baseDataObjects and binds it to the grid. Normal mode checks
        /// each property and uses an empty string when it is missing or null. Group mode reads the
        /// upper-case ID, NUMBER and NAME keys directly.
        /// </summary>
        private void BindData2View()
        {
            _selectDatas.Clear();
            if (!IsGroupField)
            {
                if (_baseDataObjects.Count() > 0)
                {
                    foreach (DynamicObject obj in _baseDataObjects)
                    {
                        KDBosF7Form.SelectData _S_sd = new KDBosF7Form.SelectData();
                        if (obj.DynamicObjectType.Properties.Contains(((DynamicMetadata)obj.DynamicObjectType.PrimaryKey).Name) && obj[((DynamicMetadata)obj.DynamicObjectType.PrimaryKey).Name] != null)
                        {
                            _S_sd.Id = obj[((DynamicMetadata)obj.DynamicObjectType.PrimaryKey).Name].ToString();
                        }
                        else
                        {
                            _S_sd.Id = "";
                        }
                        // Number falls back to an Id property, then to an empty string; for
                        // example, an object with Id 7 and no number property shows 7.
                        if (obj.DynamicObjectType.Properties.Contains(_numberPropertyName) && obj[_numberPropertyName] != null)
                        {
                            _S_sd.Number = obj[_numberPropertyName].ToString();
                        }
                        else if (obj.DynamicObjectType.Properties.Contains("Id") && obj["Id"] != null)
                        {
                            _S_sd.Number = obj["Id"].ToString();
                        }
                        else
                        {
                            _S_sd.Number = "";
                        }
                        if (obj.DynamicObjectType.Properties.Contains(_namePropertyName) && obj[_namePropertyName] != null)
                        {
                            _S_sd.Name = obj[_namePropertyName].ToString();
                        }
                        else
                        {
                            _S_sd.Name = "";
                        }
                        _S_sd.IsSelect = false;
                        _selectDatas.Add(_S_sd);
                    }
                }
            }
            else
            {
                // An empty group list returns before the DataSource assignment, so the grid keeps
                // whatever it already showed.
                if (_baseDataObjects.Length == 0)
                {
                    return;
                }
                foreach (DynamicObject obj in _baseDataObjects)
                {
                    SelectData _S_sd = new SelectData();
                    _S_sd.Id = obj["ID"].ToString();
                    _S_sd.Number = obj["NUMBER"].ToString();
                    _S_sd.Name = obj["NAME"].ToString();
                    _S_sd.IsSelect = false;
                    _selectDatas.Add(_S_sd);
                }
            }
            this._grid.DataSource = _selectDatas;
        }

        /// <summary>
        /// Acts only in single-select mode. It maps the focused row's Id back to the source object
        /// with a case-insensitive string compare and closes, setting OK only when a match was
        /// found.
        /// </summary>
        private void _gridView_DoubleClick(object sender, EventArgs e)
        {
            if (!_isMultiSelect)
            {
                object source = _gridView.GetFocusedRow();
                if (source != null)
                {

                    string pk = (source as SelectData).Id;
                    if (!IsGroupField)
                    {
                        SelectValue = _baseDataObjects
                            .Where(p => string.Equals(p[((DynamicMetadata)p.DynamicObjectType.PrimaryKey).Name].ToString(), pk, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    }
                    else
                    {
                        SelectValue = _baseDataObjects
                            .Where(p => string.Equals(p["ID"].ToString(), pk, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    }
                    if (SelectValue == null)
                    {
                        this.DialogResult = DialogResult.None;
                    }
                    else
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    this.Close();
                }
            }
        }


        /// <summary>
        /// Runs on the OK button and sets DialogResult to None when no valid choice exists. In
        /// single-select that means no row is focused or no object matches the Id; in multi-select
        /// it means no row is checked.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!_isMultiSelect)
            {
                if (_gridView.GetFocusedRow() != null)
                {
                    string pk = (_gridView.GetFocusedRow() as KDBosF7Form.SelectData).Id;
                    if (!IsGroupField)
                    {
                        SelectValue = _baseDataObjects
                            .Where(p => string.Equals(p[((DynamicMetadata)p.DynamicObjectType.PrimaryKey).Name].ToString(), pk, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    }
                    else
                    {
                        SelectValue = _baseDataObjects
                            .Where(p => string.Equals(p["ID"].ToString(), pk, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    }
                    if (SelectValue == null)
                    {
                        this.DialogResult = DialogResult.None;
                        return;
                    }

                }
                else
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            else
            {
                DynamicObjectCollection collection = null;
                // Ids of the checked rows; matching objects are gathered in _baseDataObjects
                // order, not in the order they were checked.
                var selectids = _selectDatas.Where(p => p.IsSelect).Select(p => p.Id).ToList();
                if (selectids != null && selectids.Count() > 0)
                {
                    foreach (DynamicObject o in _baseDataObjects)
                    {
                        // Group rows match on ID and others on the primary key property, the same
                        // keys BindData2View used for SelectData.Id.
                        if (selectids.Contains((IsGroupField ? o["ID"] : o[((DynamicMetadata)o.DynamicObjectType.PrimaryKey).Name]).ToString()))
                        {
                            if (collection == null)
                            {
                                // The collection takes its type from the first matched object.
                                collection = new DynamicObjectCollection(o.DynamicObjectType);
                            }
                            collection.Add(o);
                        }
                    }
                }
                if (collection != null && collection.Count > 0)
                {
                    SelectValue = collection;
                    if (SelectValue == null)
                    {
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }
                else
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the checkbox column only in multi-select mode.
        /// </summary>
        private void IniGirdView()
        {
            GridColumn colIsSelect = this.GetColumn("FIsSelect");
            colIsSelect.Visible = _isMultiSelect;
        }


        /// <summary>
        /// Without Ctrl held, a click on a checkbox cell focuses that cell, opens its editor and
        /// toggles it at once, so a single click flips IsSelect. Marking the event handled stops
        /// the grid from processing the same click again.
        /// </summary>
        private void _gridView_MouseDown(object sender, MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) != Keys.Control)
            {
                GridView view = sender as GridView;
                GridHitInfo hitInfo = view.CalcHitInfo(e.Location);
                if (hitInfo.InRowCell)
                {
                    if (hitInfo.Column.RealColumnEdit.GetType() == typeof(RepositoryItemCheckEdit))
                    {
                        view.FocusedRowHandle = hitInfo.RowHandle;
                        view.FocusedColumn = hitInfo.Column;

                        view.ShowEditor();
                        DevExpress.XtraEditors.CheckEdit edit = view.ActiveEditor as DevExpress.XtraEditors.CheckEdit;
                        edit.Toggle();
                        (e as DevExpress.Utils.DXMouseEventArgs).Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Row model for the grid; IsSelect backs the checkbox column.
        /// </summary>
        internal class SelectData
        {
            public string Id { get; set; }

            public string Number { get; set; }

            public string Name { get; set; }

            public bool IsSelect { get; set; }
        }
    }
}
