/*
 * Edits the statistic settings of the selected grid cells that hold a StatField: the aggregated
 * field, the aggregation type, the range, a filter text, a count-once flag, and whether the field
 * comes from custom text, the bound data source or another entity. PrepareSupplyValue runs first.
 * It keeps the data manager in dm and the data source's field list in _mc, and fills the field
 * combo boxes. PrepareCtrlValue then loads the values the cells share into the controls and blanks
 * any setting on which they differ. updateElementValue writes the controls back into each cell's
 * StatField, and getValue reads the integer code each radio button carries in its Tag.
 */
#region

using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

/// <summary>
///     统计设置面板
/// </summary>
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell
{
    public class StatPane : ACellPane
    {
        /// <summary>
        /// Stat-type radios, searched in this order when a type code is mapped to a radio; a new
        /// stat type needs both an entry here and a Tag set in Init.
        /// </summary>
        private RadioButton[] _radioButtonGroup;
        /// <summary>
        /// Range radios searched by range code; radioAREA_GROUP is not in this array, so it is
        /// never checked or read by the range helpers.
        /// </summary>
        private RadioButton[] _group;
        /// <summary>
        /// Field list of the grid's data source, set in PrepareSupplyValue; PrapareFieldsByBaseData
        /// lists nothing from it unless it is a List&lt;Field&gt;.
        /// </summary>
        private object _mc = null;
        /// <summary>
        /// Created on the first PrepareSupplyValue and reused afterwards; it is given
        /// cmbBaseDataField and _cmbField and selects the bound field in them.
        /// </summary>
        private IBindDataSourceTool bindTool;

        private ComboBox _cmbField;
        private Label lblField;
        private GroupBox groupBox1;
        private RadioButton radioCount;
        private RadioButton radioMIN;
        private RadioButton radioMAX;
        private RadioButton radioAVG;
        private RadioButton radioSUM;
        private GroupBox groupBox2;
        private CheckBox _groupStatLast;
        private RadioButton radioAREA_GROUP;
        private RadioButton radioCUMULATION;
        private RadioButton radioAREA;
        private RadioButton radioGROUP;
        private Label lblBindField;
        private ComboBox cmbBaseDataField;
        private RichTextBox rtbStatFilter;
        private Label lbStatFilter;
        private RadioButton radDataBind;
        private RadioButton radCustom;
        private TextBox txtCustomField;
        /// <summary>
        /// Null until PrepareSupplyValue runs; BindOtherSourceField reads each entity's field list
        /// from it.
        /// </summary>
        private IR1DataManager dm = null;
        private CheckBox ckStatOnce;
        private RadioButton radOtherSourceField;
        private ComboBox cmbOtherSourceField;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Init must follow InitializeComponent because it reads the controls that method creates.
        /// </summary>
        public StatPane()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // The Tags hold the codes that are compared with StatField.getType when loading and
            // stored by setType when saving.
            _radioButtonGroup = new[] {radioSUM, radioAVG, radioMAX, radioMIN, radioCount};
            radioSUM.Tag = 1;
            radioAVG.Tag = 2;
            radioMAX.Tag = 3;
            radioMIN.Tag = 4;
            radioCount.Tag = 5;
            radioSUM.Checked = true;

            _group = new[] {radioGROUP, radioAREA, radioCUMULATION};
            radioGROUP.Tag = 18;
            radioAREA.Tag = 17;
            radioCUMULATION.Tag = 16;
            // SUM and GROUP are the selections shown before any cell is loaded.
            radioGROUP.Checked = true;
            // The other-entity field option and the count-once box are usable only when the server
            // passes this compatibility check; BindOtherSourceField makes the same check and
            // leaves its combo empty when it fails.
            if (CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20240711"))
            {
                radOtherSourceField.Enabled = true;
                cmbOtherSourceField.Enabled = true;
                ckStatOnce.Enabled = true;
            }
            else
            {
                radOtherSourceField.Enabled = false;
                cmbOtherSourceField.Enabled = false;
                ckStatOnce.Enabled = false;
            }
        }

        private void radioSUM_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The group-last box is enabled only with the group radio, matching updateElementValue,
        /// which keeps that flag only while the group range is the checked one.
        /// </summary>
        private void radioGROUP_CheckedChanged(object sender, EventArgs e)
        {
            _groupStatLast.Enabled = radioGROUP.Checked;
        }

        /// <summary>
        /// While _supplyValuePrepared stays set, later calls return at once. eles[0] must exist and
        /// its root must be an AbstractDataGrid.
        /// </summary>
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eles)
        {
            if (_supplyValuePrepared)
                return;

            dm = core.GetModel().DataManager;

            if (bindTool == null)
            {
                bindTool = BindDataSourceToolFactory.CreateInstance(null, cmbBaseDataField, _cmbField, this);
            }
            bindTool.SetCancelEventHandler(true);
            var grid = (AbstractDataGrid)eles[0].getRootPathComponent();
            string ds = grid.GetDataSource().GetDs();
            // The data source key selects the field list kept in _mc for PrapareFieldsByBaseData.
            _mc = core.GetModel().DataManager.GetObject(ds);
            _supplyValuePrepared = true;
           
            // The filter box starts disabled and is enabled only for a form whose ModeTypeSubId is
            // one of the four listed values; with no data selector or no form it stays disabled.
            rtbStatFilter.Enabled = false;
            var businessInfo = core.GetDataSelector();
            if(businessInfo != null)
            {
                var form = businessInfo.GetForm();
                if(form != null && (form.ModeTypeSubId == 900 
                    || form.ModeTypeSubId == 902 || form.ModeTypeSubId == 100 || form.ModeTypeSubId == 400))
                {
                    rtbStatFilter.Enabled = true;
                }
            }
            // Passing null preselects no field; PrepareCtrlValue later passes the field the cells
            // share.
            bindTool.SetBindValue(dm,ds,null);
            BindOtherSourceField(grid, null);
        }

        /// <summary>
        /// Fields with a FieldObject go to the base-data combo after its leading empty entry, and
        /// other fields accepted by DataSourceUtil.IsSimleField go to _cmbField; input that is not
        /// a List&lt;Field&gt; leaves only the empty entry.
        /// </summary>
        private void prepareFieldSupplyValue(object mc)
        {
            _cmbField.Items.Clear();
            this.cmbBaseDataField.Items.Clear();
            this.cmbBaseDataField.Items.Add(Field.ValueOf("", ""));
            if (mc != null && mc is List<Field>)
            {
                List<Field> fields = mc as List<Field>;
                if (fields != null && fields.Count != 0)
                {
                    foreach (Field field in fields)
                    {
                        if (field.FieldObject != null)
                        {
                            this.cmbBaseDataField.Items.Add(field);
                            continue;
                        }
                        if (DataSourceUtil.IsSimleField(field))
                        {
                            _cmbField.Items.Add(field);
                        }
                    }
                }
            }
            _cmbField.SelectedIndex = -1;
        }


        /// <summary>
        /// The first path supplies reference values and each later cell is compared with it; every
        /// cell must hold a StatField or the cast throws. An equal* flag turns true once any cell
        /// differs, so true means mixed. Example: types 1, 1, 3 set equalType at i = 2, and no type
        /// radio is checked.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            var cell = (AbstractDataGridCell)eps[0].getLastPathComponent();
            var stat = (StatField)cell.getValue();
            var grid = (AbstractDataGrid)eps[0].getRootPathComponent();
            string ds = grid.GetDataSource().GetDs();
            Field field = stat.getField();
            int type = stat.getType();
            int range = stat.getRange();
            string filter = stat.StatFilter;
            bool isStatOnce = stat.IsStatOnceField;
            bool isOtherSourceField = stat.IsOtherSourceField;

            var equalField = false;
            var equalType = false;
            var equalRange = false;
            var equalFilter = false;
            var equalStatOnce = false;
            var equalOtherSource = false;
            for (var i = 1; i < eps.Length; i++)
            {
                cell = (AbstractDataGridCell)eps[i].getLastPathComponent();
                stat = (StatField)cell.getValue();
                if (!equalField)
                {
                    if (!Field.Equals(field, stat.getField()))
                        equalField = true;
                }
                if (!equalType)
                {
                    if (type != stat.getType())
                        equalType = true;
                }
                if (!equalRange)
                {
                    if (range != stat.getRange())
                        equalRange = true;
                }
                if (!equalFilter)
                {
                    if (filter != stat.StatFilter)
                        equalFilter = true;
                }
                if (!equalStatOnce)
                {
                    if (isStatOnce != stat.IsStatOnceField)
                        equalStatOnce = true;
                }
                if (!equalOtherSource)
                {
                    if (isOtherSourceField != stat.IsOtherSourceField)
                        equalOtherSource = true;
                }
            }
            // With mixed fields, all three source radios are cleared and the bind tool receives
            // null, so no field is preselected.
            if (equalField)
            {
                bindTool.SetBindValue(dm, ds, !equalField ? field : null);
                txtCustomField.Text = string.Empty;
                radCustom.Checked = false;
                radDataBind.Checked = false;
                radOtherSourceField.Checked = false;
            }
            else
            {
                // After the loop, stat refers to the last cell read, so that cell's custom and
                // other-entity flags choose the radio; the custom flag is not compared across
                // cells.
                if(stat.getIsCustomField())//自定义
                {
                    txtCustomField.Text = field.Name;
                    radCustom.Checked = true;
                    radDataBind.Checked = false;
                    radOtherSourceField.Checked = false;
                }
                else if(stat.IsOtherSourceField) //其他实体字段
                {
                    radOtherSourceField.Checked = true;
                    txtCustomField.Text = string.Empty;
                    radCustom.Checked = false;
                    radDataBind.Checked = false;
                }
                else // 绑定
                {
                    bindTool.SetBindValue(dm, ds, !equalField ? field : null);
                    txtCustomField.Text = string.Empty;
                    radCustom.Checked = false;
                    radDataBind.Checked = true;
                    radOtherSourceField.Checked = false;
                }
            }
            // -1 tells TypeUiSelectedStatType to clear every type radio.
            if (equalType)
            {
                TypeUiSelectedStatType(-1);
            }
            else
            {
                TypeUiSelectedStatType(type);
            }
            if (equalRange)
            {
                RangeGroupSelectedValueUnsure();
            }
            else
            {
                RangeGroupSelectedValue(range);
            }
            if (!equalFilter)
            {
                rtbStatFilter.Text = filter;
            }
            else
            {
                rtbStatFilter.Text = string.Empty;
            }
            // Loading is no edit, so a save keeps mixed filters unless the user changes the box.
            rtbStatFilter.Modified = false;
            // Mixed count-once values show as unchecked, and updateElementValue writes the
            // checkbox to every cell, so a save clears the flag on all of them unless the user
            // checks it.
            if (equalStatOnce)
            {
                ckStatOnce.Checked = false;
            }
            else
            {
                ckStatOnce.Checked = isStatOnce;
            }
            // The other-entity combo is rebuilt on every load. It preselects the first cell's
            // field name only when all cells agree on the other-entity flag and that field is not
            // null.
            if (equalOtherSource)
            {
                BindOtherSourceField(grid, null);
            }
            else
            {
                if(field == null) BindOtherSourceField(grid, null);
                else BindOtherSourceField(grid, field.Name);
            }
        }

        /// <summary>
        /// Checks the first range radio whose Tag equals range; a code with no matching radio
        /// checks nothing and leaves the earlier selection in place.
        /// </summary>
        private void RangeGroupSelectedValue(int range)
        {
            foreach (var radio in _group)
            {
                if (getValue(radio) == range)
                {
                    radio.Checked = true;
                    break;
                }
            }
        }

        /// <summary>
        /// With every radio unchecked, RangeGroupgetSelectedValue returns -1, so a save keeps each
        /// cell's own range.
        /// </summary>
        private void RangeGroupSelectedValueUnsure()
        {
            foreach (var radio in _group)
            {
                radio.Checked = false;
            }
        }

        /// <summary>
        /// -1 clears the whole type group; any other code checks the first radio whose Tag matches,
        /// and an unknown code changes nothing.
        /// </summary>
        private void TypeUiSelectedStatType(int statType)
        {
            if (statType == -1)
            {
                foreach (var radio in _radioButtonGroup)
                {
                    radio.Checked = false;
                }
            }
            else
            {
                foreach (var radio in _radioButtonGroup)
                {
                    if (getValue(radio) == statType)
                    {
                        radio.Checked = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 unboxes the Tag code; a radio without a Tag gives 0.
        /// </summary>
        private int getValue(RadioButton radio)
        {
            return System.Convert.ToInt32(radio.Tag);
        }
        /// <summary>
        /// A named base-data field lists the fields GetBaseDataFields returns for it from _mc. The
        /// empty entry, or a field without a FieldObject, lists the simple fields of _mc instead.
        /// The previous selection is restored only if an equal item is still listed; otherwise
        /// nothing is selected.
        /// </summary>
        private void PrapareFieldsByBaseData(Field field)
        {
            Field selectedField = this._cmbField.SelectedItem as Field;
            this._cmbField.Items.Clear();
            List<Field> list = this._mc as List<Field>;
            if (field.FieldObject != null && !string.IsNullOrWhiteSpace(field.Name))
            {
                if (list != null)
                {
                    List<Field> baseDataFields = this.GetBaseDataFields(field, list);
                    foreach (Field current in baseDataFields)
                    {
                        Field item = current;
                        this._cmbField.Items.Add(item);
                    }
                }
            }
            else
            {
                if (list != null && list.Count != 0)
                {
                    foreach (Field listedField in list)
                    {
                        Field candidateField = listedField;
                        if (candidateField.FieldObject == null)
                        {
                            if (DataSourceUtil.IsSimleField(candidateField))
                            {
                                this._cmbField.Items.Add(candidateField);
                            }
                        }
                    }
                }
            }
            if (selectedField != null && this._cmbField.Items.Contains(selectedField))
            {
                this._cmbField.SelectedItem = selectedField;
                return;
            }
            this._cmbField.SelectedIndex = -1;
        }

        /// <summary>
        /// Called for each selected cell. Custom takes precedence over other-entity, which takes
        /// precedence over binding. If no source radio is checked but _cmbField has a selection,
        /// the binding branch still runs; with neither, the cell's field and source flags stay as
        /// they were.
        /// </summary>
        protected override void updateElementValue(ElementPath elePath)
        {
            var cell = (AbstractDataGridCell)elePath.getLastPathComponent();
            if (radCustom.Checked == true)
            {
                // The typed text becomes both arguments of Field.ValueOf, and empty text is stored
                // as it is.
                getStat(cell).setField(Field.ValueOf(this.txtCustomField.Text, this.txtCustomField.Text));
                getStat(cell).setIsCustomField(true);
                getStat(cell).IsOtherSourceField = false;
            }
            else if(this.radOtherSourceField.Checked == true)
            {
                // With nothing selected the cast yields null, and the cell's field is cleared.
                getStat(cell).setField(this.cmbOtherSourceField.SelectedItem as Field);
                getStat(cell).IsOtherSourceField = true;
                getStat(cell).setIsCustomField(false);
            }
            else if (radDataBind.Checked || _cmbField.SelectedIndex != -1)
            {
                getStat(cell).setIsCustomField(false);
                getStat(cell).IsOtherSourceField = false;
                if (_cmbField.SelectedIndex != -1 && _cmbField.SelectedItem as Field != null)
                {
                    getStat(cell).setField((Field)_cmbField.SelectedItem);
                }
                else
                {
                    getStat(cell).setField(null);
                }
            }
            // -1 means no type radio is checked, which happens after loading mixed types, so
            // setType is skipped and each cell keeps its type.
            var type = TypeUigetSelectedStatType();
            if (type != -1)
                getStat(cell).setType(type);
            // Like the type, -1 means no range radio is checked, so the cell keeps its own range.
            var range = RangeGroupgetSelectedValue();
            // The group-last flag survives only when the checked range code is 18, the group
            // radio's Tag; it is written even when range is -1, and is then false.
            var rangegroup = _groupStatLast.Checked ? range == 18 : false;
            if (range != -1)
                getStat(cell).setRange(range);

            getStat(cell).setShowGroupStatLast(rangegroup);
            // Non-empty text is written to every cell, so a shared filter is copied to all of
            // them; an edit that empties the box sets Modified, so the empty string is written.
            if (rtbStatFilter.Text.Length > 0 || rtbStatFilter.Modified)
                getStat(cell).StatFilter = rtbStatFilter.Text;
            getStat(cell).IsStatOnceField = ckStatOnce.Checked;
        }

        /// <summary>
        /// Returns the Tag of the first checked range radio, or -1 when none is checked.
        /// </summary>
        private int RangeGroupgetSelectedValue()
        {
            foreach (var radio in _group)
            {
                if (radio.Checked)
                {
                    return getValue(radio);
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the Tag of the first checked type radio, or -1 when none is checked.
        /// </summary>
        private int TypeUigetSelectedStatType()
        {
            foreach (var radio in _radioButtonGroup)
            {
                if (radio.Checked)
                {
                    return getValue(radio);
                }
            }
            return -1;
        }

        /// <summary>
        /// A cell holding any other value gets a new StatField installed on first access; later
        /// calls find that same object, so the repeated calls in updateElementValue all change one
        /// instance.
        /// </summary>
        private StatField getStat(AbstractDataGridCell cell)
        {
            var cv = cell.getValue();
            if (cv is StatField)
            {
                return (StatField)cv;
            }
            var sf = new StatField();
            cell.setValue(sf);
            return sf;
        }
        /// <summary>
        /// Only a Field selection refills _cmbField; any other item type leaves that combo as it
        /// is.
        /// </summary>
        private void cmbDaseData_SelectedIndexChanged(object sender, EventArgs e)
        {
            Field selectedBaseDataField = this.cmbBaseDataField.SelectedItem as Field;
            if (selectedBaseDataField != null)
            {
                this.PrapareFieldsByBaseData(selectedBaseDataField);
            }
        }

        /// <summary>
        /// 绑定其他实体字段
        /// </summary>
        private void BindOtherSourceField(AbstractDataGrid grid,string bingField)
        {
            // Any exception is logged, and the combo keeps whatever had been added before the
            // failure.
            try
            {
                // 兼容标识
                if (!CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20240711")) return;
                if(this.cmbOtherSourceField.Items != null)
                {
                    this.cmbOtherSourceField.Items.Clear();
                }
                // Each entry maps an entity key to field keys, and each field key is looked up in
                // that entity's field list from dm; entries with an empty key, an empty key list
                // or no field list are skipped.
                var values = DataGridUtil.GetDataGridFieldEntryInfo(grid, dm);
                // 没有取到其他数据源(主体实体字段)
                if (ListUtils.IsEmpty(values)) return;
                // The leading empty entry keeps index 0 blank; choosing it stores a field with
                // empty names.
                List<Field> fields = new List<Field>() { Field.ValueOf("", "") };

                foreach(var value in values)
                {
                    if (StringUtils.IsEmpty(value.Key) || ListUtils.IsEmpty(value.Value)) continue;
                   
                    List<Field> tempFields = this.dm.GetObject(value.Key) as List<Field>;
                    if (ListUtils.IsEmpty(tempFields))continue;

                    foreach (var fkey in value.Value)
                    {
                        if (StringUtils.IsEmpty(fkey)) continue;
                        // A dotted key such as a.b names a field reached through a base-data
                        // field. The part before the first dot finds the base-data field, and the
                        // whole key is then searched, ignoring case, among the fields
                        // GetBaseDataFields returns for it.
                        if (fkey.Contains("."))
                        {
                            string fbaseKey = fkey.Split('.')[0];
                            var baseDataInfo = tempFields.Find(p => StringUtils.EqualsIgnoreCase(p.Name, fbaseKey));
                            if (baseDataInfo != null && baseDataInfo.FieldObject != null && !string.IsNullOrWhiteSpace(baseDataInfo.Name))
                            {
                                var tempFieldList = this.GetBaseDataFields(baseDataInfo, tempFields);
                                if (!ListUtils.IsEmpty(tempFieldList))
                                {
                                    var needItem = tempFieldList.Find(p => StringUtils.EqualsIgnoreCase(p.Name, fkey));
                                    if (needItem != null)
                                    {
                                        fields.Add(needItem);
                                    }
                                }
                            }
                        }
                        else
                        {
                            var needItem = tempFields.Find(p => StringUtils.EqualsIgnoreCase(p.Name, fkey));
                            if (needItem != null)
                            {
                                fields.Add(needItem);
                            }
                        }
                    }
                }
                // 其他实体包含的相关字段
                if (!ListUtils.IsEmpty(fields))
                {
                    // Items are added in the same order as fields, which keeps the indexes of the
                    // list and of the combo aligned.
                    foreach (var item in fields)
                    {
                        this.cmbOtherSourceField.Items.Add(item);
                    }
                }

                // 实体字段绑定
                if (!StringUtils.IsEmpty(bingField))
                {
                    // FindIndex gives -1 for a name that is not listed, and setting -1 clears the
                    // selection.
                    var bindIndex = fields.FindIndex(p => StringUtils.EqualsIgnoreCase(p.Name, bingField));
                    cmbOtherSourceField.SelectedIndex = bindIndex;
                }
            }
            catch(Exception ex)
            {
                Logger.Error("NotePrint", "StatPane.BindOtherSourceField", ex);
            }
        }

        /// <summary>
        /// Releases the components container when disposing, then lets the base control release
        /// itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and applies resource-based layout and localized texts. Layout is
        /// suspended while the group boxes and the pane receive their children and is resumed at
        /// the end; Init relies on every control assigned here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StatPane));
            this._cmbField = new ComboBox();
            this.lblField = new Label();
            this.groupBox1 = new GroupBox();
            this.radioCount = new RadioButton();
            this.radioMIN = new RadioButton();
            this.radioMAX = new RadioButton();
            this.radioAVG = new RadioButton();
            this.radioSUM = new RadioButton();
            this.groupBox2 = new GroupBox();
            this._groupStatLast = new CheckBox();
            this.radioAREA_GROUP = new RadioButton();
            this.radioCUMULATION = new RadioButton();
            this.radioAREA = new RadioButton();
            this.radioGROUP = new RadioButton();
            this.lblBindField = new Label();
            this.cmbBaseDataField = new ComboBox();
            this.rtbStatFilter = new RichTextBox();
            this.lbStatFilter = new Label();
            this.radDataBind = new RadioButton();
            this.radCustom = new RadioButton();
            this.txtCustomField = new TextBox();
            this.ckStatOnce = new CheckBox();
            this.radOtherSourceField = new RadioButton();
            this.cmbOtherSourceField = new ComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cmbField
            // 
            resources.ApplyResources(this._cmbField, "_cmbField");
            this._cmbField.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbField.FormattingEnabled = true;
            this._cmbField.Name = "_cmbField";
            // 
            // lblField
            // 
            resources.ApplyResources(this.lblField, "lblField");
            this.lblField.Name = "lblField";
            this.lblField.Text = ResManager.LoadKDString("字段", "002024030006856", SubSystemType.BOS);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.radioCount);
            this.groupBox1.Controls.Add(this.radioMIN);
            this.groupBox1.Controls.Add(this.radioMAX);
            this.groupBox1.Controls.Add(this.radioAVG);
            this.groupBox1.Controls.Add(this.radioSUM);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Text = ResManager.LoadKDString("统计类型", "002425030023227", SubSystemType.BOS);
            this.groupBox1.TabStop = false;
            // 
            // radioCount
            // 
            resources.ApplyResources(this.radioCount, "radioCount");
            this.radioCount.Name = "radioCount";
            this.radioCount.Text = ResManager.LoadKDString("计数", "002024030007156", SubSystemType.BOS);
            this.radioCount.TabStop = true;
            this.radioCount.UseVisualStyleBackColor = true;
            // 
            // radioMIN
            // 
            resources.ApplyResources(this.radioMIN, "radioMIN");
            this.radioMIN.Name = "radioMIN";
            this.radioMIN.Text = ResManager.LoadKDString("最小值", "002024030006214", SubSystemType.BOS);
            this.radioMIN.TabStop = true;
            this.radioMIN.UseVisualStyleBackColor = true;
            // 
            // radioMAX
            // 
            resources.ApplyResources(this.radioMAX, "radioMAX");
            this.radioMAX.Name = "radioMAX";
            this.radioMAX.Text = ResManager.LoadKDString("最大值", "002024030006211", SubSystemType.BOS);
            this.radioMAX.TabStop = true;
            this.radioMAX.UseVisualStyleBackColor = true;
            // 
            // radioAVG
            // 
            resources.ApplyResources(this.radioAVG, "radioAVG");
            this.radioAVG.Name = "radioAVG";
            this.radioAVG.Text = ResManager.LoadKDString("平均值", "002024030007153", SubSystemType.BOS);
            this.radioAVG.TabStop = true;
            this.radioAVG.UseVisualStyleBackColor = true;
            // 
            // radioSUM
            // 
            resources.ApplyResources(this.radioSUM, "radioSUM");
            this.radioSUM.Name = "radioSUM";
            this.radioSUM.Text = ResManager.LoadKDString("求和", "002024030007150", SubSystemType.BOS);
            this.radioSUM.TabStop = true;
            this.radioSUM.UseVisualStyleBackColor = true;
            this.radioSUM.CheckedChanged += new EventHandler(this.radioSUM_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._groupStatLast);
            this.groupBox2.Controls.Add(this.radioAREA_GROUP);
            this.groupBox2.Controls.Add(this.radioCUMULATION);
            this.groupBox2.Controls.Add(this.radioAREA);
            this.groupBox2.Controls.Add(this.radioGROUP);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = ResManager.LoadKDString("统计范围", "002425030023255", SubSystemType.BOS);
            // 
            // _groupStatLast
            // 
            resources.ApplyResources(this._groupStatLast, "_groupStatLast");
            this._groupStatLast.Name = "_groupStatLast";
            this._groupStatLast.Text = ResManager.LoadKDString("统计范围", "002425030023255", SubSystemType.BOS);
            this._groupStatLast.UseVisualStyleBackColor = true;
            this._groupStatLast.Visible = false;
            // 
            // radioAREA_GROUP
            // 
            resources.ApplyResources(this.radioAREA_GROUP, "radioAREA_GROUP");
            this.radioAREA_GROUP.Name = "radioAREA_GROUP";
            this.radioAREA_GROUP.Text = ResManager.LoadKDString("混合(先区域最后分组)", "002425030023264", SubSystemType.BOS);
            this.radioAREA_GROUP.TabStop = true;
            this.radioAREA_GROUP.UseVisualStyleBackColor = true;
            this.radioAREA_GROUP.Visible = false;
            // 
            // radioCUMULATION
            // 
            resources.ApplyResources(this.radioCUMULATION, "radioCUMULATION");
            this.radioCUMULATION.Name = "radioCUMULATION";
            this.radioCUMULATION.Text = ResManager.LoadKDString("累计", "002425030023269", SubSystemType.BOS);
            this.radioCUMULATION.TabStop = true;
            this.radioCUMULATION.UseVisualStyleBackColor = true;
            // 
            // radioAREA
            // 
            resources.ApplyResources(this.radioAREA, "radioAREA");
            this.radioAREA.Name = "radioAREA";
            this.radioAREA.Text = ResManager.LoadKDString("区域小计", "002425030023274", SubSystemType.BOS);
            this.radioAREA.TabStop = true;
            this.radioAREA.UseVisualStyleBackColor = true;
            // 
            // radioGROUP
            // 
            resources.ApplyResources(this.radioGROUP, "radioGROUP");
            this.radioGROUP.Name = "radioGROUP";
            this.radioGROUP.Text = ResManager.LoadKDString("分组小计", "002425030023279", SubSystemType.BOS);
            this.radioGROUP.TabStop = true;
            this.radioGROUP.UseVisualStyleBackColor = true;
            this.radioGROUP.CheckedChanged += new EventHandler(this.radioGROUP_CheckedChanged);
            // 
            // lblBindField
            // 
            resources.ApplyResources(this.lblBindField, "lblBindField");
            this.lblBindField.Name = "lblBindField";
            this.lblBindField.Text = ResManager.LoadKDString("基础资料", "002024030006862", SubSystemType.BOS);
            // 
            // cmbBaseDataField
            // 
            resources.ApplyResources(this.cmbBaseDataField, "cmbBaseDataField");
            this.cmbBaseDataField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbBaseDataField.FormattingEnabled = true;
            this.cmbBaseDataField.Name = "cmbBaseDataField";
            // 
            // rtbStatFilter
            // 
            resources.ApplyResources(this.rtbStatFilter, "rtbStatFilter");
            this.rtbStatFilter.Name = "rtbStatFilter";
            // 
            // lbStatFilter
            // 
            resources.ApplyResources(this.lbStatFilter, "lbStatFilter");
            this.lbStatFilter.Name = "lbStatFilter";
            this.lbStatFilter.Text = ResManager.LoadKDString("不参与统计过滤条件（仅支持简单公式）", "002425000003828", SubSystemType.BOS);
            // 
            // radDataBind
            // 
            resources.ApplyResources(this.radDataBind, "radDataBind");
            this.radDataBind.Name = "radDataBind";
            this.radDataBind.TabStop = true;
            this.radDataBind.UseVisualStyleBackColor = true;
            this.radDataBind.Text = ResManager.LoadKDString("绑定", "002024030007009", SubSystemType.BOS);
            // 
            // radCustom
            // 
            resources.ApplyResources(this.radCustom, "radCustom");
            this.radCustom.Name = "radCustom";
            this.radCustom.TabStop = true;
            this.radCustom.UseVisualStyleBackColor = true;
            this.radCustom.Text = ResManager.LoadKDString("自定义", "002024030006475", SubSystemType.BOS);
            // 
            // txtCustomField
            // 
            resources.ApplyResources(this.txtCustomField, "txtCustomField");
            this.txtCustomField.Name = "txtCustomField";
            // 
            // ckStatOnce
            // 
            resources.ApplyResources(this.ckStatOnce, "ckStatOnce");
            this.ckStatOnce.Name = "ckStatOnce";
            this.ckStatOnce.UseVisualStyleBackColor = true;
            this.ckStatOnce.Text = ResManager.LoadKDString("相同分录仅统计一次", "002425000010717", SubSystemType.BOS);
            // 
            // radOtherSourceField
            // 
            resources.ApplyResources(this.radOtherSourceField, "radOtherSourceField");
            this.radOtherSourceField.Name = "radOtherSourceField";
            this.radOtherSourceField.TabStop = true;
            this.radOtherSourceField.UseVisualStyleBackColor = true;
            this.radOtherSourceField.Text = ResManager.LoadKDString("其他实体字段", "002425000008835", SubSystemType.BOS);
            // 
            // cmbOtherSourceField
            // 
            resources.ApplyResources(this.cmbOtherSourceField, "cmbOtherSourceField");
            this.cmbOtherSourceField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOtherSourceField.FormattingEnabled = true;
            this.cmbOtherSourceField.Name = "cmbOtherSourceField";
            // 
            // StatPane
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.cmbOtherSourceField);
            this.Controls.Add(this.radOtherSourceField);
            this.Controls.Add(this.ckStatOnce);
            this.Controls.Add(this.txtCustomField);
            this.Controls.Add(this.radCustom);
            this.Controls.Add(this.radDataBind);
            this.Controls.Add(this.lbStatFilter);
            this.Controls.Add(this.rtbStatFilter);
            this.Controls.Add(this.cmbBaseDataField);
            this.Controls.Add(this.lblBindField);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._cmbField);
            this.Controls.Add(this.lblField);
            this.Name = "StatPane";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
