/*
 * Property panel for loop areas. It binds a data source, sets the output direction of dynamic
 * cells and three layout options, and edits an optional transpose model. PrepareSupplyValue must
 * run before PrepareCtrlValue: it keeps the data manager, fills the data source list and enables
 * the transpose button only for a single selection, which syncTransposeInfo and updateElementValue
 * later read. PrepareCtrlValue copies the first area's settings into the controls and marks any
 * setting that differs across the selection as mixed. updateElementValue writes back only the
 * values that are not mixed, plus the working transpose model.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop;
using Kingdee.BOS.Resource;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Loop
{
    /// <summary>

    /// Property panel of a loop area.

    /// </summary>

    public class PanelLoopArea // 原类名称：PanelTableArea
        : AbstractPropertyPanel
    {
        private ComboBox _cmbBindDs;
        private GroupBox groupBox1;
        private System.Windows.Forms.Button _btnClearTranspose;
        private System.Windows.Forms.Button _btnTranspose;
        private CheckBox _chkAdjustHeight;
        private CheckBox _chkUseOutWidth;
        private CheckBox _chkBlankRowStrategy;
        private GroupBox groupBox2;
        private RadioButton radV;
        private RadioButton radH;
        private Label lbl_DataSource;

        /// <summary>
        /// Data manager from the last PrepareSupplyValue; the transpose dialog and the combo
        /// selection in PrepareCtrlValue rely on it.
        /// </summary>
        private IR1DataManager _dm = null;
        /// <summary>
        /// Working transpose model; the dialog result replaces it, and the clear button changes it
        /// in place.
        /// </summary>
        private TransposeDataModel _transposeModel = null;
        private TransposeDataModel _transposeModelBak = null;
        private System.Windows.Forms.Label _labTranspose;
        /// <summary>
        /// Cleared when supply values are prepared and set once PrepareCtrlValue has filled every
        /// control.
        /// </summary>
        private bool _initFinished = false;

        /// <summary>

        /// Create Panel.

        /// </summary>

        public PanelLoopArea()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this._cmbBindDs = new ComboBox();
            this.lbl_DataSource = new Label();
            this.groupBox1 = new GroupBox();
            this._labTranspose = new System.Windows.Forms.Label();
            this._btnClearTranspose = new System.Windows.Forms.Button();
            this._btnTranspose = new System.Windows.Forms.Button();
            this._chkAdjustHeight = new CheckBox();
            this._chkUseOutWidth = new CheckBox();
            this._chkBlankRowStrategy = new CheckBox();
            this.groupBox2 = new GroupBox();
            this.radV = new RadioButton();
            this.radH = new RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cmbBindDs
            // 
            this._cmbBindDs.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbBindDs.FormattingEnabled = true;
            this._cmbBindDs.Location = new System.Drawing.Point(122, 26);
            this._cmbBindDs.Name = "_cmbBindDs";
            this._cmbBindDs.Size = new System.Drawing.Size(373, 22);
            this._cmbBindDs.TabIndex = 5;
            // 
            // lbl_DataSource
            // 
            this.lbl_DataSource.AutoSize = true;
            this.lbl_DataSource.Location = new System.Drawing.Point(25, 33);
            this.lbl_DataSource.Name = "lbl_DataSource";
            this.lbl_DataSource.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lbl_DataSource.Size = new System.Drawing.Size(43, 14);
            this.lbl_DataSource.TabIndex = 4;
            this.lbl_DataSource.Text = ResManager.LoadKDString("数据源", "002024030006886",SubSystemType.PRINTDESIGNER);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._labTranspose);
            this.groupBox1.Controls.Add(this._btnClearTranspose);
            this.groupBox1.Controls.Add(this._btnTranspose);
            this.groupBox1.Location = new System.Drawing.Point(25, 63);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(470, 70);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = ResManager.LoadKDString("数据源转置", "002425000001327",SubSystemType.PRINTDESIGNER);
            // 
            // _labTranspose
            // 
            this._labTranspose.AutoSize = true;
            this._labTranspose.Location = new System.Drawing.Point(228, 35);
            this._labTranspose.Name = "_labTranspose";
            this._labTranspose.Size = new System.Drawing.Size(31, 14);
            this._labTranspose.TabIndex = 21;
            this._labTranspose.Text = ResManager.LoadKDString("启用","002425000001471",SubSystemType.PRINTDESIGNER);
            // 
            // _btnClearTranspose
            // 
            this._btnClearTranspose.Enabled = false;
            this._btnClearTranspose.Location = new System.Drawing.Point(112, 30);
            this._btnClearTranspose.Name = "_btnClearTranspose";
            this._btnClearTranspose.Size = new System.Drawing.Size(77, 24);
            this._btnClearTranspose.TabIndex = 20;
            this._btnClearTranspose.Text = ResManager.LoadKDString("清除转置字段","002425000001472",SubSystemType.PRINTDESIGNER);
            this._btnClearTranspose.UseVisualStyleBackColor = true;
            this._btnClearTranspose.Click += new System.EventHandler(this._btnClearTranspose_Click);
            // 
            // _btnTranspose
            // 
            this._btnTranspose.Enabled = false;
            this._btnTranspose.Location = new System.Drawing.Point(6, 30);
            this._btnTranspose.Name = "_btnTranspose";
            this._btnTranspose.Size = new System.Drawing.Size(77, 24);
            this._btnTranspose.TabIndex = 19;
            this._btnTranspose.Text = ResManager.LoadKDString("设置转置字段","002425000001473",SubSystemType.PRINTDESIGNER);
            this._btnTranspose.UseVisualStyleBackColor = true;
            this._btnTranspose.Click += new System.EventHandler(this._btnTranspose_Click);
            // 
            // _chkAdjustHeight
            // 
            this._chkAdjustHeight.AutoSize = true;
            this._chkAdjustHeight.Location = new System.Drawing.Point(32, 207);
            this._chkAdjustHeight.Name = "_chkAdjustHeight";
            this._chkAdjustHeight.Size = new System.Drawing.Size(86, 18);
            this._chkAdjustHeight.TabIndex = 15;
            this._chkAdjustHeight.Text = ResManager.LoadKDString("高度自适应","002425000001474",SubSystemType.PRINTDESIGNER);
            this._chkAdjustHeight.UseVisualStyleBackColor = true;
            // 
            // _chkUseOutWidth
            // 
            this._chkUseOutWidth.AutoSize = true;
            this._chkUseOutWidth.Location = new System.Drawing.Point(32, 232);
            this._chkUseOutWidth.Name = "_chkUseOutWidth";
            this._chkUseOutWidth.Size = new System.Drawing.Size(122, 18);
            this._chkUseOutWidth.TabIndex = 16;
            this._chkUseOutWidth.Text = ResManager.LoadKDString("调整列宽横向占满","002425000001475",SubSystemType.PRINTDESIGNER);
            this._chkUseOutWidth.UseVisualStyleBackColor = true;
            // 
            // _chkBlankRowStrategy
            // 
            this._chkBlankRowStrategy.AutoSize = true;
            this._chkBlankRowStrategy.Location = new System.Drawing.Point(32, 257);
            this._chkBlankRowStrategy.Name = "_chkBlankRowStrategy";
            this._chkBlankRowStrategy.Size = new System.Drawing.Size(122, 18);
            this._chkBlankRowStrategy.TabIndex = 17;
            this._chkBlankRowStrategy.Text = ResManager.LoadKDString("数据结束后补空格","002425000001476",SubSystemType.PRINTDESIGNER);
            this._chkBlankRowStrategy.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radV);
            this.groupBox2.Controls.Add(this.radH);
            this.groupBox2.Location = new System.Drawing.Point(25, 139);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(470, 55);
            this.groupBox2.TabIndex = 21;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = ResManager.LoadKDString("动态单元输出方向","002425000001477",SubSystemType.PRINTDESIGNER);
            // 
            // radV
            // 
            this.radV.AutoSize = true;
            this.radV.Location = new System.Drawing.Point(121, 21);
            this.radV.Name = "radV";
            this.radV.Size = new System.Drawing.Size(49, 18);
            this.radV.TabIndex = 1;
            this.radV.TabStop = true;
            this.radV.Text = ResManager.LoadKDString("纵向","002425000001478",SubSystemType.PRINTDESIGNER);
            this.radV.UseVisualStyleBackColor = true;
            // 
            // radH
            // 
            this.radH.AutoSize = true;
            this.radH.Location = new System.Drawing.Point(3, 21);
            this.radH.Name = "radH";
            this.radH.Size = new System.Drawing.Size(49, 18);
            this.radH.TabIndex = 0;
            this.radH.TabStop = true;
            this.radH.Text = ResManager.LoadKDString("横向","002425000001479",SubSystemType.PRINTDESIGNER);
            this.radH.UseVisualStyleBackColor = true;
            // 
            // PanelLoopArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this._chkBlankRowStrategy);
            this.Controls.Add(this._chkUseOutWidth);
            this.Controls.Add(this._chkAdjustHeight);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._cmbBindDs);
            this.Controls.Add(this.lbl_DataSource);
            this.Name = "PanelLoopArea";
            this.Size = new System.Drawing.Size(526, 373);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void _btnClearTranspose_Click(object sender, EventArgs e)
        {
            // 确定是否清除已设置的转置字段？
            String mess = ResManager.LoadKDString("您确定要清除已设置的转置字段吗？","002425000001480",SubSystemType.PRINTDESIGNER);
            String caption = ResManager.LoadKDString("金蝶提示", "002479030015004",SubSystemType.PRINTDESIGNER);
            // Only on Yes are the transpose fields dropped from the working model; the status
            // label is refreshed afterwards.
            if (KDMessageBox.Show(mess, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _transposeModel.setTransposeFields(null);
                syncTransposeInfo();
            }
        }

        private void _btnTranspose_Click(object sender, System.EventArgs e)
        {
            String ds = string.Empty;
            // The dialog needs a data source name, so the click does nothing when the combo has no
            // selection.
            if (this._cmbBindDs.SelectedIndex > -1)
            {
                DataExtend de = (DataExtend)this._cmbBindDs.SelectedItem;
                ds = de.Name;
            }


            if (String.IsNullOrEmpty(ds)) return;

            var dlg = new TransposeFieldsSetting(_dm, ds, _transposeModel);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // On OK the dialog's model replaces the working one and is stamped with the
                // selected data source; on cancel the previous model stays.
                _transposeModel = dlg.getModifiedModel();
                _transposeModel.setDs(ds);
                _transposeModelBak = _transposeModel;
                syncTransposeInfo();
            }
        }

        private void radV_CheckedChanged(object sender, EventArgs e)
        {
            this.radV.Checked = !this.radH.Checked;
        }

        private void radH_CheckedChanged(object sender, EventArgs e)
        {
            this.radH.Checked = !this.radV.Checked;
        }

        #region IPropertyPanel 接口实现

        /// <summary>

        /// 此属性面板的标题。<br>

        /// 例如表格局部性质设置器为："表格局部属性"；

        /// @意图 便于扩展使用 <br>IPropertyPanel.GetTitle()

        /// </summary>

        public override String GetTitle()
        {
            return ResManager.LoadKDString("动态列表", "002024030006739", SubSystemType.PRINTDESIGNER);
        }

        /// <summary>

        /// 准备为界面元素提供可选择的值。<br>

        /// 被调用后应立即供界面元素填充可选择的数据值。<br>

        /// @意图 在由于上下文依赖关系问题，无法准备适当的值时，

        /// 也许需要重载这个接口方法 <br> IPropertyPanel.PrepareSupplyValue(RCore, [Path])

        /// </summary>

        /// <param name="core">报表上下文对象接口引用</param>

        /// <param name="eps">用户选择的元素数组</param>

        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            this._initFinished = false;

            // The list is rebuilt on every call so that it reflects the current data manager.
            this._cmbBindDs.Items.Clear();

            this._dm = core.GetModel().DataManager;
            DataExtend[] dataArray = _dm.GetDataExtends();
            for (int i = 0; i < dataArray.Length; i++)
            {
                DataExtend de = dataArray[i];
                object o = _dm.GetObject(de.Name);
                // Only data extends for which the manager returns an object are offered for
                // binding.
                if (o != null)
                {
                    this._cmbBindDs.Items.Add(de);
                }
            }
            this._cmbBindDs.SelectedIndex = -1;

            // Transpose settings apply to one area at a time, so this button, and with it
            // transpose editing and writing, is on only for a single selection.
            this._btnTranspose.Enabled = (eps.Length == 1);
        }

        /// <summary>

        /// 准备控制界面元素。用第一个可显示该属性面板的元素的值来控制界面元素。

        /// </summary>

        /// <param name="eps">用户选择的元素数组</param>

        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            LoopArea area = (LoopArea)eps[0].getLastPathComponent();

            string bindDs = area.GetDataSource().GetDs();
            // The model is taken through cloneMe and edited here until updateElementValue writes
            // it back.
            _transposeModel = area.getTransposeModel().cloneMe();
            _transposeModel.setDs(bindDs);
            _transposeModelBak = _transposeModel;
            syncTransposeInfo();

            // These first-area values are what the controls show when the whole selection agrees.
            bool isRepeatHorizontal = area.isRepeatHorizontal();
            bool isAdjustHeight = area.isAdjustHeight();
            bool isUseOutWidth = area.isUseOutWidth();
            bool isBlankRowStrategy = area.isBlankRowStrategy();

            bool dsUnsure, hrepUnsure, adjUnsure, useOutUnsure, blankRowUnsure;
            dsUnsure = hrepUnsure = adjUnsure = useOutUnsure = blankRowUnsure = false;
            // Each later area is compared with the first, and each flag latches once a difference
            // is found; for example, adjust-height values true, true, false mark that box as
            // mixed, so it shows as indeterminate.
            for (int i = 1; i < eps.Length; i++)
            {
                area = (LoopArea)eps[i].getLastPathComponent();

                // This data source name comparison is case-sensitive.
                if (!dsUnsure && !area.GetDataSource().GetDs().Equals(bindDs))
                {
                    dsUnsure = true;
                }
                if (!hrepUnsure && isRepeatHorizontal != area.isRepeatHorizontal())
                {
                    hrepUnsure = true;
                }
                if (!adjUnsure && isAdjustHeight != area.isAdjustHeight())
                {
                    adjUnsure = true;
                }
                if (!useOutUnsure && isUseOutWidth != area.isUseOutWidth())
                {
                    useOutUnsure = true;
                }
                if (!blankRowUnsure && isBlankRowStrategy != area.isBlankRowStrategy())
                {
                    blankRowUnsure = true;
                }
            }

            if (dsUnsure)
            {
                this._cmbBindDs.SelectedIndex = -1;
            }
            else
            {
                // Selection uses the data manager's extend for that name, which is in the list
                // only if PrepareSupplyValue added it.
                this._cmbBindDs.SelectedItem = _dm.GetDataExtend(bindDs);
            }

            // With mixed directions, neither radio button is checked.
            if (!hrepUnsure)
            {
                this.radH.Checked = isRepeatHorizontal;
                this.radV.Checked = !isRepeatHorizontal;
            }
            else
            {
                this.radH.Checked = false;
                this.radV.Checked = false;
            }

            prepareCheckBoxValue(_chkAdjustHeight, adjUnsure, isAdjustHeight);
            prepareCheckBoxValue(_chkUseOutWidth, useOutUnsure, isUseOutWidth);
            prepareCheckBoxValue(_chkBlankRowStrategy, blankRowUnsure, isBlankRowStrategy);

            this._initFinished = true;
        }

        /// <summary>
        /// A mixed value shows as indeterminate.
        /// </summary>
        private void prepareCheckBoxValue(CheckBox chk, bool isUnsure, bool value)
        {
            if (isUnsure)
            {
                chk.CheckState = CheckState.Indeterminate;
            }
            else
            {
                // Setting Checked also replaces an indeterminate state left from an earlier mixed
                // selection.
                chk.Checked = value;
            }
        }

        /// <summary>

        /// 更新指定的元素属性 <br>

        /// @意图 便于其它面板使用实现覆盖

        /// </summary>

        /// <param name="elePath">需要更新属性的元素路径（通常总只有一个）</param>

        protected override void updateElementValue(ElementPath elePath)
        {
            LoopArea area = (LoopArea)elePath.getLastPathComponent();
            // With no data source selected, as after a mixed selection, the area keeps its current
            // binding.
            if (this._cmbBindDs.SelectedIndex > -1)
            {
                DataExtend de = (DataExtend)this._cmbBindDs.SelectedItem;
                area.GetDataSource().SetDs(de.Name);
            }

            // Mixed values show as unchecked radio buttons or indeterminate boxes, and those keep
            // each area's existing value.
            if (this.radH.Checked || this.radV.Checked)
            {
                area.setRepeatHorizontal(this.radH.Checked);
            }

            if (this._chkAdjustHeight.CheckState != CheckState.Indeterminate)
            {
                area.setAdjustHeight(this._chkAdjustHeight.Checked);
            }

            if (this._chkUseOutWidth.CheckState != CheckState.Indeterminate)
            {
                area.setUseOutWidth(this._chkUseOutWidth.Checked);
            }

            if (this._chkBlankRowStrategy.CheckState != CheckState.Indeterminate)
            {
                area.setBlankRowStrategy(this._chkBlankRowStrategy.Checked);
            }

            // The model is written only for a single selection, and only when the panel holds a
            // different instance from the area's own.
            if (this._btnTranspose.Enabled && ReferenceEquals(_transposeModel, area.getTransposeModel()) == false)
            {
                area.setTransposeModel(_transposeModel);
            }
        }

        private void syncTransposeInfo()
        {
            var buf = new StringBuilder();
            buf.Append(ResManager.LoadKDString("状态","002425000001481",SubSystemType.PRINTDESIGNER)).Append(":");
            // For multiple selections the label shows just the status prefix, and the clear button
            // keeps its state.
            if (_btnTranspose.Enabled)
            {
                // The clear button is usable only when the model reports itself valid.
                bool valid = _transposeModel.isValid();
                _btnClearTranspose.Enabled = valid;
                if (valid)
                {
                    buf.Append(ResManager.LoadKDString("启用","002425000001471",SubSystemType.PRINTDESIGNER));
                }
                else
                {
                    buf.Append(ResManager.LoadKDString("未启用", "002425000001482", SubSystemType.PRINTDESIGNER));
                }
            }

            _labTranspose.Text = buf.ToString();
        }

        #endregion IPropertyPanel 接口实现
    }
}
