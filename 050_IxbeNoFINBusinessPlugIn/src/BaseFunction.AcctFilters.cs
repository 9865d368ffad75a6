/*
 * Builds SQL WHERE fragments that limit accounting organizations, accounting policies and
 * accounting systems, and bundles related form-plugin helpers. Those helpers cover permission
 * checks, list-open detection, filter-scheme lookup, import-template download, temp-table filters
 * and metadata-driven load and save. The filter builders share one pattern: they ask
 * CommonServiceHelper for end-initialized or enabled policy or system rows. They join the ids into
 * an IN list, and they fall back to an always-false "1=2" condition when no rows come back. The
 * policy builders for CB and CA layer extra policy-id conditions on top of those. Callers receive
 * plain strings and append them to their own filters, so every fragment is written to sit beside
 * other conditions joined with AND.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Business.PlugIn.Model;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Linq;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Permission;
using static IxbeNo.Core.BD.Enums;
namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 基础功能类
    /// </summary>
    public static partial class BaseFunction
    {

        /// <summary>
        /// 按帐套体系获取会计主体
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList">按那些表单权限查询有权限的组织，不填默认是分配</param>
        /// <param name="endInitedFinOrgList">帐套体系下已启用期初的帐簿组织列表</param>
        /// <param name="checkPermission">是否检查权限</param>
        /// <param name="isContainForbid">是否查询禁用的组织</param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSysWithForbidStatus(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null, List<long> endInitedFinOrgList = null, bool checkPermission = true, bool isContainForbid = false)
        {
            // The organization filter is built in three layers: a permission-derived org list, an
            // optional end-initialized org list, and a status condition on the org row itself.
            // Those layers follow an EXISTS subquery that ties the org to the given accounting
            // system.
            StringBuilder filterSqlSb = new StringBuilder();
            string strAssignID = String.Empty;
            // The default permission item id is only used when the caller passes no permission
            // items; otherwise each supplied item is queried separately below.
            if (permissionItemIdList == null || permissionItemIdList.Count == 0)
            {
                strAssignID = "6e44119a58cb4a8e86f6c385e14a17ad";//默认是分配
            }

            List<long> orgIdList = new List<long>();
            // When there is no view, no form, or the form does not use permission control, the
            // method returns a no-op condition. The accounting-system subquery and the
            // end-initialized list are then not applied at all.
            if (view == null || view.BillBusinessInfo == null || view.BillBusinessInfo.GetForm() == null || view.BillBusinessInfo.GetForm().SupportPermissionControl != 1 || String.IsNullOrWhiteSpace(view.BillBusinessInfo.GetForm().PermissionObjectId))
            {
                return " 1=1 ";
            }
            if (permissionItemIdList == null || permissionItemIdList.Count == 0)
            {
                // With no explicit permission items, the org list comes from the single default
                // item.
                orgIdList = BaseFunction.GetPermissionOrgIdList(ctx, view, strAssignID);
            }
            else
            {
                // Org ids from each permission item are concatenated, so an org permitted by
                // several items appears several times; the IN list tolerates the duplicates.
                foreach (var permissionItemId in permissionItemIdList)
                {
                    List<long> result = BaseFunction.GetPermissionOrgIdList(ctx, view, permissionItemId);
                    orgIdList.AddRange(result);
                }
            }
            // Starts as an always-false condition so that an empty permission result yields no
            // organizations rather than all of them.
            string orgWhere = " and 1=2 ";
            if (orgIdList != null && orgIdList.Count > 0)
            {
                string ids = string.Join(",", orgIdList);
                orgWhere = string.Format(" and FOrgID in ({0}) ", ids);
            }
            // The end-initialized list narrows the result further. When that list is null or
            // empty, checkPermission has no effect and the permission list alone applies.
            if (endInitedFinOrgList != null && endInitedFinOrgList.Count > 0)
            {
                if (checkPermission)
                {
                    // Both IN lists stay in force, so the result is their intersection. Example:
                    // permitted orgs 101,102 and end-initialized orgs 102 give " and FOrgID in
                    // (101,102)  and FOrgID in (102) ", leaving only 102.
                    orgWhere = string.Format(" {0} and FOrgID in ({1}) ", orgWhere, string.Join(",", endInitedFinOrgList));
                }
                else
                {
                    // With checkPermission false, the permission-based condition is thrown away
                    // and replaced by "and 1=1", so only the end-initialized list restricts the
                    // orgs.
                    orgWhere = string.Format(" {0} and FOrgID in ({1}) ", @" and 1=1 ", string.Join(",", endInitedFinOrgList));
                }
            }

            string forbidStatus = " AND FFORBIDSTATUS = 'A'"; // 默认去掉禁用
            // Forbidden organizations are excluded unless the caller asks to include them and the
            // platform parameter FIsEnabledForbidOrgQuery is set. A null, empty or whitespace
            // parameter counts as not set.
            if (isContainForbid)
            {
                // 调用包含禁用的组织处理
                object isEnabledForbidOrg = CommonServiceHelper.GetSystemParaData(ctx, 0, "FIsEnabledForbidOrgQuery", "BD_BasePlatform");
                bool isBanned = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(isEnabledForbidOrg) && Convert.ToBoolean(isEnabledForbidOrg); // 是否启用禁用组织查询功能

                forbidStatus = isBanned ? string.Empty : forbidStatus;
            }

            // The leading status condition ends with AND, which joins it to the EXISTS clause on
            // the next line; the org conditions in orgWhere start with "and" themselves.
            filterSqlSb.AppendFormat("FDOCUMENTSTATUS = 'C' {0} AND", forbidStatus);
            filterSqlSb.AppendFormat(" exists (select 1 from {0} org1 inner join {1} org2 on org1.FACCTSYSTEMID=org2.FACCTSYSTEMID",
                "T_ORG_ACCOUNTSYSTEM", "T_ORG_ACCTSYSENTRY");
            // The subquery correlates on FOrgID = ORG2.FMAINORGID. Only approved, non-forbidden
            // account systems with the given id and FACOUNTTYPE '1' count.
            filterSqlSb.AppendFormat(" where ORG1.FDOCUMENTSTATUS = 'C' AND ORG1.FFORBIDSTATUS = 'A' and FOrgID=ORG2.FMAINORGID and ORG2.FACOUNTTYPE='1' and ORG1.FACCTSYSTEMID ={0})", acctSystemID);
            filterSqlSb.AppendFormat(orgWhere);

            return filterSqlSb.ToString();
        }

        /// <summary>
        /// 根据会计主体按会计核算范围进行过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID">会计体系ID</param>
        /// <param name="acctOrgID">会计核算范围</param>
        /// <param name="bEndInit">是否限制期初结束的会计核算方案</param>
        /// <returns></returns>
        public static string GetAcctPolicyFilterByAcctRange(Context ctx, long acctSystemID, string acctOrgID, bool bEndInit = true)
        {
            // Produces a policy filter requiring an approved, non-forbidden accounting range row
            // for the given system and orgs. When bEndInit is set, it also requires the policy to
            // be end-initialized for "HS".
            StringBuilder filterSqlSb = new StringBuilder();
            string extFilter = string.Empty;

            // With bEndInit false, extFilter stays empty and only the range EXISTS clause
            // restricts policies.
            if (bEndInit)
            {
                DynamicObjectCollection endInitPolices = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, acctOrgID, "HS");
                if (endInitPolices != null && endInitPolices.Count > 0)
                {
                    List<long> filterPolicyIds = endInitPolices.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();
                    extFilter = string.Format(" and FACCTPOLICYID in ({0}) ", string.Join(",", filterPolicyIds));
                }
                // No end-initialized policies means nothing should match, so an always-false
                // condition is appended instead of leaving the range clause unrestricted.
                if (string.IsNullOrEmpty(extFilter))
                {
                    extFilter = string.Format(" and 1 = 2 ");
                }
            }
            filterSqlSb.AppendLine(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND ");
            filterSqlSb.AppendFormat(" exists (select 1 from {0} range ", "T_HS_ACCTGRANGE");
            // acctOrgID is placed directly inside IN (...), so it may hold one id or a
            // comma-separated list such as "100,101".
            filterSqlSb.AppendFormat(" where FACCTPOLICYID=range.FACCTPOLICYID and range.FDOCUMENTSTATUS = 'C' AND range.FFORBIDSTATUS = 'A' and range.FACCTGSYSTEMID={0}  and range.FACCTGORGID in ({1}))", acctSystemID, acctOrgID);
            filterSqlSb.AppendFormat(" {0} ", extFilter);
            return filterSqlSb.ToString();
        }

        /// <summary>
        /// 根据会计主体按会计核算范围进行过滤(应付专用)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID">会计体系ID</param>
        /// <param name="acctOrgID">会计核算范围</param>
        /// <param name="endInit">是否已年初始</param>
        /// <returns></returns>
        public static string GetAcctPolicyFilterByAcctRangeForCB(Context ctx, long acctSystemID, string acctOrgID, bool endInit = true)
        {
            // Starts from the general range filter and additionally restricts FACCTPOLICYID to
            // policies known for "CB". A policy must therefore satisfy both the "HS" rules and the
            // "CB" list.
            StringBuilder filterSqlSb = new StringBuilder();
            string strTemp = GetAcctPolicyFilterByAcctRange(ctx, acctSystemID, acctOrgID, endInit);

            DynamicObjectCollection dynamicObjectCollection = null;
            // The endInit flag picks the source for both layers. When true, the "HS"
            // end-initialized list is applied inside strTemp and the "CB" end-initialized list
            // here. When false, strTemp has no policy list and the "CB" enabled policies apply.
            if (endInit)
            {
                dynamicObjectCollection = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, acctOrgID, "CB");
            }
            else
            {
                dynamicObjectCollection = CommonServiceHelper.GetEnabledPolicy(ctx, acctSystemID, acctOrgID, "CB");
            }
            // Without any "CB" policies the whole filter, including the range clause, collapses to
            // " 1=2".
            if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
            {
                return " 1=2";
            }
            var ids = dynamicObjectCollection.Select(p => Convert.ToInt64(p["FAcctPolicyID"])).ToList();
            // Example: strTemp restricting to policies 1,2 and "CB" ids 2,3 leaves only policy 2
            // matching.
            filterSqlSb.AppendFormat(" {0} and FACCTPOLICYID in ({1}) ", strTemp, string.Join(",", ids));

            return filterSqlSb.ToString();
        }

        /// <summary>
        /// 根据会计主体按会计核算范围进行过滤(财务会计专用)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID">会计体系ID</param>
        /// <param name="acctOrgID">会计核算范围</param>
        /// <param name="endInit">是否已年初始</param>
        /// <returns></returns>
        public static string GetAcctPolicyFilterByAcctRangeForCA(Context ctx, long acctSystemID, string acctOrgID, bool endInit = true)
        {
            // Unlike the other range filters, this one adds no accounting-range EXISTS clause. It
            // only checks the policy's own status and its membership in the "HS" policy list.
            StringBuilder filterSqlSb = new StringBuilder();
            string extFilter = string.Empty;

            DynamicObjectCollection dynamicObjectCollection = null;
            if (endInit)
            {
                dynamicObjectCollection = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, acctOrgID, "HS");
            }
            else
            {
                dynamicObjectCollection = CommonServiceHelper.GetEnabledPolicy(ctx, acctSystemID, acctOrgID, "HS");
            }
            if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
            {
                var ids = dynamicObjectCollection.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();
                extFilter = string.Format(" and FACCTPOLICYID in ({0}) ", string.Join(",", ids));
            }
            // An empty or missing policy list is turned into an always-false condition, so the
            // status check alone never lets every policy through.
            if (string.IsNullOrEmpty(extFilter))
            {
                extFilter = string.Format(" and 1 = 2 ");
            }

            filterSqlSb.AppendLine(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
            filterSqlSb.AppendFormat(" {0} ", extFilter);
            return filterSqlSb.ToString();
        }

        /// <summary>
        /// 使用了资金管理的会计体系(收付专用)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="endInit">是否已年初始</param>
        /// <returns></returns>
        public static string GetAcctSystemFilterForCB(Context ctx, bool endInit = true)
        {
            // Selects accounting systems rather than policies: the FAcctSystemID column of each
            // returned row forms the IN list.
            DynamicObjectCollection dynamicObjectCollection = null;
            if (endInit)
            {
                // Called with zero for both the system id and the org id, unlike the per-system
                // calls above.
                dynamicObjectCollection = CommonServiceHelper.GetEndInitedPolicy(ctx, 0, 0, "CB");
            }
            else
            {
                dynamicObjectCollection = CommonServiceHelper.GetEnabledAcctSystem(ctx, "CB");
            }
            if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
            {
                // No rows returns a filter that matches nothing.
                return " 1=2";
            }
            StringBuilder filterSqlSb = new StringBuilder();
            // Several policies of the same system yield repeated ids in the IN list, which SQL
            // treats the same as one.
            var ids = dynamicObjectCollection.Select(p => Convert.ToInt64(p["FAcctSystemID"])).ToList();
            filterSqlSb.AppendFormat(" FAcctSystemID in ({0}) ", string.Join(",", ids));
            return filterSqlSb.ToString();
        }

        /// <summary>
        /// 使用了资金管理的会计体系(财务会计专用)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="endInit">是否已年初始</param>
        /// <returns></returns>
        public static string GetAcctSystemFilterForHS(Context ctx, bool endInit = true)
        {
            // Same shape as the "CB" variant but queries the "HS" subsystem; endInit chooses
            // between end-initialized policies and enabled systems.
            DynamicObjectCollection dynamicObjectCollection = null;
            if (endInit)
            {
                dynamicObjectCollection = CommonServiceHelper.GetEndInitedPolicy(ctx, 0, 0, "HS");
            }
            else
            {
                dynamicObjectCollection = CommonServiceHelper.GetEnabledAcctSystem(ctx, "HS");
            }
            if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
            {
                return " 1=2";
            }
            StringBuilder filterSqlSb = new StringBuilder();
            var ids = dynamicObjectCollection.Select(p => Convert.ToInt64(p["FAcctSystemID"])).ToList();
            filterSqlSb.AppendFormat(" FAcctSystemID in ({0}) ", string.Join(",", ids));
            return filterSqlSb.ToString();
        }

        /// <summary>
        /// 反审核时构建核销明细参数
        /// </summary>
        /// <param name="view"></param>
        /// <param name="e"></param>
        public static bool ControlUnAuditWhenMatch(Context ctx, IDynamicFormView view, BeforeDoOperationEventArgs e)
        {
            bool result = false;
            long op = e.Operation.FormOperation.OperationId;
            if (FormOperation.Operation_UnAudit == op)
            {
                var _matchParameters = BuilMatchCalParameters(view);
            }

            return result;
        }

        /// <summary>
        /// 构建核销明细参数
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        private static MatchCalParameters BuilMatchCalParameters(IDynamicFormView view)
        {
            // Picks a match-type string from the opening form id and registers that form id with
            // an empty id list in CallBillInfo. A form id outside the listed cases leaves
            // MatchType as an empty string.
            string strFormId = view.OpenParameter.FormId;
            string matchType = string.Empty;
            var itemIds = new List<long>();
            var _matchCalParameters = new MatchCalParameters();
            // AR receive and refund forms map to "3" and AP pay and refund forms plus
            // AP_OtherPayable to "1". Payables and receivables get comma-separated sets, purchase
            // invoices "2" and sales invoices "4".
            switch (strFormId)
            {
                case "AR_RECEIVEBILL":
                case "AR_INITRECEIVEBILL":
                case "AR_REFUNDBILL":
                case "AR_INITREFUNDBILL":
                    matchType = "3"; break;
                case "AP_PAYBILL":
                case "AP_INITPAYBILL":
                case "AP_REFUNDBILL":
                case "AP_INITREFUNDBILL":
                case "AP_OtherPayable":
                    matchType = "1"; break;
                case "AP_Payable":
                    matchType = "1,2,3"; break;
                case "AR_receivable":
                    matchType = "1,3,4"; break;
                case "IV_PURCHASEIC":
                case "IV_PURCHASEOC":
                case "IV_PUREXPINV":
                case "IV_PUREXVATIN":
                    matchType = "2"; break;
                case "IV_SALESIC":
                case "IV_SALESOC":
                case "IV_SALEEXINV":
                case "IV_SALEEXVATIN":
                    matchType = "4"; break;
                default:
                    break;
            }
            _matchCalParameters.MatchType = matchType;
            // CallBillInfo.Add is keyed by form id, so each parameter object carries exactly one
            // form entry.
            _matchCalParameters.CallBillInfo.Add(strFormId, itemIds);

            return _matchCalParameters;
        }

        /// <summary>
        /// 是否点击按钮触发激活预览界面绘制
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool IsDrawOpenList(IDynamicFormView view)
        {
            // True only for a view that has a parent view and was opened as a ViewList list.
            // view.OpenParameter must be a ListOpenParameter, or the cast throws.
            if (view.ParentFormView != null && ((ListOpenParameter)view.OpenParameter).ListType == Convert.ToInt32(BOSEnums.Enu_ListType.ViewList))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否通过“选单”链接打开
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool IsLookUpList(IDynamicFormView view)
        {
            // Same test as IsDrawOpenList but for the CloseFormRefurbish list type; it carries the
            // same requirement that OpenParameter be a ListOpenParameter.
            if (view.ParentFormView != null && ((ListOpenParameter)view.OpenParameter).ListType == Convert.ToInt32(BOSEnums.Enu_ListType.CloseFormRefurbish))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取列属性从动态表单
        /// </summary>
        /// <param name="view"></param>
        /// <param name="strFieldKey"></param>
        /// <returns></returns>
        public static ColumnField GetColumnField(IDynamicFormView view, string strFieldKey)
        {
            // An unknown field key yields an empty ColumnField rather than null, so callers can
            // use the result without a null check.
            ColumnField _columnField = new ColumnField();
            Field _field = view.BillBusinessInfo.GetField(strFieldKey);
            if (_field == null)
            {
                return _columnField;
            }
            _columnField.Caption = _field.Name;
            _columnField.DefaultVisible = true;
            // Caption, entity caption and key come from the field's metadata; the column is always
            // marked visible by default.
            _columnField.EntityCaption = _field.Entity.Name;
            _columnField.EntityKey = _field.EntityKey;
            _columnField.FieldName = _field.FieldName;
            _columnField.Key = strFieldKey;
            return _columnField;
        }

        /// <summary>
        /// 根据参数控制截面汇率修改
        /// 参考代码：应付常规参数的应付更改控制
        /// </summary>
        /// <param name="view"></param>
        /// <param name="ctx"></param>
        /// <param name="strArAp"></param>
        public static void ControlExchangeRateByPara(IDynamicFormView view, Context ctx, string strArAp)
        {
            object obj = null;
            bool bIsEnabled = false;
            // Uses the settlement organization on the current bill to read the
            // exchange-rate-modify parameter; strArAp selects which parameter form is read.
            long lSettleOrgID = BillExtension.GetBaseDataID(view.Model, "FSETTLEORGID");
            // With no settlement org selected, the method returns and the exchange-rate control
            // keeps whatever enabled state it already had.
            if (lSettleOrgID <= 0)
            {
                return;
            }
            obj = SystemParameterServiceHelper.GetParamter(ctx, lSettleOrgID, 0, strArAp, SystemParaKeyConst.AP_EXCHANGEISMODIFY);
            // A null parameter value leaves the field locked; only a value that converts to true
            // enables editing.
            bIsEnabled = obj != null && Convert.ToBoolean(obj);
            view.GetControl("FEXCHANGERATE").Enabled = bIsEnabled;
            // UpdateView is needed after changing Enabled so the client redraws the exchange-rate
            // control with the new state.
            view.UpdateView("FEXCHANGERATE");
        }

        /// <summary>
        /// 判断是否有业务对象的权限操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSubSystemId"></param>
        /// <param name="strFormId"></param>
        /// <param name="strPerItmeId"></param>
        /// <param name="lOrgID"></param>
        /// <returns></returns>
        public static bool IsAuthorizePermission(Context ctx, string strSubSystemId, string strFormId, string strPerItmeId, long lOrgID = 0)
        {
            // When the auth result carries no per-organization actions, its overall Passed flag
            // decides. Otherwise the answer comes from the matching organization's allowed
            // actions.
            PermissionAuthResult _permissionAuthResult = AccessServiceHelper.PermissionAuth(ctx, strSubSystemId, strFormId, strPerItmeId);
            if (_permissionAuthResult != null && _permissionAuthResult.OrgActions.Count == 0)
            {
                return _permissionAuthResult.Passed;
            }
            // An org id of 0 means the current organization from the context.
            if (lOrgID == 0)
            {
                lOrgID = ctx.CurrentOrganizationInfo.ID;
            }
            // Only the first org entry with a matching id is examined. The method grants access
            // when an action with the same permission item name is set to Allow, and it returns
            // false if the org is absent or has no such action.
            foreach (var aOrg in _permissionAuthResult.OrgActions)
            {
                if (aOrg.Id == lOrgID)
                {
                    if (aOrg.AllowAction.Count == 0)
                    {
                        return false;
                    }
                    foreach (var action in aOrg.AllowAction)
                    {
                        if (action.InvName == strPerItmeId && action.Setting == PermissionActionType.Allow)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 一些基础资料的简单查询
        /// 考虑到性能本方法暂时未做权限处理
        /// </summary>
        /// <returns></returns>
        public static DynamicObjectCollection GetBasePerpty(Context ctx, string sFormID, string sSelect, string filter = "")
        {
            // Queries one field of a form with an optional key-based filter. The organization join
            // option is set, and null is passed for SQL parameters, so any filter values must be
            // written inline.
            QueryBuilderParemeter _queryBuilderParemeter = new QueryBuilderParemeter();
            _queryBuilderParemeter.FormId = sFormID;
            _queryBuilderParemeter.SelectItems = new List<SelectorItemInfo> {
                new SelectorItemInfo(sSelect)
            };
            // A null, empty or whitespace filter is skipped, so the query returns all rows the
            // query service yields for the form.
            if (!String.IsNullOrWhiteSpace(filter))
            {
                _queryBuilderParemeter.FilterClauseWihtKey = filter;
            }
            _queryBuilderParemeter.DefaultJoinOption = QueryBuilderParemeter.JoinOption.JoinOrganization;
            return QueryServiceHelper.GetDynamicObjectCollection(ctx, _queryBuilderParemeter, null);
        }

        /// <summary>
        /// 一些基础资料的简单查询(多字段)
        /// </summary>
        /// <returns></returns>
        public static DynamicObjectCollection GetBasePerptyMore(Context ctx, string sFormID, string[] sSelect, string filter = "")
        {
            QueryBuilderParemeter _queryBuilderParemeter = new QueryBuilderParemeter();
            _queryBuilderParemeter.FormId = sFormID;
            // One selector item is built per requested field, in the order given; the rest matches
            // GetBasePerpty.
            List<SelectorItemInfo> _items = new List<SelectorItemInfo>();
            foreach (string item in sSelect)
            {
                _items.Add(new SelectorItemInfo(item));
            }
            _queryBuilderParemeter.SelectItems = _items;
            if (!String.IsNullOrWhiteSpace(filter))
            {
                _queryBuilderParemeter.FilterClauseWihtKey = filter;
            }
            _queryBuilderParemeter.DefaultJoinOption = QueryBuilderParemeter.JoinOption.JoinOrganization;
            return QueryServiceHelper.GetDynamicObjectCollection(ctx, _queryBuilderParemeter, null);
        }

        /// <summary>
        /// 获取基础资料的类型
        /// </summary>
        public static int GetBaseDataType(Context ctx, string formId)
        {
            return OrganizationServiceHelper.GetBaseDataType(ctx, formId);
        }

        /// <summary>
        /// 设置带相关显示设置的
        /// </summary>
        /// <param name="view"></param>
        /// <param name="entiryKey"></param>
        /// <param name="fieldKey"></param>
        public static void SetSimplizationColumns(IDynamicFormView view, string entiryKey, string fieldKey)
        {
            // Wraps the single field key in a list because the grid API takes a collection of
            // keys.
            EntryGrid _entry = view.GetControl<EntryGrid>(entiryKey);
            List<string> _fieldKeyList = new List<string>();
            _fieldKeyList.Add(fieldKey);
            _entry.SetSimplizationColumns(_fieldKeyList);
        }

        /// <summary>
        /// 获取当前用户指定过滤表单的默认方案ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterSchemeFormId"></param>
        /// <returns></returns>
        public static string GetDefaultSchemeId(Context ctx, string filterSchemeFormId)
        {
            // Reads filter schemes for the given form flagged as default, restricted to FUserId
            // -1; the form id and flag are passed as SQL parameters.
            QueryBuilderParemeter _queryBuilderParemeter = new QueryBuilderParemeter()
            {
                FormId = "BOS_FilterScheme",
                SelectItems = SelectorItemInfo.CreateItems("FSCHEMEID")
            };
            _queryBuilderParemeter.FilterClauseWihtKey = string.Format("FFormID=@FFormID and FIsDefault=@FIsDefault and FUserId=-1");
            List<SqlParam> _param = new List<SqlParam>();
            _param.Add(new SqlParam("@FFormID", KDDbType.String, filterSchemeFormId));
            _param.Add(new SqlParam("@FIsDefault", KDDbType.String, "1"));
            DynamicObjectCollection _queryResult = QueryServiceHelper.GetDynamicObjectCollection(ctx, _queryBuilderParemeter, _param);
            string defaultScheme = string.Empty;
            if (_queryResult == null || _queryResult.Count == 0)
            {
                return defaultScheme;
            }
            // When several schemes match, the first row returned is used.
            defaultScheme = _queryResult[0]["FSCHEMEID"].ToString();
            return defaultScheme;
        }

        /// <summary>
        /// 获取下一条直接使用的方案ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterSchemeFormId"></param>
        /// <returns></returns>
        public static string GetNextDirectScheme(Context ctx, string filterSchemeFormId)
        {
            string scheme = string.Empty;
            scheme = UserParamterServiceHelper.GetNextEntrySchemeId(ctx, filterSchemeFormId);
            return scheme;
        }

        /// <summary>
        /// 返回下一条过滤方案的过滤值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serviceProvider"></param>
        /// <param name="filterFormId"></param>
        /// <param name="filterSchemeFormId"></param>
        /// <returns></returns>
        public static FilterParameter GetNextEntrySchemeFilter(Context ctx, IResourceServiceProvider serviceProvider, string filterFormId, string filterSchemeFormId)
        {
            // No next-entry scheme id means there is nothing to load, so null is returned before
            // any metadata is touched.
            var schemeId = GetNextDirectScheme(ctx, filterSchemeFormId);
            if (string.IsNullOrWhiteSpace(schemeId))
            {
                return null;
            }
            FormMetadata _meta = MetaDataServiceHelper.Load(ctx, filterFormId) as FormMetadata;
            CommonFilterModel _commonModel = new CommonFilterModel();
            // The filter model is registered in the service provider before SetContext receives
            // that provider, then initialized from the metadata. That order prepares the model
            // before GetSchemeFilter asks it for its scheme list.
            serviceProvider.Add(typeof(ICommonFilterModelService), _commonModel);
            _commonModel.FormId = filterSchemeFormId;
            // FormId is set to the scheme form id while the metadata loaded comes from
            // filterFormId, so the two ids play different roles.
            _commonModel.SetContext(ctx, _meta.BusinessInfo, serviceProvider);  // 下面就是调用的打开方案UI时的逻辑
            _commonModel.InitalFilterModel(_meta);
            return IxbeNo.FIN.Business.PlugIn.BaseFunction.GetSchemeFilter(_commonModel, schemeId);
        }

        /// <summary>
        /// 获取指定方案的信息
        /// </summary>
        /// <param name="filterModel"></param>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        public static FilterParameter GetSchemeFilter(ICommonFilterModelService filterModel, string schemeId)
        {
            // Finds the scheme whose Id equals schemeId. Load changes the model's current scheme,
            // and GetFilterParameter then reads from that loaded state, so the two calls must stay
            // in this order.
            List<FilterScheme> schemeInfos = filterModel.GetSchemeList();
            IEnumerable<FilterScheme> certains = schemeInfos.Where(p => p.Id == schemeId);
            List<FilterScheme> queryResults = certains.ToList();
            if (queryResults != null && queryResults.Count > 0)
            {
                filterModel.Load(queryResults[0].Id);
                return filterModel.GetFilterParameter();
            }
            return null;
        }

        /// <summary>
        /// 下载单据字段说明文件
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formId">对应的单据FormID</param>
        /// <param name="noFieldsCreateSheet">没有文件字段时，是否创建空模板：true空模板，false错误信息模板(导入功能应当为true;引出列表模板应当为false)</param>
        public static void DownLoadImportTemplateFile(IDynamicFormView view, string formId, bool noFieldsCreateSheet = true)
        {
            // An empty or whitespace form id raises an exception with a localized message before
            // any metadata or file work.
            if (string.IsNullOrWhiteSpace(formId))
            {
                throw new Exception(ResManager.LoadKDString("没有指定对应的业务对象ID", "003192000011355", SubSystemType.FIN));
            }
            FormMetadata _formMeta = MetaDataServiceHelper.Load(view.Context, formId) as FormMetadata;

            string strFileName = "";
            // InitPath returns the target path and hands back the file name through strFileName;
            // the name is what gets downloaded.
            string path = InitPath(view.Context, formId, out strFileName);
            // When a file already exists at the path, generation is skipped and the existing file
            // is downloaded as is.
            bool isNormalDownload = !File.Exists(path);

            bool downloadResult = true;
            if (isNormalDownload)
            {
                downloadResult = GenerateTemplateFile(view, _formMeta.BusinessInfo, path, noFieldsCreateSheet);
            }

            // A failed generation suppresses the download; an existing file always counts as
            // success.
            if (downloadResult)
            {
                DownLoadFile(view, strFileName);
            }
        }
        /// <summary>
        /// 导出列表数据(这种导出方法不会没有隐藏列 列顺序是按引出传入顺序)
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formId"></param>
        /// <param name="excelField"></param>
        public static void DownLoadImportTemplateFile(IDynamicFormView view, string formId, List<ExcelField> excelField)
        {
            // Without fields there is nothing to write, so a notice is shown and no file is
            // produced.
            if (excelField == null || excelField.Count == 0)
            {
                view.ShowErrMessage(ResManager.LoadKDString("请提供需要引出的字段！", "003192000011326", 
                    SubSystemType.FIN), "", MessageBoxType.Notice);
                return;
            }

            string strFileName = "";
            SaveFileType saveFileType = GetSaveType(view.Context, formId);
            string path = InitPath(view.Context, formId, out strFileName);

            // Writes a header-only sheet: column names on row 0, an empty DataTable as data, then
            // saved to the path in the format GetSaveType chose. The export calls must run in this
            // begin, fill, export, end order.
            ExcelOperation excelOps = new ExcelOperation(view);
            excelOps.BeginExport();
            excelOps.FillColumnName(excelField, 0);
            excelOps.ExportToFile(excelField, new DataTable(), null);
            excelOps.EndExport(path, saveFileType);

            DownLoadFile(view, strFileName);
        }
        /// <summary>
        /// 过滤临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="keyList"></param>
        /// <param name="fieldKey"></param>
        /// <param name="isNotExists"> false(等于in) true(不等于not in)</param>
        /// <returns></returns>
        public static string CreateFilterTempTable(Context ctx, out string tableName, IList<string> keyList, string fieldKey, bool isNotExists = false)
        {
            // 创建过滤用临时表
            tableName = DBServiceHelper.CreateTemporaryTableName(ctx);
            // The temporary table has a single nvarchar(255) column that holds every key as text.
            string sqlCreate = string.Format("create table {0}(FTEMPKEY nvarchar(255))", tableName);
            // 构建过滤明细临时表
            DataTable tempTable = new DataTable(tableName);
            DataColumn column = new DataColumn("FTEMPKEY", typeof(string));
            tempTable.Columns.Add(column);
            // Each key becomes one row, and duplicates are inserted as separate rows. An empty
            // keyList creates an empty table, so the IN form matches nothing and the NOT form
            // matches everything.
            foreach (string key in keyList)
            {
                DataRow row = tempTable.NewRow();
                row["FTEMPKEY"] = key;
                tempTable.Rows.Add(row);
            }
            // BulkInserts receives both the create statement and the insert statement, and it
            // fills the table from the rows of tempTable.
            DBServiceHelper.BulkInserts(ctx, string.Format("Insert /*+append*/ into {0}(FTEMPKEY) values(@FTEMPKEY)", tableName), sqlCreate, tempTable);
            // fieldKey is compared to FTEMPKEY inside a correlated EXISTS. With isNotExists the
            // condition is negated, so it keeps rows whose value is not in the key list.
            string filterstr = string.Format(" exists (select 1 from {0} where FTEMPKEY ={1})", tableName, fieldKey);
            filterstr = isNotExists ? string.Format(" not {0} ", filterstr) : filterstr;
            return filterstr;
        }

        /// <summary>
        /// 获取获取过滤物料属性的where条件
        /// </summary>
        /// <returns></returns>
        public static string GetMaterialPropertyFilter(string tableName = "", string fieldName = "FERPCLSID")
        {
            // Collects every Enu_MtrlErpClsID value except Service, OUTWORK and Asset.
            List<int> erp = new List<int>(); // 获取物料属性中非特殊的属性类型
            Array array = Enum.GetValues(typeof(Enu_MtrlErpClsID));
            foreach (var ite in array)
            {
                if (((int)ite) != Convert.ToInt32(Enu_MtrlErpClsID.Service) &&
                     ((int)ite) != Convert.ToInt32(Enu_MtrlErpClsID.OUTWORK) &&
                     ((int)ite) != Convert.ToInt32(Enu_MtrlErpClsID.Asset))
                {
                    erp.Add((int)ite);
                }
            }
            // A non-empty table name qualifies the column, so tableName "t0" gives "t0.FERPCLSID".
            if (!StringUtils.IsEmpty(tableName))
            {
                fieldName = string.Format("{0}.{1}", tableName, fieldName);
            }
            // Values are quoted and joined with "','", so the column is compared as text against
            // the collected enum integers.
            return string.Format(" {0} in ('{1}') ", fieldName, string.Join("','", erp));
        }

        /// <summary>
        /// 统一取数接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strFormId"></param>
        /// <param name="pkArray"></param>
        /// <returns></returns>
        public static Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetDynamicObjects(Context ctx, string strFormId, object[] pkArray)
        {
            // Metadata is fetched on every call to get the dynamic object type; the pk values must
            // belong to strFormId.
            FormMetadata formMeta = MetaDataServiceHelper.GetFormMetaData(ctx, strFormId);
            return BusinessDataServiceHelper.Load(ctx, pkArray, formMeta.BusinessInfo.GetDynamicObjectType());
        }

        //储存接口
        public static IOperationResult SaveDynamicObjects(Context ctx, string strFormId, Kingdee.BOS.Orm.DataEntity.DynamicObject[] dynamicObjects)
        {
            // Saves through the form's BusinessInfo with no option object and an empty operation
            // number, and it returns the save service's result for the caller to inspect.
            FormMetadata formMeta = MetaDataServiceHelper.GetFormMetaData(ctx, strFormId);
            return BusinessDataServiceHelper.Save(ctx, formMeta.BusinessInfo, dynamicObjects, null, "");
        }
    }
}
