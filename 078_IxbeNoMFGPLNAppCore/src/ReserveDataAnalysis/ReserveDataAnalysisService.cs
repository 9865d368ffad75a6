/*
 * Analyses, clears and repairs reserve-link data held in the header table T_PLN_RESERVELINK and
 * its entry table T_PLN_RESERVELINKENTRY. Analysis runs five logic units in a fixed sequence. All
 * five share the same ReserveDataAnalysisOption and OperateOption, and the method returns whatever
 * the option has gathered in RDAResuls. Clearing and repairing read caller-selected rows from the
 * OperateOption variable ReserveExceptDatas and turn them into header ids (FID) and entry ids
 * (FENTRYID). They delete or update rows by those ids through array parameters, then call
 * ClearReserveInvalidData to drop orphaned rows and write one operation log entry. The three
 * task-driven methods report progress on a task item found through the optional TaskId variable
 * and turn exceptions from their main work into a failed OperationResult instead of rethrowing.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.LogicUnit;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis
{
    /// <summary>
    /// 预留数据分析服务
    /// </summary>
    public class ReserveDataAnalysisService : IReserveDataAnalysisService
    {
        /// <summary>
        /// 获取预留异常数据
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="rdaOption">预留分析参数</param>
        /// <param name="option">OperateOption-OperateOption</param>
        /// <returns>IOperationResult-IOperationResult</returns>
        public IOperationResult GetReserveExceptData(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // Replaced by a failure result in the catch block; either way FuncResult and the task
            // item's Result are filled in after the try/catch.
            IOperationResult result = new OperationResult();

            // 获取任务ID
            string taskId = string.Empty;
            // With a TaskId variable the progress item comes from the task progress service, so
            // the messages and values set below belong to that task; without one a fresh item is
            // used that is not registered with the service here.
            TaskProgressItem taskItem = option.TryGetVariableValue("TaskId", out taskId) ? AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId) : new TaskProgressItem();
            // Progress runs 10, then +20, +20, +30, +10, reaching 90 when every step succeeds; it
            // is set to 99 after the try block in all cases.
            taskItem.ProgressValue = 10;
            try
            {
                taskItem.Message = ResManager.LoadKDString("正在初始化数据。。。", "0151515153517000019732", SubSystemType.MFG);

                // 1.获取数据
                taskItem.Message = ResManager.LoadKDString("正在获取数据。。。", "0151515153517000019733", SubSystemType.MFG);
                // Each logic unit receives the same rdaOption and option objects; the results read
                // at the end come from rdaOption.RDAResuls.
                GetDataLogicUnit getLogic = new GetDataLogicUnit();
                getLogic.OnExecute(ctx, rdaOption, option);
                taskItem.ProgressValue += 20;

                // 2.更新公式
                taskItem.Message = ResManager.LoadKDString("正在更新过程数据。。。", "0151515153517000019734", SubSystemType.MFG);
                UpdateDataLogicUnit updateLogic = new UpdateDataLogicUnit();
                updateLogic.OnExecute(ctx, rdaOption, option);
                taskItem.ProgressValue += 20;

                // 3.构建数据
                taskItem.Message = ResManager.LoadKDString("正在构建结果数据。。。", "0151515153517000019735", SubSystemType.MFG);
                BuildEntryLogicUnit buildLogic = new BuildEntryLogicUnit();
                // Building the result entries has no progress increment of its own; its share is
                // counted in the +30 after the update step.
                buildLogic.OnExecute(ctx, rdaOption, option);

                // 4.更新数据
                UpdateEntryLogicUnit updateResultLogic = new UpdateEntryLogicUnit();
                updateResultLogic.OnExecute(ctx, rdaOption, option);
                taskItem.ProgressValue += 30;

                // 5.清除数据
                taskItem.Message = ResManager.LoadKDString("正在处理临时数据。。。", "0151515153517000019736", SubSystemType.MFG);
                // Temporary data is cleared only on the success path; an exception in an earlier
                // step jumps to the catch block and this unit does not run.
                ClearDataLogicUnit clearLogic = new ClearDataLogicUnit();
                clearLogic.OnExecute(ctx, rdaOption, option);
                taskItem.ProgressValue += 10;
            }
            catch (Exception err)
            {
                // The failure result holds one OperateResult whose Message joins the exception
                // message and stack trace, with IsSuccess false.
                result = new OperationResult();
                // 执行退出
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_PLN_YLSJFX_GetReserveExceptData";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = err.Message + err.StackTrace;
                taskItem.Result = result;
            }

            // Runs after success or failure, so a failed run also ends at 99 and still returns
            // whatever rdaOption.RDAResuls holds at that point.
            taskItem.ProgressValue = 99;
            result.FuncResult = rdaOption.RDAResuls;
            taskItem.Result = result;
            return result;
        }

        /// <summary>
        /// 清除预留异常数据
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="option">OperateOption-OpertOption</param>
        /// <returns>IOperationResult-IOperationResult</returns>
        public IOperationResult ClearReserveExceptData(Context ctx, OperateOption option)
        {
            // Returned untouched when ReserveExceptDatas is empty, before the task item gets any
            // message or result.
            IOperationResult result = new OperationResult();

            // 获取任务ID
            string msg = string.Empty;
            string woql = string.Empty;
            string taskId = string.Empty;
            TaskProgressItem taskItem = option.TryGetVariableValue("TaskId", out taskId) ? AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId) : new TaskProgressItem();

            // Rows selected for clearing; each carries DSType (D for demand, S for supply) and its
            // header or entry ids, either directly or in a Detail collection.
            List<DynamicObject> dataList = option.GetVariableValue<List<DynamicObject>>("ReserveExceptDatas");
            if (ListUtils.IsEmpty(dataList))
            {
                return result;
            }

            try
            {
                result = new OperationResult();
                // rlIds collects header ids (FID) that delete whole reserves; rleIds collects
                // entry ids (FENTRYID) that delete single entries.
                List<long> rlIds = new List<long>();
                List<long> rleIds = new List<long>();

                // 判断是否存在分录信息
                DynamicProperty detail = null;
                // Only the first row's type is checked, so every row in the list is read as either
                // having Detail or not.
                bool hasEntry = dataList.First().DynamicObjectType.Properties.TryGetValue("Detail", out detail);

                foreach (DynamicObject dataInfo in dataList)
                {
                    string dsType = dataInfo.GetDynamicValue<string>("DSType", null);// 数据类型

                    // Demand rows (D) collect header ids from Detail when present. Without Detail,
                    // a row that shows an allocation gives its entry id, and a row without one gives
                    // its header id. Rows of any other DSType are ignored.
                    if (StringUtils.EqualsIgnoreCase(dsType, "D"))
                    {// 业务需求
                        if (hasEntry)
                        {
                            DynamicObjectCollection detailEntitys = dataInfo.GetDynamicValue<DynamicObjectCollection>("Detail", null);
                            foreach (DynamicObject entityInfo in detailEntitys)
                            {
                                long rlId = entityInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                                rlIds.Add(rlId);
                            }
                        }
                        else
                        {
                            long rleId = dataInfo.GetDynamicValue<long>("ReserveLinkEntryId", 0);
                            if (rleId > 0)
                            {
                                rleIds.Add(rleId);
                            }
                            else
                            {
                                long rlId = dataInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                                rlIds.Add(rlId);
                            }
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(dsType, "S"))
                    {// 预留供给
                        // Supply rows always give entry ids, either every ReserveLinkEntryId in
                        // Detail or the row's own one. Example: a D row with ReserveLinkEntryId 0
                        // and ReserveLinkId 5 plus an S row with entry 7 give rlIds [5] and rleIds
                        // [7].
                        if (hasEntry)
                        {
                            DynamicObjectCollection detailEntitys = dataInfo.GetDynamicValue<DynamicObjectCollection>("Detail", null);
                            foreach (DynamicObject entityInfo in detailEntitys)
                            {
                                long rleId = entityInfo.GetDynamicValue<long>("ReserveLinkEntryId", 0);
                                rleIds.Add(rleId);
                            }
                        }
                        else
                        {
                            long rleId = dataInfo.GetDynamicValue<long>("ReserveLinkEntryId", 0);
                            rleIds.Add(rleId);
                        }
                    }
                }


                // 移除
                if (!ListUtils.IsEmpty(rlIds))
                {
                    taskItem.Message = ResManager.LoadKDString("正在修复预留表头数据。。。", "0151515153517000019737", SubSystemType.MFG);
                    // Duplicates are dropped before binding, so ids [5, 5, 9] become [5, 9].
                    // GetSqlWithCardinality gives a table expression over the @RLIds array whose
                    // FID column the EXISTS subquery matches against the header FID.
                    long[] rlIdArr = rlIds.Distinct().ToArray();
                    woql = StringUtils.GetSqlWithCardinality(rlIdArr.Length, "@RLIds", 1, true);

                    // Only header rows are deleted here; their entries are left without a header
                    // and are removed by ClearReserveInvalidData further down.
                    msg = string.Format($" DELETE FROM T_PLN_RESERVELINK WHERE EXISTS (SELECT 1 FROM {woql} TT WHERE TT.FID=T_PLN_RESERVELINK.FID) ");
                    List<SqlParam> paramRL = new List<SqlParam>();
                    paramRL.Add(new SqlParam("@RLIds", KDDbType.Int64Array, rlIdArr));
                    AppServiceContext.DBService.Execute(ctx, msg, paramRL);
                    taskItem.ProgressValue += 20;
                }

                if (!ListUtils.IsEmpty(rleIds))
                {
                    taskItem.Message = ResManager.LoadKDString("正在修复预留表体数据。。。", "0151515153517000019738", SubSystemType.MFG);
                    long[] rleIdArr = rleIds.Distinct().ToArray();
                    woql = StringUtils.GetSqlWithCardinality(rleIdArr.Length, "@RLEIds", 1, true);

                    // Entry ids are matched against FENTRYID, not FID, so only the listed entry
                    // rows go; a header left with no entries is removed later by
                    // ClearReserveInvalidData.
                    msg = string.Format($" DELETE FROM T_PLN_RESERVELINKENTRY WHERE EXISTS (SELECT 1 FROM {woql} TT WHERE TT.FID=T_PLN_RESERVELINKENTRY.FENTRYID) ");
                    List<SqlParam> paramRLE = new List<SqlParam>();
                    paramRLE.Add(new SqlParam("@RLEIds", KDDbType.Int64Array, rleIdArr));
                    AppServiceContext.DBService.Execute(ctx, msg, paramRLE);
                    taskItem.ProgressValue += 20;
                }

                // 移除无效预留
                ClearReserveInvalidData(ctx, option);

                // 移除不符合主预留条件的销售订单预留
                AppServiceContext.GetService<IReserveLinkService>().DeleteNullDemandAndSOCloseLink(ctx, null);
                //记录日志
                ReserveCheckWriteLog(ctx,1);

                // Progress is fixed at 90 on success no matter how many of the two +20 delete
                // steps ran.
                taskItem.ProgressValue = 90;
                return result;
            }
            catch (Exception err)
            {
                // The failure path replaces the result object; deletes already executed above are
                // not undone in this method.
                result = new OperationResult();
                // 执行退出
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_PLN_YLGXSJFX_ClearReserveExceptData";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = err.Message + err.StackTrace;
                taskItem.Result = result;
            }

            taskItem.Result = result;
            return result;
        }

        /// <summary>
        /// 清除无效预留数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="option">Option</param>
        public void ClearReserveInvalidData(Context ctx, OperateOption option)
        {
            // 移除类型不是预留类型数据
            string msg = string.Format($" DELETE FROM T_PLN_RESERVELINK WHERE FFORMID<>'PLN_RESERVELINK' ");
            // The three deletes depend on their order. Removing non-reserve headers first lets the
            // next statement treat their entries as orphans, and the last statement then drops
            // headers left without entries.
            AppServiceContext.DBService.Execute(ctx, msg);

            // 移除预留没有分录的数据
            msg = string.Format($" DELETE FROM T_PLN_RESERVELINKENTRY WHERE FID IS NOT NULL AND FID NOT IN (SELECT FID FROM T_PLN_RESERVELINK) ");
            // Entries with a NULL FID are kept. Every other entry whose header no longer exists is
            // deleted, including those orphaned by the explicit header deletes in the clear and
            // repair paths.
            AppServiceContext.DBService.Execute(ctx, msg);

            // 移除预留头没有分录的数据
            msg = string.Format($" DELETE FROM T_PLN_RESERVELINK WHERE FID NOT IN (SELECT DISTINCT FID FROM T_PLN_RESERVELINKENTRY WHERE FID IS NOT NULL) ");
            // The subquery filters out NULL FIDs because NOT IN against a set containing NULL
            // matches no rows, which would make this delete do nothing.
            AppServiceContext.DBService.Execute(ctx, msg);
        }

        /// <summary>
        /// 修复预留异常数据
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="option">OperateOption-OpertOption</param>
        /// <returns>IOperationResult-IOperationResult</returns>
        public IOperationResult RepairReserveExceptData(Context ctx, OperateOption option)
        {
            // Returned untouched when ReserveExceptDatas is empty, as in ClearReserveExceptData.
            IOperationResult result = new OperationResult();

            // 获取任务ID
            string msg = string.Empty;
            string woql = string.Empty;
            string taskId = string.Empty;
            TaskProgressItem taskItem = option.TryGetVariableValue("TaskId", out taskId) ? AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId) : new TaskProgressItem();

            // Also used as a working list: demand rows that cannot be repaired are removed from it
            // below.
            List<DynamicObject> dataList = option.GetVariableValue<List<DynamicObject>>("ReserveExceptDatas");
            if (ListUtils.IsEmpty(dataList))
            {
                return result;
            }

            try
            {
                result = new OperationResult();
                List<long> rlIds = new List<long>();
                List<long> rleIds = new List<long>();
                // eRlIds holds header ids to check for repair, and repairDataList holds the demand
                // rows that supplied them.
                List<long> eRlIds = new List<long>();
                List<DynamicObject> repairDataList = new List<DynamicObject>();
                // dtRl holds a header id and a target quantity for each demand repair, and dtRle
                // holds an entry id and a quantity for each supply repair; both feed batch updates
                // that match on these id columns.
                DataTable dtRl = new DataTable();
                dtRl.Columns.Add(new DataColumn("FRLID", typeof(long)));
                dtRl.Columns.Add(new DataColumn("FRESERVEQTY", typeof(decimal)));


                DataTable dtRle = new DataTable();
                dtRle.Columns.Add(new DataColumn("FRLEID", typeof(long)));
                dtRle.Columns.Add(new DataColumn("FRESERVEQTY", typeof(decimal)));

                // 判断是否存在分录信息
                DynamicProperty detail = null;
                // Only the first row decides whether Detail is read, as in ClearReserveExceptData.
                bool hasEntry = dataList.First().DynamicObjectType.Properties.TryGetValue("Detail", out detail);
                taskItem.Message = ResManager.LoadKDString("正在检查可修复预留数据。。。", "0151515153517000019739", SubSystemType.MFG);
                foreach (DynamicObject dataInfo in dataList)
                {
                    string dsType = dataInfo.GetDynamicValue<string>("DSType", null);// 数据类型

                    // BusinessQty picks the path for each row: zero or negative deletes the
                    // reserve, positive rewrites its reserve quantity to this value.
                    decimal busiQty = dataInfo.GetDynamicValue<decimal>("BusinessQty", 0);
                    decimal reserveQty = dataInfo.GetDynamicValue<decimal>("ReserveQty", 0);
                    if (StringUtils.EqualsIgnoreCase(dsType, "D"))
                    {// 业务需求

                        // Demand rows collect header ids from Detail or from the row itself. With
                        // BusinessQty <= 0 the ids go to rlIds for deletion; otherwise they go to
                        // eRlIds and the row is kept for the repair step.
                        List<long> tempIds = new List<long>();
                        if (hasEntry)
                        {
                            DynamicObjectCollection detailEntitys = dataInfo.GetDynamicValue<DynamicObjectCollection>("Detail", null);
                            foreach (DynamicObject entityInfo in detailEntitys)
                            {
                                long rlId = entityInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                                tempIds.Add(rlId);
                            }
                        }
                        else
                        {
                            long rlId = dataInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                            tempIds.Add(rlId);
                        }
                        if (busiQty <= 0)
                        {
                            rlIds.AddRange(tempIds);
                        }
                        else
                        {
                            eRlIds.AddRange(tempIds);
                            repairDataList.Add(dataInfo);
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(dsType, "S"))
                    {// 预留供给
                        // A HashSet drops duplicate entry ids within one row. Example: BusinessQty
                        // 8 with Detail entries 11, 11, 12 gives dtRle rows (11, 8) and (12, 8).
                        HashSet<long> tempIds = new HashSet<long>();
                        if (hasEntry)
                        {
                            DynamicObjectCollection detailEntitys = dataInfo.GetDynamicValue<DynamicObjectCollection>("Detail", null);
                            foreach (DynamicObject entityInfo in detailEntitys)
                            {
                                long rleId = entityInfo.GetDynamicValue<long>("ReserveLinkEntryId", 0);
                                tempIds.Add(rleId);
                            }
                        }
                        else
                        {
                            long rleId = dataInfo.GetDynamicValue<long>("ReserveLinkEntryId", 0);
                            tempIds.Add(rleId);
                        }
                        if (busiQty <= 0)
                        {
                            rleIds.AddRange(tempIds);
                        }
                        else
                        {
                            foreach (long id in tempIds)
                            {
                                DataRow drRle = dtRle.NewRow();
                                drRle.BeginEdit();
                                drRle["FRLEID"] = id;
                                drRle["FRESERVEQTY"] = busiQty;
                                drRle.EndEdit();

                                dtRle.Rows.Add(drRle);
                            }
                        }
                    }
                }
                //修复数据
                if (!ListUtils.IsEmpty(eRlIds))
                {
                    // Distinct header ids of the repair candidates are bound as the @RLIds array.
                    long[] rlIdArr = eRlIds.Distinct().ToArray();
                    woql = StringUtils.GetSqlWithCardinality(rlIdArr.Length, "@RLIds", 1, true);

                    // Joins each candidate header to its entries and keeps only headers with
                    // exactly one entry, so a single quantity can be written to both header and
                    // entry. Example: header 5 with one entry is returned; header 6 with two
                    // entries is not.
                    msg = string.Format($" SELECT T0.FID FROM T_PLN_RESERVELINK T0" +
                        $" INNER JOIN T_PLN_RESERVELINKENTRY T1 ON T1.FID=T0.FID" +
                        $" INNER JOIN {woql} TT ON TT.FID=T0.FID GROUP BY T0.FID HAVING COUNT(1)=1 ");
                    List<SqlParam> paramRL = new List<SqlParam>();
                    paramRL.Add(new SqlParam("@RLIds", KDDbType.Int64Array, rlIdArr));

                    DynamicObjectCollection heads = AppServiceContext.DBService.ExecuteDynamicObject(ctx, msg, null, null, System.Data.CommandType.Text, paramRL.ToArray());
                    HashSet<long> headIds = new HashSet<long>(heads.Select(s => s.GetDynamicValue<long>("FID", 0)));

                    foreach (DynamicObject repairInfo in repairDataList)
                    {
                        // The header id is read from the demand row itself, not from Detail.
                        long rlId = repairInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                        // Rows whose header has zero entries or more than one are dropped from
                        // dataList and get no update.
                        if (!headIds.Contains(rlId))
                        {
                            dataList.Remove(repairInfo);
                            continue;
                        }
                        decimal busiQty = repairInfo.GetDynamicValue<decimal>("BusinessQty", 0);
                        DataRow drRl = dtRl.NewRow();
                        drRl.BeginEdit();
                        drRl["FRLID"] = rlId;
                        drRl["FRESERVEQTY"] = busiQty;
                        drRl.EndEdit();

                        dtRl.Rows.Add(drRl);
                    }
                }

                if (dtRl.Rows.Count > 0)
                {
                    // The batch update pairs dtRl's FRESERVEQTY column with the header column
                    // FBASEDEMANDQTY and matches rows where FRLID equals the header FID, with the
                    // table aliased TRL.
                    BatchSqlParam sqlRl = new BatchSqlParam("T_PLN_RESERVELINK", dtRl);
                    sqlRl.TableAliases = "TRL";
                    sqlRl.AddSetExpression("FRESERVEQTY", KDDbType.Decimal, "FBASEDEMANDQTY");
                    sqlRl.AddWhereExpression("FRLID", KDDbType.Int64, "FID", "TRL");
                    DBUtils.BatchUpdate(ctx, sqlRl);

                    // Same DataTable against the entry table, pairing FRESERVEQTY with FBASEQTY
                    // and matching FRLID to the entry's FID; every id in dtRl passed the
                    // single-entry check, so each id meets one entry row.
                    BatchSqlParam sqlRle = new BatchSqlParam("T_PLN_RESERVELINKENTRY", dtRl);
                    sqlRle.TableAliases = "TRLE";
                    sqlRle.AddSetExpression("FRESERVEQTY", KDDbType.Decimal, "FBASEQTY");
                    sqlRle.AddWhereExpression("FRLID", KDDbType.Int64, "FID", "TRLE");
                    DBUtils.BatchUpdate(ctx, sqlRle);
                }

                // 移除
                if (!ListUtils.IsEmpty(rlIds))
                {
                    taskItem.Message = ResManager.LoadKDString("正在修复预留表头数据。。。", "0151515153517000019737", SubSystemType.MFG);
                    // Deletes demand reserves with BusinessQty <= 0, header rows first and then
                    // their entries, both using the same @RLIds parameter list and table
                    // expression.
                    long[] rlIdArr = rlIds.Distinct().ToArray();
                    woql = StringUtils.GetSqlWithCardinality(rlIdArr.Length, "@RLIds", 1, true);

                    msg = string.Format($" DELETE FROM T_PLN_RESERVELINK WHERE EXISTS (SELECT 1 FROM {woql} TT WHERE TT.FID=T_PLN_RESERVELINK.FID) ");
                    List<SqlParam> paramRL = new List<SqlParam>();
                    paramRL.Add(new SqlParam("@RLIds", KDDbType.Int64Array, rlIdArr));
                    AppServiceContext.DBService.Execute(ctx, msg, paramRL);
                    taskItem.ProgressValue += 20;

                    // Entries are matched on FID here, so every entry under a deleted header is
                    // removed directly instead of waiting for ClearReserveInvalidData.
                    msg = string.Format($" DELETE FROM T_PLN_RESERVELINKENTRY WHERE EXISTS (SELECT 1 FROM {woql} TT WHERE TT.FID=T_PLN_RESERVELINKENTRY.FID) ");
                    AppServiceContext.DBService.Execute(ctx, msg, paramRL);
                    taskItem.ProgressValue += 20;
                }

                if (!ListUtils.IsEmpty(rleIds))
                {
                    taskItem.Message = ResManager.LoadKDString("正在修复预留表体数据。。。", "0151515153517000019738", SubSystemType.MFG);
                    long[] rleIdArr = rleIds.Distinct().ToArray();
                    woql = StringUtils.GetSqlWithCardinality(rleIdArr.Length, "@RLEIds", 1, true);

                    // Supply reserves with BusinessQty <= 0 lose only the listed entries, matched
                    // by FENTRYID.
                    msg = string.Format($" DELETE FROM T_PLN_RESERVELINKENTRY WHERE EXISTS (SELECT 1 FROM {woql} TT WHERE TT.FID=T_PLN_RESERVELINKENTRY.FENTRYID) ");
                    List<SqlParam> paramRLE = new List<SqlParam>();
                    paramRLE.Add(new SqlParam("@RLEIds", KDDbType.Int64Array, rleIdArr));
                    AppServiceContext.DBService.Execute(ctx, msg, paramRLE);
                    taskItem.ProgressValue += 20;
                }
                // Supply repairs pair dtRle's FRESERVEQTY with FBASEQTY on the entry where FRLEID
                // equals FENTRYID; this runs after the deletes above.
                if (dtRle.Rows.Count > 0)
                {
                    BatchSqlParam sqlRle = new BatchSqlParam("T_PLN_RESERVELINKENTRY", dtRle);
                    sqlRle.TableAliases = "TRLE";
                    sqlRle.AddSetExpression("FRESERVEQTY", KDDbType.Decimal, "FBASEQTY");
                    sqlRle.AddWhereExpression("FRLEID", KDDbType.Int64, "FENTRYID", "TRLE");
                    DBUtils.BatchUpdate(ctx, sqlRle);
                }

                //修复完成清除无效数据
                ClearReserveInvalidData(ctx, option);
                //记录日志
                ReserveCheckWriteLog(ctx,2);

                // On success progress is set to 90, after the orphan cleanup and the log entry
                // above have run.
                taskItem.ProgressValue = 90;
                return result;
            }
            catch (Exception err)
            {
                // The failure path replaces the result object; deletes and updates already
                // executed are not undone in this method.
                result = new OperationResult();
                // 执行退出
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_PLN_YLGXSJFX_RepairReserveExceptData";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = err.Message + err.StackTrace;
                taskItem.Result = result;
            }

            taskItem.Result = result;
            return result;
        }
        /// <summary>
        /// 预留数据检查日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseType"></param>
        private void ReserveCheckWriteLog(Context ctx, int releaseType)
        {
            // Writes one operation log entry under object type PLN_RESERVELINK and subsystem PLN.
            ILogService srv = ServiceFactory.GetLogService(ctx);
            string operateName = ResManager.LoadKDString("预留数据检查", "0151515153522030041897", SubSystemType.MFG);
            // releaseType 1, passed by ClearReserveExceptData, selects the release wording; any
            // other value, such as the 2 passed by RepairReserveExceptData, selects the repair
            // wording.
            string relaeseHeader = releaseType == 1 ? ResManager.LoadKDString("释放", "0151515153522030041898", SubSystemType.MFG) : ResManager.LoadKDString("修复", "0151515153522030041899", SubSystemType.MFG);
            string releaseEnd = ResManager.LoadKDString("完成", "0151515153512030041340", SubSystemType.MFG);
            // The description is the operation name, the release or repair word and the completion
            // word joined with no separators.
            string description = string.Format($"{operateName}{relaeseHeader}{releaseEnd}");
            LogObject logObj = new LogObject()
            {
                pkValue = "",
                Description = description,
                OperateName = operateName,
                ObjectTypeId = "PLN_RESERVELINK",//预留主表
                SubSystemId = "PLN", //计划
                Environment = OperatingEnvironment.Service //操作环境
            };
            // Reached only at the end of a successful clear or repair, after
            // ClearReserveInvalidData has run.
            srv.WriteLog(ctx, logObj);
        }
    }
}
