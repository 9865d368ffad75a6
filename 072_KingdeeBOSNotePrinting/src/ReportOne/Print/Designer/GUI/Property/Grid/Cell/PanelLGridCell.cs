/*
 * Property panel for layout grid cells that lets the user pick a cell's content type with radio
 * buttons and shows a matching sub-pane below them. PrepareSupplyValue caches the page container
 * and the selection. PrepareCtrlValue inspects the selected cells' values to pick the type, and
 * checking a radio button swaps in the matching sub-pane. Text and field cells are edited and
 * verified by a TextPane or FieldPane created on first use, while the default type clears each
 * cell's value. The cached container and selection are handed to each sub-pane when it is shown,
 * so PrepareSupplyValue has to run before panes are switched.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell {

    /// <summary>
    /// @see PanelLGridCell
    /// </summary>
    public class PanelLGridCell : AbstractPropertyPanel {

        /// <summary>
        /// Type codes; the radio button Tags "0", "1" and "2" parse to TypeDefault, TypeText and
        /// TypeField, and -1 is used in this class for "no type selected".
        /// </summary>
        private const Int32 TypeDefault = 0;
        private const Int32 TypeText = 1;
        private const Int32 TypeField = 2;
        private const Int32 TypeStat = 3;
        private const Int32 TypeCompute = 4;

        private PageContainer _core;
        /// <summary>
        /// 单元格类型
        /// </summary>
        private GroupBox gbCellType;
        /// <summary>
        /// rbContainer carries the default type but is hidden, so the user cannot click it and it
        /// only becomes checked from setSelectedCellType.
        /// </summary>
        private RadioButton rbContainer;
        private RadioButton rbField;
        private RadioButton rbText;

        /// <summary>
        /// 传过来的选中的控件,需要缓存.
        /// 只在prapareSupplyValue中做缓存
        /// </summary>
        private ElementPath[] _selecteds;
        /// <summary>
        /// Both sub-panes are created on first request and then reused, so whatever they hold
        /// survives switching between types.
        /// </summary>
        private TextPane _textPane = null;
        private Panel pnlSpecial;
        private FieldPane _fieldPane = null;

        public PanelLGridCell() {
            this.InitializeComponent();
        }

        private void InitializeComponent() {
            this.gbCellType = new System.Windows.Forms.GroupBox();
            this.rbContainer = new System.Windows.Forms.RadioButton();
            this.rbField = new System.Windows.Forms.RadioButton();
            this.rbText = new System.Windows.Forms.RadioButton();
            this.pnlSpecial = new System.Windows.Forms.Panel();
            this.gbCellType.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCellType
            // 
            this.gbCellType.Controls.Add(this.rbContainer);
            this.gbCellType.Controls.Add(this.rbField);
            this.gbCellType.Controls.Add(this.rbText);
            this.gbCellType.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbCellType.Location = new System.Drawing.Point(0, 0);
            this.gbCellType.Name = "gbCellType";
            this.gbCellType.Size = new System.Drawing.Size(490, 60);
            this.gbCellType.TabIndex = 0;
            this.gbCellType.TabStop = false;
            this.gbCellType.Text = ResManager.LoadKDString("网格单元格类型", "002024030006880", SubSystemType.FORM);
            // 
            // rbContainer
            // 
            this.rbContainer.AutoSize = true;
            this.rbContainer.Location = new System.Drawing.Point(402, 26);
            this.rbContainer.Name = "rbContainer";
            this.rbContainer.Size = new System.Drawing.Size(47, 16);
            this.rbContainer.TabIndex = 4;
            this.rbContainer.TabStop = true;
            this.rbContainer.Tag = "0";
            this.rbContainer.Text = ResManager.LoadKDString("容器", "002024030006868", SubSystemType.FORM);
            this.rbContainer.UseVisualStyleBackColor = true;
            this.rbContainer.Visible = false;
            this.rbContainer.CheckedChanged += new System.EventHandler(this.rbContainer_CheckedChanged);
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
            this.rbField.Text = ResManager.LoadKDString("字段", "002024030006856", SubSystemType.FORM);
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
            this.rbText.Text = ResManager.LoadKDString("文本", "002024030006469", SubSystemType.FORM);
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

        /// <summary>
        /// 设置单选按钮的选中状态,根据type
        /// </summary>
        private void setSelectedCellType(int type) {
            // CheckedChanged still fires for buttons being unchecked, but RadioButtonCheckChanged
            // ignores those, so clearing the buttons does not by itself swap the pane.
            if (type == -1) {
                rbText.Checked = false;
                rbField.Checked = false;
                rbContainer.Checked = false;
            }
            else if (type == TypeText)
                rbText.Checked = true;
            else if (type == TypeField)
                rbField.Checked = true;
            else if (type == TypeDefault)
                rbContainer.Checked = true;
        }

        /// <summary>
        /// 获得选中单选按钮的type值
        /// </summary>
        private int getSelectedCellType() {
            // Returns -1 when no radio button is checked; otherwise the checked button's Tag text
            // gives the type code.
            int result = -1;
            foreach(Control ctr in gbCellType.Controls) {
                System.Windows.Forms.RadioButton rb = ctr as System.Windows.Forms.RadioButton;
                if (rb == null)
                    continue;
                if (rb.Checked && rb.Tag != null) {
                    int.TryParse(rb.Tag.ToString(), out result);
                }
            }                       
            return result;
        }

        /// <summary>
        /// 改变面板
        /// </summary>
        private void changSpecialPanel(ACellPane pane) {
            // The old pane is removed before the new one is given the cached container and
            // selection and docked to fill; a null pane leaves the area empty, which is what
            // happens for the default type and for -1.
            pnlSpecial.Controls.Clear();
            if (pane != null) {
                pane.PrepareSupplyValue(_core, _selecteds);
                pane.Dock = DockStyle.Fill;
                pnlSpecial.Controls.Add(pane);
            }
        }



        /// <summary>
        /// 单选按钮选中状态改变执行的方法
        /// 
        /// </summary>
        private void RadioButtonCheckChanged(Object sender) {
            // Only the newly checked button acts, because each switch also raises CheckedChanged
            // for the button being unchecked.
            RadioButton button = sender as RadioButton;
            if (button != null && button.Checked) {
                if (button.Tag != null && !String.IsNullOrEmpty(button.Tag.ToString())) {
                    // int.Parse relies on the numeric Tags set in InitializeComponent.
                    int type = int.Parse(button.Tag.ToString());
                    ACellPane pane = getSpecialPanel(type);
                    changSpecialPanel(pane);
                    if (pane != null) {
                        pane.enter();
                    }
                }
            }
        }

        private TextPane getTextPane() {
            if (_textPane == null) {
                _textPane = new TextPane();
            }
            return _textPane;
        }

        private FieldPane getFieldPane() {
            if (_fieldPane == null) {
                _fieldPane = new FieldPane();
            }
            return _fieldPane;
        }

        
        /// <summary>
        /// Only the text and field types have a sub-pane; TypeDefault, -1 and any other code give
        /// null, which callers take to mean this panel handles the type itself.
        /// </summary>
        private ACellPane getSpecialPanel(int type) {
            switch(type) {
                case TypeText:
                    return getTextPane();
                case TypeField:
                    return getFieldPane();
                default:
                    return null;
            }

        }

        /// <summary>
        /// @see AInnerPanel#getTitle()
        /// </summary>
        public override String GetTitle() {
            return ResManager.LoadKDString("单元格", "002024030006877", SubSystemType.FORM);
        }

        /// <summary>
        /// 准备数据,缓存传入的选中的控件.
        /// </summary>
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps) {
            // Caches the arguments for later changSpecialPanel calls and resets the controls of
            // any sub-pane already created; a pane not yet created gets the cached values when it
            // is first shown.
            _core = core;
            _selecteds = eps;
            if (_fieldPane != null) {
                _fieldPane.initCtrlValue();
            }
            if (_textPane != null) {
                _textPane.initCtrlValue();
            }
        }

        /// <summary>
        /// 初始化控件的值.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps) {
            //第一部分的控件的值初始化,根据选中的控件设置
            LayoutGridCell coll = (LayoutGridCell)eps[0].getLastPathComponent();
            // The first cell's value is the reference every cell is compared with, so eps must
            // hold at least one element.
            ICellValue iCellValue = coll.getValue();
            // isUnify turns true as soon as a cell's value differs from the first in nullness or
            // runtime type, and then stays true; for example, a Text cell plus a CellField cell
            // gives true, while two Text cells give false.
            bool isUnify = false;//判断值是否相同,值必须是相同的才能进行操作
            for (int i = 0; i < eps.Length; i++) {
                coll = (LayoutGridCell)eps[i].getLastPathComponent();
                if (!isUnify) {
                    var nextICellValue = coll.getValue();
                    if (iCellValue == null) {
                        isUnify = (nextICellValue != null);
                    }
                    else {
                        if (nextICellValue == null) {
                            isUnify = true;
                        }
                        else {
                            isUnify = iCellValue.GetType() != nextICellValue.GetType();
                        }
                    }
                }
            } 
            var type = 0;
            //设置cell的类型,用于选择显示特殊的面板
            if (isUnify) {
                // A mixed selection gets -1, so no type button is checked and no sub-pane is
                // shown.
                type = -1;
            }
            else {
                // Any other value, including null when every cell is empty, maps to TypeDefault.
                if (iCellValue is Text) {
                    type = TypeText;
                }
                else if (iCellValue is CellField) {
                    type = TypeField;
                }
                else type = TypeDefault;
            }

            //根据类型设置选中的状态
            setSelectedCellType(type);
            //根据类型显示特殊的面板
            ACellPane pane = getSpecialPanel(type);
            // The pane is swapped again here even if checking a button already did so, and is then
            // filled from the selected cells.
            changSpecialPanel(pane);
            if (pane != null) {
                pane.PrepareCtrlValue(eps);
            }
        }


        /**
         * @see AbstractPropertyPanel#updateElementValue(ElementPath[])
         */
        public override void updateElementValue(ElementPath[] eles) {
            //判断设置的类型
            int cellType = getSelectedCellType();
            // Writes back according to the checked button: the text and field panes apply their
            // own values, TypeDefault clears every selected cell, and -1 changes nothing.
            ACellPane pane = getSpecialPanel(cellType);
            //由对应面板来判断
            if (pane != null) {
                pane.updateElementValue(eles);
            }
            //上层面板判断
            else {
                if (cellType == TypeDefault) {
                    for (int i = 0; i < eles.Length; i++) {
                        updateElementValue(eles[i]);  
                    }
                }
            }
        }

        protected override void updateElementValue(ElementPath elePath) {
            LayoutGridCell cell = (LayoutGridCell)elePath.getLastPathComponent();
            // A null value is what PrepareCtrlValue later reads back as TypeDefault.
            cell.setValue(null);
        }


        /// <summary>
        /// Only an active text or field pane can fail verification; every other type passes.
        /// </summary>
        public override bool verify() {
            //判断设置的类型
            int cellType = getSelectedCellType();
            ACellPane pane = getSpecialPanel(cellType);
            //由对应面板来判断
            if (pane != null) {
                return pane.verify();
            }

            return true;
        }


        /// <summary>
        /// Each handler forwards to RadioButtonCheckChanged, which reads the type from the sender's
        /// Tag.
        /// </summary>
        private void rbText_CheckedChanged(object sender, EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbField_CheckedChanged(object sender, EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbStatistics_CheckedChanged(object sender, EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbCompute_CheckedChanged(object sender, EventArgs e) {
            RadioButtonCheckChanged(sender);
        }

        private void rbContainer_CheckedChanged(object sender, EventArgs e) {
            RadioButtonCheckChanged(sender);
        }
    }
}
