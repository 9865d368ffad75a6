/*
 * Serves as the list plugin for initial accounting data records (form HS_INITCALCULATE): it limits
 * which rows the list shows and runs the toolbar actions. BarItemClick first works out whether any
 * selected record's accounting system, organization and policy has ended initialization, then
 * hands that flag to the action the toolbar key picks: delete, fetch initial stock data, export,
 * import, compare with stock, or write amounts back to stock. CheckData and IsPermissionAuthored
 * both read the selection's dimension ids through GetSelRowAcctDimeIds, so every click can run
 * that query. Export is split in two: the settings dialog's callback fills the Export* fields, and
 * only then does DoExport read them. The fetch dialog is wrapped in a network mutex that
 * AddNetCtrl stores in NetworkCtrl and DeleteNetCtrl commits when the dialog closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Business.Bill.Utils.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 初始核算数据列表插件
    /// </summary>
    public class InitCalculateList : AbstractListPlugIn
    {
        /// <summary>
        /// 网控锁对象。
        /// </summary>
        private NetworkCtrlResult NetworkCtrl;

        /// <summary>
        /// 通过设置引出
        /// </summary>
        private bool ExportBySetting = false;
        /// <summary>
        /// 引出核算体系id
        /// </summary>
        private long ExportAcctSysId = 0;
        /// <summary>
        /// 引出核算组织id
        /// </summary>
        private long ExportAcctOrgId = 0;
        /// <summary>
        /// 引出会计政策id
        /// </summary>
        private long ExportAcctPolicId = 0;
        /// <summary>
        /// 引出费用项目ids
        /// </summary>
        private List<String> ExportExpenIds;

        /// <summary>
        /// Returns true as soon as one selected record's system/organization/policy triple reports
        /// ended HS initialization. It returns false when nothing is selected, when the query finds
        /// no records, or when none has ended. For example, with two records where only the second
        /// has ended, the loop checks the first, then returns true on the second. The three arrays
        /// come from the same query rows, so index i refers to the same record in each.
        /// </summary>
        private bool CheckData()
        {
            long[] acctSysIds=null;
            long[] acctOrgIds =null;
            long[] acctPolicIds =null;
            GetSelRowAcctDimeIds(out acctSysIds, out acctOrgIds, out acctPolicIds);
            if (acctSysIds == null || acctOrgIds == null || acctPolicIds == null)
            {
                return false;
            }
            for (int i = 0; i < acctSysIds.Length; i++)
            {
                if (CommonServiceHelper.IsEndInit(base.Context, acctOrgIds[i], acctSysIds[i], acctPolicIds[i], "HS"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取选中行的账簿维度信息
        /// </summary>
        /// <param name="acctSysId">核算体系</param>
        /// <param name="acctOrgId">核算组织</param>
        /// <param name="acctPolId">会计政策</param>
        private void GetSelRowAcctDimeIds(out long[] acctSysId, out long[] acctOrgId, out long[] acctPolId)
        {
            // Starting all three outputs at null lets callers tell "no selection or no records
            // found" apart from a real result. The early return and an empty query both leave them
            // null.
            acctSysId = null;
            acctOrgId = null;
            acctPolId = null;

            string strSql = string.Empty;
            // 判断是否选中行
            if (ListView.SelectedRowsInfo == null || ListView.SelectedRowsInfo.Count == 0)
            {
                return;
            }
            // Several selected rows can share one primary key, so Distinct queries each record
            // once. The arrays filled below have one slot per row the query returns, not one per
            // selected row.
            var ids = ListView.SelectedRowsInfo.Select(i => i.PrimaryKeyValue).Distinct().ToArray();
            // Several ids produce an IN list and a single id produces an equality test. For
            // example, ids 101 and 102 give " FID in (101,102) ", and 101 alone gives " FID = 101
            // ". The ids are joined into the filter text as they are.
            if (ids.Length > 1)
            {
                strSql = string.Format(" FID in ({0}) ", string.Join(",", ids));
            }
            else
            {
                strSql = string.Format(" FID = {0} ", ids[0]);
            }

            var queryBuilderParemeter = new QueryBuilderParemeter
            {
                FormId = "HS_INITCALCULATE",
                SelectItems = SelectorItemInfo.CreateItems(new string[] { "FACCTGSYSTEMID", "FACCTGORGID", "FACCTPOLICYID" }),
                FilterClauseWihtKey = strSql
            };

            // The parameter list stays empty because the filter string already holds the id
            // values.
            var param = new List<SqlParam>();
            DynamicObjectCollection initCalculates = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, param);
            // When the query returns nothing, all three outputs stay null. CheckData then returns
            // false and IsPermissionAuthored returns true.
            if (initCalculates.Count > 0)
            {
                acctSysId = new long[initCalculates.Count];
                acctOrgId = new long[initCalculates.Count];
                acctPolId = new long[initCalculates.Count];

                for (int i = 0; i < initCalculates.Count; i++)
                {
                    acctSysId[i] = Convert.ToInt64(initCalculates[i]["FACCTGSYSTEMID"]);
                    acctOrgId[i] = Convert.ToInt64(initCalculates[i]["FACCTGORGID"]);
                    acctPolId[i] = Convert.ToInt64(initCalculates[i]["FACCTPOLICYID"]);
                }
            }
        }
        /// <summary>
        /// Checks the given permission item against the accounting organization of each selected
        /// record. It fails on the first organization that lacks it. With no selection, or no
        /// records found, it returns true, which leaves the action's own row-count checks to reject
        /// the click.
        /// </summary>
        private bool IsPermissionAuthored(string perItemId)
        {
            long[] acctSysIds = null;
            long[] acctOrgIds = null;
            long[] acctPolicIds = null;
            GetSelRowAcctDimeIds(out acctSysIds, out acctOrgIds, out acctPolicIds);
            if (acctOrgIds == null)
            {
                return true;
            }
            for (int i = 0; i < acctOrgIds.Length; i++)
            {
                if (!CommonBusinessUtils.IsAuthorizePermission(this.Context, this.View.OpenParameter.SubSystemId, "HS_INITCALCULATE", perItemId, acctOrgIds[i]))
                {
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// The gates run in a fixed order: permission, then ended initialization (the flag computed
        /// in BarItemClick), then exactly one selected row, then the default-system/default-policy
        /// rule. The write-back service is called only once every gate has passed.
        /// </summary>
        private void InsertStock(bool isEndInit)
        {
            if (!IsPermissionAuthored("a4f3864bb9964ceba2e2f3075054c853"))
            {
                base.View.ShowMessage(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有{0}的反写库存权限！", "003043000010674", SubSystemType.FIN, new object[0]), this.View.BillBusinessInfo.GetForm().Name), MessageBoxType.Notice);
            }
            else if (isEndInit)
            {
                base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("该核算体系+核算组织+会计政策已经结束初始化，不能维护数据！", "003043000010685", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
            }
            else
            {
                ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
                if (selectedRows.Count > 1)
                {
                    base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("基于性能考虑，目前只支持单选！", "003043000028538", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                }
                else if (selectedRows.Count < 1)
                {
                    base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请勾选需要反写金额的行！", "003043000030506", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                }
                else
                {
                    // In the standard edition the organizations come from the current
                    // organization's main organization, and the accounting and stock organization
                    // are the same. Otherwise both are read from the selected row.
                    long accountingOrgId;
                    long stockOrgId;
                    if (base.Context.IsStandardEdition())
                    {
                        // 标准版上下文的组织没有支持用户，使用组织的主组织
                        accountingOrgId = Convert.ToInt64(CommonServiceHelper.GetMainOrgIDBySubOrgID(base.Context, base.Context.CurrentOrganizationInfo.ID));
                        stockOrgId = accountingOrgId;
                    }
                    else
                    {
                        // List data rows expose base data fields with an "_Id" suffix, and those
                        // keys are read here. Convert.ToInt64 turns the stored values into ids.
                        accountingOrgId = Convert.ToInt64(this.ListView.SelectedRowsInfo[0].DataRow["FACCTGORGID_Id"]);
                        stockOrgId = Convert.ToInt64(this.ListView.SelectedRowsInfo[0].DataRow["FHeadStockOrgID_Id"]);
                    }
                    long accountingsysId = Convert.ToInt64(this.ListView.SelectedRowsInfo[0].DataRow["FACCTGSYSTEMID_Id"]);
                    long Org_Id = accountingOrgId;
                    long accountingPolicyId = Convert.ToInt64(this.ListView.SelectedRowsInfo[0].DataRow["FACCTPOLICYID_Id"]);
                    long Org_id2 = stockOrgId;
                    long productOnlyId = Convert.ToInt64(this.ListView.SelectedRowsInfo[0].DataRow["FHeadStockID_Id"]);
                    // Looks up the default accounting policy for the chosen organization and
                    // system, so it can be compared with the row's own policy.
                    long policyId = CommonServiceHelper.GetDefaultAccountPolicyID(base.Context, Org_Id, accountingsysId);
                    // The write-back is allowed only when the system is the main accounting system
                    // and the row's policy equals that default. For example, main system with
                    // policy 5 against a default of 5 proceeds, while a default of 7 shows the
                    // notice.
                    if (!(CommonServiceHelper.IsMainAcctSystem(base.Context, accountingsysId) && accountingPolicyId == policyId))
                    {
                        base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("反写库存只针对默认核算体系及默认会计政策！", "003043000010675", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    }
                    else
                    {
                        // The service receives the system, accounting organization, policy, stock
                        // organization and the row's FHeadStockID_Id value.
                        IOperationResult result = InitCalculateServiceHelper.UpdateInitStockAmt(base.Context, accountingsysId, Org_Id, accountingPolicyId, Org_id2, productOnlyId);
                        if (result.IsSuccess)
                        {
                            base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("反写库存成功！", "003043000000655", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                        }
                        else if (result.ValidationErrors != null && result.ValidationErrors.Count > 0)
                        {
                            this.View.ShowMessage(result.ValidationErrors[0].Message, MessageBoxType.Notice);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same permission and ended-initialization gates as InsertStock, with a different
        /// permission item. Only more than one row is rejected here, because BarItemClick has
        /// already refused an empty selection before asking for confirmation.
        /// </summary>
        private void CheckDataToStock(bool isEndInit)
        {
            if (!IsPermissionAuthored("fce8b1aca2144beeb3c6655eaf78bc34"))
            {
                base.View.ShowMessage(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有{0}的新增权限！", "003043000010672", SubSystemType.FIN, new object[0]), this.View.BillBusinessInfo.GetForm().Name), MessageBoxType.Notice);
            }
            else if (isEndInit)
            {
                base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("该核算体系+核算组织+会计政策已经结束初始化，不能维护数据！", "003043000010685", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
            }
            else
            {
                ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
                if (selectedRows.Count > 1)
                {
                    base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("基于性能考虑，目前只支持单选！", "003043000028538", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                }
                else
                {
                    // The organizations are kept as strings because they are passed only as custom
                    // parameters to the report form.
                    string accountingOrgId;
                    string stockOrgId;
                    if (base.Context.IsStandardEdition())
                    {
                        // 标准版上下文的组织没有支持用户，使用组织的主组织
                        accountingOrgId = Convert.ToString(CommonServiceHelper.GetMainOrgIDBySubOrgID(base.Context, base.Context.CurrentOrganizationInfo.ID));
                        stockOrgId = accountingOrgId;
                    }
                    else
                    {
                        accountingOrgId = Convert.ToString(this.ListView.SelectedRowsInfo[0].DataRow["FACCTGORGID_Id"]);
                        stockOrgId = Convert.ToString(this.ListView.SelectedRowsInfo[0].DataRow["FHeadStockOrgID_Id"]);
                    }
                    // Opens HS_INITCOMPARERPT as a modal form. It receives the selected row's
                    // system, organization, policy, stock organization and FHeadStockID_Id value
                    // under the five custom parameter keys.
                    DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
                    dynamicFormShowParameter.FormId = "HS_INITCOMPARERPT";
                    dynamicFormShowParameter.CustomParams.Add("acctSystemId", Convert.ToString(this.ListView.SelectedRowsInfo[0].DataRow["FACCTGSYSTEMID_Id"]));
                    dynamicFormShowParameter.CustomParams.Add("acctOrgId", accountingOrgId);
                    dynamicFormShowParameter.CustomParams.Add("acctPolicyId", Convert.ToString(this.ListView.SelectedRowsInfo[0].DataRow["FACCTPOLICYID_Id"]));
                    dynamicFormShowParameter.CustomParams.Add("stockOrgId", stockOrgId);
                    dynamicFormShowParameter.CustomParams.Add("stockId", Convert.ToString(this.ListView.SelectedRowsInfo[0].DataRow["FHeadStockID_Id"]));
                    dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
                    base.View.ShowForm(dynamicFormShowParameter);
                }
            }
        }

        /// <summary>
        /// When the custom filter flag FSelectAllOrg is set, the list is limited to the accounting
        /// organizations loaded from ORG_Organizations. Otherwise the filter string is replaced by
        /// the one BaseFunction builds from the user's authorized organizations on FACCTGORGID.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // A missing flag counts as false. A present value is parsed with Convert.ToBoolean, so
            // it must read as a boolean string.
            var obj = this.ListModel.FilterParameter.CustomFilter["FSelectAllOrg"];
            bool isShowAll = false;
            if (obj != null)
            {
                isShowAll = Convert.ToBoolean(obj.ToString());
            }
            if (isShowAll)
            {
                var selectors = new List<SelectorItemInfo>();
                selectors.Add(new SelectorItemInfo("FORGID"));
                selectors.Add(new SelectorItemInfo("FNUMBER"));
                selectors.Add(new SelectorItemInfo("FNAME"));
                var qf = new OQLFilter();
                // A user whose first type is DbUser gets no organization restriction. All
                // organizations that ORG_Organizations returns are loaded.
                if (this.View.Model.UserTypes[0] != UserType.DbUser)
                {
                    // 绑定当前组织人员对业务对象有权限的组织
                    var userAuthOrgsFilter = new OQLFilterHeadEntityItem();
                    string propertyKey = string.Empty;
                    List<long> validOrgIds = null;
                    // If the parent form uses organization filtering, the allowed organizations
                    // are those with View permission on the parent form's business object. If not,
                    // they are every organization related to the user.
                    if (this.View.Model.IsUseOrgFilter(out propertyKey, this.View.ParentFormView.BillBusinessInfo))
                    {
                        BusinessObject businessObject = new BusinessObject();
                        businessObject.Id = this.View.ParentFormView.BillBusinessInfo.GetForm().Id;
                        businessObject.PermissionControl = this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl;
                        businessObject.SubSystemId = this.View.ParentFormView.Model.SubSytemId;

                        validOrgIds = PermissionServiceHelper.GetPermissionOrg(
                            base.Context,
                            businessObject, PermissionConst.View);
                    }
                    else
                    {
                        var allRelatePermissionOrgs = PermissionServiceHelper.GetUserOrg(this.View.Context);
                        validOrgIds = allRelatePermissionOrgs.Select(p => p.Id).ToList();
                    }
                    // With no allowed organizations, the filter becomes FORGID = -1 instead of
                    // being left off. This keeps the load below from returning every organization.
                    if (validOrgIds == null || validOrgIds.IsEmpty())
                    {
                        userAuthOrgsFilter.FilterString = string.Format("{0} = -1 ", "FORGID");
                    }
                    else
                    {
                        userAuthOrgsFilter.FilterString = string.Format("{0} in ({1})", "FORGID", string.Join(",", validOrgIds));
                    }
                    // 增加查询条件，当前组织权限范围内的组织
                    qf.Add(userAuthOrgsFilter);
                }

                // Only the organization Id from each loaded object is used. It feeds the
                // FACCTGORGID IN clause below.
                var ds = BusinessDataServiceHelper.Load(base.Context, "ORG_Organizations", selectors, qf);
                var filterOrg = new List<string>();
                foreach (var item in ds)
                {
                    filterOrg.Add(item["Id"].ToString());
                }
                // The organization clause is ANDed onto any existing filter. For example, a filter
                // "A" and organizations 1 and 2 give "A AND  FACCTGORGID in (1,2) ".
                if (filterOrg.Count > 0)
                {
                    var orgIds = string.Join(",", filterOrg);
                    var f = string.Format(" {0} in ({1}) ", "FACCTGORGID", orgIds);
                    if (string.IsNullOrEmpty(e.FilterString))
                    {
                        e.FilterString = f;
                    }
                    else
                    {
                        e.FilterString = e.FilterString + " AND " + f;
                    }
                }
                else if (string.IsNullOrEmpty(e.FilterString))
                {
                    e.FilterString = " 1=2 ";
                }
                else
                {
                    e.FilterString = e.FilterString + " AND 1=2 ";
                }
            }
            else
            {
                e.FilterString = BaseFunction.GetFilterForBillListByAuthOrgs(base.Context, this.Model, e, "FACCTGORGID");
            }
        }

        
        /// <summary>
        /// Every toolbar key is upper-cased and matched here. Each recognized action first passes
        /// the license view-only check, and unrecognized keys do nothing beyond the base handler.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            bool isEndInit = false;
            // The flag is computed before the key is matched, so every toolbar click runs the
            // selection query. The value is then captured for the action, including inside the
            // confirmation callback below.
            isEndInit = this.CheckData();
            string text = e.BarItemKey.ToUpperInvariant();
            if (text != null)
            {
                if (!(text == "TBDELETE"))
                {
                    if (!(text == "TBGETINITSTOCKDATA"))
                    {
                        if (text == "TBNEWOUTPUT")
                        {
                            LicenseVerifier.CheckViewOnlyOperation(base.Context, Kingdee.BOS.Resource.ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                            this.GetOutPutData();
                            return;
                        }
                        if (text == "TBNEWINPUT")
                        {
                            LicenseVerifier.CheckViewOnlyOperation(base.Context, Kingdee.BOS.Resource.ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                            this.DoInPutData();
                            return;
                        }
                        if (text == "TBCHECKDATA")
                        {
                            LicenseVerifier.CheckViewOnlyOperation(base.Context, Kingdee.BOS.Resource.ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                            ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
                            // The empty selection is refused before the confirmation dialog, so
                            // CheckDataToStock never sees zero rows.
                            if (selectedRows.Count < 1)
                            {
                                base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择需要对数的初始核算数据录入单据！", "003043000028541", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                                return;
                            }
                            // The user is warned that many selected records can make the
                            // comparison time out. Only a Yes answer continues to
                            // CheckDataToStock, with the flag captured when the button was
                            // clicked.
                            base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("选择单据越多，对数时间越长，可能会导致事务超时对账失败，失败后可适当减少选择的单据量，重新进行对账。", "003043000028542", SubSystemType.FIN, new object[0]), MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    this.CheckDataToStock(isEndInit);
                                }
                            }, "", MessageBoxType.Notice);
                            return;
                        }
                        if (text == "TBINSERTSTOCK")
                        {
                            LicenseVerifier.CheckViewOnlyOperation(base.Context, Kingdee.BOS.Resource.ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                            this.InsertStock(isEndInit);
                            return;
                        }
                    }
                    else
                    {
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, Kingdee.BOS.Resource.ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                        this.OpenGetInitStockDataView();
                    }
                }
                else
                {
                    // Delete is checked for permission first and for ended initialization second.
                    // Either failure shows an error and sets e.Cancel so the delete does not go
                    // on. When both pass, nothing here stops the delete.
                    LicenseVerifier.CheckViewOnlyOperation(base.Context, Kingdee.BOS.Resource.ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                    if (!IsPermissionAuthored("24f64c0dbfa945f78a6be123197a63f5"))
                    {
                        base.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有初始核算数据录入的删除权限！", "003043000013491", SubSystemType.FIN, new object[0]), "", MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                    if (isEndInit)
                    {
                        base.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("当前选择的初始核算数据，存在体系组织会计政策已经结束初始化，请在【存货核算初始化】进行【反初始化】操作后，再进行删除！", "003043000028540", SubSystemType.FIN, new object[0]), "", MessageBoxType.Notice);
                        e.Cancel = true;
                    }
                }
            }

        }

        /// <summary>
        /// 设置引出标志，避免引出时多次请求页面
        /// </summary>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicId"></param>
        /// <param name="expenIds"></param>
        private void DealExportSettingPara(long acctSysId, long acctOrgId, long acctPolicId, string expenIds)
        {
            // Any zero id makes this return at once and leaves the earlier Export* values
            // unchanged. DoExport then runs with whatever those fields held before.
            if (acctSysId == 0 || acctOrgId == 0 || acctPolicId == 0)
            {
                return;
            }
            ExportAcctSysId = acctSysId;
            ExportAcctOrgId = acctOrgId;
            ExportAcctPolicId = acctPolicId;
            // The expense id list is reset to empty on each valid call, then filled from the
            // comma-separated text. For example, "11,12" becomes ["11","12"], and blank text
            // leaves the list empty.
            ExportExpenIds = new List<string>();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(expenIds))
            {
                var arrExpenIds = expenIds.Split(',');
                if (arrExpenIds.Length > 0)
                    ExportExpenIds = arrExpenIds.ToList();
            }
        }

        /// <summary>
        /// 引出根据设置的查询条件进行引出
        /// </summary>
        private void GetOutPutData()
        {
            // Opens the export settings dialog HS_INTISTOCKOUTPUT as a modal with this page as
            // parent. The export itself runs inside the close callback, and only when the dialog
            // returns data.
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_INTISTOCKOUTPUT";
            showParameter.ParentPageId = this.View.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(showParameter, result =>
            {
                if (result.ReturnData != null)
                {
                    object resultData = result.ReturnData;
                    ExportBySetting = true;
                    // ReturnData must be a Dictionary<string, object> holding ACCTSYSID,
                    // ACCTORGID, ACCTPOLICID and EXPENIDS. The fields have to be stored before
                    // DoExport runs, because DoExport reads them rather than taking parameters.
                    Dictionary<string, object> dic = (Dictionary<string, object>)resultData;

                    long acctSysId = Convert.ToInt64(dic["ACCTSYSID"]);
                    long acctOrgId = Convert.ToInt64(dic["ACCTORGID"]);
                    long acctPolicId = Convert.ToInt64(dic["ACCTPOLICID"]);
                    string expenIds = Convert.ToString(dic["EXPENIDS"]);

                    DealExportSettingPara(acctSysId, acctOrgId, acctPolicId, expenIds);
                    this.DoExport();


                }
            });
        }

        /// <summary>
        /// 引出 优化单据头只有一条数据的时候也用高级引出
        /// </summary>
        private void DoExport()
        {
            // Whether the policy is costed by expense item decides the column layout. Costed
            // policies get one amount column per expense item; others get a single unit price and
            // amount pair.
            var isCost = CommonServiceHelper.GetIsCalByExpenItem(base.Context, ExportAcctPolicId);

            if (isCost)
            {
                DoCustomExportArgs doCustomExportArgs = new DoCustomExportArgs();
                // The head rows describe the expense item columns. Each row's FNAME builds the
                // caption and its FEXPENEXPOERID builds the field name in GetExcelFidlds.
                var head = InitCalculateServiceHelper.GetOutPutExpenseHead(Context, ExportAcctSysId, ExportAcctOrgId, ExportAcctPolicId, ExportExpenIds);
                var data = InitCalculateServiceHelper.GetInitCalculateOutPutData(Context,
                    ExportAcctSysId, ExportAcctOrgId, ExportAcctPolicId, isCost, ExportExpenIds);

                // An empty result shows a notice and stops, so no file is produced without data
                // rows.
                if (data.IsEmpty())
                {
                    base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("没有需要引出的数据！", "003043000010733", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return;
                }

                // Two header rows are built. The first uses field names as captions and the second
                // uses localized captions, and both go to the platform's custom export.
                var headers = new List<List<ExcelField>>();
                headers.Add(GetExcelFidlds(head, isCost, true));
                headers.Add(GetExcelFidlds(head, isCost, false));

                doCustomExportArgs.DataSource = data.ToList();
                doCustomExportArgs.Headers = headers;

                ImportExportUtils.DoCustomExport(this.View, doCustomExportArgs);
            }
            else
            {
                DoCustomExportArgs doCustomExportArgs = new DoCustomExportArgs();
                var data = InitCalculateServiceHelper.GetInitCalculateOutPutData(Context,
                    ExportAcctSysId, ExportAcctOrgId, ExportAcctPolicId, isCost, ExportExpenIds);

                if (data.IsEmpty())
                {
                    base.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("没有需要引出的数据！", "003043000010733", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return;
                }

                var headers = new List<List<ExcelField>>();
                // No head rows are passed in the non-costed branch. With isCost false,
                // GetExcelFidlds never reads head and adds the price and amount columns instead.
                headers.Add(GetExcelFidlds(null, isCost, true));
                headers.Add(GetExcelFidlds(null, isCost, false));

                doCustomExportArgs.DataSource = data.ToList();
                doCustomExportArgs.Headers = headers;

                ImportExportUtils.DoCustomExport(this.View, doCustomExportArgs);
            }

        }
        /// <summary>
        /// 数据引出重新处理关键字段列高亮问题
        /// </summary>
        /// <returns></returns>
        private List<ExcelField> GetExcelFidlds(DynamicObjectCollection head, bool isCost, bool isFirstRow)
        {
            // Builds one header row. With isFirstRow each caption is the field name itself;
            // otherwise it is a localized label. FBillNo, FSEQ and FINITAMOUNT are marked as key
            // fields only on the second row, while expense columns are marked only on the first.
            // Marked captions get the "*" prefix from GetExportExcelField.
            List<ExcelField> excelFields = new List<ExcelField>();
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("核算体系", "003043000010708", SubSystemType.FIN, new object[0]) : "FACCTGSYSTEMNAME", "FACCTGSYSTEMNAME", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("核算组织", "003043000010709", SubSystemType.FIN, new object[0]) : "FACCTGORGNAME", "FACCTGORGNAME", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("会计政策", "003043000010710", SubSystemType.FIN, new object[0]) : "FACCTPOLICYNAME", "FACCTPOLICYNAME", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("库存组织", "003043000000367", SubSystemType.FIN, new object[0]) : "fstockorgname", "fstockorgname", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("仓库", "003043000000370", SubSystemType.FIN, new object[0]) : "fstockname", "fstockname", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("仓位", "003043000010701", SubSystemType.FIN, new object[0]) : "fstockloc", "fstockloc", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("货主", "003043000000373", SubSystemType.FIN, new object[0]) : "fownername", "fownername", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("本位币", "003043000010711", SubSystemType.FIN, new object[0]) : "floccurrencyname", "floccurrencyname", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("单据编号", "003043000010687", SubSystemType.FIN, new object[0]) : "FBillNo", "FBillNo", typeof(string), !isFirstRow));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("单据行号", "003043000010750", SubSystemType.FIN, new object[0]) : "FSEQ", "FSEQ", typeof(int), !isFirstRow));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("物料编码", "003043000010690", SubSystemType.FIN, new object[0]) : "fmaterialno", "fmaterialno", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("物料名称", "003043000010691", SubSystemType.FIN, new object[0]) : "fmaterialname", "fmaterialname", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("规格型号", "003043000010692", SubSystemType.FIN, new object[0]) : "FMODEL", "FMODEL", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("批号", "003043000010693", SubSystemType.FIN, new object[0]) : "flotnumber", "flotnumber", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("BOM版本", "003043000011124", SubSystemType.FIN, new object[0]) : "fbomnumber", "fbomnumber", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("辅助属性", "003043000010741", SubSystemType.FIN, new object[0]) : "FAUXPROP", "FAUXPROP", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("库存状态", "003043000010703", SubSystemType.FIN, new object[0]) : "fstockstatusname", "fstockstatusname", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("基本单位", "003043000010695", SubSystemType.FIN, new object[0]) : "funitname", "funitname", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("期初数量", "003043000028543", SubSystemType.FIN, new object[0]) : "FINITQTY", "FINITQTY", typeof(decimal), false));
            // The expense columns are used only when costing is on and head has rows. A costed
            // policy with no expense items falls back to the unit price and amount columns.
            if (isCost && !head.IsEmpty())
            {
                foreach (var item in head)
                {
                    // Each expense item adds a decimal column named by its FEXPENEXPOERID. The
                    // second row shows its name plus the localized amount suffix, and the
                    // first-row caption is that id with a "*" prefix.
                    excelFields.Add(GetExportExcelField(!isFirstRow ? Convert.ToString(item["FNAME"]) + Kingdee.BOS.Resource.ResManager.LoadKDString("_金额", "003043000028544", SubSystemType.FIN, new object[0]) : Convert.ToString(item["FEXPENEXPOERID"]), Convert.ToString(item["FEXPENEXPOERID"]), typeof(decimal), isFirstRow));
                }
            }
            else
            {
                excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("期初单价", "003043000030512", SubSystemType.FIN, new object[0]) : "FINITPRICE", "FINITPRICE", typeof(decimal), false));
                excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("期初金额", "003043000028546", SubSystemType.FIN, new object[0]) : "FINITAMOUNT", "FINITAMOUNT", typeof(decimal), !isFirstRow));
            }
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("是否零成本（是/否）", "003043000028547", SubSystemType.FIN, new object[0]) : "fzerocostname", "fzerocostname", typeof(string), false));
            excelFields.Add(GetExportExcelField(!isFirstRow ? Kingdee.BOS.Resource.ResManager.LoadKDString("备注", "003043000023825", SubSystemType.FIN, new object[0]) : "FCOMMENT", "FCOMMENT", typeof(string), false));

            // The four trailing id columns use the field name as caption on both rows and are
            // never marked as key fields.
            excelFields.Add(GetExportExcelField("FENTRYID", "FENTRYID", typeof(int), false));
            excelFields.Add(GetExportExcelField("FACCTGSYSTEMID", "FACCTGSYSTEMID", typeof(int), false));
            excelFields.Add(GetExportExcelField("FACCTGORGID", "FACCTGORGID", typeof(int), false));
            excelFields.Add(GetExportExcelField("FACCTPOLICYID", "FACCTPOLICYID", typeof(int), false));
            return excelFields;
        }

        /// <summary>
        /// A key field gets a light-blue background and a "*" prefix on its caption. For example,
        /// caption "X" becomes "*X". Other fields keep the caption unchanged.
        /// </summary>
        private ExcelField GetExportExcelField(string caption, string fieldName, Type columnType, bool isKeyField)
        {
            ExcelField excelField = new ExcelField();
            excelField.Caption = caption;
            excelField.FieldName = fieldName;
            excelField.ColumnType = columnType;

            if (isKeyField)
            {
                excelField.BackColor = "#99CCFF";
                excelField.Caption = "*" + excelField.Caption;
            }
            return excelField;
        }


        /// <summary>
        /// Opens the import dialog HS_INTISTOCKINPUT as a modal. Its ReturnData must be a DataSet,
        /// and the list is refreshed after DoInPut whether or not the import was accepted.
        /// </summary>
        private void DoInPutData()
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_INTISTOCKINPUT";
            showParameter.ParentPageId = this.View.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(showParameter, result =>
            {
                if (result.ReturnData != null)
                {
                    Object resultData = result.ReturnData;
                    var dataSet = (System.Data.DataSet)resultData;
                    DoInPut(dataSet);
                    this.View.Refresh();
                }
            });
        }

        /// <summary>
        /// Only the first table is imported. Validation results build up in a collection, and any
        /// entry blocks the whole import, so no rows are written when one row fails. When
        /// validation passes, the service import runs and its row count is reported.
        /// </summary>
        private void DoInPut(System.Data.DataSet dataSet)
        {
            OperateResultCollection results = new OperateResultCollection();
            string beErrorStr = "";
            OperateResult errorOperateResult;
            // A DataSet with no tables shows a tip in the batch tips form. An empty or missing
            // first table returns without any message.
            if (dataSet.Tables.Count == 0)
            {
                errorOperateResult = new OperateResult();
                errorOperateResult.MessageType = MessageType.Tips;
                errorOperateResult.Message = Kingdee.BOS.Resource.ResManager.LoadKDString("并未找到相关数据，请查看引入源！", "003043000000535", SubSystemType.FIN, new object[0]);
                errorOperateResult.SuccessStatus = false;
                results.Add(errorOperateResult);
                this.View.ShowOperateResult(results, "BOS_BatchTips");
                return;
            }

            bool isCost = false;
            var allDataTable = dataSet.Tables[0];
            if (allDataTable == null || allDataTable.Rows.Count == 0)
            {
                return;
            }
            // The system, organization and policy are read from the first row only, and they
            // decide costing and the initialization check for the whole table.
            string acctSystemIdStr = Convert.ToString(allDataTable.Rows[0]["FACCTGSYSTEMID"]);
            string acctOrgIdStr = Convert.ToString(allDataTable.Rows[0]["FACCTGORGID"]);
            string acctPolicIdStr = Convert.ToString(allDataTable.Rows[0]["FACCTPOLICYID"]);
            string acctSystemName = Convert.ToString(allDataTable.Rows[0]["FACCTGSYSTEMNAME"]);
            string acctPolicyName = Convert.ToString(allDataTable.Rows[0]["FACCTPOLICYNAME"]);
            string acctOrgName = Convert.ToString(allDataTable.Rows[0]["FACCTGORGNAME"]);
            
            isCost = CommonServiceHelper.GetIsCalByExpenItem(base.Context, Convert.ToInt64(acctPolicIdStr));

            // An ended initialization adds a tip naming the three dimensions but does not stop the
            // loop below. Negative-price tips are still collected, so everything is reported
            // together.
            var isEndInit = CommonBusinessUtils.CheckIsEndInitial(Context, Convert.ToInt64(acctSystemIdStr), Convert.ToInt64(acctOrgIdStr), Convert.ToInt64(acctPolicIdStr), acctSystemName, acctOrgName, acctPolicyName, out beErrorStr);

            if (isEndInit)
            {
                errorOperateResult = new OperateResult();
                errorOperateResult.MessageType = MessageType.Tips;
                errorOperateResult.Message = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("核算体系【{0}】，核算组织【{1}】，会计政策【{2}】已结束初始化，请先反初始化再进行此操作！", "003043000028548", SubSystemType.FIN, new object[0]), acctSystemName, acctOrgName, acctPolicyName);
                errorOperateResult.SuccessStatus = false;
                results.Add(errorOperateResult);
            }

            // Expense columns are recognized by names containing "*FEXPENSEID", and the text after
            // the first underscore is the key. For example, "*FEXPENSEID_1001" maps 1001 to that
            // column name. A non-numeric part makes Convert.ToInt64 throw.
            Dictionary<long, string> expenCols = new Dictionary<long, string>();
            foreach (System.Data.DataColumn dc in allDataTable.Columns)
            {
                if (dc.ColumnName.Contains("*FEXPENSEID"))
                {
                    string[] arr = dc.ColumnName.Split('_');
                    if (arr.Length > 1)
                    {
                        expenCols.Add(Convert.ToInt64(arr[1]), dc.ColumnName);
                    }
                }
            }
            
            // Every row is checked against every expense column. Each offending cell adds its own
            // tip, so one column failing on three rows gives three messages.
            foreach (System.Data.DataRow dr in allDataTable.Rows)
            {
                foreach (var dic in expenCols)
                {
                    decimal p = Convert.ToDecimal(dr[dic.Value]);
                    decimal q = Convert.ToDecimal(dr["FINITQTY"]);
                    // A negative unit price means amount and quantity have opposite signs. For
                    // example, amount -50 with quantity 10 gives -5 and is flagged. Zero quantity
                    // is skipped, which also avoids dividing by zero.
                    if (!q.Equals(0) && ((p / q) < 0))
                    {
                        errorOperateResult = new OperateResult();
                        errorOperateResult.MessageType = MessageType.Tips;
                        errorOperateResult.Message = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("费用项目【{0}】单价存在负数，不能引入，请修改对应的金额。", "003043000028549", SubSystemType.FIN, new object[0]), Convert.ToString(dic.Key)); ;
                        errorOperateResult.SuccessStatus = false;
                        results.Add(errorOperateResult);
                    }
                }
            }
          

            // Any collected tip is shown in the batch tips form and ends the method before the
            // service import.
            if (!results.IsEmpty())
            {
                this.View.ShowOperateResult(results,"BOS_BatchTips");
                return;
            }

            // The service gets the whole table, the costing flag and the expense column map, and
            // returns the number of rows imported. Zero is treated as a failed import.
            var result = InitCalculateServiceHelper.DoImport(Context, allDataTable, isCost, expenCols);
            if (result == 0)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("引入异常，可能是数据源已经被删除或修改。请检查数据完整性 或 重新引出页面数据进行修改后引入。", "003043000028550", SubSystemType.FIN, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            this.View.ShowMessage(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("引入成功，已引入【{0}】行。", "003043000028551", SubSystemType.FIN, new object[0]), result), MessageBoxType.Notice);

        }

        /// <summary>
        /// 增加网控，第一次进初始核算数据录入界面如果没有才网控
        /// </summary>
        /// <returns></returns>
        private bool AddNetCtrl()
        {
            // Returns true when the caller must not open the dialog. The lock is taken only when
            // system parameter HS_GETSOTCKINITDATA is missing, blank or false. A true value skips
            // locking and returns false.
            var value = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetSystemParaData(this.Context, 0, SystemParaKeyConst.HS_GETSOTCKINITDATA, "HS_SystemParameter");
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) || !Convert.ToBoolean(value))
            {
                var result = GetNetMutex();
                // If the lock cannot start, the lock's message is shown together with a hint about
                // the system parameter that turns network control off, and the caller is told to
                // stop.
                if (!result.StartSuccess)
                {
                    var message = result.Message + Environment.NewLine + Kingdee.BOS.Resource.ResManager.LoadKDString("如需取消网控，请在成本管理系统参数中勾选“关闭成本维护相关功能网控”。", "003206030044677", SubSystemType.FIN, new object[0]);
                    this.View.ShowWarnningMessage(message, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                    return true;
                }
                // The acquired lock is kept so that DeleteNetCtrl can commit it when the dialog
                // closes.
                NetworkCtrl = result;
            }
            return false;
        }

        private void DeleteNetCtrl()
        {
            // Commits only when a lock was stored. When AddNetCtrl skipped locking, nothing is
            // sent.
            if (!ObjectUtils.IsNullOrEmpty(NetworkCtrl))
            {
                NetworkCtrlServiceHelper.CommitNetCtrl(Context, NetworkCtrl);
            }
        }

        /// <summary>
        /// 获取互斥锁
        /// </summary>
        /// <returns></returns>
        private NetworkCtrlResult GetNetMutex()
        {
            // Builds a mutex network-control object named after the form and this plugin's type
            // name, and registers it as mutually exclusive with itself. The operation name
            // "initialization-initial data entry" is built from localized text and describes the
            // operation that holds the lock. The result from BeginNetCtrl reports whether the lock
            // started.
            var name = this.View.BusinessInfo.GetForm().Name;//单据名称
            var netCtrlObj = NetworkCtrlServiceHelper.AddNetCtrlObj(Context, name, GetType().Name, GetType().Name.FormatWith(), NetworkCtrlType.Mutex, null, " ", true, true);
            NetworkCtrlServiceHelper.AddMutexNetCtrlObj(Context, netCtrlObj.Id, netCtrlObj.Id);
            var runtimeParam = new NetWorkRunTimeParam();
            var operationName = new LocaleValue("{0}-{1}".FormatWith(ResManager.LoadKDString("初始化", "003043000028299", SubSystemType.FIN, new object[0]), ResManager.LoadKDString("初始核算数据录入", "003043000028300", SubSystemType.FIN, new object[0])));
            runtimeParam.BillName = name;
            runtimeParam.OperationName = operationName;
            runtimeParam.OperationDesc = operationName;
            return NetworkCtrlServiceHelper.BeginNetCtrl(Context, netCtrlObj, runtimeParam);
        }


        /// <summary>
        /// 弹出初始核算数据录入单据
        /// </summary>
        private void OpenGetInitStockDataView()
        {
            // The lock must be in place before the dialog opens. When AddNetCtrl reports a
            // conflict, nothing is shown.
            if (AddNetCtrl())
            {
                return;
            }
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_GETSOTCKINITDATA";
            showParameter.ParentPageId = this.View.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(showParameter, result =>
            {
                // The lock is released first on every close, including a close with no returned
                // data. The list is refreshed only when the dialog returned data.
                DeleteNetCtrl();
                if (result.ReturnData != null)
                {
                    this.View.Refresh();
                }
            });
        }
    }
}
