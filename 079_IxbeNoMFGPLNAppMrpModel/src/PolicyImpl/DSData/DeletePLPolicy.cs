/*
 * Deletes unreleased plan orders produced for the current MRP computation: it first releases their
 * reservation links, then records and removes the orders. OnExecuteDataPolicy picks candidate
 * order IDs from the selected-bill information in the run option or, for precise selected-bill
 * runs, from GetSelBillReserveLinkPlId. It then runs a filtered query whose joins and conditions
 * come from UpdateSql. Rows from that query and, unless the run is MPS-only, from a second query
 * over MRP plan orders become release rows. Links are released through the reserve link service,
 * or by direct SQL in DelReserveLinkByDelPl for 1000 or more orders. Then the delete log is
 * written, the orders are deleted and their workflow data is removed, in that order.
 */
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
    /// <summary>
    /// 根据计算结果删除计划订单数据
    /// </summary>
    [MrpProgressItem("P0057", "10")]
    public class DeletePLPolicy : AbstractMrpDataPolicy
    {
        /// <summary>
        /// The policy runs only when CsdWillQty on the first calculation option is false and
        /// ForceOverlay on the first other option is true. Both option lists must hold at least one
        /// item, since First() throws on an empty sequence.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            return !this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdWillQty
                && this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay;
        }

        protected override void OnExecuteDataPolicy()
        {
            // True only when selected-bill information names plan orders directly. It later
            // decides whether the not-exists reservation filter is appended to the main query.
            bool hasLink = false;
            // Stays null when no candidate list is built. In that case the main query reads the
            // whole plan order table instead of the @FID subset, and param stays null.
            List<OriBillInfo> selBillLinkPlids = null;
            SqlParam[] param = null;
            // With no compute data objects both selection branches are skipped, and every plan
            // order passing UpdateSql's filters becomes a candidate.
            bool hasComputeData = !ListUtils.IsEmpty(this.MrpGlobalDataContext.ComputeDataObjects);
            List<long> allDelPlIds = new List<long>();

            #region 获取选中物料对应的预留链关系
            if (hasComputeData)
            {
                SelBillInfo selBillInfo = null;
                // Selected-bill information left in the run option by an earlier step. When
                // present, it takes priority over the precise selected-bill lookup.
                this.MrpGlobalDataContext.Option.TryGetVariableValue<SelBillInfo>(ReserveUtil.SelBillInfo, out selBillInfo);
                if (selBillInfo != null)
                {
                    //有关联计划订单
                    selBillLinkPlids = selBillInfo.Supply.Where(c => c.FormID == IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER).ToList();
                    if (selBillLinkPlids != null && selBillLinkPlids.Count() != 0)
                    {
                        hasLink = true;
                        // IDs of the plan orders listed as supply in the selected-bill info,
                        // de-duplicated once here.
                        allDelPlIds = selBillLinkPlids.Select(x => Convert.ToInt64(x.InterID)).ToList().Distinct().ToList();
                    }
                    //关联计划订单但是未建立预留链关系
                    allDelPlIds.AddRange(GetNoReservedRelationPL());

                    // Stops with nothing to delete when neither source yields an ID. The two
                    // sources can overlap, so the IDs are made distinct again before being passed
                    // as an integer table parameter.
                    if (allDelPlIds.Count() == 0) { return; }
                    param = new SqlParam[] { new SqlParam("@FID", KDDbType.udt_inttable, allDelPlIds.Distinct().ToArray()) };
                }
                else if (this.MrpGlobalDataContext.IsPreciseSelBill)//精确计算，且选单计算
                {
                    // GetSelBillReserveLinkPlId never returns null, so selBillLinkPlids is
                    // non-null after this call even when it is empty.
                    selBillLinkPlids = GetSelBillReserveLinkPlId();
                    if (selBillLinkPlids != null && selBillLinkPlids.Count() != 0)
                    {
                        hasLink = true;
                        allDelPlIds = selBillLinkPlids.Select(x => Convert.ToInt64(x.InterID)).ToList().Distinct().ToList();
                    }
                    // An empty result always returns here, so this branch never reaches the
                    // not-exists filter added further down.
                    if (allDelPlIds.Count() == 0) { return; }
                    param = new SqlParam[] { new SqlParam("@FID", KDDbType.udt_inttable, allDelPlIds.Distinct().ToArray()) };
                }
            }
            #endregion
            List<DynamicObject> releaseLinkRows = new List<DynamicObject>();
            var sbPkIdSql = new StringBuilder();
            // Selects each order ID with its co-by entry ID. The left join added by UpdateSql
            // gives one row per co-by entry, or one row with a null entry ID when the order has
            // none.
            sbPkIdSql.AppendFormat(@" select  u1.{0} as fid,c1.fentryid as fcobyentryid from 
", this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);
            if (selBillLinkPlids == null)
            {
                sbPkIdSql.AppendFormat(@" t_pln_planorder u1 
");
            }
            else
            {
                // Restricts the plan order source to the IDs in @FID by joining the table-valued
                // parameter; the cardinality helper receives the ID count.
                string paramWithCardinality = StringUtils.GetSqlWithCardinality(allDelPlIds.Count(), "@FID");
                sbPkIdSql.AppendFormat(@"(select p.* from t_pln_planorder p inner join {0} t on t.FID=p.{1}) u1 
", paramWithCardinality, this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);
            }
            // UpdateSql adds the joins and opens the WHERE clause, so every condition appended
            // after it must begin with "and".
            UpdateSql(sbPkIdSql);
            // Applies only when a candidate list exists but came solely from
            // GetNoReservedRelationPL, for example selected-bill info with no plan order supply.
            // Orders that are still referenced as supply by a reservation link entry are then
            // excluded, and option(recompile) makes SQL Server compile a fresh plan for each
            // execution.
            if (selBillLinkPlids != null && !hasLink)
            {
                sbPkIdSql.AppendFormat(@" and not exists(select 1 from T_PLN_RESERVELINKENTRY r where r.FSUPPLYFORMID='{0}' and r.FINTSUPPLYID=u1.{1})", IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER, this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);

                sbPkIdSql.AppendFormat(@" option(recompile)");
            }
            var relayDobjs = AppServiceContext.DBService.ExecuteDynamicObject(Context, sbPkIdSql.ToString(), (IDataEntityType)null, null, CommandType.Text, param);

            releaseLinkRows.AddRange(relayDobjs.ToList());

            // Unless only MPS plan orders are processed, MRP plan orders with release type 5 and
            // the MRP plan bill type are also collected when their supply material is in the run's
            // material data. This query has no status, schema or reservation filter and takes no
            // parameters.
            if (!this.MrpGlobalDataContext.IsMpsPlanOnly)
            {
                sbPkIdSql.Clear();
                sbPkIdSql.AppendFormat(@" select  u1.{0} as fid,c1.fentryid as fcobyentryid from t_pln_planorder u1 
", this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);

                sbPkIdSql.AppendFormat(@" left join T_PLN_PLCOBYENTRY c1 on u1.{0}=c1.{0} 
", this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);

                sbPkIdSql.AppendFormat(@" inner join {0} v1 on u1.FSupplyMaterialId=v1.FMaterialId 
", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
                sbPkIdSql.AppendFormat(@" where u1.FReleaseType ='{0}' and u1.FBILLTYPEID = '{1}' ", 5, MFGBillTypeConst.MRP_PLANBILLTYPE);

                var mrpOrders = AppServiceContext.DBService.ExecuteDynamicObject(Context, sbPkIdSql.ToString(), (IDataEntityType)null, null, CommandType.Text);
                releaseLinkRows.AddRange(mrpOrders.ToList());
            }
            // Nothing is released or deleted when both queries return no rows.
            if (ListUtils.IsEmpty(releaseLinkRows)) { return; }

            #region 删除预留链

            ReserveArgs<ReleaseRowInfo> releaseLinkArg = new ReserveArgs<ReleaseRowInfo>();
            List<ReleaseRowInfo> releasePlanOrder = new List<ReleaseRowInfo>();
            HashSet<long> needDelPkId = new HashSet<long>();
            // Each result row adds a header release row for its order, plus a FEntityCoby row when
            // the co-by entry ID is present and not "0". For example, order 100 with co-by entries
            // 7 and 8 gives two rows, hence two header rows plus entries 7 and 8, while
            // needDelPkId holds 100 once.
            foreach (var item in releaseLinkRows)
            {
                var pkId = item["fid"].ToString();
                var lPkId = Convert.ToInt64(pkId);
                if (!needDelPkId.Contains(lPkId))
                {
                    needDelPkId.Add(lPkId);
                }
                var fcobyentryid = item["fcobyentryid"].ToString();
                releasePlanOrder.Add(new ReleaseRowInfo(IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER, pkId, "", "FBillHead"));
                if (!string.IsNullOrWhiteSpace(fcobyentryid)
                      && !fcobyentryid.Equals("0"))
                {
                    releasePlanOrder.Add(new ReleaseRowInfo(IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER, pkId, fcobyentryid, "FEntityCoby"));
                }
            }
            releaseLinkArg.SelectRows = releasePlanOrder;

            // IsKeepManualReserve is set on the shared run option before the release reads it; it
            // is not reset here.
            this.MrpGlobalDataContext.Option.SetVariableValue(ReserveUtil.IsKeepManualReserve, true);
            // Stays true on the direct SQL path. On the service path it follows the service
            // result, so a failed release skips logging, deletion and workflow removal.
            bool isWriteLog = true;
            {
                // With 1000 or more distinct orders, links are removed by direct SQL through
                // temporary tables instead of the service call.
                if (needDelPkId.Count >= 1000)
                {
                    DelReserveLinkByDelPl(needDelPkId.ToList(), releaseLinkArg);

                }
                else
                {
                    var result = ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseReserveLink(Context, releaseLinkArg, this.MrpGlobalDataContext.Option);
                    isWriteLog = result.IsSuccess;
                }
            }
            #endregion
            if (isWriteLog)
            {
                // The log reads the orders back from T_PLN_PLANORDER, so it must run before
                // DeleteDataNoCache removes them.
                WriteMrpDelPloRecord(needDelPkId);
                MFGDataManagerUtil.DeleteDataNoCache(this.Context, needDelPkId, this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType(), null);
                // Workflow data is removed by the same IDs after the orders themselves are
                // deleted.
                DeletePlOrderWorkFlow(needDelPkId.Select(p => (object)p).ToList());
            }
        }

        /// <summary>
        /// Appends the joins and filters shared by the main query and GetNoReservedRelationPL. The
        /// caller must already have written the SELECT and a FROM that names the plan order source
        /// as u1.
        /// </summary>
        private void UpdateSql(StringBuilder sbPkIdSql)
        {
            sbPkIdSql.AppendFormat(@" left join T_PLN_PLCOBYENTRY c1 on u1.{0}=c1.{0} 
", this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);

            sbPkIdSql.AppendFormat(@" inner join {0} v1 on u1.FSupplyMaterialId=v1.FMaterialId 
", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            // Only material data rows flagged FCsdWillQty='1' qualify; they are joined to the main
            // material data by entry ID.
            sbPkIdSql.AppendFormat(@" inner join {0} v2 on v1.FENTRYID = v2.FENTRYID and v2.FCsdWillQty='1' 
", this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
            // The order's supply and demand organisations must both match one plan area row of the
            // current schema.
            sbPkIdSql.AppendFormat(@" inner join t_pln_mrpplanareaoption t1 on t1.fsupplyorgid=u1.fsupplyorgid and t1.fid={0} and t1.FDEMANDORGID=u1.FDEMANDORGID 
", this.MrpGlobalDataContext.SchemaDataView.Id);
            // The order's bill type and form must be a selected supply option of this schema with
            // fcsdnoapprove '0'.
            sbPkIdSql.AppendFormat(@" inner join t_pln_mrpsupplyoption t2 on t2.fid=t1.fid and t2.fid={0} and t2.fbilltypeid=u1.fbilltypeid and t2.fformid=u1.fformid and t2.fcsdnoapprove='0' and t2.fisselect='1' 
", this.MrpGlobalDataContext.SchemaDataView.Id);
            sbPkIdSql.AppendFormat(@" inner join t_pln_mrpoption t99 on t1.fid=t99.fid and v1.fcomputeid=t99.fcomputeid and t99.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            // Opens the WHERE clause: document status A, D or B, release status '0', and material
            // data belonging to the current compute ID.
            sbPkIdSql.AppendFormat(@" where (u1.fdocumentstatus='{0}' or u1.fdocumentstatus='{1}' or u1.fdocumentstatus='{2}') and u1.freleasestatus='0' and v1.fcomputeid='{3}' ",
                'A',
                'D',
                'B',
                this.MrpGlobalDataContext.ComputeId);

            // MPS-only and MRP-only runs limit the orders to their own plan bill type.
            if (this.MrpGlobalDataContext.IsMpsPlanOnly)
            {
                sbPkIdSql.AppendLine(@" and u1.FBILLTYPEID='" + MFGBillTypeConst.MPS_PLANBILLTYPE + @"' ");
            }
            if (this.MrpGlobalDataContext.IsMrpPlanOnly)
            {
                sbPkIdSql.AppendLine(@" and u1.FBILLTYPEID='" + MFGBillTypeConst.MRP_PLANBILLTYPE + @"' ");
            }
            var lOtherOption = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault();
            // The FirstOrDefault result is dereferenced directly, so an other option is required
            // here as well.
            if (lOtherOption.OnlyDelCurrSchPORO)
            { // 仅限删除当前方案
                // Limits deletion to orders whose compute number appears in an MRP log for a
                // scheme with the current schema number. Single quotes in that number are doubled
                // before it is embedded in the SQL text.
                sbPkIdSql.AppendFormat(@" AND EXISTS (SELECT 1 FROM T_PLN_MRPLOG TT1 INNER JOIN T_PLN_MRPOPTION TT2 ON TT2.FID=TT1.FSCHEMEID AND TT2.FNUMBER='{0}' WHERE TT1.FNUMBER=U1.FCOMPUTERNO) ", (this.MrpGlobalDataContext.SchemaDataView.Number ?? string.Empty).Replace("'", "''")).AppendLine();
            }
        }

        /// <summary>
        /// Returns the IDs of orders that pass UpdateSql's filters and that no reservation link
        /// entry references as supply. The co-by left join can repeat an ID, and the caller
        /// de-duplicates.
        /// </summary>
        private List<long> GetNoReservedRelationPL()
        {
            var sbPkIdSql = new StringBuilder();
            sbPkIdSql.AppendFormat(@" select  u1.{0} as fid from 
", this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);
            sbPkIdSql.AppendFormat(@" t_pln_planorder u1 
");
            UpdateSql(sbPkIdSql);
            sbPkIdSql.AppendFormat(@" and not exists(select 1 from T_PLN_RESERVELINKENTRY r where r.FSUPPLYFORMID='{0}' and r.FINTSUPPLYID=u1.{1})", IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER, this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().PkFieldName);

            List<long> noReservedRelationPL = new List<long>();
            using (var dr = AppServiceContext.DbUtils.ExecuteReader(Context, sbPkIdSql.ToString()))
            {
                while (dr.Read())
                {
                    // Only the first column, the order ID, is read from each row.
                    noReservedRelationPL.Add(Convert.ToInt64(dr[0]));
                }
            }
            return noReservedRelationPL;
        }

        /// <summary>
        /// Returns the plan orders linked as supply to the compute data's source rows in a precise
        /// selected-bill run. The result is never null; it is empty when the run is not precise or
        /// no rows remain.
        /// </summary>
        private List<OriBillInfo> GetSelBillReserveLinkPlId()
        {
            List<OriBillInfo> selBillLinkPlids = new List<OriBillInfo>();

            if (!this.MrpGlobalDataContext.IsPreciseSelBill)
            {
                return selBillLinkPlids;
            }
            //获取滚动预留物料相关联信息
            List<ReleaseRowInfo> releaseLinkArg = new List<ReleaseRowInfo>();
            // One release row per compute data object, built from its relation form, inter ID and
            // entry ID; a null entry ID is mapped to "".
            List<ReleaseRowInfo> releaseRowInfos = this.MrpGlobalDataContext.ComputeDataObjects.Select(p =>
            new ReleaseRowInfo(p["RelationFormId_Id"].ToString(), p["RelationInterId"].ToString(),
            p["RelationEntryId"] == null ? "" : p["RelationEntryId"].ToString())).ToList();

            releaseLinkArg.AddRange(releaseRowInfos);
            // The list is handed to this helper and tested for emptiness afterwards, so the
            // helper's handling of it decides whether the link lookup happens.
            MrpNetCalcUtil.GetGetCalSafeStockByPreciseSelBill(this.Context, this.MrpGlobalDataContext, releaseLinkArg);
            if (ListUtils.IsEmpty(releaseLinkArg))
            {
                return selBillLinkPlids;
            }

            ReserveArgs<ReleaseRowInfo> releaseLinkArgs = new ReserveArgs<ReleaseRowInfo>
            {
                SelectRows = releaseLinkArg
            };
            OperateOption option = OperateOption.Create();
            // A fresh option with IsReleaseWeekLinkOnly set is used, leaving the run's own option
            // untouched. The result of GetDSBySelBill is read back from this option as
            // SelBillInfo.
            option.SetVariableValue(ReserveUtil.IsReleaseWeekLinkOnly, true);
            ExtendServiceProvider.GetService<IReserveLinkService>()
                .GetDSBySelBill(this.Context, releaseLinkArgs, option);
            SelBillInfo selBillInfo = option.GetVariableValue<SelBillInfo>(ReserveUtil.SelBillInfo);
            if (selBillInfo != null)
            {
                //有关联计划订单
                selBillLinkPlids = selBillInfo.Supply.Where(c => c.FormID == IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER).ToList();
            }
            return selBillLinkPlids;
        }

        /// <summary>
        /// 从预留链中删除计划订单
        /// </summary>
        /// <param name="plIds"></param>
        /// <param name="releaseLinkArg"></param>
        private void DelReserveLinkByDelPl(List<long> plIds, ReserveArgs<ReleaseRowInfo> releaseLinkArg)
        {
            if (ListUtils.IsEmpty(plIds))
            {
                return;
            }

            // Logs the release call with its arguments. The release rows are not used further;
            // deletion works only from plIds.
            PLNCommonUtil.RecordReserveLinkCallLog(this.Context, "预留释放服务", releaseLinkArg, this.MrpGlobalDataContext.Option);

            long[] arrDelIds = plIds.Distinct().ToArray();
            List<long> delPkIds = new List<long>();
            List<long> delEntryIds = new List<long>();
            List<string> querySql = new List<string>();
            // The temporary tables are session scoped, so they are created and dropped inside this
            // SessionScope.
            using (new SessionScope())// 显式包含在会话范围之内
            {
                string tmpTable = MFGCommonUtil.CreateScopeTempTableForIndex(this.Context, arrDelIds);
                // Four lookups collect reservation link header FID and entry FENTRYID: entries
                // where the plan order is the supply, and every entry of links whose header names
                // it as demand, parent or source.
                querySql.Add($@" SELECT T1.FID, T1.FENTRYID FROM T_PLN_RESERVELINKENTRY T1 INNER JOIN {tmpTable} TT ON TT.FID=T1.FINTSUPPLYID AND T1.FSUPPLYFORMID='PLN_PLANORDER' ");
                querySql.Add($@" SELECT T1.FID, T1.FENTRYID FROM T_PLN_RESERVELINK T0 INNER JOIN T_PLN_RESERVELINKENTRY T1 ON T1.FID=T0.FID INNER JOIN {tmpTable} TT ON TT.FID=T0.FINTDEMANDID AND T0.FDEMANDFORMID='PLN_PLANORDER' ");
                querySql.Add($@" SELECT T1.FID, T1.FENTRYID FROM T_PLN_RESERVELINK T0 INNER JOIN T_PLN_RESERVELINKENTRY T1 ON T1.FID=T0.FID INNER JOIN {tmpTable} TT ON TT.FID=T0.FINTPARENTID AND T0.FPARENTFORMID='PLN_PLANORDER' ");
                querySql.Add($@" SELECT T1.FID, T1.FENTRYID FROM T_PLN_RESERVELINK T0 INNER JOIN T_PLN_RESERVELINKENTRY T1 ON T1.FID=T0.FID INNER JOIN {tmpTable} TT ON TT.FID=T0.FINTSRCID AND T0.FSRCFORMID='PLN_PLANORDER' ");
                foreach (var qs in querySql)
                {
                    using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, qs))
                    {
                        while (reader.Read())
                        {
                            long fId = Convert.ToInt64(reader["FID"]);
                            long fEntryId = Convert.ToInt64(reader["FENTRYID"]);
                            delPkIds.Add(fId);
                            delEntryIds.Add(fEntryId);
                        }
                    }
                }
                // With no matching entries nothing is deleted, and only the ID temp table is
                // dropped.
                if (!ListUtils.IsEmpty(delEntryIds))
                {
                    // Each temp table is dropped before tmpTable is reused for the next ID set;
                    // the last one is dropped after this block.
                    DBUtils.DropSessionTemplateTable(this.Context, tmpTable);
                    long[] arrEIds = delEntryIds.Distinct().ToArray();
                    tmpTable = MFGCommonUtil.CreateScopeTempTableForIndex(this.Context, arrEIds);
                    string sb = $@" DELETE FROM T_PLN_RESERVELINKENTRY WHERE EXISTS(SELECT 1 FROM {tmpTable} TT WHERE T_PLN_RESERVELINKENTRY.FENTRYID=TT.FID )";
                    AppServiceContext.DbUtils.Execute(this.Context, sb);

                    DBUtils.DropSessionTemplateTable(this.Context, tmpTable);
                    long[] arrIds = delPkIds.Distinct().ToArray();
                    tmpTable = MFGCommonUtil.CreateScopeTempTableForIndex(this.Context, arrIds);
                    // A header is deleted only when none of its entries remain. For example, link
                    // 5 with entries 51 and 52, where only 51 matched as supply, keeps its header
                    // and entry 52.
                    sb = $@" DELETE FROM T_PLN_RESERVELINK WHERE EXISTS(SELECT 1 FROM {tmpTable} T1 LEFT JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID=T2.FID WHERE T_PLN_RESERVELINK.FID=T1.FID AND T2.FID IS NULL )";
                    AppServiceContext.DbUtils.Execute(this.Context, sb);
                }
                DBUtils.DropSessionTemplateTable(this.Context, tmpTable);
            }
        }

        /// <summary>
        /// 写计划订单的删除日志
        /// </summary>
        /// <param name="lstPkId"></param>
        private void WriteMrpDelPloRecord(HashSet<long> lstPkId)
        {
            // Writes one delete-record object for each requested order still found in the table,
            // then one summary log line.
            if (ListUtils.IsEmpty(lstPkId)) { return; }

            long[] arrPkId = lstPkId.ToArray();
            #region 写计划订单删除记录
            // The IDs are passed to the query as the integer table parameter @IDS.
            string paramWithCardinality = StringUtils.GetSqlWithCardinality(arrPkId.Length, "@IDS");
            string sqlPlanOrder = $@" 
SELECT T0.FID, T0.FBILLNO, T0.FSUPPLYORGID, T0.FMATERIALID, T0.FRELEASETYPE, T0.FCOMPUTERNO, T0.FDATASOURCE, T0.FCREATORID, T0.FCREATEDATE 
FROM T_PLN_PLANORDER T0 
INNER JOIN {paramWithCardinality} TT ON TT.FID=T0.FID 
";
            SqlParam param = new SqlParam("@IDS", KDDbType.udt_inttable, arrPkId);
            var dataPlanOrder = AppServiceContext.DBService.ExecuteDynamicObject(Context, sqlPlanOrder, (IDataEntityType)null, null, CommandType.Text, param);
            // When no order rows are found, neither records nor the summary are written.
            if (ListUtils.IsEmpty(dataPlanOrder)) { return; }

            // Record objects use the dynamic type of the PLN_MRPDELPLORECORD form. Each copies the
            // bill number, organisation, material, release type, compute number, data source and
            // creator fields, and is stamped with the current compute ID.
            var mrpLogPlanOrder = AppServiceContext.MetadataService.Load(Context, FormIdConst.PLN_MRPDELPLORECORD, true);
            DynamicObjectType dotMrpLogPlanOrder = (mrpLogPlanOrder as FormMetadata).BusinessInfo.GetDynamicObjectType();
            List<DynamicObject> mrpLogList = new List<DynamicObject>();
            foreach (var item in dataPlanOrder)
            {
                DynamicObject dobj = new DynamicObject(dotMrpLogPlanOrder);
                dobj.SetDynamicObjectItemValue("BillNo", item.GetDynamicValue<string>("FBILLNO", null));
                dobj.SetDynamicObjectItemValue("SupplyOrgId_Id", item.GetDynamicValue<long>("FSUPPLYORGID", 0));
                dobj.SetDynamicObjectItemValue("MaterialId_Id", item.GetDynamicValue<long>("FMATERIALID", 0));
                dobj.SetDynamicObjectItemValue("ReleaseType", item.GetDynamicValue<string>("FRELEASETYPE", null));
                dobj.SetDynamicObjectItemValue("ComputerNo", item.GetDynamicValue<string>("FCOMPUTERNO", null));
                dobj.SetDynamicObjectItemValue("DataSource", item.GetDynamicValue<string>("FDATASOURCE", null));
                dobj.SetDynamicObjectItemValue("CreatorId_Id", item.GetDynamicValue<long>("FCREATORID", 0));
                dobj.SetDynamicObjectItemValue("CreateDate", item.GetDynamicValue<DateTime>("FCREATEDATE"));
                dobj.SetDynamicObjectItemValue("ComputeId", this.MrpGlobalDataContext.ComputeId);
                mrpLogList.Add(dobj);
            }
            // The count in the message is the number of requested IDs, not the number of rows read
            // back.
            string message = string.Format(ResManager.LoadKDString("本次计算共删除计划订单{0}张。",
                                                                   "0151515153522000028483", SubSystemType.MFG),
                arrPkId.Length);
            var log = ExtendServiceProvider.GetService<IMrpLogService>();
            DynamicObject[] lstMrpLog = mrpLogList.ToArray();
            // Records are saved through SplitSaveData; the summary is then written under the data
            // class and the remove-order detail class.
            MrpModelUtil.SplitSaveData(Context, lstMrpLog, dotMrpLogPlanOrder);
            log.WriteLog(message, PLN_MrpModel.Enu_MrpLogClass.Data, PLN_MrpModel.Enu_MrpLogDetailClass.RemoveOrder);
            #endregion
        }

        /// <summary>
        /// Removes the workflow data of the given orders for the plan order form; empty input does
        /// nothing.
        /// </summary>
        private void DeletePlOrderWorkFlow(List<object> lstIds)
        {
            if (ListUtils.IsEmpty(lstIds))
            {
                return;
            }
            string formId = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetForm().Id;
            MFGDataManagerUtil.DeleteBillWorkFlow(this.Context, formId, lstIds);
        }
    }
}
