/*
 * Edits the per-sheet round-balance setting of an open report workbook: amount unit, decimal
 * digits, rounding switches and a balance formula. On load the form lists the workbook's sheets,
 * resolves which stored setting applies to the chosen sheet, and loads it or starts a new record.
 * Operator buttons and cell selections in the workbook append text to the formula. Saving checks
 * the formula's shape, stores the record, then copies unit, digits and the set-item switch to the
 * settings of the report's other sheets. Shared state is the workbook plus the current report and
 * sheet ids and two flags that mark a setting taken from another sheet or from the template.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Expressions.ValidateParam;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowHelp;
using Kingdee.BOS.WinForm.GARTEDORFunc;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm;
using Kingdee.BOS.WinForm.Ctrl;
using System;
using System.Text;
using System.Windows.Forms;
using Kingdee.BOS.Resource;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.RoundBalance
{
    public class frmRoundBalanceSetting : GARTEDORBillForm
    {
        /// <summary>
        /// Form id used both to query stored settings by report and sheet and to load and save the
        /// sibling-sheet records when settings are propagated.
        /// </summary>
        public const string RoundBalanceSettingFormId = "GARTEDOR_RoundBalanceSetting";

        private string _currentRptId = String.Empty;
        /// <summary>
        /// Starts as the active sheet's id and is replaced by GetSettingId whenever another sheet
        /// is chosen, so saves and propagation always target the sheet in the combo.
        /// </summary>
        private string _currentSheetId = String.Empty;
        private ReportCtl _currentWorkBook = null;
        /// <summary>
        /// True when the loaded setting was found on the workbook's template rather than on this
        /// report; the next save must then create new records for this report instead of editing
        /// the template's.
        /// </summary>
        private bool _isInheriited = false;
        /// <summary>
        /// True when the loaded setting belongs to a different sheet than the current one, so its
        /// formula and cell-related options must not be reused.
        /// </summary>
        private bool _isOther = false;

        public frmRoundBalanceSetting(ReportCtl currentWorkBook, BillShowParameter showParameter)
            : base(showParameter)
        {
            this._currentWorkBook = currentWorkBook;
            this._currentRptId = currentWorkBook.FRptID.ToString();
            this._currentSheetId = currentWorkBook.ActiveSheet.FSheetID.ToString();
            // Missing custom params leave both flags false; GetSettingId resets and recomputes
            // them on every sheet load, so these values matter only until OnLoad runs.
            if (showParameter.CustomParams.ContainsKey("IsInherited")) this._isInheriited = Convert.ToBoolean(this.ShowParameter.CustomParams["IsInherited"]);
            if (showParameter.CustomParams.ContainsKey("IsOther")) this._isOther = Convert.ToBoolean(this.ShowParameter.CustomParams["IsOther"]);
        }

        #region 标签
        /// <summary>
        /// Each field has two names: the F-prefixed key used with GetValue and SetValue on the
        /// form, and the ORM property name used when writing directly to a DynamicObject, as the
        /// propagation step does.
        /// </summary>
        public static class CONST_GARTEDOR_RoundBalanceSetting
        {
            public static class CONST_FBillHead
            {
                public const string ENTITY_FBillHead = "FBillHead";
                public const string KEY_FID = "FID";
                public const string KEY_FReportId = "FReportId";
                public const string ORM_ReportId = "ReportId";
                public const string KEY_FAmountUnitId = "FAmountUnitId";
                public const string ORM_AmountUnitId = "AmountUnitId";
                public const string KEY_FDecimalDigits = "FDecimalDigits";
                public const string ORM_DecimalDigits = "DecimalDigits";
                public const string KEY_FBalFormula = "FBalFormula";
                public const string ORM_BalFormula = "BalFormula";
                public const string KEY_FRoundBySetedItem = "FRoundBySetedItem";
                public const string ORM_RoundBySetedItem = "RoundBySetedItem";
                public const string KEY_FRoundByUnlocked = "FRoundByUnlocked";
                public const string ORM_RoundByUnlocked = "RoundByUnlocked";
                public const string KEY_FSheetId = "FSheetId";
                public const string ORM_SheetId = "SheetId";
            }
        }

        #endregion

        #region 初始化       
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            GARTEDORHtmlHelp.InitF1Help(this, null, "gartedor_bbywcl.html");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this._currentWorkBook == null) return;
            // Cell selections in the workbook are routed to this form so they can be appended to
            // the balance formula; OnClosed removes the handler again.
            this._currentWorkBook.GARTEDORSelectionChangedHandler += new GARTEDORSelectionChanged(this.GartedorSelectionChanged);
            // The combo handler is attached before the list is filled, which means filling and
            // selecting the active sheet also loads its setting.
            this.BoundSelectedEventOfSheet();
            this.InitComboListOfSheet();
        }

        #endregion       

        #region 描述：单据窗体重写
        /// <summary>
        /// F7 lookup and typed entry for the amount unit both go through the same filter, so the
        /// workbook's own currency unit cannot be picked either way (except on templates).
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (!e.Field.Key.EqualsIgnoreCase(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FAmountUnitId)) return;
            e.Filter = this.GetCurrencyUnitFilter(e.Filter);
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberEventArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (!e.Field.Key.EqualsIgnoreCase(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FAmountUnitId)) return;
            e.Filter = this.GetCurrencyUnitFilter(e.Filter);
        }

        /// <summary>
        /// Only the decimal-digits field is checked here; other fields pass through unchanged.
        /// </summary>
        public override void BeforUpdateVaule(Field sender, BeforUpdateVauleEventArgs e)
        {
            base.BeforUpdateVaule(sender, e);
            object value = null;
            switch (sender.Key.ToUpperInvariant())
            {
                case "FDECIMALDIGITS":
                    value = e.NewValue;
                    String digits = null == value ? String.Empty : value.ToString();
                    int result = 0;
                    // A non-numeric or empty entry leaves result at 0 and is therefore rejected
                    // like an out-of-range number: "abc", "1" and "17" are all cancelled, while
                    // "2" through "16" pass.
                    Int32.TryParse(digits, out result);
                    if (result < 2 || result > 16)
                    {
                        this.ShowMessage(string.Format(ResManager.LoadKDString("字段[{0}]值必须在2-16范围内", "002417030020437", SubSystemType.WinForm), sender.Name));
                        e.IsCancle = true;
                    }
                    break;
            }
        }
        public override void ButtonClick(object sender, EventArgs e)
        {
            base.ButtonClick(sender, e);
            var button = (KDWorkButton)sender;
            switch (button.Name.ToUpperInvariant())
            {
                // Operator and function buttons only append text; whether the result is a valid
                // formula is checked later, on OK.
                case "FADDITION":
                    this.AppendTxt2BalFormula(" +");
                    break;
                case "FSUBTRACTION":
                    this.AppendTxt2BalFormula(" -");
                    break;
                case "FMULTIPLICATION":
                    this.AppendTxt2BalFormula(" *");
                    break;
                case "FDIVISION":
                    this.AppendTxt2BalFormula(" /");
                    break;
                case "FLBRACKET":
                    this.AppendTxt2BalFormula("(");
                    break;
                case "FRBRACKET":
                    this.AppendTxt2BalFormula(")");
                    break;
                case "FEQUAL":
                    this.AppendTxt2BalFormula(" =");
                    break;
                case "FSUM":
                    this.AppendTxt2BalFormula(" SUM");
                    break;
                case "FMAX":
                    this.AppendTxt2BalFormula(" MAX");
                    break;
                case "FMIN":
                    this.AppendTxt2BalFormula(" MIN");
                    break;
                case "FAVERAGE":
                    this.AppendTxt2BalFormula(" AVERAGE");
                    break;
                case "FCOUNT":
                    this.AppendTxt2BalFormula(" COUNT");
                    break;
                case "FOK":
                    // Required fields and the formula are both checked before saving; either
                    // failure stops the save with the form left open.
                    if (!this.CheckMustInput()) return;
                    if (!this.ValidateBalFormula()) return;
                    this.Save();
                    // Assumes the unlocked-cells switch holds a bool; when it is on, the message
                    // also asks the user to lock cells that should not be balanced.
                    String message = (bool)this.GetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FRoundByUnlocked) ? ResManager.LoadKDString("保存成功。请锁定不需要进行舍位平衡的单元格！", "002417030020438", SubSystemType.WinForm) : ResManager.LoadKDString("保存成功。", "002417030020439", SubSystemType.WinForm);
                    this.ShowMessage(message);
                    break;
                case "FCANCLE":
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    break;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            if (this._currentWorkBook != null) this._currentWorkBook.GARTEDORSelectionChangedHandler -= new GARTEDORSelectionChanged(this.GartedorSelectionChanged);
            base.OnClosed(e);
        }

        /// <summary>
        /// Propagation runs after the base save, and the inherited flag is cleared afterwards, so a
        /// second OK on the same sheet edits the records just created rather than copying from the
        /// template again.
        /// </summary>
        public override void Save()
        {
            base.Save();
            this.UpdatePriofile2OtherSheet();
            this._isInheriited = false;
        }
        #endregion

        #region 描述: 方法
        /// <summary>
        /// 函数用途：绑定sheet页改变时触发界面初始化事件
        /// </summary>
        private void BoundSelectedEventOfSheet()
        {
            var cboSheet = this.GetRealControl<KDItemContainer>("FSheet").Control as KDComboBox;
            if (null == cboSheet) return;
            cboSheet.SelectedValueChanged += new System.EventHandler(this.SelectedValueChanged);
        }

        /// <summary>
        /// 函数用途：选择sheet表变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedValueChanged(object sender, EventArgs e)
        {
            // The selected item text is the sheet name, which LoadDataObjectBySheet resolves back
            // to a sheet object.
            this.LoadDataObjectBySheet(Convert.ToString(((KDComboBox)sender).SelectedItem));
        }

        /// <summary>
        /// 函数用途：初始化sheet表下拉列表
        /// </summary>
        private void InitComboListOfSheet()
        {
            var cboSheet = GetRealControl<KDItemContainer>("FSheet").Control as KDComboBox;
            if (null == cboSheet) return;
            IDictionary<int, string> dictList = new Dictionary<int, string>();
            // Sheets are keyed by FIndex so the combo shows them in workbook order; two sheets
            // sharing an index would make Add throw.
            foreach (GARTEDORWorkSheet sheet in this._currentWorkBook.Sheets)
                dictList.Add(sheet.FIndex, sheet.FName);
            IDictionary<string, int> sheetIndexs = new Dictionary<string, int>();
            foreach (var item in dictList.OrderBy(d => d.Key))
                sheetIndexs.Add(item.Value, cboSheet.Properties.Items.Add(item.Value));
            cboSheet.SelectedIndex = sheetIndexs[this._currentWorkBook.ActiveSheet.FName];
            this.LoadDataObjectBySheet(this._currentWorkBook.ActiveSheet.FName);
        }

        /// <summary>
        /// 函数用途：根据sheet表加载数据对象
        /// </summary>
        /// <param name="sheetName">sheet表名称</param>
        private void LoadDataObjectBySheet(string sheetName)
        {
            int oldIndex = 0;
            var cboSheet = this.GetRealControl<KDItemContainer>("FSheet").Control as KDComboBox;
            if (null != cboSheet)
            {
                // The handler is detached while the form is rebuilt so that changes to the combo
                // during the refresh do not re-enter this method; it is restored and the chosen
                // index put back at the end.
                cboSheet.SelectedValueChanged -= new System.EventHandler(this.SelectedValueChanged);
                oldIndex = cboSheet.SelectedIndex;
            }

            // Unit and decimal digits survive a sheet switch because they are read from the old
            // data object and copied into the fresh one; a stored digits value of 0 or 1 is raised
            // to 2.
            var unit = this.DataObject["AmountUnitId"] as DynamicObject;
            int digits = Convert.ToInt32(this.DataObject["DecimalDigits"]);
            this.DataObject = new DynamicObject(this.DataObject.DynamicObjectType);
            this.DataObject["AmountUnitId"] = unit;
            this.DataObject["DecimalDigits"] = digits < 2 ? 2: digits;
            this.DataObject["RoundBySetedItem"] = true;
            this.RefreshByDataObject();

            // "0" or an empty id means no stored setting was found anywhere, so the fresh object
            // stays as a new record.
            string settingId = this.GetSettingId(sheetName);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingId) && !settingId.Equals("0"))
                this.InitDataOfForm(settingId);
            // GetSettingId sets ADDNEW when nothing was found, so the new record only needs its
            // report and sheet ids.
            if (this.OperationStatus == OperationStatus.ADDNEW)
            {
                this.SetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FReportId, this._currentRptId);
                this.SetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FSheetId, this._currentSheetId); 
            }
            else if (this._isOther)
            {
                this.ClearDataObject();
                this.SetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FBalFormula, string.Empty);
                this.SetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FRoundByUnlocked, false);
            }
            else if (this._isInheriited)
                this.ClearDataObject();

            if (null != cboSheet)
            {
                cboSheet.SelectedIndex = oldIndex;
                cboSheet.SelectedValueChanged += new System.EventHandler(this.SelectedValueChanged);
            }
        }

        /// <summary>
        /// 函数用途：依据sheet表名称取舍位平衡设置Id
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        private string GetSettingId(string sheetName)
        {
            string settingId = "0";
            this._isOther = false;
            this._isInheriited = false;
            this.OperationStatus = OperationStatus.ADDNEW;
            GARTEDORWorkSheet currentSheet = GetSheetByName(sheetName);
            if (null == currentSheet) return settingId;
            this._currentSheetId = currentSheet.FSheetID.ToString();
            this._currentWorkBook.ActiveSheet = currentSheet;
            QueryBuilderParemeter pm = new QueryBuilderParemeter
            {
                FormId = RoundBalanceSettingFormId,
                SelectItems = SelectorItemInfo.CreateItems("FId,FReportId,FSheetId"),
                FilterClauseWihtKey = String.Format("FReportId ='{0}' AND FSheetId= '{1}'", this._currentWorkBook.FRptID, currentSheet.FSheetID)
            };
            QueryServiceProxy proxy = new QueryServiceProxy();
            DynamicObjectCollection data = proxy.GetDynamicObjectCollection(pm, null);
            // Second lookup: any sheet of the same report. A hit here marks the setting as
            // borrowed from another sheet.
            if (data == null || data.Count == 0)
            {
                //如果此报告不存在此sheet表的舍位平衡设置，则将此报告的sheet表设置作为当前的sheet表设置；
                pm.FilterClauseWihtKey = String.Format("FReportId ='{0}'", this._currentWorkBook.FRptID);
                data = proxy.GetDynamicObjectCollection(pm, null);
                if (data != null && data.Count !=0) this._isOther = true;
            }
            if (data == null || data.Count == 0)
            {
                //如果此报告不存在此sheet表的舍位平衡设置，且当前报告不为模版，则件此模版参照使用；
                if (this._currentWorkBook.FRptType == GARTEDOREnums.enuReportType.Report || this._currentWorkBook.FRptType == GARTEDOREnums.enuReportType.DynamicTable) //如果当前报告为报表或动态表则判断继承模板
                {
                    // Third lookup, only for reports and dynamic tables: the template's record for
                    // the sheet this sheet was created from.
                    pm.FilterClauseWihtKey = String.Format("FReportId ='{0}' AND FSheetId= '{1}'", this._currentWorkBook.FSampleID, currentSheet.FSampleSheetID);
                    data = proxy.GetDynamicObjectCollection(pm, null);
                    if (data != null && data.Count != 0) this._isInheriited = true;
                }
            }
            if (data == null || data.Count == 0)
            {
                //如果此报告不存在此sheet表的舍位平衡设置，则将此模版的sheet表设置作为当前的sheet表设置；
                if (this._currentWorkBook.FRptType == GARTEDOREnums.enuReportType.Report || this._currentWorkBook.FRptType == GARTEDOREnums.enuReportType.DynamicTable) //如果当前报告为报表或动态表则判断继承模板
                {
                    // Last lookup: any sheet of the template, which is both inherited and from
                    // another sheet.
                    pm.FilterClauseWihtKey = String.Format("FReportId ='{0}'", this._currentWorkBook.FSampleID);
                    data = proxy.GetDynamicObjectCollection(pm, null);
                    if (data != null && data.Count != 0)
                    {
                        this._isInheriited = true;
                        this._isOther = true;
                    }
                }
            }
            if (data != null && data.Count > 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(data[0]["FId"]))
            {
                this.OperationStatus = OperationStatus.EDIT;
                // With several candidates, the record whose sheet has the lowest FIndex in this
                // workbook wins; records with no sheet id or a sheet not in the workbook sort
                // last. Example: records on sheets at index 3 and 1 yield the index-1 record.
                if (data.Count > 1)
                    settingId = ((data.OrderBy(dy => dy["FSheetId"] == null ? Int32.MaxValue : this.GetSheetIndexById(dy["FSheetId"].ToString()))).First())["FId"].ToString();
                else
                    settingId = data[0]["FId"].ToString();
            }
            return settingId;
        }

        /// <summary>
        /// 函数用途：通过sheet表名称取得sheet表对象
        /// </summary>
        /// <param name="sheetName">sheet表名称</param>
        /// <returns></returns>
        private GARTEDORWorkSheet GetSheetByName(string sheetName)
        {
            GARTEDORWorkSheet currentSheet = null;
            // Name comparison is exact and case-sensitive; the first matching sheet is returned,
            // or null.
            foreach (GARTEDORWorkSheet sheet in this._currentWorkBook.Sheets)
            {
                if (!sheet.FName.Equals(sheetName)) continue;
                currentSheet = sheet;
                break;
            }
            return currentSheet;
        }

        /// <summary>
        /// 函数用途：依据Sheet页Id取得Sheet表索引
        /// </summary>
        /// <param name="sheetId"></param>
        /// <returns></returns>
        private int GetSheetIndexById(string sheetId)
        {
            // Int32.MaxValue for an unknown id keeps such records at the end of the ordering in
            // GetSettingId.
            int index = Int32.MaxValue;
            foreach (GARTEDORWorkSheet sheet in this._currentWorkBook.Sheets)
            {
                if (!sheet.FSheetID.ToString().Equals(sheetId)) continue;
                index = sheet.FIndex;
                break;
            }
            return index;
        }

        /// <summary>
        /// 函数用途：清理数据对象
        /// </summary>
        private void ClearDataObject()
        {
            // Copying every property into a fresh object detaches the form from the loaded record;
            // zeroing both ids makes the next save insert a new record bound to the current report
            // and sheet.
            DynamicObject clone = new DynamicObject(this.DataObject.DynamicObjectType);
            foreach (DynamicProperty property in this.DataObject.DynamicObjectType.Properties)
                clone[property.Name] = this.DataObject[property.Name];
            this.DataObject = clone;
            this.DataObject["Id"] = 0;
            this.DataObject["msterID"] = 0;
            this.DataObject["ReportId"] = this._currentRptId;
            this.DataObject["SheetId"] = this._currentSheetId;
        }

        /// <summary>
        /// 函数用途：将单元格单位追加到平衡公式文本框
        /// </summary>
        /// <param name="txt">单元格单位</param>
        private void AppendTxt2BalFormula(string txt)
        {
            // Existing text is trimmed before appending, so a trailing space or line break is
            // lost. Example: "A1" then the plus button gives "A1 +", and selecting B2 next gives
            // "A1 +B2".
            object balanceFormula = this.GetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FBalFormula);
            string value = balanceFormula == null ? "" : balanceFormula.ToString();
            value = value.Trim();
            this.SetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FBalFormula, value + txt);
        }

        /// <summary>
        /// 函数用途：校验平衡公式
        /// </summary>
        /// <returns></returns>
        private bool ValidateBalFormula()
        {
            object balanceFormula = this.GetValue(CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FBalFormula);
            string value = balanceFormula == null ? string.Empty : balanceFormula.ToString().Trim();
            // An empty formula is valid and means no balance check for this sheet.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) return true;

            string message = ResManager.LoadKDString("平衡公式设置有误，请重新设置！", "002417030020440", SubSystemType.WinForm);
            ExpressionValidateParameters valdateParams = new ExpressionValidateParameters();
            InitExpressionValidateParameters(valdateParams);
            // Each line of the text box is validated as its own formula; the save is refused if
            // any single line fails.
            string[] exps = value.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            if (exps.Any(formula => !this.ValidateFormula(formula, valdateParams)))
            {
                this.ShowMessage(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 函数用途：初始化表达式验证参数
        /// </summary>
        /// <param name="valdateParams"></param>
        private static void InitExpressionValidateParameters(ExpressionValidateParameters valdateParams)
        {
            // Allowed: number and text values, the four arithmetic operators, and the functions
            // sum, max, min, average and count; parameter and unary expressions are forbidden.
            valdateParams.ValueExpressionValidateParameter.AllowType.Add(ValueExpressionType.Number);
            valdateParams.ValueExpressionValidateParameter.AllowType.Add(ValueExpressionType.Text);
            valdateParams.ParameterExpressionValidateParameter.Forbit = true;
            valdateParams.UnaryExpressionValidateParameter.Forbit = true;
            valdateParams.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Add);
            valdateParams.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Divide);
            valdateParams.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Subtract);
            valdateParams.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Multiply);
            valdateParams.FunctionExpressionValidateParameter.AddAllowFunctions("sum,max,min,average,count");
        }

        /// <summary>
        /// 函数用途：校验报表公式
        /// </summary>
        /// <param name="formula">公式</param>
        /// <returns>成功返回true，失败返回false</returns>
        private bool ValidateFormula(string formula, ExpressionValidateParameters valdateParams)
        {
            // Blank lines, such as an empty last line, are accepted.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formula)) return true;
            //SUM(C3:C6)=Cl+C2+C3+C4

            string[] formulaSplits = formula.Trim().Split(new string[] { "=" }, StringSplitOptions.None);
            // Exactly one "=" with non-blank text on both sides is required: "A1=B1=C1" splits
            // into three parts and "A1=" has a blank right side, so both fail.
            if (formulaSplits.Length != 2 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(formulaSplits[0]) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(formulaSplits[1]))
            {
                return false;
            }

            HashSet<string> signLeft = null;
            HashSet<string> signRight = null;

            var functionsLeft = new List<FunctionExpression>();
            var functionsRight = new List<FunctionExpression>();

            var expLeft = ExpressionValidator.Parse(formulaSplits[0], out signLeft, out functionsLeft);
            var expRight = ExpressionValidator.Parse(formulaSplits[1], out signRight, out functionsRight);

            // Beyond the allowed-element check, neither side may parse to a bare range expression,
            // and at least one side must be a reference or report a non-empty symbol set from the
            // parser.
            var ret = (!(expLeft is ReferenceRangeExpression) && !(expRight is ReferenceRangeExpression))
                    && (expLeft is ReferenceExpression
                        || ((signLeft != null && signLeft.Count > 0) || (expRight is ReferenceExpression || (signRight != null && signRight.Count > 0))))
                    && ExpressionValidator.Validate(expLeft, valdateParams)
                    && ExpressionValidator.Validate(expRight, valdateParams);
            if (!ret) return false;

            return true;
        }

        /// <summary>
        /// 函数用途：选择单元格时将单元格坐标追加到平衡公式文本框
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件属性对象</param>
        private void GartedorSelectionChanged(object sender, KDSelectionChangedEventArgs e)
        {
            // Negative begin coordinates mean nothing usable is selected, and nothing is appended.
            if (e.RowBegin >= 0 && e.ColumnBegin >= 0)
            {
                string temlp1 = Kingdee.BOS.MeldaRo.Util.Tools.ConvertFrom26(e.ColumnBegin);
                StringBuilder sb = new StringBuilder();
                // Indices are zero-based, so rows get +1 for the text; a single cell at row index
                // 4 gives column letters plus "5", and a block gives "begin:end" in the same form.
                if (e.ColumnEnd == e.ColumnBegin && e.RowBegin == e.RowEnd)
                {
                    sb.Append(temlp1);
                    sb.Append((e.RowBegin + 1).ToString());
                }
                else
                {
                    string sheetForumlRequestdto = Kingdee.BOS.MeldaRo.Util.Tools.ConvertFrom26(e.ColumnEnd);
                    sb.Append(temlp1);
                    sb.Append((e.RowBegin + 1).ToString());
                    sb.Append(":");
                    sb.Append(sheetForumlRequestdto);
                    sb.Append((e.RowEnd + 1).ToString());
                }
                AppendTxt2BalFormula(sb.ToString());
            }
        }
        
        /// <summary>
        /// 函数用途：将设置的币别及小数点位数更新到其它sheet表
        /// </summary>
        private void UpdatePriofile2OtherSheet()
        {
            var op = new BusinessDataServiceProxy();
            OQLFilter oqlFilter = null;
            DynamicObject[] allSheetInfos = null;

            // When inherited, this report has no records for its other sheets yet, so they are
            // built from the template's records for the other template sheets.
            if (this._isInheriited)
            {
                oqlFilter = OQLFilter.CreateHeadEntityFilter(string.Format("FReportId='{0}' AND FSheetId<>'{1}'", this._currentWorkBook.FSampleID, this._currentWorkBook.ActiveSheet.FSampleSheetID));
                var sampleSheetInfos = op.Load(RoundBalanceSettingFormId, null, oqlFilter);
                var newSheetInfo = new List<DynamicObject>();
                DynamicObject old = null;
                DynamicObject currNew = null;
                IEnumerable<DynamicObject> queryResult = null;
                foreach (GARTEDORWorkSheet sheet in this._currentWorkBook.Sheets)
                {
                    // Sheets without an id and the current sheet are skipped; a sheet whose
                    // template sheet has no record gets no setting.
                    if (sheet.FSheetID == Guid.Empty) continue;
                    if (sheet.FSheetID.ToString().Equals(this._currentSheetId)) continue;
                    queryResult = (sampleSheetInfos.Where(dy => ((dy["SheetId"]).ToString()).Equals(sheet.FSampleSheetID.ToString())));
                    if (queryResult.Count() == 0) continue;
                    old = queryResult.First();
                    // Each template record is copied with ids zeroed and rebound to this report
                    // and this sheet, so saving inserts new records and leaves the template
                    // untouched, formula included.
                    currNew = new DynamicObject(old.DynamicObjectType);
                    foreach (DynamicProperty property in old.DynamicObjectType.Properties)
                        currNew[property.Name] = old[property.Name];
                    currNew["Id"] = 0;
                    currNew["msterID"] = 0;
                    currNew["ReportId"] = this._currentRptId;
                    currNew["SheetId"] = sheet.FSheetID.ToString();
                    newSheetInfo.Add(currNew);
                }
                if (newSheetInfo.Count > 0)
                    allSheetInfos = newSheetInfo.ToArray();
            }
            else
            {
                // Otherwise only the existing records of this report's other sheets are loaded and
                // updated.
                oqlFilter = OQLFilter.CreateHeadEntityFilter(string.Format("FReportId='{0}' AND FSheetId<>'{1}'", this._currentRptId, this._currentSheetId));
                allSheetInfos = op.Load(RoundBalanceSettingFormId, null, oqlFilter);
            }
            
            if (null == allSheetInfos || allSheetInfos.Length == 0) return;

            String orgField, newField;
            for (int i = 0; i < allSheetInfos.Length; i++)
            {
                // Values are read by form field key and written by ORM property name; the unit's
                // "_Id" companion is filled too, as 0 when no unit is set.
                orgField = CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FAmountUnitId;
                newField = CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.ORM_AmountUnitId;
                var unit = GetValue(orgField);
                allSheetInfos[i][newField] = unit;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(unit))
                    allSheetInfos[i][newField + "_Id"] = Convert.ToInt64((unit as DynamicObject)["Id"]);
                else
                    allSheetInfos[i][newField + "_Id"] = 0;

                orgField = CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FDecimalDigits;
                newField = CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.ORM_DecimalDigits;
                // An empty digits value is stored as 2, the lowest value the digits check allows.
                var value = GetValue(orgField);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    allSheetInfos[i][newField] = Convert.ToInt32(value.ToString());
                else
                    allSheetInfos[i][newField] = 2;

                orgField = CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.KEY_FRoundBySetedItem;
                newField = CONST_GARTEDOR_RoundBalanceSetting.CONST_FBillHead.ORM_RoundBySetedItem;
                // Only unit, digits and the set-item switch are shared across sheets; formula and
                // unlocked switch stay per sheet.
                allSheetInfos[i][newField] = GetValue(orgField);
            }

            // All sibling records are saved in one call with this form's business info.
            op.Save(this.BusinessInfo, allSheetInfos);
        }

        /// <summary>
        /// 函数用途：获取币别过滤条件
        /// </summary>
        /// <param name="oldFilter">现有过滤条件</param>
        private String GetCurrencyUnitFilter(String oldFilter)
        {
            // Templates keep the incoming filter; for other report types the workbook's current
            // unit id is excluded and combined with any existing filter, e.g. old filter "X" and
            // unit 7 give "(X) AND (FId<>7)".
            if (this._currentWorkBook.FRptType == Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType.Template) return oldFilter;
            string filter = string.Format("FId<>{0}", this._currentWorkBook.FCurrUnitID);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldFilter))
                filter = string.Format("({0}) AND ({1})", oldFilter, filter);
            return filter;
        }
        #endregion
    }
}
