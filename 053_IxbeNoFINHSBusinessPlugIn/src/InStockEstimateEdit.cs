/*
 * Lets a user edit estimated prices and amounts of inventory bill rows for one accounting system,
 * organization, policy and period, and write them back to the source bills. A filter from a saved
 * scheme, the workbench or a modal form drives SetDataByFilter, which fixes periods, locks and
 * network control, then rebinds the grid. Edits come from typing, Excel import, price imports and
 * an expense dialog. Per-row expense lines live in DictExpense, keyed by zero-based row index,
 * until the next rebind. Saving runs under a mutex network control and rebinds the grid on
 * success.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.FIN.HS.Business.PlugIn {
    /// <summary>
    /// 存货暂估维护插件
    /// </summary>
    public class InStockEstimateEdit : AbstractDynamicFormPlugIn {
        /// <summary>
        /// Localized display name of the save operation. GetOperation wraps it with operID and
        /// operNumber into the FormOperation that is checked for mutex network control before
        /// saving. GetNetMutex declares a local of the same name, which hides this field inside
        /// that method.
        /// </summary>
        private string operName = ResManager.LoadKDString("保存", "003043000000283", SubSystemType.FIN, new object[0]);
        #region 常量
        /// <summary>
        /// Field keys of the header and the entry. BeforeF7Select compares them with the uppercased
        /// key of the event, so any key tested there must already be uppercase, as the accounting
        /// system and organization keys are. BeforeUpdateValue uppercases both sides instead.
        /// </summary>
        private const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        private const string FACCTGORGID = "FACCTGORGID";
        private const string FACCTPOLICYID = "FACCTPOLICYID";
        private const string FPERIOD = "FPERIOD";
        private const string FCURRENCYID = "FCURRENCYID";
        private const string FExchangeTypeId = "FExchangeTypeId";
        private const string FExchangeRate = "FExchangeRate";
        private const string FBILLTYPEID = "FBILLTYPEID";
        private const string FBILLFORMID = "FBILLFORMID";
        private const string FBILLIDKEY = "FBILLIDKEY";
        private const string FBILLNO = "FBILLNO";
        private const string FBILLENTRYID = "FBILLENTRYID";
        private const string FMATERIALID = "FMATERIALID";
        private const string FLOTNO = "FLOTNO";
        private const string FASSIPROPERTYID = "FASSIPROPERTYID";
        private const string FUNITID = "FUNITID";
        private const string FBASEQTY = "FBASEQTY";
        private const string FPrice = "FPrice";
        private const string FAmount = "FAmount";
        private const string FAmount_LC = "FAmount_LC";
        private const string FACCTGRANGEID = "FACCTGRANGEID";
        private const string FOWNERID = "FOWNERID";
        private const string FSTOCKORGID = "FSTOCKORGID";
        private const string FSTOCKID = "FSTOCKID";
        private const string FSTOCKPLACEID = "FSTOCKPLACEID";
        private const string FBILLDATE = "FBILLDATE";
        private const string FSUPPLIERID = "FSUPPLIERID";
        private const string FBOMNO = "FBOMNO";
        private const string FLOTNUM = "FLOTNUM";
        private const string FPLANNO = "FPLANNO";
        private const string FSEQUENCENO = "FSEQUENCENO";
        private const string FPROJECTNO = "FPROJECTNO";
        private const string FGiveAway = "FGiveAway";
        private const string FEntity = "FEntity";
        private const string FSETCURRENCYID = "FSETCURRENCYID";
        private const string FTotalExpAmount = "FTotalExpAmount";
        /// <summary>
        /// Dictionary key under which each DictExpense entry holds its expense-line collection. The
        /// expense helpers and MaintainExpense use the same literal text, so the constant and those
        /// literals must stay identical.
        /// </summary>
        private const string ExpenDynamicObject = "ExpenDynamicObject";
        #endregion

        #region 网控
        // 网控操作编码
        private const string operNumber = "Save";
        // 锁标记
        private const string FLockTag = "FLockTag";
        // 网控结果
        private NetworkCtrlResult networkCtrl;
        // 网控用到的唯一标识
        private string netCtrlString;
        //当前期间晚于系统当前年期
        private bool isNowOrFuture;
        //操作范围跟上操作的网控互斥
        private bool isNetConflict;
        /// <summary>
        /// 是否发生了分录块粘贴
        /// </summary>
        private bool isBlockPast = false;

        /// <summary>
        /// Rounding mode of the local currency, set by BindPerporty. Imports and saving combine it
        /// with DictParams amountDecimal when they round amounts, so it only has meaning once a
        /// currency has been bound.
        /// </summary>
        public BOSEnums.Enu_RoundType RoundType { get; set; }

        #endregion
        #region 变量
        /// <summary>
        /// Fixed operation id that GetOperation places in the FormOperation used for the save mutex
        /// check. It must stay constant so that repeated saves are described as the same operation.
        /// </summary>
        private const string operID = "e5b87de1b9714223b16c18d315fd1d67";

        private List<NetworkCtrlResult> lstResult = new List<NetworkCtrlResult>();


        /// <summary>
        /// Passed to UpdateSourceBillData on every save. Only the price import with key "6" sets
        /// it, and only when rows were updated. Nothing in this class sets it back to false
        /// afterwards.
        /// </summary>
        protected bool IsOrgSettle = false; //是否跨库组织进行结算单价确认

        //用来存放“维护费用”按钮
        protected Dictionary<int, Object> DictExpense = new Dictionary<int, Object>();

        //用来存放通过其他方式要传入的参数例如通过过滤传入的会计体系、账簿、单据类型，以及可能通过点击维护费用传入的参数
        public Dictionary<string, Object> DictParams = new Dictionary<string, Object>();

        //辅助属性字段
        Dictionary<Int64, String> assipropIdToName = new Dictionary<Int64, String>();
        //仓位字段
        Dictionary<Int64, String> _stockLocIdToName = new Dictionary<long, string>();

        #endregion
        //当前会计体系ID
        protected FilterParameter CurFilterParam;
        /// <summary>
        /// Dimension ids resolved during AfterCreateNewData, from the parent view or from defaults,
        /// and handed to the first OpenFilter. Once a filter is applied, code reads the header
        /// through AcctSysID, AcctOrgID and AcctPolicyID instead.
        /// </summary>
        protected Int64 acctOrgId;
        protected Int64 acctSystemId;
        protected Int64 acctPolicyId;//会计政策ID
        protected Int64 currencyId;//本位币

        //当前年、当前期间
        protected Int32 CurrYear, CurrPeriod;

        /// <summary>
        /// Year and period chosen in the filter. They are compared with CurrYear and CurrPeriod to
        /// lock past periods, to decide whether network control applies, and to decide whether save
        /// runs the checkout and accounting conflict checks.
        /// </summary>
        protected Int32 selectedYear, selectedPeriod;

        //用来做账簿集合过滤
        List<Int64> _acctBookIdList = new List<long>();

        /// <summary>
        /// Column names for expense id and expense amount in import rows. The two price import
        /// paths set them to different names before calling UpdateEntityByRow. GetEntryRowAmount
        /// and GetEntryRowExpenseObj read rows only through these fields, so they must be set
        /// first.
        /// </summary>
        string FEXPENSEID = "FEXPENSEID";
        string FEXPAmount = "FExpenseAmt";

        /// <summary>
        /// Export rows from the last GetDataTable call, replaced on each filter and after each
        /// successful save. BindExportData rewrites their assist property and stock location
        /// columns into display text before handing them to the export.
        /// </summary>
        DynamicObjectCollection dyColExport;

        /// <summary>
        /// Business bill type passed by the parent view. It is only used when the form is opened
        /// from the calculator, where an empty value falls back to STK_InStock in
        /// OpenFilterByNextEntryScheme.
        /// </summary>
        String strDefBillTypeId = string.Empty;

        // 费用项目基础资料元数据
        private FormMetadata _baseExpForm;
        // 费用明细分录类型
        private DynamicObjectType _expObjType;
        /// <summary>
        /// Service provider captured in OnInitializeService. OpenFilterByNextEntryScheme needs it
        /// to load the saved filter scheme, so it must be set before AfterCreateModelData runs.
        /// </summary>
        private IResourceServiceProvider _serviceProvider;
        // 是否来自工作台
        private bool isFromWorkbench;
        // 用户选择显示的列
        private List<ColumnField> lstColumnInfo;

        /// <summary>
        /// Runs the view-only license check with the caption of the form before the base class
        /// opens it.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e) {
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        /// <summary>
        /// Supplies list filters for two lookups. The accounting system lookup shows only audited,
        /// enabled systems. The accounting organization lookup shows only audited, enabled
        /// organizations that appear as main organization, with account type '1', in an audited,
        /// enabled entry of the system chosen in the header. Every other field gets no filter.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e) {
            base.BeforeF7Select(e);
            var filter = new StringBuilder();
            if (e.FieldKey.ToUpperInvariant() == InStockEstimateEdit.FACCTGSYSTEMID) {
                // 过滤核算体系的过滤条件：已审核，已启用
                filter.Append(" FDOCUMENTSTATUS = 'C' AND  FFORBIDSTATUS = 'A' ");
            } else
                if (e.FieldKey.ToUpperInvariant() == InStockEstimateEdit.FACCTGORGID) {
                // 过滤核算组织的过滤条件：集团->主组织(只有具有核算权限且审核、启用状态的组织才能选中)
                // 【拆分】 核算组织需要判断是否是核算组织
                DynamicObject sysId = (DynamicObject)this.View.Model.GetValue(InStockEstimateEdit.FACCTGSYSTEMID);
                // Without a chosen system the organization filter cannot be built, so the handler
                // returns after the notice without setting a filter or cancelling the event.
                if(sysId == null) {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN), MessageBoxType.Notice);
                    return;
                }
                // The id is inserted into the SQL text as a number by AppendFormat, so it is
                // converted to Int64 first.
                long acctsystemId = Convert.ToInt64(sysId["Id"]);
                filter.AppendLine(" FDOCUMENTSTATUS = 'C' AND  FFORBIDSTATUS = 'A' ");
                filter.AppendFormat(" and exists ( select 1 from {0} a inner join {1} b on a.FACCTSYSTEMID=b.FACCTSYSTEMID",
                    "T_ORG_ACCOUNTSYSTEM", "T_ORG_ACCTSYSENTRY");
                filter.AppendFormat(" where a.FDOCUMENTSTATUS = 'C' AND a.FFORBIDSTATUS = 'A' and  FOrgID=b.FMAINORGID and b.FACOUNTTYPE='1' and a.FACCTSYSTEMID ={0} )",
                    acctsystemId);
            }
            // Only the fields handled above write a filter. For every other lookup the existing
            // filter of the event is left untouched.
            if(!string.IsNullOrEmpty(filter.ToString())) {
                e.ListFilterParameter.Filter = filter.ToString();
            }
        }

        /// <summary>
        /// Rejects negative prices. For amounts, the implied price is amount divided by base
        /// quantity: amount -50 with quantity 10 gives -5 and is cancelled, while amount -50 with
        /// quantity -10 gives 5 and is accepted. The amount's sign must therefore match the
        /// quantity's.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e) {
            base.BeforeUpdateValue(e);
            if(e.Key.ToUpperInvariant() == InStockEstimateEdit.FAmount.ToUpperInvariant()) {
                var tempQty = new decimal(0);
                object tmpValQty = this.View.Model.GetValue(InStockEstimateEdit.FBASEQTY, e.Row);
                if(tmpValQty != null && !string.IsNullOrWhiteSpace(tmpValQty.ToString()))
                    tempQty = Convert.ToDecimal(this.View.Model.GetValue(InStockEstimateEdit.FBASEQTY, e.Row));
                // With a zero or blank quantity no price can be derived, so any amount is
                // accepted. This also keeps the division from hitting zero.
                if(tempQty != new decimal(0)) {
                    object tmpValAmount = e.Value;
                    decimal tempPrice = 0;
                    if(tmpValAmount != null && !string.IsNullOrWhiteSpace(tmpValAmount.ToString()))
                        tempPrice = Convert.ToDecimal(e.Value) / tempQty;
                    if(tempPrice < new decimal(0)) {
                        e.Cancel = true;
                    }
                }
            }

            // A typed price is checked directly: -0.01 is cancelled, while 0 and blank are
            // accepted.
            if(e.Key.ToUpperInvariant() == InStockEstimateEdit.FPrice.ToUpperInvariant()) {
                object tmpValPrice = e.Value;
                if(tmpValPrice != null && !string.IsNullOrWhiteSpace(tmpValPrice.ToString())) {
                    decimal tempPrice1 = Convert.ToDecimal(e.Value);
                    if(tempPrice1 < new decimal(0)) {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the per-form state so each new data package starts clean. It then takes
        /// dimensions and launch flags from the parent view and fills any missing dimension from
        /// system defaults. It also loads the expense metadata the imports use and seeds DictParams
        /// for the STK_InStock bill form.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e) {
            base.AfterCreateNewData(e);
            acctOrgId = 0;
            acctSystemId = 0;
            acctPolicyId = 0;
            currencyId = 0;
            strDefBillTypeId = string.Empty;
            bIsFromOutCal = false;
            this.isFromWorkbench = false;
            // 获取核算体系、核算组织、会计政策默认值（外部页面传递而来的参数）
            var curView = this.View.ParentFormView;
            if(curView != null) {
                // The out arguments are the fields themselves. A value of zero here means the
                // parent view supplied nothing usable, and the defaults below apply.
                GetAcctParameterFromOtherView(out acctSystemId, out acctOrgId, out acctPolicyId);
                
                // 从核算器跳转过来的，业务单据类型为空，则默认采购入库单
                object customData = curView.OpenParameter.GetCustomParameter("defBillTypeId");
                if(customData != null) {
                    strDefBillTypeId = customData.ToString();
                }
                customData = curView.OpenParameter.GetCustomParameter("isFromOutCal");
                if(customData != null) {
                    bIsFromOutCal = Convert.ToBoolean(customData);
                }
                // 是否来自工作台
                this.isFromWorkbench = this.View.OpenParameter.GetCustomParameter<Boolean>("isFromWorkbench", false);
            }

            // The organization is resolved first because the default policy lookup below needs
            // both the organization and the system.
            if(acctOrgId == 0) {
                acctOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.View.Context.CurrentOrganizationInfo.ID);
            }

            if(acctSystemId == 0) {
                acctSystemId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            }

            if(acctPolicyId == 0) {
                acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgId, acctSystemId);
            }
            // _expObjType is the row type of the expense-detail entry. Expense lines built by
            // Excel import and price import are created from it, so it must be loaded before
            // either runs.
            FormMetadata expFormMetadata = MetaDataServiceHelper.Load(this.Context, "HS_INSTOCKESTIMATE_EXPENSE", true) as FormMetadata;
            Entity mainExpEntity = expFormMetadata.BusinessInfo.GetEntity("FExpEntity");
            this._expObjType = mainExpEntity.DynamicObjectType;

            // Expense item metadata. Its object type is used to load full expense item records by
            // id when import rows are turned into expense lines.
            this._baseExpForm = MetaDataServiceHelper.Load(this.Context, "BD_Expense", true) as FormMetadata;           

            // The currency of the policy decides RoundType inside BindPerporty.
            long defCurrencyId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(Context, acctPolicyId);

            // 第一步：默认初始化参数
            DictParams = BindPerporty(acctSystemId, acctOrgId, acctPolicyId, CurrYear, CurrPeriod, defCurrencyId, "STK_InStock");

        }

        /// <summary>
        /// 适用于核算维度有默认值的情形
        /// </summary>
        public override void AfterBindData(EventArgs e) {
            base.AfterBindData(e);
            // Hands the accounting system and organization field keys to the shared locking helper
            // after every data bind.
            IxbeNo.FIN.Core.Util.FinUtil.FINStdLockField(View, new string[] { InStockEstimateEdit.FACCTGSYSTEMID, InStockEstimateEdit.FACCTGORGID });
        }

        /// <summary>
        /// 界面数据创建后打开过滤，加载数据
        /// </summary>
        public override void AfterCreateModelData(EventArgs e) {
            // Runs after the model exists, so the filter can either apply a saved scheme or
            // workbench filter at once or show the modal filter form. Both paths end in
            // SetDataByFilter.
            base.AfterCreateModelData(e);
            // 第一种情况：如果是第一次加载核算维度发生了变化
            // 第二种情况：初次进入页面
            OpenFilter(acctSystemId, acctOrgId, acctPolicyId, strDefBillTypeId, bIsFromOutCal);
        }

        /// <summary>
        /// 300449  【K3 V15.2 】暂估处理-【错误日志】-【跳转】-错误描述调整
        /// </summary>
        /// <returns></returns>
        private bool IsParameterFromErrorLogView() {
            // True when the parent view passes a non-blank FromErrorLog parameter. This selects
            // which of the two parameter readers below is used, since the error log passes whole
            // objects instead of plain ids.
            var curView = this.View.ParentFormView;
            var flag = false;
            if(curView != null) {
                object customDataForErrLog = curView.OpenParameter.GetCustomParameter("FromErrorLog");
                if(customDataForErrLog != null && !string.IsNullOrWhiteSpace(customDataForErrLog.ToString())) {
                    flag = true;
                }
            }
            return flag;
        }
        /// <summary>
        /// 获取外部页面传入的核算维度
        /// </summary>
        private void GetAcctParameterFromOtherView(out Int64 acctSystemId, out Int64 acctOrgId, out Int64 acctPolicyId) {
            // Zero marks a missing value; AfterCreateNewData replaces each zero with a system
            // default.
            acctSystemId = 0;
            acctOrgId = 0;
            acctPolicyId = 0;
            var curView = this.View.ParentFormView;
            bool flag = IsParameterFromErrorLogView();
            if(flag) {
                // 300449  【K3 V15.2 】暂估处理-【错误日志】-【跳转】-错误描述调整
                // 由于错误日志需要点击转到传递的参数有所不一样，这里将其区分
                GetAcctParameterFromErrorLogView(out acctSystemId, out acctOrgId, out acctPolicyId);
                return;
            }
            GetAcctParameterFromNoErrorLogView(out acctSystemId, out acctOrgId, out acctPolicyId);
        }
        /// <summary>
        /// 300449  【K3 V15.2 】暂估处理-【错误日志】-【跳转】-错误描述调整
        /// 根据错误日志跳转设置核算组织、会计核算体系、会计政策
        /// 错误日志的跳转是以查询条件来跳转的
        /// </summary>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        private void GetAcctParameterFromErrorLogView(out Int64 acctSystemId, out Int64 acctOrgId, out Int64 acctPolicyId) {
            // In this path each parameter is expected to be a DynamicObject whose Id holds the
            // key. A missing parameter leaves that id at zero.
            acctSystemId = 0;
            acctOrgId = 0;
            acctPolicyId = 0;
            var curView = this.View.ParentFormView;
            if(curView != null) {
                // 核算体系
                object customDataSysId = curView.OpenParameter.GetCustomParameter("acctSystemID");
                if(customDataSysId != null) {
                    Int64.TryParse(((DynamicObject)customDataSysId)["Id"].ToString(), out acctSystemId);
                }
                // 核算组织
                object customDataOrgId = curView.OpenParameter.GetCustomParameter("finOrgID");
                if(customDataOrgId != null) {
                    Int64.TryParse(((DynamicObject)customDataOrgId)["Id"].ToString(), out acctOrgId);
                }
                // 会计政策
                object customDataPolicyId = curView.OpenParameter.GetCustomParameter("acctPolicyId");
                if(customDataPolicyId != null) {
                    Int64.TryParse(((DynamicObject)customDataPolicyId)["Id"].ToString(), out acctPolicyId);
                }
            }
        }
        /// <summary>
        /// 300449  【K3 V15.2 】暂估处理-【错误日志】-【跳转】-错误描述调整
        /// </summary>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        private void GetAcctParameterFromNoErrorLogView(out Int64 acctSystemId, out Int64 acctOrgId, out Int64 acctPolicyId) {
            // Here each parameter is parsed from its text. A missing or non-numeric value leaves
            // zero, because TryParse writes zero on failure.
            acctSystemId = 0;
            acctOrgId = 0;
            acctPolicyId = 0;
            var curView = this.View.ParentFormView;
            if(curView != null) {
                // 核算体系
                object customDataSysId = curView.OpenParameter.GetCustomParameter("acctSystemID");
                if(customDataSysId != null) {
                    Int64.TryParse(customDataSysId.ToString(), out acctSystemId);
                }
                // 核算组织
                object customDataOrgId = curView.OpenParameter.GetCustomParameter("finOrgID");
                if(customDataOrgId != null) {
                    Int64.TryParse(customDataOrgId.ToString(), out acctOrgId);
                }
                // 会计政策
                object customDataPolicyId = curView.OpenParameter.GetCustomParameter("acctPolicyId");
                if(customDataPolicyId != null) {
                    Int64.TryParse(customDataPolicyId.ToString(), out acctPolicyId);
                }
            }
        }

        #region 分录操作：引入费用、查看、引出模板

        /// <summary>
        /// Handles toolbar buttons. Save, both price imports and expense maintenance first pass the
        /// permission check and stop after its notice. View opens the source bill of the current
        /// row. Filter reopens the modal filter with the dimensions kept in DictParams.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e) {
            string barItemKey = e.BarItemKey.ToUpperInvariant();
            // 300449  【K3 V15.2 】暂估处理-【错误日志】-【跳转】-错误描述调整
            // 如果发生过分录块粘贴，先移除空行
            if(isBlockPast) {
                // The flag is cleared before cleanup, so empty-row removal runs once per paste, on
                // the first toolbar click after FireEntityBlockPasting set it.
                isBlockPast = false;
                var entity = View.Model.BusinessInfo.GetEntity(FEntity);
                var data = this.Model.GetEntityDataObject(entity);
                // BILLENTRYID is passed as the key for judging rows empty. The grid is then
                // refreshed so the handler below sees the cleaned rows.
                CommonBusinessUtils.RemoveEmptyRowOnDynamicObjs(data, "BILLENTRYID");
                this.View.UpdateView(FEntity);
            }

            switch(barItemKey) {
                case "TBVIEW":
                    ShowBill();
                    break;
                case "TBFILTER": {
                        // 点击过滤直接带出系统的核算体系
                        if(DictParams != null && DictParams.Count > 0) {
                            // bClickFilter set to true skips the saved scheme and always shows the
                            // filter form. No default bill type or calculator flag is passed on
                            // this path.
                            var tmpAcctSystemId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTGSYSTEMID]);
                            var tmpAcctOrgId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTGORGID]);
                            var tmpAcctPolicyId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTPOLICYID]);
                            // 第三步：带出默认的过滤条件
                            OpenFilter(tmpAcctSystemId, tmpAcctOrgId, tmpAcctPolicyId, "", false, true);
                        }
                    }
                    break;
                case "TBSAVE":
                    if(!IsPermissionAuthored()) {
                        return;
                    }
                    // Saving does its period, conflict and mutex checks inside this call before
                    // touching any data.
                    DoActionUnderNetworkControl();
                    break;
                //处理引入暂估价,单据类型有变化时处理
                case "TBIMPORT":
                    if(!IsPermissionAuthored()) {
                        return;
                    }
                    ImportOtherPrice();
                    break;
                case "TBIMPORTBYACCTSYS":
                    if(!IsPermissionAuthored()) {
                        return;
                    }
                    ImportByAcctSystem();
                    break;
                case "TBEXPENSE":
                    if(!IsPermissionAuthored()) {
                        return;
                    }
                    // 维护费用明细
                    MaintainExpense();
                    break;
            }
        }

        /// <summary>
        /// 引出
        /// </summary>
        public override void BeforeExportData(BeforeExportDataArgs e) {
            // Supplies the export with headers and rows built by BindExportData. The data source
            // is null when no filter has loaded export rows yet.
            base.BeforeExportData(e);
            List<ExcelField> lstExcelHeaders = new List<ExcelField>();
            // 加载分录行数据
            var metaForm = MetaDataServiceHelper.Load(Context, View.OpenParameter.FormId, true) as FormMetadata;
            metaForm.BusinessInfo.GetDynamicObjectType();
            
            var dyOriCol = BindExportData(out lstExcelHeaders);

            e.DataSource = dyOriCol;
            e.Headers = lstExcelHeaders;

        }

        /// <summary>
        /// 绑定引出数据
        /// </summary>
        private List<DynamicObject> BindExportData(out List<ExcelField> excField) {
            // Builds headers whose columns depend on the policy. Without expense-item costing,
            // price and amount columns are exported; with it, expense code, name and amount
            // columns are exported instead. The giveaway column is added only for STK_InStock and
            // PUR_MRB. Row values come from dyColExport, not from the grid, so unsaved grid edits
            // are not exported.
            excField = new List<ExcelField>();
            // 增加标题对应的字段信息
            string fieldName = string.Empty;
            string caption = string.Empty;
            // AcctPolicyID reads the header field, so the costing mode follows the dimensions of
            // the last applied filter.
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);

            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("单据编号", "003043000010687", SubSystemType.FIN), FieldName = "FBILLNO" });//单据编号
            if ((DictParams["BillForm"].ToString() == "STK_InStock") || (DictParams["BillForm"].ToString() == "PUR_MRB")) {
                excField.Add(new ExcelField { Caption = ResManager.LoadKDString("是否赠品", "003043000010688", SubSystemType.FIN), FieldName = "FGIVEAWAY" });//是否赠品
            }

            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("单据行号", "003043000010750", SubSystemType.FIN), FieldName = "FBillSeq" });//单据行号
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("物料编码", "003043000010690", SubSystemType.FIN), FieldName = "FMATERIALNUM" });//物料编码
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("物料名称", "003043000010691", SubSystemType.FIN), FieldName = "FMATERIALNAME" });//物料名称
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("物料分组", "003043000023098", SubSystemType.FIN), FieldName = "FMATERIALGROUP" });//物料分组
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FIN), FieldName = "FMATTYPE" });//存货类别
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("规格型号", "003043000010692", SubSystemType.FIN), FieldName = "FMODEL" });//规格型号
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("批号", "003043000010693", SubSystemType.FIN), FieldName = "FLOTNUM" });//批号
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("辅助属性", "003043000010741", SubSystemType.FIN), FieldName = "FASSIPROPERTYID" });//辅助属性
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("BOM版本", "003043000011124", SubSystemType.FIN), FieldName = "FBOMNO" });//BOM版本
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("计划跟踪号", "003043000010742", SubSystemType.FIN), FieldName = "FPLANNO" });//计划跟踪号
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("项目编号", "003043000010744", SubSystemType.FIN), FieldName = "FPROJECTNO" });//项目编号
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("部门", "003043000020381", SubSystemType.FIN), FieldName = "FDEPTID" });//部门
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("供应商", "003198000003271", SubSystemType.FIN), FieldName = "FSUPPLIERID" });//供应商
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("基本单位", "003043000010695", SubSystemType.FIN), FieldName = "FUNITID" });//基本单位
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("基本单位数量", "003043000010696", SubSystemType.FIN), FieldName = "FBASEQTY", ColumnType = Type.GetType("System.Decimal") });//基本单位数量
            if (!isCost) {
                excField.Add(new ExcelField { Caption = ResManager.LoadKDString("单价", "003043000010697", SubSystemType.FIN), FieldName = "FPrice", ColumnType = Type.GetType("System.Decimal") });//单价
                excField.Add(new ExcelField { Caption = ResManager.LoadKDString("金额", "003043000010698", SubSystemType.FIN), FieldName = "FAmount", ColumnType = Type.GetType("System.Decimal") });//金额
            }
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("核算范围编码", "003043000010699", SubSystemType.FIN), FieldName = "FACCTGRANGEID" });//核算范围编码
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("核算范围名称", "003043000010700", SubSystemType.FIN), FieldName = "FACCTGRANGENAME" });//核算范围名称
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("货主", "003043000000373", SubSystemType.FIN), FieldName = "FOWNERID" });//货主
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("库存组织", "003043000000367", SubSystemType.FIN), FieldName = "FSTOCKORGID" });//库存组织
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("仓库", "003043000000370", SubSystemType.FIN), FieldName = "FStockId" });//仓库
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("仓位", "003043000010701", SubSystemType.FIN), FieldName = "FSTOCKPLACEID" });//仓位
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("业务日期", "003043000010702", SubSystemType.FIN), FieldName = "FBillDate" });//业务日期
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("库存状态", "003043000010703", SubSystemType.FIN), FieldName = "FSTOCKSTATUSID" });//库存状态
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("是否已生成凭证", "003043000010704", SubSystemType.FIN), FieldName = "FISVOUCHER" });//生成凭证
            if (isCost) {
                excField.Add(new ExcelField { Caption = ResManager.LoadKDString("费用项目编码", "003043000010705", SubSystemType.FIN), FieldName = "FExpenseNo"});//费用项目编码
                excField.Add(new ExcelField { Caption = ResManager.LoadKDString("费用项目名称", "003043000010706", SubSystemType.FIN), FieldName = "FExpenseName" });//费用项目名称
                excField.Add(new ExcelField { Caption = ResManager.LoadKDString("费用项目金额", "003043000010707", SubSystemType.FIN), FieldName = "FExpenseAmt", ColumnType = Type.GetType("System.Decimal") });//费用项目金额
            }
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("核算体系", "003043000010708", SubSystemType.FIN), FieldName = "FACCTGSYSTEMID" });//核算体系
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("核算组织", "003043000010709", SubSystemType.FIN), FieldName = "FACCTGORGID" });//核算组织
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("会计政策", "003043000010710", SubSystemType.FIN), FieldName = "FACCTPOLICYID" });//会计政策
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("本位币", "003043000010711", SubSystemType.FIN), FieldName = "FCURRENCYID" });//本位币
            excField.Add(new ExcelField { Caption = ResManager.LoadKDString("汇率", "003043000010712", SubSystemType.FIN), FieldName = "FExchangeRate", ColumnType = Type.GetType("System.Decimal") });//汇率

            // No filter has loaded export rows yet.
            if(dyColExport == null) {
                return null;
            }
            // FBOMNO and FLOTNUM are headers in every export. The properties are registered on the
            // row type when the source query did not return them, which leaves their values empty.
            if(dyColExport.Count > 0 && !dyColExport[0].DynamicObjectType.Properties.ContainsKey("FBOMNO")) {
                dyColExport[0].DynamicObjectType.RegisterSimpleProperty("FBOMNO", typeof(string), (object)null, false, new object[0]);
            }
            if(dyColExport.Count > 0 && !dyColExport[0].DynamicObjectType.Properties.ContainsKey("FLOTNUM")) {
                dyColExport[0].DynamicObjectType.RegisterSimpleProperty("FLOTNUM", typeof(string), (object)null, false, new object[0]);
            }
            // Replaces raw ids with the display text collected in BindEntry. For example, an
            // assist property id mapped to "Red;L;" is exported as that text. Ids with no entry in
            // the maps keep the value returned by the query.
            for(int i = 0; i < dyColExport.Count; i++) {
                if (assipropIdToName.ContainsKey(Convert.ToInt64(dyColExport[i]["FASSIPROPERTYID_ID"])))
                {
                    dyColExport[i][FASSIPROPERTYID] = assipropIdToName[Convert.ToInt64(dyColExport[i]["FASSIPROPERTYID_ID"])];
                }
                if (_stockLocIdToName.ContainsKey(Convert.ToInt64(dyColExport[i]["FSTOCKPLACEID_ID"])))
                {
                    dyColExport[i][FSTOCKPLACEID] = _stockLocIdToName[Convert.ToInt64(dyColExport[i]["FSTOCKPLACEID_ID"])];
                }
            }
            return dyColExport?.ToList();
        }

        /// <summary>
        /// 引入前
        /// </summary>
        public override void BeforeImportData(BeforeImportDataArgs e) {
            // Validates the uploaded table, matches its rows to the grid through UpdateEntityData,
            // then enables the expense button only under expense-item costing. An empty source or
            // a missing required column returns before that toggle. A table with no rows still
            // reaches the toggle after the template message.
            base.BeforeImportData(e);
            DataTable dt = null;
            bool isValidDt = false;
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);

            // This guard ensures that Tables[0] below exists.
            if((e.DataSource == null) || (e.DataSource.Tables == null) || (e.DataSource.Tables.Count == 0)) {
                View.ShowMessage(ResManager.LoadKDString("并未找到相关数据，请查看引入源！", "003043000000535", SubSystemType.FIN), MessageBoxType.Notice);
                return;
            }
            dt = e.DataSource.Tables[0];
            int columnCount = dt.Columns.Count;
            // 拼接错误提示语句
            string msg = "";
            if (isCost)
            {
                isValidDt = this.CheckMustImportColumnsExists(isCost, dt, out msg);
            }
            else
            {
                isValidDt = this.CheckMustImportColumnsExists(isCost, dt, out msg);
            }
            if(!isValidDt) {
                View.ShowMessage(msg, MessageBoxType.Notice);
                return;
            }
            // 260211 	K3暂估引入Excel中的数据为空时，页面显示为0.28082224E-316，引入晚报错
            if (dt.Rows.Count > 0) {
                if (isCost)
                {
                    // The numeric columns are passed to the helper that turns text in scientific
                    // notation into decimals before matching. The expense amount column is
                    // included only under expense-item costing.
                    PublicFunction.ConvertScientificToDecimal(dt, new string[] { "FQTY", "FPRICE",
                    "FAMOUNT", "FEXPENSEAMT"});
                }
                else
                {
                    PublicFunction.ConvertScientificToDecimal(dt, new string[] { "FQTY", "FAMOUNT", "FPRICE"});
                }
                UpdateEntityData(dt, isCost);
            }
            else {
                View.ShowMessage(ResManager.LoadKDString("模板错误！请检查并使用正确的模板引入！", "003043000010713", SubSystemType.FIN), MessageBoxType.Notice);
            }
            if (!isCost)
            {
                this.View.GetMainBarItem("tbExpense").Enabled = false;
            }
            else {
                this.View.GetMainBarItem("tbExpense").Enabled = true;
            }
        }

        /// <summary>
        /// 判断引入表头是否包含必须需要填写的列以及可能存在的受控模式下必须存在引入的
        /// </summary>
        /// <param name="dt"></param>
        private Boolean CheckMustImportColumnsExists(bool isCost, DataTable dt, out string msg) {
            // Collects every missing column before reporting, so the user sees all of them in one
            // comma-joined message rather than one at a time.
            bool isValid = true;
            msg = "";
            var errColumns = new List<string>();
            if (isCost)
            {
                isValid = CheckIsCost(dt, errColumns);
            }
            else
            {
                isValid = CheckIsNotCost(dt, errColumns);
            }
            if (!isValid)
            {
                var strCols = string.Join(",", errColumns);
                msg = String.Format(ResManager.LoadKDString("引入模板中没有以下字段：{0}，请重新从列表中引出模板再进行引入操作！", "003043000010666", SubSystemType.FIN), strCols);
            }
            return isValid;
        }

        /// <summary>
        /// Required columns when costing is not by expense item: bill number, bill row number,
        /// material code, price and amount.
        /// </summary>
        private static bool CheckIsNotCost(DataTable dt, List<string> errColumns)
        {
            var isValid = true;
            if (!dt.Columns.Contains("FBILLNO"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【单据编号】", "003043000010714", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FBillSeq"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【单据分录号】", "003043000010715", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FMATERIALNUM"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【物料编码】", "003043000010716", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FPrice"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【单价】", "003043000010717", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FAmount"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【金额】", "003043000010718", SubSystemType.FIN));
            }
            return isValid;
        }

        /// <summary>
        /// 判断费用引入表头是否包含必须需要填写的列以及可能存在的受控模式下必须存在引入的
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="errColumns"></param>
        /// <returns></returns>
        private static bool CheckIsCost(DataTable dt, List<string> errColumns)
        {
            // Required columns under expense-item costing: bill number, bill row number, material
            // code, expense item code and expense amount. Price and amount are not required,
            // because the amount is summed from the expense lines.
            var isValid = true;
            if (!dt.Columns.Contains("FBILLNO"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【单据编号】", "003043000010714", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FBillSeq"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【单据分录号】", "003043000010715", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FMATERIALNUM"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【物料编码】", "003043000010716", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FExpenseNo"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【费用项目编码】", "003043000010671", SubSystemType.FIN));
            }
            if (!dt.Columns.Contains("FExpenseAmt"))
            {
                isValid = false;
                errColumns.Add(ResManager.LoadKDString("【费用项目金额】", "003043000010719", SubSystemType.FIN));
            }
            return isValid;
        }

        /// <summary>
        /// Matches each non-vouchered grid row with every table row that has the same trimmed bill
        /// number, bill row number and material code. Under expense-item costing each match adds
        /// one expense line; otherwise the last valid match supplies price and amount. Values go
        /// into the model inside one BeginIniti and EndIniti pair, and expense lines go into
        /// DictExpense. Messages follow a fixed order: negative price, invalid number, unknown
        /// expense code, rows not imported, then success.
        /// </summary>
        private void UpdateEntityData(DataTable dt, bool isCost) {
            // Expense lines from earlier imports or dialogs are dropped, so only this import's
            // lines remain keyed by row.
            DictExpense.Clear();
            //记录页面返回来源单据的费用项目
            DynamicObjectCollection objExp = null;
            QueryBuilderParemeter qbExp = new QueryBuilderParemeter();
            qbExp.FormId = "BD_Expense";
            qbExp.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FEXPID", "FNUMBER" });
            qbExp.FilterClauseWihtKey = "";
            // Loads every expense item id with its number once, so GetExpIdByexpNo can resolve
            // codes without a query per row.
            objExp = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qbExp);
            // 数值校验正则
            Regex r = new Regex("^(-?\\d+)(\\.\\d+)?$");
            bool isInputRight = true;
            string errStock = string.Empty;

            bool isInputExpenseRight = true;
            bool flagReturnCost = false;
            string errExpenseStock = string.Empty;
            string errNoExpenseStock = string.Empty;
            int rowNumber = 0;

            var entity = View.Model.BusinessInfo.GetEntity(FEntity);
            var dyObjCol = View.Model.GetEntityDataObject(entity);
            // Import needs rows already loaded by a filter. An empty grid shows the notice at the
            // end instead.
            if(dyObjCol != null && dyObjCol.Count > 0) {
                Dictionary<int, int> resultDict = new Dictionary<int, int> { };
                // Number of decimal places for amounts, taken from the bill form properties built
                // by BindPerporty.
                int amountDecimal = Convert.ToInt32(DictParams["amountDecimal"]);
                // Batches the SetValue calls below. Every exit inside the loop calls EndIniti
                // first, so the pair stays balanced.
                Model.BeginIniti();
                foreach(DynamicObject dyo in dyObjCol) {
                    // Every grid row gets a one-based entry starting at 0, meaning no data.
                    // Vouchered rows are never set to 1, so they also appear in the "not imported"
                    // message.
                    resultDict.Add(rowNumber + 1, 0);
                    var dyoBillno = ((dyo["BILLNO"] as object)).ToString();
                    var dyoBillSeq = ((dyo["BillSeq"] as object)).ToString();
                    var dyoMatNum = ((dyo["MATERIALNUM"] as object)).ToString();
                    // Rows whose bill already has a voucher keep their values and receive no
                    // import.
                    string flag = ((dyo["ISVOUCHER"] as object)).ToString();
                    if (flag != "1")
                    {
                        Dictionary<string, Object> dictExpense = new Dictionary<string, Object>();
                        DynamicObjectCollection objExpense = new DynamicObjectCollection(this._expObjType, null);
                        decimal sumAmount = new decimal(0);
                        decimal dTempPrice = new decimal(0);
                        if((isCost == true)) {
                            // 260538	受控模式下不能过滤物料导致数据不正确
                            bool isAdd = false;

                            foreach(DataRow dr in dt.Rows) {
                                var strBillno = dr[InStockEstimateEdit.FBILLNO].ToString();
                                var strBillSeq = dr["FBillSeq"].ToString();
                                var strMatNum = dr["FMATERIALNUM"].ToString();
                                var strExpenseNo = dr["FExpenseNo"].ToString();
                                

                                if((dyoBillno.Trim() == strBillno.Trim()) && (dyoBillSeq.Trim() == strBillSeq.Trim()) && (dyoMatNum.Trim() == strMatNum.Trim())) {
                                    // 1)费用项目金额
                                    if((!string.IsNullOrWhiteSpace(dr["FExpenseAmt"].ToString())) && (!r.IsMatch(dr["FExpenseAmt"].ToString()))) {
                                        isInputExpenseRight = false;
                                        // 260763 K3中外购入库数据引入暂估时网站异常这类错误提示优化
                                        string[] RowNo = errNoExpenseStock.Split(',');
                                        if(!RowNo.Contains<string>((rowNumber + 1).ToString()))
                                            errNoExpenseStock = errNoExpenseStock + (rowNumber + 1).ToString() + ",";
                                    } else {
                                        // 2)费用项目编码
                                        //查看数据是否存在
                                        DynamicObject objData = new DynamicObject(this._expObjType);
                                        // Blank amounts count as zero. Other amounts are rounded
                                        // with the currency rounding mode to amountDecimal places
                                        // before they are summed.
                                        decimal eam = string.IsNullOrWhiteSpace(dr["FExpenseAmt"].ToString()) ? new decimal(0) : FieldFormatterUtil.MathRound(Convert.ToDecimal(dr["FExpenseAmt"].ToString()), this.RoundType, amountDecimal);
                                        long expId = GetExpIdByexpNo(objExp, strExpenseNo);
                                        // A second line with the same expense item for one grid
                                        // row aborts the whole import. Codes that resolve to 0
                                        // never hit this check, because only nonzero ids are
                                        // added. Rows handled before this one keep the values
                                        // already written.
                                        if(objExpense.Any(R => Convert.ToInt64(R["EXPENSEID_Id"]) == expId)) {
                                            string errInfo = string.Format(ResManager.LoadKDString("列表行【{0}】对应的引入源中存在多个相同的费用项目【{1}】，引入失败！", "003043000010720", SubSystemType.FIN), (rowNumber + 1), strExpenseNo);
                                            Model.EndIniti();
                                            View.ShowMessage(errInfo, MessageBoxType.Notice);
                                            return;
                                        }
                                        // Unknown codes are collected for the "cannot be
                                        // identified" message and add no line or amount.
                                        if(expId != 0) {
                                            DynamicObject expObject = BusinessDataServiceHelper.LoadSingle(this.Context, expId, this._baseExpForm.BusinessInfo.GetDynamicObjectType());
                                            objData["EXPENSEID_Id"] = expId;
                                            objData["EXPENSEID"] = expObject;
                                            objData["EXPAmount"] = eam;
                                            objExpense.Add(objData);
                                            sumAmount = sumAmount + eam;
                                            isAdd = true;
                                        } else {
                                            string[] RowNo = errExpenseStock.Split(',');
                                            if(!RowNo.Contains<string>((rowNumber + 1).ToString()))
                                                errExpenseStock = errExpenseStock + (rowNumber + 1).ToString() + ",";
                                        }
                                        if(isAdd)
                                            resultDict[rowNumber + 1] = 1;
                                        
                                    }
                                }
                            }
                        } else {
                            // 260540   K3不启用费用项目时按单价、金额引入
                            foreach(DataRow dr in dt.Rows) {
                                //引入暂估模板中必填项：单据编号、单据行号、物料编码、单价、金额
                                var strBillno = dr[InStockEstimateEdit.FBILLNO].ToString();
                                // In non-expense mode, the price and amount columns of the table
                                // drive the row.
                                var strBillSeq = dr["FBillSeq"].ToString();
                                var strMatNum = dr["FMATERIALNUM"].ToString();

                                if((dyoBillno.Trim() == strBillno.Trim()) && (dyoBillSeq.Trim() == strBillSeq.Trim()) && (dyoMatNum.Trim() == strMatNum.Trim())) {
                                    // 1）判断单价是否为数值
                                    if((!string.IsNullOrWhiteSpace(dr[InStockEstimateEdit.FPrice].ToString())) && (!r.IsMatch(dr[InStockEstimateEdit.FPrice].ToString()))) {
                                        isInputExpenseRight = false;
                                        errNoExpenseStock = errNoExpenseStock + (rowNumber + 1).ToString() + ",";
                                    }
                                        // 2）判断金额是否为数值
                                    else if((!string.IsNullOrWhiteSpace(dr[InStockEstimateEdit.FAmount].ToString())) && (!r.IsMatch(dr[InStockEstimateEdit.FAmount].ToString()))) {
                                        isInputExpenseRight = false;
                                        string[] RowNo = errNoExpenseStock.Split(',');
                                        if(!RowNo.Contains<string>((rowNumber + 1).ToString()))
                                            errNoExpenseStock = errNoExpenseStock + (rowNumber + 1).ToString() + ",";
                                    } else {
                                        // Values of a later matching table row overwrite earlier
                                        // ones, so with duplicate rows the last valid one wins. A
                                        // blank price becomes zero, which sends the row to the
                                        // amount path below.
                                        dTempPrice = string.IsNullOrWhiteSpace(dr[InStockEstimateEdit.FPrice].ToString()) ? new decimal(0) : Convert.ToDecimal(dr[InStockEstimateEdit.FPrice].ToString());
                                        sumAmount = string.IsNullOrWhiteSpace(dr[InStockEstimateEdit.FAmount].ToString()) ? new decimal(0) : FieldFormatterUtil.MathRound(Convert.ToDecimal(dr[InStockEstimateEdit.FAmount].ToString()), this.RoundType, amountDecimal);
                                        resultDict[rowNumber + 1] = 1;
                                    }
                                }
                            }
                        }
                        // 只处理有数据引入的行
                        if(resultDict[rowNumber + 1] == 1) {
                            dictExpense.Add(ExpenDynamicObject, objExpense);
                            dictExpense.Add(FTotalExpAmount, sumAmount);
                            // Only expense-item costing stores expense lines. The zero-based row
                            // index is the key that MaintainExpense and SaveAndUpdateBill look up.
                            if(!DictExpense.Keys.Contains(rowNumber)) {
                                if(isCost)
                                    DictExpense.Add(rowNumber, dictExpense);
                            }
                            // 按单价引入时金额由单价乘数量得出
                            if(dTempPrice != new decimal(0)) {
                                Model.SetValue("FPrice", dTempPrice, rowNumber);
                                decimal tmpAmount = FieldFormatterUtil.MathRound(dTempPrice * Convert.ToDecimal(((dyo["BASEQTY"] as object)).ToString()), this.RoundType, amountDecimal);
                                Model.SetValue("FAmount", tmpAmount, rowNumber);
                            } else {
                                // Price is amount divided by quantity only when both share a sign
                                // or one is zero. Amount 100 with quantity 4 gives price 25;
                                // amount 0 passes with any quantity; quantity 0 gives price 0.
                                // Amount -100 with quantity 4 would make a negative price, so the
                                // row is listed instead.
                                if(((sumAmount >= new decimal(0)) && (Convert.ToDecimal(dyo["BASEQTY"]) >= new decimal(0))) || ((sumAmount <= new decimal(0)) && (Convert.ToDecimal(dyo["BASEQTY"]) <= new decimal(0)))) {
                                    Model.SetValue("FPrice", Convert.ToDecimal(dyo["BASEQTY"]) == new decimal(0) ? new decimal(0) : sumAmount / Convert.ToDecimal(dyo["BASEQTY"]), rowNumber);
                                    Model.SetValue("FAmount", sumAmount, rowNumber);
                                }
                                else {
                                    flagReturnCost = true;
                                    errStock += (rowNumber + 1).ToString() + ",";
                                }
                            }
                        }
                    }
                    rowNumber = rowNumber + 1;
                }
                // Closes the batch and refreshes the grid before any message, so values already
                // set stay visible even when an error message follows.
                Model.EndIniti();
                this.View.UpdateView(FEntity);
                // The character removed is the trailing comma added after each row number.
                if(flagReturnCost) {
                    errStock = errStock.Remove(errStock.Length - 1);
                    View.ShowMessage(string.Format(ResManager.LoadKDString("行号为{0}的分录行存在单价为负的情况，请重新输入！", "003043000023876", SubSystemType.FIN), errStock), MessageBoxType.Notice);
                    return;
                }
                if(isCost && !isInputRight) {
                    errStock = errStock.Remove(errStock.Length - 1);
                    View.ShowMessage(string.Format(ResManager.LoadKDString("行号为{0}的分录行费用项目编码存在非法字符，请参考费用项目重新输入！", "003043000010721", SubSystemType.FIN), errStock), MessageBoxType.Notice);
                    return;
                }
                // One message covers both modes, worded either for expense amounts or for price
                // and amount.
                if(!isInputExpenseRight) {
                    errNoExpenseStock = errNoExpenseStock.Remove(errNoExpenseStock.Length - 1);
                    string msgShow = isCost ? string.Format(ResManager.LoadKDString("行号为{0}的分录行费用金额存在非法字符，请重新输入！", "003043000010722", SubSystemType.FIN), errNoExpenseStock) : string.Format(ResManager.LoadKDString("行号为{0}的分录行单价或金额存在非法字符，请重新输入！", "003043000010723", SubSystemType.FIN), errNoExpenseStock);
                    View.ShowMessage(msgShow, MessageBoxType.Notice);
                    return;
                }
                if(!string.IsNullOrWhiteSpace(errExpenseStock)) {
                    errExpenseStock = errExpenseStock.Remove(errExpenseStock.Length - 1);
                    View.ShowMessage(string.Format(ResManager.LoadKDString("行号为{0}的分录行相关的费用项目无法识别，请参考费用项目重新输入！", "003043000010724", SubSystemType.FIN), errExpenseStock), MessageBoxType.Notice);
                    return;
                } else {
                    // Reached only when no earlier error applied. Any row still at 0, including
                    // vouchered rows, stops the success message.
                    var noRepList = resultDict.Where(p => p.Value == 0).Select(p => p.Key).ToList();
                    if(noRepList != null && noRepList.Count > 0) {
                        string msgInfo = string.Format(ResManager.LoadKDString("行号为【{0}】的分录行数据没有引入，请确认或手工输入！", "003043000010664", SubSystemType.FIN), string.Join(",", noRepList.ToArray()));
                        View.ShowMessage(msgInfo, MessageBoxType.Notice);
                        return;
                    }
                    // Shown only when every row was imported, so the count equals the number of
                    // grid rows.
                    string tmpMsg = string.Format(ResManager.LoadKDString("成功引入{0}条记录！", "003043000010665", SubSystemType.FIN), resultDict.Count);
                    View.ShowMessage(tmpMsg, MessageBoxType.Notice);
                }
            } else {
                View.ShowMessage(ResManager.LoadKDString("当前表体并无数据，无法与引入数据源匹配！", "003043000010659", SubSystemType.FIN), MessageBoxType.Notice);
            }
        }

        /// <summary>
        /// 在将引入源中费用项目转化为费用项目ID
        /// </summary>
        /// <param name="objExp"></param>
        /// <param name="expNo"></param>
        /// <returns></returns>
        private long GetExpIdByexpNo(DynamicObjectCollection objExp, string expNo) {
            // Performs a linear, case-insensitive match on the expense number, so "exp01" finds
            // "EXP01". When numbers repeat, the last match wins; no match returns 0.
            long expId = 0;
            foreach(DynamicObject dto in objExp) {
                if(((dto["FNUMBER"] as object)).ToString().ToUpperInvariant() == expNo.ToUpperInvariant()) {
                    expId = Convert.ToInt64(dto["FEXPID"]);
                }
            }
            return expId;
        }
        #endregion
        /// <summary>
        /// Double-clicking a row opens expense maintenance only under expense-item costing;
        /// otherwise the double click does nothing here.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e) {
            base.EntityRowDoubleClick(e);
            //258932   双击分录行时如果没有启用会计核算项目，点击双击行会报错误
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);

            if (isCost)
            {
                this.MaintainExpense();
            }
        }

        public override void OnInitializeService(InitializeServiceEventArgs e) {
            base.OnInitializeService(e);
            // Kept for OpenFilterByNextEntryScheme, which needs the provider to read the saved
            // filter scheme.
            _serviceProvider = e.ServiceProvider;
        }

        /// <summary>
        /// Cleanup of rows left empty by the paste is deferred to the next toolbar click, where
        /// BarItemClick removes them.
        /// </summary>
        public override void FireEntityBlockPasting(EntityBlockPastingEventArgs e) {
            base.FireEntityBlockPasting(e);
            //300449  【K3 V15.2 】暂估处理-【错误日志】-【跳转】-错误描述调整
            this.isBlockPast = true;
        }

        /// <summary>
        /// Commits the network control held for the current dimension and period before the form
        /// finishes closing.
        /// </summary>
        public override void FormClosed(FormClosedEventArgs e) {
            DeleteNetCtrl();
            base.FormClosed(e);
        }

        //按会计核算体系引入暂估价
        private void ImportByAcctSystem() {
            // Asks for a source accounting system, organizations and policy, then queries their
            // prices for the rows matching the current filter and period. The result is merged
            // into the grid through UpdateEntityByRow using the FEXPENSEID and FExpenseAmt column
            // names. An empty grid returns without opening the dialog.
            var entity = View.Model.BusinessInfo.GetEntity(FEntity);
            var data = View.Model.GetEntityDataObject(entity);
            if(data == null || data.Count == 0) {
                return;
            }
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_ESTIMATE_IMPORTBYACCTSYS";
            showParameter.CustomParams.Add("acctSystemId", AcctSysID.ToString());
            showParameter.CustomParams.Add("acctOrgId", AcctOrgID.ToString());
            showParameter.CustomParams.Add("acctPolicyId", AcctPolicyID.ToString());
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            View.ShowForm(showParameter, (Kingdee.BOS.Core.DynamicForm.FormResult result) => {
                object objRet = result.ReturnData;
                if(objRet != null) {
                    Dictionary<string, object> dictRet = (Dictionary<string, object>)objRet;
                    var sysId = Convert.ToInt64(dictRet["AcctSystemId"]);
                    // The dialog must return the organizations as a List<long>; any other type
                    // becomes null here.
                    var orgIds = dictRet["AcctOrgId"] as List<long>;
                    var policyId = Convert.ToInt64(dictRet["AcctPolicyId"]);
                    var lstDimension = BaseFunction.GetFinOrgAcctPolicyIds(this.Context, sysId, orgIds, new List<long> { policyId }, "HS");
                    var queryDimension = new IxbeNo.FIN.Core.Object.CalDimension();
                    // The query dimension is the current target header, while lstDimension
                    // describes the chosen source.
                    queryDimension.AcctSystemId = this.AcctSysID;
                    queryDimension.AcctOrgId = this.AcctOrgID;
                    queryDimension.AcctPolicyId = this.AcctPolicyID;
                    queryDimension.CurrencyId = this.CurrencyID;
                    queryDimension.CurYear = selectedYear;
                    queryDimension.CurPeriod = selectedPeriod;
                    var FlexParam = new List<FlexParameters>();

                    var taskSource = InStockEstimateServiceHelper.GetDataByAcctPolicy(this.Context, this.CurFilterParam, lstDimension, queryDimension, FlexParam);
                    //更新数据返回 影响行数
                    var resultCount = this.UpdateEntiryForImportAcctSystemData(taskSource);
                    if(resultCount > 0) {
                        View.ShowMessage(string.Format(ResManager.LoadKDString("引入单价成功{0}条!", "003043000010725", SubSystemType.FIN), resultCount), MessageBoxType.Notice);
                    } else {
                        //249254   提示没有引入条件，原因可能是没有汇率
                        //如果存在未设置汇率，则提示。
                        if(policyId != queryDimension.AcctPolicyId) {
                            View.ShowMessage(ResManager.LoadKDString("没有符合条件的数据引入，或者从引入源到目标没有匹配的汇率！", "003043000026010", SubSystemType.FIN), MessageBoxType.Notice);
                            return;
                        }
                        View.ShowMessage(ResManager.LoadKDString("没有符合条件的数据引入!", "003043000010726", SubSystemType.FIN), MessageBoxType.Notice);
                    }
                }
                return;
            });
        }

        #region 界面数据&方法
        #region 界面按钮调用方法
        /// <summary>
        /// Writes dimensions, period text and currency to the header and sets FLockTag. Year and
        /// period both zero fall back to the current period. A selected period before the current
        /// one is locked: with current period 5 of year Y, period 3 of Y locks, while period 5 or 6
        /// does not. isNetConflict still holds the previous AddNetCtrl result, because
        /// SetDataByFilter binds the header before adding network control.
        /// </summary>
        private void BindYearAndPeriod(Int64 acctSystemId, Int64 acctOrgId, Int64 acctPolicyId, Int32 sYear, Int32 sPeriod, Int64 currencyId) {
            // 绑定核算维度
            View.Model.SetValue(InStockEstimateEdit.FACCTGSYSTEMID, acctSystemId);
            View.Model.SetValue(InStockEstimateEdit.FACCTGORGID, acctOrgId);
            View.Model.SetValue(InStockEstimateEdit.FACCTPOLICYID, acctPolicyId);

            // 绑定会计年期
            if(sYear == 0 && sPeriod == 0) {
                sYear = this.CurrYear;
                sPeriod = this.CurrPeriod;
            }
            View.Model.SetValue(InStockEstimateEdit.FPERIOD, string.Format(ResManager.LoadKDString("{0}年第{1}期", "003043000000688", SubSystemType.FIN), sYear, sPeriod));

            // 绑定本位币
            View.Model.SetValue(InStockEstimateEdit.FCURRENCYID, currencyId);

            if(sYear < this.CurrYear || (sYear == this.CurrYear && sPeriod < this.CurrPeriod) || this.isNetConflict) {
                View.Model.SetValue(InStockEstimateEdit.FLockTag, "1");
            } else {
                View.Model.SetValue(InStockEstimateEdit.FLockTag, "0");
            }
        }

        /// <summary>
        /// Builds the bill form properties for a dimension and period. It empties DictParams first,
        /// so the caller must assign the returned dictionary back; AfterCreateNewData and
        /// SetDataByFilter both do. As a side effect it also sets RoundType from currencyId.
        /// </summary>
        private Dictionary<string, Object> BindPerporty(Int64 acctSystemId, Int64 acctOrgId, Int64 acctPolicyId, Int32 year, Int32 period, Int64 currencyId, string billType) {
            var queryDimension = new IxbeNo.FIN.Core.Object.CalDimension();
            queryDimension.AcctSystemId = acctSystemId;
            queryDimension.AcctOrgId = acctOrgId;
            queryDimension.AcctPolicyId = acctPolicyId;
            if(DictParams != null && DictParams.Count > 0)
                DictParams.Clear();
            //返回页面初始化对应的BillFormId以及精度等属性，区分账簿
            Dictionary<string, object> dict = CommonBusinessUtils.BindInStockEstimatePerporty(this.Context, queryDimension, year, period, billType);
            // FromUICall marks the request as coming from this screen.
            dict.Add("FromUICall", true);
            // Inbound and return bills get an extra filter on FISGENFORIOS = '0'.
            if(billType == "STK_InStock" || billType == "PUR_MRB") {
                string filter = string.Format(" and FISGENFORIOS = '0' ");
                dict.Add("CustomerFilter", filter);
            }
            RoundType = CurrencyServiceHelper.GetCurrencyRoundType(this.Context, currencyId);
            return dict;
        }

        // 是否来自存货核算器
        private bool bIsFromOutCal = false;

        private bool IsNeedCurrConvert() {
            string strCurBillForm = DictParams["BillForm"].ToString();
            bool isNeed = false;
            //采购入库、退料、采购调价单可以选择币别 
            if(strCurBillForm == "STK_InStock" || strCurBillForm == "PUR_MRB"
                || strCurBillForm == "PUR_PropertyConvert") {
                isNeed = true;
            }
            return isNeed;
        }

        /// <summary>
        /// Opens the source bill of the current row with the dimensions kept in DictParams. Nothing
        /// happens when the grid is empty, when the bill form is blank, or when the row's key is
        /// blank or "0".
        /// </summary>
        private void ShowBill() {
            if(this.View.Model.GetEntryRowCount(FEntity) > 0) {
                Int32 iRow = View.Model.GetEntryCurrentRowIndex(FEntity);
                string strSelectedBillForm = Convert.ToString(DictParams["BillForm"]);
                string strKeyValue = Convert.ToString(View.Model.GetValue(FBILLIDKEY, iRow));

                if(string.IsNullOrWhiteSpace(strSelectedBillForm) || string.IsNullOrWhiteSpace(strKeyValue) || strKeyValue == "0") {
                    return;
                }
                // 传入会计体系、会计政策、会计组织
                var acctPara = new IxbeNo.FIN.Core.Object.CalDimension();
                acctPara.AcctSystemId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTGSYSTEMID]);
                acctPara.AcctOrgId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTGORGID]);
                acctPara.AcctPolicyId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTPOLICYID]);

                IxbeNo.FIN.Business.PlugIn.BaseFunction.ShowBill(this.Context, this.View, strSelectedBillForm, strKeyValue, acctPara);
            }
        }

        /// <summary>
        /// Replaces all grid rows with rows built from dyCol. Optional columns are probed once, on
        /// the first row. When listFlex is filled, it is expected to hold the assist property
        /// fields first and the stock location fields second. BeforeBindEntryData returns a JSON
        /// object that the other two hooks receive. With an empty dyCol the grid is only cleared.
        /// </summary>
        private void BindEntry(DynamicObjectCollection dyCol, List<FlexParameters> listFlex) {
            JSONObject customerData = this.BeforeBindEntryData(dyCol);
            //1、删除分录行
            this.Model.DeleteEntryData(InStockEstimateEdit.FEntity);
            //设置显示分页控件在第一页
            ((IDynamicFormViewService)this.View).EntryGotoPage(InStockEstimateEdit.FEntity, 1);
            if((dyCol != null) && (dyCol.Count > 0)) {
                //是否已经启用引入的字段
                bool IsFSetCurrencyID = false;
                bool IsFExchangeRate = false;
                bool IsFSupplierID = false;
                bool isFBOMNO = false;
                bool isFPLANNO = false;
                bool isFSEQUENCENO = false;
                bool isFPROJECTNO = false;
                bool isFDeptId = false;
                // Optional columns are probed once, on the first row's type, and the result
                // applies to every row.
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey(InStockEstimateEdit.FSETCURRENCYID)) { IsFSetCurrencyID = true; }
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey(InStockEstimateEdit.FExchangeRate)) { IsFExchangeRate = true; }
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey(InStockEstimateEdit.FSUPPLIERID)) { IsFSupplierID = true; }
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey("FBOMNO")) { isFBOMNO = true; }
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey("FPLANNO")) { isFPLANNO = true; }
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey("FSEQUENCENO")) { isFSEQUENCENO = true; }
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey("FPROJECTNO")) { isFPROJECTNO = true; }
                if(dyCol[0].DynamicObjectType.Properties.ContainsKey("FDeptId")) { isFDeptId = true; }
                List<string> strListFassId = null;
                List<string> strListStockLocId = null;
                if(listFlex != null && listFlex.Count > 0) {
                    strListFassId = listFlex[0].FieldAsNames;
                    strListStockLocId = listFlex[1].FieldAsNames;
                }
                int index = 1;
                Entity entity = View.Model.BusinessInfo.GetEntity(FEntity);
                DynamicObjectCollection newCol = View.Model.GetEntityDataObject(entity);
                // Rows are added to the entity collection directly inside BeginIniti. EndIniti and
                // UpdateView below make them show up.
                View.Model.BeginIniti();
                foreach(DynamicObject drow in dyCol) {
                    DynamicObject newObj = new DynamicObject(entity.DynamicObjectType);

                    // SEQ is one-based and follows bind order.
                    newObj["SEQ"] = index;
                    // DBNull becomes "" for text and reference columns and 0 for numeric ones, so
                    // the grid never holds DBNull.
                    newObj["BILLTYPEID"] = drow["FBILLTYPEID"] is DBNull ? "" : drow["FBILLTYPEID"];
                    // 是否赠品
                    newObj["FGIVEAWAY"] = drow["FGiveAway"] is DBNull ? "" : drow["FGiveAway"];
                    newObj["BILLTYPENAME"] = drow["FBILLTYPENAME"] is DBNull ? "" : drow["FBILLTYPENAME"];
                    newObj["BILLNO"] = drow["FBILLNO"] is DBNull ? "" : drow["FBILLNO"];
                    newObj["BILLIDKEY"] = drow["FBILLIDKEY"] is DBNull ? "" : drow["FBILLIDKEY"];
                    newObj["BILLENTRYID"] = drow["FBILLENTRYID"] is DBNull ? "" : drow["FBILLENTRYID"];
                    newObj["MATERIALID"] = drow["FMATERIALID"] is DBNull ? "" : drow["FMATERIALID"];
                    
                    newObj["MATERIALNUM"] = drow["FMATERIALNUM"] is DBNull ? "" : drow["FMATERIALNUM"];
                    newObj["MATERIALNAME"] = drow["FMATERIALNAME"] is DBNull ? "" : drow["FMATERIALNAME"];
                    newObj["MATERIALGROUP"] = drow["FMATERIALGROUP"] is DBNull ? "" : drow["FMATERIALGROUP"];
                    newObj["MODEL"] = drow["FMODEL"] is DBNull ? "" : drow["FMODEL"];

                    //TS_260505  【K3 v14.0】提示：‘FLOTNO’列已属于此表。
                    newObj["LOTNO"] = drow["FLOTNO"] is DBNull ? "" : drow["FLOTNO"];
                    //260434	K3进销存报错
                    newObj["LOTNUM"] = drow["FLOTNUM"] is DBNull ? "" : drow["FLOTNUM"];
                    newObj["UNITID"] = drow["FUNITID"] is DBNull ? "" : drow["FUNITID"];

                    // HIDEQTY keeps the raw quantity, while BASEQTY is rounded to the row's
                    // quantity precision with Math.Round's default midpoint-to-even rule. For
                    // example, 3.14159 with precision 2 gives 3.14, and 2.345 gives 2.34.
                    newObj["HIDEQTY"] = drow["FBASEQTY"] is DBNull ? 0 : drow["FBASEQTY"];
                    newObj["BASEQTY"] = drow["FBASEQTY"] is DBNull ? 0 : Math.Round(Convert.ToDecimal(drow["FBASEQTY"]), Convert.ToInt32(drow["FQTYPRECISION"]));
                    newObj["PRICE"] = drow[InStockEstimateEdit.FPrice] is DBNull ? 0 : drow[InStockEstimateEdit.FPrice];
                    newObj["AMOUNT"] = drow[InStockEstimateEdit.FAmount] is DBNull ? 0 : drow[InStockEstimateEdit.FAmount];
                    newObj["FAMOUNT_LC"] = drow[InStockEstimateEdit.FAmount_LC] is DBNull ? 0 : drow[InStockEstimateEdit.FAmount_LC];
                    newObj["ACCTGRANGEID"] = drow["FACCTGRANGEID"] is DBNull ? "" : drow["FACCTGRANGEID"];
                    newObj["ACCTGRANGENAME"] = drow["FACCTGRANGENAME"] is DBNull ? "" : drow["FACCTGRANGENAME"];
                    newObj["OWNERID"] = drow["FOWNERID"] is DBNull ? "" : drow["FOWNERID"];
                    newObj["STOCKORGID"] = drow["FSTOCKORGID"] is DBNull ? "" : drow["FSTOCKORGID"];
                    newObj["STOCKID"] = drow["FSTOCKID"] is DBNull ? "" : drow["FSTOCKID"];
                    newObj["BILLDATE"] = drow["FBILLDATE"] is DBNull ? "" : drow["FBILLDATE"];
                    newObj["ISVOUCHER"] = drow["FISVOUCHER"] is DBNull ? 0 : drow["FISVOUCHER"];
                    newObj["STOCKSTATUSID"] = drow["FSTOCKSTATUSID"] is DBNull ? 0 : drow["FSTOCKSTATUSID"];//库存状态
                    newObj["BILLSEQ"] = drow["FBillSeq"] is DBNull ? 0 : drow["FBillSeq"];
                    // Copied without the DBNull check used for the other columns.
                    newObj["FMATTYPE"] = drow["FMATTYPE"];
                    if((strListFassId != null)
                        && (strListFassId.Count > 0)) {
                        //组合辅助属性
                        string strFassInfo = string.Empty;
                        // Joins every non-blank flex value with a trailing semicolon: "Red", ""
                        // and "L" give "Red;L;". The grid shows this text, and the id-to-text pair
                        // is kept for export.
                        foreach(string strFassId in strListFassId) {
                            string strFassInfoOne = (!(drow[strFassId] is DBNull) && drow[strFassId] != null) ? drow[strFassId].ToString() : "";
                            if(!string.IsNullOrWhiteSpace(strFassInfoOne)) {
                                strFassInfo += strFassInfoOne + ";";
                            }
                        }
                        long iAssipropID = drow["FASSIPROPERTYID"] is DBNull ? 0 : Convert.ToInt64(drow["FASSIPROPERTYID"]);
                        assipropIdToName.AddWithoutExists(iAssipropID, strFassInfo);
                        newObj["ASSIPROPERTYID"] = strFassInfo;
                    }
                    if((strListStockLocId != null)
                        && (strListStockLocId.Count > 0)) {
                        //组合仓位
                        string strStockLocInfo = string.Empty;
                        // Stock location text is built the same way from the second flex entry and
                        // kept for export by location id.
                        foreach(string strStockLocId in strListStockLocId) {
                            string strStockLocInfoOne = (!(drow[strStockLocId] is DBNull) && drow[strStockLocId] != null) ? drow[strStockLocId].ToString() : "";
                            if(!string.IsNullOrWhiteSpace(strStockLocInfoOne)) {
                                strStockLocInfo += strStockLocInfoOne + ";";
                            }
                        }
                        long iStockLocID = drow["FSTOCKPLACEID"] is DBNull ? 0 : Convert.ToInt64(drow["FSTOCKPLACEID"]);
                        _stockLocIdToName.AddWithoutExists(iStockLocID, strStockLocInfo);
                        newObj["STOCKPLACEID"] = strStockLocInfo;
                    }
                    if(IsFSetCurrencyID) {
                        newObj["SETCURRENCYID"] = drow[InStockEstimateEdit.FSETCURRENCYID] is DBNull ? 0 : drow[InStockEstimateEdit.FSETCURRENCYID];
                    }
                    if(IsFExchangeRate) {
                        newObj["EXCHANGERATE"] = drow["FExchangeRate"] is DBNull ? 0 : drow["FExchangeRate"];
                    }
                    if(IsFSupplierID) {
                        newObj["SUPPLIERID"] = drow[InStockEstimateEdit.FSUPPLIERID] is DBNull ? "" : drow[InStockEstimateEdit.FSUPPLIERID];
                    }
                    if(isFBOMNO) {
                        newObj["BOMNO"] = drow["FBOMNO"] is DBNull ? "" : drow["FBOMNO"];
                    }
                    //FPLANNO
                    if(isFPLANNO) {
                        newObj["PLANNO"] = drow["FPLANNO"] is DBNull ? "" : drow["FPLANNO"];
                    }
                    // 生产订单号
                    if(isFSEQUENCENO) {
                        newObj["SEQUENCENO"] = drow["FSEQUENCENO"] is DBNull ? "" : drow["FSEQUENCENO"];
                    }
                    if(isFPROJECTNO) {
                        newObj["PROJECTNO"] = drow["FPROJECTNO"] is DBNull ? "" : drow["FPROJECTNO"];
                    }
                    if(isFDeptId) {
                        newObj["DEPTID"] = drow["FDeptId"] is DBNull ? "" : drow["FDeptId"];
                    }
                    // Subclass hook, called after the standard columns are set and before the row
                    // is added.
                    OnBindEntryData(drow, newObj, customerData);
                    newCol.Add(newObj);
                    index++;
                }
                AfterBindEntryData(dyCol, customerData);
                // Loads referenced objects for the new rows' reference fields before EndIniti
                // closes the batch.
                DBServiceHelper.LoadReferenceObject(this.Context, newCol.ToArray(), entity.DynamicObjectType, false);
                //新建行要Inintialize
                View.Model.EndIniti();
                //不更新界面显示不出来
                View.UpdateView(FEntity);
            }
        }

        #region 分录中自定义方法
        /// <summary>
        /// Extension point for subclasses. The object returned here is passed to OnBindEntryData
        /// for each row and to AfterBindEntryData once. Returning null is allowed.
        /// </summary>
        protected virtual JSONObject BeforeBindEntryData(DynamicObjectCollection inStockDatas) {
            return null;
        }

        protected virtual void OnBindEntryData(DynamicObject rowData, DynamicObject newObj, JSONObject customerData) { }

        protected virtual void AfterBindEntryData(DynamicObjectCollection inStockDatas, JSONObject customerData) { }
        #endregion

        #endregion

        #region 刷新界面数据

        /// <summary>
        /// Tries to get a filter without showing the filter form, either from the workbench open
        /// parameter or from the saved next-entry scheme. When opened from the calculator, the
        /// scheme is overwritten with the passed dimensions, bill type and the system's current
        /// period, and its range fields are cleared. Returns true only when a filter was found and
        /// applied.
        /// </summary>
        private bool OpenFilterByNextEntryScheme(bool bIsFromOutCal, Int64 acctSystemId, Int64 acctOrgId, Int64 acctPolicyId, string strDefBillTypeId) {
            // 弹出过滤界面，根据过滤结果，拉取单据
            FilterParameter param = null;
            if(this.isFromWorkbench) {
                param = this.View.OpenParameter.GetCustomParameter<FilterParameter>("filterParam", null);
            } else {
                // 获取下一单据体方案中的过滤方案
                param = IxbeNo.FIN.Business.PlugIn.BaseFunction.GetNextEntrySchemeFilter(this.Context, this._serviceProvider, "HS_INSTOCKESTIMATE_FILTER", "HS_INSTOCKESTIMATE");
                if(bIsFromOutCal && param != null) {
                    // 为核算器传的业务单据类型赋到页面上的业务单据类型上
                    var filterTmp = param.CustomFilter;
                    // These values overwrite whatever the saved scheme holds, so on this path the
                    // calculator's dimensions always win.
                    filterTmp["ACCTGSYSTEMID_Id"] = acctSystemId;
                    filterTmp["ACCTGORGID_Id"] = acctOrgId;
                    filterTmp["ACCTPOLICYID_Id"] = acctPolicyId;
                    // A blank bill type from the calculator falls back to STK_InStock.
                    filterTmp["BILLTYPE"] = (String.IsNullOrWhiteSpace(strDefBillTypeId) ? "STK_InStock" : strDefBillTypeId);
                    // 获取当前年度、当前期间
                    Int32 year = 0, period = 0;
                    CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, acctSystemId,
                        acctOrgId, acctPolicyId, out year, out period);
                    filterTmp["Year"] = year;
                    filterTmp["Period"] = period;
                    // 从核算器进来暂估时，下面的过滤字段如果有值，会被清掉
                    filterTmp["ACCTGRANGEID"] = null;
                    filterTmp["STOCKORGID"] = null;
                    filterTmp["OWNERID"] = null;
                    filterTmp["STOCKID"] = null;
                    filterTmp["BILLNO"] = null;
                    filterTmp["ENDBILLNO"] = null;
                    filterTmp["MATERIALID"] = null;
                    filterTmp["ENDMATERIALID"] = null;
                    filterTmp["AMOUNT"] = 0;
                    filterTmp["ENDAMOUNT"] = 9999999999999;
                    // 业务单据单选
                    ((filterTmp["BILLTYPEID"] as DynamicObjectCollection)).Clear();
                }
            }
            if(param != null) {
                SetDataByFilter(param);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the modal filter form unless, on first load, a saved scheme or workbench filter
        /// can be applied directly. The callback applies only a returned FilterParameter; closing
        /// the form without one changes nothing.
        /// </summary>
        private void OpenFilter(Int64 acctSystemId, Int64 acctOrgId, Int64 acctPolicyId, string strDefBillTypeId = "", bool bIsFromOutCal = false, bool bClickFilter = false) {
            if(!bClickFilter) {
                if(OpenFilterByNextEntryScheme(bIsFromOutCal, acctSystemId, acctOrgId, acctPolicyId, strDefBillTypeId))
                    return;
            }
            // 弹出过滤界面，根据过滤结果，拉取单据
            FilterShowParameter showParameter = new FilterShowParameter();
            showParameter.FormId = "HS_INSTOCKESTIMATE_FILTER";
            // The page id is derived from this view's page id and is also used as the cache id of
            // the filter form.
            showParameter.PageId = this.View.PageId + "Filter";
            showParameter.CustomParams.Add("AcctSystemId", acctSystemId.ToString());
            showParameter.CustomParams.Add("AcctOrgId", acctOrgId.ToString());
            showParameter.CustomParams.Add("AcctPolicyId", acctPolicyId.ToString());
            showParameter.CustomParams.Add("DefBillTypeId", strDefBillTypeId.ToString());
            showParameter.CustomParams.Add("isFromOutCal", bIsFromOutCal.ToString());
            showParameter.OpenStyle.CacheId = showParameter.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            // 开始弹出过滤界面
            this.View.ShowForm(showParameter, (Kingdee.BOS.Core.DynamicForm.FormResult result) => {
                object objRet = result.ReturnData;
                if(objRet is FilterParameter) {
                    FilterParameter param = (FilterParameter)objRet;
                    SetDataByFilter(param);
                }
            });
        }

        #region 费用项目引入处理

        /// <summary>
        /// Applies a filter. It clears DictExpense because row indexes change, reads dimensions and
        /// period, loads account books for voucher checks and fetches the system's current period.
        /// Next it binds the header, rebuilds DictParams, takes network control, loads bind and
        /// export data and rebinds the grid. Button visibility and lock flags are set last. A zero
        /// dimension stops it after the column choice and DictExpense are reset.
        /// </summary>
        private void SetDataByFilter(FilterParameter param) {
            if(param == null) {
                return;
            }
            //对用户选择了的列,在界面进行显示其他的隐藏
            this.lstColumnInfo = param.ColumnInfo;
            DictExpense.Clear();
            var filter = param.CustomFilter;
            Int64 acctSystemId = Convert.ToInt64(filter["ACCTGSYSTEMID_Id"]);
            Int64 acctOrgId = Convert.ToInt64(filter["ACCTGORGID_Id"]);
            Int64 acctPolicyId = Convert.ToInt64(filter["ACCTPOLICYID_Id"]);
            if(acctSystemId == 0 || acctOrgId == 0 || acctPolicyId == 0) {
                return;
            }

            // selectedYear and selectedPeriod are set before BindYearAndPeriod and AddNetCtrl,
            // which both read them.
            selectedYear = Convert.ToInt32(filter["Year"]);
            selectedPeriod = Convert.ToInt32(filter["Period"]);
            string currentBillType = (filter["BILLTYPE"] as object).ToString();

            DynamicObjectCollection acctBookData = CommonServiceHelper.GetAcctBookData(this.Context, acctSystemId, acctOrgId, acctPolicyId);
            if(acctBookData != null && acctBookData.Count > 0) {
                // The book list is replaced only when books exist. Otherwise the list from an
                // earlier filter stays in use for the voucher check before save.
                _acctBookIdList = acctBookData.Select(p => Convert.ToInt64(p["FBookID"])).ToList();
            }
            this.View.Model.SetValue("FSelectedBillForm", currentBillType.ToUpperInvariant());
            Int64 currencyId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, acctPolicyId);
            // CurrYear and CurrPeriod are captured here. DoActionUnderNetworkControl later refuses
            // to save if the system period has moved since.
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, acctSystemId, acctOrgId, acctPolicyId, out CurrYear, out CurrPeriod);

            BindYearAndPeriod(acctSystemId, acctOrgId, acctPolicyId, selectedYear, selectedPeriod, currencyId);
            Dictionary<string, object> dict = BindPerporty(acctSystemId, acctOrgId, acctPolicyId, selectedYear, selectedPeriod, currencyId, currentBillType);

            // 加网控
            this.AddNetCtrl(acctSystemId, acctOrgId, acctPolicyId);
            // DictParams was emptied inside BindPerporty and becomes usable again only from this
            // assignment.
            this.DictParams = dict;
            this.CurFilterParam = param;
            List<FlexParameters> FlexParam = new List<FlexParameters> { };
            // FlexParam is passed empty and read by BindEntry afterwards. If it stays empty, no
            // assist property or stock location text is built.
            Dictionary<string, DynamicObjectCollection> retDataDict = InStockEstimateServiceHelper.GetDataTable(this.Context, param, DictParams, FlexParam);

            var bindData = retDataDict["BindData"];
            dyColExport = retDataDict["ExportData"];

            // HideFields reads DictParams["BillForm"], so it must run after DictParams is
            // assigned.
            this.HideFields();
            BindEntry(bindData, FlexParam);
            //207977  暂估货币金额：如果单据未采用费用项目核算，则不允许维护费用项目，否则允许维
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(Context, acctPolicyId);
            // The expense button is hidden entirely when the policy does not cost by expense item.
            if(!isCost) {
                this.View.GetMainBarItem("tbExpense").Visible = false;
            } else {
                this.View.GetMainBarItem("tbExpense").Visible = true;
                this.View.GetMainBarItem("tbExpense").Enabled = true;
            }
            // Import by accounting system is hidden for transfer-in and transfer-out bills.
            if(currentBillType.ToUpperInvariant() == "STK_TRANSFERIN" || currentBillType.ToUpperInvariant() == "STK_TRANSFEROUT") {
                this.View.GetMainBarItem("tbImportByAcctSys").Visible = false;
            } else {
                this.View.GetMainBarItem("tbImportByAcctSys").Visible = true;
            }
            // When this organization parameter is off, the listed outbound bill types are locked
            // if BaseFunction.CheckCBEnabled returns true or network control conflicted.
            object RetStockDataByEdit = SystemParameterServiceHelper.GetParamter(this.Context, AcctOrgID, 0, "HS_SystemParameter", "FRetStockDataByEdit", 0L);
            if(!Convert.ToBoolean(RetStockDataByEdit)) {
                if(currentBillType == "SP_OUTSTOCK" || currentBillType == "PRD_RetStock" || currentBillType == "REM_OUTSTOCK") {
                    bool isOut = BaseFunction.CheckCBEnabled(this.Context, acctSystemId, acctOrgId, acctPolicyId);
                    if(isOut || this.isNetConflict) {
                        View.Model.SetValue(FLockTag, "1");
                    }
                }
            }
            // These inbound bill types are locked on the same condition, regardless of the
            // parameter above.
            if(currentBillType == "SP_InStock" || currentBillType == "PRD_INSTOCK" || currentBillType == "REM_INSTOCK") {
                bool isOut = BaseFunction.CheckCBEnabled(this.Context, acctSystemId, acctOrgId, acctPolicyId);
                if(isOut || this.isNetConflict) {
                    View.Model.SetValue(FLockTag, "1");
                }
            }
        }

        /// <summary>
        /// 对用户选择了的列,在界面进行显示其他的隐藏
        /// </summary>
        private void HideFields() {
            // Shows only the entry columns chosen in the filter: every entry field is hidden
            // first, then the chosen ones are shown. Missing column info leaves visibility
            // unchanged. An empty list leaves every column hidden except the giveaway column,
            // which stays visible for STK_InStock and PUR_MRB.
            if(this.lstColumnInfo == null) {
                return;
            }
            var allField = View.BusinessInfo.GetFieldList().Where(o => o.EntityKey.Equals(FEntity, StringComparison.OrdinalIgnoreCase)).ToList();
            allField.Sort((Field a, Field b) => {
                return a.Tabindex - b.Tabindex;
            });
            foreach(Field item in allField) {
                View.GetFieldEditor(item.Key, -1).Visible = false;
            }
            if(lstColumnInfo.Count > 0) {
                foreach(ColumnField item in lstColumnInfo) {
                    View.GetFieldEditor(item.Key, -1).Visible = true;
                }
            }

            //是否赠品字段独立列出来
            if(DictParams["BillForm"].ToString() == "STK_InStock" || DictParams["BillForm"].ToString() == "PUR_MRB") {
                View.GetFieldEditor(FGiveAway, -1).Visible = true;
            }
        }

        /// <summary>
        /// 引入其他价
        /// </summary>
        private void ImportOtherPrice() {

            // Opens the price-type dialog, loads the chosen prices for the current filter through
            // GetImportDataBySelectKey, and merges them into the grid using the FExpensesItemId
            // and FExpensesAmount column names. An empty grid returns without opening the dialog.
            var entity = View.Model.BusinessInfo.GetEntity(FEntity);
            var data = View.Model.GetEntityDataObject(entity);
            if(data == null || data.Count == 0) {
                return;
            }
            List<FlexParameters> listFlex = new List<FlexParameters> { };
            DynamicObjectCollection dt = null;

            // 第二步：打开参数界面
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_INSTOCKESTIMATE_PARAMTER";
            showParameter.ParentPageId = this.View.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            var curBillForm = DictParams["BillForm"].ToString();
            showParameter.CustomParams.Add("BillForm", curBillForm);
            // 开始弹出参数界面
            this.View.ShowForm(showParameter, (Kingdee.BOS.Core.DynamicForm.FormResult result) => {
                object objRet = result.ReturnData;
                if(objRet != null) {
                    string selectKey = objRet.ToString();
                    // 第三步：收到返回的参数值之后引入其他价
                    dt = this.GetImportDataBySelectKey(selectKey, listFlex);
                    int resultCount = this.UpdateEntiryForImportOtherPrice(dt);
                    if(resultCount > 0) {
                        // A successful import with key "6" sets IsOrgSettle, which every later
                        // save passes to the service.
                        if(selectKey == "6")
                            IsOrgSettle = true;
                        View.ShowMessage(string.Format(ResManager.LoadKDString("引入单价成功{0}条!", "003043000010725", SubSystemType.FIN), resultCount), MessageBoxType.Notice);
                    } else {
                        View.ShowMessage(ResManager.LoadKDString("没有符合条件的数据引入!", "003043000010726", SubSystemType.FIN), MessageBoxType.Notice);
                    }
                }
            });
        }

        /// <summary>
        /// 根据选择的参数引入不同的对应的数据
        /// </summary>
        /// <param name="priceKey">要引入的价格类型</param>
        /// <param name="listFlex">弹性域参数</param>
        /// <returns></returns>
        protected virtual DynamicObjectCollection GetImportDataBySelectKey(string priceKey, List<FlexParameters> listFlex) {
            // Virtual, so a subclass can supply a different source for a price key. The default
            // passes the current filter, DictParams and the key to the estimate service.
            var retDyCol = InStockEstimateServiceHelper.GetDataTableByImportPrice(this.Context, this.CurFilterParam, DictParams, priceKey, listFlex);
            return retDyCol;
        }

        /// <summary>
        /// 更新界面分录数据源返回更新影响行记录数
        /// </summary>
        /// <param name="dt"></param>
        private int UpdateEntiryForImportOtherPrice(DynamicObjectCollection dt) {
            // Rows from this source name their expense columns differently, so the shared
            // column-name fields are switched before merging.
            FEXPENSEID = "FExpensesItemId";
            FEXPAmount = "FExpensesAmount";
            if(dt == null || dt.Count == 0) {
                return 0;
            }
            return UpdateEntityByRow(dt.ToList());
        }

        /// <summary>
        /// 按照会计核算体系引入
        /// </summary>
        /// <param name="dt"></param>
        private int UpdateEntiryForImportAcctSystemData(List<DynamicObject> dt) {
            // Resets the column names to the ones returned by the accounting-system query, undoing
            // any switch made by an earlier price import.
            FEXPENSEID = "FEXPENSEID";
            FEXPAmount = "FExpenseAmt";
            return UpdateEntityByRow(dt);
        }

        /// <summary>
        /// Merges source rows into non-vouchered grid rows matched on bill number, bill row number,
        /// bill id and bill entry id. Each matched row gets the summed amount and a price from
        /// GetEntryRowAmount. Under expense-item costing it also gets the local amount and an
        /// expense entry in DictExpense. Returns how many grid rows were written.
        /// </summary>
        private int UpdateEntityByRow(List<DynamicObject> dt) {
            int fResultCount = 0;
            if(dt == null || dt.Count == 0) {
                return fResultCount;
            }
            var entity = View.Model.BusinessInfo.GetEntity(FEntity);
            var data = View.Model.GetEntityDataObject(entity);
            if(data == null || data.Count == 0) {
                return fResultCount;
            }
            //过滤单号
            List<DynamicObject> billNoTemps = data.Where(p => (p["ISVOUCHER"] as object).ToString() != "1").ToList();
            if(billNoTemps == null || billNoTemps.Count == 0) {
                return fResultCount;
            }
            int rowIndex = 0;
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);
            Model.BeginIniti();
            // rowIndex advances on every path, skips included, so it stays equal to the model row
            // index used by SetValue and DictExpense.
            foreach(DynamicObject dyo in data) {
                var dyoBillno = ((dyo["BILLNO"] as object)).ToString();
                var dyoBillSeq = ((dyo["BillSeq"] as object)).ToString();
                //260221  K3 暂估处理时，第二次点击引入其他价按钮报错
                long fId = Convert.ToInt64(dyo["BILLIDKEY"]);
                long fEntryId = Convert.ToInt64(dyo["BILLENTRYID"]);
                string flag = ((dyo["ISVOUCHER"] as object)).ToString();
                if(flag == "1") {
                    rowIndex++;
                    continue;
                }
                List<DynamicObject> dyoR = dt.Where(p => (p[FBILLNO] as object).ToString() == dyoBillno && (p["FBillSeq"] as object).ToString() == dyoBillSeq && Convert.ToInt64(p["FBillIdKey"]) == fId && Convert.ToInt64(p["FBillEntryId"]) == fEntryId).ToList();
                if((dyoR == null) || (dyoR.Count == 0)) {
                    rowIndex++;
                    continue;
                }
                decimal sumAmount = new decimal(0);
                decimal singlePrice = new decimal(0);
                GetEntryRowAmount(dyoR, out sumAmount, out singlePrice);

                // A single source row with zero amount leaves the grid row unchanged, while two
                // rows that sum to zero are still written.
                if(sumAmount == new decimal(0) && dyoR.Count == 1) {
                    rowIndex++;
                    continue;
                }

                Model.SetValue("FPrice", singlePrice, rowIndex);
                Model.SetValue("FAmount", sumAmount, rowIndex);
                // 金额本位币
                if(isCost) {
                    // The local amount is set to the same sum, and the matched source rows become
                    // the row's cached expense lines.
                    Model.SetValue("FAmount_LC", sumAmount, rowIndex);
                    GetEntryRowExpenseObj(dyoR, rowIndex, sumAmount);
                }
                rowIndex++;
                fResultCount++;
            }
            Model.EndIniti();
            this.View.UpdateView(FEntity);
            return fResultCount;
        }

        /// <summary>
        /// Turns every matched source row into one expense line, with the full expense item loaded
        /// by id through one LoadSingle call per line. The lines are stored with the given total
        /// under the row index, replacing any earlier entry for that row.
        /// </summary>
        private void GetEntryRowExpenseObj(List<DynamicObject> data, int iRow, decimal sumAmount) {
            DynamicObjectCollection objExpense = new DynamicObjectCollection(_expObjType, null);
            Dictionary<string, Object> dictExpense = new Dictionary<string, Object>();
            foreach(DynamicObject dto in data) {
                var expId = Convert.ToInt64(dto[this.FEXPENSEID]);
                var expAmount = Convert.ToDecimal(dto[this.FEXPAmount]);

                DynamicObject expObject = BusinessDataServiceHelper.LoadSingle(this.Context, expId, this._baseExpForm.BusinessInfo.GetDynamicObjectType());
                DynamicObject objData = new DynamicObject(this._expObjType);
                objData["EXPENSEID_Id"] = expId;
                objData["EXPENSEID"] = expObject;
                objData["EXPAmount"] = expAmount;
                objExpense.Add(objData);

            }
            dictExpense.Add("ExpenDynamicObject", objExpense);
            dictExpense.Add("FTotalExpAmount", sumAmount);
            if(DictExpense.Keys.Contains(iRow))
                DictExpense.Remove(iRow);
            DictExpense.Add(iRow, dictExpense);
        }

        private void GetEntryRowAmount(List<DynamicObject> data, out decimal amount, out decimal price) {
            decimal baseQty = Convert.ToDecimal(data[0][InStockEstimateEdit.FBASEQTY]);
            amount = new decimal(0);
            price = new decimal(0);
            amount = data.Sum(r => Convert.ToDecimal(r[this.FEXPAmount]));
            if(baseQty != new decimal(0) && data.Count > 1) {
                price = amount / baseQty;
            } else {
                bool isContainPrice = data[0].DynamicObjectType.Properties.ContainsKey("FEXPENSEPRICE");
                bool isContainPriceCurr = data[0].DynamicObjectType.Properties.ContainsKey("PRICECURR");
                long curValue = 0;
                if(isContainPriceCurr) {
                    curValue = Convert.ToInt64(data[0]["PRICECURR"]);
                }
                // 采购订单单价引入 存在金额引入的 单据中没有这个币别
                if(isContainPrice) {
                    if(isContainPriceCurr && curValue == this.CurrencyID) {
                        price = Convert.ToDecimal(data[0]["FEXPENSEPRICE"]);
                        return;
                    }
                }
                price = baseQty == new decimal(0) ? new decimal(0) : amount / baseQty;
            }
        }

        private void GetEntryRowAmountByPrice(List<DynamicObject> data, out decimal amount, out decimal price) {
            amount = Convert.ToDecimal(data[0][InStockEstimateEdit.FAmount]);
            price = Convert.ToDecimal(data[0][InStockEstimateEdit.FPrice]);
        }

        #endregion
        /// <summary>
        /// 判断是否可以用内部逻辑改变单价及金额字段
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private Boolean CheckCanEditExpense(int row) {
            // Expense lines may be changed only when the row is neither locked nor vouchered.
            // MaintainExpense passes the inverse to the dialog as the lock flag.
            Boolean canEdit = true;
            var isVoucher = ((this.View.Model.GetValue("FISVOUCHER", row) as object)).ToString();
            var isLock = ((this.View.Model.GetValue(FLockTag, row) as object)).ToString();
            if(isLock == "1" || isVoucher == "1") {
                canEdit = false;
            }
            return canEdit;
        }

        /// <summary>
        /// 维护费用明细
        /// </summary>
        private void MaintainExpense() {
            // Opens the expense dialog for the current row, passing bill identity, dimensions,
            // local currency, exchange rate, lock flag and any cached lines. On return, amount
            // becomes the returned total and price becomes total over base quantity when that is
            // nonzero. The returned dictionary replaces the cached entry, so it must carry both
            // the total and the expense collection that SaveAndUpdateBill reads.
            int idx = View.Model.GetEntryCurrentRowIndex(FEntity);
            string strCurBillForm = DictParams["BillForm"].ToString();
            string LocalCurrency = DictParams["LocalCurrency"].ToString();
            //200380  暂估存货：进入已维护过费用明细的单据行后直接行关闭报错。
            if(View.Model.GetValue("FBILLNO", idx) == null) {
                View.ShowMessage(ResManager.LoadKDString("请先选择有效单据，再进行费用明细维护！", "003043000000691", SubSystemType.FIN), MessageBoxType.Notice);
                return;
            }
            var strBillNo = ((this.View.Model.GetValue("FBILLNO", idx) as object)).ToString();
            var strBillIdKeyValue = ((this.View.Model.GetValue("FBILLIDKEY", idx) as object)).ToString();
            var strBillEntryId = ((this.View.Model.GetValue("FBILLENTRYID", idx) as object)).ToString();

            var rate = ((this.View.Model.GetValue(FExchangeRate, idx) as object)).ToString();

            var isLockValue = !this.CheckCanEditExpense(idx);

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_INSTOCKESTIMATE_EXPENSE";
            showParameter.CustomParams.Add("BillNO", strBillNo);
            showParameter.CustomParams.Add("BillFID", strBillIdKeyValue);
            showParameter.CustomParams.Add("BillEntryID", strBillEntryId);
            showParameter.CustomParams.Add("BillForm", strCurBillForm);
            showParameter.CustomParams.Add("AcctSystemId", DictParams[InStockEstimateEdit.FACCTGSYSTEMID].ToString());
            showParameter.CustomParams.Add("AcctOrgId", DictParams[InStockEstimateEdit.FACCTGORGID].ToString());
            showParameter.CustomParams.Add("AcctPolicyId", DictParams[InStockEstimateEdit.FACCTPOLICYID].ToString());
            showParameter.CustomParams.Add("LocalCurrId", LocalCurrency);
            //单据汇率
            showParameter.CustomParams.Add("Rate", rate);
            showParameter.ParentPageId = View.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Modal;

            // The lock flag and the selected bill form go on this view's own open parameters, not
            // on showParameter.
            View.OpenParameter.SetCustomParameter("LockTag", isLockValue ? "1" : "0");
            View.OpenParameter.SetCustomParameter("SelectedBillForm", ((View.Model.GetValue("FSelectedBillForm") as object)).ToString());
            // 传入费用明细参数，用来存放费用数据，界面不进行二次取数
            if(DictExpense.Count > 0 && DictExpense.ContainsKey(idx)) {
                Dictionary<string, Object> dictTemp = (Dictionary<string, Object>)DictExpense[idx];
                View.OpenParameter.SetCustomParameter("ExpenseObj", dictTemp["ExpenDynamicObject"] as DynamicObjectCollection);
            }
            else {
                View.OpenParameter.SetCustomParameter("ExpenseObj", null);
            }

            this.View.ShowForm(showParameter, (Kingdee.BOS.Core.DynamicForm.FormResult result) => {
                object objRet = result.ReturnData;
                if(objRet != null) {
                    Dictionary<string, object> dictRet = (Dictionary<string, object>)objRet;
                    var totalAmount = Convert.ToDecimal(dictRet[FTotalExpAmount]);
                    View.Model.SetValue(FAmount, totalAmount, idx);
                    var baseQuantity = Convert.ToDecimal(this.Model.GetValue(FBASEQTY, idx));
                    // A zero quantity keeps the old price while the amount still changes.
                    if(baseQuantity != new decimal(0)) {
                        View.Model.SetValue(FPrice, totalAmount / baseQuantity, idx);
                    }
                    if(DictExpense.ContainsKey(idx)) {
                        DictExpense.Remove(idx);
                        // 为了更新调回的值
                        DictExpense.Add(idx, dictRet);
                    } else
                        DictExpense.Add(idx, dictRet);
                }
            });
        }

        /// <summary>
        /// 保存前获取单据是否已生成凭证
        /// </summary>
        private Dictionary<long, bool> GetBillVoucherDictBeforeSave(DynamicObjectCollection dyObjCol) {

            // Asks which source bills already have vouchers in the account books loaded by the
            // filter. No bill ids or no books gives an empty result, so no row is marked. The
            // caller checks only whether a bill id is present as a key.
            Dictionary<long, bool> dicRet = new Dictionary<long, bool>();
            var lstBillKeyValue = dyObjCol.Select(p => Convert.ToInt64(p["BILLIDKEY"])).ToList();
            if(ListUtils.IsEmpty(lstBillKeyValue) || ListUtils.IsEmpty(_acctBookIdList)) {
                return dicRet;
            }
            string strBillFormId = DictParams["BillForm"].ToString();
            dicRet = CommonServiceHelper.CheckBizBillHasVoucher(this.Context, strBillFormId, lstBillKeyValue, _acctBookIdList);
            return dicRet;
        }

        /// <summary>
        /// 保存并更新单据
        /// </summary>
        private void SaveAndUpdateBill() {
            //250202  [物料暂估界面]保存时取数应来自datamodel,而非页面
            List<KeyValuePair<int, string>> retersList = new List<KeyValuePair<int, string>>();
            //260425	【转单】【引入费用】录入报错
            int li_BillsNum = 0;
            StringBuilder batchUpdateSql = new StringBuilder();
            long materCostId = 0;
            DynamicObject expObj = null;
            //存货暂估维护 遵循控制参数控制走
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);
            DynamicObjectType expType = null;
            string errValue = string.Empty;
            string strCurBillForm = DictParams["BillForm"].ToString();
            long localCurrencyId = Convert.ToInt64(DictParams["LocalCurrency"]);
            int amountDecimal = Convert.ToInt32(DictParams["amountDecimal"]);

            var entity = View.Model.BusinessInfo.GetEntity(FEntity);
            var dyObjCol = View.Model.GetEntityDataObject(entity);
            if(dyObjCol != null && dyObjCol.Count > 0) {
                List<InStockEstimateObject> listObj = new List<InStockEstimateObject>() { };
                var bIdKeyList = new List<long>();
                #region 更新保存前是否有凭证
                Dictionary<long, bool> _isHasVoucherOfBillEntrys = GetBillVoucherDictBeforeSave(dyObjCol);
                long _billKeyValue = 0;
                foreach(DynamicObject dyo in dyObjCol) {
                    _billKeyValue = Convert.ToInt64(dyo["BILLIDKEY"]);
                    if(_isHasVoucherOfBillEntrys.ContainsKey(_billKeyValue)) {
                        // Marks the model row itself, so the row is skipped now and by later
                        // imports in this session.
                        dyo["ISVOUCHER"] = "1";
                    }
                    if(Convert.ToInt32(dyo["ISVOUCHER"]) == 1) {
                        li_BillsNum++;
                        continue;
                    }
                    InStockEstimateObject item = new InStockEstimateObject();
                    item.BillFormId = strCurBillForm;
                    item.BillFId = Convert.ToInt64(dyo["BILLIDKEY"]);
                    item.BillFEntryId = Convert.ToInt64(dyo["BILLENTRYID"]);
                    item.AcctgPriceSource = AcctgPriceSource.HandModify_InStockEstimate;
                    item.CurrencyId = localCurrencyId;
                    if((dyo["ExchangeRate"] != null) && !string.IsNullOrWhiteSpace(dyo["ExchangeRate"].ToString()))
                        item.ExchangeRate = Convert.ToDecimal(dyo["ExchangeRate"]);
                    else
                        item.ExchangeRate = new decimal(0);
                    item.Price = Convert.ToDecimal(dyo["Price"]);
                    //300233	K3引入分割物料暂估时无法保存
                    decimal sumAmount = FieldFormatterUtil.MathRound(Convert.ToDecimal(dyo["Amount"]), this.RoundType, amountDecimal);
                    item.Amount = sumAmount;
                    // bIdKeyList keeps one-based numbers for the message, while retersList keeps
                    // zero-based indexes for coloring. The row is not added to the save list.
                    if(Math.Abs(item.Amount) > Convert.ToDecimal(1e+13) || Math.Abs(item.Price) > Convert.ToDecimal(1e+13)) {
                        bIdKeyList.Add(li_BillsNum + 1); 
                        retersList.Add(new KeyValuePair<int, string>(li_BillsNum, "#FF0000"));
                        li_BillsNum++;
                        continue;
                    }
                    if(DictExpense.Count > 0 && isCost) {
                        // Finds the cached expense entry of this row by its index.
                        foreach(var items in DictExpense) {
                            if(li_BillsNum == items.Key) {
                                Dictionary<string, Object> dictTemp = items.Value as Dictionary<string, Object>;

                                DynamicObjectCollection objExp = dictTemp["ExpenDynamicObject"] as DynamicObjectCollection;
                                decimal sumExpenseAmt = objExp.Sum(r => Convert.ToDecimal(r["EXPAmount"]));
                                expType = objExp.DynamicCollectionItemPropertyType;
                                //TS_260270  分割重量模式物料，暂估成本，暂估时核算总额差异
                                decimal sumAmountDyo = FieldFormatterUtil.MathRound(Convert.ToDecimal(dictTemp["FTotalExpAmount"]), this.RoundType, amountDecimal);
                                // When the stored total disagrees with the sum of the lines, the
                                // sum wins and is written back into the cache.
                                if(sumExpenseAmt != sumAmountDyo) {
                                    sumAmountDyo = sumExpenseAmt;
                                    dictTemp["FTotalExpAmount"] = sumExpenseAmt;
                                }
                                if(sumAmount == sumAmountDyo) {
                                    item.ExpenseObject = objExp;
                                } else {
                                    item.ExpenseObject = objExp;
                                    item.IsSetDefaultValue = true;
                                    errValue = errValue + (li_BillsNum + 1).ToString() + ",";
                                    retersList.Add(new KeyValuePair<int, string>(li_BillsNum, "#FF0000"));
                                }
                            }
                        }
                    }
                    // Stays zero when the row has no local amount property or value.
                    decimal dyoAmount = new decimal(0);
                    if(dyo.DynamicObjectType.Properties.Contains(InStockEstimateEdit.FAmount_LC)) {
                        if(dyo[InStockEstimateEdit.FAmount_LC] != null) {
                            dyoAmount = FieldFormatterUtil.MathRound(Convert.ToDecimal(dyo[InStockEstimateEdit.FAmount_LC]), this.RoundType, amountDecimal);
                        }
                    }
                    // With no expense lines cached at all, a row whose amount differs from a
                    // nonzero local amount is flagged too. Amount 120 against local 100 is
                    // flagged; against local 0 it is not.
                    if(item.Amount != dyoAmount && dyoAmount != new decimal(0) && DictExpense.Count == 0 && isCost) {
                        item.IsSetDefaultValue = true;
                        errValue = errValue + (li_BillsNum + 1).ToString() + ",";
                        retersList.Add(new KeyValuePair<int, string>(li_BillsNum, "#FF0000"));
                    }
                    // Rows whose amount equals the local amount and that carry no expense lines
                    // are not sent. If no row remains, UpdateBillData reports that nothing
                    // changed.
                    if(item.Amount != dyoAmount || (item.ExpenseObject != null && item.ExpenseObject.Count != 0)) {
                        listObj.Add(item);
                    }
                    li_BillsNum++;
                }
                #endregion
                // Out-of-range values stop the save before any row is written.
                if(bIdKeyList.Count > 0) {
                    string rowNoList = string.Join(",", bIdKeyList);
                    //260433	K3中暂估引入单价金额精度最大的检查
                    string strAllB = string.Format(ResManager.LoadKDString("行号【{0}】的数据中单价或金额超出范围【-9999999999999.9999999999 , 9999999999999.9999999999】！请重新录入！", "003043000010727", SubSystemType.FIN), rowNoList);
                    View.ShowMessage(strAllB, MessageBoxType.Notice);
                    return;
                }
                // Cells of flagged rows turn red, and the default material expense item is loaded
                // for the message and for a "No" answer.
                if(!string.IsNullOrEmpty(errValue)) {
                    EntryGrid grid = View.GetControl<EntryGrid>(InStockEstimateEdit.FEntity);
                    grid.SetCellsBackcolor(InStockEstimateEdit.FPrice, retersList);
                    grid.SetCellsBackcolor(InStockEstimateEdit.FAmount, retersList);
                    materCostId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetDefaultMaterialExpenseID(this.Context);
                    FormMetadata expFormMetadata = MetaDataServiceHelper.Load(this.Context, "BD_Expense", true) as FormMetadata;
                    expObj = BusinessDataServiceHelper.LoadSingle(this.Context, materCostId, expFormMetadata.BusinessInfo.GetDynamicObjectType());
                    String strExpName = String.Empty;
                    LocaleValue retLocVal = expObj["Name"] as LocaleValue;
                    // The name is taken in the user's language; if none exists there, the message
                    // shows an empty name.
                    retLocVal.TryGetValue(Context.UserLocale.LCID, out strExpName);
                    errValue = errValue.Remove(errValue.Length - 1);
                    string[] a = errValue.Split(',');
                    var errorRowNum = a.Select(r => Convert.ToInt32(r)).ToList();

                    string msg = string.Format(ResManager.LoadKDString("行号为{0}的数据中金额与其输入的费用明细汇总金额不相等！请确定是否重新录入？(如果选[否]，金额会被汇总归集到{1}下!)", "003043000010728", SubSystemType.FIN), errValue, strExpName);
                    //如果选否，直接把数据更新数据库，不允许修改单行数据，如果修改单行金额、费用，会造成存货的金额、费用明细的汇总金额不相等，错误报“单行暂估金额与费用明细汇总的不一样
                    View.ShowMessage(msg, MessageBoxOptions.YesNo, (MessageBoxResult result) => {
                        // 260063  【WORKFLOW】【存货暂估维护】标准费用核算项目引入暂估单价费用项目金额校验
                        string[] tmpList = errValue.Split(',');
                        // "Yes" returns so the user can fix the rows, and nothing is saved.
                        if(result == MessageBoxResult.Yes) {
                            return;
                        } else if(result == MessageBoxResult.No) {
                            // "No" makes each flagged item's lines match its amount, then saves
                            // all items, unflagged ones included.
                            if(listObj.Count > 0) {
                                foreach(InStockEstimateObject item in listObj) {
                                    if(item.IsSetDefaultValue) {
                                        if(item.ExpenseObject != null) {
                                            // A single line takes the whole row amount, so 90
                                            // becomes 100. With several lines or none, one default
                                            // material-expense line carrying the amount replaces
                                            // them.
                                            if(item.ExpenseObject.Count == 1) {
                                                DynamicObjectCollection expS = item.ExpenseObject;
                                                expS[0]["EXPAmount"] = item.Amount;
                                            } else {
                                                CreateDefaultExpObj(item, expType, expObj, materCostId);
                                            }
                                        } else {
                                            CreateDefaultExpObj(item, expType, expObj, materCostId);
                                        }
                                    }
                                }
                                UpdateBillData(listObj, isCost);
                            }
                        }
                    }
                    , "", MessageBoxType.Notice);
                    // The save continues only inside the callback, so this method returns before
                    // the user answers.
                    return;
                } else {
                    // With no mismatches, all collected items are saved at once.
                    UpdateBillData(listObj, isCost);

                }
            }
        }

        /// <summary>
        /// 创建默认的费用项目
        /// </summary>
        /// <param name="item"></param>
        /// <param name="expType"></param>
        /// <param name="expObj"></param>
        /// <param name="materCostId"></param>
        private void CreateDefaultExpObj(InStockEstimateObject item, DynamicObjectType expType, DynamicObject expObj, long materCostId) {
            // Replaces the item's expense lines with one line for the default material expense,
            // carrying the full row amount. expType is null when no cached expense entry was read
            // during the save, in which case the row type is loaded from the expense form
            // metadata.
            if(item == null)
                return;
            if(expType == null) {
                FormMetadata formMetadata = MetaDataServiceHelper.Load(this.Context, "HS_INSTOCKESTIMATE_EXPENSE", true) as FormMetadata;
                Entity mainExpEntity = formMetadata.BusinessInfo.GetEntity("FExpEntity");
                expType = mainExpEntity.DynamicObjectType;
            }
            item.ExpenseObject = null;
            item.ExpenseObject = new DynamicObjectCollection(expType, null);
            DynamicObject objData = new DynamicObject(expType);
            objData["EXPENSEID_Id"] = materCostId;
            objData["EXPENSEID"] = expObj;
            objData["EXPAmount"] = item.Amount;
            item.ExpenseObject.Add(objData);
        }

        /// <summary>
        /// 更新源单数据并刷新界面
        /// </summary>
        /// <param name="listObj"></param>
        /// <param name="isCost"></param>
        private void UpdateBillData(List<InStockEstimateObject> listObj, bool isCost) {
            // Sends the items to the estimate service with DictParams and the settlement flag. On
            // success it records the estimate date for the dimensions and selected period, and
            // reloads grid and export rows with the current filter. It also clears DictExpense,
            // because row indexes change, and resets the expense button. An empty list shows
            // "nothing changed" and sends nothing.
            if(listObj == null || listObj.Count == 0) {
                View.ShowMessage(ResManager.LoadKDString("没有修改任何数据，保存失败！", "003043000010729", SubSystemType.FIN), MessageBoxType.Notice);
                return;
            }
            bool updateResult = IxbeNo.FIN.HS.ServiceHelper.InStockEstimateServiceHelper.UpdateSourceBillData(this.Context, listObj, DictParams, IsOrgSettle);
            if(updateResult) {
                Int64 acctSystemId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTGSYSTEMID]);
                Int64 acctOrgId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTGORGID]);
                Int64 acctPolicyId = Convert.ToInt64(DictParams[InStockEstimateEdit.FACCTPOLICYID]);

                InStockEstimateServiceHelper.SetInEstimateDate(this.Context, acctSystemId, acctOrgId,
                    acctPolicyId, this.selectedYear, selectedPeriod);
                //更新界面的保存前标记
                List<FlexParameters> FlexParam = new List<FlexParameters> { };
                var retDataDict = InStockEstimateServiceHelper.GetDataTable(this.Context, this.CurFilterParam, DictParams, FlexParam);
                DynamicObjectCollection dyRet = retDataDict["BindData"];
                dyColExport = retDataDict["ExportData"];
                BindEntry(dyRet, FlexParam);
                DictExpense.Clear();
                //NGC-34128 【WORKFLOW】保存后按控制参数设置维护费用按钮
                if(!isCost) {
                    this.View.GetMainBarItem("tbExpense").Enabled = false;
                } else {
                    this.View.GetMainBarItem("tbExpense").Enabled = true;
                }
                View.ShowMessage(ResManager.LoadKDString("保存成功！", "003043000000697", SubSystemType.FIN), MessageBoxType.Notice);
            } else
                View.ShowMessage(ResManager.LoadKDString("保存失败！", "003043000000700", SubSystemType.FIN), MessageBoxType.Notice);
        }

        #endregion
        #endregion
        #region 网控处理

        /// <summary>
        /// 维度相关的操作都会执行网控
        /// </summary>
        private void DoActionUnderNetworkControl() {
            //如果当前维度【会计核算体系+会计组织+会计政策】的期间不等于过滤的期间，则不允许进行保存
            int sysCurrYear = 0, sysCurrPeriod = 0;
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, out sysCurrYear, out sysCurrPeriod);
            //异常场景如存在两个财务组织共用一个核算体系，当前的财务组织已启用，另一个未启用，就会出现不一致的情况导致这里提示，实际上可能允许继续保存。
            if(this.CurrYear != sysCurrYear || this.CurrPeriod != sysCurrPeriod) {
                string strErrorMessage = ResManager.LoadKDString("当前维度的存货当前年期和过滤的年期不一致，不能进行保存操作！", "003043000033771", SubSystemType.FIN);
                this.View.ShowWarnningMessage(strErrorMessage, "", MessageBoxOptions.OK, null, MessageBoxType.Warning);
                return;
            }
            // Checkout and accounting conflicts are checked only when the selected period is the
            // current one.
            if(this.selectedYear == this.CurrYear && this.selectedPeriod == this.CurrPeriod) {
                //存货期末结账或暂估处理发生冲突，则暂估维护界面不允许保存
                bool isCheckOutRunning = BaseFunction.CheckIsNowCheckOut(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, CurrYear, CurrPeriod);
                if(isCheckOutRunning) {
                    string strErrorMessage = ResManager.LoadKDString("当前维度正在进行存货期末结账或反结账，不能进行保存操作！", "003043000033770", SubSystemType.FIN);
                    this.View.ShowWarnningMessage(strErrorMessage, "", MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    return;
                }
                //检测出库核算或成本计算发生冲突，则暂估维护界面不允许保存
                bool isAccounting = AcctgStencilServiceHelper.CheckIsNowAcctgingForBillForm(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, CurrYear, CurrPeriod, "HS_INSTOCKESTIMATE");
                if(isAccounting) {
                    string strErrorMessage = ResManager.LoadKDString("当前维度正在进行出库核算或成本计算，不能进行保存操作！", "003043000023143", SubSystemType.FIN);
                    this.View.ShowWarnningMessage(strErrorMessage, "", MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    return;
                }
            }
            // Created before the try block, so the finally block always has a result to commit,
            // even if the mutex call throws.
            NetworkCtrlResult result = new NetworkCtrlResult();
            FormMetadata formMetadata = MetaDataServiceHelper.Load(this.Context, "HS_INSTOCKESTIMATE", true) as FormMetadata;
            try {
                // 待互斥操作执行
                result = NetControlServiceHelper.GetMutexOperationNetCtlResult(Context, formMetadata, GetOperation(), new List<FormOperation>() { GetOperation() }, " ");
                if (result.StartSuccess)
                {
                    SaveAndUpdateBill();
                }
                else
                {
                    View.ShowWarnningMessage(result.Message, "", MessageBoxOptions.OK, null, MessageBoxType.Warning);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one inside SaveAndUpdateBill, is rethrown as a
                // KDException carrying the original message.
                throw new KDException(ResManager.LoadKDString("操作不成功!", "003043000000424", SubSystemType.FIN), ex.Message);
            }
            finally
            {
                // 只要启动了网控标识就需要去提交
                NetControlServiceHelper.CommitNetCtrl(Context, result);
            }
        }

        /// <summary>
        /// 网控的关键数据
        /// </summary>
        private FormOperation GetOperation() {
            // Builds a new operation object on each call, always with the same id, name and code,
            // so both arguments of the mutex call describe one operation.
            return new FormOperation { Id = operID, Name = operName, Operation = operNumber, OperationName = new LocaleValue(operName, this.Context.UserLocale.LCID) };
        }
        /// <summary>
        /// 只针对主要操作存在权限控制时使用
        /// </summary>
        private Boolean IsPermissionAuthored() {
            // Checks one permission item of this form for the current user. Without it, a notice
            // naming the form is shown and false is returned, which stops save, both imports and
            // expense maintenance.
            if (!CommonBusinessUtils.IsAuthorizePermission(Context, View.OpenParameter.SubSystemId, View.OpenParameter.FormId, "acb4d49528c343468103c43f4dfecda9", 0L))
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有{0}的保存权限！", "003043000010730", SubSystemType.FIN), View.BillBusinessInfo.GetForm().Name), MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 网控冲突和关闭页面时删除网控
        /// </summary>
        private void DeleteNetCtrl() {
            // Commits the held network control result through the service. The field itself is not
            // cleared; AddNetCtrl replaces it afterwards.
            if(!ObjectUtils.IsNullOrEmpty(networkCtrl)) {
                NetworkCtrlServiceHelper.CommitNetCtrl(this.Context, networkCtrl);
            }
        }

        /// <summary>
        /// 操作范围跟上操作的网控互斥
        /// </summary>
        private void LockToolBtnByNetCtrl(bool btnCtrl) {
            // 当前期间晚于系统当前年期
            if(isNowOrFuture) {
                View.GetMainBarItem("tbSave").Enabled = btnCtrl;
                View.GetMainBarItem("tbImport").Enabled = btnCtrl;
                View.GetMainBarItem("tbImportByAcctSys").Enabled = btnCtrl;
                View.GetMainBarItem("tbImportTemp").Enabled = btnCtrl;
                View.GetControl<EntryGrid>(FEntity).Enabled = btnCtrl;
            }
            string formTitle = (string)View.GetFormTitle();
            View.SetFormTitle(btnCtrl ? new LocaleValue(formTitle) : new LocaleValue(string.Format("{0}-{1}", formTitle, ResManager.LoadKDString("查看", "0034861000023297", SubSystemType.FIN))));
        }

        /// <summary>
        /// 增加网控对象
        /// </summary>
        private void AddNetCtrl(Int64 selectSystemId, Int64 selectOrgId, Int64 selectPolicyId) {
            // Network control is keyed by dimension id, year and period joined with '&'. The same
            // key with a live result keeps the existing control, while a new key commits the old
            // one first. Control is taken only for current or later periods, and only when the
            // system parameter does not turn it off. A failure shows the message, clears the key,
            // locks the screen and sets isNetConflict.
            isNetConflict = false;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(netCtrlString))
            {
                string newCtrlString = string.Format("{0}&{1}&{2}", CommonServiceHelper.GetDimensionIDByAcctPolicy(Context, selectSystemId, selectOrgId, selectPolicyId), selectedYear, selectedPeriod);
                // 核算维度和期间(年/月份)如果都没有变化并且网控对象不为空则不需要重新网控
                if (netCtrlString.Equals(newCtrlString) && !ObjectUtils.IsNullOrEmpty(networkCtrl))
                {
                    return;
                }
                DeleteNetCtrl();
                netCtrlString = newCtrlString;
                LockToolBtnByNetCtrl(true);
            }
            else
            {
                netCtrlString = string.Format("{0}&{1}&{2}", CommonServiceHelper.GetDimensionIDByAcctPolicy(Context, selectSystemId, selectOrgId, selectPolicyId), selectedYear, selectedPeriod);
            }
            //237646	暂估系统参数增加关闭网控的参数
            object closeByCheckOutPara = CommonServiceHelper.GetSystemParaData(this.Context, 0L, 
                SystemParaKeyConst.HS_COSTMAINTAINNETNOTCTRL, "HS_SystemParameter", 0L);
            // A missing or false parameter means network control stays on; only a true value turns
            // it off.
            bool isNetCtrlBycheckOut = ObjectUtils.IsNullOrEmptyOrWhiteSpace(closeByCheckOutPara) || 
                !Convert.ToBoolean(closeByCheckOutPara);
            // Year and period are packed as year times 100 plus period. Year Y period 3 gives
            // Y*100+3, which is below Y*100+5 for current period 5, so past periods skip network
            // control and are locked by BindYearAndPeriod instead.
            isNowOrFuture = selectedYear * 100 + selectedPeriod >= CurrYear * 100 + CurrPeriod;
            if (isNetCtrlBycheckOut && isNowOrFuture) 
            {
                networkCtrl = GetNetMutex();
                // The key is cleared and the result emptied, so the next AddNetCtrl builds a new
                // key and tries again.
                if (!networkCtrl.StartSuccess)
                {
                    string showMsg = networkCtrl.Message + Environment.NewLine + ResManager.LoadKDString("如需取消网控，请在成本管理系统参数中勾选“关闭成本维护相关功能网控”。", "003043000026640", SubSystemType.FIN);
                    this.View.ShowWarnningMessage(showMsg, "", MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    netCtrlString = string.Empty;
                    networkCtrl = new NetworkCtrlResult();
                    LockToolBtnByNetCtrl(false);
                    isNetConflict = true;
                    return;
                }
                LockToolBtnByNetCtrl(true);
            }
            else {
                LockToolBtnByNetCtrl(true);
            }
        }

        /// <summary>
        /// 维度发生变化需要重新网控
        /// </summary>
        private NetworkCtrlResult GetNetMutex() {
            // 取单据的名称，同一单据之间进行网控
            LocaleValue formName = View.BusinessInfo.GetForm().Name;
            // 获取指定的一个网控对象
            NetworkCtrlObject networkObj = NetworkCtrlServiceHelper.AddNetCtrlObj(
                Context, formName, GetType().Name, GetType().Name + netCtrlString, NetworkCtrlType.NoLockStart, null, " ", true, true);
            // 互斥实际就是加一个互斥网控操作，一对一的需求，不会用到多对多,修改为勾选可执行
            NetworkCtrlServiceHelper.AddMutexNetCtrlObj(Context, networkObj.Id, networkObj.Id);
            // 一次性调用，开始网控
            NetWorkRunTimeParam param = new NetWorkRunTimeParam();
            // This local hides the operName field for the rest of the method.
            LocaleValue operName = new LocaleValue(string.Format("{0}-({1}+{2}+{3}+{4}+{5})",
                (string)formName + ResManager.LoadKDString("-编辑", "003043000026641", SubSystemType.FIN),
                (View.Model.GetValue(FACCTGSYSTEMID) as DynamicObject)["Name"],
                (View.Model.GetValue(FACCTGORGID) as DynamicObject)["Name"],
                (View.Model.GetValue(FACCTPOLICYID) as DynamicObject)["Name"],
                selectedYear + ResManager.LoadKDString("年", "003043000001465", SubSystemType.FIN),
                selectedPeriod + ResManager.LoadKDString("期", "003043000007567", SubSystemType.FIN)
                ));
            param.BillName = formName;
            param.OperationName = operName;
            param.OperationDesc = (operName as object).ToString();
            return NetworkCtrlServiceHelper.BeginNetCtrl(Context, networkObj, param);
        }
        #endregion
        #region 页面属性
        /// <summary>
        /// 核算 体系ID
        /// </summary>
        private Int64 AcctSysID {
            // Returns 0 while the header field is empty, as do the properties below, so callers
            // such as GetIsCalByExpenItem and the save checks receive 0 before any filter is
            // applied.
            get {
                DynamicObject acctSysId = Model.GetValue(FACCTGSYSTEMID)
                    as DynamicObject;
                if(acctSysId != null) {
                    return Convert.ToInt64(acctSysId["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 核算组织ID
        /// </summary>
        private Int64 AcctOrgID {
            get {
                DynamicObject acctOrg = Model.GetValue(FACCTGORGID)
                    as DynamicObject;
                if(acctOrg != null) {
                    return Convert.ToInt64(acctOrg["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 会计政策ID
        /// </summary>
        private Int64 AcctPolicyID {
            // Read by the costing-mode checks in export, import, price merging, saving and the row
            // double click.
            get {
                DynamicObject acctPolicy = View.Model.GetValue(FACCTPOLICYID)
                    as DynamicObject;
                if(acctPolicy != null) {
                    return Convert.ToInt64(acctPolicy["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 币别ID
        /// </summary>
        private Int64 CurrencyID {
            // Compared with PRICECURR in GetEntryRowAmount and passed as the target currency in
            // ImportByAcctSystem.
            get {
                DynamicObject currency = Model.GetValue(FCURRENCYID) as DynamicObject;
                if(currency != null) {
                    return Convert.ToInt64(currency["Id"]);
                }
                return 0;
            }
        }
        #endregion
    }
}
