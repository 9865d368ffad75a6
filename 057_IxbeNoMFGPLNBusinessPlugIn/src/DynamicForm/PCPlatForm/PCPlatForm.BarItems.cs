/*
 * Runs the production-control platform form: on load it checks function permission on four
 * business objects (PRD_MO, SUB_SUBREQORDER, PRD_PPBOM, SUB_PPBOM) against one shared permission
 * item and then shows the filter. Toolbar clicks are then routed to the analysis form,
 * re-filtering, state transfers for ticked production or subcontract orders, the supply-demand
 * report, a full refresh or closing. filterParam is filled at load through an out argument, and
 * both the refresh button and the analysis callback reload data from it. The refresh clears the
 * two modified flags that the exit button checks. The private helpers turn order entry ids into
 * organization and material id lists for the supply-demand report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端插件
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 生管平台成品权限
        /// </summary>
        private PermissionAuthResult authMoResult { get; set; }

        /// <summary>
        /// 生管平台委外权限
        /// </summary>
        private PermissionAuthResult authSubResult { get; set; }

        /// <summary>
        /// 生管平台材料成品权限
        /// </summary>
        private PermissionAuthResult authPrdPPBOMResult { get; set; }

        /// <summary>
        /// 生管平台材料委外权限
        /// </summary>
        private PermissionAuthResult authSubPPBOMResult { get; set; }

        /// <summary>
        /// 父服务跳转标识。
        /// </summary>
        private string SchemeParameterKey
        {
            get
            {
                // The same constant key is used for the scheme id sent to the analysis form, for
                // the one read back from its return data, and for the one stored in this view's
                // open parameter.
                return "LastScheme";
            }
            set
            {
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            // The base load runs before the permission checks and the filter setup.
            base.OnLoad(e);
            #region 权限校验
            // All four checks use the same permission item id and differ only in the business
            // object. Their results go into the four fields above and are not tested in this
            // method.
            BusinessObject info = new BusinessObject() { Id = "PRD_MO" };
            authMoResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, info, "f323992d896745fbaab4a2717c79ce2e");
            info = new BusinessObject() { Id = "SUB_SUBREQORDER" };
            authSubResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, info, "f323992d896745fbaab4a2717c79ce2e");
            info = new BusinessObject() { Id = "PRD_PPBOM" };
            authPrdPPBOMResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, info, "f323992d896745fbaab4a2717c79ce2e");
            info = new BusinessObject() { Id = "SUB_PPBOM" };
            authSubPPBOMResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, info, "f323992d896745fbaab4a2717c79ce2e");
            #endregion

            var resultfilter = string.Empty;
            // GetDefaultcheme fills filterParam and resultfilter through out arguments. If it
            // returns true, the filter opens with that result; otherwise it opens with an empty
            // string.
            var isDefaultFilter = GetDefaultcheme("PLN_PCPLATFORM", "PLN_PCPLATFORMFILTER", out filterParam, out resultfilter);
            if (isDefaultFilter)
            {
                ShowFilter(resultfilter);
            }
            else
            {
                ShowFilter("");
            }
        }

        /// <summary>
        /// 按钮点击事件 
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // The base handler runs before this plug-in looks at the clicked key.
            base.BarItemClick(e);
            //获得已勾选的订单信息
            var orderEntitys = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity", null);
            // Keeps only ticked rows whose source form is PRD_MO or SUB_SUBREQORDER. A ticked
            // SAL_SaleOrder row, for example, is dropped. The list is built on every click, but
            // only the state-transfer cases use it.
            var orderResult = orderEntitys.Where(w => w.GetDynamicValue<bool>("IsSelect", false) && (w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO" || w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER")).ToList();
            switch (e.BarItemKey)
            {
                #region 分析
                case "tbAnalyse":
                    // A failed permission check cancels the click before any form opens.
                    if (!this.ValidatePermission())
                    {
                        e.Cancel = true;
                        return;
                    }
                    {
                        var analyseParameter = new DynamicFormShowParameter();
                        analyseParameter.OpenStyle.ShowType = ShowType.Modal;
                        analyseParameter.FormId = "PRD_PMAnalysePlatform";
                        analyseParameter.ParentPageId = this.View.PageId;
                        analyseParameter.PageId = Guid.NewGuid().ToString();
                        // ConvertTo with default 0 turns a missing or non-numeric stored scheme
                        // into 0, and in that case no scheme id is passed to the analysis form.
                        long schemeId = OtherExtend.ConvertTo<long>(this.View.OpenParameter.GetCustomParameter(SchemeParameterKey), 0);
                        if (schemeId != 0)
                        {
                            analyseParameter.CustomComplexParams.Add(SchemeParameterKey, schemeId);
                        }
                        // The callback runs after the modal form closes. It acts only when data
                        // came back and the view still exists.
                        this.View.ShowForm(analyseParameter, r =>
                        {
                            if (r != null && r.ReturnData != null && this.View != null)
                            {
                                var returnData = r.ReturnData as Dictionary<string, object>;
                                if (returnData.ContainsKey(SchemeParameterKey))
                                {
                                    // The returned scheme id is stored on this view's open
                                    // parameter, so the next analysis open passes it in again at
                                    // the step above.
                                    this.View.OpenParameter.SetCustomParameter(SchemeParameterKey, returnData[SchemeParameterKey]);
                                }
                                // Reloads platform data only when the current filter has a custom
                                // filter or column info, which is the same emptiness test the full
                                // refresh uses.
                                if (!ObjectUtils.IsNullOrEmpty(filterParam.CustomFilter) || !ListUtils.IsEmpty(filterParam.ColumnInfo))
                                {
                                    GetPlatDatas(filterParam);
                                }
                            }
                        });
                    }
                    break;
                #endregion
                case "tbResultFilter":
                    // Reopens the filter with an empty result string, as OnLoad does when there is
                    // no default scheme.
                    ShowFilter("");
                    break;
                #region 状态转换.
                //成品正式,成品开工,成品完工,成品关闭,成品强关
                case "ToRelease":
                // This group and the next one both send the ticked MO or subcontract rows and the
                // button key. They differ only in the third argument, true here and false there.
                case "ToStart":
                case "ToFinish":
                case "ToClose":
                case "ForceClose":
                    MOOrSubStateTransfer(orderResult, e.BarItemKey, true);
                    break;
                //成品计划确认,成品取消计划确认,反下达,成品反计划,成品反开工,成品反完工
                case "ToPlanConfirm":
                case "UndoToPlanConfirm":
                case "UndoToRelease":
                case "UndoToPlan":
                case "UndoToStart":
                case "UndoToFinish":
                    MOOrSubStateTransfer(orderResult, e.BarItemKey, false);
                    break;
                #endregion
                //供需状态
                case "tbSupplyDemandState":
                    {
                        // Unlike the state transfers, this branch takes every ticked row whatever
                        // its source form. With no rows at all, or none ticked, it ends without
                        // opening the report.
                        var tempResult = this.Model.DataObject["OrderEntity"] as DynamicObjectCollection;
                        if (ListUtils.IsEmpty(tempResult))
                        {
                            break;
                        }
                        List<DynamicObject> challangeData = tempResult.Where(x => x.GetDynamicValue<bool>("IsSelect", false)).ToList();
                        if (ListUtils.IsEmpty(challangeData))
                        {
                            break;
                        }
                        List<long> materials = new List<long>();
                        List<long> orgIds = new List<long>();
                        #region 生产订单
                        // 订单分组
                        List<string> SaleGroups = challangeData.Where(x => x.GetDynamicValue<string>("ORDERFORMID_Id", null).EqualsIgnoreCase("SAL_SaleOrder")).Select(x => x.GetDynamicValue<string>("ORDERENTRYID", null)).ToList();
                        // 销售订单相关
                        orgIds.AddRange(GetSaleOrgList(SaleGroups));
                        // Sales-order and forecast entry ids stay as strings because they are
                        // matched against the rows' Group value below. Their organizations are
                        // looked up in separate queries.
                        List<string> PlanGroups = challangeData.Where(x => x.GetDynamicValue<string>("ORDERFORMID_Id", null).EqualsIgnoreCase("PLN_FORECAST")).Select(x => x.GetDynamicValue<string>("ORDERENTRYID", null)).ToList();
                        // 销售预测相关
                        orgIds.AddRange(GetForcastOrgList(PlanGroups));

                        // 订单需求组合在一起
                        SaleGroups.AddRange(PlanGroups);

                        // Scans all OrderEntity rows, ticked or not. For example, a ticked sales
                        // entry "1001" pulls in every row whose Group is "1001". A row can end up
                        // in the list twice, and the lists built from it are deduplicated later.
                        var planForResult = tempResult.Where(x => SaleGroups.Contains(x.GetDynamicValue<string>("Group", null))).ToList();
                        challangeData.AddRange(planForResult);

                        // Takes the order material of every collected row, including the pulled-in
                        // group rows.
                        materials.AddRange(challangeData.Select(x => x.GetDynamicValue<long>("ORDERMTRLID_Id", 0)).ToList());
                        #endregion
                        // For production order rows, the component materials of their PPBOM
                        // entries are added as well as the order's own material.
                        var moEntryIds = challangeData.Where(x => x.GetDynamicValue<string>("ORDERFORMID_Id", null).EqualsIgnoreCase("PRD_MO")).Select(x => x.GetDynamicValue<long>("ORDERENTRYID", 0)).ToList();
                        materials.AddRange(GetPPBOMEntryMtrls(this.Context, moEntryIds));
                        // 根据订单需求信息（订单分录，需求分录）取出生产订单及需求订单相关组织
                        orgIds.AddRange(challangeData.ToList().Select(x => x.GetDynamicValue<long>("ORDERORGID_Id", 0)).ToList());
                        // After the order organization of each collected row, the supply
                        // organizations of the production orders' PPBOM entries are added.
                        orgIds.AddRange(GetPPBomEntrySupplyOrgs(this.Context, moEntryIds));
                        #region 委外订单

                        // 委外订单单据体
                        var subEntryIds = challangeData.Where(x => x.GetDynamicValue<string>("ORDERFORMID_Id", null).EqualsIgnoreCase("SUB_SUBREQORDER")).Select(x => x.GetDynamicValue<long>("ORDERENTRYID", 0)).ToList();
                        // Subcontract request entries add their own component materials and supply
                        // organizations in the same way.
                        materials.AddRange(GetSUBPPBomMtrls(this.Context, subEntryIds));

                        orgIds.AddRange(GetSUBPPBomEntrySupplyOrgs(this.Context, subEntryIds));
                        #endregion

                        // The same organization usually repeats across rows and queries, so the
                        // list is deduplicated before it is passed on.
                        orgIds = orgIds.Distinct().ToList();

                        var showParameter = new DynamicFormShowParameter()
                        {
                            PageId = Guid.NewGuid().ToString(),
                            FormId = "PLN_SupplyDemandStateRpt"
                        };
                        // The report opens in a new main tab rather than as a modal dialog, so no
                        // callback is registered.
                        showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;

                        #region 传入的参数。
                        // Materials are deduplicated here, and the report receives both lists as
                        // List<long> custom parameters.
                        materials = materials.Distinct().ToList();
                        showParameter.CustomComplexParams.Add("materials", materials);
                        showParameter.CustomComplexParams.Add("orgIds", orgIds);
                        #endregion
                        this.View.ShowForm(showParameter);
                        break;
                    }
                # region 刷新
                //全部刷新
                case "tbAllRefresh":
                    // With neither a custom filter nor column info there is nothing to query, so
                    // the click is refused with a notice and cancelled.
                    if (ObjectUtils.IsNullOrEmpty(filterParam.CustomFilter) && ListUtils.IsEmpty(filterParam.ColumnInfo))
                    {
                        View.ShowMessage("生管平台过滤方案为空，不允许进行刷新操作，请重新选择过滤方案", MessageBoxType.Notice);
                        e.Cancel = true;
                        break;
                    }
                    // After a successful reload both modified flags are cleared, so exit will not
                    // prompt until something changes again.
                    GetPlatDatas(filterParam);
                    isOrderModify = false;
                    isPPBOMModify = false;
                    break;
                #endregion
                case "tbExit":
                    //校验是否有修改、保存。
                    if (isOrderModify || isPPBOMModify)
                    {
                        // With unsaved order or material changes, the view closes only if the user
                        // answers Yes. The break that follows runs at once and does not wait for
                        // the answer.
                        this.View.ShowMessage(ResManager.LoadKDString("订单信息或材料信息存在数据改变未保存,是否继续关闭操作?", "0151515153521030042738", SubSystemType.MFG), MessageBoxOptions.YesNo, result =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                this.View.Close();
                            }
                        });
                        break;
                    }
                    else
                    {
                        View.Close();
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 追加组织Id
        /// </summary>
        /// <param name="orgIds"></param>
        /// <param name="orgIdString"></param>
        private void Add2OrgList(List<long> orgIds, string orgIdString)
        {
            // A null, empty or blank string leaves orgIds unchanged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgIdString))
            {
                return;
            }

            // Splits on commas, drops empty pieces and keeps only integer pieces. For example,
            // "101,,abc,102" adds 101 and 102.
            List<string> tempList = orgIdString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (var strVal in tempList)
            {
                if (StringUtils.IsInt(strVal))
                {
                    orgIds.Add(OtherExtend.ConvertTo<long>(strVal, 0));
                }
            }
        }

        /// <summary>
        /// 销售订单需求的组织id获取
        /// </summary>
        /// <param name="saleOrderEntryIds"></param>
        /// <returns></returns>
        private List<long> GetSaleOrgList(List<string> saleOrderEntryIds)
        {
            if (ListUtils.IsEmpty(saleOrderEntryIds))
            {
                return new List<long>();
            }
            // Each string id is converted with a default of 0, so a non-numeric id becomes 0.
            // Distinct makes the size test below count unique ids.
            var entryIds = saleOrderEntryIds.Select(x => OtherExtend.ConvertTo<long>(x, 0)).Distinct().ToArray();
            var builder = new QueryBuilderParemeter()
            {
                FormId = "SAL_SaleOrder",
                SelectItems = SelectorItemInfo.CreateItems("FSaleOrgId,FSaleOrderEntry_FEntryId")
            };
            // The filter shape depends on the count. One id uses a bound parameter, up to 100 are
            // written inline as IN(5,7,…), and more are joined against an integer table parameter.
            if (entryIds.Length == 1)
            {
                builder.FilterClauseWihtKey = $"FSaleOrderEntry_FEntryId=@id";
                builder.SqlParams.Add(new SqlParam("@id", KDDbType.Int64, entryIds[0]));
            }
            else if (entryIds.Length <= 100)
            {
                builder.FilterClauseWihtKey = $"FSaleOrderEntry_FEntryId IN({string.Join(",", entryIds)})";
            }
            else
            {
                // The table parameter is joined as alias ts on the sale order entry id, and its
                // name must match the @ids parameter added next.
                builder.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    TableName = StringUtils.GetSqlWithCardinality(entryIds.Length, "@ids"),
                    ScourceKey = "FSaleOrderEntry_FEntryId",
                    TableNameAs = "ts"
                });
                builder.SqlParams.Add(new SqlParam("@ids", KDDbType.Udt_inttable, entryIds));
            }
            // Each returned row gives one sales organization, so repeats are possible. An empty
            // result yields an empty list.
            DynamicObjectCollection resultList = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);
            if (ListUtils.IsEmpty(resultList))
            {
                return new List<long>();
            }
            return resultList.Select(x => x.GetDynamicValue<long>("FSaleOrgId", 0)).ToList();
        }

        /// <summary>
        /// 销售预测需求组织id取出
        /// </summary>
        /// <param name="saleOrderEntryIds"></param>
        /// <returns></returns>
        private List<long> GetForcastOrgList(List<string> saleOrderEntryIds)
        {
            // Mirrors GetSaleOrgList, but for PLN_FORECAST entries, returning FForeOrgId. The
            // caller passes forecast entry ids despite the parameter name.
            if (ListUtils.IsEmpty(saleOrderEntryIds))
            {
                return new List<long>();
            }

            var entryIds = saleOrderEntryIds.Select(x => OtherExtend.ConvertTo<long>(x, 0)).Distinct().ToArray();
            var builder = new QueryBuilderParemeter()
            {
                FormId = "PLN_FORECAST",
                SelectItems = SelectorItemInfo.CreateItems("FForeOrgId,FEntity_FEntryId")
            };
            // Uses the same three filter shapes as the sales-order lookup, chosen by the count of
            // unique ids.
            if (entryIds.Length == 1)
            {
                builder.FilterClauseWihtKey = $"FEntity_FEntryId=@id";
                builder.SqlParams.Add(new SqlParam("@id", KDDbType.Int64, entryIds[0]));
            }
            else if (entryIds.Length <= 100)
            {
                builder.FilterClauseWihtKey = $"FEntity_FEntryId IN({string.Join(",", entryIds)})";
            }
            else
            {
                builder.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    TableName = StringUtils.GetSqlWithCardinality(entryIds.Length, "@ids"),
                    ScourceKey = "FEntity_FEntryId",
                    TableNameAs = "ts"
                });
                builder.SqlParams.Add(new SqlParam("@ids", KDDbType.Udt_inttable, entryIds));
            }
            DynamicObjectCollection resultList = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);
            if (ListUtils.IsEmpty(resultList))
            {
                return new List<long>();
            }
            return resultList.Select(x => x.GetDynamicValue<long>("FForeOrgId", 0)).ToList();
        }

        /// <summary>
        /// 取出PPBOM需求
        /// </summary>
        /// <param name="moEntryIds"></param>
        /// <returns></returns>
        private List<long> GetPPBOMEntryMtrls(Context ctx, List<long> moEntryIds)
        {
            // Empty or null input returns an empty list without querying.
            List<long> materialIds = new List<long>();
            if (!ListUtils.IsEmpty(moEntryIds))
            {
                QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
                queryBuilderParemeter.FormId = "PRD_PPBOM";
                queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems("FMaterialID2");
                long[] requestIds = moEntryIds.Distinct().ToArray<long>();
                // Unlike the organization lookups, this always joins an integer table parameter,
                // whatever the number of ids. The join is on the PPBOM's FMOEntryID.
                queryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    TableName = StringUtils.GetSqlWithCardinality(requestIds.Length, "@moids"),
                    ScourceKey = "FMOEntryID",
                    TableNameAs = "tms"
                });
                // The key must match the name given to GetSqlWithCardinality above. Here the
                // parameters go to the query call instead of onto the builder.
                const string key = "@moids";
                List<SqlParam> sqlParams = new List<SqlParam>()
                {
                    new SqlParam(key, KDDbType.Udt_inttable, requestIds)
                };
                DynamicObjectCollection ppbomDatas = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryBuilderParemeter, sqlParams);
                if (!ListUtils.IsEmpty(ppbomDatas))
                {
                    // Adds one material per returned PPBOM row and keeps duplicates, which the
                    // supply-demand branch removes before opening the report.
                    materialIds.AddRange(ppbomDatas.Select(x => x.GetDynamicValue<long>("FMaterialID2", 0)).ToList());
                }
            }
            return materialIds;
        }
    }
}
