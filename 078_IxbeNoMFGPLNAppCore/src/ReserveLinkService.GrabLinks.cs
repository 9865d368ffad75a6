/*
 * Finds stock already reserved for lower-priority demands and moves enough of it to an MRP demand
 * row that is short of material. GrabMrpReserveLink checks that the row still has a shortage and
 * candidate supplies. It then asks GetLowerPriorityReserveData for reservation entries on those
 * supplies and takes quantity from each in turn, building one SupplySplitRow per entry through
 * CreateSupplySplitRow. The split rows go to the reserve engine through the overridable
 * CallGrabpReserveLink. On success, the supply keys are added to the run-wide
 * MrpGlobalDataContext, adjustment data is built and the row's shortage is reduced. The lookup
 * fills session temp tables and runs several SQL queries to narrow the candidates, and the last
 * method forwards to an overload with a fresh OperateOption.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using static IxbeNo.MFG.App.AppServiceContext;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// MRP预留服务
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {
        /// <summary>
        /// MRP抢料服务
        /// </summary>
        /// <param name="ctx">K3会话上下文</param>
        /// <param name="demandLinkRow">MRP预留信息</param>
        /// <param name="serviceProvider">K3服务提供器</param>
        /// <param name="grapSupplys">被抢料的供给</param>
        /// <returns>返回结果结构</returns>
        public IOperationResult GrabMrpReserveLink(Context ctx, MrpRelationLinkData demandLinkRow, IExtendServiceProvider serviceProvider, List<OriBillInfo> grapSupplys)
        {
            // Every exit returns this same result object with the demand row as FuncResult, so
            // callers get the row back whether or not anything was grabbed, and a failed grab is
            // not flagged here.
            var operationResult = new OperationResult
            {
                FuncResult = demandLinkRow
            };

            // The demand view supplies the Priority that the candidate query compares against, so
            // only reservations ranked below this demand can be taken.
            var demandRowView = (DemandData)demandLinkRow.OwnerContext.DemandDataEntity;

            // 不缺料的行直接跳过不做抢料
            if (demandLinkRow.BaseShortQty <= 0)
            {
                // A zero or negative shortage ends the call before any query runs, and grapSupplys
                // is left unchanged.
                return operationResult;
            }

            // 预留表无数据可取直接退出
            if (demandLinkRow.OwnerContext.SupplyDataEntities.Count <= 0)
            {
                return operationResult;
            }

            // MRP全局数据上下文
            var globalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();

            // MRP元数据上下文
            serviceProvider.GetService<MrpMetadataContext>();

            // The reserve link view's Id lets the candidate query leave out the demand's own
            // reservation.
            var reserveLinkDataView = (MrpReserveLinkView)demandLinkRow.ReserveLinkDataEntity;

            // 获取比当前需求行预留优先级更低的预留记录
            var supplyPool = this.GetLowerPriorityReserveData(ctx, demandLinkRow, demandRowView, reserveLinkDataView);

            // 抢料拆分行
            var lstSplitRequest = new List<SupplySplitRow>();

            // 剩余需求数量
            decimal dLeftShortQty = demandLinkRow.BaseShortQty;

            // Candidates are taken in the order the lookup returns them, and each gives the
            // smaller of the remaining shortage and its BaseQty. Example: a shortage of 50 with
            // candidates of 30 and 40 gives a split of 30, leaving 20, then a split of 20, leaving
            // 0; any third candidate is not touched.
            foreach (DynamicObject supply in supplyPool)
            {
                // 需求数量已完全满足
                if (dLeftShortQty <= 0)
                {
                    break;
                }

                // 被抢料预留单数量
                decimal dGrabBaseQty = Convert.ToDecimal(supply["BaseQty"]);

                // 取需求需要的数量和被抢单据预留数中较小者
                decimal dGrabQty = dLeftShortQty <= dGrabBaseQty ? dLeftShortQty : dGrabBaseQty;

                // 创建抢料拆分行
                this.CreateSupplySplitRow(demandLinkRow, lstSplitRequest, supply, dGrabQty);

                // The running remainder, not the row's BaseShortQty, is what drives the loop; the
                // row itself is only reduced after the engine succeeds.
                dLeftShortQty -= dGrabQty;

                // grapSupplys is optional. When it is given, it gets one entry per candidate
                // taken, and these are added before the engine runs, so they are present even if
                // the grab later fails; two entries on the same supply add the same key twice.
                if (grapSupplys != null)
                {
                    grapSupplys.Add(new OriBillInfo(supply["SupplyFormId"].ToString(),
                        supply["SupplyInterId"].ToString(), supply["SupplyEntryId"].ToString()));
                }

                // Stopping right after the shortage is covered keeps any further candidate from
                // producing a split row.
                if (dLeftShortQty <= 0)
                {
                    break;
                }
            }

            // 执行抢料采购
            var lstOriDemandInfo = new List<OriBillInfo>();
            // The engine is called only when at least one split row exists; otherwise the
            // shortage, the global context and GrapIndDemandInfo stay as they were.
            if (lstSplitRequest.Count > 0)
            {
                var option = OperateOption.Create();
                // The current MRP run's compute id travels to the grab operation as the option
                // variable "MRPCOMPUTEID".
                option.SetVariableValue("MRPCOMPUTEID", globalDataContext.ComputeId);
                var grapResult = CallGrabpReserveLink(ctx, new ReserveArgs<SupplySplitRow>
                {
                    SelectRows = lstSplitRequest
                }, option);

                // When the engine reports failure, nothing on the demand row or in the global
                // context is changed.
                if (grapResult.IsSuccess)
                {
                    // 记录抢料ID
                    var releaseRowInfos = new List<ReleaseRowInfo>();
                    // Each split row's supply key (form, inter id, entry id) is recorded in
                    // ReleaseRowInfos on the global context, which is shared across the MRP run.
                    lstSplitRequest.ForEach(o =>
                    {
                        releaseRowInfos.Add(new ReleaseRowInfo
                        {
                            InterID = o.RelationSupplyInfo.InterID,
                            FormID = o.RelationSupplyInfo.FormID,
                            EntryID = o.RelationSupplyInfo.EntryID
                        });
                    });

                    globalDataContext.ReleaseRowInfos.AddRange(releaseRowInfos);

                    // 构建抢料调整数据
                    MrpAdjustUtil.CreateGrabReserveAdjustData(serviceProvider, demandLinkRow, lstSplitRequest);

                    // 抢料成功后重新计算缺料量，设置给需求行
                    demandLinkRow.BaseShortQty -= lstSplitRequest.Sum(o => o.BaseSplitQty);

                    // The split quantities add up to no more than the starting shortage, so the
                    // subtraction above leaves BaseShortQty at zero or more; in the 50-unit
                    // example it drops to 0. The distinct demands that lost stock, compared by
                    // OriBillCompare, replace GrapIndDemandInfo only when the list is non-empty.
                    lstOriDemandInfo = lstSplitRequest.Select(o => o.RelationDemandInfo).Distinct(new OriBillCompare()).ToList();
                    if (!ListUtils.IsEmpty(lstOriDemandInfo))
                    {
                        demandLinkRow.OwnerContext.GrapIndDemandInfo = lstOriDemandInfo;
                    }
                }
            }
            return operationResult;
        }

        /// <summary>
        /// 调用抢料服务
        /// </summary>
        /// <param name="ctx">会话上下文</param>
        /// <param name="grabpArgs">调用抢料服务的参数</param>
        /// <param name="option">选项集合</param>
        /// <returns>预留/解除/调整预留结果</returns>
        public virtual ReserveOperationResult CallGrabpReserveLink(Context ctx, ReserveArgs<SupplySplitRow> grabpArgs, OperateOption option = null)
        {
            // The method is virtual so a subclass can substitute the engine call. Each call builds
            // a new ReserveEngine bound to ctx.
            var reserveEngine = new ReserveEngine(ctx);
            return reserveEngine.OnGrabpReserveLink(grabpArgs, option);
        }

        /// <summary>
        /// 创建抢料拆分行数据
        /// </summary>
        /// <param name="demandLinkRow">需求预留数据</param>
        /// <param name="lstSplitRequest">拆分行集合</param>
        /// <param name="grabDataEntity">被抢料预留数据</param>
        /// <param name="dGrabQty">抢料数量</param>
        private void CreateSupplySplitRow(MrpRelationLinkData demandLinkRow, List<SupplySplitRow> lstSplitRequest, DynamicObject grabDataEntity, decimal dGrabQty)
        {
            // The candidate row's Src*, Demand* and Supply* columns are copied into the three info
            // objects of the split row. The column names must match the aliases of the final query
            // in GetLowerPriorityReserveData, and "as string" yields null for a missing or
            // non-string value.
            var splitRow = new SupplySplitRow();

            // 关联源单
            splitRow.SourceDemandInfo.FormID = grabDataEntity["SrcFormId"] as string;
            splitRow.SourceDemandInfo.InterID = grabDataEntity["SrcInterId"] as string;
            splitRow.SourceDemandInfo.EntryID = grabDataEntity["SrcEntryId"] as string;
            splitRow.SourceDemandInfo.BillNo = grabDataEntity["SrcBillNo"] as string;

            // 关联需求
            splitRow.RelationDemandInfo.FormID = grabDataEntity["DemandFormId"] as string;
            splitRow.RelationDemandInfo.InterID = grabDataEntity["DemandInterId"] as string;
            splitRow.RelationDemandInfo.EntryID = grabDataEntity["DemandEntryId"] as string;
            splitRow.RelationDemandInfo.BillNo = grabDataEntity["DemandBillNo"] as string;

            // 关联供给
            splitRow.RelationSupplyInfo.FormID = grabDataEntity["SupplyFormId"] as string;
            splitRow.RelationSupplyInfo.InterID = grabDataEntity["SupplyInterId"] as string;
            splitRow.RelationSupplyInfo.EntryID = grabDataEntity["SupplyEntryId"] as string;
            splitRow.RelationSupplyInfo.BillNo = grabDataEntity["SupplyBillNo"] as string;

            // The split quantity comes from the caller and is never more than the entry's BaseQty.
            splitRow.BaseSplitQty = dGrabQty;

            // entryId identifies the reservation entry being split; ToString here throws if the
            // column is null.
            splitRow.ReserveEntryId = grabDataEntity["entryId"].ToString();

            // Every split row points to the grabbing demand's reservation data as its target.
            splitRow.TargetReserveLinkData = demandLinkRow.ReserveLinkDataEntity;
            lstSplitRequest.Add(splitRow);
        }

        /// <summary>
        /// 获取比当前需求行预留优先级更低的预留记录
        /// </summary>
        /// <param name="ctx">会话上下文</param>
        /// <param name="demandLinkRow">需求预留数据</param>
        /// <param name="demandRowView">需求预留源单数据</param>
        /// <param name="reserveLinkDataView">需求预留数据</param>
        /// <returns>抢料来源</returns>
        private IEnumerable<DynamicObject> GetLowerPriorityReserveData(Context ctx, MrpRelationLinkData demandLinkRow,
            DemandData demandRowView, MrpReserveLinkView reserveLinkDataView)
        {
            // With no supplies there is nothing to join against, so an empty list is returned
            // without touching the database.
            if (ListUtils.IsEmpty(demandLinkRow.OwnerContext.SupplyDataEntities))
            {
                return new List<DynamicObject>();
            }
            var results = new List<DynamicObject>();
            var dicReserveLinkCountData = new Dictionary<long, long>();
            var sqlBuilder = new StringBuilder();
            // Both temp tables use this three-column key shape, matching the supply and source
            // keys they are joined on.
            var keyFieldString = @"(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";

            // The session scope covers the first temp table and the first query, including the
            // early return when nothing matches.
            using (new SessionScope())
            {
                // 1、创建供给预留源单内码临时表
                var tempTable1 = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_RESERVEQUERY", keyFieldString);
                // A DataTable shaped like the temp table gets one row per supply's relation form,
                // inter id and entry id. It is then bulk-inserted and indexed so the join on the
                // supply key can use it.
                var keyTable1 = IxbeNo.MFG.App.AppServiceContext.Utils.CreateReserveMemTable(tempTable1);
                foreach (SupplyData varSupply in demandLinkRow.OwnerContext.SupplyDataEntities)
                {
                    var row = keyTable1.NewRow();
                    row["FFormId"] = varSupply.RelationFormId_Id;
                    row["FInterId"] = varSupply.RelationInterId;
                    row["FEntryId"] = varSupply.RelationEntryId;
                    keyTable1.Rows.Add(row);
                }
                DBUtils.BulkInserts(ctx, keyTable1);
                DbUtils.BuildTemplateTableIndexSql(ctx, tempTable1, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");

                // 2、sql执行获取优先级更低的预留记录ID和明细数量

                sqlBuilder.AppendFormat(@" select t1.fid,count(t1.fid) fcount 
", TABLE_PLN_RESERVELINK);
                // The first query counts, per reservation header, the entries whose supply is one
                // of this demand's supplies, joined to the material table so a material filter can
                // be added below.
                sqlBuilder.AppendFormat(@" from {0} t0 
", TABLE_PLN_RESERVELINKENTRY);
                sqlBuilder.AppendFormat(@" inner join {0} t1 on t0.fid=t1.fid 
", TABLE_PLN_RESERVELINK);
                sqlBuilder.AppendFormat(@" inner join {0} t2 on (t0.fsupplyformid = t2.FFormId and t0.fsupplyinterid = t2.FInterId and t0.fsupplyentryid = t2.FEntryId) 
", tempTable1);
                sqlBuilder.AppendFormat(@" inner join T_BD_MATERIAL t3 on t0.fmaterialid=t3.FMATERIALID");
                // The demand's own reservation header is excluded so it cannot grab from itself.
                sqlBuilder.AppendFormat(@" where t1.fid<> {0} ", reserveLinkDataView.Id);

                // 仅取优先级更低的预留
                sqlBuilder.AppendFormat(@" and t1.fpriority < {0} 
", demandRowView.Priority);
                // Only headers with reserve type '1' are considered.
                sqlBuilder.AppendFormat(@" and t1.freservetype = '1' 
");

                // 根据替代方案物料+需求项目预留分组主键替代方案中的物料控制抢料单据查询
                if (!string.IsNullOrWhiteSpace(demandLinkRow.OwnerContext.BatchSubsSupplyMaterialPlanKey))
                {
                    // When a substitution plan key is set, the first substitution row stored under
                    // that key gives the child material's master id, and only entries whose
                    // material has that master id are counted.
                    var subsRow = demandLinkRow.OwnerContext.SubstitutionDataObjects[demandLinkRow.OwnerContext.BatchSubsSupplyMaterialPlanKey]
                        .Values.FirstOrDefault<DynamicObject>();
                    sqlBuilder.AppendFormat(@" and t3.FMASTERID = {0} 
", ((TreeEntity)subsRow).MATERIALIDCHILD.MsterID);
                }
                sqlBuilder.AppendFormat(@" group by t1.fid 
");
                //3、获取优先级更低的预留记录ID和明细数量
                using (var reader = DBUtils.ExecuteReader(ctx, sqlBuilder.ToString()))
                {
                    while (reader.Read())
                    {
                        // The query groups by fid, so each header id appears once and Add does not
                        // collide.
                        dicReserveLinkCountData.Add(Convert.ToInt64(reader["fid"]), Convert.ToInt64(reader["fcount"]));
                    }
                }
                // With no qualifying header, the empty list is returned and the using block drops
                // the temp table scope.
                if (dicReserveLinkCountData.Count == 0)
                {
                    return results;
                }
            }

            // 4、比较明细数量是否一致
            var dicFid = new Dictionary<long, long>();
            // The second query counts all entries of each candidate header, with no supply or
            // material filter, passing the ids as an integer table parameter expanded by
            // fn_StrSplit.
            var fids = dicReserveLinkCountData.Select(c => c.Key).ToList();
            sqlBuilder.Clear();
            sqlBuilder.AppendFormat(@" select t1.fid,count(t1.fid) fcount 
", TABLE_PLN_RESERVELINK);
            sqlBuilder.AppendFormat(@" from {0} t0 
", TABLE_PLN_RESERVELINKENTRY);
            sqlBuilder.AppendFormat(@" inner join {0} t1 on t0.fid=t1.fid 
", TABLE_PLN_RESERVELINK);
            sqlBuilder.AppendFormat(@" inner join table(fn_StrSplit(@FID,',',1)) t2 on t2.FID=t1.fid ");
            sqlBuilder.AppendFormat(@" group by t1.fid 
");
            using (var reader = DBUtils.ExecuteReader(ctx, sqlBuilder.ToString(), new List<SqlParam> { new SqlParam("@FID", KDDbType.udt_inttable, fids.Distinct().ToArray()) }))
            {
                while (reader.Read())
                {
                    dicFid.Add(Convert.ToInt64(reader["fid"]), Convert.ToInt64(reader["fcount"]));

                }
            }
            var tempFids = new List<long>();
            // A header is kept only when its filtered count equals its total count, that is, when
            // every entry of that reservation matched the demand's supplies (and material, if
            // filtered). Example: header 1001 with 3 entries and 3 matches is kept, header 1002
            // with 3 entries and 2 matches is dropped, and a header absent from dicFid is dropped.
            foreach (KeyValuePair<long, long> p in dicReserveLinkCountData)
            {
                foreach (KeyValuePair<long, long> j in dicFid)
                {
                    if (p.Key == j.Key)
                    {
                        if (p.Value != j.Value)
                        {
                            //明细数量不一致时则不替换 赋值预留，避免需求和供给的物料不一致（应只替换旧替代、新增替代未被顶替的情况）
                            break;
                        }
                        tempFids.Add(p.Key);
                        break;
                    }
                }
            }
            // If no header matched fully, nothing can be grabbed and the empty list is returned.
            if (tempFids.Count == 0)
            {
                return results;
            }
            // 5、sql执行获取预留关系数据
            sqlBuilder.Clear();
            // The third query reads every entry of the kept headers with quantity, priorities and
            // source, demand and supply keys. These aliases are the names that GrabMrpReserveLink
            // and CreateSupplySplitRow read.
            sqlBuilder.AppendFormat(@" select t0.fid as Id,t0.fbaseqty as BaseQty,t0.fentryid as entryId ");
            sqlBuilder.AppendFormat(@"        ,t1.fdemandformid as DemandFormId,t1.fdemandinterid as DemandInterId ");
            sqlBuilder.AppendFormat(@"        ,t1.fdemandentryid as DemandEntryId,t1.fdemandbillno as DemandBillNo ");
            sqlBuilder.AppendFormat(@"        ,t1.fsrcformid as SrcFormId,t1.fsrcinterid as SrcInterId ");
            sqlBuilder.AppendFormat(@"        ,t1.fsrcentryid as SrcEntryId,t1.fsrcbillno as SrcBillNo ");
            sqlBuilder.AppendFormat(@"        ,t0.fsupplyformid as SupplyFormId,t0.fsupplyinterid as SupplyInterId ");
            sqlBuilder.AppendFormat(@"        ,t0.fsupplyentryid as SupplyEntryId,t0.fsupplybillno as SupplyBillNo ");
            sqlBuilder.AppendFormat(@"        ,t1.fpriority as DemandPriority,t0.fsupplypriority as SupplyPriority ");
            sqlBuilder.AppendFormat(@" from {0} t0 
", TABLE_PLN_RESERVELINKENTRY);
            sqlBuilder.AppendFormat(@" inner join {0} t1 on t0.fid=t1.fid  
", TABLE_PLN_RESERVELINK);
            sqlBuilder.AppendFormat(@" inner join table(fn_StrSplit(@FID,',',1)) t2 on t2.FID=t1.fid ");
            var results1 = DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), null, null, CommandType.Text, new SqlParam("@FID", KDDbType.udt_inttable, tempFids.Distinct().ToArray()));
            // 1、收集预留源单，并过滤掉需求为空的预留
            var srcFormIds = new HashSet<string>();

            // The loop runs backwards so RemoveAt does not skip rows. Source keys in the form
            // "form|inter|entry" are collected for every row with a non-blank source form before
            // the blank-demand check, so keys of rows removed just after are collected too.
            for (int i = results1.Count - 1; i >= 0; i--)
            {
                var row = results1[i];
                var srcFormId = row.GetDynamicValue<string>("SrcFormId", null);
                var srcInterId = row.GetDynamicValue<string>("SrcInterId", null);
                var srcEntryId = row.GetDynamicValue<string>("SrcEntryId", null);
                var srcKey = string.Format("{0}|{1}|{2}", srcFormId, srcInterId, srcEntryId);
                if (!srcFormId.IsNullOrEmptyOrWhiteSpace())
                {
                    srcFormIds.Add(srcKey);
                }

                // 这个判断不能去掉 tempFids中存在需求ID为空的情况暂不开放该处的调整 可能会影响新增替代预留未正常生成的问题
                var demandFormId = row.GetDynamicValue<string>("DemandFormId", null);
                if (demandFormId.IsNullOrEmptyOrWhiteSpace())
                {
                    results1.RemoveAt(i);
                }
            }

            // The replaced-demand check runs only when there are source keys and rows left to
            // filter.
            if (!ListUtils.IsEmpty(srcFormIds) && !ListUtils.IsEmpty(results1))
            {
                // 创建供给预留源单内码临时表
                var op = new SessionScope();
                using (op)
                {
                    keyFieldString = @"(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                    // A new session scope creates a fresh temp table under the same name and fills
                    // it with the collected source keys.
                    var tempTable2 = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_RESERVEQUERY", keyFieldString);

                    var keyTable2 = IxbeNo.MFG.App.AppServiceContext.Utils.CreateReserveMemTable(tempTable2);
                    foreach (var varSrcFormId in srcFormIds)
                    {
                        // Each stored key is split back on '|' into its form, inter id and entry
                        // id columns.
                        var vs = varSrcFormId.Split('|');
                        var row = keyTable2.NewRow();
                        row["FFormId"] = vs[0];
                        row["FInterId"] = vs[1];
                        row["FEntryId"] = vs[2];
                        keyTable2.Rows.Add(row);
                    }
                    DBUtils.BulkInserts(ctx, keyTable2);
                    DbUtils.BuildTemplateTableIndexSql(ctx, tempTable2, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");

                    // 2、SQL查询需求预留行中预留源单在预留源单临时表中的数据，如果有则说明需求被替代了
                    sqlBuilder.Clear();
                    // This query finds reservation headers that share a source key with the
                    // candidates but have a blank or null demand form. Their keys are gathered
                    // into the reused set, which is cleared first so that afterwards it holds only
                    // those matches.
                    sqlBuilder.AppendLine(" SELECT T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID ");
                    sqlBuilder.AppendFormat(" FROM {0} T0 ", TABLE_PLN_RESERVELINK).AppendLine();
                    sqlBuilder.AppendFormat(" INNER JOIN {0} T2 ON T0.FSRCFORMID=T2.FFORMID AND T0.FSRCINTERID=T2.FINTERID AND T0.FSRCENTRYID=T2.FENTRYID ", tempTable2); ;
                    sqlBuilder.AppendLine(" WHERE (T0.FDEMANDFORMID=' ' OR T0.FDEMANDFORMID IS NULL) ");
                    srcFormIds.Clear();

                    using (var reader = DBUtils.ExecuteReader(ctx, sqlBuilder.ToString()))
                    {
                        while (reader.Read())
                        {
                            var srcFormId = Convert.ToString(reader["FSRCFORMID"]);
                            if (!srcFormId.IsNullOrEmptyOrWhiteSpace())
                            {
                                var srcInterId = Convert.ToString(reader["FSRCINTERID"]);
                                var srcEntryId = Convert.ToString(reader["FSRCENTRYID"]);
                                var varSrcFormId = string.Format("{0}|{1}|{2}", srcFormId, srcInterId, srcEntryId);
                                srcFormIds.Add(varSrcFormId);
                            }
                        }
                    }
                }

                // Candidate rows whose source key is in that set are removed, again iterating
                // backwards; rows without a source form are always kept.
                if (!ListUtils.IsEmpty(srcFormIds))
                {
                    // 3、若存在则说明需求被替代，这个供给应被排除在预留之外
                    for (int i = results1.Count - 1; i >= 0; i--)
                    {
                        var row = results1[i];

                        var srcFormId = row.GetDynamicValue<string>("SrcFormId", null);
                        if (!srcFormId.IsNullOrEmptyOrWhiteSpace())
                        {
                            var srcInterId = row.GetDynamicValue<string>("SrcInterId", null);
                            var srcEntryId = row.GetDynamicValue<string>("SrcEntryId", null);
                            var variableKey = string.Format("{0}|{1}|{2}", srcFormId, srcInterId, srcEntryId);
                            if (srcFormIds.Contains(variableKey))
                            {
                                results1.RemoveAt(i);
                            }
                        }
                    }
                }
            }

            // The remaining candidate rows are returned, and the list may be empty after the
            // filters.
            return results1;
        }

        #region IReserveServiceInBusinessFlow 成员

        /// <summary>
        /// 生成替代方案的需求预留数据
        /// </summary>
        /// <param name="ctx">会话上下文</param>
        /// <param name="mrpDemandContext">Mrp需求上下文</param>
        /// <param name="subsBomEntityData">替代方案物料行数据</param>
        /// <param name="serviceProvider">服务提供者</param>
        /// <returns>预留调整数据</returns>
        public IOperationResult BuildSubsManualReserveLinkData(Context ctx, MrpDemandContext mrpDemandContext, TreeEntity subsBomEntityData, IExtendServiceProvider serviceProvider)
        {
            // The interface member forwards to the overload that takes an OperateOption, passing a
            // freshly created one.
            return this.BuildSubsManualReserveLinkData(ctx, mrpDemandContext, subsBomEntityData, OperateOption.Create(), serviceProvider);
        }
        #endregion

    }
}
