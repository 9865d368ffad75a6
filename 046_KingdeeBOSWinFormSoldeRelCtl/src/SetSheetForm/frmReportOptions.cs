/*
 * Edits a ReportCtl's RptOptions in a three-tab dialog. InitializeComponent binds the fields to
 * controls from the "GARTEDOR_ReportOptions" form metadata and wires the handlers. OnLoad then
 * calls InitForm, which takes the workbook's GARTEDOROptions into curRptOptions and fills the
 * General, Edit and View tabs from it. Some handlers enable a dependent control only while its
 * checkbox is ticked; two others keep the copy and increase-sequence radio buttons exclusive. OK
 * runs SaveOptions, which copies every editor back onto curRptOptions, reassigns it to the
 * workbook and may refresh hidden rows; Cancel only closes and writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// Options dialog for a ReportCtl: reads its GARTEDOROptions into the controls on load and, on OK,
    /// writes them back to the same options object and reassigns it to the workbook.
    /// </summary>
    public class frmReportOptions : Kingdee.BOS.WinForm.Ctrl.KDDynamicForm
    {
        /// <summary>
        /// The workbook's options are read only in OnLoad, so replacing the workbook after the
        /// dialog has loaded does not reload the controls.
        /// </summary>
        public ReportCtl CurrWorkBook
        {
            get { return currWorkBook; }
            set { currWorkBook = value; }
        }

        /// <summary>
        /// Null until OnLoad has run InitForm. After that it is the object returned by the
        /// workbook's GARTEDOROptions, which SaveOptions then edits in place.
        /// </summary>
        public RptOptions CurrRptOptions
        {
            get { return curRptOptions; }
        }

        //构造函数
        public frmReportOptions(ReportCtl mCtrl):base("GARTEDOR_ReportOptions")
        {
            // Only stores the workbook; nothing is read from it until the form loads.
            currWorkBook = mCtrl;
        }
        #region 控件定义
        /// <summary>
        /// 字体下拉列表
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDComboBox cmbFont;

        /// <summary>
        /// 字体大小下拉列表
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDComboBox cmbFontSize;

        /// <summary>
        /// 默认工作表数量文本框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDFloatTextField txtDefaultSheets;


        /// <summary>
        /// 回车键移动活动单元格复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkMoveAfterEnter;

        /// <summary>
        /// 回车键移动方向下拉列表
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDComboBox cmbMoveDirection;

        /// <summary>
        /// 拖动复制单元格复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkAllowDragCell;

        /// <summary>
        /// 覆盖前提示复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkWarnBeforeCover;

        /// <summary>
        /// 规则项目的单元格不能修改
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkUnChangeItemCell;

        /// <summary>
        /// 显示公式参数复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowFormulaParam;

        /// <summary>
        /// 拖动复制单元格
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDRadioButton radioCopyCell;

        /// <summary>
        /// 拖动延伸序列
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDRadioButton radioIncreaseSeq;

        /// <summary>
        /// 显示水平滚动条复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowHScrollBar;

        /// <summary>
        /// 显示垂直滚动条复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowVScrollBar;

        /// <summary>
        /// 显示0值复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowZero;

        /// <summary>
        /// 显示网格线复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowGridLine;

        /// <summary>
        /// 显示行标复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowRowLabel;

        /// <summary>
        /// 显示列标复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowColumnLabel;

        /// <summary>
        /// 显示工作表标签复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowSheetLabel;

        /// <summary>
        /// 公式中的单元格添加背景色复选框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkShowCellFormulaBackColor;

        /// <summary>
        /// 颜色选择框
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDColor cellFormulaBackColor;

        /// <summary>
        /// 动态报表隐藏空行，问题单168940：报表查看器，恢复默认显示0值后仍然为空，而不是显示0值。
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDCheckBox chkDynamicRptHideEmptyRow;

        /// <summary>
        /// 确认按钮
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnOK;

        /// <summary>
        /// 取消按钮
        /// </summary>
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnCancel;
        #endregion

        #region 类变量定义
        /// <summary>
        /// ReportCtl
        /// </summary>
        private ReportCtl currWorkBook;

        /// <summary>
        /// 业务控件类
        /// </summary>
        private RptOptions curRptOptions = null;

        #endregion

        /// <summary>
        /// Most keys name a KDItemContainer whose Control is cast to the concrete editor, so a cast
        /// to the wrong editor type throws here. Handlers are attached before InitForm sets values.
        /// The formula back-colour checkbox and picker are hidden, but their values are still
        /// loaded and saved.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            #region 控件初始化
            this.cmbFont = (Kingdee.BOS.WinForm.Ctrl.KDComboBox)this.GetControl<Ctrl.KDItemContainer>("FCmbFont").Control;
            this.cmbFont.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbFont.Properties.NullText = Kingdee.BOS.Resource.ResManager.LoadKDString("宋体", "002417030020190", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.cmbFontSize = (Kingdee.BOS.WinForm.Ctrl.KDComboBox)this.GetControl<Ctrl.KDItemContainer>("FCmbFontSize").Control;
            this.cmbFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbFontSize.Properties.NullText = "11";
            this.txtDefaultSheets = (Kingdee.BOS.WinForm.Ctrl.KDFloatTextField)this.GetControl<Ctrl.KDItemContainer>("FSheetCount").Control;
            this.txtDefaultSheets.TextChanged += new EventHandler(txtDefaultSheets_TextChanged);
            this.chkMoveAfterEnter = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkMoveAfterEnter").Control;
            this.chkMoveAfterEnter.CheckedChanged += new EventHandler(chkMoveAfterEnter_CheckedChanged);
            this.cmbMoveDirection = (Kingdee.BOS.WinForm.Ctrl.KDComboBox)this.GetControl<Ctrl.KDItemContainer>("FCmbMoveDirection").Control;
            this.chkAllowDragCell = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkAllowDragCell").Control;
            this.chkAllowDragCell.CheckedChanged += new EventHandler(chkAllowDragCell_CheckedChanged);
            this.chkWarnBeforeCover = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkWarnBeforeCover").Control;
            this.chkUnChangeItemCell = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkUnChangeItemCell").Control;
            this.chkShowFormulaParam = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkShowFormulaParam").Control;
            this.radioCopyCell = (Kingdee.BOS.WinForm.Ctrl.KDRadioButton)this.GetControl<Ctrl.KDItemContainer>("FRadioCopyCell").Control;
            this.radioCopyCell.CheckedChanged += new EventHandler(radioCopyCell_CheckedChanged);
            this.radioIncreaseSeq = (Kingdee.BOS.WinForm.Ctrl.KDRadioButton)this.GetControl<Ctrl.KDItemContainer>("FRadioIncreaseSeq").Control;
            this.radioIncreaseSeq.CheckedChanged += new EventHandler(radioIncreaseSeq_CheckedChanged);
            this.chkShowHScrollBar = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkHScrollBar").Control;
            this.chkShowVScrollBar = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkVScrollBar").Control;
            this.chkShowZero = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkShowZero").Control;
            this.chkShowGridLine = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkShowGrid").Control;
            this.chkShowRowLabel = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkShowRowLabel").Control;
            this.chkShowColumnLabel = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkShowColumnLabel").Control;
            this.chkShowSheetLabel = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkShowSheetLabel").Control;
            this.chkShowCellFormulaBackColor = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkFormulaCellBackColor").Control;
            this.chkShowCellFormulaBackColor.CheckedChanged += new EventHandler(chkShowCellFormulaBackColor_CheckedChanged);
            this.cellFormulaBackColor = this.GetControl<Ctrl.KDColor>("FCellFormulaBackColor");
            this.chkDynamicRptHideEmptyRow = (Kingdee.BOS.WinForm.Ctrl.KDCheckBox)this.GetControl<Ctrl.KDItemContainer>("FChkDynamicRptHideEmptyRow").Control;
            this.cellFormulaBackColor.Visible = false;
            this.chkShowCellFormulaBackColor.Visible = false;
            this.btnOK = this.GetControl<Ctrl.KDWorkButton>("FBtnOK");
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel = this.GetControl<Ctrl.KDWorkButton>("FBtnCancel");
            this.btnCancel.Click += new EventHandler(btnCancel_Click);
            #endregion
        }

        /// <summary>
        /// Options are read here, at show time, not in the constructor, so CurrWorkBook must be set
        /// before the dialog is shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.InitForm();
        }

        #region 事件定义
        /// <summary>
        /// Text that is not an integer counts as 0 and raises the message; out-of-range values only
        /// raise a message and are still saved on OK.
        /// </summary>
        private void txtDefaultSheets_TextChanged(object sender, EventArgs e)
        {
            // TryParse leaves 0 on failure. So "abc" gives 0 and "256" gives 256, and both show
            // the message; "3" passes. The single | evaluates both side-effect-free comparisons,
            // giving the same result as ||.
            int count;
            int.TryParse(this.txtDefaultSheets.Text, out count);
            if (count < 1 | count > 255)
            {
                ShowMsgHelper.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("默认工作表数为1到255之间的整数！", "002417030020558", Kingdee.BOS.Resource.SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 回车移动单元格复选框状态变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMoveAfterEnter_CheckedChanged(object sender, EventArgs e)
        {
            // The direction choice only matters when Enter moves the cell, so the combo follows
            // the checkbox.
            this.cmbMoveDirection.Enabled = this.chkMoveAfterEnter.Checked;
        }

        /// <summary>
        /// 拖动复制单元格复选框状态变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAllowDragCell_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern: the overwrite warning only applies while drag-copy is allowed.
            this.chkWarnBeforeCover.Enabled = this.chkAllowDragCell.Checked;
        }

        /// <summary>
        /// 公式中的单元格添加背景色状态变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkShowCellFormulaBackColor_CheckedChanged(object sender, EventArgs e)
        {
            // Both this checkbox and the picker are hidden, so this only keeps their enabled state
            // consistent.
            this.cellFormulaBackColor.Enabled = this.chkShowCellFormulaBackColor.Checked;
        }

        /// <summary>
        /// 确认按钮鼠标单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // SaveOptions runs first; if it throws, for example from the sheet-count conversion,
            // the dialog result is not set and Close is not reached.
            this.SaveOptions();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 取消按钮鼠标单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written back, so edits made in the controls are discarded.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion 事件定义

        #region 私有方法

        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void InitForm()
        {
            // The tabs are filled from this object, and SaveOptions later writes to the same
            // reference.
            this.curRptOptions = this.currWorkBook.GARTEDOROptions;
            this.InitGeneralTab();
            this.InitEditTab();
            this.InitViewTab();
        }

        /// <summary>
        /// 初始化常规选项卡
        /// </summary>
        private void InitGeneralTab()
        {
            this.FillFont();
            this.FillFontSize();
            this.txtDefaultSheets.EditValue = this.curRptOptions.SheetCount;
        }

        /// <summary>
        /// 添加字体
        /// </summary>
        private void FillFont()
        {
            // Only families that have a Regular style are listed. The stored FontName is selected
            // by exact, case-sensitive match; if none matches, no item is selected and the combo
            // shows its NullText.
            System.Drawing.FontFamily[] families = System.Drawing.FontFamily.Families;
            for (int i = 0; i < families.Length; i++)
            {
                if (families[i].IsStyleAvailable(System.Drawing.FontStyle.Regular))
                {
                    this.cmbFont.Properties.Items.Add(families[i].Name);
                    if (families[i].Name == this.curRptOptions.FontName)
                    {
                        this.cmbFont.SelectedItem = families[i].Name;
                    }
                }
            }
        }

        /// <summary>
        /// 返回编辑项选项卡中的填充方式radioIncreaseSeq
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioIncreaseSeq_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing the other button keeps the pair exclusive. Unchecking one does not check
            // the other, so both can end up false, for example when both stored options are false.
            if (this.radioIncreaseSeq.Checked)
            {
                this.radioCopyCell.Checked = false;
            }
        }

        /// <summary>
        /// 返回编辑项选项卡中的填充方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioCopyCell_CheckedChanged(object sender, EventArgs e)
        {
            // Mirror of radioIncreaseSeq_CheckedChanged for the copy option.
            if (this.radioCopyCell.Checked)
            {
                this.radioIncreaseSeq.Checked = false;
            }
        }

        /// <summary>
        /// 添加字体大小
        /// </summary>
        private void FillFontSize()
        {
            // The list is cleared first so it is rebuilt rather than extended. It holds 15 sizes:
            // 6, 8, 9 to 11, 14 to 26 in steps of 2, then 36, 48 and 72.
            this.cmbFontSize.Properties.BeginUpdate();
            this.cmbFontSize.Properties.Items.Clear();
            this.cmbFontSize.Properties.Items.Add(6);
            this.cmbFontSize.Properties.Items.Add(8);
            // Bound 12 is exclusive, giving 9, 10 and 11.
            for (int size = 9; size < 12; size++)
            {
                this.cmbFontSize.Properties.Items.Add(size);
            }
            // Adds 14, 16, 18, 20, 22, 24 and 26; 28 is excluded.
            for (int size = 14; size < 28; size += 2)
            {
                this.cmbFontSize.Properties.Items.Add(size);
            }
            this.cmbFontSize.Properties.Items.Add(36);
            this.cmbFontSize.Properties.Items.Add(48);
            this.cmbFontSize.Properties.Items.Add(72);
            this.cmbFontSize.Properties.CancelUpdate();
            // Every item was added as an int, so the cast holds. The stored size is compared
            // numerically: 10 selects item 10, while 10.5 or 12 match nothing and leave no
            // selection.
            foreach (object obj in this.cmbFontSize.Properties.Items)
            {
                if ((int)obj == this.curRptOptions.FontSize)
                {
                    this.cmbFontSize.SelectedItem = obj;
                }
            }
        }

        /// <summary>
        /// 初始化编辑项选项卡
        /// </summary>
        private void InitEditTab()
        {
            this.chkMoveAfterEnter.Checked = this.curRptOptions.MoveAfterEnter;
            // Enabled is set directly as well as through the handler, so the combo is in the right
            // state even when Checked does not change and no event runs.
            this.cmbMoveDirection.Enabled = this.chkMoveAfterEnter.Checked;
            // FillMoveDirection adds the items before it sets SelectedIndex, so it needs no
            // earlier setup.
            this.FillMoveDirection();
            this.chkAllowDragCell.Checked = this.curRptOptions.AllowDragCell;
            this.chkWarnBeforeCover.Enabled = this.chkAllowDragCell.Checked;
            // The warning keeps its stored value even while disabled, and SaveOptions saves it
            // regardless of the Enabled state.
            this.chkWarnBeforeCover.Checked = this.curRptOptions.WarnBeforeCover;

            this.chkUnChangeItemCell.Checked = this.curRptOptions.UnChangeItemCell;
            this.chkShowFormulaParam.Checked = this.CurrRptOptions.ShowFormulaParamWhenCalculate;
            // For a FunnelReport the checkbox shows its stored value but cannot be changed;
            // SaveOptions still writes that value back.
            this.chkUnChangeItemCell.Enabled = this.currWorkBook.FRptType != Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType.FunnelReport;
            this.radioCopyCell.Checked = this.curRptOptions.CopyCell;
            this.radioIncreaseSeq.Checked = this.curRptOptions.IncreaseSeq;
        }

        /// <summary>
        /// 设置回车移动单元格方向
        /// </summary>
        private void FillMoveDirection()
        {
            // Item order defines the index stored as MoveDirectionIndex: 0 up, 1 down, 2 left, 3
            // right. Reordering these lines changes what stored indexes mean. Unlike FillFontSize,
            // this method appends without clearing.
            this.cmbMoveDirection.Properties.Items.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("向上", "002417030020559", Kingdee.BOS.Resource.SubSystemType.BOS));
            this.cmbMoveDirection.Properties.Items.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("向下", "002417030020560", Kingdee.BOS.Resource.SubSystemType.BOS));
            this.cmbMoveDirection.Properties.Items.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("向左", "002417030020561", Kingdee.BOS.Resource.SubSystemType.BOS));
            this.cmbMoveDirection.Properties.Items.Add(Kingdee.BOS.Resource.ResManager.LoadKDString("向右", "002417030020562", Kingdee.BOS.Resource.SubSystemType.BOS));
            this.cmbMoveDirection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbMoveDirection.SelectedIndex = this.curRptOptions.MoveDirectionIndex;
        }

        /// <summary>
        /// 初始化视图选项卡
        /// </summary>
        private void InitViewTab()
        {
            this.chkShowHScrollBar.Checked = this.curRptOptions.ShowHScrollBar;
            this.chkShowVScrollBar.Checked = this.curRptOptions.ShowVScrollBar;
            this.chkShowZero.Checked = this.curRptOptions.ShowZero;
            this.chkShowGridLine.Checked = this.curRptOptions.ShowGridLine;
            this.chkShowRowLabel.Checked = this.curRptOptions.ShowRowLabel;
            this.chkShowColumnLabel.Checked = this.curRptOptions.ShowColumnLabel;
            this.chkShowSheetLabel.Checked = this.curRptOptions.ShowSheetLabel;
            this.chkShowCellFormulaBackColor.Checked = this.curRptOptions.ShowCellFormulaBackColor;
            // The colour is stored as an ARGB int. Color.FromArgb here and ToArgb in SaveOptions
            // round-trip it, so the hidden picker returns the loaded colour unchanged.
            this.cellFormulaBackColor.EditValue = Color.FromArgb(this.curRptOptions.FormulaBackColorToARGB);

            this.chkDynamicRptHideEmptyRow.Checked = curRptOptions.DynamicRptHideEmptyRow;
        }

        /// <summary>
        /// 保存显示选项
        /// </summary>
        private void SaveOptions()
        {
            // True when the checkbox still matches the stored value, meaning the setting was not
            // changed. It must be captured before the stored value is overwritten below.
            bool oldDynamicRptHideEmptyRow = curRptOptions.DynamicRptHideEmptyRow == this.chkDynamicRptHideEmptyRow.Checked;

            this.curRptOptions.FontName = this.cmbFont.Text;
            float size = 0;
            // A failed parse keeps the stored size.
            if (!float.TryParse(this.cmbFontSize.Text, out size))
            {
                size = this.curRptOptions.FontSize;
            }
            this.curRptOptions.FontSize = size;
            // Convert.ToInt32 throws a FormatException for text such as "" or "3.5".
            this.curRptOptions.SheetCount = Convert.ToInt32(this.txtDefaultSheets.Text);

            this.curRptOptions.MoveAfterEnter = this.chkMoveAfterEnter.Checked;
            // SelectedIndex is -1 when nothing is selected, and that value is stored as is.
            this.curRptOptions.MoveDirectionIndex = this.cmbMoveDirection.SelectedIndex;
            this.curRptOptions.AllowDragCell = this.chkAllowDragCell.Checked;
            this.curRptOptions.WarnBeforeCover = this.chkWarnBeforeCover.Checked;

            this.curRptOptions.UnChangeItemCell = this.chkUnChangeItemCell.Checked;
            this.curRptOptions.ShowFormulaParamWhenCalculate = this.chkShowFormulaParam.Checked;
            // The two radio values are saved independently, so both can be false.
            this.curRptOptions.CopyCell = this.radioCopyCell.Checked;
            this.curRptOptions.IncreaseSeq = this.radioIncreaseSeq.Checked;

            this.curRptOptions.ShowHScrollBar = this.chkShowHScrollBar.Checked;
            this.curRptOptions.ShowVScrollBar = this.chkShowVScrollBar.Checked;
            this.curRptOptions.ShowZero = this.chkShowZero.Checked;
            this.curRptOptions.ShowGridLine = this.chkShowGridLine.Checked;
            this.curRptOptions.ShowRowLabel = this.chkShowRowLabel.Checked;
            this.curRptOptions.ShowColumnLabel = this.chkShowColumnLabel.Checked;
            this.curRptOptions.ShowSheetLabel = this.chkShowSheetLabel.Checked;
            this.curRptOptions.ShowCellFormulaBackColor = this.chkShowCellFormulaBackColor.Checked;
            Color temp;
            // The unboxing cast requires EditValue to still hold a Color, as InitViewTab put
            // there.
            temp = (Color)this.cellFormulaBackColor.EditValue;
            this.curRptOptions.FormulaBackColorToARGB = temp.ToArgb();

            this.curRptOptions.DynamicRptHideEmptyRow = this.chkDynamicRptHideEmptyRow.Checked;

            XmlSerializer ser = new XmlSerializer(typeof(RptOptions));
            StringWriter sw = new StringWriter();
            ser.Serialize(sw, this.curRptOptions);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sw.ToString());

            // Assigning through the property, rather than only mutating the shared object, routes
            // the updated options through the workbook's setter.
            this.currWorkBook.GARTEDOROptions = this.curRptOptions;
            // Runs only when the hide-empty-row checkbox was left at its stored value.
            if (oldDynamicRptHideEmptyRow)
            {
                this.currWorkBook.TryHideOrShowZeroRow("", true);
            }
        }
        #endregion
    }
}
