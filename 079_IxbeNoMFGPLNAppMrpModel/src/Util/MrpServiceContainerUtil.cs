/*
 * Static helpers for one MRP computation run. Most of them pull the run's Context,
 * MrpGlobalDataContext, metadata context and services from an IExtendServiceProvider. The helpers
 * save the run's in-memory results (supply rows, plan and requirement orders, reserve links,
 * demand rows). They also rewrite links that point at plan-order surrogate keys to the saved bill
 * ids, and write demand priorities back through session temp tables and a queued background task.
 * Cleanup helpers remove leftover reserve links and unfirmed orders tied to the run's ComputeId.
 * Loaders fill the global data context with material and BOM rows from the run's material table,
 * in batches chosen by low-level code. CommitMemoryData feeds GetBillPriorityInfo, which collects
 * priorities that UpdateChildDemandPriority then writes to the demand table and, asynchronously,
 * to the bill tables.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    /// <summary>
    /// MRP运算服务的扩展方法类，依赖服务框架对象独有方法
    /// </summary>
    public static class MrpServiceContainerUtil
    {
        /// <summary>
        /// 清理MRP运算产生的临时数据
        /// </summary>
        public static void ClearMrpTemporaryData(this IExtendServiceProvider provider)
        {
            // With no provider there is nothing to resolve, so no cleanup at all happens.
            if (provider == null)
            {
                return;
            }

            List<string> operations = new List<string>();
            Context ctx = provider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext mrpMetadataContext = provider.GetService<MrpMetadataContext>();
            // The sub-strategy provider is disposed before the context check below, so it is
            // released even when the run contexts are missing and no database cleanup follows.
            var subRuleProvider = provider.GetService<SubStrategyProvider>();

            if (subRuleProvider != null)
            {
                subRuleProvider.Dispose();
            }

            // All three contexts must resolve; the metadata context is only checked here and is
            // not passed on, but its absence still skips both database cleanups.
            if (ctx == null || mrpGlobalDataContext == null || mrpMetadataContext == null)
            {
                return;
            }

            // Link headers of this run are fixed first; then unfirmed plan and requirement orders
            // of the run have their links released and are deleted.
            CleanMrpExceptionReserveLinkInfo(ctx, mrpGlobalDataContext);
            CleanMrpExceptionPlanOrder(ctx, mrpGlobalDataContext, provider);
        }

        /// <summary>
        /// 清理异常的预留关系信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpGlobalDataContext"></param>
        public static void CleanMrpExceptionReserveLinkInfo(Context ctx, MrpGlobalDataContext mrpGlobalDataContext)
        {
            // 清理没有FEntryId的预留关系,需求为没有分录的预留关系，另外没有分录的应该都是异常数据（不应该存在的数据）
            StringBuilder strSql = new StringBuilder();
            // Deletes this run's link headers (matched by FGENERATEID) that have no entry row: the
            // left join yields a null t1.fid for them. For example, a header with fid 100 and no
            // row in t_pln_reservelinkentry is removed, while a header whose entries carry fid 100
            // is kept.
            strSql.AppendFormat(" delete from t_pln_reservelink where exists (");
            strSql.AppendFormat(" select 1 from t_pln_reservelink t0 ");
            strSql.AppendFormat(" left join t_pln_reservelinkentry t1 on t0.fid=t1.fid ");
            strSql.AppendFormat(" where t_pln_reservelink.fid=t0.fid and (t1.fid<=0 or t1.fid is null) ");
            // ComputeId is formatted straight into the SQL text, not passed as a parameter.
            strSql.AppendFormat(") and FGENERATEID='{0}'", mrpGlobalDataContext.ComputeId);

            AppServiceContext.DBService.Execute(ctx, strSql.ToString());

            // Second step: headers of this run still tagged with the form id MRP_RESERVELINK are
            // relabelled PLN_RESERVELINK. For example, a header with FGENERATEID equal to the
            // ComputeId and FFormId MRP_RESERVELINK ends with FFormId PLN_RESERVELINK.
            List<KeyValuePair<string, List<SqlParam>>> batchSql = new List<KeyValuePair<string, List<SqlParam>>>();
            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> lstParam = new List<SqlParam>();
            SqlParam fcomputeParam = new SqlParam("@fcomputeid", KDDbType.String, mrpGlobalDataContext.ComputeId);

            lstParam.Add(new SqlParam("@FFormId", KDDbType.String, "PLN_RESERVELINK"));
            lstParam.Add(fcomputeParam);
            // The old form id is formatted into the text, while the new form id and the compute id
            // are bound through the two parameters added above.
            sbSql.AppendFormat("update t_pln_reservelink set FFormId=@FFormId where FGENERATEID=@fcomputeid and FFormId='{0}' ", "MRP_RESERVELINK");
            batchSql.Add(new KeyValuePair<string, List<SqlParam>>(sbSql.ToString(), lstParam));

            // The batch holds this single parameterised update.
            AppServiceContext.DbUtils.ExecuteBatch(ctx, batchSql);
        }

        /// <summary>
        /// 清理异常的计划订单
        /// </summary>
        public static void CleanMrpExceptionPlanOrder(Context ctx,
            MrpGlobalDataContext mrpGlobalDataContext, IExtendServiceProvider serviceProvider)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Clear();
            // Unions unfirmed (FFirmQty = 0) plan orders and requirement orders of this run. The
            // literal first column carries the form id, so the reader can tell which table each
            // fid came from.
            strSql.AppendFormat("select '{0}' as FBillFormId,fid from T_PLN_PLANORDER where FComputeId = '{1}' and FFirmQty = 0",
                    "PLN_PLANORDER", mrpGlobalDataContext.ComputeId);
            strSql.AppendLine(" UNION ALL ");
            strSql.AppendFormat("select '{0}' as FBillFormId,fid from T_PLN_REQUIREMENTORDER where FCOMPUTEID = '{1}' and FFIRMQTY = 0",
                "PLN_REQUIREMENTORDER", mrpGlobalDataContext.ComputeId);

            List<object> planOrderIds = new List<object>();
            List<object> requirementOrderIds = new List<object>();
            List<ReleaseRowInfo> selectRows = new List<ReleaseRowInfo>();

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql.ToString()))
            {
                while (reader.Read())
                {
                    // Column 0 is the form id literal and column 1 the bill fid, in the order of
                    // the select list above.
                    string formId = Convert.ToString(reader[0]);
                    object fid = reader[1];

                    // Anything that is not PLN_PLANORDER goes to the requirement list; the union
                    // only yields the two literals, so that branch receives only
                    // PLN_REQUIREMENTORDER rows.
                    if (StringUtils.EqualsIgnoreCase(formId, "PLN_PLANORDER"))
                    {
                        planOrderIds.Add(fid);
                        // Each bill is released at header level: the entity key is FBillHead and
                        // the entry id is empty.
                        selectRows.Add(new ReleaseRowInfo("PLN_PLANORDER", Convert.ToString(fid), "", "FBillHead"));
                    }
                    else
                    {
                        requirementOrderIds.Add(fid);
                        selectRows.Add(new ReleaseRowInfo("PLN_REQUIREMENTORDER", Convert.ToString(fid), "", "FBillHead"));
                    }
                }
            }

            // The reserve links are released while the bills still exist; the deletes below run
            // afterwards, each only when its own id list is non-empty.
            if (!ListUtils.IsEmpty(selectRows))
            {
                ReserveArgs<ReleaseRowInfo> reserveArg = new ReserveArgs<ReleaseRowInfo>();
                reserveArg.SelectRows = selectRows;

                // A fresh OperateOption is created for the release; the link service comes from
                // the same provider as the rest of the run.
                serviceProvider.GetService<IReserveLinkService>().ReleaseReserveLink(ctx, reserveArg, OperateOption.Create());
            }

            if (!ListUtils.IsEmpty(planOrderIds))
            {
                // The delete uses the object type from the plan-order metadata in
                // MrpDynamicMetaContainer, so that container must already be loaded for the run.
                AppServiceContext.DeleteService.Delete(ctx, planOrderIds.ToArray(), mrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType());
            }

            if (!ListUtils.IsEmpty(requirementOrderIds))
            {
                // Requirement orders are deleted with the requirement-order metadata type,
                // separately from plan orders, because the two lists belong to different forms.
                AppServiceContext.DeleteService.Delete(ctx, requirementOrderIds.ToArray(), mrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType());
            }
        }

        /// <summary>
        /// 获取计划方案数据
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <returns></returns>
        public static PlanSchemaDataView GetSchemaDataView(this MrpGlobalDataContext mrpGlobalDataContext)
        {
            // Builds a new view over SchemaData on every call; nothing is cached here, so callers
            // that need one view across steps should keep the returned object.
            return new PlanSchemaDataView(mrpGlobalDataContext.SchemaData);
        }

        /// <summary>
        /// 抛出中断Mrp运算异常对话框
        /// </summary>
        /// <param name="serviceProvider">服务提供者对象</param>
        /// <param name="errorId">错误Id类实体对象</param>
        /// <param name="args">错误提示信息</param>
        public static void ThrowAbortedException(this IExtendServiceProvider serviceProvider, ErrorId errorId, params object[] args)
        {
            // A null errorId returns quietly without throwing, so the caller's run continues as if
            // nothing happened.
            if (errorId == null)
            {
                return;
            }

            // The localized abort text is loaded by its resource key and passed with args to
            // ErrorIdUtil.ThrowError, which raises the error.
            ErrorIdUtil.ThrowError(errorId, ResManager.LoadKDString("出现不可修复的错误,MRP计算操作已终止,可查看MRP日志或系统日志确认原因!", "015095000003093", SubSystemType.MFG), 
                args);
        }

        /// <summary>
        /// 抛出中断Mrp运算异常提示
        /// </summary>
        /// <remarks>前提：存在进度条，进度条完成后才显示提示信息，此方法一定要在进度条中抛出提示信息</remarks>
        /// <param name="serviceProvider">服务提供者对象</param>
        /// <param name="errorId">错误Id类实体对象</param>
        /// <param name="args">错误提示信息</param>
        public static void ThrowAbortedMessageException(this IExtendServiceProvider serviceProvider, ErrorId errorId, params object[] args)
        {
            // Same null rule as ThrowAbortedException: no errorId means no exception.
            if (errorId == null)
            {
                return;
            }

            // Differs from ThrowAbortedException only in calling ThrowMessageError; the remark
            // above requires calling it from inside a progress bar.
            ErrorIdUtil.ThrowMessageError(errorId, ResManager.LoadKDString("出现不可修复的错误,MRP计算操作已终止,可查看MRP日志或系统日志确认原因!", "015095000003093", SubSystemType.MFG),
                args);
        }

        /// <summary>
        /// 根据计划订单和工单的父关系和源关系，获取计划订单和工单之间建立的BOM层级关系
        /// </summary>
        /// <param name="serviceProvider">服务提供类实体</param>
        public static void UpdatePlanOrderInfo(this IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Context ctx = serviceProvider.GetService<Context>();
            // On Oracle each merge ends with a semicolon; on other databases no terminator is
            // appended.
            var endOfStatement = ctx.DatabaseType == DatabaseType.Oracle ? ";" : "";
            // The value is written as the parent entry id by the first merge: empty text on Oracle
            // and a single space elsewhere. UpdateChildDemandPriority uses the same per-database
            // values for blank entry ids, so its join can match these rows.
            var dummyTable = ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";

            List<string> batchExcuteSql = new List<string>();
            // Demand rows whose parent form is MRP_PLANORDER have their parent key swapped from
            // the plan order's FPKID to its FID for this run. For example, fparentinterid 'abc'
            // matching a plan order with fpkid 'abc' and fid 5001 becomes 5001.
            batchExcuteSql.Add(string.Format(@"/*dialect*/ merge into {0} u1 using (SELECT T0.fentryid,T1.FID AS FPLINTERID
                            FROM {0} T0 INNER JOIN t_pln_planorder T1 
                            ON T0.FPARENTINTERID = T1.FPKID AND T0.fparentformid='{1}'
                            AND T1.fcomputeid='{2}') u2 on (u1.fentryid=u2.fentryid) 
                            when matched then update set u1.fparentinterid=u2.FPLINTERID,u1.fparententryid='{3}'{4}",
                mrpGlobalDataContext.T_MRP_DEMANDDATA, "MRP_PLANORDER", mrpGlobalDataContext.ComputeId, dummyTable, endOfStatement));

            // Demand rows related to MRP_PLANORDER are matched through the plan BOM entry's
            // fentrypkid. They receive the owning plan order's FID, the BOM entry id and the bill
            // number, limited to plan orders of this ComputeId.
            batchExcuteSql.Add(string.Format(@"/*dialect*/ merge into {0} u1 
                            using(SELECT T0.FENTRYID,t2.FId AS FPLID,T1.FENTRYID AS FPLENTRYID,t2.FBILLNO FROM {0} T0 INNER JOIN t_pln_plbomentry T1 
                            ON T0.FRELATIONENTRYID = T1.fentrypkid AND T0.frelationformid='{1}'
                            INNER JOIN t_pln_planorder T2 ON t1.fid=t2.fid and T2.fcomputeid='{2}') u2 
                            on (u1.FENTRYID=u2.FENTRYID) when matched then update set
                            u1.frelationinterid = u2.FPLID,u1.frelationentryid = u2.FPLENTRYID,u1.frelationbillno = u2.FBILLNO{3}",
                mrpGlobalDataContext.T_MRP_DEMANDDATA, "MRP_PLANORDER", mrpGlobalDataContext.ComputeId, endOfStatement));

            // Reserve link entries whose supply is MRP_PLANORDER get the saved plan order's FID
            // and bill number, matched on fpkid. The id is written to both FSupplyInterId and
            // FINTSUPPLYID.
            batchExcuteSql.Add(string.Format(@"/*dialect*/ merge into t_pln_reservelinkentry u1 using
                            (SELECT T0.FENTRYID,T1.FId AS FPLID,t1.fbillno FROM t_pln_reservelinkentry T0 
                            INNER JOIN t_pln_planorder T1 ON T0.fsupplyinterid=T1.fpkid and T0.fsupplyformid='{0}' and T1.fcomputeid='{1}') u2
                            on (u1.fentryid=u2.FENTRYID) when matched then update set 
                            u1.FSupplyInterId = u2.FPLID,u1.FSupplyBillNo=u2.fbillno,u1.FINTSUPPLYID = u2.FPLID{2}",
            "MRP_PLANORDER", mrpGlobalDataContext.ComputeId, endOfStatement));

            // The same supply rewrite for entries whose supply is MRP_REQUIREMENTORDER, using
            // requirement orders of this run.
            batchExcuteSql.Add(string.Format(@"/*dialect*/ merge into t_pln_reservelinkentry u1 using 
                            (select t0.fentryid,t1.fid,t1.fbillno from t_pln_reservelinkentry t0 inner join t_pln_requirementorder t1
                            on t0.fsupplyinterid = t1.fpkid and t0.fsupplyformid='{0}' and t1.fcomputeid='{1}') u2
                            on (u1.fentryid = u2.fentryid) when matched then update set
                            u1.FSupplyInterId = u2.FId,u1.FSupplyBillNo=u2.fbillno,u1.FINTSUPPLYID = u2.fid{2}",
                "MRP_REQUIREMENTORDER", mrpGlobalDataContext.ComputeId, endOfStatement));

            // Supply entry ids are remapped from plan BOM entries for rows whose supply entity key
            // is not FEntityCoby. The next statement handles rows whose key equals FEntityCoby
            // from t_pln_plcobyentry, so the two split rows by that key.
            batchExcuteSql.Add(string.Format(@"/*dialect*/ merge into t_pln_reservelinkentry u1 
                            using(SELECT T0.fentryid,t1.fentryid as fplentryid FROM t_pln_reservelinkentry T0 INNER JOIN t_pln_plbomentry T1 ON T0.fsupplyentryid = T1.fentrypkid 
                            and T0.fsupplyentitykey<>'{0}' and T0.fsupplyformid='{1}'
                            INNER JOIN t_pln_planorder T2 ON t1.fid=t2.fid AND T2.fcomputeid='{2}') u2
                            on (u1.fentryid = u2.fentryid) when matched then update set 
                            u1.FSupplyEntryId=u2.fplentryid,u1.FINTSUPPLYENTRYID=u2.fplentryid{3}",
                            "FEntityCoby", "MRP_PLANORDER", mrpGlobalDataContext.ComputeId, endOfStatement));


            // Rows keyed FEntityCoby take their new entry id from t_pln_plcobyentry instead of
            // t_pln_plbomentry. Both the string and integer supply entry columns are set.
            batchExcuteSql.Add(string.Format(@"/*dialect*/ merge into t_pln_reservelinkentry u1 
                            using(SELECT T0.fentryid,t1.fentryid as fplentryid FROM t_pln_reservelinkentry T0 INNER JOIN t_pln_plcobyentry T1 
                            ON T0.fsupplyentryid = T1.fentrypkid and T0.fsupplyentitykey='{0}' and T0.fsupplyformid='{1}'
                            INNER JOIN t_pln_planorder T2 ON t1.fid=t2.fid AND T2.fcomputeid='{2}') u2
                            on (u1.fentryid = u2.fentryid) when matched then update set 
                            u1.FSupplyEntryId=u2.fplentryid,u1.FINTSUPPLYENTRYID=u2.fplentryid{3}",
                            "FEntityCoby", "MRP_PLANORDER", mrpGlobalDataContext.ComputeId, endOfStatement));

            // Link headers whose demand form is MRP_PLANORDER have their demand entry id remapped
            // from the BOM entry's fentrypkid to its fentryid, in both the string and integer
            // columns.
            batchExcuteSql.Add(string.Format(@"/*dialect*/ merge into t_pln_reservelink u1 using(
                            SELECT T0.FID,T1.FENTRYID FROM t_pln_reservelink T0 INNER JOIN t_pln_plbomentry T1 ON 
                            T0.FDemandEntryId = T1.fentrypkid AND T0.fdemandformid='{0}'
                            INNER JOIN t_pln_planorder T2 ON t1.fid=t2.fid and T2.fcomputeid='{1}') u2
                            on (u1.fid = u2.FID) when matched then update set
                            u1.FDemandEntryId=u2.fentryid,u1.FINTDEMANDENTRYID=u2.fentryid{2}",
                "MRP_PLANORDER", mrpGlobalDataContext.ComputeId, endOfStatement));

            if (batchExcuteSql.Count > 0)
            {
                // All merges go to the database as one batch, with 600 passed as the time limit.
                AppServiceContext.DBService.ExecuteBatchWithTime(ctx, batchExcuteSql, 600);
            }
        }

        /// <summary>
        /// 提交内存中的数据
        /// </summary>
        /// <param name="serviceProvider">服务提供者对象</param>
        public static void CommitMemoryData(this IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Context ctx = serviceProvider.GetService<Context>();
            MrpMetadataContext mrpMetadataContext = serviceProvider.GetService<MrpMetadataContext>();
            IReserveLinkService reserveLinkService = serviceProvider.GetService<IReserveLinkService>();

            // Holds the FormId#Id keys of orders saved in this call; GetBillPriorityInfo skips
            // links that supply from these bills.
            HashSet<string> newBillKeySet = new HashSet<string>();  // 新增或者修改的单据缓存key集合
            // 保存供应明细数据
            var entryEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
            // Receives each link's source form id in the loop below, where it drives the
            // SrcFomIdPriority lookup.
            string strLastSyncKey = string.Empty;

            // 保存父需求引起的子需求
            if (!ListUtils.IsEmpty(mrpGlobalDataContext.ParentDelayDemandRows))
            {
                // Child demand rows raised by parent demands are saved with the FDemandEntity
                // entry type.
                DynamicObjectType demantEntityType = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FDemandEntity").DynamicObjectType;
                // Distinct drops repeated entries before the save.
                MFGDataManagerUtil.SaveData(ctx, mrpGlobalDataContext.ParentDelayDemandRows.Distinct(), demantEntityType, false, true);
            }

            // 保存供应量为0的供需关系
            if (mrpGlobalDataContext.TransferSupplyZeroRows.Count > 0)
            {
                // Zero-supply rows and the supply items below are both saved with the
                // FSupplyEntity entry type resolved earlier.
                MrpModelUtil.SplitSaveData(ctx, mrpGlobalDataContext.TransferSupplyZeroRows, entryEntity.DynamicObjectType);
            }

            if (mrpGlobalDataContext.ListSupplyDataItems.Count > 0)
            {
                MrpModelUtil.SplitSaveData(ctx, mrpGlobalDataContext.ListSupplyDataItems, entryEntity.DynamicObjectType);
            }

            if (mrpGlobalDataContext.ListPlanOrders.Count > 0)
            {
                // 更新下达类型
                MrpResultUtil.UpdateBillReleaseType(ctx, mrpGlobalDataContext.ListPlanOrders, mrpGlobalDataContext.SchemaData);
                // The first plan order's type is used to save the whole list, so every item must
                // share that type.
                DynamicObjectType PLdynamicType = mrpGlobalDataContext.ListPlanOrders.First().DynamicObjectType;
                MrpModelUtil.SplitSaveData(ctx, mrpGlobalDataContext.ListPlanOrders, PLdynamicType);
                // Keys are built from Id after the save, for example PLN_PLANORDER#5001.
                mrpGlobalDataContext.ListPlanOrders.ForEach(p => newBillKeySet.Add($"PLN_PLANORDER#{p["Id"].ToString()}"));
            }
            if (mrpGlobalDataContext.ListRequirementOrders.Count > 0)
            {
                // Requirement orders get primary keys assigned before saving, so their Id values
                // are set when the keys below are built.
                AppServiceContext.DBService.AutoSetPrimaryKey(ctx, mrpGlobalDataContext.ListRequirementOrders.ToArray(), mrpGlobalDataContext.ListRequirementOrders.First().DynamicObjectType);
                MrpModelUtil.SplitSaveData(ctx, mrpGlobalDataContext.ListRequirementOrders, mrpGlobalDataContext.ListRequirementOrders.First().DynamicObjectType);
                mrpGlobalDataContext.ListRequirementOrders.ForEach(p => newBillKeySet.Add($"PLN_REQUIREMENTORDER#{p["Id"].ToString()}"));
            }
            // The counters add this call's list sizes, so repeated calls accumulate totals for the
            // run.
            mrpGlobalDataContext.iGeneratePLCount += mrpGlobalDataContext.ListPlanOrders.Count;
            mrpGlobalDataContext.iGenerateROCount += mrpGlobalDataContext.ListRequirementOrders.Count;
            // 替换需要保存的数据的预留关系数据
            Dictionary<string, BillInfoWithPrioriyt> billPripoty = new Dictionary<string, BillInfoWithPrioriyt>(); //缓存需求优先级有变化的父单据信息 需求FormId#需求InterId
            // Links are deduplicated before any save or merge.
            if (mrpGlobalDataContext.ListReserveLinkItems.Count > 0)
            {
                // 去重
                var tmpList = new List<DynamicObject>();
                var idSetTmp = new HashSet<long>();
                foreach (var p in mrpGlobalDataContext.ListReserveLinkItems)
                {
                    var id = p.GetDynamicValue<long>("Id");
                    // Links with id <= 0 are always kept; a positive id is kept once. For example,
                    // ids [0, 0, 7, 7, 9] leave [0, 0, 7, 9].
                    if (id <= 0 || !idSetTmp.Contains(id))
                    {
                        idSetTmp.Add(id);
                        tmpList.Add(p);
                    }
                }
                mrpGlobalDataContext.ListReserveLinkItems = tmpList;
                // 替换需要更新的预留关系为预留关系的快照对象
                if (!string.IsNullOrWhiteSpace(mrpMetadataContext.HoldIndDemRLD))
                {
                    // HoldIndDemRLD lists demand form ids separated by '|'. Links whose demand
                    // form is in it, or that appear in ReplaceRelaReserveLinkItems, stay in the
                    // working list; every other link is cloned into the snapshot form and saved
                    // there instead.
                    var holdSrcFormIdSet = new HashSet<string>(mrpMetadataContext.HoldIndDemRLD.Split('|'));
                    var holdReserveLinkList = new List<DynamicObject>();
                    var relaceSrcReserveLinkList = new List<DynamicObject>();
                    // A simulated run writes its copies to SIM_RESERVELINK; otherwise they go to
                    // MRP_RESERVELINK_SNAPSHOT.
                    var srcBillMetadata = mrpGlobalDataContext.IsSimMrp
                            ? AppServiceContext.MetadataService.Load(ctx, "SIM_RESERVELINK", true) as FormMetadata
                            : AppServiceContext.MetadataService.Load(ctx, "MRP_RESERVELINK_SNAPSHOT", true) as FormMetadata;
                    var linkMetaDataType = srcBillMetadata.BusinessInfo.GetDynamicObjectType();
                    var reserveLinkEntryEntityType = srcBillMetadata.BusinessInfo.GetEntity("FEntity");

                    foreach (var reserveLinkItem in mrpGlobalDataContext.ListReserveLinkItems)
                    {
                        var demandFormId = reserveLinkItem.GetDynamicValue<string>("DemandFormID_Id");
                        if (holdSrcFormIdSet.Contains(demandFormId) || mrpGlobalDataContext.ReplaceRelaReserveLinkItems.Contains(reserveLinkItem))
                        {
                            holdReserveLinkList.Add(reserveLinkItem);
                        }
                        else
                        {
                            // The header is cloned into the snapshot type, then its entry
                            // collection is cleared and refilled with clones made from the
                            // snapshot entry type. This way the copy's entries carry the snapshot
                            // entity type, not the source one.
                            var replaceSrcReserveLink = OrmUtils.Clone(reserveLinkItem, linkMetaDataType, false, true) as DynamicObject;
                            var demandReserveLinkEntry = reserveLinkItem.GetDynamicValue<DynamicObjectCollection>("Entity");
                            var relaceDemandReserveLinkEntry = replaceSrcReserveLink.GetDynamicValue<DynamicObjectCollection>("Entity");

                            relaceDemandReserveLinkEntry.Clear();
                            foreach (DynamicObject demandReserveLink in demandReserveLinkEntry)
                            {
                                DynamicObject replaceRowReserveLinkEntry = OrmUtils.Clone(demandReserveLink, reserveLinkEntryEntityType.DynamicObjectType, false, true) as DynamicObject;
                                relaceDemandReserveLinkEntry.Add(replaceRowReserveLinkEntry);
                            }

                            relaceSrcReserveLinkList.Add(replaceSrcReserveLink);
                        }
                    }

                    // From here on only the held links take part in merging and saving to the live
                    // link form.
                    mrpGlobalDataContext.ListReserveLinkItems = holdReserveLinkList;

                    // MRP快照保存的上报文后续预留关系进行保存
                    if (!ListUtils.IsEmpty(relaceSrcReserveLinkList))
                    {
                        // The snapshot copies are saved with the snapshot object type, separately
                        // from the live links.
                        MFGDataManagerUtil.SplitSaveData(ctx, relaceSrcReserveLinkList, linkMetaDataType, false, true);
                    }
                }
                else
                {
                    // Without a hold list, the links are deduplicated again with Distinct, and all
                    // of them continue.
                    mrpGlobalDataContext.ListReserveLinkItems = mrpGlobalDataContext.ListReserveLinkItems.Distinct().ToList();
                }

                if (!ListUtils.IsEmpty(mrpGlobalDataContext.ListReserveLinkItems))
                {
                    // This is the same list object as ListReserveLinkItems, so anything
                    // MegerReserveLinks does to it also affects the save at the end of this block.
                    List<DynamicObject> requestMegerRls = mrpGlobalDataContext.ListReserveLinkItems;
                    List<DynamicObject> deleteMegerRls;
                    MrpDSDataUtil.MegerReserveLinks(requestMegerRls, out deleteMegerRls);

                    foreach (DynamicObject reserveLink in requestMegerRls)
                    {
                        // Each link's source form id determines its SrcFomIdPriority through
                        // GetDemandPriority.
                        strLastSyncKey = reserveLink.GetDynamicObjectItemValue("SrcFormID_Id", "").StringNullTrim();
                        reserveLink["SrcFomIdPriority"] = MrpDSDataUtil.GetDemandPriority(strLastSyncKey);
                        // The first calc option's CsdDemandPriority chooses the priority mode.
                        // When true, parent bill priorities are collected here for write-back;
                        // when false, ResetDemandPriority runs on the demand rows further down.
                        if (mrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdDemandPriority)  //按环境变量参数关闭和启用不同的优先级换算方式
                        {
                            GetBillPriorityInfo(billPripoty, reserveLink, newBillKeySet);
                        }
                    }

                    // Integer link fields are updated for the merged list before it is saved.
                    reserveLinkService.UpdateReserveLinkIntFieldByMulTask(ctx, requestMegerRls);
                    
                    if (!ListUtils.IsEmpty(deleteMegerRls))
                    {
                        // Only merged-away links that already have a positive Id are queued for
                        // deletion; unsaved ones simply vanish with the list.
                        IEnumerable<object> deleteMegerId = deleteMegerRls.Where(p => p.GetDynamicValue<long>("Id") > 0).Select(d => d["Id"]);
                        if (!ListUtils.IsEmpty(deleteMegerId))
                        {
                            mrpGlobalDataContext.ListReserveLinkDeletedItems.AddRange(deleteMegerId);
                        }
                    }

                    // The first link's type is used for the whole list.
                    MrpModelUtil.SplitSaveData(ctx, mrpGlobalDataContext.ListReserveLinkItems, mrpGlobalDataContext.ListReserveLinkItems.First().DynamicObjectType);
                }
            }

            // 删除预留关系，改为非缓存操作
            if (mrpGlobalDataContext.ListReserveLinkDeletedItems.Count > 0)
            {
                // Deletion runs even when no links were saved in this call, because deleted ids
                // can be queued elsewhere in the run. Duplicate ids are removed first, and the
                // delete bypasses the cache.
                MFGDataManagerUtil.DeleteDataNoCache(ctx, mrpGlobalDataContext.ListReserveLinkDeletedItems.Distinct(),
                    mrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType());
            }

            // 更新
            if (!ListUtils.IsEmpty(mrpGlobalDataContext.TransferDemandRows))
            {
                // 按需求单优先级从小到大，重置需求的优先级为EAS默认语义，小值优先级高。
                if (!mrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdDemandPriority)
                {
                    // Runs only when CsdDemandPriority is off, which is the case where
                    // GetBillPriorityInfo collected nothing.
                    MrpDSDataUtil.ResetDemandPriority(ctx, mrpGlobalDataContext.TransferDemandRows);
                }
                DynamicObjectType demandEntityType = mrpGlobalDataContext.TransferDemandRows.First().DynamicObjectType;
                // The first demand row's type is used to save all transferred demand rows.
                MrpModelUtil.SplitSaveData(ctx, mrpGlobalDataContext.TransferDemandRows.ToArray(), demandEntityType);
            }

            // 回写父单据优先级信息
            if (!ListUtils.IsEmpty(billPripoty.Keys))
            {
                // Only bills whose priority was collected above are written back; with
                // CsdDemandPriority off the dictionary stays empty and this is skipped.
                UpdateChildDemandPriority(ctx, mrpGlobalDataContext, billPripoty);
            }
            // The caches are cleared only after every save and delete above has run.
            mrpGlobalDataContext.ClearCacheItems();
        }

        /// <summary>
        /// 收集需求优先级有变化的单据信息
        /// </summary>
        /// <param name="billPripoty">缓存需求优先级有变化的父单据信息</param>
        /// <param name="linkData">预留关系数据</param>
        /// <param name="newBillKeySet">新保存的单据缓存KEY结合</param>
        private static void GetBillPriorityInfo(Dictionary<string, BillInfoWithPrioriyt> billPripoty
            , DynamicObject linkData, HashSet<string> newBillKeySet)
        {

            // Every entry of the link is checked, and all of them share the header's priority.
            DynamicObjectCollection linkEntrys = linkData["Entity"] as DynamicObjectCollection;
            foreach (DynamicObject d in linkEntrys)
            {
                string foumId = d["SupplyFormID_Id"].ToString();
                // Only the four supply forms in relationFormIds are tracked, matching the four
                // update statements in UpdateDemandBillPrioriy.
                if (relationFormIds.Contains(foumId))
                {
                    string interId = d["SupplyInterID"].ToString();
                    string entryId = d["SupplyEntryID"].ToString().StringNullTrim();
                    // Priority comes from the link header, not from the entry.
                    int priority = Convert.ToInt32(linkData["Priority"]);
                    var spb = new BillInfoWithPrioriyt(foumId, interId, entryId, priority);

                    string curBillKey = foumId + "#" + interId;  // 使用父单据的下标,存储优先级结果结果
                    // The head key matches the form of newBillKeySet, so orders saved in this
                    // commit are not written back again.
                    if (newBillKeySet.Contains(curBillKey))//MRP本次保存过就不再处理
                    {
                        continue;
                    }
                    else
                    {
                        // Entries are kept per form, bill and entry. On a repeat key the higher
                        // priority wins: priorities 3 then 5 keep 5, while an equal value keeps
                        // the first one.
                        string billKey = foumId + "#" + interId + "#" + entryId;  // 一定要使用完整的key值缓存一行数据
                        if (!billPripoty.Keys.Contains(billKey))
                        {
                            billPripoty[billKey] = spb;
                        }
                        else
                        {
                            var tmp = billPripoty[billKey];
                            if (priority > tmp.Priority)
                            {
                                billPripoty[billKey] = spb;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  回写优先级信息,提高性能使用下面的临时表,减少打开表的个数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="billPripoty">优先级需要更新的单据信息(如:物料单和生产订单)</param>
        public static void UpdateChildDemandPriority(Context ctx, MrpGlobalDataContext mrpGlobalDataContext, Dictionary<string, BillInfoWithPrioriyt> billPripoty)
        {
            // An empty dictionary means there is nothing to write, and no temp table is created.
            if (ListUtils.IsEmpty(billPripoty))
            {
                return;
            }
            StringBuilder sbSql = new StringBuilder();
            // The value fills blank entry ids: empty text on Oracle and a single space elsewhere.
            // These are the same values UpdatePlanOrderInfo writes as parent entry ids, so the
            // merge join can match them.
            string endOfStatement = ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";
            // The session temp table lives inside this scope and is dropped before the scope ends.
            using (SessionScope scope = new SessionScope())
            {
                //优先级,使用内存表将数据插入到数据库中(不需要映射ENTRYID的单据处理)
                string tempTableStruct = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36),FPriority Int)";
                // All four key columns are text here, because entry ids can be blank.
                string tempTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_BILLPRIORITY", tempTableStruct);
                // The in-memory table mirrors the temp table's column names and types, because
                // BulkInserts copies it into the table named by tempTableName.
                DataTable memTable = new DataTable(tempTableName);
                var memType = typeof(string);
                DataColumn IdColumn = new DataColumn("FFormId", typeof(string));
                memTable.Columns.Add(IdColumn);
                IdColumn = new DataColumn("FInterId", memType);
                memTable.Columns.Add(IdColumn);
                IdColumn = new DataColumn("FEntryId", memType);
                memTable.Columns.Add(IdColumn);
                IdColumn = new DataColumn("FPriority", typeof(int));
                memTable.Columns.Add(IdColumn);
                DataRow memRow;
                foreach (BillInfoWithPrioriyt bp in billPripoty.Values)
                {
                    memRow = memTable.NewRow();
                    memRow.BeginEdit();
                    memRow["FFormId"] = bp.BillInfo.FormID;
                    memRow["FInterId"] = bp.BillInfo.InterID;
                    // A blank entry id becomes the per-database placeholder. For example, a plan
                    // order head key with no entry id gets the same value UpdatePlanOrderInfo
                    // stored as the parent entry id.
                    memRow["FEntryId"] = string.IsNullOrWhiteSpace(bp.BillInfo.EntryID) ? endOfStatement : bp.BillInfo.EntryID;
                    memRow["FPriority"] = bp.Priority;
                    memRow.EndEdit();
                    memTable.Rows.Add(memRow);
                }


                // Rows are bulk-inserted first, and then an index on the three join keys is built
                // for the merge.
                DBUtils.BulkInserts(ctx, memTable);
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName, "FEntryId,FInterId,FFormId", "IDX_TM_BILLPRIORITY_BILLKEY");
                #region 分录ID映射
                // Demand rows of this run whose parent form, bill and entry match a temp row take
                // that row's priority.
                sbSql.AppendFormat(" MERGE INTO {0} u1 USING ", mrpGlobalDataContext.T_MRP_DEMANDDATA);
                sbSql.AppendLine("(");
                sbSql.AppendFormat("SELECT  FFormId,finterid,fentryid,FPriority FROM {0}", tempTableName);
                sbSql.AppendLine(") u2 ON (u1.FPARENTFORMID=u2.FFormId AND u1.FPARENTINTERID=u2.finterid AND u1.FPARENTENTRYID=u2.fentryid)");
                sbSql.AppendLine("WHEN MATCHED THEN UPDATE SET  u1.fpriority=u2.FPriority;");
                //应用端接口
                AppServiceContext.DBService.Execute(ctx, sbSql.ToString());
                // The temp table is dropped right after the merge.
                DBUtils.DropSessionTemplateTable(ctx, tempTableName);
                #endregion

            }

            //生产退料单、采购订单、采购申请单、工单、计划订单、采购申请单等单据需求优先级更新（异步回写到主数据库）
            MainWorker.QuequeTask(ctx, () =>
            {
                // The write to the bill tables is queued, and this method returns without waiting.
                // The task reads billPripoty when it runs, so the dictionary must not be changed
                // afterwards.
                UpdateDemandBillPrioriy(ctx, billPripoty.Values.ToList());
            }, (result) =>
            {
                // A failed task is only logged; the caller is never told.
                if (!result.Success && result.Exception != null)
                {
                    LoggerWithContext.Error(ctx, "PLN", "IxbeNo.MFG.PLN.App.MrpModel.Util.UpdateChildDemandPriority,Call Method (UpdateDemandBillPrioriy)", result.Exception);
                }
            });
        }

        /// <summary>
        /// 更新单据的优先级信息；
        /// 支持除了物料单据和委外订单单据以外的所有单据
        /// 更新计划订单、生产订单、采购申请单、采购订单、入库单、入库通知单、采购物料清单等（目前只支持这些单据）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billInfos">单据信息</param>
        public static void UpdateDemandBillPrioriy(Context ctx, List<BillInfoWithPrioriyt> billInfos)
        {
            if (ListUtils.IsEmpty(billInfos))
            {
                return;
            }
            StringBuilder sbSql = new StringBuilder();
            List<string> sqls = new List<string>();
            // For these three forms a row is written only when it has no entry id (entry id <= 0);
            // rows of any other form are always written. For example, a plan order with entry "34"
            // is skipped, one with a blank entry is written with 0, and PRD_MO bill 5 entry 8 is
            // written.
            HashSet<string> unAllowFormIdSet = new HashSet<string>() { "PLN_PLANORDER", "PRD_PPBOM", "SUB_PPBOM" };
            try
            {
                using (SessionScope scope = new SessionScope())
                {
                    // The bill and entry ids are integer columns in this table. The DataTable
                    // converts the text ids, so non-numeric text throws and ends in the catch
                    // below.
                    string tempTableStruct = $"(FFormId varchar(36), FInterId  int, FEntryId int,FPriority int)";
                    string tempTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_BILLPRIORITY_INT", tempTableStruct);
                    // Passing true gives integer id columns that match the temp table structure.
                    DataTable memTable = CreatePrioriyMemTable(tempTableName, true);

                    foreach (var p in billInfos)
                    {
                        // Blank entry ids become 0, which makes them count as having no entry for
                        // the filter below.
                        var entryID = string.IsNullOrWhiteSpace(p.BillInfo.EntryID) ? 0 : Convert.ToInt64(p.BillInfo.EntryID);
                        if (!unAllowFormIdSet.Contains(p.BillInfo.FormID) || entryID <= 0)
                        {
                            DataRow valueRow;
                            valueRow = memTable.NewRow();
                            valueRow.BeginEdit();
                            valueRow["FFormId"] = p.BillInfo.FormID;
                            valueRow["FInterId"] = p.BillInfo.InterID;
                            valueRow["FEntryId"] = entryID;
                            valueRow["FPriority"] = p.Priority;
                            valueRow.EndEdit();
                            memTable.Rows.Add(valueRow);
                        }
                    }

                    sbSql.Clear();
                    // With no qualifying rows no update is issued, but the temp table is still
                    // dropped.
                    if (memTable.Rows.Count > 0)
                    {
                        DBUtils.BulkInserts(ctx, memTable);
                        AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName, "FEntryId,FInterId,FFormId", "IDX_TM_BILLPRIORITY_INTBILLKEY");

                        // The update sets fpriority from a subquery, and the outer WHERE limits it
                        // to rows that have a matching temp row.
                        sbSql.AppendLine("update T_PLN_PLBOMENTRY_C  as t1 SET (fpriority)=");
                        // Plan order BOM entries match only on the bill id, so every entry of one
                        // plan order gets the same priority.
                        sbSql.AppendFormat("(select t2.FPriority from {0} t2 where t2.FFormId='{1}' and t1.fid=t2.FInterId ) where exists (select 1 from {0} t2 where t2.FFormId='{1}' and t1.fid=t2.FInterId );", tempTableName, "PLN_PLANORDER");
                        sqls.Add(sbSql.ToString());
                        sbSql.Clear();
                        sbSql.AppendLine("update t_prd_ppbomentry_C  as t1 SET (fpriority)=");
                        // Manufacturing order rows reach PPBOM entries through FMoId and
                        // FMOENTRYID, and those entries' _C rows are then updated by FEntryId.
                        sbSql.AppendFormat("(select t2.FPriority from {0} t2 inner join t_prd_ppbomentry t3 on t2.FFormId='{1}'  and t2.FInterId=t3.FMoId and t2.FEntryId=t3.FMOENTRYID where t1.FEntryId=t3.FEntryId ) where exists (select 1 from {0} t2 inner join t_prd_ppbomentry t3 on t2.FFormId='{1}'  and t2.FInterId=t3.FMoId and t2.FEntryId=t3.FMOENTRYID where t1.FEntryId=t3.FEntryId );", 
                            tempTableName, "PRD_MO");
                        sqls.Add(sbSql.ToString());
                        sbSql.Clear();

                        sbSql.AppendLine("update T_SUB_PPBOMENTRY_C  as t1 SET (fpriority)=");
                        // Subcontract request rows map to subcontract PPBOM entries through
                        // FSUBREQID and FSUBREQENTRYID, the same way as the manufacturing-order
                        // statement.
                        sbSql.AppendFormat("(select t2.FPriority from {0} t2 inner join T_SUB_PPBOMENTRY t3 on t2.FFormId='{1}'  and t2.FInterId=t3.FSUBREQID and t2.FEntryId=t3.FSUBREQENTRYID where t1.FEntryId=t3.FEntryId ) where exists (select 1 from {0} t2 inner join T_SUB_PPBOMENTRY t3 on t2.FFormId='{1}'  and t2.FInterId=t3.FSUBREQID and t2.FEntryId=t3.FSUBREQENTRYID where t1.FEntryId=t3.FEntryId );", 
                            tempTableName, "SUB_SUBREQORDER");
                        sqls.Add(sbSql.ToString());
                        sbSql.Clear();

                        sbSql.AppendLine("update T_PLN_REQUIREMENTORDER  as t1 SET (fpriority)=");
                        // Requirement orders are updated on the header, matched by fid.
                        sbSql.AppendFormat("(select t2.FPriority from {0} t2 where t2.FFormId='{1}'  and t1.fid=t2.FInterId ) where exists (select 1 from {0} t2 where t2.FFormId='{1}'  and t1.fid=t2.FInterId );", 
                            tempTableName, "PLN_REQUIREMENTORDER");
                        sqls.Add(sbSql.ToString());
                        sbSql.Clear();

                        // The four statements run as one batch, with 300 passed as the time limit.
                        AppServiceContext.DBService.ExecuteBatchWithTime(ctx, sqls, 300);
                    }
                    // The drop runs whether or not any rows were inserted, because it sits outside
                    // the row check.
                    DBUtils.DropSessionTemplateTable(ctx, tempTableName);
                }
            }
            catch (Exception exp)
            {
                // Every exception is logged and swallowed. Because this method also runs from the
                // queued task, a failed bill update never reaches the MRP run.
                LoggerWithContext.Error(ctx, "PLN", "IxbeNo.MFG.PLN.App.MrpModel.Util.UpdateChildDemandPriority,Call Method (UpdateDemandBillPrioriy)", exp);
            }
        }
        // 建立内存表
        private static DataTable CreatePrioriyMemTable(string tempTableName, bool isPkTypeInt = false)
        {
            // The DataTable takes the temp table's name so that a bulk insert can target that
            // table.
            DataTable memTable = new DataTable(tempTableName);
            // InterId和EntryId类型根据isPkTypeInt决定
            Type memType = typeof(string);
            // True gives integer bill and entry id columns for the integer temp table; the default
            // keeps them as text.
            if (isPkTypeInt)
            {
                memType = typeof(int);
            }
            DataColumn IdColumn = new DataColumn("FFormId", typeof(string));
            memTable.Columns.Add(IdColumn);
            IdColumn = new DataColumn("FInterId", memType);
            memTable.Columns.Add(IdColumn);
            IdColumn = new DataColumn("FEntryId", memType);
            memTable.Columns.Add(IdColumn);
            IdColumn = new DataColumn("FPriority", typeof(int));
            memTable.Columns.Add(IdColumn);

            return memTable;
        }
        /// <summary>
        /// 加载物料基础属性数据到内存中
        /// </summary>
        public static DynamicObject LoadMaterialDataToMemory(Context ctx, FormMetadata mrpCalcMetadata, long materialId, string computeid)
        {
            // Reads the row from the entity's own table by material id, taking only the first
            // matching row.
            var entryEntity = mrpCalcMetadata.BusinessInfo.GetEntryEntity("FMaterialEntity");
            DynamicObject materialData = MFGDataManagerUtil.LoadDataWithCache(ctx, entryEntity.DynamicObjectType,
                string.Format("SELECT FENTRYID FROM {0} WHERE FMATERIALID = {1} ", entryEntity.TableName, materialId)).FirstOrDefault() as DynamicObject;
            // Null is returned when no row exists for the material.
            if (materialData == null)
            {
                return null;
            }

            // Reference data is filled only for this one object before it is returned.
            AppServiceContext.DBService.LoadReferenceObject(ctx, new List<DynamicObject>() { materialData }.ToArray(), entryEntity.DynamicObjectType, true);

            return materialData;
        }

        /// <summary>
        /// 加载指定低阶码的物料基础属性数据到内存中
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="i">低阶码</param>
        public static void LoadLowestMaterialToMemory(this IExtendServiceProvider serviceProvider, long i)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Context ctx = serviceProvider.GetService<Context>();
            var entryEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FMaterialEntity");

            // Reads the run's material table rows that carry low-level code i, fills their
            // references, and passes them to InitalMaterialData.
            var matData = MFGDataManagerUtil.LoadData(ctx, entryEntity.DynamicObjectType,
                string.Format("SELECT FENTRYID FROM {0} WHERE FLOWLEVELCODE = {1} ", mrpGlobalDataContext.T_MRP_MATERIALDATA, i)).OfType<DynamicObject>();
            AppServiceContext.DBService.LoadReferenceObject(ctx, matData.ToArray(), entryEntity.DynamicObjectType, true);

            // 缓存整理好的物料数据
            mrpGlobalDataContext.InitalMaterialData(matData);
        }

        /// <summary>
        /// 加载指定低阶码（列表）的物料基础属性数据到内存中
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="lstLowesetLevel"></param>
        public static void LoadLowestMaterialToMemory(this IExtendServiceProvider serviceProvider, List<long> lstLowesetLevel)
        {
            // 空物料表，直接返回
            if (ListUtils.IsEmpty(lstLowesetLevel))
            {
                return;
            }

            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Context ctx = serviceProvider.GetService<Context>();
            var entryEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FMaterialEntity");

            // Codes are joined into an IN list; for example, [0, 1, 2] gives FLOWLEVELCODE IN
            // (0,1,2).
            var matData = MFGDataManagerUtil.LoadData(ctx, entryEntity.DynamicObjectType,
                string.Format("SELECT FENTRYID FROM {0} WHERE FLOWLEVELCODE IN ({1}) ", 
                mrpGlobalDataContext.T_MRP_MATERIALDATA, string.Join(",", lstLowesetLevel))).OfType<DynamicObject>();
            AppServiceContext.DBService.LoadReferenceObject(ctx, matData.ToArray(), entryEntity.DynamicObjectType, true);

            // 缓存整理好的物料数据
            mrpGlobalDataContext.InitalMaterialData(matData);
        }

        /// <summary>
        /// 加载磁盘临时表内所有物料到内存中
        /// </summary>
        /// <param name="serviceProvider"></param>
        public static void LoadAllLowestMaterialToMemory(this IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Context ctx = serviceProvider.GetService<Context>();
            var entryEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FMaterialEntity");

            // With no filter, every row of the run's material table is loaded in one query.
            var matData = MFGDataManagerUtil.LoadData(ctx, entryEntity.DynamicObjectType,
                string.Format("SELECT FENTRYID FROM {0}  ",
                mrpGlobalDataContext.T_MRP_MATERIALDATA)).OfType<DynamicObject>();
            AppServiceContext.DBService.LoadReferenceObject(ctx, matData.ToArray(), entryEntity.DynamicObjectType, true);

            // 缓存整理好的物料数据
            mrpGlobalDataContext.InitalMaterialData(matData);
        }

        /// <summary>
        /// 加载指定低阶码（列表）的物料的默认BOM基础数据到内存中
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="lstLowesetLevel"></param>
        public static void LoadLowestBomToMemory(this IExtendServiceProvider serviceProvider, List<long> lstLowesetLevel)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Context ctx = serviceProvider.GetService<Context>();

            // An empty list adds no low-level filter, so BOMs for every material in the run table
            // are selected.
            var wherStr = ListUtils.IsEmpty(lstLowesetLevel) ? string.Empty : string.Format(" AND TMM.FLOWLEVELCODE IN ({0}) ", 
                string.Join(",", lstLowesetLevel));
            // BOMs are limited to the use orgs in AllOrgInfo, joined into an IN list.
            var orgIDStr = string.Format(" AND TBOM.FUSEORGID IN ({0}) ", string.Join(",", mrpGlobalDataContext.AllOrgInfo));
            // Run materials map through FMASTERID to every material row that shares the master,
            // and then to those materials' BOMs. DISTINCT removes repeated BOM ids produced by the
            // joins.
            var getBomIdSql = $@" 
SELECT DISTINCT TBOM.FID 
FROM {mrpGlobalDataContext.T_MRP_MATERIALDATA} TMM
INNER JOIN T_BD_MATERIAL TM ON TM.FMASTERID=TMM.FMASTERID {wherStr} 
INNER JOIN T_ENG_BOM TBOM ON TBOM.FMATERIALID=TM.FMATERIALID {orgIDStr} 
AND TBOM.FDOCUMENTSTATUS='C' AND TBOM.FFORBIDSTATUS='A' 
";
            List<long> bomIDs = new List<long>();
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, getBomIdSql))
            {
                while (reader.Read())
                {
                    long bID = Convert.ToInt64(reader["FID"]);
                    bomIDs.Add(bID);
                }
            }

            if (!ListUtils.IsEmpty(bomIDs))
            {
                // The BOMs are loaded through the cache as objects of the BOM metadata type.
                var bomBillDataViewList = MFGDataManagerUtil.LoadDataWithCache(ctx, bomIDs.Select(s => (object)s).ToArray(),
                    mrpGlobalDataContext.mrpMetadataContext.BomMetadata.BusinessInfo.GetDynamicObjectType(), true);
                // The dictionary is replaced as a whole, keeping the first object for each Id, so
                // earlier batches' BOMs are dropped. When no BOM id is found, the previous
                // dictionary stays in place.
                mrpGlobalDataContext.BomBillDataViewCacheGroups = bomBillDataViewList.GroupBy(g => g.GetDynamicObjectItemValue("Id", 0L))
                    .ToDictionary(d => d.Key, v => v.First());
            }
        }

        /// <summary>
        /// 获取本次Mrp计算的低阶码列表（未处理的物料，根据低阶码分批次进行加载）
        /// </summary>
        public static List<long> GetCurrentLowestCode(Context ctx, string tableName)
        {
            // The query has no ORDER BY, so the database decides the order of the codes.
            string str = string.Format("SELECT DISTINCT FLOWLEVELCODE FROM {0} ",tableName);
            List<long> results = new List<long>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, str))
            {
                while (reader.Read())
                {
                    // Each distinct code becomes one long in the result; an empty table gives an
                    // empty list.
                    results.Add(Convert.ToInt64(reader[0]));
                }
            }

            return results;

        }
        /// <summary>
        /// The supply forms whose priorities GetBillPriorityInfo collects.
        /// </summary>
        private static HashSet<string> relationFormIds = new HashSet<string>() 
            { "PLN_PLANORDER", "PRD_MO", "SUB_SUBREQORDER", "PLN_REQUIREMENTORDER" };
        
        /// <summary>
        /// 删除当前方案计算之前生成预留关系剩余的工单、计划订单的关系
        /// </summary>
        /// <param name="provider"></param>
        public static void DeleteLinkByUnEnableReserve(this IExtendServiceProvider provider)
        {
            List<string> operations = new List<string>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            Context ctx = provider.GetService<Context>();
            // Becomes true once any in-use entry in the table manager has an FID other than this
            // run's TableIndex.
            bool noOtherUse = false;

            // Lists the calculation tables marked FISUSED = '1'.
            var getMrpMaxNoUsedSql = $@" SELECT FID FROM T_MRP_MRPTABLEMANAGE WHERE FISUSED='1' ";
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, getMrpMaxNoUsedSql))
            {
                while (reader.Read())
                {
                    long tableIndex = Convert.ToInt64(reader["FID"]);
                    // 存在其他正在使用的运算表
                    if (tableIndex != mrpGlobalDataContext.TableIndex)
                    {
                        noOtherUse = true;
                        break;
                    }
                }
            }

            // 理论上存在多个会话的方案计算是顺序执行的，不会存在多个方案计算在执行
            // 所以当这个方案计算是最后一个时，可以清空所有未使用的需求关系
            if (!noOtherUse)
            {
                // When noOtherUse stays false, FLINKTYPE '2' entries are deleted across the whole
                // table, and '0' and '1' entries only where the header material is in this run's
                // material table.
                string deleWO = $@" DELETE FROM T_PLN_RESERVELINKENTRY WHERE FLINKTYPE='2'; ";
                string deletePO = $@" DELETE FROM T_PLN_RESERVELINKENTRY WHERE FLINKTYPE IN ('0','1') AND EXISTS( SELECT 1 FROM t_pln_reservelink t0  inner join {mrpGlobalDataContext.T_MRP_MATERIALDATA} v1 on t0.FMATERIALID = v1.FMATERIALID  WHERE t0.fid=T_PLN_RESERVELINKENTRY.fid); ";
                operations.Add(deleWO);
                operations.Add(deletePO);
            }
            else
            {
                // When another table is in use, all three link types are deleted, but only for
                // materials in this run's material table.
                string deleteAll = $@" DELETE FROM T_PLN_RESERVELINKENTRY WHERE FLINKTYPE IN ('0','1','2') AND EXISTS( SELECT 1 FROM t_pln_reservelink t0  inner join {mrpGlobalDataContext.T_MRP_MATERIALDATA} v1 on t0.FMATERIALID = v1.FMATERIALID  WHERE t0.fid=T_PLN_RESERVELINKENTRY.fid); ";
                operations.Add(deleteAll);
            }

            // In both branches, headers left with no entry rows are then removed, so this must run
            // after the entry deletes.
            string deleRol = $@" DELETE FROM T_PLN_RESERVELINK WHERE NOT EXISTS( SELECT 1 FROM T_PLN_RESERVELINKENTRY B WHERE T_PLN_RESERVELINK.FID=B.FID); ";
            operations.Add(deleRol);

            // The statements run in list order, which keeps the header delete last.
            AppServiceContext.DbUtils.ExecuteBatch(ctx, operations, operations.Count);
        }
    }

}
