/*
 * Before MPS data generation, removes plan orders still in planned status that fall inside the
 * current computation's scope. Run reads the compute bill's settings and picks the eligible bill
 * types from the plan-order supply region. It then queries plan orders twice: once by the material
 * on the order itself and once by the material on its T_PLN_PLBOMENTRY rows, each query applying
 * the custom filter of its own conversion rule. The combined rows go to DeletePlanOrders, which
 * releases reserve links first, through the reserve-link service or, for large sets, direct SQL.
 * Only after that does it delete the orders and their workflows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.PretreatDS
{
    /// <summary>
    /// 【MPS业务规则 数据生成前处理】用于清理计划状态的计划订单
    /// 
    /// 1) 根据供应区域中计划订单的单据类型（排除CsdNoApprove的），查询下达状态为“0计划”、符合转换规则[计划订单转MPS计算文件]的源单条件、物料和计划完工日期范围的计划订单
    /// 2) 解除第1步中获取单据的预留关系
    /// 3) 删除第1步中获取的单据及其工作流
    /// </summary>
    public class DelPlanOrderPolicy : AbstractMPSDataPolicy
    {
        /// <summary>
        /// Each early return leaves every plan order untouched: the PreInv flag is off, there is no
        /// plan-order supply region, no bill type is eligible, or there are no materials or
        /// organisations.
        /// </summary>
        public override void Run()
        {
            // The whole cleanup runs only when the compute bill's "PreInv" flag is true.
            var BPrePurInv = Option.ComputeBillObject.GetDynamicValue<bool>("PreInv");
            if (!BPrePurInv)
            {
                return;
            }

            // Supply region entries are keyed by form ID, and only the "PLN_PLANORDER" entry is
            // used here.
            if (!Option.SupplyRegion.TryGetValue("PLN_PLANORDER", out List<DynamicObject> supplyDatas))
            {
                return;
            }

            // Bill types flagged CsdNoApprove are skipped. For example, region rows A (false) and
            // B (true) leave only A in the filter. Duplicate type IDs are not removed and simply
            // repeat inside the IN list.
            var applayBillTypeIds = supplyDatas.Where(x => !x.GetDynamicValue<bool>("CsdNoApprove")).Select(x => x.GetDynamicValue<string>("BillTypeId_Id")).ToList();

            if (applayBillTypeIds.IsEmpty())
            {
                return;
            }

            var materialData = Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("MaterialData");
            var orgEntrys = Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("OrgEntrys");
            var orgIds = orgEntrys.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id")).Distinct().ToArray();

            // These are master IDs, and both queries compare them with T_BD_MATERIAL.FMasterId. So
            // every material record sharing a listed master counts as a match.
            var materialIds = materialData.Select(x => x.GetDynamicValue<long>("MasterId")).Distinct().ToArray();

            // An empty organisation list stops the run in the same way as an empty material list.
            if (materialIds.IsEmpty() || orgIds.IsEmpty())
            {
                return;
            }

            // Both dates bound FPlanFinishDate inclusively, through >= and <= in the filter.
            var startdate = Option.ComputeBillObject.GetDynamicValue<DateTime>("StartDate");
            var enddate = Option.ComputeBillObject.GetDynamicValue<DateTime>("EndDate");

            var planOrderDatas = new List<DynamicObject>();

            // Either query returns null when its conversion rule is missing, so rows are appended
            // only when something came back.
            var planorderdatas = GetPlanOrders(applayBillTypeIds, materialIds, startdate, enddate);
            if (!planorderdatas.IsEmpty())
            {
                planOrderDatas.AddRange(planorderdatas);
            }

            var cobyPlanOrderDatas = GetCobyPlanOrders(applayBillTypeIds, materialIds, startdate, enddate);
            if (!cobyPlanOrderDatas.IsEmpty())
            {
                planOrderDatas.AddRange(cobyPlanOrderDatas);
            }

            // An order found by both queries appears twice in this list. DeletePlanOrders
            // collapses repeats by FID before deleting.
            DeletePlanOrders(planOrderDatas);
        }
        /// <summary>
        /// Returns null when the "PLN_PlanOrder2MPSBILL" rule or its Rule is absent. Otherwise it
        /// returns FID and FEntityCoby_FEntryId rows for the matching plan orders.
        /// </summary>
        private DynamicObjectCollection GetPlanOrders(List<string> approveBillTypeIds, long[] materialIds, DateTime startDate, DateTime endDate)
        {
            // 从转换规则中获取自定义过滤条件
            ConvertRuleMetaData convertRuleMetaData = AppServiceContext.ConvertService.GetConvertRule(
                this.Context, "PLN_PlanOrder2MPSBILL");
            if (convertRuleMetaData == null || convertRuleMetaData.Rule == null)
            {
                return null;
            }

            // Only the first filter policy is used. When its custom filter has text, it is wrapped
            // in parentheses and ANDed in front of the fixed conditions: bill type in the list
            // (single quotes doubled), finish date within the parameters, and release status '0'.
            // For example, custom filter X with types A and B gives "(X) And FBillTypeID
            // IN('A','B') And FPlanFinishDate>=@startDate ...".
            ConvertFilterPolicyElement filterRule = convertRuleMetaData.Rule.Policies.Where(x => x is ConvertFilterPolicyElement).FirstOrDefault() as ConvertFilterPolicyElement;
            string custFilter = filterRule == null ? "" : filterRule.CustFilter;

            // 动态拼凑过滤条件
            string filter = string.Format("{1} {2} FBillTypeID IN('{0}') And FPlanFinishDate>=@startDate And FPlanFinishDate<=@endDate And FReleaseStatus ='0' ",
                                string.Join("','", approveBillTypeIds.Select(x => x?.Replace("'", "''"))), custFilter.IsNullOrEmptyOrWhiteSpace() ? "" : "(" + custFilter + ")", custFilter.IsNullOrEmptyOrWhiteSpace() ? "" : " And "
                                );

            // FEntityCoby_FEntryId is selected so that DeletePlanOrders can also release
            // reservations at the FEntityCoby entry level.
            var builderParemeter = new QueryBuilderParemeter()
            {
                FormId = "PLN_PLANORDER",
                FilterClauseWihtKey = filter,
                SelectItems = SelectorItemInfo.CreateItems(new string[]
                {
                    "FID",
                    "FEntityCoby_FEntryId"
                })
            };
            // 连接物料，过滤物料
            builderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIAL",
                TableNameAs = "tmm",
                FieldName = "FMATERIALID",
                ScourceKey = "FMaterialId"
            });
            // This join matches tmm.FMasterId against the table-valued parameter @materialIds,
            // restricting results to orders whose material master is in materialIds.
            builderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = StringUtils.GetSqlWithCardinality(materialIds.Length, "@materialIds", 1, true),
                TableNameAs = "mtrl",
                FieldName = "FID",
                ScourceKey = "tmm.FMasterId"
            });
            // The parameter names must match those used in the filter text and in the join table
            // above.
            var sqlParams = new List<SqlParam>()
            {
                new SqlParam("@materialIds",KDDbType.udt_inttable,materialIds),
                new SqlParam("@startDate", KDDbType.DateTime, startDate),
                new SqlParam("@endDate",KDDbType.DateTime,endDate)
            };
            return AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, builderParemeter, sqlParams);
        }
        /// <summary>
        /// Works like GetPlanOrders but uses the "PLN_PlanOrderCoby2MPSBILL" rule. The material is
        /// read from T_PLN_PLBOMENTRY rows instead of the order header.
        /// </summary>
        private DynamicObjectCollection GetCobyPlanOrders(List<string> approveBillTypeIds, long[] materialIds, DateTime startDate, DateTime endDate)
        {
            // 从转换规则中获取自定义过滤条件
            ConvertRuleMetaData convertRuleMetaData = AppServiceContext.ConvertService.GetConvertRule(
                this.Context, "PLN_PlanOrderCoby2MPSBILL");
            if (convertRuleMetaData == null || convertRuleMetaData.Rule == null)
            {
                return null;
            }

            ConvertFilterPolicyElement filterRule = convertRuleMetaData.Rule.Policies.Where(x => x is ConvertFilterPolicyElement).FirstOrDefault() as ConvertFilterPolicyElement;
            string custFilter = filterRule == null ? "" : filterRule.CustFilter;

            // 动态拼凑过滤条件
            string filter = string.Format("{1} {2} FBillTypeID IN('{0}') And FPlanFinishDate>=@startDate And FPlanFinishDate<=@endDate And FReleaseStatus ='0' ",
                                string.Join("','", approveBillTypeIds.Select(x => x?.Replace("'", "''"))), custFilter.IsNullOrEmptyOrWhiteSpace() ? "" : "(" + custFilter + ")", custFilter.IsNullOrEmptyOrWhiteSpace() ? "" : " And "
                                );

            var builderParemeter = new QueryBuilderParemeter()
            {
                FormId = "PLN_PLANORDER",
                FilterClauseWihtKey = filter,
                SelectItems = SelectorItemInfo.CreateItems(new string[]
                {
                    "FID",
                    "FEntityCoby_FEntryId"
                })
            };
            // This joins T_PLN_PLBOMENTRY rows on FID, and the material joins use tpc.FMATERIALID.
            // So an order qualifies when any of its rows carries a listed material master.
            builderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_PLN_PLBOMENTRY",
                TableNameAs = "tpc",
                FieldName = "FID",
                ScourceKey = "FID"
            });
            // 连接物料，过滤物料
            builderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIAL",
                TableNameAs = "tmm",
                FieldName = "FMATERIALID",
                ScourceKey = "tpc.FMATERIALID"
            });
            builderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = StringUtils.GetSqlWithCardinality(materialIds.Length, "@materialIds", 1, true),
                TableNameAs = "mtrl",
                FieldName = "FID",
                ScourceKey = "tmm.FMasterId"
            });
            var sqlParams = new List<SqlParam>()
            {
                new SqlParam("@materialIds",KDDbType.udt_inttable,materialIds),
                new SqlParam("@startDate", KDDbType.DateTime, startDate),
                new SqlParam("@endDate",KDDbType.DateTime,endDate)
            };
            return AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, builderParemeter, sqlParams);
        }
        /// <summary>
        /// The order is release first, then delete. If the service-based release reports failure,
        /// no order or workflow is deleted and no progress is written.
        /// </summary>
        private void DeletePlanOrders(List<DynamicObject> planOrderDatas)
        {
            // 删除前解除物料预留关系
            ReserveArgs<ReleaseRowInfo> releaseLinkArg = new ReserveArgs<ReleaseRowInfo>();
            List<ReleaseRowInfo> lstReleaseLinkRows = new List<ReleaseRowInfo>();
            var plIdsHashSet = new HashSet<long>();

            // Every row adds a header-level release row, plus an FEntityCoby row when its entry ID
            // is non-zero. A FID seen on several rows adds its header row each time, but the hash
            // set keeps the ID once.
            foreach (var row in planOrderDatas)
            {
                long plId = row.GetDynamicValue<long>("FID");
                plIdsHashSet.Add(plId);

                long entryId = row.GetDynamicValue<long>("FEntityCoby_FEntryId");
                lstReleaseLinkRows.Add(new ReleaseRowInfo("PLN_PLANORDER", plId.ToString(), "", "FBillHead"));
                if (entryId != 0)
                {
                    lstReleaseLinkRows.Add(new ReleaseRowInfo("PLN_PLANORDER", plId.ToString(), entryId.ToString(), "FEntityCoby"));
                }
            }
            releaseLinkArg.SelectRows = lstReleaseLinkRows;
            bool releaseLinkResult = true;
            // The threshold counts distinct IDs. For example, 1000 orders take the direct SQL path
            // and 999 take the service. The SQL path leaves releaseLinkResult true.
            if (plIdsHashSet.Count >= 1000)
            {
                // 满足批量删除条件，用参数化sql删除
                this.DelReserveLinkByDelPl(plIdsHashSet.ToList(), releaseLinkArg);
            }
            else
            {
                // 删除预留关系
                var result = AppServiceContext.PLNService.ReserveLinkService.ReleaseReserveLink(
                    Context, releaseLinkArg, Kingdee.BOS.Orm.OperateOption.Create());
                releaseLinkResult = result.IsSuccess;
            }
            if (releaseLinkResult)
            {
                // The form metadata supplies the dynamic object type that DeleteDataNoCache needs
                // to delete plan orders by ID.
                FormMetadata meta = AppServiceContext.MetadataService.Load(Context, "PLN_PLANORDER", true) as FormMetadata;
                MFGDataManagerUtil.DeleteDataNoCache(Context, plIdsHashSet, meta.BusinessInfo.GetDynamicObjectType());
                // The workflow helper takes an object list, so the long IDs are boxed into one.
                this.DeletePlOrderWorkFlow(plIdsHashSet.OfType<object>().ToList());
                // The reported count is the number of distinct plan-order IDs deleted.
                WriteProgressData(string.Format("已清理计划状态计划订单{0}条记录.", plIdsHashSet.Count));
            }
        }

        /// <summary>
        /// Removes reserve links that involve the given plan orders directly in the database. It
        /// first logs the release arguments that the service path would have received.
        /// </summary>
        private void DelReserveLinkByDelPl(List<long> plIds, ReserveArgs<ReleaseRowInfo> releaseLinkArg)
        {
            if (plIds.IsEmpty())
            {
                return;
            }

            // 记录预留接口输入参数
            PLNCommonUtil.RecordReserveLinkCallLog(Context, "预留释放服务", releaseLinkArg, Kingdee.BOS.Orm.OperateOption.Create());

            // 查询预留分录关系ID
            var plIdArr = plIds.Distinct().ToArray();
            List<long> linkIds = new List<long>();
            List<long> linkEntryIds = new List<long>();
            List<string> lstSqls = new List<string>();
            // The temp tables are created within this session scope, and each one is dropped
            // before the next is made.
            using (var scope = new SessionScope())
            {
                // 以供应、需求、父需求、来源方式关联
                var tempTable = MFGCommonUtil.CreateScopeTempTableForIndex(Context, plIdArr, "TM_MFG_FID");
                // A plan order as supplier is matched on the entry's FINTSUPPLYID. The other three
                // queries match it as demand, parent or source on the link header, so they return
                // every entry of those links.
                lstSqls.Add(string.Format(" SELECT T1.FID, T1.FENTRYID FROM {0} T1 INNER JOIN {1} TT ON TT.FID=T1.FINTSUPPLYID AND T1.FSUPPLYFORMID='PLN_PLANORDER' ", 
                                          "T_PLN_RESERVELINKENTRY", tempTable));
                lstSqls.Add(string.Format(" SELECT T1.FID, T1.FENTRYID FROM {0} T0 INNER JOIN {1} T1 ON T1.FID=T0.FID INNER JOIN {2} TT ON TT.FID=T0.FINTDEMANDID AND T0.FDEMANDFORMID='PLN_PLANORDER' ", 
                                          "T_PLN_RESERVELINK", "T_PLN_RESERVELINKENTRY", tempTable));
                lstSqls.Add(string.Format(" SELECT T1.FID, T1.FENTRYID FROM {0} T0 INNER JOIN {1} T1 ON T1.FID=T0.FID INNER JOIN {2} TT ON TT.FID=T0.FINTPARENTID AND T0.FPARENTFORMID='PLN_PLANORDER' ", 
                                          "T_PLN_RESERVELINK", "T_PLN_RESERVELINKENTRY", tempTable));
                lstSqls.Add(string.Format(" SELECT T1.FID, T1.FENTRYID FROM {0} T0 INNER JOIN {1} T1 ON T1.FID=T0.FID INNER JOIN {2} TT ON TT.FID=T0.FINTSRCID AND T0.FSRCFORMID='PLN_PLANORDER' ", 
                                          "T_PLN_RESERVELINK", "T_PLN_RESERVELINKENTRY", tempTable));

                // One link entry can be returned by several queries. Duplicates are kept here and
                // removed with Distinct before each delete.
                foreach (var strSql in lstSqls)
                {
                    using (var de = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql))
                    {
                        while (de.Read())
                        {
                            var fid = Convert.ToInt64(de["FID"]);
                            var entryId = Convert.ToInt64(de["FENTRYID"]);
                            linkIds.Add(fid);
                            linkEntryIds.Add(entryId);
                        }
                    }
                }

                // When nothing references these orders, no delete runs and only the plan-order
                // temp table is dropped at the end.
                if (!linkEntryIds.IsEmpty())
                {
                    // tempTable always names the latest temp table, so the final drop below
                    // removes whichever one exists last.
                    DBUtils.DropSessionTemplateTable(Context, tempTable);
                    var linkEntryIdArr = linkEntryIds.Distinct().ToArray();
                    tempTable = MFGCommonUtil.CreateScopeTempTableForIndex(Context, linkEntryIdArr, "TM_MFG_FID");
                    var linkEntrySql = string.Format(" DELETE FROM {0} WHERE EXISTS(SELECT 1 FROM {1} TT WHERE {0}.FENTRYID=TT.FID )", "T_PLN_RESERVELINKENTRY", tempTable);
                    AppServiceContext.DbUtils.Execute(Context, linkEntrySql);

                    // 删除主表，不存在的
                    DBUtils.DropSessionTemplateTable(Context, tempTable);
                    var linkIdArr = linkIds.Distinct().ToArray();
                    tempTable = MFGCommonUtil.CreateScopeTempTableForIndex(Context, linkIdArr, "TM_MFG_FID");
                    // Only headers left without any entries are deleted. For example, if link 5
                    // had entries 50 and 51 and only entry 50 was removed, link 5 still has entry
                    // 51 and stays.
                    var linkSql = string.Format( " DELETE FROM {0} WHERE EXISTS(SELECT 1 FROM {1} T1 LEFT JOIN {2} T2 ON T1.FID=T2.FID WHERE {0}.FID=T1.FID AND T2.FID IS NULL )", "T_PLN_RESERVELINK", tempTable, "T_PLN_RESERVELINKENTRY");
                    AppServiceContext.DbUtils.Execute(Context, linkSql);
                }

                DBUtils.DropSessionTemplateTable(Context, tempTable);
            }
        }

        /// <summary>
        /// An empty ID list skips the workflow deletion call.
        /// </summary>
        private void DeletePlOrderWorkFlow(List<object> lstIds)
        {
            if (lstIds.IsEmpty())
            {
                return;
            }

            MFGDataManagerUtil.DeleteBillWorkFlow(Context, "PLN_PLANORDER", lstIds);
        }
    }
}
