/*
 * Serves an MRP order query in three steps: it finds the demand rows tied to a compute run,
 * attaches the newest compute run and its number to each demand, and builds the query's result
 * entries. GetComputeIdByDemandInfo changes the given demand objects in place. Callers then send
 * entries carrying ComputeId and MrpBillNo to GetMRPOrderDSQuery, which groups them by ComputeId.
 * For each group it runs a builder pipeline in a fixed order on one shared option object, while
 * reporting progress to a task record. GetRLSupplyTreeDatas runs a shorter pipeline of the same
 * kind with a different builder type.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery
{
    public class MRPOrderDSQueryService : IMRPOrderDSQueryService
    {
        /// <summary>
        /// 根据需求计算编号获取需求类型，需求ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeId"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetDemandInfoByComputeId(Context ctx, string demandFormId, string computeId)
        {
            // A blank form id or compute id returns an empty list instead of querying, so callers
            // never get null here.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandFormId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                return new List<DynamicObject>();
            }
            string strSql = " SELECT TDD.FRELATIONINTERID, TDD.FRELATIONENTRYID FROM T_MRP_DEMANDDATA TDD"
                            + " WHERE TDD.FCOMPUTEID=@ComputeId AND TDD.FRELATIONFORMID=@DemandFormId ";
            List<SqlParam> ps = new List<SqlParam>();
            // Both values are passed as parameters rather than joined into the SQL text.
            ps.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, computeId));
            ps.Add(new SqlParam("@DemandFormId", KDDbType.AnsiString, demandFormId));
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, ps.ToArray());
        }

        /// <summary>
        /// 获取需求计算编号，需求类型，需求ID，源单编号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandInfos"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetComputeIdByDemandInfo(Context ctx, IEnumerable<DynamicObject> demandInfos)
        {
            if (ListUtils.IsEmpty(demandInfos))
            {
                return demandInfos;
            }

            // The three columns are stored as strings so that they can match the string-typed
            // where expressions bound below.
            DataTable tmpTable = new DataTable();
            tmpTable.Columns.Add("FRELATIONFORMID", typeof(string));
            tmpTable.Columns.Add("FRELATIONINTERID", typeof(string));
            tmpTable.Columns.Add("FRELATIONENTRYID", typeof(string));
            foreach (var item in demandInfos)
            {
                var entryId = item.GetDynamicValue<long>("RelationEntryId");
                // An entry id of 0 becomes a single space, for a demand with no entry level. The
                // lookup key built later uses the same placeholder, so both sides match.
                string relationEntryId = entryId == 0 ? " " : entryId.ToString();
                DataRow row = tmpTable.NewRow();
                row["FRELATIONFORMID"] = item.GetDynamicValue<String>("RelationFormId_Id");
                row["FRELATIONINTERID"] = item.GetDynamicValue<Int64>("RelationInterId");
                row["FRELATIONENTRYID"] = relationEntryId;
                tmpTable.Rows.Add(row);
            }

            string strSql = " T0.FCOMPUTEID, T1.FNUMBER, T1.FCREATEDATE, T0.FRELATIONFORMID, T0.FRELATIONINTERID, T0.FRELATIONENTRYID ";

            // The batch query joins the temporary rows to T_MRP_DEMANDDATA (alias T0) on all three
            // relation columns.
            BatchSqlParam bParam = new BatchSqlParam("T_MRP_DEMANDDATA", tmpTable, "");
            bParam.TableAliases = "T0";
            // Only compute runs whose log row has FSTATUS '3' and FISSIMUMRP '0' are returned.
            // Runs with other values never supply a ComputeId.
            bParam.AddJoinExpression(" INNER JOIN T_PLN_MRPLOG T1 ON T0.FCOMPUTEID= T1.FCOMPUTEID AND T1.FSTATUS='3' AND T1.FISSIMUMRP='0' ");
            bParam.AddWhereExpression("FRELATIONFORMID", KDDbType.String, "FRELATIONFORMID", "T0");
            bParam.AddWhereExpression("FRELATIONINTERID", KDDbType.String, "FRELATIONINTERID", "T0");
            bParam.AddWhereExpression("FRELATIONENTRYID", KDDbType.String, "FRELATIONENTRYID", "T0");

            // One demand can appear in several compute runs, so the rows are grouped below under a
            // key of form id, inter id and entry id joined by '|'. For example, inter id 1001 with
            // entry id 0 gives "FORMID|1001| ".
            DynamicObjectCollection dyCol = DBUtils.ExecuteDynamicObject(ctx, bParam, strSql, "");
            // 字典对象结构为, key:关联订单ID，E.g RelationFormId?RelationInterId?relationEntryId value:列表结果集
            var resultDict = dyCol.GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FRELATIONFORMID"),
                g.GetDynamicValue<string>("FRELATIONINTERID"), g.GetDynamicValue<string>("FRELATIONENTRYID"))).ToDictionary(d => d.Key);

            foreach (var item in demandInfos)
            {
                var entryId = item.GetDynamicValue<long>("RelationEntryId");
                string relationEntryId = entryId == 0 ? " " : entryId.ToString();
                // This key must be built exactly as the group key above, with the same space
                // placeholder. Otherwise the lookup misses and the item keeps its old values.
                var key = string.Format("{0}|{1}|{2}", item.GetDynamicValue<String>("RelationFormId_Id"), item.GetDynamicValue<Int64>("RelationInterId"), relationEntryId);
                if (resultDict.TryGetValue(key, out var g))
                {
                    // When several runs match, the one with the latest FCREATEDATE wins.
                    var data = g.OrderByDescending(o => o.GetDynamicValue<DateTime>("FCREATEDATE")).FirstOrDefault();
                    item.SetDynamicObjectItemValue("ComputeId", data.GetDynamicValue<string>("FCOMPUTEID"));
                    item.SetDynamicObjectItemValue("MrpBillNo", data.GetDynamicValue<string>("FNUMBER"));
                }
            }

            // The same sequence is returned with matched items filled in. Unmatched items keep
            // their earlier ComputeId and MrpBillNo.
            return demandInfos;
        }

        public IOperationResult GetMRPOrderDSQuery(Context ctx, MRPOrderDSQueryOption mrpOdsqOption, string taskId)
        {
            IOperationResult returnResult;

            // With no selected entries, an empty result is returned and the task progress is not
            // touched.
            if (ListUtils.IsEmpty(mrpOdsqOption.SelOrderEntrys))
            {
                return new OperationResult();
            }

            var taskProgressService = AppServiceContext.GetService<ITaskProgressService>();
            var taskProgress = taskProgressService.GetTaskProgress(ctx, taskId);
            // A missing task record is replaced by a local item, so progress updates still run but
            // are not stored anywhere.
            if (taskProgress == null)
            {
                taskProgress = new TaskProgressItem();
            }

            try
            {
                returnResult = new OperationResult();

                List<DynamicObject> odEntrys = new List<DynamicObject>();

                // Each distinct ComputeId becomes one pass through the builder.
                List<IGrouping<string, DynamicObject>> sel_entryIds = mrpOdsqOption.SelOrderEntrys.GroupBy(g => g.GetDynamicValue<string>("ComputeId")).ToList();

                // The builder is resolved by type name and created through CreateInstanceByApm,
                // not constructed directly.
                Type entryBuildActionType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry.BuildDataAction,IxbeNo.MFG.PLN.App.Core");

                var builder = MFGCommonUtil.CreateInstanceByApm<IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry.BuildDataAction>(entryBuildActionType);

                int num = 1;
                // Integer division means 4 groups give 22, and progress then reads 11, 22, 33, 44.
                // More than 90 groups give 0, and progress stays at 0 until the final 99.
                int batchProgress = 90 / sel_entryIds.Count;

                foreach (IGrouping<string, DynamicObject> item in sel_entryIds)
                {
                    taskProgress.ProgressValue = batchProgress / 2 * num;
                    string progressMsgDetail = string.Format("{0}/{1}", num++, sel_entryIds.Count);

                    // MrpBillNo is read from the first entry of the group only.
                    var mrpBillNo = item.First().GetDynamicValue<string>("MrpBillNo");
                    var buildOption = new IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry.BuildDataOption(item.Key,
                        item.ToList());
                    taskProgress.Message = ResManager.LoadKDString("正在获取数据。。。", "0151515153517000019733",
                        SubSystemType.MFG) + progressMsgDetail;
                    builder.GetRLDatas(ctx, buildOption);
                    // If no RL data is found for a group, every later step is skipped and that
                    // group adds no entries.
                    if (!ListUtils.IsEmpty(buildOption.RlInfos))
                    {
                        taskProgress.Message = ResManager.LoadKDString("正在更新过程数据。。。", "0151515153517000019734",
                            SubSystemType.MFG) + progressMsgDetail;
                        builder.GetHsPoRoIds(ctx, buildOption);
                        builder.UpdateParentInfos(ctx, buildOption);
                        builder.UpdateSupplyInfos(ctx, buildOption);

                        // 生成异常文本
                        builder.FillExceptionMsg(ctx, buildOption);
                        //数据分组
                        builder.BuildInfoGroups(ctx, buildOption);

                        //计算及处理数据
                        taskProgress.Message = ResManager.LoadKDString("正在构建结果数据。。。", "0151515153517000019735",
                            SubSystemType.MFG) + progressMsgDetail;
                        // The steps before this point fill buildOption in sequence. From here on
                        // the work operates on buildOption.OdEntrys, so the order of calls must be
                        // kept.
                        builder.BuildODEntrys(ctx, buildOption);

                        #region [单独创建]
                        builder.UpdateOtherQty(ctx, buildOption.OdEntrys);
                        #endregion   

                        builder.UpdateEntryBomLevel(ctx, buildOption);

                        builder.UpdateDetailSeqs(ctx, buildOption);

                        //处理单据类型
                        taskProgress.Message = ResManager.LoadKDString("正在处理临时数据。。。", "0151515153517000019736",
                            SubSystemType.MFG) + progressMsgDetail;
                        builder.LoadDetailBillProperty(ctx, buildOption);

                        // Entries from all groups are gathered into one list, which becomes
                        // FuncResult.
                        odEntrys.AddRange(buildOption.OdEntrys);
                    }
                }
                returnResult.FuncResult = odEntrys;
            }
            catch (Exception ex)
            {
                // Any failure discards the entries built so far and returns one failed
                // OperateResult. Its message holds both the exception text and its stack trace.
                returnResult = new OperationResult();
                returnResult.OperateResult.Add(new OperateResult());
                returnResult.OperateResult[0].Name = "MFG_PLN_MRPDDGXCX_GetMRPOrderDSQuery";
                returnResult.OperateResult[0].SuccessStatus = false;
                returnResult.OperateResult[0].Message = ex.Message + ex.StackTrace;
                taskProgress.Result = returnResult;
            }
            // This runs after success and after failure alike, so the task always ends at 99 with
            // the final result attached.
            taskProgress.ProgressValue = 99;
            taskProgress.Result = returnResult;
            return returnResult;
        }

        public List<DynamicObject> GetRLSupplyTreeDatas(Context ctx, List<DynamicObject> selEntrys)
        {
            var resultEntrys = new List<DynamicObject>();
            if (ListUtils.IsEmpty(selEntrys))
            {
                return resultEntrys;
            }

            // As with the order query, the supply-tree builder is resolved by type name and
            // created through CreateInstanceByApm.
            var entryType =
                TypesContainer.GetOrRegister(
                    "IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.SupplyTree.BuildRLSupplyTree," +
                    "IxbeNo.MFG.PLN.App.Core");
            var builder =
                MFGCommonUtil.CreateInstanceByApm<IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.SupplyTree.BuildRLSupplyTree>(entryType);

            var option = new IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.SupplyTree.RLSupplyTreeOption(selEntrys);

            //获取数据
            builder.GetRLDatas(ctx, option);

            // An empty selection or missing RL data gives an empty list, never null.
            if (ListUtils.IsEmpty(option.RlInfos))
            {
                return resultEntrys;
            }

            //数据分组
            builder.BuildInfoGroups(ctx, option);

            //计算及处理数据
            builder.BuildODEntrys(ctx, option);
            // Only the entries built by BuildODEntrys are returned. No bill property or sequence
            // steps run on this path.
            resultEntrys = option.OdEntrys;
            return resultEntrys;
        }
    }
}
