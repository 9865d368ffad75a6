/*
 * Static helpers for finance form plug-ins. They build SQL filter fragments that restrict material
 * and accounting-organization pickers, check whether accounting policies exist or have finished
 * initialization, export loaded rows to Excel, open import and match-record forms, and hide or
 * rename toolbar buttons by operation id. The org filters first fetch an organization list from
 * the service layer, then pass it to GetAcctOrgFilterByAcctSys or its forbid-status variant; when
 * nothing qualifies they return " 1 = 2 " so the caller's query yields no rows. The two
 * operation-id methods return whitelists of the kind HideMainBarItems and HideListBarItems take.
 * BuildMatchCalParameters and its edit variant create the MatchCalParameters that
 * ShowMAtchRecordList takes; it fills in MatchConfig from MatchType before choosing which record
 * form to open.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 公共函数类
    /// </summary>
    public static partial class BaseFunction
    {
        /// <summary>
        /// 此接口已废弃，实现逻辑存在问题，会造成很大的性能问题！！！！
        /// </summary>
        [Obsolete("此接口已废弃，实现逻辑存在问题，会造成很大的性能问题！！！！")]
        public static string GetMultiOrgMaterialFilter(Context ctx, List<long> orgIdList, string filter = "")
        {
            #region
            // A null or empty org list returns an always-false predicate, so the picker shows no
            // materials rather than every material.
            if (orgIdList == null || orgIdList.Count == 0)
            {
                return " 1=2";
            }
            StringBuilder sb = new StringBuilder();
            // The fragment starts with a space and has no WHERE, so callers append it to an
            // existing condition; these first clauses apply to whatever material table the caller
            // is querying.
            sb.AppendFormat(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
            sb.AppendFormat(" AND FMATERIALID IN (SELECT A.FMATERIALID FROM ( ");
            // MIN per FMASTERID keeps one representative material row for each master across all
            // the given orgs. The outer IN passes only that row. For example, if a master has
            // ids 100 (org 1) and 205 (org 2), only 100 is returned.
            sb.AppendFormat(" select MIN(t0.FMATERIALID) AS FMATERIALID from {0} t0 ", "t_bd_Material");
            sb.AppendFormat(" inner join {0} t1 on t0.FMATERIALID =t1.FMATERIALID ", "t_BD_MaterialBase");
            // Org ids are joined with commas, so [1, 2] gives "in (1,2)". The filter argument is
            // appended verbatim right after the IN list, so it must be empty or begin with a
            // connector such as AND.
            sb.AppendFormat(" where t0.FUseOrgId in ({0}) {1} ", string.Join(",", orgIdList), filter);
            //表示：物料对方账户.物料类别不等于服务类和固定资产
            sb.AppendFormat(" AND t1.FErpClsID not in ('{0}','{1}') ", 10, 11);
            sb.AppendFormat(" GROUP BY FMASTERID) ");
            // The derived table needs an alias to be used in FROM; the final parenthesis closes
            // the outer IN opened above.
            sb.AppendFormat(" A) ");
            #endregion
            // For orgs [1, 2] and no extra filter the result reads roughly " FDOCUMENTSTATUS = 'C'
            // AND FFORBIDSTATUS = 'A' AND FMATERIALID IN (SELECT A.FMATERIALID FROM ( select
            // MIN(...) ... GROUP BY FMASTERID) A) ".
            return sb.ToString();
        }



        /// <summary>
        /// 会计科目F7过滤：根据会计体系过滤
        /// </summary>
        /// <param name="acctSystemID">会计体系ID</param>
        /// <param name="bEndInit">是否已结束初始化</param>
        public static string GetAcctOrgFilter(Context ctx, IDynamicFormView view, long acctSystemID, bool bEndInit = true, List<string> permissionItemIdList = null)
        {
            // acctPolicyCols stays null on the non-end-init path, which is why the empty check
            // below can only reject when bEndInit is true.
            DynamicObjectCollection acctPolicyCols = null;
            List<long> orgIdList = null;
            if (bEndInit)
            {
                acctPolicyCols = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, 0L, "HS");
                // Every policy row contributes its forgid; an org that has several end-initialized
                // policies appears more than once in the list.
                orgIdList = acctPolicyCols.Select(p => Convert.ToInt64(p["forgid"])).ToList();
            }
            else
            {
                // Without the end-init requirement the org list comes straight from the accounting
                // system, and no policy check is made.
                orgIdList = CommonServiceHelper.GetFinOrgListByAcctSysId(ctx, acctSystemID);
            }

            // When bEndInit is false acctPolicyCols is null, so this condition is true, but the
            // inner test falls through and the org list is passed on unchanged, even if it is
            // empty.
            if (acctPolicyCols == null || acctPolicyCols.Count == 0)
            {
                if (bEndInit)
                {
                    // With bEndInit true and no end-initialized "HS" policy in the accounting
                    // system, no org may be selected.
                    return " 1 = 2 ";
                }
            }

            //验证当前登录系统的单据类型是否有查看当前账套的权限
            return GetAcctOrgFilterByAcctSys(ctx, view, acctSystemID, permissionItemIdList, orgIdList);
        }

        /// <summary>
        /// Chooses orgs exactly as GetAcctOrgFilter does, but delegates to
        /// GetAcctOrgFilterByAcctSysWithForbidStatus with both trailing flags set to true; the
        /// effect of those flags is decided there.
        /// </summary>
        public static string GetAcctOrgFilterContainForbid(Context ctx, IDynamicFormView view, long acctSystemID, bool bEndInit = true, List<string> permissionItemIdList = null)
        {
            DynamicObjectCollection acctPolicyCols = null;
            List<long> orgIdList = null;
            if (bEndInit)
            {
                acctPolicyCols = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, 0L, "HS");
                orgIdList = acctPolicyCols.Select(p => Convert.ToInt64(p["forgid"])).ToList();
            }
            else
            {
                orgIdList = CommonServiceHelper.GetFinOrgListByAcctSysId(ctx, acctSystemID);
            }
            if (acctPolicyCols == null || acctPolicyCols.Count == 0)
            {
                if (bEndInit)
                {
                    return " 1 = 2 ";
                }
            }
            //验证当前登录系统的单据类型是否有查看当前账套的权限
            return GetAcctOrgFilterByAcctSysWithForbidStatus(ctx, view, acctSystemID, permissionItemIdList, orgIdList, true, true);
        }

        /// <summary>
        /// 检查账套体系中是否有已结束初始化的账套
        /// </summary>
        /// <param name="acctSystemID"></param>
        /// <param name="acctOrgID"></param>
        /// <param name="view"></param>
        /// <param name="bShowMsg"></param>
        public static bool CheckHaveAcctPolicy(Context ctx, long acctSystemID, string acctOrgID, IDynamicFormView view, bool bShowMsg = true)
        {
            bool bHave = false;
            // A zero system id or an empty org string returns false at once, without a message
            // even when bShowMsg is true.
            if (acctSystemID == 0 || string.IsNullOrEmpty(acctOrgID))
            {
                return bHave;
            }
            // This overload takes the org id as a string. "HS" selects the same policy kind that
            // the org filter builders query.
            DynamicObjectCollection policyCols = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, acctOrgID, "HS");
            if (policyCols != null && policyCols.Count > 0)
            {
                bHave = true;
            }
            if (!bHave)
            {
                // view is dereferenced only here, when no policy was found and bShowMsg is true;
                // callers passing bShowMsg false never touch it.
                if (bShowMsg)
                {
                    view.ShowMessage(ResManager.LoadKDString("没有可用的会计政策！请结束初始化获取会计政策！", "003043000000427", SubSystemType.FIN));
                }
            }
            return bHave;
        }

        /// <summary>
        /// 检查是否开启
        /// </summary>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        public static bool CheckCBEnabled(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            // Pass-through wrapper, so plug-in code does not have to reference the service helper
            // directly.
            bool result = CommonServiceHelper.CheckCBEnabled(ctx, acctSystemId, acctOrgId, acctPolicyId);
            return result;
        }

        /// <summary>
        /// 是否已经结束初始化
        /// </summary>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        public static bool CheckCBEndInited(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            // Uses the "CB" policy kind rather than "HS", then keeps only the rows whose
            // FAcctPolicyID equals acctPolicyId.
            var endInitPolicyCols = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemId, acctOrgId, "CB");
            List<DynamicObject> endInitPolicyList = endInitPolicyCols.Where(p => Convert.ToInt64(p["FAcctPolicyID"]) == acctPolicyId).ToList();
            // Where followed by ToList never yields null, so the result depends only on whether at
            // least one row matched.
            if (endInitPolicyList == null || endInitPolicyList.Count == 0)
            {
                return false;
            }
            return true;
        }
        

        /// <summary>
        /// 提供Excel文件引出功能。要求引出的数据已经在页面加载
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formId"></param>
        /// <param name="excelField">引出字段列</param>
        /// <param name="dataSource">所有待引出的数据行</param>
        public static void ExportData(IDynamicFormView view, string formId, List<ExcelField> excelField, List<DynamicObject> dataSource)
        {
            // Missing columns or missing rows abort with a message before any file is created.
            if (excelField == null || excelField.Count == 0 || dataSource == null || dataSource.Count == 0)
            {
                view.ShowErrMessage(ResManager.LoadKDString("请提供需要引出的数据！", "003192000014660", SubSystemType.FIN));
                return;
            }

            // InitPath returns the storage path and sets fileName through its out parameter;
            // EndExport needs the path and DownLoadFile needs the name, so both are resolved
            // first.
            string fileName = "", fileFTPPath = InitPath(view.Context, formId, out fileName);

            // The export steps must run in this order: BeginExport, header row, data rows,
            // EndExport.
            ExcelOperation excelOperation = new ExcelOperation(view);

            // 开始引出
            excelOperation.BeginExport();

            // 引出表头
            excelOperation.FillColumnName(excelField);

            // Rows are converted to a DataTable and written using the same field list as the
            // header, so the columns line up with the header.
            excelOperation.ExportToFile(excelField, ConvertDynamicObjectToDataTable(dataSource));

            // 确定文件存储方式
            SaveFileType saveType = GetSaveType(view.Context, formId);

            // 引出结束
            excelOperation.EndExport(fileFTPPath, saveType);

            // 下载文件
            DownLoadFile(view, fileName);
        }

        #region 辅助核算引入导入全局调用接口
        /// <summary>
        /// 辅助核算导入全局调用接口
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formID">全局调用的目标单据，引入，目标单，或者，基础资料</param>
        /// <param name="action"></param>
        public static void CBExcelImportData(IDynamicFormView view, string formID, Action<FormResult> action)
        {
            // Opens the shared import form inside the current container, with an empty ExcelField
            // parameter; CAExcelImportData differs only in passing a caller-supplied ExcelField.
            DynamicFormShowParameter para = new DynamicFormShowParameter();

            para.FormId = "CB_ImportDataIntoDynamicForm";  // CBExcelImportData
            para.OpenStyle.ShowType = ShowType.InContainer;
            para.CustomParams.Add("FormID", formID);
            para.CustomParams.Add("ExcelField", "");
            // The callback receives the import form's FormResult when that form returns; action
            // must be non-null, or the lambda throws at that point.
            view.ShowForm(para, (p) => { action.Invoke(p); });
        }

        /// <summary>
        /// 核算项目导入全局调用接口
        /// （整合属性通用方法，不管是辅助资料的引入eeexcel,还是明暗细的excel，还是系统基础资料的单据，还是系统的单据都可以调这个控件）
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formID">全局调用的目标单据，引入，目标单，或者，基础资料</param>
        /// <param name="excelField"></param>
        /// <param name="action"></param>
        public static void CAExcelImportData(IDynamicFormView view, string formID, string excelField, Action<FormResult> action)
        {
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            //通用头部和表体引入

            para.FormId = "CB_ImportDataIntoDynamicForm";  // CBExcelImportData
            para.OpenStyle.ShowType = ShowType.InContainer;
            para.CustomParams.Add("FormID", formID);
            // excelField is forwarded as-is under the "ExcelField" key for the import form to
            // read.
            para.CustomParams.Add("ExcelField", excelField);
      
            view.ShowForm(para, (p) => { action.Invoke(p); });
        }
        #endregion

        #region 已初始化单据编码字典
        /// <summary>
        /// 已初始化单据编码字典
        /// <para>待后续初始化单据编码有增删的话，及时维护该字典，在注释里体现和初始化单据的增删改动原因及改动时间；否则报表相关页面将无法获取查询参数信息</para>
        /// <para>【key】:初始化单据的form_id，{FIN Module Related FormID}</para>
        /// <para>【value】:初始化单据的form_name名称</para>
        /// </summary>
        public static Dictionary<string, string> HaveInitFormInfos => GetHaveInitFormInfos();

        /// <summary>
        /// A new dictionary is built on every read of HaveInitFormInfos, so a caller that edits its
        /// copy does not affect others; it holds nine form ids.
        /// </summary>
        private static Dictionary<string, string> GetHaveInitFormInfos()
        {
            Dictionary<string, string> haveInitForms = new Dictionary<string, string>();
            // The default comparer is case-sensitive, so "AR_Receivable" would not find this
            // "AR_receivable" entry, although GetSubSystemKeyByFormID accepts both spellings.
            haveInitForms["AR_receivable"] = ResManager.LoadKDString("应收单", "003192000009351", SubSystemType.FIN);
            haveInitForms["AR_OtherRecAble"] = ResManager.LoadKDString("其他应收单", "003192000009352", SubSystemType.FIN);
            haveInitForms["AR_RECEIVEBILL"] = ResManager.LoadKDString("收款单", "003192000009353", SubSystemType.FIN);
            haveInitForms["AR_REFUNDBILL"] = ResManager.LoadKDString("收款退款单", "003192000009354", SubSystemType.FIN);
            haveInitForms["AR_BADDEBTLOSS"] = ResManager.LoadKDString("坏账损失单", "003192000009355", SubSystemType.FIN);
            haveInitForms["AP_Payable"] = ResManager.LoadKDString("应付单", "003192000009356", SubSystemType.FIN);
            haveInitForms["AP_OtherPayable"] = ResManager.LoadKDString("其他应付单", "003192000009357", SubSystemType.FIN);
            haveInitForms["AP_PAYBILL"] = ResManager.LoadKDString("付款单", "003192000009358", SubSystemType.FIN);
            haveInitForms["AP_REFUNDBILL"] = ResManager.LoadKDString("付款退款单", "003192000009359", SubSystemType.FIN);
            return haveInitForms;
        }
        #endregion
        #region 获取当前单据所属系统的系统标识
        /// <summary>
        /// 通过表单ID获取所属系统标识
        /// </summary>
        /// <param name="view">当前单据页面</param>
        /// <returns>应收系统：AR；应付系统：AP</returns>
        public static string GetSubSystemKeyByFormID(IDynamicFormView view)
        {
            string formID = view.OpenParameter.FormId;
            string subSystemKey = string.Empty;
            // The switch is case-sensitive, so both spellings of the receivable form id are
            // listed; any id not listed returns an empty string.
            switch (formID)
            {
                case "AR_receivable":
                case "AR_Receivable":
                case "AR_RECEIVEBILL":
                case "AR_INITRECEIVEBILL":
                case "AR_REFUNDBILL":
                case "AR_INITREFUNDBILL":
                // IV_ invoice form ids are grouped under AR or AP here, alongside the receivable
                // and payable bills.
                case "IV_SALESIC":
                case "IV_SALESOC":
                case "AR_OtherRecAble":
                case "IV_SALEEXINV":
                case "IV_SALEEXVATIN":
                    subSystemKey = "AR";
                    break;
                case "AP_Payable":
                case "AP_PAYBILL":
                case "AP_INITPAYBILL":
                case "AP_REFUNDBILL":
                case "AP_INITREFUNDBILL":
                case "IV_PURCHASEIC":
                case "IV_PURCHASEOC":
                case "IV_PUREXPINV":
                case "IV_PUREXVATIN":
                case "AP_OtherPayable":
                    subSystemKey = "AP";
                    break;
                default:
                    break;
            }
            return subSystemKey;
        }
        #endregion

        /// <summary>
        /// 查询指定操作项列表按钮
        /// </summary>
        public static List<long> GetVisibleOperationIDs(HiddenMenuCondition hiddenMenuCondition)
        {
            // The list is a whitelist of operations that stay visible; HideMainBarItems hides
            // everything that is not in it.
            List<long> listOperationIDs = new List<long>();

            switch (hiddenMenuCondition)
            {
                case HiddenMenuCondition.Both:
                    listOperationIDs.Add(FormOperation.Operation_Save);
                    listOperationIDs.Add(FormOperation.Operation_Edit);
                    listOperationIDs.Add(FormOperation.Operation_Previous);
                    listOperationIDs.Add(FormOperation.Operation_Next);
                    listOperationIDs.Add(FormOperation.Operation_First);
                    listOperationIDs.Add(FormOperation.Operation_Last);
                    listOperationIDs.Add(FormOperation.Operation_Audit);
                    listOperationIDs.Add(FormOperation.Operation_UnAudit);
                    listOperationIDs.Add(FormOperation.Operation_Submit);
                    break;
                // Draft and PushAndDownstream share one case and produce identical lists.
                case HiddenMenuCondition.Draft:
                case HiddenMenuCondition.PushAndDownstream:
                    listOperationIDs.Add(FormOperation.Operation_Previous);
                    listOperationIDs.Add(FormOperation.Operation_Next);
                    listOperationIDs.Add(FormOperation.Operation_First);
                    listOperationIDs.Add(FormOperation.Operation_Last);
                    listOperationIDs.Add(FormOperation.Operation_Draw);
                    listOperationIDs.Add(FormOperation.Operation_Push);
                    listOperationIDs.Add(FormOperation.Operation_TrackUp);
                    break;
                case HiddenMenuCondition.NewRow:
                    listOperationIDs.Add(FormOperation.Operation_Save);
                    listOperationIDs.Add(FormOperation.Operation_New);
                    listOperationIDs.Add(FormOperation.Operation_Copy);
                    listOperationIDs.Add(FormOperation.Operation_Draft);
                    listOperationIDs.Add(FormOperation.Operation_Draw);
                    listOperationIDs.Add(FormOperation.Operation_AttachmentMgr);
                    break;
            }
            // Close is added after the switch, so it is present for every condition, including
            // ones that match no case.
            listOperationIDs.Add(FormOperation.Operation_Close);
            return listOperationIDs;
        }

        /// <summary>
        /// 查询指定操作项列表按钮
        /// </summary>
        public static List<long> GetListOperationIDs(HiddenMenuCondition hiddenMenuCondition)
        {
            // Filter, Close and Refresh are always kept; a condition such as NewRow that has no
            // case here gets only these three.
            List<long> listOperationIDs = new List<long>();
            listOperationIDs.Add(FormOperation.Operation_Filter);
            listOperationIDs.Add(FormOperation.Operation_Close);
            listOperationIDs.Add(FormOperation.Operation_Refresh);
            switch (hiddenMenuCondition)
            {
                case HiddenMenuCondition.Both:
                    listOperationIDs.Add(FormOperation.Operation_Submit);
                    listOperationIDs.Add(FormOperation.Operation_Audit);
                    listOperationIDs.Add(FormOperation.Operation_Edit);
                    break;
                case HiddenMenuCondition.Draft:
                case HiddenMenuCondition.PushAndDownstream:
                    listOperationIDs.Add(FormOperation.Operation_Push);
                    listOperationIDs.Add(FormOperation.Operation_TrackUp);
                    break;
            }
            return listOperationIDs;
        }

        /// <summary>
        /// 根据操作ID隐藏按钮
        /// </summary>
        public static void HideMainBarItems(IDynamicFormView view, List<long> operationids)
        {
            long itemid;
            // Items are only ever hidden, never made visible, so calling again later with a larger
            // list does not restore earlier hidden buttons.
            foreach (BarItem baritem in view.LayoutInfo.GetFormAppearance().Menu.BarItems)
            {
                // Each menu bar item is mapped to its operation id; an item whose id is absent
                // from operationids is hidden.
                itemid = FormOperation.GetOperationIdByMenuBar(view, baritem);
                if (!operationids.Contains(itemid))
                {
                    view.GetMainBarItem(baritem.Key).Visible = false;
                }
            }
        }

        /// <summary>
        /// 根据操作ID隐藏按钮,重命名按钮
        /// </summary>
        public static void HideListBarItems(IDynamicFormView view, IListView listview, List<long> operationids, string reNamePushMenu = "D")
        {
            // "D", compared case-insensitively, stands for the default localized push label; any
            // other value is used as the button text directly.
            if (StringUtils.EqualsIgnoreCase(reNamePushMenu, "D"))
            {
                reNamePushMenu = ResManager.LoadKDString("下推", "003192000009360", SubSystemType.FIN);
            }
            long itemid;
            // Items are enumerated from the bill layout's list menu, but each one is fetched
            // through view.GetMainBarItem by its key.
            BarDataManager barDataManger = listview.BillLayoutInfo.GetFormAppearance().ListMenu;
            foreach (BarItem baritem in barDataManger.BarItems)
            {
                itemid = FormOperation.GetOperationIdByMenuBar(view, baritem);
                if (!operationids.Contains(itemid))
                {
                    view.GetMainBarItem(baritem.Key).Visible = false;
                }
                else if (itemid.Equals(FormOperation.Operation_Push))
                {
                    // Only a Push button that stays visible is renamed; a hidden Push item keeps
                    // its text.
                    view.GetMainBarItem(baritem.Key).Text = reNamePushMenu;
                }
            }
        }
        #region 公共匹配函数

        /// <summary>
        /// 显示(查询)匹配记录列表
        /// </summary>
        /// <param name="view">当前页面</param>
        /// <param name="para">匹配参数</param>
        public static void ShowMAtchRecordList(IDynamicFormView view, MatchCalParameters para)
        {
            // Single quotes in MatchType are doubled before it goes into the filter, and a null
            // MatchType becomes an empty string. Only the first matching configuration is used.
            para.MatchConfig = MatchServiceHelper.GetMatchTypeConfigs(view.Context, string.Format("FMatchType = '{0}'", (para.MatchType ?? string.Empty).Replace("'", "''"))).FirstOrDefault();
            DynamicFormShowParameter bp = new DynamicFormShowParameter();
            string errMsg;
            //匹配/转销查询表单
            if (para.WriteOff)
            {
                // Write-off records open the configuration's write-off form and use the write-off
                // permission message.
                bp.FormId = para.MatchConfig.WriteOffMatchFormID;
                errMsg = ResManager.LoadKDString("您没有转销记录查看权限!", "003192000017757", SubSystemType.FIN);
            }
            else
            {
                // The bad-debt flags are checked before the configured record form; when both are
                // set, IsBadDebt wins.
                if (para.IsBadDebt)
                {
                    bp.FormId = "AR_BadDebtLossHandleRecRecord";
                }
                else if (para.IsBadDebtRecover)
                {
                    bp.FormId = "AR_BADDEBTRECOVERRECRECORD";
                }
                else
                {
                    bp.FormId = para.MatchConfig.RecordFromId;
                }
                errMsg = ResManager.LoadKDString("您没有核销记录查看权限!", "003192000017758", SubSystemType.FIN);
            }
            //判断当前用户是否拥有核销记录/转销记录查看权限
            if (!CheckPerssionViewRecord(view, bp.FormId))
            {
                view.ShowErrMessage(ResManager.LoadKDString(errMsg, "", SubSystemType.FIN));
                return;
            }
            // The whole parameter object is handed over under the key "para" for the opened record
            // form to read.
            bp.OpenStyle.ShowType = ShowType.Floating;
            bp.CustomComplexParams.Add("para", para);
            view.ShowForm(bp);
        }

        /// <summary>
        /// 检查当前登陆账套下的角色 是否拥有指定单据类型的“查看”权限
        /// </summary>
        /// <param name="view">当前页面</param>
        /// <param name="FormId">单据的标识</param>
        /// <returns>是否通过没有权限提示， True：有权限 False:无权限</returns>
        private static bool CheckPerssionViewRecord(IDynamicFormView view, string FormId)
        {
            var itemID = "6e44119a58cb4a8e86f6c385e14a17ad";        //核销记录的菜单的第三方系统ID（按单据类型授权）

            // The business object describes the target form within the subsystem of the current
            // view, which is what the function-permission check is evaluated against.
            BusinessObject bizobj = new BusinessObject();
            bizobj.Id = FormId;
            bizobj.SubSystemId = view.OpenParameter.SubSystemId;
            bizobj.PermissionControl = 1;

            // Passed is true only when the current user holds itemID on that business object.
            var results = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(view.Context, bizobj, itemID);
            return results.Passed;

        }


        /// <summary>
        /// 构建匹配参数
        /// </summary>
        /// <param name="matchType">匹配类型</param>
        /// <param name="selectedRows">列表选中行</param>
        public static MatchCalParameters BuildMatchCalParameters(IxbeNo.Core.BD.Enums.ARAPMatchType matchType, ListSelectedRowCollection selectedRows)
        {
            MatchCalParameters para = new MatchCalParameters();

            // The enum is converted to its integer and then to text; for example, a member with
            // value 3 becomes "3", the form in which ShowMAtchRecordList matches FMatchType.
            para.MatchType = Convert.ToInt32(matchType).ToString();
            List<long> ids = new List<long>();
            foreach (ListSelectedRow row in selectedRows)
            {
                ids.Add(Convert.ToInt64(row.PrimaryKeyValue));
            }
            // Every id is filed under the FormID of the first selected row, so an empty selection
            // throws here, and all rows are assumed to come from the same form.
            para.CallBillInfo.Add(selectedRows[0].FormID, ids);
            return para;
        }

        /// <summary>
        /// 构建匹配参数(编辑态用)
        /// </summary>
        /// <param name="matchType">匹配类型</param>
        /// <param name="view">当前页面</param>
        public static MatchCalParameters BuildMatchCalParametersForEdit(IxbeNo.Core.BD.Enums.ARAPMatchType matchType, IBillView view)
        {
            MatchCalParameters para = new MatchCalParameters();

            para.MatchType = Convert.ToInt32(matchType).ToString();
            List<long> ids = new List<long>();
            // PK值，即FID，如果为新建的单据，值不存在
            object pkValue = view.Model.GetPKValue();
            // An unsaved bill has no primary key, so fid stays 0 and is still added; the id list
            // always has exactly one entry.
            long fid = 0;
            if (pkValue != null)
            {
                fid = Convert.ToInt64(pkValue);
            }
            ids.Add(fid);
            // The key is the form id of the open bill itself, unlike the list variant, which takes
            // it from the selected rows.
            para.CallBillInfo.Add(view.OpenParameter.FormId, ids);
            return para;
        }

        /// <summary>
        /// 查询匹配记录中的单据类型标识
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        public static DynamicObjectCollection GetMatchBillFormIds(Context ctx)
        {
            // Only FBILLFROMID of AP_MatchConfig is selected, with no filter, so the result has
            // one row for each configuration record.
            QueryBuilderParemeter para = new QueryBuilderParemeter()
            {
                FormId = "AP_MatchConfig",
                SelectItems = SelectorItemInfo.CreateItems("FBILLFROMID")
            };
            return QueryServiceHelper.GetDynamicObjectCollection(ctx, para);
        }
        #endregion

        /// <summary>
        /// 取消列表显示科目明细到核算项目
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="parameterObjId">参数对象标识</param>
        public static bool UnDisplayDetailToF8(Context ctx, string parameterObjId)
        {
            // Loads the user-parameter form metadata, whose BusinessInfo defines the shape of the
            // per-user parameter object.
            FormMetadata settingForm = MetaDataServiceHelper.Load(ctx, "BOS_BillUserParameter", true) as FormMetadata;
             DynamicObject paramObj = UserParamterServiceHelper.Load(ctx, settingForm.BusinessInfo, ctx.UserId, parameterObjId, "UserParameter");
            // When the user has no saved parameters for this object, a blank instance is created
            // so the flag can still be set and saved.
            if (paramObj == null)
            {
                paramObj = settingForm.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject;
            }
            // Only the detail-to-F8 flag is changed; other values in a loaded parameter object are
            // saved back unchanged.
            paramObj[UserParaKeyConst.FDspDetailToF8] = false;
            // Returns the save result, so false means the setting was not stored for ctx.UserId.
            return UserParamterServiceHelper.Save(ctx, settingForm.BusinessInfo, paramObj, parameterObjId, ctx.UserId, "UserParameter");
        }
    }
}
