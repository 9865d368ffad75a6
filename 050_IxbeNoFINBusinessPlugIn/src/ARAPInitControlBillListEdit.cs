/*
 * Handles the AR/AP bill lists, separating an opening-balance desk (isInitDesk) from the normal
 * list. OnInitialize stores the form id, the AR/AP system flag and the IsEndInitial parameter. It
 * then applies the "Direct" open parameter of the view and then its parent, which sets isInitDesk
 * and the title. PrepareFilterParameter re-evaluates isInitDesk from Direct, IsInitList and the
 * parent's FISINIT, then adds an FISINIT condition chosen by user parameters. The other handlers
 * read isInitDesk: voucher-generation buttons are hidden on the desk, new/save/draft are checked
 * against the AR or AP initial form's network control, and audit, unaudit and push are checked for
 * write-off network control. Exchange-rate cells are formatted with the currency type's digits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// isInitDesk, SFORMID and strSystemFlag are shared state: they are written during
    /// initialization and filtering and read by the toolbar, operation and title handlers.
    /// </summary>
    [Description("应收应付期初界面控制通用功能控制新增插件")]
    public class ARAPInitControlBillListEdit : AbstractListPlugIn
    {
        /// <summary>
        /// 是否进入期初桌面
        /// </summary>
        bool isInitDesk = false;
        /// <summary>
        /// True when the organization's IsEndInitial parameter for the AR or AP system equals "1";
        /// it is assigned in OnInitialize.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Wraps sFormID and is filled with the bill form id in both OnInitialize and
        /// PrepareFilterParameter.
        /// </summary>
        private String SFORMID { get { return sFormID; } set { sFormID = value; } }  //获取操作的FormID
        private string sFormID = string.Empty;
        /// <summary>
        /// "AR" when the form id starts with "AR_", otherwise "AP"; it chooses the parameter
        /// category and whether AR_INITIAL or AP_INITIAL is locked against.
        /// </summary>
        private string strSystemFlag = string.Empty;
        #region AbstractListPlugIn

        /// <summary>
        ///  准备过滤条件
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Draw-open and lookup lists keep the incoming filter and desk flag untouched.
            if (BaseFunction.IsDrawOpenList(this.View) || BaseFunction.IsLookUpList(this.View))//简单查询界面不显示界面
            {
                return;
            }
            object direct = this.View.OpenParameter.GetCustomParameter("Direct");
            object objIsInitList = this.View.OpenParameter.GetCustomParameter("IsInitList");
            string sDirect = direct != null ? direct.ToString() : string.Empty;
            string sInitList = objIsInitList != null ? objIsInitList.ToString() : string.Empty;
            // Direct counts only when IsInitList isn't "0": Direct "I" with IsInitList empty sets
            // desk mode, while with IsInitList "0" the flag keeps the value set during
            // initialization.
            if (!string.IsNullOrWhiteSpace(sDirect) && !sInitList.Equals("0"))
            {
                isInitDesk = sDirect.Equals("I", StringComparison.OrdinalIgnoreCase);
            }
            // A true FISINIT on the parent model forces desk mode; a false value never clears it.
            if (this.View.ParentFormView != null && this.View.ParentFormView.Model != null && this.View.ParentFormView.Model.GetValue("FISINIT") != null)
            {
                if (Convert.ToBoolean(this.View.ParentFormView.Model.GetValue("FISINIT")))
                {
                    isInitDesk = true;
                }
            }

            this.SFORMID = this.Model.BillBusinessInfo.GetForm().Id;

            FormMetadata userParameter = FormMetaDataCache.GetCachedFormMetaData(this.Context, "ARAP_USERPARAMETER");
            if (userParameter != null)
            {
                BusinessInfo businessInfo = userParameter.BusinessInfo;
                // The cached user parameter is cleared before loading, so Load reads the stored
                // values rather than a cached copy.
                UserParamterServiceHelper.ClearCache(this.Context, businessInfo,
                this.Context.UserId, View.BillBusinessInfo.GetForm().Id, "");

                DynamicObject obj = UserParamterServiceHelper.Load(this.Context, businessInfo,
                this.Context.UserId, View.BillBusinessInfo.GetForm().Id, "UserParameter");

                // 当参数为否时，列表不显示期初单据
                if (this.SFORMID == "AP_Payable"
                    || this.SFORMID == "AR_receivable"
                    || this.SFORMID == "AR_OtherRecAble"
                    || this.SFORMID == "AP_OtherPayable"
                    )
                {
                    // Example: FShowInitBill true off the desk leaves the filter as is, so opening
                    // and normal bills both list; otherwise FISINIT='1' is appended on the desk
                    // and FISINIT='0' off it.
                    e.FilterString = (Convert.ToBoolean(obj["FShowInitBill"]) && !isInitDesk)
                        ? e.FilterString
                        : StringUtils.JoinFilterString(e.FilterString,
                            $" FISINIT ='{(isInitDesk ? '1' : '0')}' ", "AND");
                }
                //插件类型 应收结案参数比较特殊，优先按结案参数控制
                else if (this.SFORMID == "AR_RECEIVEBILL" && !isInitDesk)
                {
                    // Receipt bills off the desk follow CN_RecUserSystemParameter: a missing
                    // parameter object hides opening bills, FIsShowInit true leaves the filter
                    // alone, and false hides them.
                    FormMetadata form = MetaDataServiceHelper.GetFormMetaData(this.Context, "CN_RecUserSystemParameter");
                    DynamicObject objprmertmp = UserParamterServiceHelper.Load(this.Context, form.BusinessInfo,
                        this.Context.UserId, this.View.BillBusinessInfo.GetForm().Id, "UserParameter");
                    if (objprmertmp == null)
                    {
                        e.FilterString = StringUtils.JoinFilterString(e.FilterString,
                            $" FISINIT ='{(isInitDesk ? '1' : '0')}' ", "AND");
                        return;
                    }
                    if (Convert.ToBoolean(objprmertmp["FIsShowInit"])) return;
                    else
                    {
                        e.FilterString = StringUtils.JoinFilterString(e.FilterString,
                            $" FISINIT ='{(isInitDesk ? '1' : '0')}' ", "AND");
                    }
                }
                else if (this.SFORMID == "AP_PAYBILL" && !isInitDesk)
                {
                    // Payment bills off the desk use the same three cases, read from
                    // CN_PayUserSystemParameter.
                    FormMetadata form = MetaDataServiceHelper.GetFormMetaData(this.Context, "CN_PayUserSystemParameter");
                    DynamicObject objprmertmp = UserParamterServiceHelper.Load(this.Context, form.BusinessInfo,
                        this.Context.UserId, this.View.BillBusinessInfo.GetForm().Id, "UserParameter");
                    if (objprmertmp == null)
                    {
                        e.FilterString = StringUtils.JoinFilterString(e.FilterString,
                            $" FISINIT ='{(isInitDesk ? '1' : '0')}' ", "AND");
                        return;
                    }
                    if (Convert.ToBoolean(objprmertmp["FIsShowInit"])) return;
                    else
                    {
                        e.FilterString = StringUtils.JoinFilterString(e.FilterString,
                            $" FISINIT ='{(isInitDesk ? '1' : '0')}' ", "AND");
                    }
                }
                else
                {
                    // Reached by every other form and by receipt or payment bills on the desk, so
                    // the list shows only bills whose FISINIT matches the desk mode.
                    e.FilterString = StringUtils.JoinFilterString(e.FilterString, $" FISINIT ='{(isInitDesk ? '1' : '0')}' ", "AND");
                }
            }
        }

        /// <summary>
        /// 绑定数据之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            if (isInitDesk)
            {
                BarItemControl barItem = null;
                // 期初单据界面类型
                List<string> listInitBill = new List<string> { "AP_PAYBILL", "AP_REFUNDBILL", "AR_RECEIVEBILL", "AR_REFUNDBILL" };
                // 期初单列界面类型
                List<string> listInit = new List<string> { "AP_Payable", "AP_OtherPayable", "AR_receivable", "AR_OtherRecAble" };
                // Example: AP_PAYBILL looks up VoucherGenerateService and AP_Payable looks up
                // tbVoucherGenerate; a form in neither list finds no button and nothing is hidden.
                if (listInitBill.Contains(SFORMID))
                {
                    barItem = this.View.GetMainBarItem("VoucherGenerateService");
                }
                else if (listInit.Contains(SFORMID))
                {
                    barItem = this.View.GetMainBarItem("tbVoucherGenerate");
                }
                if (barItem != null)
                {
                    // The button is both disabled and hidden, so it can't be used from the desk
                    // list.
                    barItem.Enabled = false;
                    barItem.Visible = false;
                }
            }

        }

        /// <summary>
        /// 表单初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.SFORMID = this.Model.BillBusinessInfo.GetForm().Id;
            // Example: "AR_receivable" gives "AR"; "AP_PAYBILL", or any id not starting with
            // "AR_", gives "AP".
            strSystemFlag = this.SFORMID.StartsWith("AR_") ? "AR" : "AP";
            this.isInit = CommonServiceHelper.GetParamterByCtgOrgAcct(Context, strSystemFlag, 0, this.Context.CurrentOrganizationInfo.ID, "IsEndInitial") == "1";
            object direct = this.View.OpenParameter.GetCustomParameter("Direct");
            // SFORMID must already be set because SetTitles reads it; for non-receipt forms a
            // non-empty parent Direct, applied second, overrides the view's own value.
            SetTitlesByParameter(direct);
            if (!ObjectUtils.IsNullOrEmpty(this.View.ParentFormView))
            {
                object direct1 = this.View.ParentFormView.OpenParameter.GetCustomParameter("Direct");
                SetTitlesByParameter(direct1);
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // The key is upper-cased once, so all the comparisons below use upper-case literals.
            string opKey = e.Operation.FormOperation.Operation.ToUpperInvariant();
            //期初桌面修改标题
            if (isInitDesk)
            {
                // 新增保存提交暂存控制
                if (opKey.Equals("NEW") || opKey.Equals("SAVE") || opKey.Equals("DRAFT"))
                {
                    // The bill's own metadata and the matching initial form's metadata go to the
                    // network-control check together.
                    FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, this.SFORMID, true);
                    List<FormMetadata> metaList = new List<FormMetadata>();
                    if (strSystemFlag == "AR")
                    {
                        metaList.Add((FormMetadata)MetaDataServiceHelper.Load(this.Context, "AR_INITIAL", true));

                    }
                    else
                    {
                        metaList.Add((FormMetadata)MetaDataServiceHelper.Load(this.Context, "AP_INITIAL", true));
                    }
                    NetworkCtrlResult result = NetControlServiceHelper.GetMutexFormNetCtlResult(this.Context,
                        meta, metaList);
                    // When the check can't start, the message is shown and the operation
                    // cancelled; the result is committed on both the failing and the passing path.
                    if (!result.StartSuccess)
                    {
                        this.View.ShowWarnningMessage(result.Message);
                        NetControlServiceHelper.CommitNetCtrl(this.Context, result);
                        e.Cancel = true;
                        return;
                    }
                    NetControlServiceHelper.CommitNetCtrl(this.Context, result);
                }
            }
            //功能性操作
            if (opKey.Equals("AUDIT") || opKey.Equals("UNAUDIT")
                || opKey.Contains("PUSH"))
            {
                // Operation keys containing "PUSH" anywhere also reach here; without selected ids
                // no check is made.
                if (e.Ids != null)
                {
                    // 判断是否能退出期初桌面
                    string strMessage = "";
                    // 界面匹配列表
                    string strFormIdMap = this.Model.BillBusinessInfo.GetForm().Id == "AR_receivable"
                        ? "T_AR_RECEIVABLE"
                        : this.Model.BillBusinessInfo.GetForm().Id == "AP_Payable"
                            ? "T_AP_PAYABLE"
                            : this.Model.BillBusinessInfo.GetForm().Id == "AR_OtherRecAble"
                                ? "T_AR_OTHERRECABLE"
                                : this.Model.BillBusinessInfo.GetForm().Id == "AP_OtherPayable" ? "T_AP_OTHERPAYABLE" : "";
                    // A false result from the helper comes with a message in strMessage, which is
                    // shown as an error before the operation is cancelled.
                    if (!string.IsNullOrWhiteSpace(strFormIdMap) && !BaseFunction.CheckWriteOffNetControl(this.Context, strFormIdMap, e.Ids, this.Model.BillBusinessInfo.GetForm().Id, out strMessage))
                    {
                        this.View.ShowErrMessage(strMessage);
                        e.Cancel = true;
                        return;
                    }

                }
            }

        }

        /// <summary>
        /// Receipt bills enter desk mode only on "I". Other forms accept any non-empty Direct,
        /// store it back (as "I" when it was "I"), and set desk mode only when the value was "I". A null or blank value
        /// leaves the title and flag unchanged.
        /// </summary>
        private void SetTitlesByParameter(object obj)
        {
            if (obj != null)
            {
                string sDirect = obj.ToString();
                //收款单据单独处理
                if (StringUtils.EqualsIgnoreCase(this.Model.BillBusinessInfo.GetForm().Id, "AR_RECEIVEBILL"))
                {
                    if (StringUtils.EqualsIgnoreCase(sDirect, "I"))
                    {
                        View.OpenParameter.SetCustomParameter("Direct", "I");
                        isInitDesk = true;

                        SetTitles();
                    }
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(sDirect))
                    {
                        View.OpenParameter.SetCustomParameter("Direct", sDirect.Equals("I", StringComparison.OrdinalIgnoreCase) ? "I" : sDirect);
                        isInitDesk = sDirect.Equals("I", StringComparison.OrdinalIgnoreCase);

                        SetTitles();
                    }
                }
            }
        }

        private void SetTitles()
        {
            // With no form id the titles are left as they are.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.SFORMID))
            {
                return;
            }
            //增加期初抬头
            string title = isInitDesk ? ResManager.LoadKDString("期初", "003192000009348", SubSystemType.FIN) + BaseFunction.HaveInitFormInfos[this.SFORMID]
                                      : BaseFunction.HaveInitFormInfos[this.SFORMID];
            // The title is the HaveInitFormInfos entry for the form, prefixed with the localized
            // "期初" text on the desk; it is wrapped in the user's locale and set as both the form
            // title and the inner list title.
            LocaleValue value = new LocaleValue(title, this.Context.UserLocale.LCID);
            this.View.SetFormTitle(value);

            //修改列表最上方动态列表的名字
            this.View.SetInnerTitle(value);

        }
        #endregion

        /// <summary>
        /// 列表格式化单元格内容
        /// </summary>
        /// <param name="args"></param>
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // Only the FEXCHANGERATE column is reformatted; other cells keep the base formatting.
            base.FormatCellValue(args);
            // 应收单，应付单，其他应收单，其他应付单：列表上“汇率”和“结算汇率”取值用“外币对应的汇率精度设置”
            if (args.Header.FieldName.ToUpperInvariant() == "FEXCHANGERATE")
            {
                // 外币对应的汇率精度设置
                DynamicObject objRate = args.DataRow["FEXCHANGETYPE_Ref"] as DynamicObject;
                if (objRate != null)
                {
                    // Precision comes from the row's exchange-type reference; a row without that
                    // reference keeps the default format.
                    string strDigits = objRate["Digits"].ToString();
                    if (!string.IsNullOrWhiteSpace(strDigits))
                    {
                        short idigits = 10;
                        // Example: Digits "6" makes GetAmountValueWithScale format the rate with
                        // scale 6.
                        short.TryParse(strDigits, out idigits);
                        // Null cell values are left unformatted.
                        if (args.Value != null)
                        {
                            //数值格式化
                            args.FormateValue = FINCommonFunc.GetAmountValueWithScale(args.Value, idigits);
                        }
                    }
                }
            }
        }
    }
}
