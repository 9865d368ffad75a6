/*
 * Computes low-level codes for materials from BOM relations by building one database script,
 * running it under a per-database lock, and switching to a nesting (loop) check when the level
 * loop does not settle. GenerateLowestBomCode creates ten session temp tables and fills the
 * substitute, BOM and item data in separate batches that run at once. It then assembles the main
 * script from declared SQL variables, the level loop and two result branches, replaces the
 * variable placeholders, and passes it to BomCodeRunControlWithMrpInSameDb. A positive BOM level
 * read back from the item temp table makes the caller build and run the nesting check script and
 * gather loop rows into the returned collection. A static per-database timestamp lets a call
 * within one minute of a settled run skip the script.
 */
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckAction;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckDetailAction;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.SubStitute;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
namespace LowestBomCodeImpl
{
    /// <summary>
    /// Holds no instance state. Temp table names travel in a dictionary keyed by logical names such
    /// as "#BOM", and SQL variables travel in a SqlVarDefStatement whose items are looked up by
    /// name. Every key and variable name used below must therefore be one of those created in
    /// GenerateAllTmpTableName and GenerateLowestCode_InitVariable, or the indexer throws. The only
    /// state shared between calls is the static dctBomCodeSucessTime.
    /// </summary>
    public class LowestBomCodeFactoryBase
    {
        /// <summary>
        /// 生成低位码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lowestBomCodeOption">低位码参数</param>
        /// <returns></returns>
        public DynamicObjectCollection GenerateLowestBomCode(Context ctx, LowestBomCodeOption lowestBomCodeOption)
        {
            #region 嵌套校验结果集
            // The collection is typed from the "FEntity" entity of the nesting-check metadata.
            // Every row added later, including the blank marker row, therefore has that entity's
            // fields. The method returns this collection even when nothing was found, so callers
            // get an empty collection rather than null.
            DynamicObjectCollection results = null;
            var nestingChckResultType = lowestBomCodeOption.NestingCheckMetaData.BusinessInfo.GetEntity("FEntity").DynamicObjectType;
            results = new DynamicObjectCollection(nestingChckResultType);
            #endregion

            //是否嵌套检查操作
            bool isCheckNestingOnly = false;
            // When the extend option has no ISCHECKNESTINGONLY entry, the flag stays false and a
            // normal run writes the low-level code results.
            if (!lowestBomCodeOption.ExtendOption.TryGetVariableValue<bool>("ISCHECKNESTINGONLY", out isCheckNestingOnly))
            {
                isCheckNestingOnly = false;//取不到给默认值
            }

            //低位码公共变量定义
            SqlVarDefStatement lowestBomCodeVariable = new SqlVarDefStatement(ctx);
            //生成低位码 临时表集合
            Dictionary<string, string> tempTableName = new Dictionary<string, string>();
            // Only the main script is collected here. The substitute and data-preparation steps
            // below execute their own SQL immediately, so they have already filled the temp tables
            // before this script runs.
            var sbSql = new StringBuilder();

            // The temp tables are created, filled, used and dropped inside this scope.
            using (var scope = new SessionScope())
            {

                #region 1:生成低位码SQL

                #region 生成和创建临时表
                //定义临时表名
                GenerateAllTmpTableName(ctx, tempTableName);
                //临时表前置SQL
                sbSql.AppendLine("/*dialect*/");

                //变量定义SQL
                sbSql.AppendLine(GenerateLowestCode_InitVariable(ctx, lowestBomCodeVariable));
                #endregion

                // The variable declarations sit before this "begin". The assignments, loop and
                // branches sit between it and the "end;" appended after the branches.
                sbSql.AppendLine("begin");

                #region 低位码变量赋值
                // Called without a bomLevel, so level starts at 0. updatecount starts at 1 and
                // updatecount_pre at 2, which lets the core loop's first test pass.
                sbSql.AppendLine(GenerateLowestCode_EvalVariable(ctx, lowestBomCodeOption, lowestBomCodeVariable));
                #endregion

                #region 替代数据处理
                // Substitute rows are grouped in memory and written to #SUBSTITUTE right away, not
                // added to sbSql. When IncludeSubstitute is false, #SUBSTITUTE and
                // #SUBSTITUTECONDITIONS keep no rows.
                if (lowestBomCodeOption.IncludeSubstitute)
                {
                    //替代数据处理
                    SetProgressInfo(ctx, lowestBomCodeOption, ResManager.LoadKDString("正在处理替代数据...", "0151515153518000017268", SubSystemType.PLN), 20);
                    GenerateLowestCodeAction_Substitute_MemByMasterId(ctx, tempTableName);
                }
                #endregion
                // The progress values rise through 20, 30, 50, 80, 85 and 98 over the run. The 80
                // and 85 steps appear only when nesting is checked.
                SetProgressInfo(ctx, lowestBomCodeOption, ResManager.LoadKDString("正在处理物料数据...", "0151515153518000017269", SubSystemType.PLN), 30);
                // Runs now as its own batch, so #BOM and #ITEMS already hold data when the indexes
                // are built on the next line.
                RunGenerateLowestCodeAction_DataReady(ctx, tempTableName, lowestBomCodeVariable);

                //创建完数据插入完临时表后重新生成索引和分析
                GenerateTmpTblIndex(ctx, tempTableName);
                // The analyze calls go into the script, so on non-SQL Server databases statistics
                // are refreshed when the script starts, after the indexes exist. On SQL Server
                // this appends nothing.
                sbSql.AppendLine(GetAnalyzeTableSql(ctx, tempTableName));

                #region 初始化固定值变量及优先级/替代运算
                SetProgressInfo(ctx, lowestBomCodeOption, ResManager.LoadKDString("正在进行低位码运算...", "015095000003005", SubSystemType.PLN), 50);
                //低位码核心运算逻辑
                sbSql.AppendLine(GenerateLowestCodeAction_GenerateCore(ctx, tempTableName, lowestBomCodeVariable));

                //需要支持选择检查环路仅输出检查信息的量if
                sbSql.Append(new SqlIfStatement(ctx,
                    string.Format("{0}=0 ", lowestBomCodeVariable.SqlVarItemCollection["updatecount"].PlaceHolderName),
                    () =>
                    {
                        StringBuilder sbTruncate = new StringBuilder();

                        // isCheckNestingOnly is tested in C# while the text is built. Only one of
                        // the two bodies ever reaches the SQL, and the database never sees the
                        // flag.
                        if (isCheckNestingOnly)
                        {
                            //低位码仅用作检查时 不需要生成低位码结果
                            sbTruncate.AppendFormat(" SELECT   FITEM FROM {0} where FITEM=0; ", tempTableName["#TEMPITEMS"]);
                        }
                        else
                        {
                            sbTruncate.AppendLine(GenerateLowestCodeAction_Result(ctx, tempTableName, lowestBomCodeVariable));
                        }
                        return sbTruncate.ToString();
                    }));
                //存在嵌套
                sbSql.Append(new SqlIfStatement(ctx,
                    string.Format("{0}<>0 ", lowestBomCodeVariable.SqlVarItemCollection["updatecount"].PlaceHolderName),
                    () =>
                    {
                        StringBuilder sbTruncate = new StringBuilder();
                        sbTruncate.AppendLine(TruncateSqlChange(ctx, tempTableName["#TEMPITEMS"]));
                        sbTruncate.AppendFormat(" INSERT INTO {0}(FITEM) VALUES({1}); ", tempTableName["#TEMPITEMS"], lowestBomCodeVariable.SqlVarItemCollection["level"].PlaceHolderName);
                        //非SQLServer数据库, 需要手动插入分析语句
                        if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
                        {
                            // Only non-SQL Server dialects get this explicit analyze, so
                            // statistics for #TEMPITEMS reflect its new single row.
                            sbTruncate.AppendFormat(" P_BAS_ANALYZETAB('{0}'); ", tempTableName["#TEMPITEMS"]).AppendLine();
                        }
                        return sbTruncate.ToString();
                    }));



                sbSql.AppendLine("end;");

                #endregion
                #endregion

                #region 2：替换PLACEHOLDER PART
                //替换PLACEHOLDER PART
                string sLowestBomCodeSql = ReplacePlaceHolderInfo(sbSql, lowestBomCodeVariable);

                #endregion

                #region 3：执行低位码生成脚本
                // Running the script, reading the level back and updating the timestamp cache all
                // happen while holding the per-database mutex.
                int iBomLevel = BomCodeRunControlWithMrpInSameDb(ctx,
                                                sLowestBomCodeSql,
                                                lowestBomCodeOption,
                                                tempTableName);
                #endregion

                #region 4：还原参数行
                // A positive level means the loop did not settle. Zero covers both a settled run
                // and a run skipped by the one-minute cache. In both zero cases the results stay
                // empty.
                if (iBomLevel > 0)
                {

                    // Calls flagged as coming from MRP skip the loop search and get only a marker
                    // row, so the returned collection is non-empty exactly when nesting was found.
                    if (!lowestBomCodeOption.IsFromMrpCalc)
                    {
                        SetProgressInfo(ctx, lowestBomCodeOption, ResManager.LoadKDString("存在嵌套，正在检查嵌套环路...", "0151515153518000017270", SubSystemType.PLN), 80);

                        StringBuilder sbNestingcheckSql = new StringBuilder();
                        // The check script reuses the temp tables still holding this run's data.
                        // It seeds its own level variable with iBomLevel instead of 0.
                        sbNestingcheckSql.AppendLine(GetNestingCheckSQL(ctx, tempTableName, iBomLevel, lowestBomCodeOption));

                        //执行环路检测
                        AppServiceContext.DbUtils.Execute(ctx, sbNestingcheckSql.ToString(), null, 30 * 60);

                        if (lowestBomCodeOption.IsShowDetail)
                        {
                            SetProgressInfo(ctx, lowestBomCodeOption, ResManager.LoadKDString("存在嵌套，正在查找详细嵌套环路...", "0151515153518000017271", SubSystemType.PLN), 85);

                            //调用递归查找环路数据
                            CreateNesttingTreeAction detailSqlContext = new CreateNesttingTreeAction(ctx, tempTableName, iBomLevel);
                            // CreateNesttingTreeAction receives the same table map and level. The
                            // rows it reports as successful are copied into results unchanged.
                            IOperationResult reultInfo = detailSqlContext.Excute();
                            foreach (DynamicObject item in reultInfo.SuccessDataEnity)
                            {
                                results.Add(item);
                            }
                            // If the tree search yields no rows, rows are read from #RESULT
                            // instead. In detail mode the check script skips InsertResultAction,
                            // so #RESULT holds only what other steps wrote there.
                            if (ListUtils.IsEmpty(results))
                            {
                                StringBuilder simQuery = new StringBuilder();
                                // Aliases map the #RESULT columns onto the names
                                // CreateSimResultRow reads: Fitem becomes MaterialId_Id and Fsubs
                                // becomes Memo.
                                simQuery.AppendFormat("select FgroupNo as GroupNo,Fitem as MaterialId_Id,Fbom as BomId_Id,0 as SubsId_Id,Fsubs as Memo from {0}", tempTableName["#RESULT"]);

                                DynamicObjectCollection resultQuery = AppServiceContext.DBService.ExecuteDynamicObject(ctx, simQuery.ToString(), null, null, CommandType.Text);
                                foreach (var item in resultQuery)
                                {
                                    DynamicObject row = CreateSimResultRow(nestingChckResultType, item);
                                    results.Add(row);
                                }
                            }
                        }
                        else
                        {
                            // Without detail, the check script has filled #RESULT through
                            // InsertResultAction. Each row is converted by CreateSimResultRow. If
                            // #RESULT is empty, results stay empty even though iBomLevel was
                            // positive.
                            var sqlGroupQuery = string.Format("select FgroupNo as GroupNo,Fitem as MaterialId_Id,Fbom as BomId_Id,0 as SubsId_Id,Fsubs as Memo from {0}", tempTableName["#RESULT"]);
                            var dsGroup = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlGroupQuery, null, null, CommandType.Text);
                            foreach (var item in dsGroup)
                            {
                                var data = CreateSimResultRow(nestingChckResultType, item);
                                results.Add(data);
                            }
                        }
                    }
                    else
                    {
                        //低位码运算给生产用 出现此情况直接抛出结果
                        DynamicObject dataMarker = new DynamicObject(nestingChckResultType);
                        results.Add(dataMarker);
                    }
                }
                #endregion

                //删除临时表
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#SUBSTITUTECONDITIONS"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#SUBSTITUTE"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#BOM"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#ITEMS"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#ITEMINDEGREE"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#TEMPITEMS"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#TMPBOM"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#STACK"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#RESULT"]);
                DBUtils.DropSessionTemplateTable(ctx, tempTableName["#MFGFID"]);
            }
            // Reported on every normal return, including the case where the one-minute cache
            // skipped the script.
            SetProgressInfo(ctx, lowestBomCodeOption, ResManager.LoadKDString("低位码运算完成...", "0151515153518000017272", SubSystemType.PLN), 98);
            return results;
        }

        /// <summary>
        /// 低位码生成逻辑,返回bom层级数
        /// </summary>
        /// <returns></returns>
        private int BomCodeRunControlWithMrpInSameDb(Context ctx, string sLowestBomCodeSql, LowestBomCodeOption lowestBomCodeOption, Dictionary<string, string> tempTableName)
        {
            // Stays 0 when the cache skips execution, which the caller treats as "no nesting".
            int iBomLevel = 0;
            // A named Mutex is visible across processes on the same machine. Keying it by ctx.DBId
            // makes runs against one database wait for each other, while runs against different
            // databases proceed in parallel. The mutex is created without initial ownership.
            using (Mutex mutex = new Mutex(false, ctx.DBId))
            {
                try
                {
                    // WaitOne with no timeout blocks until the mutex is free.
                    if (mutex.WaitOne())
                    {
                        DateTime lastSucessTime = KDTimeZone.MinSystemDateTime;
                        // The cache only holds databases whose last run settled. For example, a
                        // settled run at time t followed by a call at t+45s gives 0.75 minutes,
                        // which is within 1, so the script is skipped. A call at t+90s gives 1.5
                        // minutes and runs the script.
                        if (dctBomCodeSucessTime.TryGetValue(ctx.DBId, out lastSucessTime))
                        {
                            //该账套上次生成低位码成功的时间距离单据发生时间在1分钟之内，不用重复生成低位码
                            if (AppServiceContext.GetSysDate(ctx).Subtract(lastSucessTime).TotalMinutes <= 1)
                            {
                                // Returning inside try still passes through finally, so the mutex
                                // is released. The caller has already loaded its temp tables, but
                                // the script never runs and 0 is returned.
                                return iBomLevel;
                            }
                        }

                        //执行低位码生成脚本

                        AppServiceContext.DbUtils.Execute(ctx, sLowestBomCodeSql, null, 30 * 60);

                        #region 判断是否有返回结果
                        // The nonzero-updatecount branch leaves the level as the row read here.
                        // ExecuteScalar is given 0 as its default value.
                        string sql = string.Format(" SELECT TOP 1 FITEM FROM {0}", tempTableName["#TEMPITEMS"]);
                        iBomLevel = AppServiceContext.DbUtils.ExecuteScalar<int>(ctx, sql, 0);
                        bool isCheckOnly = false;
                        if (iBomLevel > 0)
                        {
                            // A positive level removes the timestamp, so the next call for this
                            // database always runs the script again.
                            dctBomCodeSucessTime.TryRemove(ctx.DBId, out lastSucessTime);
                        }
                        else if (!(lowestBomCodeOption.ExtendOption.TryGetVariableValue<bool>("ISCHECKNESTINGONLY", out isCheckOnly) && isCheckOnly))
                        {
                            DateTime curDate = AppServiceContext.GetSysDate(ctx);
                            // AddOrUpdate inserts the current system date for a new key. For an
                            // existing key, the lambda replaces the old value with the same date.
                            dctBomCodeSucessTime.AddOrUpdate(ctx.DBId, curDate, (string k, DateTime v) =>
                            {
                                //修改记录 存在则更新
                                v = curDate;
                                return v;
                            });
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The mutex is released on normal completion, on the early cache return, and
                    // when an exception propagates.
                    mutex.ReleaseMutex();
                }
            }
            return iBomLevel;
        }

        /// <summary>
        /// 创造检查结果数据
        /// </summary>
        /// <param name="simResultType"></param>
        /// <param name="simQuery"></param>
        /// <returns></returns>
        private DynamicObject CreateSimResultRow(DynamicObjectType simResultType, DynamicObject simQuery)
        {
            // Builds a nesting-result row from one #RESULT query row. The item id is stored as
            // ParentMasterId_Id and the substitute text (Memo) as Subsid. Each row gets a fresh
            // GUID as ROWID and an empty PARENTROWID, making it a top-level, non-expanding,
            // non-nesting entry with SonMasterId_Id 0. The query's SubsId_Id column is not copied.
            var row = new DynamicObject(simResultType);
            row["ParentMasterId_Id"] = simQuery["MaterialId_Id"];
            row["GroupNo"] = simQuery["GroupNo"];
            row["ROWID"] = Guid.NewGuid().ToString();
            row["PARENTROWID"] = string.Empty;
            row["ROWEXPANDTYPE"] = 0;
            row["IsNestting"] = false;
            row["SonMasterId_Id"] = 0;
            row["BomId_Id"] = simQuery["BomId_Id"];
            row["Subsid"] = simQuery["Memo"];
            return row;
        }
        //生成低位码处理进度
        private void SetProgressInfo(Context ctx, LowestBomCodeOption lowestBomCodeOption, string message, int progressValue)
        {
            // Without a task id, no progress service is looked up or called, so plain runs only
            // compute.
            if (string.IsNullOrWhiteSpace(lowestBomCodeOption.LBomCoudeTaskId))
            {
                return;
            }
            ITaskProgressService tprogress = AppServiceContext.GetService<ITaskProgressService>();
            tprogress.SetTaskProgressMessage(ctx, lowestBomCodeOption.LBomCoudeTaskId, message);
            tprogress.SetTaskProgressValue(ctx, lowestBomCodeOption.LBomCoudeTaskId, progressValue);
        }

        /// <summary>
        /// 获取嵌套验证SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <param name="bomLevel"></param>
        /// <returns></returns>
        protected string GetNestingCheckSQL(Context ctx, Dictionary<string, string> tempTableName, int bomLevel, LowestBomCodeOption lowestBomCodeOption)
        {
            // Builds a complete second script but does not execute it. It has its own variable
            // set, the same declarations, a level seeded with bomLevel, the data preparation, the
            // checking loop and an optional result insert. Placeholders are replaced at the end
            // just as for the main script.
            StringBuilder sbSql = new StringBuilder();
            //低位码公共变量定义
            SqlVarDefStatement lowestBomCodeVariable = new SqlVarDefStatement(ctx);

            //临时表前置SQL
            sbSql.AppendLine("/*dialect*/");

            //变量定义SQL
            sbSql.AppendLine(GenerateLowestCode_InitVariable(ctx, lowestBomCodeVariable));
            sbSql.AppendLine("begin");
            // Passing bomLevel here is the only difference from the main script's assignments.
            // Every other variable gets the same starting value.
            sbSql.AppendLine(GenerateLowestCode_EvalVariable(ctx, lowestBomCodeOption, lowestBomCodeVariable, bomLevel));

            StringBuilder sbEvalPart = new StringBuilder();
            sbEvalPart.AppendLine(NestingCheckAction_DataReady(ctx, tempTableName, lowestBomCodeVariable));

            sbEvalPart.AppendLine(NestingCheckAction_CheckCore(ctx, tempTableName, lowestBomCodeVariable));

            //结果集返回条件语句块
            sbEvalPart.AppendLine(new SqlIfStatement(ctx,
                    string.Format("{0}=0", lowestBomCodeVariable.SqlVarItemCollection["isShowDetail"].VarName),
                    () =>
                    {
                        var tmpSql = new StringBuilder();
                        tmpSql.AppendLine(InsertResultAction(ctx, tempTableName, lowestBomCodeVariable));
                        return tmpSql.ToString();
                    }).ToSqlString());


            sbSql.Append(sbEvalPart.ToString());

            sbSql.AppendLine("end;");

            //替换PLACEHOLDER PART
            string sLowestBomCodeSql = ReplacePlaceHolderInfo(sbSql, lowestBomCodeVariable);

            return sLowestBomCodeSql;
        }

        #region Fuctions
        /// <summary>
        /// 初始化低位码变量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lowestBomCodeVariable">变量集合</param>
        /// <returns></returns>
        protected string GenerateLowestCode_InitVariable(Context ctx, SqlVarDefStatement lowestBomCodeVariable)
        {
            // Produces the declaration text for the loop and check scripts. Every action that
            // receives this collection finds its variables by the names added here.
            StringBuilder sbVariableInit = new StringBuilder();

            //重新构造低位码变量
            lowestBomCodeVariable.SqlVarItemCollection.Clear();

            //while存在标识
            SqlVarItem tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "whileExists", DbType = System.Data.DbType.Int32 };
            // whileExists is never assigned in GenerateLowestCode_EvalVariable. The nesting check
            // sets it through WhileOrIfConditionAction before its loop tests it.
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //while不存在标识
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "whileNotExists", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);

            //是否显示详细环路
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "isShowDetail", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);

            //当前循环bom的层数
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "level", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //本次循环更新数量
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "updatecount", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);


            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "updatecount_pre", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);

            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "GROUPNO", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "FLAG", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);

            //栈最大值
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "stackCount", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);

            //栈标记
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "stackflag", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);

            //前一个父项
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "lastitem", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //前一个物料master
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "lastmasterid", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //前一个替代料group
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "lastsubsgroup", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);


            //下一个父项
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "nextitem", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //下一个物料master
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "nextmasterid", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //下一个bom
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "nextbom", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //下一个替代料ID
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "nextsubs", DbType = System.Data.DbType.String };
            // nextsubs is the only string variable. All 18 others are Int32.
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);
            //下一个替代料group
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "nextsubsgroup", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);


            //当前循环替代分组
            tmpSqlVar = new SqlVarItem(ctx.DatabaseType) { Name = "group", DbType = System.Data.DbType.Int32 };
            lowestBomCodeVariable.SqlVarItemCollection.Add(tmpSqlVar);

            // Each SqlVarItem was built with ctx.DatabaseType, so the declarations are rendered in
            // that database's dialect.
            sbVariableInit.AppendLine(lowestBomCodeVariable.ToSqlString());
            return sbVariableInit.ToString();
        }

        /// <summary>
        /// Emits one set statement per variable except whileExists and whileNotExists. bomLevel
        /// defaults to 0 for generation; the nesting check passes the level found by the main run.
        /// </summary>
        protected string GenerateLowestCode_EvalVariable(Context ctx, LowestBomCodeOption lowestBomCodeOption, SqlVarDefStatement lowestBomCodeVariable, int bomLevel = 0)
        {
            StringBuilder sbVariableInit = new StringBuilder();
            //是否显示详细环路
            var tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["isShowDetail"].VarName;
            // The flag becomes 1 or 0 from IsShowDetail. The nesting script tests it to decide
            // whether to fill #RESULT.
            tmpSqlStatement.Value = lowestBomCodeOption.IsShowDetail ? "1" : "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //初始BOM层数
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["level"].VarName;
            tmpSqlStatement.Value = string.Format("{0}", bomLevel);
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //本次更新数量
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["updatecount"].VarName;
            // updatecount = 1 and updatecount_pre = 2 make the core while test true on the first
            // pass: 2 > 1, level 0 < 50, and 1 > 0.
            tmpSqlStatement.Value = "1";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["updatecount_pre"].VarName;
            tmpSqlStatement.Value = "2";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["GROUPNO"].VarName;
            tmpSqlStatement.Value = "1";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["FLAG"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //初始栈的最大值
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["stackCount"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //栈标记
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["stackflag"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());


            //前一个父项
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["lastitem"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //前一个物料master
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["lastmasterid"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //前一个替代料group
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["lastsubsgroup"].VarName;
            // -1 marks "no group", matching the -1 defaults of FGROUP in #SUBSTITUTE and of the
            // group columns in #TEMPITEMS and #TMPBOM.
            tmpSqlStatement.Value = "-1";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //下一个父项"nextitem"
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["nextitem"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //下一个物料"nextmasterid"
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["nextmasterid"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //下一个bom"nextbom"
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["nextbom"].VarName;
            tmpSqlStatement.Value = "0";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //下一个替代料ID"nextsubs"
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["nextsubs"].VarName;
            // The value is a quoted SQL literal because nextsubs is declared as a string.
            tmpSqlStatement.Value = "''";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //下一个替代料group"nextsubsgroup"
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["nextsubsgroup"].VarName;
            tmpSqlStatement.Value = "-1";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            //当前循环替代分组
            tmpSqlStatement = new SqlVarEvalStatement(ctx);
            tmpSqlStatement.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set;
            tmpSqlStatement.VarName = lowestBomCodeVariable.SqlVarItemCollection["group"].VarName;
            // The current substitute group starts at 1, while the last and next group variables
            // start at -1.
            tmpSqlStatement.Value = "1";
            sbVariableInit.AppendLine(tmpSqlStatement.ToSqlString());

            return sbVariableInit.ToString();
        }

        /// <summary>
        /// 低位码运算相关临时表创建
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected List<string> GenerateLowestCode_CreateTable(Context ctx, Dictionary<string, string> tempTableName)
        {
            List<string> tempSql = new List<string>();

            //替代关系临时表创建
            var subsTempSql = GenerateLowestCodeAction_Substitute_CreateTable(ctx, tempTableName);
            foreach (string itemSql in subsTempSql)
            {
                StringBuilder sbTmpTable = new StringBuilder();
                sbTmpTable.AppendLine("/*dialect*/");
                sbTmpTable.AppendLine(itemSql);
                tempSql.Add(sbTmpTable.ToString());
            }

            //单据行表建表语句          
            var commSqlTmpTable = GenerateLowestCodeAction_CreateTable(ctx, tempTableName);
            foreach (string itemSql in commSqlTmpTable)
            {
                StringBuilder sbTmpTable = new StringBuilder();
                sbTmpTable.AppendLine("/*dialect*/");
                sbTmpTable.AppendLine(itemSql);
                tempSql.Add(sbTmpTable.ToString());
            }

            //嵌套验证临时表
            var nestingCheckTempSql = NestingCheckAction_CreateTable(ctx, tempTableName);
            foreach (string item in nestingCheckTempSql)
            {
                StringBuilder sbNestingTmpTable = new StringBuilder();
                sbNestingTmpTable.AppendLine("/*dialect*/");
                sbNestingTmpTable.AppendLine(item);
                tempSql.Add(sbNestingTmpTable.ToString());
            }

            //嵌套验证临时表
            var detailNestingCheckTempSql = DetailNestingCheckAction_CreateTable(ctx, tempTableName);
            foreach (string item in detailNestingCheckTempSql)
            {
                StringBuilder sbDetailNestingTmpTable = new StringBuilder();
                sbDetailNestingTmpTable.AppendLine("/*dialect*/");
                sbDetailNestingTmpTable.AppendLine(item);
                tempSql.Add(sbDetailNestingTmpTable.ToString());
            }

            return tempSql;
        }

        #region 替代
        /// <summary>
        /// 创建替代相关临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected List<string> GenerateLowestCodeAction_Substitute_CreateTable(Context ctx, Dictionary<string, string> tempTableName)
        {
            // One statement for #SUBSTITUTE and one for #SUBSTITUTECONDITIONS. The table map lets
            // each action resolve its real table name.
            var result = new List<string>
            {
                 /*替代关系临时表*/
                new CreateSubStituteAction(ctx)
                {
                    TmpTableNameCollection = tempTableName
                }.ToSqlString(),
                /*替代条件匹配关系暂时表*/
                new CreateSusConditionAction(ctx)
                {
                    TmpTableNameCollection = tempTableName
                }.ToSqlString()

            };
            return result;
        }

        /// <summary>
        /// 创建替代数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected string GenerateLowestCodeAction_Substitute(Context ctx,
           Dictionary<string, string> tempTableName, SqlVarDefStatement lowestBomCodeVariable)
        {
            // Returns SQL text without executing it. The condition insert and substitute insert
            // come first, then the update. updateSubsAction is constructed first, but its SQL is
            // appended last, after both inserts.
            StringBuilder sbSgsql = new StringBuilder();

            //更新每个分组的和单据行相同的物料替代量，标记为主料
            UpdateSubStituteAction updateSubsAction = new UpdateSubStituteAction()
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection, //增加判断替代料的变量名
                TmpTableNameCollection = tempTableName
            };

            //将替代条件表的所有数据插入到替代临时表中
            sbSgsql.AppendLine(new InsertSubsConditIsApplAction(ctx)
            {
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            //将替代条件表的所有数据插入到替代临时表中
            sbSgsql.AppendLine(new InsertSubStituteAction(ctx)
            {
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            // The update action receives the variable collection, so its SQL can refer to the
            // declared variables by placeholder.
            sbSgsql.AppendLine(updateSubsAction.GetUpdateSubsSql(ctx));

            return sbSgsql.ToString();
        }

        /// <summary>
        /// Loads substitute rows into #SUBSTITUTE, reads them back, and gives every connected set
        /// of rows one FGROUP number. Rows are connected when they share a master id or a
        /// substitute id. The table is then rewritten with the new group numbers.
        /// </summary>
        protected void GenerateLowestCodeAction_Substitute_Mem(Context ctx,
          Dictionary<string, string> tempTableName)
        {
            StringBuilder sbSgsql = new StringBuilder();

            // Both inserts run now in one dialect block. Their rows must exist before the
            // read-back below.
            sbSgsql.AppendLine("/*dialect*/");
            sbSgsql.AppendLine("begin");
            //将替代条件表的所有数据插入到替代临时表中
            sbSgsql.AppendLine(new InsertSubsConditIsApplAction(ctx)
            {
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            //将替代条件表的所有数据插入到替代临时表中
            sbSgsql.AppendLine(new InsertSubStituteAction(ctx)
            {
                TmpTableNameCollection = tempTableName,
                IsUseAppend = true
            }.ToSqlString());

            //非SQLServer 提交临时表分析
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                // Non-SQL Server databases refresh statistics for #SUBSTITUTE inside the same
                // block.
                sbSgsql.AppendFormat(" P_BAS_ANALYZETAB('{0}'); ", tempTableName["#SUBSTITUTE"]).AppendLine();
            }

            sbSgsql.AppendLine("end;");

            AppServiceContext.DbUtils.Execute(ctx, sbSgsql.ToString());

            string querySubsData = string.Format("select FSUBSID,FMATERIALID,FMASTERID,FISMAIN,FGROUP from {0}", tempTableName["#SUBSTITUTE"]);

            var subsResult = AppServiceContext.DBService.ExecuteDynamicObject(ctx, querySubsData, null, null, CommandType.Text);

            // With no substitute rows, nothing is grouped or saved and #SUBSTITUTE stays empty.
            if (ListUtils.IsEmpty(subsResult))
            {
                return;
            }
            // Both lookups hold the same DynamicObject instances as subsResult. FGROUP values set
            // through them are what SaveSubsData later writes.
            Dictionary<long, IGrouping<long, DynamicObject>> dichMasterId = subsResult.GroupBy(p => Convert.ToInt64(p["FMASTERID"])).ToDictionary(d => d.Key);
            Dictionary<string, IGrouping<string, DynamicObject>> dicSubSId = subsResult.GroupBy(p => Convert.ToString(p["FSUBSID"])).ToDictionary(d => d.Key);

            //对数据进行分组处理，则说明当前物料编码和替代项不存在相同替代；
            int iGroup = 1;
            HashSet<long> hMasterId = new HashSet<long>();
            HashSet<string> hSubId = new HashSet<string>();
            // Rows are visited in query order. A new group starts when either the row's master id
            // or its substitute id is still unseen. iGroup grows even when SetRelationSusGroup
            // returns at once for an already grouped row, so group numbers can skip values.
            foreach (DynamicObject subsItem in subsResult)
            {
                long curMasterId = Convert.ToInt64(subsItem["FMASTERID"]);
                string subsId = Convert.ToString(subsItem["FSUBSID"]);
                if (!hMasterId.Contains(curMasterId) || !hSubId.Contains(subsId))
                {
                    SetRelationSusGroup(subsItem, iGroup, dichMasterId, dicSubSId, hMasterId, hSubId);
                    iGroup++;
                }
            }
            SaveSubsData(ctx, tempTableName, subsResult);
        }

        /// <summary>
        /// Same loading and saving as GenerateLowestCodeAction_Substitute_Mem, but grouping walks
        /// master ids. This is the variant GenerateLowestBomCode calls.
        /// </summary>
        protected void GenerateLowestCodeAction_Substitute_MemByMasterId(Context ctx,
        Dictionary<string, string> tempTableName)
        {
            StringBuilder sbSgsql = new StringBuilder();

            sbSgsql.AppendLine("/*dialect*/");
            sbSgsql.AppendLine("begin");
            //将替代条件表的所有数据插入到替代临时表中
            sbSgsql.AppendLine(new InsertSubsConditIsApplAction(ctx)
            {
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            //将替代条件表的所有数据插入到替代临时表中
            sbSgsql.AppendLine(new InsertSubStituteAction(ctx)
            {
                TmpTableNameCollection = tempTableName,
                IsUseAppend = true
            }.ToSqlString());

            //非SQLServer 提交临时表分析
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                sbSgsql.AppendFormat(" P_BAS_ANALYZETAB('{0}'); ", tempTableName["#SUBSTITUTE"]).AppendLine();
            }

            sbSgsql.AppendLine("end;");

            AppServiceContext.DbUtils.Execute(ctx, sbSgsql.ToString());

            string querySubsData = string.Format("select FSUBSID,FMATERIALID,FMASTERID,FISMAIN,FGROUP from {0}", tempTableName["#SUBSTITUTE"]);

            var subsResult = AppServiceContext.DBService.ExecuteDynamicObject(ctx, querySubsData, null, null, CommandType.Text);

            if (ListUtils.IsEmpty(subsResult))
            {
                return;
            }
            Dictionary<long, IGrouping<long, DynamicObject>> dichMasterId = subsResult.GroupBy(p => Convert.ToInt64(p["FMASTERID"])).ToDictionary(d => d.Key);
            Dictionary<string, IGrouping<string, DynamicObject>> dicSubSId = subsResult.GroupBy(p => Convert.ToString(p["FSUBSID"])).ToDictionary(d => d.Key);

            //对数据进行分组处理，则说明当前物料编码和替代项不存在相同替代；
            int iGroup = 1;
            HashSet<long> hMasterId = new HashSet<long>();
            // Example: rows (A,S1), (B,S1), (B,S2) and (C,S3). Key A starts group 1 and pulls in B
            // through S1, so B's (B,S2) row also gets 1. Key B is then skipped, and key C gets
            // group 3.
            foreach (var masterIdData in dichMasterId)
            {
                if (!hMasterId.Contains(masterIdData.Key))
                {
                    SetRelationSusGroupByMaster(masterIdData.Key, iGroup, hMasterId, dichMasterId, dicSubSId);
                }
                // The counter advances for every master id key, visited or not. That is why C
                // above gets 3 rather than 2.
                iGroup++;
            }
            SaveSubsData(ctx, tempTableName, subsResult);
        }

        /// <summary>
        /// Replaces the contents of #SUBSTITUTE with the in-memory rows, which now carry their new
        /// FGROUP numbers. The DataTable is named after the real temp table so the bulk insert
        /// targets it.
        /// </summary>
        private void SaveSubsData(Context ctx, Dictionary<string, string> tempTableName, DynamicObjectCollection subsResult)
        {
            //清除之前的替代数据
            AppServiceContext.DbUtils.Execute(ctx, string.Format("truncate table {0};", tempTableName["#SUBSTITUTE"]));
            //保存替代数据
            DataTable dt = new DataTable(tempTableName["#SUBSTITUTE"]);
            var matFid = new DataColumn("FSUBSID", typeof(string));
            dt.Columns.Add(matFid);
            matFid = new DataColumn("FMATERIALID", typeof(long));
            dt.Columns.Add(matFid);
            matFid = new DataColumn("FMASTERID", typeof(long));
            dt.Columns.Add(matFid);
            matFid = new DataColumn("FISMAIN", typeof(long));
            dt.Columns.Add(matFid);
            matFid = new DataColumn("FGROUP", typeof(long));
            dt.Columns.Add(matFid);
            // Values are assigned as strings. The typed DataColumn definitions convert them to
            // long for the numeric columns.
            foreach (var item in subsResult)
            {
                var dr = dt.NewRow();
                dr["FSUBSID"] = Convert.ToString(item["FSUBSID"]);
                dr["FMATERIALID"] = Convert.ToString(item["FMATERIALID"]);
                dr["FMASTERID"] = Convert.ToString(item["FMASTERID"]);
                dr["FISMAIN"] = Convert.ToString(item["FISMAIN"]);
                dr["FGROUP"] = Convert.ToString(item["FGROUP"]);
                dt.Rows.Add(dr);
                // Rows are sent in batches of 20000 to bound memory. For 45000 rows this gives
                // inserts of 20000 and 20000, with the last 5000 sent after the loop.
                if (dt.Rows.Count >= 20000)
                {
                    DBUtils.BulkInserts(ctx, dt);
                    dt.Rows.Clear();
                }
            }
            // Sends the remainder that did not fill a full batch. When the count is an exact
            // multiple of 20000 there is nothing left and no extra insert runs.
            if (dt.Rows.Count > 0)
            {
                DBUtils.BulkInserts(ctx, dt);
            }
        }

        /// <summary>
        /// Breadth-first walk over rows. It assigns one group to every still-ungrouped row
        /// reachable through a shared master id or a shared substitute id. hMasterId and hSubId
        /// persist across calls, so ids expanded for an earlier group are not expanded again.
        /// </summary>
        private void SetRelationSusGroup(DynamicObject subsItem, int group,
         Dictionary<long, IGrouping<long, DynamicObject>> dichMasterId,
         Dictionary<string, IGrouping<string, DynamicObject>> dicSubSId,
         HashSet<long> hMasterId, HashSet<string> hSubId)
        {
            int igetGroup = Convert.ToInt32(subsItem["FGROUP"]);
            // A row that already carries a group was reached by an earlier walk, so this walk does
            // nothing.
            if (igetGroup != -1)
            {
                //该物料已被分组过
                return;
            }
            subsItem["FGROUP"] = group;
            // iRead mirrors the queue length after each step. The loop ends when the queue is
            // empty.
            int iRead = 1;
            Queue<DynamicObject> qRead = new Queue<DynamicObject>();
            qRead.Enqueue(subsItem);
            while (iRead > 0)
            {
                DynamicObject dataItem = qRead.Dequeue();
                long masterId = Convert.ToInt64(dataItem["FMASTERID"]);
                string subsId = Convert.ToString(dataItem["FSUBSID"]);
                // When both ids of a dequeued row were already expanded, it cannot reach anything
                // new.
                if (hMasterId.Contains(masterId) && hSubId.Contains(subsId))
                {
                    iRead = qRead.Count;
                    continue;
                }
                hSubId.Add(subsId);
                hMasterId.Add(masterId);
                IGrouping<long, DynamicObject> masterIdValue = null;
                if (dichMasterId.TryGetValue(masterId, out masterIdValue))
                {
                    // Rows sharing the master id join the group. A row is queued only if its
                    // substitute id has not been expanded yet.
                    foreach (var val in masterIdValue)
                    {
                        if (Convert.ToInt32(val["FGROUP"]) == -1)
                        {
                            val["FGROUP"] = group;
                            string subId = Convert.ToString(val["FSUBSID"]);
                            if (!hSubId.Contains(subId))
                            {
                                qRead.Enqueue(val);
                            }
                        }
                    }
                }
                IGrouping<string, DynamicObject> subIdValue = null;
                if (dicSubSId.TryGetValue(subsId, out subIdValue))
                {
                    // Example: rows r1(A,S1), r2(B,S1), r3(B,S2) starting at r1. S1 pulls in r2,
                    // which is queued because B is unseen. Expanding B then pulls in r3 through
                    // the master id, so all three share one group.
                    foreach (var val in subIdValue)
                    {
                        if (Convert.ToInt32(val["FGROUP"]) == -1)
                        {
                            val["FGROUP"] = group;
                            long levelMasterId = Convert.ToInt64(val["FMASTERID"]);
                            if (!hMasterId.Contains(levelMasterId))
                            {
                                qRead.Enqueue(val);
                            }
                        }
                    }
                }
                iRead = qRead.Count;
            }
        }

        /// <summary>
        /// Breadth-first walk over master ids. It assigns the group to each ungrouped row of a
        /// master and to every ungrouped row sharing that row's substitute id, then queues the
        /// masters of those rows. hMasterId is shared with the caller's loop.
        /// </summary>
        private void SetRelationSusGroupByMaster(long currentMasterId, int group,
         HashSet<long> hMasterId,
         Dictionary<long, IGrouping<long, DynamicObject>> dichMasterId,
         Dictionary<string, IGrouping<string, DynamicObject>> dicSubSId)
        {
            Queue<long> qRead = new Queue<long>();
            qRead.Enqueue(currentMasterId);
            int iRead = 1;
            while (iRead > 0)
            {
                long masterId = qRead.Dequeue();
                // A master id can be queued more than once. Only its first dequeue expands it.
                if (hMasterId.Contains(masterId))
                {
                    iRead = qRead.Count;
                    continue;
                }
                hMasterId.Add(masterId);
                IGrouping<long, DynamicObject> masterIdValue = null;
                if (dichMasterId.TryGetValue(masterId, out masterIdValue))
                {
                    foreach (DynamicObject val in masterIdValue)
                    {
                        int iGroup = Convert.ToInt32(val["FGROUP"]);
                        // Only rows still at -1 are expanded. A row grouped earlier does not lead
                        // to its substitute's other rows from here.
                        if (iGroup == -1)
                        {
                            val["FGROUP"] = group;
                            string subId = Convert.ToString(val["FSUBSID"]);
                            IGrouping<string, DynamicObject> subIdValue = null;
                            if (dicSubSId.TryGetValue(subId, out subIdValue))
                            {
                                foreach (var subVal in subIdValue)
                                {
                                    if (Convert.ToInt32(subVal["FGROUP"]) == -1)
                                    {
                                        subVal["FGROUP"] = group;
                                        long levelMasterId = Convert.ToInt64(subVal["FMASTERID"]);
                                        if (!hMasterId.Contains(levelMasterId))
                                        {
                                            // Example: S1 links A and B, and S2 links B and C.
                                            // Starting at A queues B, and expanding B queues C, so
                                            // all three masters end up in one group.
                                            qRead.Enqueue(levelMasterId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                iRead = qRead.Count;
            }
        }
        #endregion

        #region 核心计算

        /// <summary>
        /// 创建核心计算临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected List<string> GenerateLowestCodeAction_CreateTable(Context ctx, Dictionary<string, string> tempTableName)
        {
            // Returns four CREATE statements, for #BOM, #ITEMINDEGREE, #ITEMS and #TEMPITEMS. They
            // are resolved through the same table map.
            var result = new List<string>
            { /* BOM临时表*/
               new CreateBomAction(ctx)
               {
                   TmpTableNameCollection = tempTableName
               }.ToSqlString(),

                /*入度临时表*/
               new CreateItemIndegreeAction(ctx)
               {
                   TmpTableNameCollection = tempTableName
               }.ToSqlString(),

                /*物料临时表*/
               new CreateItemsAction(ctx)
               {
                   TmpTableNameCollection = tempTableName
               }.ToSqlString(),

               /*物料临时表*/
               new CreateTmpItemsAction(ctx)
               {
                   TmpTableNameCollection = tempTableName
               }.ToSqlString()
            };
            return result;
        }

        /// <summary>
        /// 低位码运算数据准备
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected string GenerateLowestCodeAction_DataReady(Context ctx,
            Dictionary<string, string> tempTableName,
            SqlVarDefStatement lowestBomCodeVariable)
        {
            // Returns the SQL that fills #BOM and then #ITEMS. Both actions receive the variable
            // collection and append their output.
            StringBuilder sbProcSql = new StringBuilder();

            sbProcSql.AppendLine(new InsertBomAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName,
                IsUseAppend = true
            }.ToSqlString());

            sbProcSql.AppendLine(new InsertItemsAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName,
                IsUseAppend = true
            }.ToSqlString());

            return sbProcSql.ToString();
        }

        protected void RunGenerateLowestCodeAction_DataReady(Context ctx,
            Dictionary<string, string> tempTableName,
            SqlVarDefStatement lowestBomCodeVariable)
        {
            StringBuilder sbProcSql = new StringBuilder();
            sbProcSql.AppendLine("/*dialect*/");
            sbProcSql.AppendLine("begin");
            sbProcSql.AppendLine(GenerateLowestCodeAction_DataReady(ctx, tempTableName, lowestBomCodeVariable));
            sbProcSql.AppendLine("end;");
            AppServiceContext.DbUtils.Execute(ctx, sbProcSql.ToString());
        }

        /// <summary>
        /// 低位码运算核心逻辑
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected string GenerateLowestCodeAction_GenerateCore(Context ctx,
            Dictionary<string, string> tempTableName,
            SqlVarDefStatement lowestBomCodeVariable)
        {
            // Builds the level loop. Each pass records updatecount_pre, runs the item updates with
            // level raised by one, then records updatecount. The loop continues while the count
            // falls, stays above 0 and level is below 50. Example: pre 120 and after 80 continues.
            // Pre 80 and after 80 stops with updatecount not 0, which leads to the nesting branch.
            // After 0 stops in the result branch.
            StringBuilder sbLowestCode = new StringBuilder();

            sbLowestCode.AppendLine(new SqlWhileStatement(ctx,
                string.Format(" ({0} > {1} and {2}<50 and {1}>0) ",
                         lowestBomCodeVariable.SqlVarItemCollection["updatecount_pre"].PlaceHolderName,
                         lowestBomCodeVariable.SqlVarItemCollection["updatecount"].PlaceHolderName,
                         lowestBomCodeVariable.SqlVarItemCollection["level"].PlaceHolderName),
                () => {

                    StringBuilder sbSqlWhile = new StringBuilder();

                    //清空临时物料表
                    sbSqlWhile.AppendLine(TruncateSqlChange(ctx, tempTableName["#TEMPITEMS"]));
                    //清空临时分组信息表
                    sbSqlWhile.AppendLine(TruncateSqlChange(ctx, tempTableName["#MFGFID"]));

                    // This value is recorded before the updates, so the loop test compares the two
                    // counts from the same pass.
                    sbSqlWhile.AppendLine(new VarSetUpdateCountAction(ctx)
                    {
                        MasterVar = "updatecount_pre",
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    //低位码增加弹性域，并新增传参的时候也要在这里增加需要用到的字段  这条SQL关系到低位码结果和优先级的准确性
                    sbSqlWhile.AppendLine(new UpdateItemsAction(ctx)
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    //低位码增加一个构建级数标识，在取低位码的时候使用第三位构建级数参与排序产出唯一低位码  构建级数必须最先判断
                    sbSqlWhile.AppendLine(new SqlVarEvalStatement(ctx)
                    {
                        SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.set,
                        VarName = lowestBomCodeVariable.SqlVarItemCollection["level"].VarName,
                        Value = string.Format("{0}+1", lowestBomCodeVariable.SqlVarItemCollection["level"].PlaceHolderName)
                    }.ToSqlString());

                    sbSqlWhile.AppendLine(new UpdateItemsByMasteridAction(ctx)
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    // UpdateItemsByMasteridAction runs both before and after the substitute
                    // update, so changes from the substitute step are spread by master id within
                    // the same pass.
                    sbSqlWhile.AppendLine(new UpdateItemsForSubsAction(ctx)
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    sbSqlWhile.AppendLine(new UpdateItemsByMasteridAction(ctx)
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    // The loop test reads this value together with updatecount_pre. After the
                    // loop, the two result branches read it to choose their path.
                    sbSqlWhile.AppendLine(new VarSetUpdateCountAction(ctx)
                    {
                        MasterVar = "updatecount",
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());
                    return sbSqlWhile.ToString();
                }).ToSqlString());

            sbLowestCode.AppendLine();
            return sbLowestCode.ToString();
        }

        /// <summary>
        /// 低位码运算结果表操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected string GenerateLowestCodeAction_Result(Context ctx,
            Dictionary<string, string> tempTableName,
            SqlVarDefStatement lowestBomCodeVariable)
        {
            // Rewrites the permanent table T_PLN_LOWESTBOMCODE. This text appears only in the
            // updatecount = 0 branch, so a run that stops unsettled, or a check-only run, leaves
            // its previous contents in place.
            StringBuilder sbProcSql = new StringBuilder();

            // The table is truncated before the update and insert, so the insert alone defines the
            // new contents.
            sbProcSql.AppendLine(TruncateSqlChange(ctx, "T_PLN_LOWESTBOMCODE"));

            sbProcSql.AppendLine(new UpdateNoBomPurLwCodeAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            sbProcSql.AppendLine(new InsertLowestBomCodeAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName,
                IsUseAppend = true
            }.ToSqlString());

            return sbProcSql.ToString();
        }

        #endregion

        #region 嵌套验证
        /// <summary>
        /// One CREATE statement, for #TMPBOM.
        /// </summary>
        protected List<string> NestingCheckAction_CreateTable(Context ctx, Dictionary<string, string> tempTableName)
        {
            var result = new List<string>
            {
                //环路根验证关系临时表
                new CreateTmpBomAction(ctx)
                {
                    TmpTableNameCollection = tempTableName
                }.ToSqlString()
            };
            return result;
        }

        /// <summary>
        /// Prepares the nesting check in a fixed order: item sequence, check roots, their children,
        /// in-degree rows, analyze, then the master-id update.
        /// </summary>
        protected string NestingCheckAction_DataReady(Context ctx, Dictionary<string, string> tempTableName, SqlVarDefStatement lowestBomCodeVariable)
        {
            StringBuilder sbProcSql = new StringBuilder();

            //清空临时物料表
            sbProcSql.AppendLine(TruncateSqlChange(ctx, tempTableName["#TEMPITEMS"]));
            //插入嵌套序列表
            sbProcSql.AppendLine(new NestingCheckAction.InsertTmpItemsAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            //创建验证根
            sbProcSql.AppendLine(new InsertTmpBomAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            //根据验证根去拆分子项
            sbProcSql.AppendLine(new InsertTmpBomChildAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            //插入嵌套序列
            sbProcSql.AppendLine(new InsertItemIndegreeAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());
            // The analyze runs after the inserts and before the master-id update. It emits nothing
            // on SQL Server.
            sbProcSql.AppendLine(GetAnalyzeTableSql(ctx, tempTableName));
            //把上层的masterid和相同替代组的替代料OR链接回写, 操作后就判断不到物料的循环依赖了
            sbProcSql.AppendLine(new UpdateItemIndegreeMasterIdAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            return sbProcSql.ToString();
        }

        /// <summary>
        /// Sets whileExists from #TMPBOM filtered by the condition below, then loops while it is
        /// above 0. If the first evaluation gives 0, the loop body never runs.
        /// </summary>
        protected string NestingCheckAction_CheckCore(Context ctx, Dictionary<string, string> tempTableName, SqlVarDefStatement lowestBomCodeVariable)
        {
            StringBuilder sbNestingCheckCore = new StringBuilder();
            //入度品都计算不出来的环路给清除
            var whileOrIfCondition = new WhileOrIfConditionAction()
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName,
                sVarname = "whileExists",
                sTableName = "#TMPBOM",
                sWhereCondition = string.Format("WHERE NOT EXISTS (SELECT 1 FROM {0} T1 INNER JOIN {1} T2 ON T1.FMASTERID=T2.FMASTERID WHERE FsonM=T1.FITEM) AND FsonGroup = -1", tempTableName["#ITEMS"], tempTableName["#ITEMINDEGREE"])
            };
            sbNestingCheckCore.AppendLine(whileOrIfCondition.GetVarEvalSql(ctx));
            sbNestingCheckCore.AppendLine(new SqlWhileStatement(ctx,
                string.Format(" {0}>0 ", lowestBomCodeVariable.SqlVarItemCollection["whileExists"].PlaceHolderName),
                () =>
                {
                    StringBuilder sbWhileContext = new StringBuilder();

                    //将上一层的结果更新
                    sbWhileContext.AppendLine(new UpdateTmpBomAction(ctx)
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    //清空临时物料表
                    sbWhileContext.AppendLine(TruncateSqlChange(ctx, tempTableName["#TEMPITEMS"]));

                    //为检验环路创建临时数据集
                    sbWhileContext.AppendLine(new InsertTmpItemsForIndegreeAction(ctx)
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    //SQLServer 不需要提交临时表分析
                    if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
                    {
                        // Non-SQL Server databases refresh #TEMPITEMS statistics before the
                        // in-degree update reads it.
                        sbWhileContext.AppendFormat(" P_BAS_ANALYZETAB('{0}'); ", tempTableName["#TEMPITEMS"]).AppendLine();
                    }
                    //再次更新每个子项的入度
                    sbWhileContext.AppendLine(new UpdateItemIndegreeAction(ctx)
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName
                    }.ToSqlString());

                    // #ITEMINDEGREE rows whose FINDEGREE is 0 and #TMPBOM rows with Fflag '3' are
                    // deleted in every pass. These deletes shrink the tables the loop condition
                    // reads.
                    sbWhileContext.AppendLine(new SqlDeleteStatement(ctx)
                    {
                        MasterTable = new SqlTableItem()
                        {
                            Name = tempTableName["#ITEMINDEGREE"],
                            AliasName = "T1",
                            IsMasterTable = true
                        },
                        WhereCondition = " where T1.FINDEGREE=0 "
                    }.ToSqlString());

                    sbWhileContext.AppendLine(new SqlDeleteStatement(ctx)
                    {
                        MasterTable = new SqlTableItem()
                        {
                            Name = tempTableName["#TMPBOM"],
                            AliasName = "T1",
                            IsMasterTable = true
                        },
                        WhereCondition = " where T1.Fflag='3' "
                    }.ToSqlString());

                    //检查是否已经算完了，如果没算完，继续算
                    whileOrIfCondition = new WhileOrIfConditionAction()
                    {
                        SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                        TmpTableNameCollection = tempTableName,
                        sVarname = "whileExists",
                        sTableName = "#TMPBOM",
                        sWhereCondition = string.Format("WHERE NOT EXISTS (SELECT 1 FROM {0} T1 INNER JOIN {1} T2 ON T1.FMASTERID=T2.FMASTERID WHERE FsonM=T1.FITEM) AND FsonGroup = -1", tempTableName["#ITEMS"], tempTableName["#ITEMINDEGREE"])
                    };
                    sbWhileContext.AppendLine(whileOrIfCondition.GetVarEvalSql(ctx));

                    return sbWhileContext.ToString();
                }).ToSqlString());
            return sbNestingCheckCore.ToString();
        }
        #endregion

        #region 环路明细
        /// <summary>
        /// 环路详情创建临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        protected List<string> DetailNestingCheckAction_CreateTable(Context ctx, Dictionary<string, string> tempTableName)
        {
            // Two CREATE statements, for #RESULT and #STACK.
            var result = new List<string>
            {
                 new CreateResultAction(ctx)
                {
                    TmpTableNameCollection = tempTableName
                }.ToSqlString(),
                  new CreateStackAction(ctx)
                {
                    TmpTableNameCollection = tempTableName
                }.ToSqlString()
            };
            return result;
        }

        /// <summary>
        /// 环路详情详细计算
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <param name="lowestBomCodeVariable"></param>
        /// <returns></returns>
        protected string DetailNestingCheckAction_CheckCore(Context ctx, Dictionary<string, string> tempTableName, SqlVarDefStatement lowestBomCodeVariable)
        {
            // Returns the SQL produced by UpdateStackAction for the given tables and variables. It
            // does not execute it.
            StringBuilder sbDetailCheckCore = new StringBuilder();
            UpdateStackAction updateStack = new UpdateStackAction()
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            };
            sbDetailCheckCore.AppendLine(updateStack.GetUpdateStackSql(ctx));
            return sbDetailCheckCore.ToString();
        }
        /// <summary>
        /// Inside a new expression the name InsertResultAction resolves to the action type, not to
        /// this method of the same name.
        /// </summary>
        protected string InsertResultAction(Context ctx, Dictionary<string, string> tempTableName, SqlVarDefStatement lowestBomCodeVariable)
        {
            StringBuilder sbProcSql = new StringBuilder();
            sbProcSql.AppendLine(new InsertResultAction(ctx)
            {
                SqlVarItemCollection = lowestBomCodeVariable.SqlVarItemCollection,
                TmpTableNameCollection = tempTableName
            }.ToSqlString());

            return sbProcSql.ToString();
        }
        #endregion

        /// <summary>
        /// 替换占位符信息
        /// </summary>
        /// <param name="sbSql"></param>
        /// <param name="lowestBomCodeVariable"></param>
        /// <returns></returns>
        private string ReplacePlaceHolderInfo(StringBuilder sbSql, SqlVarDefStatement lowestBomCodeVariable)
        {
            //替换PLACEHOLDER PART
            string sLowestBomCodeSql = sbSql.ToString();
            // Each PlaceHolderName is used as a regular-expression pattern and matched
            // case-insensitively. Replacements run in collection order, and each one is applied to
            // the text left by the previous replacement.
            foreach (var variableNameItem in lowestBomCodeVariable.SqlVarItemCollection)
            {
                sLowestBomCodeSql = System.Text.RegularExpressions.Regex.Replace(sLowestBomCodeSql,
                    variableNameItem.PlaceHolderName,
                    variableNameItem.VarName,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                                                                      System.Text.RegularExpressions.RegexOptions.Multiline |
                                                                      System.Text.RegularExpressions.RegexOptions.Compiled);
            }
            return sLowestBomCodeSql;
        }
        /// <summary>
        /// Creates the ten session tables and records each real name under a logical key. Every
        /// other method uses these keys, and GenerateLowestBomCode drops exactly these ten tables.
        /// </summary>
        private void GenerateAllTmpTableName(Context ctx, Dictionary<string, string> tempTableName)
        {
            // Dictionary.Add throws on a duplicate key, so the map is cleared before the ten keys
            // are added again.
            tempTableName.Clear();
            // FGROUP defaults to -1. The grouping walks treat -1 as "not yet grouped".
            var fieldSubs = @"(FSUBSID  varchar(36),FMATERIALID  int,FMASTERID int,FISMAIN  int,FGROUP  int default -1)";

            var subsTabInfo = @"(FSUBSID  varchar(36),FBOMID int,FREPLACEGROUP int,FISAPPLICABLEBOM int)";
            //表T_PLN_BOMRELATION临时表
            var fieldBom = @"(FfatherM  int,FsonM int,FbomID int,FsubsID varchar(36),Fflag int  default 0)";

            //表T_PLN_LOWESTBOMCODEITEMS临时表
            var fieldItems = @"(FITEM int,FMASTERID int,FWORKSHOPID int ,FLOWESTCODE int  default 0,FIRESUBFLAG int default 0,FSUBSFLAG int  default 0)";
            //验证环路用的入度表
            var fieldInDegree = @"(FITEM int,FMASTERID int,FINDEGREE int  default 0)";

            // 表ITEMS与临时表TEMPITEMS临时表
            var fieldTmpItems = @"(FITEM int ,FMASTERID int,FWORKSHOPID int,FLOWESTCODE int  default 0,FINDEGREE int,FIRESUBFLAG int  default 0,FgroupId int  default -1)";

            //表T_PLN_TEMPBOMRELATION临时表
            var fieldTmpBom = @"(FfatherM int,FfatherGroup int  default -1,FsonM int,FsonGroup int  default -1,FbomID int,FsubsID varchar(36),Fflag int  default 0)";

            //表T_PLN_LOWESTBOMCODESTACK
            var fieldStack = @"(Fitem int,Fmasterid int,Fbom int,Fsubs varchar(36),Fsubsgroup int,Fseq int)";

            //表T_PLN_LOWESTBOMCODERESULT
            var fieldResult = @"(FgroupNo int,Fitem int,Fmasterid int,Fbom int,Fsubsgroup int,Fsubs varchar(36))";
            //临时分组信息表
            var fieldVarTmpInfo = @"(FID int)";
            // CreateSessionTemplateTable returns the real name of the created table. Only that
            // returned name is used later.
            tempTableName.Add("#SUBSTITUTECONDITIONS", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_SUBSTITUTECONDITIONS", subsTabInfo));
            tempTableName.Add("#SUBSTITUTE", DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_SUBSTITUTE", fieldSubs));
            tempTableName.Add("#BOM", DBUtils.CreateSessionTemplateTable(ctx, "TM_MRP_BOMRELATION", fieldBom));
            tempTableName.Add("#ITEMS", DBUtils.CreateSessionTemplateTable(ctx, "TM_MRP_LWBOMCODEITEMS", fieldItems));
            tempTableName.Add("#ITEMINDEGREE", DBUtils.CreateSessionTemplateTable(ctx, "TM_MRP_ITEMINDEGREE", fieldInDegree));
            tempTableName.Add("#TEMPITEMS", DBUtils.CreateSessionTemplateTable(ctx, "TM_MRP_LWBOMCODETEMPITEMS", fieldTmpItems));
            tempTableName.Add("#TMPBOM", DBUtils.CreateSessionTemplateTable(ctx, "TM_MRP_TEMPBOMRELATION", fieldTmpBom));
            tempTableName.Add("#STACK", DBUtils.CreateSessionTemplateTable(ctx, "TM_MRP_LWBOMCODESTACK", fieldStack));
            tempTableName.Add("#RESULT", DBUtils.CreateSessionTemplateTable(ctx, "TM_MRP_LWBOMCODERESULT", fieldResult));

            tempTableName.Add("#MFGFID", DBUtils.CreateSessionTemplateTable(ctx, "TM_MFG_FID", fieldVarTmpInfo));
        }
        /// <summary>
        /// Builds ten indexes over nine tables, with two on #SUBSTITUTE and none on #RESULT.
        /// GenerateLowestBomCode calls this after the substitute and data-preparation batches have
        /// filled the tables.
        /// </summary>
        private void GenerateTmpTblIndex(Context ctx, Dictionary<string, string> tempTableName)
        {
            //生成索引
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#SUBSTITUTECONDITIONS"], "FBOMID,FREPLACEGROUP", "IDX_TM_SUBSCONDITIONS_FBOMID");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#SUBSTITUTE"], "FMATERIALID", "IDX_TM_SUBSTITUTE_FMATERIALID");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#SUBSTITUTE"], "FSUBSID,FGROUP", "IDX_TMPLN_SUBSTITUTE_SUBSID");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#BOM"], "FfatherM,FsonM", "IDX_TM_BOMRELATION_RELATION");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#ITEMS"], "FITEM", "IDX_TM_LWBOMCODEITEMS_FITEM");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#ITEMINDEGREE"], "FMASTERID", "IDX_TM_ITEMINDEGREE_FMASTERID");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#TEMPITEMS"], "FITEM", "IDX_TM_LWBOMCODETMPITEMS_ITEM");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#TMPBOM"], "FfatherM", "IDX_TM_TEMPBOMRELATION_FFATHER");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#STACK"], "Fmasterid", "IDX_TM_LWBOMCODESTACK_MASTERID");
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName["#MFGFID"], "FID", "IDX_TM_MFG_FID_ID");
        }

        /// <summary>
        /// 获取清空表SQL 
        /// </summary>
        private string TruncateSqlChange(Context ctx, string tableName)
        {
            // On SQL Server the result is a plain statement, for example "truncate table X;".
            string truncTableSql = string.Empty;
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                truncTableSql = string.Format("truncate table {0};", tableName);
                return truncTableSql;
            }
            // Other dialects wrap the truncate in execute immediate, because the statement is
            // placed inside a begin/end block. For table X this yields "execute immediate '
            // truncate table X';". TrimEnd removes nothing here, since this format adds no
            // semicolon.
            truncTableSql = string.Format(" truncate table {0}", tableName);
            return string.Format("execute immediate '{0}';", truncTableSql.TrimEnd(';'));
        }
        /// <summary>
        /// 获取分析SQL
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        private string GetAnalyzeTableSql(Context ctx, Dictionary<string, string> tempTableName)
        {
            // Returns an empty string on SQL Server or for an empty map. Otherwise it emits one
            // P_BAS_ANALYZETAB call per mapped table, ten calls for the map built by
            // GenerateAllTmpTableName.
            StringBuilder sbAnalyzeSql = new StringBuilder();
            //SQLServer 环境不执行此SQL
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server || ListUtils.IsEmpty(tempTableName))
            {
                return sbAnalyzeSql.ToString();
            }
            foreach (var item in tempTableName)
            {
                sbAnalyzeSql.AppendFormat(" P_BAS_ANALYZETAB('{0}'); ", item.Value).AppendLine();
            }
            return sbAnalyzeSql.ToString();
        }

        /// <summary>
        /// Process-wide map from database id to the time of the last settled, non-check-only run.
        /// It is read and written inside the per-database mutex, and its entry for a database is
        /// removed whenever a run finds nesting.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> dctBomCodeSucessTime = new ConcurrentDictionary<string, DateTime>();

        #endregion
    }
}
}
