/*
 * Edits the item formula of the report control's active cell in a modal dialog. When the form
 * loads, InitItemFormula splits an existing "Item(" or "AItem(" formula into item number, year,
 * period, an optional date and a data type number. It then looks up display names through the
 * query service. Pickers for item and data type fill the fields and the data type number field. On
 * OK, the formula is rebuilt from these values and written back through the control's undoable
 * cell edit. The date argument is present only when the control's cycle is DATE.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class frmRptItemFormula : Form
    {
        /// <summary>
        /// Data type number that becomes the formula's last argument. It is set by parsing or by
        /// the data type picker. btnRptItemDataType.Text holds the name instead, so OK must read
        /// this field.
        /// </summary>
        private string strRptItemDataTypeNumber = "";
        /// <summary>
        /// Set from the control's cycle during load. It decides whether formulas carry four
        /// arguments or five, both when parsing and when building.
        /// </summary>
        private bool isDateRpt = false;
        private bool isReadOnly = false;

        private ReportCtl currWorkBook = null;
        public ReportCtl CurrWorkBook
        {
            get { return currWorkBook; }
            set { currWorkBook = value; }
        }

        /// <summary>
        /// OnLoad reads ActiveCell from this control, so it must have an active cell before the
        /// form is shown.
        /// </summary>
        public frmRptItemFormula(ReportCtl mCtrl)
        {
            InitializeComponent();
            this.currWorkBook = mCtrl;
        }

        /// <summary>
        /// Read-only mode takes effect only when InitItemFormula runs at load.
        /// </summary>
        public frmRptItemFormula(ReportCtl mCtrl, bool bReadOnly)
            : this(mCtrl)
        {
            this.isReadOnly = bReadOnly;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Initialization runs at load rather than in the constructor, so a control assigned
            // through CurrWorkBook before showing is the one used.
            this.InitItemFormula();
        }

        #region   初始化单元格项目公式

        private void InitItemFormula()
        {
            isDateRpt = (currWorkBook.FCycleID == GARTEDOREnums.enuCycle.DATE);
            if (!isDateRpt)
            {
                this.txtDate.Visible = false;

                // Shrinks the form by the 28 pixel row spacing (period at 114, date at 142) to
                // close the gap left by the hidden date row.
                this.Height -= 28;
            }

            string itemFormula = currWorkBook.ActiveCell.ItemFormula;
            if (!String.IsNullOrEmpty(itemFormula))
            {
                bool isItemFormula = false;
                string itemFormulaVal = "";
                // "AItem(" does not start with "Item(", so the order of these checks is harmless.
                // Replace strips every occurrence of the prefix, not only the leading one.
                if (itemFormula.StartsWith("Item("))
                {
                    isItemFormula = true;
                    itemFormulaVal = itemFormula.Replace("Item(", "");
                }
                else if (itemFormula.StartsWith("AItem("))
                {
                    isItemFormula = true;
                    itemFormulaVal = itemFormula.Replace("AItem(", "");
                }
                if (isItemFormula)
                {
                    // Worked example: "Item(1001,0,3,2)" becomes "1001,0,3,2" after both Replace
                    // calls, then splits into ["1001","0","3","2"].
                    itemFormulaVal = itemFormulaVal.Replace(")", "");
                    string[] itemFormArr = itemFormulaVal.Split(',');
                    this.btnRptItem.EditValue = itemFormArr[0];
                    System.Data.DataTable dt = this.GetItemInfoByNumber(itemFormArr[0]);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        this.txtRptItemName.EditValue = dt.Rows[0]["FName"].ToString();
                    }
                    // An argument of "0" means current and is shown as the localized current text.
                    // For example, year "0" displays that text, while "2" displays 2.
                    this.txtYear.EditValue = (itemFormArr[1] == "0" ? ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR) : itemFormArr[1]);
                    this.txtPeriod.EditValue = (itemFormArr[2] == "0" ? ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR) : itemFormArr[2]);
                    // Non-date formulas keep the data type number at index 3. Date formulas put
                    // the date at index 3 and the data type number at index 4.
                    if (!isDateRpt)
                    {
                        strRptItemDataTypeNumber = itemFormArr[3];
                    }
                    else
                    {
                        this.txtDate.EditValue = (itemFormArr[3] == "0" ? ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR) : itemFormArr[3]);
                        strRptItemDataTypeNumber = itemFormArr[4];
                    }
                    DataTable dataTypeTable = GetItemDataTypeInfoByNumber(strRptItemDataTypeNumber);
                    if (dataTypeTable != null && dataTypeTable.Rows.Count > 0)
                    {
                        // Only the name is shown. If no row matches the number, the box keeps
                        // whatever value it already had.
                        this.btnRptItemDataType.EditValue = dataTypeTable.Rows[0]["FName"].ToString();
                    }
                }
                else
                {
                    // A formula with any other prefix is treated the same as an empty one: blank
                    // item and data type, with every spin field set to current.
                    this.btnRptItem.EditValue = "";
                    this.txtRptItemName.EditValue = "";
                    this.btnRptItemDataType.EditValue = "";
                    this.txtYear.EditValue = ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR);
                    this.txtPeriod.EditValue = ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR);
                    this.txtDate.EditValue = ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR);
                }
            }
            else
            {
                this.btnRptItem.EditValue = "";
                this.txtRptItemName.EditValue = "";
                this.btnRptItemDataType.EditValue = "";
                this.txtYear.EditValue = ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR);
                this.txtPeriod.EditValue = ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR);
                this.txtDate.EditValue = ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR);
            }

            // Disables the pickers, year, period and OK so a read-only formula cannot be
            // committed.
            this.btnRptItem.Enabled = !isReadOnly;
            this.btnRptItemDataType.Enabled = !isReadOnly;
            this.txtYear.Enabled = !isReadOnly;
            this.txtPeriod.Enabled = !isReadOnly;
            this.btnOK.Enabled = !isReadOnly;
        }

        #endregion

        #region   设置 / 确定 / 取消

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.IsValidData())
            {
                string itemFormulaStr = "";
                // The prefix follows the control's report type, not the prefix the cell had
                // before. An "Item(" formula saved from an analysis table becomes "AItem(".
                string itemFuncPrefix = (currWorkBook.FRptType == GARTEDOREnums.enuReportType.AnalysisTable ? "AItem" : "Item");
                // Maps the localized current text back to "0", reversing the mapping done at load.
                string yearStr = (this.txtYear.Text == ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR)
                    ? "0" : this.txtYear.Text);
                string periodStr = (this.txtPeriod.Text == ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR)
                    ? "0" : this.txtPeriod.Text);
                string dateStr = (this.txtDate.Text == ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR)
                    ? "0" : this.txtDate.Text);
                if (!isDateRpt)
                {
                    // btnRptItem.Text holds the item number, because the picker puts Number into
                    // Text. Example: item 1001, current year, period 3, data type 2 gives
                    // "Item(1001,0,3,2)".
                    itemFormulaStr = String.Format("{0}({1},{2},{3},{4})", itemFuncPrefix, this.btnRptItem.Text, yearStr,
                        periodStr, strRptItemDataTypeNumber);
                }
                else
                {
                    itemFormulaStr = String.Format("{0}({1},{2},{3},{4},{5})", itemFuncPrefix, this.btnRptItem.Text, yearStr,
                        periodStr, dateStr, strRptItemDataTypeNumber);
                }
                // Writing through the control's undo action at the active cell's row and column
                // lets the change be undone like other cell edits.
                CurrWorkBook.PerformCellItemFormulaEditUndoAction(CurrWorkBook.ActiveCell.RowIndex,
                    CurrWorkBook.ActiveCell.ColumnIndex, itemFormulaStr);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion

        #region   F8分录 f7分录 事件

        /// <summary>
        /// Offers only records whose document status is 'C' and forbid status is 'A'. EditValue
        /// receives the Id and Text receives the Number. Clearing ErrorText removes a message left
        /// by IsValidData.
        /// </summary>
        private void btnRptItem_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            DynamicObject selectedRow = CommonHelper.GetF7SelectedRow("GARTEDOR_RptItem", " FDocumentStatus = 'C' And FForbidStatus = 'A' ");
            if (selectedRow != null)
            {
                this.btnRptItem.EditValue = selectedRow["Id"].ToString();
                this.btnRptItem.Text = selectedRow["Number"].ToString();
                this.txtRptItemName.Text = selectedRow["Name"].ToString();
                this.btnRptItem.ErrorText = "";
            }
        }

        private void btnRptItem_DoubleClick(object sender, EventArgs e)
        {
            //选中执行单击事件
            CommonHelper.F8MouseDoubleClick(sender, btnRptItem_ButtonClick);
        }

        private void btnRptItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F8)
            {
                // Casting a plain EventArgs to ButtonPressedEventArgs with "as" yields null. The
                // handler never reads its arguments.
                btnRptItem_ButtonClick(this, new EventArgs() as DevExpress.XtraEditors.Controls.ButtonPressedEventArgs);
            }
        }

        private void txtPeriod_TextChanged(object sender, EventArgs e)
        {
            // When the masked spin text reads "0.", it is replaced with the localized current
            // text. Setting Text raises this event again, but the new text is not "0.", so the
            // handler does not loop.
            this.txtPeriod.Text = (this.txtPeriod.Text == "0."
                ? ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR) : this.txtPeriod.Text);
        }

        private void txtYear_TextChanged(object sender, EventArgs e)
        {
            this.txtYear.Text = (this.txtYear.Text == "0."
                ? ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR) : this.txtYear.Text);
        }

        private void txtDate_TextChanged(object sender, EventArgs e)
        {
            this.txtDate.Text = (this.txtDate.Text == "0."
                ? ResManager.LoadKDString("当前", "002417030020233", SubSystemType.GARTEDOR) : this.txtDate.Text);
        }

        /// <summary>
        /// The permission check runs before the picker opens, and the handler returns without
        /// changing anything if permission is denied.
        /// </summary>
        private void btnRptItemDataType_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // F8浏览权限控制：F8时新交互时屏蔽（指标类型）
            if (!PermissionAuthHelper.F8FunFunPermissionAuth("GARTEDOR_RptItemDataType"))
            {
                return;
            }
            DynamicObject selectedRow = CommonHelper.GetF7SelectedRow("GARTEDOR_RptItemDataType", " FDocumentStatus = 'C' And FForbidStatus = 'A' ");
            if (selectedRow != null)
            {
                this.btnRptItemDataType.EditValue = selectedRow["Id"].ToString();
                // The name goes into the box's Text for display. The number goes into
                // strRptItemDataTypeNumber for the formula.
                this.btnRptItemDataType.Text = selectedRow["Name"].ToString();
                this.strRptItemDataTypeNumber = selectedRow["Number"].ToString();
                this.btnRptItemDataType.ErrorText = "";
            }
        }

        private void btnRptItemDataType_DoubleClick(object sender, EventArgs e)
        {
            //选中执行单击事件
            CommonHelper.F8MouseDoubleClick(sender, btnRptItemDataType_ButtonClick);
        }

        private void btnRptItemDataType_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F8)
            {
                btnRptItemDataType_ButtonClick(this, new EventArgs() as DevExpress.XtraEditors.Controls.ButtonPressedEventArgs);
            }
        }

        #endregion

        #region    验证

        /// <summary>
        /// Stops at the first empty field, so at most one error is shown at a time. Year, period
        /// and date are not checked.
        /// </summary>
        private bool IsValidData()
        {
            bool rtnVal = true;

            if (String.IsNullOrEmpty(this.btnRptItem.Text))
            {
                rtnVal = false;
                this.btnRptItem.ErrorText = ResManager.LoadKDString("项目编码为必录项，当前为空", "002417030020234", SubSystemType.GARTEDOR);
                return rtnVal;
            }

            if (String.IsNullOrEmpty(this.btnRptItemDataType.Text))
            {
                rtnVal = false;
                this.btnRptItemDataType.ErrorText = ResManager.LoadKDString("数据类型为必录项，当前为空", "002417030020235", SubSystemType.GARTEDOR);
                return rtnVal;
            }

            return rtnVal;
        }

        #endregion

        #region    根据项目编码获取项目ID/项目名称

        /// <summary>
        /// Single quotes are doubled before the number is embedded in the filter. An empty number
        /// passes an empty filter, and InitItemFormula uses only the first returned row.
        /// </summary>
        private System.Data.DataTable GetItemInfoByNumber(string itemNumber)
        {
            string fieldKeys = "FItemID,FName";
            string filterStr = "";
            if (!String.IsNullOrEmpty(itemNumber))
            {
                filterStr = String.Format("FNumber = '{0}'", itemNumber.Replace("'", "''"));
            }
            System.Data.DataTable dt = CommonHelper.GetInfoWithQueryService("GARTEDOR_RptItem", fieldKeys, filterStr, "");
            return dt;
        }

        /// <summary>
        /// Same lookup pattern as GetItemInfoByNumber, but against data types. Only FName is read
        /// by the caller.
        /// </summary>
        private System.Data.DataTable GetItemDataTypeInfoByNumber(string itemTypeNumber)
        {
            string fieldKeys = "FDataTypeID,FName";
            string filterStr = "";
            if (!String.IsNullOrEmpty(itemTypeNumber))
            {
                filterStr = String.Format("FNumber = '{0}'", itemTypeNumber.Replace("'", "''"));
            }
            return CommonHelper.GetInfoWithQueryService("GARTEDOR_RptItemDataType", fieldKeys, filterStr, "");
        }

        #endregion

        #region   窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl lblRptItem;
        private DevExpress.XtraEditors.ButtonEdit btnRptItem;
        private DevExpress.XtraEditors.LabelControl lblRptItemName;
        private DevExpress.XtraEditors.TextEdit txtRptItemName;
        private DevExpress.XtraEditors.LabelControl lblRptItemDataType;
        private DevExpress.XtraEditors.ButtonEdit btnRptItemDataType;
        private DevExpress.XtraEditors.SpinEdit txtYear;
        private DevExpress.XtraEditors.LabelControl lblYear;
        private DevExpress.XtraEditors.LabelControl lblPeriod;
        private DevExpress.XtraEditors.SpinEdit txtPeriod;
        private DevExpress.XtraEditors.LabelControl lblDate;
        private DevExpress.XtraEditors.SpinEdit txtDate;
        private DevExpress.XtraEditors.PanelControl panelDown;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.PanelControl panelUp;

        /// <summary>
        /// Disposes the designer component container before the base form cleanup.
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
        /// Designer layout. The year, period and date spin edits start at decimal zero with an
        /// integer-only N00 mask. Each picker box wires ButtonClick, DoubleClick and KeyDown to its
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRptItem = new DevExpress.XtraEditors.LabelControl();
            this.btnRptItem = new DevExpress.XtraEditors.ButtonEdit();
            this.lblRptItemName = new DevExpress.XtraEditors.LabelControl();
            this.txtRptItemName = new DevExpress.XtraEditors.TextEdit();
            this.lblRptItemDataType = new DevExpress.XtraEditors.LabelControl();
            this.btnRptItemDataType = new DevExpress.XtraEditors.ButtonEdit();
            this.txtYear = new DevExpress.XtraEditors.SpinEdit();
            this.lblYear = new DevExpress.XtraEditors.LabelControl();
            this.lblPeriod = new DevExpress.XtraEditors.LabelControl();
            this.txtPeriod = new DevExpress.XtraEditors.SpinEdit();
            this.lblDate = new DevExpress.XtraEditors.LabelControl();
            this.txtDate = new DevExpress.XtraEditors.SpinEdit();
            this.panelDown = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.panelUp = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.btnRptItem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRptItemName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRptItemDataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtYear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPeriod.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelUp)).BeginInit();
            this.panelDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblRptItem
            // 
            this.lblRptItem.Location = new System.Drawing.Point(8, 9);
            this.lblRptItem.Name = "lblRptItem";
            this.lblRptItem.Size = new System.Drawing.Size(72, 14);
            this.lblRptItem.TabIndex = 0;
            this.lblRptItem.Text = ResManager.LoadKDString("项目编码", "002417030020236", SubSystemType.GARTEDOR);
            // 
            // btnRptItem
            // 
            this.btnRptItem.Location = new System.Drawing.Point(97, 6);
            this.btnRptItem.Name = "btnRptItem";
            this.btnRptItem.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnRptItem.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnRptItem.Size = new System.Drawing.Size(211, 21);
            this.btnRptItem.TabIndex = 1;
            this.btnRptItem.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnRptItem_ButtonClick);
            this.btnRptItem.DoubleClick += new System.EventHandler(this.btnRptItem_DoubleClick);
            this.btnRptItem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnRptItem_KeyDown);
            // 
            // lblRptItemName
            // 
            this.lblRptItemName.Location = new System.Drawing.Point(8, 36);
            this.lblRptItemName.Name = "lblRptItemName";
            this.lblRptItemName.Size = new System.Drawing.Size(72, 14);
            this.lblRptItemName.TabIndex = 2;
            this.lblRptItemName.Text = ResManager.LoadKDString("项目名称", "002417030020175", SubSystemType.GARTEDOR);
            // 
            // txtRptItemName
            // 
            this.txtRptItemName.Enabled = false;
            this.txtRptItemName.Location = new System.Drawing.Point(97, 32);
            this.txtRptItemName.Name = "txtRptItemName";
            this.txtRptItemName.Size = new System.Drawing.Size(211, 21);
            this.txtRptItemName.TabIndex = 3;
            // 
            // lblRptItemDataType
            // 
            this.lblRptItemDataType.Location = new System.Drawing.Point(8, 61);
            this.lblRptItemDataType.Name = "lblRptItemDataType";
            this.lblRptItemDataType.Size = new System.Drawing.Size(72, 14);
            this.lblRptItemDataType.TabIndex = 4;
            this.lblRptItemDataType.Text = ResManager.LoadKDString("项目数据类型", "002417030020237", SubSystemType.GARTEDOR);
            // 
            // btnRptItemDataType
            // 
            this.btnRptItemDataType.Location = new System.Drawing.Point(97, 59);
            this.btnRptItemDataType.Name = "btnRptItemDataType";
            this.btnRptItemDataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnRptItemDataType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnRptItemDataType.Size = new System.Drawing.Size(211, 21);
            this.btnRptItemDataType.TabIndex = 5;
            this.btnRptItemDataType.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnRptItemDataType_ButtonClick);
            this.btnRptItemDataType.DoubleClick += new System.EventHandler(this.btnRptItemDataType_DoubleClick);
            this.btnRptItemDataType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnRptItemDataType_KeyDown);
            // 
            // txtYear
            // 
            this.txtYear.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtYear.Location = new System.Drawing.Point(97, 86);
            this.txtYear.Name = "txtYear";
            this.txtYear.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtYear.Size = new System.Drawing.Size(211, 21);
            this.txtYear.TabIndex = 6;
            this.txtYear.Properties.IsFloatValue = false;
            this.txtYear.Properties.Mask.EditMask = "N00";
            this.txtYear.TextChanged += new System.EventHandler(this.txtYear_TextChanged);
            // 
            // lblYear
            // 
            this.lblYear.Location = new System.Drawing.Point(8, 89);
            this.lblYear.Name = "lblYear";
            this.lblYear.Size = new System.Drawing.Size(24, 14);
            this.lblYear.TabIndex = 7;
            this.lblYear.Text = ResManager.LoadKDString("年度", "002417030020238", SubSystemType.GARTEDOR);
            // 
            // lblPeriod
            // 
            this.lblPeriod.Location = new System.Drawing.Point(8, 114);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new System.Drawing.Size(24, 14);
            this.lblPeriod.TabIndex = 8;
            this.lblPeriod.Text = ResManager.LoadKDString("期间", "002417030020239", SubSystemType.GARTEDOR);
            // 
            // txtPeriod
            // 
            this.txtPeriod.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtPeriod.Location = new System.Drawing.Point(97, 114);
            this.txtPeriod.Name = "txtPeriod";
            this.txtPeriod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtPeriod.Size = new System.Drawing.Size(211, 21);
            this.txtPeriod.TabIndex = 9;
            this.txtPeriod.Properties.IsFloatValue = false;
            this.txtPeriod.Properties.Mask.EditMask = "N00";
            this.txtPeriod.TextChanged += new System.EventHandler(this.txtPeriod_TextChanged);
            // 
            // lblDate
            // 
            this.lblDate.Location = new System.Drawing.Point(8, 141);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(24, 14);
            this.lblDate.TabIndex = 10;
            this.lblDate.Text = ResManager.LoadKDString("日期", "002417030020240", SubSystemType.GARTEDOR);
            // 
            // txtDate
            // 
            this.txtDate.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtDate.Location = new System.Drawing.Point(97, 142);
            this.txtDate.Name = "txtDate";
            this.txtDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDate.Size = new System.Drawing.Size(211, 21);
            this.txtDate.TabIndex = 11;
            this.txtDate.Properties.IsFloatValue = false;
            this.txtDate.Properties.Mask.EditMask = "N00";
            this.txtDate.TextChanged += new System.EventHandler(this.txtDate_TextChanged);
            // 
            // panelDown
            // 
            this.panelDown.Controls.Add(this.btnCancel);
            this.panelDown.Controls.Add(this.btnOK);
            this.panelDown.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelDown.Location = new System.Drawing.Point(0, 166);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new System.Drawing.Size(315, 31);
            this.panelDown.TabIndex = 12;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(223, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = ResManager.LoadKDString("取消", "002417030020241", SubSystemType.GARTEDOR);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(127, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = ResManager.LoadKDString("确定", "002417030020242", SubSystemType.GARTEDOR);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panelUp
            // 
            this.panelUp.Controls.Add(this.txtYear);
            this.panelUp.Controls.Add(this.lblRptItem);
            this.panelUp.Controls.Add(this.txtDate);
            this.panelUp.Controls.Add(this.btnRptItem);
            this.panelUp.Controls.Add(this.lblDate);
            this.panelUp.Controls.Add(this.lblRptItemName);
            this.panelUp.Controls.Add(this.txtPeriod);
            this.panelUp.Controls.Add(this.txtRptItemName);
            this.panelUp.Controls.Add(this.lblPeriod);
            this.panelUp.Controls.Add(this.lblRptItemDataType);
            this.panelUp.Controls.Add(this.lblYear);
            this.panelUp.Controls.Add(this.btnRptItemDataType);
            this.panelUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelUp.Location = new System.Drawing.Point(0, 0);
            this.panelUp.Name = "panelUp";
            this.panelUp.Size = new System.Drawing.Size(328, 175);
            this.panelUp.TabIndex = 13;
            // 
            // frmRptItemFormula
            // 
            this.Icon = Properties.Resources.Cloud;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 197);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Controls.Add(this.panelDown);
            this.Controls.Add(this.panelUp);
            this.Name = "frmRptItemFormula";
            this.Text = ResManager.LoadKDString("单元格项目公式", "002417030020243", SubSystemType.GARTEDOR);
            ((System.ComponentModel.ISupportInitialize)(this.btnRptItem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRptItemName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRptItemDataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtYear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPeriod.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelUp)).EndInit();
            this.panelDown.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
