/*
 * Edits what a picture element prints when its image is empty: either a value bound to a data
 * source and field, or custom text. PrepareSupplyValue must run first, because it sets dm, creates
 * bindTool and fills the data source list. PrepareCtrlValue then reads the NullOutPut settings of
 * every selected picture into the controls, blanking any setting that differs between them.
 * updateElementValue writes the controls back into one element. The two radio handlers keep the
 * binding combos and the text box in step with the chosen mode.
 */
using System;
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;

using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    public class PanelNullOutputSetting : AbstractPropertyPanel
    {
        private RadioButton radCustom;
        private Label lblBindDs;
        private ComboBox cmbBindDs;
        private ComboBox cmbBindField;
        private Label lblBindField;
        private TextBox txtCustom;
        private RadioButton radBind;
        private Label lblField;
        private ComboBox cmbBaseDataField;
        private GroupBox groupBoxNullOutput;
        /// <summary>
        /// 绑定数据源和数据字段的工具
        /// </summary>
        private IBindDataSourceTool bindTool;
        /// <summary>
        /// 数据管理类
        /// </summary>
        private IR1DataManager dm = null;

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public PanelNullOutputSetting()
        {
            // InitContorlMultiLanguage must run after InitializeComponent, because it overwrites
            // the placeholder Text values that InitializeComponent assigns.
            InitializeComponent();
            InitContorlMultiLanguage();
        }

        /// <summary>
        /// The initial state is custom mode: radCustom is checked and all three binding combos are
        /// disabled, which matches what radBind_CheckedChanged would set.
        /// </summary>
        private void InitializeComponent()
        {
            this.radBind = new System.Windows.Forms.RadioButton();
            this.radCustom = new System.Windows.Forms.RadioButton();
            this.lblBindDs = new System.Windows.Forms.Label();
            this.cmbBindDs = new System.Windows.Forms.ComboBox();
            this.cmbBindField = new System.Windows.Forms.ComboBox();
            this.lblBindField = new System.Windows.Forms.Label();
            this.txtCustom = new System.Windows.Forms.TextBox();
            this.lblField = new System.Windows.Forms.Label();
            this.cmbBaseDataField = new System.Windows.Forms.ComboBox();
            this.groupBoxNullOutput = new System.Windows.Forms.GroupBox();
            this.groupBoxNullOutput.SuspendLayout();
            this.SuspendLayout();
            // 
            // radBind
            // 
            this.radBind.AutoSize = true;
            this.radBind.Location = new System.Drawing.Point(25, 25);
            this.radBind.Name = "radBind";
            this.radBind.Size = new System.Drawing.Size(49, 18);
            this.radBind.TabIndex = 0;
            this.radBind.Text = "radBind";
            this.radBind.UseVisualStyleBackColor = true;
            this.radBind.CheckedChanged += new System.EventHandler(this.radBind_CheckedChanged);
            // 
            // radCustom
            // 
            this.radCustom.AutoSize = true;
            this.radCustom.Checked = true;
            this.radCustom.Location = new System.Drawing.Point(25, 134);
            this.radCustom.Name = "radCustom";
            this.radCustom.Size = new System.Drawing.Size(61, 18);
            this.radCustom.TabIndex = 1;
            this.radCustom.TabStop = true;
            this.radCustom.Text = "radCustom";
            this.radCustom.UseVisualStyleBackColor = true;
            this.radCustom.CheckedChanged += new System.EventHandler(this.radCustom_CheckedChanged);
            // 
            // lblBindDs
            // 
            this.lblBindDs.AutoSize = true;
            this.lblBindDs.Location = new System.Drawing.Point(46, 49);
            this.lblBindDs.Name = "lblBindDs";
            this.lblBindDs.Size = new System.Drawing.Size(43, 14);
            this.lblBindDs.TabIndex = 2;
            this.lblBindDs.Text = "lblBindDs";
            // 
            // cmbBindDs
            // 
            this.cmbBindDs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindDs.Enabled = false;
            this.cmbBindDs.FormattingEnabled = true;
            this.cmbBindDs.Location = new System.Drawing.Point(165, 46);
            this.cmbBindDs.Name = "cmbBindDs";
            this.cmbBindDs.Size = new System.Drawing.Size(373, 22);
            this.cmbBindDs.TabIndex = 3;
            // 
            // cmbBindField
            // 
            this.cmbBindField.DropDownHeight = 210;
            this.cmbBindField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindField.Enabled = false;
            this.cmbBindField.FormattingEnabled = true;
            this.cmbBindField.IntegralHeight = false;
            this.cmbBindField.Location = new System.Drawing.Point(165, 107);
            this.cmbBindField.Name = "cmbBindField";
            this.cmbBindField.Size = new System.Drawing.Size(373, 22);
            this.cmbBindField.TabIndex = 5;
            // 
            // lblBindField
            // 
            this.lblBindField.AutoSize = true;
            this.lblBindField.Location = new System.Drawing.Point(46, 81);
            this.lblBindField.Name = "lblBindField";
            this.lblBindField.Size = new System.Drawing.Size(55, 14);
            this.lblBindField.TabIndex = 4;
            this.lblBindField.Text = "lblBindField";
            // 
            // txtCustom
            // 
            this.txtCustom.Location = new System.Drawing.Point(49, 159);
            this.txtCustom.Multiline = true;
            this.txtCustom.Name = "txtCustom";
            this.txtCustom.Size = new System.Drawing.Size(489, 77);
            this.txtCustom.TabIndex = 6;
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(46, 114);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(31, 14);
            this.lblField.TabIndex = 7;
            this.lblField.Text = "lblField";
            // 
            // cmbBaseDataField
            // 
            this.cmbBaseDataField.DropDownHeight = 210;
            this.cmbBaseDataField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaseDataField.Enabled = false;
            this.cmbBaseDataField.FormattingEnabled = true;
            this.cmbBaseDataField.IntegralHeight = false;
            this.cmbBaseDataField.Location = new System.Drawing.Point(165, 77);
            this.cmbBaseDataField.Name = "cmbBaseDataField";
            this.cmbBaseDataField.Size = new System.Drawing.Size(373, 22);
            this.cmbBaseDataField.TabIndex = 8;
            // 
            // groupBoxNullOutput
            // 
            this.groupBoxNullOutput.Controls.Add(this.cmbBindDs);
            this.groupBoxNullOutput.Controls.Add(this.txtCustom);
            this.groupBoxNullOutput.Controls.Add(this.radCustom);
            this.groupBoxNullOutput.Controls.Add(this.cmbBaseDataField);
            this.groupBoxNullOutput.Controls.Add(this.radBind);
            this.groupBoxNullOutput.Controls.Add(this.lblField);
            this.groupBoxNullOutput.Controls.Add(this.lblBindDs);
            this.groupBoxNullOutput.Controls.Add(this.lblBindField);
            this.groupBoxNullOutput.Controls.Add(this.cmbBindField);
            this.groupBoxNullOutput.Location = new System.Drawing.Point(8, 3);
            this.groupBoxNullOutput.Name = "groupBoxNullOutput";
            this.groupBoxNullOutput.Size = new System.Drawing.Size(608, 255);
            this.groupBoxNullOutput.TabIndex = 9;
            this.groupBoxNullOutput.TabStop = false;
            this.groupBoxNullOutput.Text = "groupBoxNullOutput";
            // 
            // PanelNullOutputSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.groupBoxNullOutput);
            this.Name = "PanelNullOutputSetting";
            this.groupBoxNullOutput.ResumeLayout(false);
            this.groupBoxNullOutput.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces the control-name placeholders with localized captions. lblBindField is
        /// captioned again in PrepareSupplyValue, depending on the bound data source.
        /// </summary>
        private void InitContorlMultiLanguage()
        {
            this.radBind.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("绑定", "002024030007009", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
            this.radCustom.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("自定义", "002024030006475", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
            this.lblBindDs.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("数据源", "002024030006886", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
            this.lblBindField.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("基础资料", "002024030006862", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
            this.lblField.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("字段", "002024030006856", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
            this.groupBoxNullOutput.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("图片为空输出", "00215212000004888", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
        }

        /// <summary>
        /// 设置数据字段补充值
        /// </summary>
        /// <param name="dsName">数据源名称</param>
        private void PrepareFieldSupplyValue(string dsName)
        {
            // Hands this panel's own combos and dm to the inherited helper. dm stays null until
            // PrepareSupplyValue has run.
            PrepareFieldSupplyValue(cmbBaseDataField, cmbBindField, dm, dsName);
        }

        /// <summary>
        /// 根据所选字段名称及对应的的基础资料字段名称查出的相应列表值
        /// </summary>
        /// <param name="field"></param>
        private void PrapareFieldsByBaseData(Field field, string dsName)
        {
            PrepareFieldsByBaseData(cmbBindField, dm, field, dsName);
        }

        /// <summary>
        /// 根据所选字段名称及对应的的流程活动字段名称查出的相应列表值
        /// </summary>
        /// <param name="field"></param>
        private void PrapareFieldsByActivity(Field field, string dsName)
        {
            PrepareFieldsByActivity(cmbBindField, dm, field, dsName);
        }

        public override string GetTitle()
        {

            return Kingdee.BOS.Resource.ResManager.LoadKDString("高级", "00215212000004889", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
        }

        public override KDPanel GetPanel()
        {
            return this;
        }

        /// <summary>
        /// Writes the panel state into the last component of the path, and ignores anything that is
        /// not a PictureObject. When neither radio is checked, which happens after a mixed
        /// selection, the element is left unchanged apart from a NullOutPut being created.
        /// </summary>
        protected override void updateElementValue(ElementPath elePath)
        {
            PictureObject po = elePath.getLastPathComponent() as PictureObject;
            if (po == null) return;
            if (po.NullOutPut == null) po.NullOutPut = new NullOutPut();
            //如果绑定，则更新相应绑定的值
            if (radBind.Checked)
            {
                // With no data source selected, the stored data source is kept as it was. The
                // field is still replaced, or cleared when no field is selected.
                if (cmbBindDs.SelectedIndex >= 0)
                {
                    DataExtend de = cmbBindDs.SelectedItem as DataExtend;
                    // If the selected item is not a DataExtend, the method returns before the
                    // field or text is touched.
                    if (de == null) return;
                    po.NullOutPut.GetDataSource().SetDs(de.Name);
                }
                if (cmbBindField.SelectedIndex >= 0)
                {
                    po.NullOutPut.GetBindField().SetField(cmbBindField.SelectedItem as Field);
                }
                else
                {
                    po.NullOutPut.GetBindField().SetField(null);
                }
                // Clearing the text leaves only the binding in effect. The custom branch below
                // likewise clears the binding.
                po.NullOutPut.Text = string.Empty;
            }
            else if (radCustom.Checked)//如果自定义，同样更新值
            {
                po.NullOutPut.Text = txtCustom.Text;
                po.NullOutPut.GetBindField().SetField(null);
                po.NullOutPut.GetDataSource().SetDs(null);
            }
        }

        /// <summary>
        /// Only eps[0] decides the caption of lblBindField. bindTool is created once and reused on
        /// later calls.
        /// </summary>
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            //设置数据管理类
            dm = core.GetModel().DataManager;
            //准备补充值
            if (bindTool == null)
            {
                bindTool = BindDataSourceToolFactory.CreateInstance(cmbBindDs, cmbBaseDataField, cmbBindField, this);
            }
            bindTool.SetCancelEventHandler(true);

            PictureObject po = eps[0].getLastPathComponent() as PictureObject;
            if (po == null) return;
            if (po.NullOutPut == null) po.NullOutPut = new NullOutPut();
            //获取绑定当前PictureObject的数据源
            IBindDataSource bds = po.NullOutPut.GetDataSource();
            //如果是绑定某个数据，如工作流上的数据字段，则添加如下
            if (bds.GetDs() != null && bds.GetDs().Contains("workflow."))
            {
                lblBindField.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("流程节点", "002024030007099", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
            }
            else
            {
                lblBindField.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("基础资料", "002024030006862", Kingdee.BOS.Resource.SubSystemType.WEBCONTROL);
            }

            cmbBindDs.Items.Clear();
            //遍历数据源
            DataExtend[] des = dm.GetAllDataExtends(new string[] { "param.context" });
            foreach (DataExtend de in des)//将所有的数据源放到下拉列表中
            {
                object d = dm.GetObject(de.Name);
                if (d != null)
                    cmbBindDs.Items.Add(de);
            }
            // No data source is left selected here. PrepareCtrlValue then passes the matching
            // selection to bindTool.SetBindValue.
            cmbBindDs.SelectedIndex = -1;
        }

        /// <summary>
        /// Compares each selected picture's settings with those of eps[0] and sets a flag once any
        /// setting differs. Example: with picture one bound to "A" with field F and picture two
        /// holding custom text "x", nBds is true for one and false for the other. nBDExists becomes
        /// true, both radios are unchecked and bindTool gets null for both values.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            PictureObject po = eps[0].getLastPathComponent() as PictureObject;
            if (po == null) return;
            //第一次判断是否绑定了数据源
            if (po.NullOutPut == null) po.NullOutPut = new NullOutPut();
            bool nBds = !String.IsNullOrEmpty(po.NullOutPut.GetDataSource().GetDs());
            string sBindDs = po.NullOutPut.GetDataSource().GetDs();
            Field field = po.NullOutPut.GetBindField().GetField();
            string nCustomText = po.NullOutPut.Text;

            bool nBDExists = false;//记录是否是绑定的，两个数据不一致时为真
            bool nSDExists = false;//记录绑定了相同的数据源，两个数据源不一致时为真
            bool nFDExists = false;//记录绑定了相同的数据字段，两个数据字段不一致时为真
            bool nCTExists = false;//记录是否自定义，两个不一致时为真
            for (int i = 0; i < eps.Length; i++)
            {
                po = eps[i].getLastPathComponent() as PictureObject; 
                // Elements that are not PictureObject are skipped, so they never count as
                // differing.
                if (po == null) continue;
                if (po.NullOutPut == null) po.NullOutPut = new NullOutPut();
                if (!nBDExists && nBds != !String.IsNullOrEmpty(po.NullOutPut.GetDataSource().GetDs()))
                {
                    nBDExists = true;
                }
                // The comparison ignores case, so "A" and "a" match, and two null names compare
                // equal.
                if (!nSDExists && string.Compare(sBindDs, po.NullOutPut.GetDataSource().GetDs(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    nSDExists = true;
                }
                if (!nFDExists && !Field.Equals(field, po.NullOutPut.GetBindField().GetField()))
                {
                    nFDExists = true;
                }
                if (!nCTExists && string.Compare(nCustomText, po.NullOutPut.Text, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    nCTExists = true;
                }
            }
            if (nBDExists)//如果绑定存在不一致，则设定为不相同
            {
                radBind.Checked = false;
                radCustom.Checked = false;
                txtCustom.Text = "";
            }
            else
            {
                // Both radios sit in one group box, so checking one unchecks the other.
                // radCustom.Checked is still assigned explicitly in both cases.
                if (nBds) radBind.Checked = true;//如果绑定了数据源，则将绑定选项设置为选中状态
                radCustom.Checked = !nBds;//如果未绑定数据源，则将自定义选项设置为选中状态
                // When every picture is in custom mode but their texts differ, the box is shown
                // empty rather than showing the first picture's text.
                if (nCTExists)
                {
                    txtCustom.Text = string.Empty;
                }
                else
                {
                    txtCustom.Text = nCustomText;
                }
            }
            // A field is passed on only when the binding mode, the data source and the field all
            // agree. Example: two pictures bound to "A" but with different fields give "A" and a
            // null field.
            bindTool.SetBindValue(dm, (nBDExists || nSDExists) ? null : sBindDs, (nBDExists || nSDExists || nFDExists) ? null : field);
        }

        private void radBind_CheckedChanged(object sender, EventArgs e)
        {
            // All three binding combos follow the bind radio together.
            cmbBindDs.Enabled = radBind.Checked;
            cmbBindField.Enabled = radBind.Checked;
            cmbBaseDataField.Enabled = radBind.Checked;
        }

        private void radCustom_CheckedChanged(object sender, EventArgs e)
        {
            // The text box is made read-only rather than disabled, so its contents stay visible in
            // binding mode.
            txtCustom.ReadOnly = !radCustom.Checked;
        }

        /// <summary>
        /// Refills the field combos for the newly chosen data source by calling
        /// PrepareFieldSupplyValue.
        /// </summary>
        private void cmbBindDs_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataExtend de = cmbBindDs.SelectedItem as DataExtend;
            if (de != null)
            {
                PrepareFieldSupplyValue(de.Name);
            }
        }

        /// <summary>
        /// Needs both a base-data field and a data source. Data source names containing "workflow."
        /// get the activity list, and all others get the base-data list.
        /// </summary>
        private void cmbDaseData_SelectedIndexChanged(object sender, EventArgs e)
        {
            Field field = cmbBaseDataField.SelectedItem as Field;
            DataExtend de = cmbBindDs.SelectedItem as DataExtend;
            if (field == null || de == null) return;
            if (de.Name.Contains("workflow."))//如果是工作流上的数据主键
            {
                PrapareFieldsByActivity(field, de.Name);
            }
            else//一般情况
            {
                PrapareFieldsByBaseData(field, de.Name);
            }
        }
    }
}
