/*
 * Provides the property pane that binds grid cells to a data source field, with one drop-down for
 * base data and one for the field to bind. PrepareSupplyValue must run before PrepareCtrlValue,
 * because it loads the data source object into _mc and creates the binding tool that both methods
 * use. PrepareCtrlValue shows the field that all selected cells share. updateElementValue writes
 * the chosen field back to a cell. The base-data selection handler refills the field drop-down
 * from _mc.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell
{
    public class FieldPane : ACellPane
    {
        /// <summary>
        /// 存储系统基础资料字段集合
        /// </summary>
        private List<Field> cmbBaseDataList = new List<Field>();

        /// <summary>
        /// 存储与系统基础资料无关的简单字段列表
        /// </summary>
        private List<Field> cmbBindList = new List<Field>();

        public FieldPane()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblField = new System.Windows.Forms.Label();
            this.cmbBindField = new System.Windows.Forms.ComboBox();
            this.lblTips = new System.Windows.Forms.Label();
            this.lblBindField = new System.Windows.Forms.Label();
            this.cmbBaseDataField = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(25, 37);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(29, 12);
            this.lblField.TabIndex = 0;
            this.lblField.Text = ResManager.LoadKDString("字段", "002024030006856", SubSystemType.BOS);
            // 
            // cmbBindField
            // 
            this.cmbBindField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbBindField.DropDownHeight = 210;
            this.cmbBindField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindField.FormattingEnabled = true;
            this.cmbBindField.IntegralHeight = false;
            this.cmbBindField.Location = new System.Drawing.Point(94, 33);
            this.cmbBindField.Name = "cmbBindField";
            this.cmbBindField.Size = new System.Drawing.Size(385, 20);
            this.cmbBindField.TabIndex = 1;
            // 
            // lblTips
            // 
            this.lblTips.AutoSize = true;
            this.lblTips.Location = new System.Drawing.Point(8, 62);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(221, 12);
            this.lblTips.TabIndex = 2;
            this.lblTips.Text = ResManager.LoadKDString("（说明：数据源在数据表格属性中设置）", "002024030006859", SubSystemType.BOS);
            // 
            // lblBindField
            // 
            this.lblBindField.AutoSize = true;
            this.lblBindField.Location = new System.Drawing.Point(2, 12);
            this.lblBindField.Name = "lblBindField";
            this.lblBindField.Size = new System.Drawing.Size(53, 12);
            this.lblBindField.TabIndex = 10;
            this.lblBindField.Text = ResManager.LoadKDString("基础资料", "002024030006862", SubSystemType.BOS);
            // 
            // cmbBaseDataField
            // 
            this.cmbBaseDataField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbBaseDataField.DropDownHeight = 210;
            this.cmbBaseDataField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaseDataField.FormattingEnabled = true;
            this.cmbBaseDataField.IntegralHeight = false;
            this.cmbBaseDataField.Location = new System.Drawing.Point(94, 9);
            this.cmbBaseDataField.Name = "cmbBaseDataField";
            this.cmbBaseDataField.Size = new System.Drawing.Size(385, 20);
            this.cmbBaseDataField.TabIndex = 11;
            
            // 
            // FieldPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.cmbBaseDataField);
            this.Controls.Add(this.lblBindField);
            this.Controls.Add(this.lblTips);
            this.Controls.Add(this.cmbBindField);
            this.Controls.Add(this.lblField);
            this.Name = "FieldPane";
            this.Size = new System.Drawing.Size(490, 200);
            this.ResumeLayout(false);
            this.PerformLayout();			
        }

        /// <summary>
        /// 准备字段下拉框的可选择列表值,系统字段、基础字段需分开列出
        /// </summary>
        /// <param name="mc"></param>
        private void prepareFieldSupplyValue(object mc)
        {
            // Both the combo items and the backing lists are reset, so a repeat call rebuilds the
            // lists instead of appending to them.
            cmbBindField.Items.Clear();
            cmbBaseDataField.Items.Clear();
            cmbBaseDataList.Clear();
            cmbBindList.Clear();

            // An empty entry goes first in the base-data list only, so that list has at least one
            // item even when no field qualifies.
            cmbBaseDataField.Items.Add(Field.ValueOf("", ""));

            if (mc != null && (mc is List<Field>))
            {
                List<Field> fields = mc as List<Field>;
                if (fields != null && fields.Count != 0)
                {
                    foreach (Field f in fields)
                    {
                        // Fields with a FieldObject go to the base-data list. Other fields go to
                        // the bind list only if DataSourceUtil.IsSimleField accepts them, and the
                        // rest are dropped.
                        if (f.FieldObject != null)
                        {
                            cmbBaseDataField.Items.Add(f);
                            cmbBaseDataList.Add(f);
                        }
                        else if (DataSourceUtil.IsSimleField(f))
                        {
                            cmbBindField.Items.Add(f);
                            cmbBindList.Add(f);
                        }
                    }
                }
            }
            cmbBindField.SelectedIndex = -1;
        }

        /// <summary>
        /// 针对不同的参数包装成可显示下拉列表内容
        /// </summary>
        /// <param name="field"></param>
        private void PrapareFieldsByBaseData(Field field) 
        {
            // The current selection is captured before clearing so it can be restored below if the
            // new list still offers it.
            Field selectField = cmbBindField.SelectedItem as Field;

            cmbBindField.Items.Clear();

            List<Field> fields = _mc as List<Field>;
            
            // Base data with a non-blank name lists the fields GetBaseDataFields returns for it.
            // Any other field lists every simple field without a FieldObject.
            if (field.FieldObject != null && !string.IsNullOrWhiteSpace(field.Name))
            {
                //特定基础数据组织所有绑定的资料字段
                if (fields != null)
                {
                    List<Field> fList = GetBaseDataFields(field, fields);                    
                    foreach (Field f in fList)
                    {
                        cmbBindField.Items.Add(f);                        
                    }
                }
            }
            else 
            {
                //所有系统基础字段
                if (fields != null && fields.Count != 0)
                {
                    foreach (Field f in fields)
                    {
                        if (f.FieldObject == null && DataSourceUtil.IsSimleField(f))
                        {
                            cmbBindField.Items.Add(f);                            
                        }
                    }
                }
            }

            // If field A was selected and the rebuilt list still contains A, A stays selected;
            // otherwise nothing is selected.
            if (selectField != null && cmbBindField.Items.Contains(selectField))
            {
                cmbBindField.SelectedItem = selectField;
            }
            else
                cmbBindField.SelectedIndex = -1;            
        }

        /// <summary>
        /// Cached by PrepareSupplyValue and passed to the binding tool on each SetBindValue call;
        /// it is null until then.
        /// </summary>
        private IR1DataManager dm=null;
        public override void PrepareSupplyValue(PageContainer core, ElementPath [] eps)
        {
            // Later calls do nothing, so dm, _mc and the data source stay those of the first call.
            if (_supplyValuePrepared)
            {
                return;
            }
            dm = core.GetModel().DataManager;
            if (bindTool == null)
            {
                bindTool = BindDataSourceToolFactory.CreateInstance(null, cmbBaseDataField, cmbBindField, this);
            }
            bindTool.SetCancelEventHandler(true);
            // The data source name comes from the grid at the root of the first path, so eps must
            // hold at least one element.
            AbstractDataGrid dataGrid = (AbstractDataGrid)eps[0].getRootPathComponent();
            string ds = dataGrid.GetDataSource().GetDs();
            _mc = core.GetModel().DataManager.GetObject(ds);           
            _supplyValuePrepared = true;
            // The first binding has no current field; PrepareCtrlValue supplies one later.
            bindTool.SetBindValue(dm, ds, null);
        }

        /// <summary>
        /// 根据所选单元格设置字段下拉框的当前值
        /// </summary>
        /// <param name="eps"></param>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            // Relies on bindTool and dm having been set by PrepareSupplyValue.
            AbstractDataGridCell cell = (AbstractDataGridCell)eps[0].getLastPathComponent();
            CellField sampleField = (CellField)cell.getValue();

            bool useNull = false;

            AbstractDataGrid dataGrid = (AbstractDataGrid)eps[0].getRootPathComponent();
            string ds = dataGrid.GetDataSource().GetDs();

            // For cells holding A, A and B, the third comparison fails and useNull becomes true.
            // Null is then passed, so no field is shown as shared.
            for (int i = 0; i < eps.Length; i++)
            {
                cell = (AbstractDataGridCell)eps[i].getLastPathComponent();
                if (!useNull && !Field.Equals(sampleField, (CellField)cell.getValue()))
                {
                    useNull = true;
                }
            }

            bindTool.SetBindValue(dm, ds, (!useNull) ? sampleField : null);
        }

        /// <summary>
        /// 单元格根据所选字段设置值
        /// </summary>
        /// <param name="elePath"></param>
        protected override void updateElementValue(ElementPath elePath)
        {
            Field selectedField = cmbBindField.SelectedItem as Field;
            
            // With no field selected, the cell keeps its current value.
            if (selectedField != null)
            {
                AbstractDataGridCell ce = (AbstractDataGridCell)elePath.getLastPathComponent();
                ce.setValue(CellField.create(selectedField));
            }           
        }

        private void cmbDaseData_SelectedIndexChanged(object sender, EventArgs e)
        {           
            Field selectedField = cmbBaseDataField.SelectedItem as Field;
            // A selected item that is not a Field gives null, and the bind list is left unchanged.
            if (selectedField != null)
            {
                PrapareFieldsByBaseData(selectedField);
            }
        }

        private Label lblField;
        private ComboBox cmbBindField;        
        private Label lblTips;
        private Label lblBindField;
        private ComboBox cmbBaseDataField;
        /// <summary>
        /// Data source object fetched by name in PrepareSupplyValue. The field lists read it as
        /// List&lt;Field&gt; and skip it if it is anything else.
        /// </summary>
        private object _mc;
        /// <summary>
        /// Created on the first PrepareSupplyValue call around both drop-downs and this pane, then
        /// reused.
        /// </summary>
        private IBindDataSourceTool bindTool;
    }
}
