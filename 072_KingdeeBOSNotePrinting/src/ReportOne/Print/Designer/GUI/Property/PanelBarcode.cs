/*
 * Property panel that edits where a barcode element gets its content: bound to a data source
 * field, typed as custom text, or named by a dynamic key. PrepareSupplyValue loads the data
 * manager, builds the bind tool once and lists the data sources that the first selected element
 * supports. PrepareCtrlValue then compares the selected elements and sets the radio buttons, text
 * boxes and bind tool from them. updateElementValue writes the chosen mode back to each element,
 * and the radio handlers toggle which inputs are enabled or read-only. PrepareSupplyValue has to
 * run first, because it sets dm and bindTool, which the other methods use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.Ctrl.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property {
    public class PanelBarcode : Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.AbstractPropertyPanel {
        private OpenFileDialog openFileDialog1;
        private ComboBox cb_Field;
        private ComboBox cb_DataSource;
        private Label lbl_Field;
        private Label lbl_DataSource;
        private RadioButton rb_Binding;

        /// <summary>
        /// bindTool drives the three combo boxes, and dm is the current page model's data manager;
        /// both are set in PrepareSupplyValue.
        /// </summary>
        private IBindDataSourceTool bindTool;
        private IR1DataManager dm = null;
        private GroupBox gb_Data;
        private bool isEdited = false;
        private Label label1;
        private ComboBox cmbBaseDataField;
        private TextBox txtCustom;
        private RadioButton radCustom;
        private TextBox txtDynamic;
        private RadioButton radDynamic;


        public PanelBarcode() {
            InitializeComponent();
            InitControls();
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControls() {



        }

        #region UT初始化
        /// <summary>
        /// 该方法在构造函数中被调用.
        /// 作用是创建并布局面板的各个控件.
        /// </summary>
        private void InitializeComponent() {
            this.gb_Data = new System.Windows.Forms.GroupBox();
            this.txtCustom = new System.Windows.Forms.TextBox();
            this.radCustom = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbBaseDataField = new System.Windows.Forms.ComboBox();
            this.cb_Field = new System.Windows.Forms.ComboBox();
            this.cb_DataSource = new System.Windows.Forms.ComboBox();
            this.lbl_Field = new System.Windows.Forms.Label();
            this.lbl_DataSource = new System.Windows.Forms.Label();
            this.rb_Binding = new System.Windows.Forms.RadioButton();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.txtDynamic = new System.Windows.Forms.TextBox();
            this.radDynamic = new System.Windows.Forms.RadioButton();
            this.gb_Data.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb_Data
            // 
            this.gb_Data.Controls.Add(this.txtDynamic);
            this.gb_Data.Controls.Add(this.radDynamic);
            this.gb_Data.Controls.Add(this.txtCustom);
            this.gb_Data.Controls.Add(this.radCustom);
            this.gb_Data.Controls.Add(this.label1);
            this.gb_Data.Controls.Add(this.cmbBaseDataField);
            this.gb_Data.Controls.Add(this.cb_Field);
            this.gb_Data.Controls.Add(this.cb_DataSource);
            this.gb_Data.Controls.Add(this.lbl_Field);
            this.gb_Data.Controls.Add(this.lbl_DataSource);
            this.gb_Data.Controls.Add(this.rb_Binding);
            this.gb_Data.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_Data.Location = new System.Drawing.Point(0, 0);
            this.gb_Data.Name = "gb_Data";
            this.gb_Data.Size = new System.Drawing.Size(700, 370);
            this.gb_Data.TabIndex = 0;
            this.gb_Data.TabStop = false;
            this.gb_Data.Text = ResManager.LoadKDString("数据", "002024030007003", SubSystemType.FORM);
            // 
            // txtCustom
            // 
            this.txtCustom.Location = new System.Drawing.Point(43, 175);
            this.txtCustom.Multiline = true;
            this.txtCustom.Name = "txtCustom";
            this.txtCustom.Size = new System.Drawing.Size(477, 77);
            this.txtCustom.TabIndex = 11;
            // 
            // radCustom
            // 
            this.radCustom.AutoSize = true;
            this.radCustom.Checked = true;
            this.radCustom.Location = new System.Drawing.Point(19, 150);
            this.radCustom.Name = "radCustom";
            this.radCustom.Size = new System.Drawing.Size(61, 18);
            this.radCustom.TabIndex = 10;
            this.radCustom.TabStop = true;
            this.radCustom.Text = ResManager.LoadKDString("自定义", "002024030006475", SubSystemType.FORM);
            this.radCustom.UseVisualStyleBackColor = true;
            this.radCustom.CheckedChanged += new System.EventHandler(this.rb_Custom_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 84);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(55, 14);
            this.label1.TabIndex = 9;
            this.label1.Text = ResManager.LoadKDString("基础资料", "002024030006862", SubSystemType.FORM);
            // 
            // cmbBaseDataField
            // 
            this.cmbBaseDataField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaseDataField.Enabled = false;
            this.cmbBaseDataField.FormattingEnabled = true;
            this.cmbBaseDataField.Location = new System.Drawing.Point(147, 80);
            this.cmbBaseDataField.Name = "cmbBaseDataField";
            this.cmbBaseDataField.Size = new System.Drawing.Size(373, 22);
            this.cmbBaseDataField.TabIndex = 8;
            // 
            // cb_Field
            // 
            this.cb_Field.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_Field.Enabled = false;
            this.cb_Field.FormattingEnabled = true;
            this.cb_Field.Location = new System.Drawing.Point(147, 112);
            this.cb_Field.Name = "cb_Field";
            this.cb_Field.Size = new System.Drawing.Size(373, 22);
            this.cb_Field.TabIndex = 4;
            // 
            // cb_DataSource
            // 
            this.cb_DataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_DataSource.Enabled = false;
            this.cb_DataSource.FormattingEnabled = true;
            this.cb_DataSource.Location = new System.Drawing.Point(147, 50);
            this.cb_DataSource.Name = "cb_DataSource";
            this.cb_DataSource.Size = new System.Drawing.Size(373, 22);
            this.cb_DataSource.TabIndex = 3;
            // 
            // lbl_Field
            // 
            this.lbl_Field.AutoSize = true;
            this.lbl_Field.Location = new System.Drawing.Point(64, 115);
            this.lbl_Field.Name = "lbl_Field";
            this.lbl_Field.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lbl_Field.Size = new System.Drawing.Size(31, 14);
            this.lbl_Field.TabIndex = 2;
            this.lbl_Field.Text = ResManager.LoadKDString("字段", "002024030006856", SubSystemType.FORM);
            // 
            // lbl_DataSource
            // 
            this.lbl_DataSource.AutoSize = true;
            this.lbl_DataSource.Location = new System.Drawing.Point(50, 54);
            this.lbl_DataSource.Name = "lbl_DataSource";
            this.lbl_DataSource.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lbl_DataSource.Size = new System.Drawing.Size(43, 14);
            this.lbl_DataSource.TabIndex = 1;
            this.lbl_DataSource.Text = ResManager.LoadKDString("数据源", "002024030006886", SubSystemType.FORM);
            // 
            // rb_Binding
            // 
            this.rb_Binding.AutoSize = true;
            this.rb_Binding.Location = new System.Drawing.Point(19, 23);
            this.rb_Binding.Name = "rb_Binding";
            this.rb_Binding.Size = new System.Drawing.Size(49, 18);
            this.rb_Binding.TabIndex = 0;
            this.rb_Binding.Text = ResManager.LoadKDString("绑定", "002024030007009", SubSystemType.FORM);
            this.rb_Binding.UseVisualStyleBackColor = true;
            this.rb_Binding.CheckedChanged += new System.EventHandler(this.rb_Binding_CheckedChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.RestoreDirectory = true;
            // 
            // txtDynamic
            // 
            this.txtDynamic.Location = new System.Drawing.Point(41, 287);
            this.txtDynamic.Multiline = true;
            this.txtDynamic.Name = "txtDynamic";
            this.txtDynamic.Size = new System.Drawing.Size(477, 77);
            this.txtDynamic.TabIndex = 13;
            // 
            // radDynamic
            // 
            this.radDynamic.AutoSize = true;
            this.radDynamic.Checked = true;
            this.radDynamic.Location = new System.Drawing.Point(17, 262);
            this.radDynamic.Name = "radDynamic";
            this.radDynamic.Size = new System.Drawing.Size(73, 18);
            this.radDynamic.TabIndex = 12;
            this.radDynamic.TabStop = true;
            this.radDynamic.Text = ResManager.LoadKDString("动态字段", "002024030028751", SubSystemType.FORM);
            this.radDynamic.UseVisualStyleBackColor = true;
            this.radDynamic.CheckedChanged += new System.EventHandler(this.radDynamic_CheckedChanged);
            // 
            // PanelBarcode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.gb_Data);
            this.Name = "PanelBarcode";
            this.gb_Data.ResumeLayout(false);
            this.gb_Data.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region 准备方法
        /// <summary>
        /// Both helpers pass this panel's combo boxes and data manager to the base overloads of the
        /// same name, so dm must already be set.
        /// </summary>
        private void PrepareFieldSupplyValue(String dsName) {
            //绑定下拉列表数据
            PrepareFieldSupplyValue(cmbBaseDataField, cb_Field, dm, dsName);
        }

        private void PrapareFieldsByBaseData(Field field, String dsName) {
            //绑定下拉列表数据
            PrepareFieldsByBaseData(cb_Field, dm, field, dsName);
        }
        #endregion

        #region PanelDataSource 继承实现方法
        /// <summary>
        /// @see AInnerPanel#getTitle()
        /// </summary>
        public override String GetTitle() {
            return ResManager.LoadKDString("数据源", "002024030006886", SubSystemType.FORM);
        }

        /// <summary>
        /// @see AInnerPanel#getPanel()
        /// </summary>
        public override KDPanel GetPanel() {
            return this;
        }

        /// <summary>
        /// @see AbstractPropertyPanel#updateElementValue(ElementPath)
        /// </summary>
        protected override void updateElementValue(ElementPath elePath) {
            // Applies to one element; each mode branch resets the element fields that the other
            // modes use.
            BarcodeObject ele = (BarcodeObject)elePath.getLastPathComponent();

            if (rb_Binding.Checked) { //绑定
                //设置数据源名称
                if (cb_DataSource.SelectedIndex >= 0) {
                    DataExtend item = (DataExtend)cb_DataSource.SelectedItem;
                    ele.GetDataSource().SetDs(item.Name);
                    ele.Text = null;
                    ele.SetDynamicKey(null);
                } //设置字段
                // With no field selected, the bound field is cleared.
                if (cb_Field.SelectedIndex >= 0) {
                    ele.GetBindField().SetField((Field)cb_Field.SelectedItem);
                } else {
                    ele.GetBindField().SetField(null);
                }
            }

            //自定义
            if (radCustom.Checked) {
                // Custom text replaces any binding by clearing the data source and the field.
                ele.Text = txtCustom.Text;
                ele.GetDataSource().SetDs(null);
                ele.GetBindField().SetField(null);
                ele.GetDataSource().SetDs(null);
                ele.GetBindField().SetField(null);
            }
            else if (radDynamic.Checked) {
                // Dynamic mode stores the key, empties the text and binds to the FBillHead data
                // source with a new Field named after the same key; for example, the key "FNumber"
                // gives a field named "FNumber".
                ele.SetDynamicKey(txtDynamic.Text);
                ele.Text = "";
                ele.GetDataSource().SetDs("FBillHead");
                Field field = new Field();
                field.Name = txtDynamic.Text;
                ele.GetBindField().SetField(field);
            }


        }
        /// <summary>
        /// @see AbstractPropertyPanel#prepareSupplyValue(PageContainer, ElementPath[])
        /// </summary>
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eles) {
            // dm is reloaded from the page model on every call, while the bind tool is built only
            // once for these combo boxes and this panel.
            dm = core.GetModel().DataManager;
            //新建BindDataSource工具
            if (bindTool == null) {
                bindTool = BindDataSourceToolFactory.CreateInstance(
                    cb_DataSource, cmbBaseDataField, cb_Field, this);
            }
            //取消Event
            bindTool.SetCancelEventHandler(true);

            // Supported types are checked only against the first selected element's data source.
            BarcodeObject ele = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject)eles[0].getLastPathComponent();
            IBindDataSource ds = ele.GetDataSource();

            cb_DataSource.Items.Clear();
            DataExtend[] de = dm.GetDataExtends();
            for (int i = 0; i < de.Length; i++) {
                DataExtend d = de[i];
                Object obj = dm.GetObject(d.Name);
                // A data extend is listed only if the data manager returns an object for its name
                // and that object's runtime type name is one the data source supports.
                if (obj != null && ds.IsTypeSupport(obj.GetType().Name)) {
                    cb_DataSource.Items.Add(d);
                }
            }

            // No source is preselected; PrepareCtrlValue sets the bound values afterwards through
            // the bind tool.
            cb_DataSource.SelectedIndex = -1;
        }

        /// <summary>
        /// @see AbstractPropertyPanel#prepareCtrlValue(ElementPath[])
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps) {
            isEdited = false;
            // The first element is the reference every element is compared with, so eps must not
            // be empty.
            BarcodeObject ele = (BarcodeObject)eps[0].getLastPathComponent();

            Boolean isBind = ele.isBindData();
            String dsName = ele.GetDataSource().GetDs();
            Field field = ele.GetBindField().GetField();
            Int32 hSpace = ele.getScale();
            var text = ele.Text;
            var dynamicKey = ele.GetDynamicKey();


            // Each flag becomes true once some element differs from the first in that property:
            // binding state, data source name (compared case-insensitively, so "Bill" and "bill"
            // match), bound field, scale, or text (also compared case-insensitively).
            Boolean isBindEq = false;
            Boolean isDsEq = false;
            Boolean isFieldEq = false;
            Boolean isHScaleEq = false;
            Boolean isCustomEq = false;
            for (Int32 i = 0; i < eps.Length; i++) {
                ele = (BarcodeObject)eps[i].getLastPathComponent();
                if (!isBindEq && isBind != ele.isBindData()) {
                    isBindEq = true;
                }
                if (!isDsEq && String.Compare(dsName, ele.GetDataSource().GetDs(),
                            StringComparison.OrdinalIgnoreCase) != 0) {
                    isDsEq = true;
                }
                if (!isFieldEq && !Field.Equals(field, ele.GetBindField().
                            GetField())) {
                    isFieldEq = true;
                }
                if (!isHScaleEq && hSpace != ele.getScale()) {
                    isHScaleEq = true;
                }
                if (!isCustomEq && String.Compare(text, ele.Text,
                            StringComparison.OrdinalIgnoreCase) != 0) {
                    isCustomEq = true;

                }
            }

            //设置状态,显示绑定数据
            if (isBindEq) { //绑定状态不一致
                // When binding states are mixed, the binding radio is unchecked and both text
                // boxes are emptied.
                this.rb_Binding.Checked = false;
                this.txtCustom.Text = "";
                this.txtDynamic.Text = "";
            }
            else { //绑定状态一致
                // If the elements are bound and have no dynamic key, binding mode is checked and
                // both boxes are locked; otherwise the first element's dynamic key selects dynamic
                // mode when it is not blank and custom mode when it is.
                if (isBind && String.IsNullOrWhiteSpace(dynamicKey)) {
                    this.rb_Binding.Checked = isBind;
                    this.radDynamic.Checked = !isBind;
                    this.radCustom.Checked = !isBind;
                    this.txtCustom.ReadOnly = isBind;
                    this.txtDynamic.ReadOnly = isBind;
                }
                else if (!String.IsNullOrWhiteSpace(dynamicKey)) {
                    this.radCustom.Checked = false;
                    this.radDynamic.Checked = true;
                }
                else {
                    this.radCustom.Checked = true;
                    this.radDynamic.Checked = false;
                }

            }
            // The bind tool gets the data source only when binding state and source agree, and the
            // field only when binding state, source and field all agree; otherwise it gets null.
            this.bindTool.SetBindValue(this.dm,
                isBindEq || isDsEq ? null : dsName,
                isBindEq || isDsEq || isFieldEq ? null : field);

            //显示文本

            if (isCustomEq) {
                // Differing texts clear the custom box; otherwise both boxes show the first
                // element's text and dynamic key.
                this.txtCustom.Text = string.Empty;
            }
            else {
                this.txtCustom.Text = text;
                this.txtDynamic.Text = dynamicKey;
            }

        }
        #endregion
        #region 事件处理
        /// <summary>
        /// 绑定控件事件处理者.
        /// </summary>
        private void rb_Binding_CheckedChanged(object sender, EventArgs e) {
            // Checking binding enables the three combo boxes and locks both text boxes; unchecking
            // it reverses both, leaving both boxes editable.
            cb_DataSource.Enabled = rb_Binding.Checked;
            cb_Field.Enabled = rb_Binding.Checked;
            cmbBaseDataField.Enabled = rb_Binding.Checked;
            txtCustom.ReadOnly = rb_Binding.Checked;
            txtDynamic.ReadOnly = rb_Binding.Checked;

        }
        /// <summary>
        /// 自定义控件事件处理者.
        /// </summary>
        private void rb_Custom_CheckedChanged(object sender, EventArgs e) {
            // When checked, custom mode and dynamic mode each make their own box editable and the
            // other box read-only.
            txtCustom.ReadOnly = !radCustom.Checked;
            txtDynamic.ReadOnly = radCustom.Checked;
        }

        private void radDynamic_CheckedChanged(object sender, EventArgs e) {
            txtDynamic.ReadOnly = !radDynamic.Checked;
            txtCustom.ReadOnly = radDynamic.Checked;
        }

        /// <summary>
        /// 组合框事件.
        /// </summary>
        private void cb_DataSource_SelectedIndexChanged(object sender, EventArgs e) {
            // A selected data source refreshes the field lists for it; if no DataExtend is
            // selected, null is passed.
            object obj = cb_DataSource.SelectedItem;
            String dsName = null;
            if (obj is DataExtend) {
                dsName = ((DataExtend)obj).Name;
            }
            PrepareFieldSupplyValue(dsName);
        }

        private void cmbDaseData_SelectedIndexChanged(object sender, EventArgs e) {
            // Fields are loaded for a base data field only when both that field and a data source
            // are selected.
            var baseData = cmbBaseDataField.SelectedItem as Field;
            var dataSouce = cb_DataSource.SelectedItem as DataExtend;
            if (baseData == null || dataSouce == null)
                return;
            PrapareFieldsByBaseData(baseData, dataSouce.Name);
        }



        #endregion

    }
}
