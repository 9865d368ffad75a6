/*
 * Property panel for one or more selected data-grid cells: a row of radio buttons picks what kind
 * of value the cells hold, and a matching sub-panel (text, field, statistics or dynamic field) is
 * shown below them in pnlSpecial. PrepareSupplyValue must run first, because it stores the page
 * container and the selection that changSpecialPanel later hands to each sub-panel.
 * PrepareCtrlValue then works out the selection's common value type, checks the matching button
 * and loads that sub-panel. On save, verify and updateElementValue read the checked button's Tag
 * back as a CellType and pass the work to the sub-panel, or clear the cell values for the
 * container type.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell {
    /// <summary>
    /// Grid单元格属性面板
    /// </summary>
    public class PanelDGridCell : AbstractPropertyPanel {
        /// <summary>
        /// Page container from the last PrepareSupplyValue call, passed on to whichever sub-panel
        /// changSpecialPanel installs.
        /// </summary>
        private PageContainer _core;

        /// <summary>
        /// 返回该面板的标题
        /// </summary>
        /// <returns></returns>
        public override string GetTitle() {
            return Kingdee.BOS.Resource.ResManager.LoadKDString("单元格", "002024030006877", Kingdee.BOS.Resource.SubSystemType.MFG);
        }
        /// <summary>
        /// 补充数据
        /// </summary>
        /// <param name="eps"></param>
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps) {
            // Both fields must be set before PrepareCtrlValue or a radio-button change calls
            // changSpecialPanel, which forwards them to the sub-panel.
            this._core = core;
            this._selecteds = eps;
            // Only sub-panels that already exist are reset; the ones not yet created start out
            // empty anyway.
            if (_statPane != null) {
                _statPane.initCtrlValue();
            }
            if (_fieldPane != null) {
                _fieldPane.initCtrlValue();
            }
            if (_textPane != null) {
                _textPane.initCtrlValue();
            }
            // eps must hold at least one path, and every path is assumed to lie in the same grid
            // as the first.
            AbstractDataGrid grid = (AbstractDataGrid)eps[0].getRootPathComponent();
            //如果为表头，不显示统计项
            if (grid is SimpleDataGrid) {
                this.rbStatistics.Visible = false;
            } else {
                this.rbStatistics.Visible = true;
            }
        }

        /// <summary>
        /// 预备控件的值，准备修改前的初始化赋值
        /// </summary>
        /// <param name="eps">元素列表</param>
        public override void PrepareCtrlValue(ElementPath[] eps) {
            AbstractDataGridCell cell = (AbstractDataGridCell)eps[0].getLastPathComponent();
            ICellValue firstValue = cell.getValue();

            bool isTypeEqual = false;
            // isTypeEqual becomes true as soon as any cell's value differs from the first cell's
            // in runtime type or in being null, and then stays true. For example, a Text cell and
            // a CellField cell give true and so TypeUnsure, while two Text cells leave it false.
            // The first pass compares the first cell with itself, which never sets it.
            for (int i = 0; i < eps.Length; i++) {
                cell = (AbstractDataGridCell)eps[i].getLastPathComponent();
                if (isTypeEqual == false) {
                    ICellValue nextValue = (ICellValue)cell.getValue();

                    if (firstValue == null) {
                        isTypeEqual = !(nextValue == null);
                    } else if (nextValue == null) { //上式为false
                        isTypeEqual = true;
                    } else {
                        isTypeEqual = firstValue.GetType() != nextValue.GetType();
                    }
                }
            }
            CellType type;
            if (isTypeEqual) {
                type = CellType.TypeUnsure;
            } else {
                if (firstValue is Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue.Text) {
                    type = CellType.TypeText;
                } else if (firstValue is CellField) {
                    type = CellType.TypeField;
                } else if (firstValue is StatField) {
                    type = CellType.TypeStat;
                } else if (firstValue is GridCompute) {
                    type = CellType.TypeCompute;
                }
                else if (firstValue is DynamicField)
                {
                    type = CellType.TypeDynamic;
                }
                else {
                    type = CellType.TypeDefault;
                }
            }

            #region 恢复原值
            // Setting Checked on a button that was not already checked raises CheckedChanged,
            // which installs the sub-panel and calls its enter(). The sub-panel's PrepareCtrlValue
            // below runs afterwards, so it can undo what enter() set; for example, TextPane clears
            // its edited flag again.
            setSelectedCellType(type);

            ACellPane pane = getSpecialPanel(type);
            changSpecialPanel(pane);
            if (pane != null) {
                pane.PrepareCtrlValue(eps);
            }
            #endregion
        } 
        /// <summary>
        /// 设定选中项
        /// </summary>
        /// <param name="type"></param>
        private void setSelectedCellType(CellType type) {
            // With a mixed selection every button is cleared, so getSelectedCellType later returns
            // TypeUnsure and nothing is written. In the other branches, checking one button
            // unchecks its siblings because they share the same group box.
            if (type == CellType.TypeUnsure) {
                this.rbText.Checked = false;
                this.rbField.Checked = false;
                this.rbStatistics.Checked = false;
                this.rbDynamicColumn.Checked = false;
                this.rbCompute.Checked = false;
                this.rbContainer.Checked = false;
            } else if (type == CellType.TypeText) {
                this.rbText.Checked = true;
            } else if (type == CellType.TypeField) {
                this.rbField.Checked = true;
            } else if (type == CellType.TypeStat) {
                this.rbStatistics.Checked = true;
            }
            else if (type == CellType.TypeCompute) {
                this.rbCompute.Checked = true;
            }
            else if (type == CellType.TypeDynamic)
            {
                this.rbDynamicColumn.Checked = true;
            }
            else if (type == CellType.TypeDefault)
                this.rbContainer.Checked = true;
                
        }

        /// <summary>
        /// Scans the group box and returns the Tag of the checked radio button, or -1 (TypeUnsure)
        /// if no tagged button is checked.
        /// </summary>
        private int getSelectedCellType() {
            int result = (int)CellType.TypeUnsure;
            foreach (Control ctrl in this.gbCellType.Controls) {
                RadioButton rb = ctrl as RadioButton;
                if (rb == null) {
                    continue;
                }
                if (rb.Checked && rb.Tag != null) {
                    int.TryParse(rb.Tag.ToString(), out result);
                }
            }
            return result;
        }

        /// <summary>
        /// 修改专用面板
        /// </summary>
        /// <param name="pane"></param>
        private void changSpecialPanel(ACellPane pane) {
            // The previous sub-panel is removed first, so only one sub-panel is shown at a time.
            pnlSpecial.Controls.Clear();
            if (pane != null) {
                pane.PrepareSupplyValue(_core, _selecteds);
                pane.Dock = DockStyle.Fill;
                pnlSpecial.Controls.Add(pane);
            }
        }
        /// <summary>
        /// 文本面板
        /// </summary>
        /// <returns></returns>
        private TextPane getTextPane() {
            if (_textPane == null) {
                _textPane = new TextPane();
            }
            return _textPane;
        }

        private void RadioButtonCheckChanged(object sender) {
            RadioButton rb = sender as RadioButton;
            // CheckedChanged fires for the button being unchecked as well as for the one being
            // checked; reacting only to the checked one swaps the sub-panel once per click.
            if (rb == null || rb.Checked == false) {
                return;
            }
            if (rb.Tag == null || string.IsNullOrEmpty(rb.Tag.ToString())) {
                return;
            }
            int type = int.Parse(rb.Tag.ToString());
            ACellPane pane = getSpecialPanel((CellType)type);
            changSpecialPanel(pane);
            if (pane != null) {
                // For TextPane, enter() marks the text as edited, so choosing the text type writes
                // a Text value on save even if nothing is typed.
                pane.enter();
            }
        }
        /// <summary>
        /// 字段面板
        /// </summary>
        /// <returns></returns>
        private FieldPane getFieldPane() {
            if (_fieldPane == null) {
                _fieldPane = new FieldPane();
            }
            return _fieldPane;
        }
        /// <summary>
        /// 统计面板
        /// </summary>
        /// <returns></returns>
        private StatPane getStatPane() {
            if (_statPane == null) {
                _statPane = new StatPane();
            }
            return _statPane;
        }
        /// <summary>
        /// 动态面板
        /// </summary>
        /// <returns></returns>
        private DynamicPane getDynamicPane()
        {
            if (_DynamicPane == null)
            {
                _DynamicPane = new DynamicPane();
            }
            return _DynamicPane;
        }

        /// <summary>
        /// TypeCompute, TypeDefault and TypeUnsure have no sub-panel; callers then handle default
        /// themselves and do nothing for the other two.
        /// </summary>
        private ACellPane getSpecialPanel(CellType type) {
            switch (type) {
                case CellType.TypeText:
                    return getTextPane();
                case CellType.TypeField:
                    return getFieldPane();
                case CellType.TypeStat:
                    return getStatPane();
                case CellType.TypeDynamic:
                    return getDynamicPane();
                default:
                    return null;
            }
        }

        #region 构造函数
        public PanelDGridCell() {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Selection from the last PrepareSupplyValue call.
        /// </summary>
        private Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath[] _selecteds;

        /// <summary>
        /// Each radio button's Tag holds its CellType value as a string (container 0, text 1, field
        /// 2, statistics 3, compute 4, dynamic field 5), and getSelectedCellType and
        /// RadioButtonCheckChanged parse it back. The container and compute buttons are created
        /// hidden.
        /// </summary>
        private void InitializeComponent() {
            this.gbCellType = new System.Windows.Forms.GroupBox();
            this.rbContainer = new System.Windows.Forms.RadioButton();
            this.rbCompute = new System.Windows.Forms.RadioButton();
            this.rbStatistics = new System.Windows.Forms.RadioButton();
            this.rbField = new System.Windows.Forms.RadioButton();
            this.rbText = new System.Windows.Forms.RadioButton();
            this.pnlSpecial = new System.Windows.Forms.Panel();
            this.rbDynamicColumn = new System.Windows.Forms.RadioButton();
            this.gbCellType.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCellType
            // 
            this.gbCellType.Controls.Add(this.rbContainer);
            this.gbCellType.Controls.Add(this.rbCompute);
            this.gbCellType.Controls.Add(this.rbDynamicColumn);
            this.gbCellType.Controls.Add(this.rbStatistics);
            this.gbCellType.Controls.Add(this.rbField);
            this.gbCellType.Controls.Add(this.rbText);
            this.gbCellType.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbCellType.Location = new System.Drawing.Point(0, 0);
            this.gbCellType.Name = "gbCellType";
            this.gbCellType.Size = new System.Drawing.Size(490, 60);
            this.gbCellType.TabIndex = 0;
            this.gbCellType.TabStop = false;
            this.gbCellType.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("数据表单元格类型", "002024030006865", Kingdee.BOS.Resource.SubSystemType.MFG);
            // 
            // rbContainer
            // 
            this.rbContainer.AutoSize = true;
            this.rbContainer.Location = new System.Drawing.Point(508, 26);
            this.rbContainer.Name = "rbContainer";
            this.rbContainer.Size = new System.Drawing.Size(47, 16);
            this.rbContainer.TabIndex = 4;
            this.rbContainer.TabStop = true;
            this.rbContainer.Tag = "0";
            this.rbContainer.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("容器", "002024030006868", Kingdee.BOS.Resource.SubSystemType.MFG);
            this.rbContainer.UseVisualStyleBackColor = true;
            this.rbContainer.Visible = false;
            this.rbContainer.CheckedChanged += new System.EventHandler(this.rbContainer_CheckedChanged);
            // 
            // rbCompute
            // 
            this.rbCompute.AutoSize = true;
            this.rbCompute.Location = new System.Drawing.Point(406, 26);
            this.rbCompute.Name = "rbCompute";
            this.rbCompute.Size = new System.Drawing.Size(47, 16);
            this.rbCompute.TabIndex = 3;
            this.rbCompute.TabStop = true;
            this.rbCompute.Tag = "4";
            this.rbCompute.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("运算", "002024030006871", Kingdee.BOS.Resource.SubSystemType.MFG);
            this.rbCompute.UseVisualStyleBackColor = true;
            this.rbCompute.Visible = false;
            this.rbCompute.CheckedChanged += new System.EventHandler(this.rbCompute_CheckedChanged);
            // 
            // rbStatistics
            // 
            this.rbStatistics.AutoSize = true;
            this.rbStatistics.Location = new System.Drawing.Point(202, 26);
            this.rbStatistics.Name = "rbStatistics";
            this.rbStatistics.Size = new System.Drawing.Size(47, 16);
            this.rbStatistics.TabIndex = 2;
            this.rbStatistics.TabStop = true;
            this.rbStatistics.Tag = "3";
            this.rbStatistics.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("统计", "002024030006874", Kingdee.BOS.Resource.SubSystemType.MFG);
            this.rbStatistics.UseVisualStyleBackColor = true;
            this.rbStatistics.CheckedChanged += new System.EventHandler(this.rbStatistics_CheckedChanged);
            // 
            // rbField
            // 
            this.rbField.AutoSize = true;
            this.rbField.Location = new System.Drawing.Point(100, 26);
            this.rbField.Name = "rbField";
            this.rbField.Size = new System.Drawing.Size(47, 16);
            this.rbField.TabIndex = 1;
            this.rbField.TabStop = true;
            this.rbField.Tag = "2";
            this.rbField.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("字段", "002024030006856", Kingdee.BOS.Resource.SubSystemType.MFG);
            this.rbField.UseVisualStyleBackColor = true;
            this.rbField.CheckedChanged += new System.EventHandler(this.rbField_CheckedChanged);
            // 
            // rbText
            // 
            this.rbText.AutoSize = true;
            this.rbText.Location = new System.Drawing.Point(6, 26);
            this.rbText.Name = "rbText";
            this.rbText.Size = new System.Drawing.Size(47, 16);
            this.rbText.TabIndex = 0;
            this.rbText.TabStop = true;
            this.rbText.Tag = "1";
            this.rbText.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("文本", "002024030006469", Kingdee.BOS.Resource.SubSystemType.MFG);
            this.rbText.UseVisualStyleBackColor = true;
            this.rbText.CheckedChanged += new System.EventHandler(this.rbText_CheckedChanged);
            // 
            // pnlSpecial
            // 
            this.pnlSpecial.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSpecial.Location = new System.Drawing.Point(0, 60);
            this.pnlSpecial.Name = "pnlSpecial";
            this.pnlSpecial.Size = new System.Drawing.Size(490, 260);
            this.pnlSpecial.TabIndex = 1;
            // 
            // rbDynamicColumn
            // 
            this.rbDynamicColumn.AutoSize = true;
            this.rbDynamicColumn.Location = new System.Drawing.Point(304, 26);
            this.rbDynamicColumn.Name = "rbDynamicField";
            this.rbDynamicColumn.Size = new System.Drawing.Size(47, 16);
            this.rbDynamicColumn.TabIndex = 5;
            this.rbDynamicColumn.TabStop = true;
            this.rbDynamicColumn.Tag = "5";
            this.rbDynamicColumn.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("动态字段", "002024030028751", Kingdee.BOS.Resource.SubSystemType.MFG);
            this.rbDynamicColumn.UseVisualStyleBackColor = true;
            this.rbDynamicColumn.CheckedChanged += new System.EventHandler(this.rbDynamicColumn_CheckedChanged);
            // 
            // PanelDGridCell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.pnlSpecial);
            this.Controls.Add(this.gbCellType);
            this.Name = "PanelDGridCell";
            this.gbCellType.ResumeLayout(false);
            this.gbCellType.PerformLayout();
            this.ResumeLayout(false);

        }

        private GroupBox gbCellType;
        private RadioButton rbContainer;
        private RadioButton rbCompute;
        private RadioButton rbStatistics;
        private RadioButton rbField;
        private RadioButton rbText;
        private RadioButton rbDynamicColumn;
        /// <summary>
        /// The sub-panels are created lazily by their getters and then reused for later selections.
        /// </summary>
        private TextPane _textPane;
        private Panel pnlSpecial;
        private FieldPane _fieldPane;
        private StatPane _statPane;
        private DynamicPane _DynamicPane;

        #region 单元格类型
        /// <summary>
        /// The numeric values must match the radio buttons' Tag strings; TypeUnsure marks a
        /// selection whose cells hold different value types.
        /// </summary>
        enum CellType {
            /// <summary>
            /// 不确定
            /// </summary>
            TypeUnsure = -1,
            /// <summary>
            /// 默认（容器）
            /// </summary>
            TypeDefault = 0,
            /// <summary>
            /// 文本
            /// </summary>
            TypeText = 1,
            /// <summary>
            /// 字段
            /// </summary>
            TypeField = 2,
            /// <summary>
            ///统计
            /// </summary>
            TypeStat = 3,
            /// <summary>
            /// 运算
            /// </summary>
            TypeCompute = 4,
            /// <summary>
            /// 动态字段
            /// </summary>
            TypeDynamic = 5
        }
        #endregion

        #region 数据字段响应事件
        /// <summary>
        /// 更新元素属性
        /// </summary>
        public override void updateElementValue(ElementPath[] eles) {
            int type = getSelectedCellType();
            ACellPane pane = getSpecialPanel((CellType)type);
            if (pane != null) {
                pane.updateElementValue(eles);
            } else {
                // The container type has no sub-panel, so each selected cell's value is cleared to
                // null through the single-path overload below.
                if (type == (int)CellType.TypeDefault) {
                    for (int i = 0; i < eles.Length; i++) {
                        updateElementValue(eles[i]);
                    }
                }
            }
        }

        protected override void updateElementValue(ElementPath elePath) {
            AbstractDataGridCell cell = (AbstractDataGridCell)elePath.getLastPathComponent();
            cell.setValue(null);
        }

        /// <summary>
        /// 检查合法性，写值前合法性验证
        /// </summary>
        /// <returns></returns>
        public override bool verify() {
            int type = getSelectedCellType();
            ACellPane pane = getSpecialPanel((CellType)type);
            if (pane != null) {
                // With no sub-panel there is nothing to check, so the values always pass.
                return pane.verify();
            }
            return true;
        } 
        #endregion

        #region 窗体事件
        /// <summary>
        /// All six handlers forward to RadioButtonCheckChanged, which reads the type from the
        /// sender's Tag.
        /// </summary>
        private void rbText_CheckedChanged(object sender, System.EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbField_CheckedChanged(object sender, System.EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbStatistics_CheckedChanged(object sender, System.EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbDynamicColumn_CheckedChanged(object sender, System.EventArgs e) {//动态列
            RadioButtonCheckChanged(sender);
        }

        private void rbCompute_CheckedChanged(object sender, System.EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbContainer_CheckedChanged(object sender, System.EventArgs e)
        {
            RadioButtonCheckChanged(sender);
        }

        #endregion
    }
}
