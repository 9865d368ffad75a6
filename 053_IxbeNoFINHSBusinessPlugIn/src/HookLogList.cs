/*
 * List plugin for hook logs that builds the list filter and handles two toolbar actions. When the
 * caller passes HookLogIDs, the list is limited to those FIDs and may get its isolation orgs
 * replaced. Otherwise it applies an authorised-org filter on FFINORGID, and when the filter
 * mentions FHookedBillNo with ShowAllRelateBill on, it swaps that filter for the FIDs found by
 * querying HS_HookSearch. Unhook runs in order: a license check, a permission check, server
 * validation, a confirmation dialog, then HookServiceHelper.PurchaseUnHook, followed by a refresh
 * or an error list. The source-bill button opens the bill linked to the selected entry.
 */
using System;
using System.Collections.Generic; 
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core.Metadata;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 钩稽日志清单插件
    /// </summary>
    public class HookLogList : AbstractListPlugIn
    {
        /// <summary>
        /// 准备过滤参数
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            var openParam = (ListOpenParameter)this.View.OpenParameter;
            string ids = string.Empty;
            if (openParam != null)
            {
                // HookLogIDs is read as a comma-separated string of ids.
                ids = openParam.GetCustomParameter("HookLogIDs", true) as string;
                if (!string.IsNullOrWhiteSpace(ids))
                {
                    // Each piece is trimmed and kept only if it parses as a long. For example, "
                    // 12, x,7 " becomes "12,7". If nothing survives, "0" is used so the IN clause
                    // is never empty.
                    string safeIds = string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => { long v; return long.TryParse(s, out v); }));
                    if (string.IsNullOrEmpty(safeIds))
                    {
                        safeIds = "0";
                    }
                    e.FilterString = string.Format(" FID in ({0})", safeIds);
                    // The isolation orgs are replaced only when a non-empty OrgIds list is passed;
                    // otherwise the model's orgs are kept.
                    var OrgIds = openParam.GetCustomParameter("OrgIds", true) as List<long>;
                    if (!ListUtils.IsEmpty(OrgIds))
                    {
                        (this.Model as IListModel).FilterParameter.IsolationOrgList.Clear();
                        (this.Model as IListModel).FilterParameter.IsolationOrgList.AddRange(OrgIds);
                    }
                    // Returning here skips the org-based filter, so the id list alone defines the
                    // rows.
                    return;
                }
            }


            // The orgs selected in the list filter are mapped to settlement org ids for a fixed
            // business object. Those ids then restrict FFINORGID through the authorised-org
            // filter.
            List<long> viewOrgList = BaseFunction.GetListFilterSelectOrgList(this.Context, this.Model, false, false);
            // 采购组织集合
            List<long> custOrgIdList = CommonBusinessUtils.GetSettleOrgIdListByFinOrgIds(this.Context, viewOrgList, this.Model, "6e44119a58cb4a8e86f6c385e14a17ad");
            string sqlWhere = BaseFunction.GetFilterForBillListByAuthOrgs(e, "FFINORGID", custOrgIdList);

            e.FilterString = sqlWhere;

            // The ids are searched with the org filter just built, so matches still respect org
            // authority.
            List<long> originalBillIds = GetFilterHookBillNoRelateHookIDList(e);
            // An empty list, either because FHookedBillNo is not used or because ShowAllRelateBill
            // is off, leaves the org filter as the final filter.
            if (ListUtils.IsEmpty(originalBillIds))
            {
                return;
            }
           var billIdStr = string.Empty;
            billIdStr = string.Join(",", originalBillIds.ToArray());
            string sqlFilter = string.Format(" FID in ({0}) ", billIdStr);
            // The org filter is replaced outright by the FID list of matched hook logs.
            e.FilterString = sqlFilter;
            // The quick filter is rewritten to the same FID clause so its FHookedBillNo condition
            // is dropped and does not narrow the result again.
            if (this.ListModel.FilterParameter.QuickFilterString.Contains("FHookedBillNo"))
            {
                this.ListModel.FilterParameter.QuickFilterString = sqlFilter;
                e.QuickFilterString = sqlFilter;
            }
        }

        /// <summary>
        /// 点击工具条上的按钮触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBUNHOOK":// 反钩稽
                    // The license check runs before the permission check, so the operation is
                    // subject to the license rules first.
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("钩稽日志查询-反钩稽", "003043000022399", SubSystemType.FINCORE));
                    if (this.PermissionAuth())
                    {
                        this.UnHook();
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("当前用户没有反钩稽的权限", "003043000001870", SubSystemType.FINCORE));
                    }
                    break;
                case "BTNRPTCONNBILL"://转至源单
                    this.OpenBill();
                    break;
            }
        }

        /// <summary>
        /// 打开关联的费用应付单
        /// </summary>
        private void OpenBill()
        {

            // Uses the entry primary key of the current selected row. A missing row or a blank key
            // means nothing is opened.
            var rowInfo = ListView.CurrentSelectedRowInfo;

            if (rowInfo == null || rowInfo.EntryPrimaryKeyValue.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            long hookLogId = Convert.ToInt64(rowInfo.EntryPrimaryKeyValue);

            DynamicObject dyFormBill = HookServiceHelper.QueryBillInfoByEntryId(this.Context, hookLogId);
            if (dyFormBill != null)
            {
                long orgBillId = Convert.ToInt64(dyFormBill["FBILLID"]);
                string billForm = dyFormBill["FBILLFORMID"].ToString(); //单据标识
                BaseFunction.ShowBill(this.View, billForm, orgBillId);
            }

        }

        /// <summary>
        /// 取消钩稽操作
        /// </summary>
        private void UnHook()
        {
            // These are the selected rows' primary keys. With none selected, the method does
            // nothing.
            string[] selectRows = ListView.SelectedRowsInfo.GetPrimaryKeyValues();
            int selectedCount = selectRows.Length;
            if (selectedCount > 0)
            {
                // Server validation runs before any confirmation. A single failure is shown as a
                // plain message and several as a result list.
                IOperationResult result = HookServiceHelper.CheckUnHookData(this.Context, selectRows.ToList());
                if (!result.IsSuccess)
                {
                    if (result.OperateResult.Count == 1)
                    {
                        this.View.ShowMessage(result.OperateResult[0].Message);
                    }
                    else
                    {
                        this.View.ShowOperateResult(result.OperateResult);
                    }
                    return;
                }

                // The confirmation lists the selected ids joined by commas. Unhooking happens only
                // if the user answers Yes.
                var msg = string.Format(ResManager.LoadKDString("您正在反钩稽费用应付单，反钩稽后，费用应付单需要在“采购费用分配”中重新手工分配，或者费用应付单重新审核自动分配关联的入库单。\n将要反钩稽的钩稽序号是：{0}\n请确认是否继续？", "003043000024171", SubSystemType.FINCORE, new object[0]), string.Join(",", selectRows));
                this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.YesNo, opResult =>
                {
                    if (opResult == MessageBoxResult.Yes)
                    {
                        JSONObject param = new JSONObject();
                        string MaterialCostCollectLogIDs = string.Join(",", selectRows);

                        param.Add("HookLogBillID", MaterialCostCollectLogIDs);
                        // FromHookLogList marks the request as coming from this list.
                        param.Add("FromHookLogList", true);// 其他列表过来的
                                                           // 下发反钩稽操作
                        JSONObject resultObject = HookServiceHelper.PurchaseUnHook(this.Context, param);
                        object tempTs = null;
                        if (resultObject != null)
                        {
                            resultObject.TryGetValue("bUnHookSucceed", out tempTs);
                        }
                        // Success defaults to true when the result is null or lacks
                        // bUnHookSucceed, so the list is refreshed in those cases.
                        bool succ = true;
                        if (tempTs != null)
                        {
                            succ = (bool)tempTs;
                        }
                        if (succ)
                        {
                            ListView.RefreshByFilter();
                        }
                        else
                        {
                            // 反钩稽失败
                            List<string> msgInfos = null;
                            object objTs;
                            // The error info is expected as a List<string>. When it is absent or
                            // empty after a failure, no message is shown.
                            if (resultObject != null && resultObject.ContainsKey("UnHookErrorInfo") && resultObject.TryGetValue("UnHookErrorInfo", out objTs))
                            {
                                msgInfos = (List<string>)objTs;
                            }
                            if (msgInfos != null && msgInfos.Count > 0)
                            {
                                OperateResultCollection results = new OperateResultCollection();
                                // Each error string becomes a Memo entry with failure status, so
                                // all of them appear together in one result view.
                                foreach (string ts in msgInfos)
                                {
                                    OperateResult fsMsg = new OperateResult();
                                    fsMsg.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Memo;/*备注*/
                                    fsMsg.Message = ts;
                                    fsMsg.SuccessStatus = false;
                                    results.Add(fsMsg);
                                }
                                this.View.ShowOperateResult(results);
                            }

                        }
                    }
                });
            }
        }

        /// <summary>
        /// 当前登录人是否有费用应付单-钩稽查询的反钩稽权限
        /// </summary>
        /// <returns></returns>
        private bool PermissionAuth()
        {
            // The permission is checked against HS_HookSearch in the model's subsystem with a
            // fixed permission item id. The method returns whether the check passed.
            BusinessObject objInfo = new BusinessObject();
            objInfo.Id = "HS_HookSearch";
            objInfo.SubSystemId = this.View.Model.SubSytemId;
            objInfo.PermissionControl = 1;
            var accessResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, objInfo, "6eab20314d094b648cfc281b67fb7c05");

            return accessResult.Passed;
        }

        /// <summary>
        /// 获取过滤界面 - 钩稽单据编号 - 命中的 - 钩稽日志的钩稽ID集合
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private List<long> GetFilterHookBillNoRelateHookIDList(FilterArgs e)
        {
            List<long> list = new List<long>();
            // The lookup runs only when the filter string or the quick filter mentions
            // FHookedBillNo; otherwise an empty list is returned.
            if (e.FilterString.Contains("FHookedBillNo") || this.ListModel.FilterParameter.QuickFilterString.Contains("FHookedBillNo"))
            {
                string filterString = e.FilterString;
                if (ObjectUtils.IsNullOrEmpty(filterString))
                {
                    // An empty filter becomes " 1=1 " so the appended " AND ..." still forms a
                    // valid condition.
                    filterString = " 1=1 ";
                }
                if (this.ListModel.FilterParameter.QuickFilterString.Contains("FHookedBillNo"))
                {
                    filterString += string.Format(" AND {0}", this.ListModel.FilterParameter.QuickFilterString);
                }

                // The query runs only with ShowAllRelateBill set; otherwise the list stays empty
                // and the caller keeps the org filter.
                bool showAllRelateBill = this.ListModel.ParameterData.GetValue<bool>("ShowAllRelateBill");
                if (showAllRelateBill)
                {
                    QueryBuilderParemeter paramBuilder = new QueryBuilderParemeter();
                    {
                        paramBuilder.FormId = "HS_HookSearch";
                        paramBuilder.SelectItems = SelectorItemInfo.CreateItems("FID");
                        paramBuilder.FilterClauseWihtKey = filterString;
                    }
                    DynamicObjectCollection objs = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramBuilder);
                    if (!ListUtils.IsEmpty(objs))
                    {
                        // Distinct removes repeated FIDs when several matched rows share one log.
                        // For example, 5,5,8 becomes 5,8.
                        list = objs.Select(o => Convert.ToInt64(o["FID"])).Distinct().ToList();
                    }
                }
            }

            return list;
        }
    }
}
