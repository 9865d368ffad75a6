/*
 * Stages the materials of a material ABC classification group bill in a temporary table so they
 * can be paged, searched and edited, and then writes them back to T_STK_MATERIALABCGROUPMAT.
 * CreatePgTmpTable makes the table and returns its name, which every other call takes.
 * GetMaterialByPage loads a group from the stored bill on its first read and returns one page.
 * SavePageData and DeleteGroupByNo record edits, ConvertDataFormTmpTable applies them, and
 * DropTmpTable removes the table. Each row carries its state in FFlag (0 loaded or saved, 1 added,
 * 2 deleted, 3 changed) and is identified across calls by FTmpID, the temp table's primary key.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 物料工作组服务类
    /// </summary>
    public class MaterialABCGroupService : IMaterialABCGroupService
    {
        /// <summary>
        /// 分页查询工作组物料
        /// </summary>
        public DynamicObjectCollection GetMaterialByPage(Context ctx, string tbName, long billID, string groupNo, int pageSize, ref int currentPage, ref int pageCount)
        {
            DynamicObjectCollection result;
            int dataCount = 0;
            int beginIndex = 0;
            int endIndex = 0;
            // With no positive bill id nothing is loaded, and only rows already in the temp table
            // are counted and paged.
            if (billID > 0)
            {
                ReadGroupMeteralData(ctx, tbName, billID, groupNo);
            }
            // Rows flagged 2 are deleted in this session, so they are left out of the count and so
            // out of the page numbers.
            string sql = $@"
                                            SELECT COUNT(1) AS FCOUNT 
                                            FROM {tbName} 
                                            WHERE FGROUPNO=@FGROUPNO AND FFlag<>2;";
            List<SqlParam> p = new List<SqlParam>();
            p.Add(new SqlParam("@FGROUPNO", DbType.String, groupNo));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, p))
            {
                if (reader.Read())
                {
                    dataCount = DBReaderUtils.GetValue<int>(reader, "FCOUNT");
                }
            }
            // An empty group returns null rather than an empty collection, and pageCount and
            // currentPage keep the values the caller passed.
            if (dataCount < 1)
            {
                return null;
            }

            // Example: 1200 rows, pageSize 500 and currentPage 2 give pageCount 3 and the range
            // 501 to 1000.
            CalculatePage(ref pageSize, ref currentPage, ref pageCount, dataCount, out beginIndex, out endIndex);
            // Pg_Sql takes the table name and a 1-based inclusive row range; the same parameter
            // list p supplies @FGROUPNO again for the page query.
            sql = string.Format(Pg_Sql, tbName, beginIndex, endIndex);
            result = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, p.ToArray());

            return result;
        }

        /// <summary>
        /// 读取工作组指定物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbName"></param>
        /// <param name="billID">ABC分类组编号</param>
        /// <param name="groupNo">物料工作组编号</param>
        private void ReadGroupMeteralData(Context ctx, string tbName, long billID, string groupNo)
        {
            // Loads the stored rows of a group only once. The check matches any row of the group,
            // including rows flagged 2, so a group whose rows were all deleted in this session is
            // not reloaded from the stored bill.
            SqlParam[] p = new SqlParam[]
            {
                new SqlParam("@FGROUPNO",DbType.String,groupNo)
            };
            string sql = string.Format("SELECT TOP 1 1 FROM {0} WHERE FGROUPNO=@FGROUPNO", tbName);
            // The default 0 passed to ExecuteScalar is the result when no row comes back, meaning
            // the group is not yet in the temp table.
            int dataCount = DBUtils.ExecuteScalar(ctx, sql, 0, p);

            // Only the function that replaces a null maximum differs between the SQL Server and
            // Oracle forms of the insert below.
            string dbFunc = "NVL"; // ORACLE数据库NVL函数
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)//SQL数据库使用ISNULL函数
            {
                dbFunc = "ISNULL";
            }
            if (dataCount == 0)
            {                
                // Copied rows get FFlag 0 and FTmpID values that continue after the highest one in
                // the whole table, numbered in FSEQ order. With a maximum of 7 and three materials
                // they get 8, 9 and 10; an empty table starts at 1. The group number is embedded
                // with its single quotes doubled, and the bill id is written as a number.
                sql = string.Format(@"/*dialect*/
INSERT INTO {0} (FENTRYID,FID,FGROUPNO,FDETAILID,FSEQ,FMATERIALID,FMUSTSELECT,FIsCycleCount,FNOTE,FFlag,FTmpID)
SELECT G.FENTRYID,FID,FGROUPNO,FDETAILID,M.FSEQ,FMATERIALID,FMUSTSELECT,FIsCycleCount,M.FNOTE,0,
(SELECT {3}(MAX(FTmpID),0) FROM {0})+(ROW_NUMBER() OVER(ORDER BY M.FSEQ))
FROM T_STK_MATERIALABCGROUPETY G
INNER JOIN T_STK_MaterialABCGroupMat M ON G.FENTRYID=M.FENTRYID
WHERE G.FID={1} AND G.FGROUPNO='{2}'
                                    ", tbName, billID, (groupNo ?? string.Empty).Replace("'", "''"), dbFunc);
                DBUtils.Execute(ctx, sql);
            }
        }

        /// <summary>
        /// 计算分页
        /// </summary>
        /// <param name="pageSize">每页记录数量</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="pageCount">输出，总页数</param>
        /// <param name="dataCount">数据总数量</param>
        /// <param name="beginIndex">输出，查询记录开始索引</param>
        /// <param name="endIndex">输出，查询记录结束索引</param>
        private static void CalculatePage(ref int pageSize, ref int currentPage, ref int pageCount, int dataCount, out int beginIndex, out int endIndex)
        {
            // A pageSize of 0 falls back to 500, and that value is written back to the caller
            // through ref.
            if (pageSize == 0)
            {
                pageSize = 500;
            }
            // The page count rounds up: 1200 rows at 500 per page give 3 pages, and 1000 rows give
            // 2.
            pageCount = Convert.ToInt32(Math.Ceiling(dataCount * 1.0 / pageSize));            

            if (currentPage < 1)
            {
                currentPage = 1;
            }
            // A page past the end is clamped to the last one, so asking for page 5 of 3 returns
            // page 3.
            if (currentPage > pageCount)
            {
                currentPage = pageCount;
            }

            //只有一页的情况
            if (dataCount <= pageSize)
            {
                // When everything fits on one page the range is the whole set, 1 to dataCount, and
                // currentPage has already been clamped to 1.
                beginIndex = 1;
                endIndex = dataCount;
                return;
            }

            // Otherwise the range is the current page's slice, 1-based and inclusive. Page 3 at
            // 500 gives 1001 to 1500, and Seq BETWEEN returns only 1001 to 1200 when 1200 rows
            // exist.
            endIndex = currentPage * pageSize;
            beginIndex = endIndex - pageSize + 1;
        }

        /// <summary>
        /// 保存指定页数据
        /// </summary>
        public void SavePageData(Context ctx, string tbName, string groupNo, List<DynamicObject> objList)
        {
            // A null or empty list returns without touching the database.
            int listCount = (objList == null ? 0 : objList.Count());
            if (listCount < 1)
            {
                return;
            }

            // New rows continue FTmpID after the table's current maximum, which is read once
            // before the loop and is 0 for an empty table. With a maximum of 10, two added rows
            // get 11 and 12. The maximum spans all groups because FTMPID is the table's key.
            string sql = string.Format(@"SELECT MAX(FTMPID) FROM {0} ", tbName);
            int tmpId = DBUtils.ExecuteScalar(ctx, sql, 0);
            // The update text is built once and captured by each SqlObject made in the loop; sql
            // is reassigned for the delete only after the loop ends.
            sql = string.Format(@"UPDATE {0} SET FMATERIALID = @FMATERIALID, FMUSTSELECT = @FMUSTSELECT,
FISCYCLECOUNT = @FIsCycleCount, FNOTE = @FNOTE, FFLAG = @FFlag WHERE FTmpID = @TMPID", tbName);

            List<SqlObject> sqlList = new List<SqlObject>();
            List<SqlParam> p = new List<SqlParam>();
            // GetTempTable names the DataTable after tbName and leaves FENTRYID, FID and FDETAILID
            // at 0 for new rows. ConvertDataFormTmpTable later finds added rows by FID = 0.
            DataTable addTable = GetTempTable(tbName);
            List<long> delIds = new List<long>();
            int newTempId = tmpId + 1;
            foreach (DynamicObject itemData in objList)
            {
                // Rows with no Flag, or with Flag 0, were not changed by the user and are skipped.
                if (itemData["Flag"] == null || string.IsNullOrWhiteSpace(itemData["Flag"].ToString()))//Flag未设置不处理
                {
                    continue;
                }
                int flag = Convert.ToInt32(itemData["Flag"]);
                if (flag == 0)
                {
                    continue;
                }

                int thisTmpId = Convert.ToInt32(itemData["TempID"]);
                long thisDetailId = Convert.ToInt64(itemData["DETAILID"]);

                // A TempID of 0 means the row has never been written to the temp table.
                if (thisTmpId == 0)
                {
                    // A row that was added and then deleted before saving (flag 2) is dropped. Any
                    // other flag is stored as 1, added, whatever value came in.
                    if (flag != 2)//状态改变
                    {

                        DataRow newRow = addTable.NewRow();
                        newRow.BeginEdit();

                        newRow["FGROUPNO"] = groupNo;
                        newRow["FSEQ"] = itemData["Seq"];
                        newRow["FMATERIALID"] = itemData["MaterialID_Id"];
                        // Booleans are stored as the strings 1 and 0 to fit the VARCHAR(1)
                        // columns.
                        newRow["FMUSTSELECT"] = (Convert.ToBoolean(itemData["MUSTSELECT"]) ? "1" : "0");
                        newRow["FISCYCLECOUNT"] = (Convert.ToBoolean(itemData["IsCycleCount"]) ? "1" : "0");
                        newRow["FNOTE"] = (itemData["MaterialNote"] == null ? "" : itemData["MaterialNote"].ToString());
                        newRow["FFLAG"] = "1";
                        newRow["FTMPID"] = newTempId;
                        newRow.EndEdit();

                        addTable.Rows.Add(newRow);
                        newTempId++;
                    }
                }
                else
                {
                    // A row flagged 2 with no detail id exists only in the temp table, so it is
                    // removed outright. With a detail id the row is kept and flagged 2 below, so
                    // that ConvertDataFormTmpTable deletes the stored detail.
                    if (flag == 2 && thisDetailId == 0)
                    {
                        // The same FTmpID appearing twice in the list is collected once.
                        if (!delIds.Contains(thisTmpId))
                        {
                            delIds.Add(thisTmpId);
                        }
                        continue;
                    }
                    // Every other existing row is overwritten with the incoming values and flag,
                    // which is how a row becomes 3 (changed) or a stored row becomes 2 (deleted).
                    p = new List<SqlParam>();
                    p.Add(new SqlParam("@FMATERIALID", DbType.Int64, itemData["MaterialID_Id"]));
                    p.Add(new SqlParam("@FMUSTSELECT", DbType.Int32, Convert.ToBoolean(itemData["MUSTSELECT"]) ? 1 : 0));
                    p.Add(new SqlParam("@FIsCycleCount", DbType.Int32, Convert.ToBoolean(itemData["IsCycleCount"]) ? 1 : 0));
                    p.Add(new SqlParam("@FNOTE", DbType.String, (itemData["MaterialNote"] == null ? "" : itemData["MaterialNote"].ToString())));
                    p.Add(new SqlParam("@FFlag", DbType.Int32, flag));
                    p.Add(new SqlParam("@TMPID", DbType.Int32, thisTmpId));
                    sqlList.Add(new SqlObject(sql, p));
                }
            }

            // The bulk insert runs first and on its own; the updates and the delete then run
            // together as one batch.
            if (addTable.Rows.Count > 0)
            {
                DBUtils.BulkInserts(ctx, "", "", addTable);
            }
            if (delIds.Count > 0)
            {
                // All collected FTmpID values go in one parameter. fn_StrSplit turns that
                // parameter into rows T2, which are matched against FTMPID, and the cardinality
                // hint carries the id count.
                sql = $@"DELETE {tbName} WHERE EXISTS(SELECT /*+ cardinality(T2 {delIds.Count})*/ 1 FROM TABLE(fn_StrSplit(@FID, ',',1)) T2 WHERE {tbName}.FTMPID = T2.FID)";
                p = new List<SqlParam>();
                p.Add(new SqlParam("@FID", DbType.String, delIds.ToArray()));
                sqlList.Add(new SqlObject(sql, p));
            }
            if (sqlList.Count > 0)
            {
                DBUtils.ExecuteBatch(ctx, sqlList);
            }
        }

        /// <summary>
        /// 根据工作组编号删除工作组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbName"></param>
        /// <param name="groupNo"></param>
        public void DeleteGroupByNo(Context ctx, string tbName, string groupNo)
        {
            // Deletion here only sets a flag. Every row of the group becomes 2, which hides it
            // from paging and search and makes ConvertDataFormTmpTable delete the matching stored
            // details. No row is removed from the temp table.
            string sql = string.Format(" UPDATE {0} SET FFlag=2 WHERE FGroupNO=@FGROUPNO ", tbName);
            List<SqlParam> p = new List<SqlParam>();
            p.Add(new SqlParam("@FGROUPNO", DbType.String, groupNo));
            DBUtils.Execute(ctx, sql, p);
        }

        /// <summary>
        /// 判断物料是否在数据库或临时表中已存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="billID">ABC分类组编号</param>
        /// <param name="materialId">物料编号</param>
        /// <returns>true：已存在；false：不存在</returns>
        public bool IsExistMaterialInTb(Context ctx, string tableName, long billID, long materialId)
        {
            string sql = string.Empty;
            int dataCount = 0;
            SqlParam[] p = new SqlParam[]
            {
                new SqlParam("@FMATERIALID",DbType.Int64,materialId)
            };
            // The temp table is checked first, across all groups, ignoring rows flagged 2.
            sql = string.Format(@"SELECT TOP 1 1 FROM {0} AS M WHERE FMATERIALID = @FMATERIALID AND FFlag<>2", tableName);
            dataCount = DBUtils.ExecuteScalar(ctx, sql, 0, p);

            // Stored details are checked only when that check misses and a bill id is given, and
            // only for materials absent from the temp table in every state. When a material is in
            // the temp table, the temp table decides, so a stored row the user deleted (flag 2)
            // does not count as existing.
            if (billID > 0 && dataCount == 0)
            {
                // 从数据库中判断
                p = new SqlParam[]
                {
                    new SqlParam("@FID",DbType.Int64,billID),
                    new SqlParam("@FMATERIALID",DbType.Int64,materialId)
                };
                sql = string.Format(@"
                SELECT TOP 1 1 FROM T_STK_MATERIALABCGROUPETY AS G
                INNER JOIN T_STK_MaterialABCGroupMat AS M ON G.FENTRYID=M.FENTRYID
                WHERE G.FID=@FID AND M.FMATERIALID=@FMATERIALID
                AND NOT EXISTS(SELECT 1 FROM {0} AS T WHERE T.FMATERIALID=M.FMATERIALID)
                ", tableName);
                dataCount = DBUtils.ExecuteScalar(ctx, sql, 0, p);
            }
            // When neither query returns a row, the default 0 gives false.
            return (dataCount > 0);
        }

        /// <summary>
        /// 按动态对象类型加载基础资料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt">动态对象类型</param>
        /// <param name="pkValue">主键</param>
        /// <returns></returns>
        public DynamicObject LoadReferenceData(Context ctx, DynamicObjectType dt, object pkValue)
        {
            // An empty primary key returns null without loading anything.
            if (ObjectUtils.IsEmptyPrimaryKey(pkValue))
            {
                return null;
            }
            OperateOption option = OperateOption.Create();
            OperateOptionUtils.SetThrowExceptionWhenNotFind(option, false);
            IViewService service = ServiceHelper.GetService<IViewService>();
            return service.LoadSingle(ctx, pkValue, dt, option);
        }

        /// <summary>
        /// 创建工作组物料临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public string CreatePgTmpTable(Context ctx)
        {
            // The returned name is what every other method in this service takes; DropTmpTable
            // removes the table afterwards.
            IDBService iDBService = ServiceHelper.GetService<IDBService>();
            string tbName = iDBService.CreateTemporaryTableName(ctx);
            // The columns and their order match GetTempTable, so the bulk insert in SavePageData
            // lines up with this table. FTMPID is the only key.
            string sql = $@"
                                        CREATE TABLE {tbName}
                                        (
	                                        FENTRYID INT,
	                                        FID INT,
	                                        FGROUPNO	NVARCHAR(30),
	                                        FGROUPNAME	NVARCHAR(100),	
	                                        FDETAILID INT,
	                                        FSEQ INT,
	                                        FMATERIALID INT,
	                                        FMUSTSELECT VARCHAR(1),
	                                        FISCYCLECOUNT VARCHAR(1),
	                                        FNOTE NVARCHAR(255),
	                                        FFLAG INT,
                                            FTMPID INT PRIMARY KEY
                                        )
                                        ";
            DBUtils.Execute(ctx, sql);
            // The FSEQ index serves the ORDER BY FSEQ used by paging and search. Its name is the
            // table name with tmp replaced by I.
            sql = string.Format(@"CREATE INDEX {0} ON {1}(FSEQ  ASC)", tbName.Replace("tmp", "I"), tbName);
            DBUtils.Execute(ctx, sql);
            return tbName;
        }

        /// <summary>
        /// 删除指定临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbName"></param>
        public void DropTmpTable(Context ctx, string tbName)
        {
            // After this call the name can no longer be passed to the other methods.
            CommonService.DropTmpTable(ctx, tbName);
        }

        /// <summary>
        /// 从临时表中转换历史工作物料数据
        /// </summary>
        public void ConvertDataFormTmpTable(Context ctx, string tbName, long billID)
        {
            // 1.获取需要新增的数据
            List<SqlParam> p = new List<SqlParam>();
            // Step 1 must run before the deletes and the backfill. Only added rows whose material
            // is not already stored anywhere in this bill, apart from stored rows flagged 2, are
            // inserted. They are matched to the
            // group entry through FGROUPNO.
            string sql = string.Format(@" SELECT G.FENTRYID,T.FDETAILID,T.FSEQ,T.FMATERIALID,T.FMUSTSELECT,
      T.FISCYCLECOUNT,T.FNOTE FROM {0} AS T
INNER JOIN T_STK_MATERIALABCGROUPETY AS G ON T.FGROUPNO=G.FGROUPNO 
WHERE T.FFLAG = '1' AND G.FID = @BillId 
  AND NOT EXISTS (SELECT 1 FROM T_STK_MATERIALABCGROUPMAT MI
                   INNER JOIN T_STK_MATERIALABCGROUPETY GI ON MI.FENTRYID=GI.FENTRYID
                     AND NOT EXISTS (SELECT 1 FROM {0} D WHERE D.FFLAG = '2' AND D.FDETAILID = MI.FDETAILID)
                   WHERE GI.FID = @BillId AND MI.FMATERIALID=T.FMATERIALID)                                        
                                        ", tbName);
            p.Add(new SqlParam("@BillId", DbType.Int64, billID));
            DynamicObjectCollection tbDatas = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, p.ToArray<SqlParam>());
            // A null result is treated as no rows to add.
            int dataCount = (tbDatas == null ? 0 : tbDatas.Count());
            if (dataCount > 0)
            {
                // The DataTable is named after the stored detail table, and each of its columns is
                // filled below.
                DataTable addDataTable = GetAbcGroupMatTable();

                IDBService iDBService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.IDBService>();
                List<long> sequence = new List<long>();
                // One call reserves one detail id per row from the T_STK_MATERIALABCGROUPMAT
                // sequence. Three rows reserve three ids, and row i takes sequence[i].
                sequence = iDBService.GetSequenceInt64(ctx, "T_STK_MATERIALABCGROUPMAT", dataCount).ToList();
                for (int i = 0; i < dataCount; i++)
                {
                    DynamicObject row = tbDatas[i];
                    DataRow newRow = addDataTable.NewRow();
                    newRow.BeginEdit();

                    newRow["FDETAILID"] = sequence[i];
                    newRow["FENTRYID"] = row["FENTRYID"];
                    newRow["FSEQ"] = row["FSEQ"];
                    newRow["FMATERIALID"] = row["FMATERIALID"];
                    newRow["FMUSTSELECT"] = row["FMUSTSELECT"];
                    newRow["FISCYCLECOUNT"] = row["FIsCycleCount"];
                    newRow["FNOTE"] = row["FNOTE"];
                    newRow.EndEdit();

                    addDataTable.Rows.Add(newRow);
                }

                // This insert runs before the batch below because step 4 looks up the new
                // FDETAILID values by group and material in the stored table.
                DBUtils.BulkInserts(ctx, "", "", addDataTable);
            }

            // 2.删除明细数据
            sql = string.Format(@"DELETE FROM T_STK_MATERIALABCGROUPMAT WHERE EXISTS(
  SELECT 1 FROM {0} T1 WHERE T1.FFLAG = '2' AND T1.FMATERIALID = T_STK_MATERIALABCGROUPMAT.FMATERIALID  
     AND T1.FENTRYID = T_STK_MATERIALABCGROUPMAT.FENTRYID AND T1.FDETAILID = T_STK_MATERIALABCGROUPMAT.FDETAILID ) ", tbName);

            // Step 2 deletes a stored detail only when a flag 2 row matches it on FMATERIALID,
            // FENTRYID and FDETAILID together. Deleted rows that were only ever in the temp table
            // have FDETAILID 0 and match nothing.
            List<SqlObject> sqlList = new List<SqlObject>();
            p = new List<SqlParam>();
            sqlList.Add(new SqlObject(sql, p));

            //3.修改变更关联明细
            sql = string.Format(@"UPDATE T_STK_MATERIALABCGROUPMAT 
   SET (FENTRYID,FSEQ,FMATERIALID,FMUSTSELECT,FIsCycleCount,FNOTE) = (
     SELECT T0.FENTRYID,T0.FSEQ,T0.FMATERIALID,T0.FMUSTSELECT,T0.FISCYCLECOUNT,T0.FNOTE FROM {0} T0
  WHERE T_STK_MATERIALABCGROUPMAT.FDETAILID = T0.FDETAILID AND T0.FFLAG = '3' )
 WHERE EXISTS (SELECT 1 FROM {0} T3 WHERE T_STK_MATERIALABCGROUPMAT.FDETAILID = T3.FDETAILID AND T3.FFLAG = '3') ", tbName);
            // Step 3 copies the flag 3 rows over the stored details with the same FDETAILID.
            // Without the outer EXISTS, every other stored row would be set to the empty
            // subquery's nulls.
            p = new List<SqlParam>();
            sqlList.Add(new SqlObject(sql, p));

            //4.回填临时表中新增数据的关联信息
            sql = string.Format(@" UPDATE {0} 
            SET (FENTRYID,FID,FGROUPNO,FDETAILID,FFlag) = (
            SELECT DISTINCT G.FENTRYID,G.FID,G.FGROUPNO,M.FDETAILID,0 FROM T_STK_MATERIALABCGROUPETY G
            INNER JOIN T_STK_MaterialABCGroupMat M ON G.FENTRYID=M.FENTRYID
            WHERE G.FID=@BillId AND {0}.FGROUPNO=G.FGROUPNO AND {0}.FMATERIALID=M.FMATERIALID AND {0}.FFLAG = '1' AND {0}.FID = 0 )
            WHERE {0}.FFLAG = '1' AND {0}.FID = 0 ", tbName);
            // Step 4 marks the rows inserted in step 1 as saved. They are found by FFLAG 1 and FID
            // 0, given their entry, bill, group and new detail id, and reset to flag 0, so a later
            // conversion does not pick them up again.
            p = new List<SqlParam>();
            p.Add(new SqlParam("@BillId", DbType.Int64, billID));
            sqlList.Add(new SqlObject(sql, p));

            // Steps 2 to 4 run together as one batch, after the bulk insert.
            DBUtils.ExecuteBatch(ctx, sqlList);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbName"></param>
        /// <param name="groupNo"></param>
        /// <param name="materialID"></param>
        /// <param name="materialName"></param>
        /// <param name="model"></param>
        public DynamicObjectCollection SearchMaterial(Context ctx, string tbName, string groupNo, string materialID = "", string materialName = "", string model = "")
        {
            // The doubled braces survive interpolation as {0}, {1} and {2}, which string.Format
            // fills below with the table name, the user's locale id and the filter text. At most
            // 200 rows are returned, with names in the user's locale and rows flagged 2 left out.
            string sql = $@"SELECT TOP 200 T.FDETAILID AS DETAILID,
                                T.FSEQ AS SEQ,
                                T.FMATERIALID AS MaterialId,
                                T.FMUSTSELECT AS MUSTSELECT,
                                T.FIsCycleCount AS IsCycleCount,
                                T.FNOTE AS MaterialNote,
                                T.FFlag AS Flag,
                                T.FTmpID AS TmpID
                                FROM {{0}} AS T
                                INNER JOIN T_BD_MATERIAL AS M ON M.FMATERIALID=T.FMATERIALID
                                INNER JOIN T_BD_MATERIAL_L AS L ON M.FMATERIALID=L.FMATERIALID AND L.FLOCALEID={{1}}
                                WHERE FGROUPNO=@FGROUPNO
                                AND FFlag<>2
                                {{2}}
                                ";
            List<SqlParam> p = new List<SqlParam>();
            p.Add(new SqlParam("@FGROUPNO", DbType.String, groupNo));
            string condition = "  ";
            // Each non-blank filter adds a contains match: a materialID of A01 becomes M.FNUMBER
            // LIKE '%A01%'. The values go in as parameters. With every filter blank, the first 200
            // rows of the group by FSEQ are returned.
            if (!string.IsNullOrWhiteSpace(materialID))
            {
                condition += " AND M.FNUMBER LIKE @FNUMBER ";
                p.Add(new SqlParam("@FNUMBER", DbType.String, "%" + materialID + "%"));
            }
            if (!string.IsNullOrWhiteSpace(materialName))
            {
                condition += " AND L.FNAME LIKE @FNAME ";
                p.Add(new SqlParam("@FNAME", DbType.String, "%" + materialName + "%"));
            }
            if (!string.IsNullOrWhiteSpace(model))
            {
                condition += " AND L.FSPECIFICATION LIKE @FSPECIFICATION ";
                p.Add(new SqlParam("@FSPECIFICATION", DbType.String, "%" + model + "%"));
            }
            // ORDER BY is appended after the filters, so it has to stay the last text in
            // condition.
            condition += " ORDER BY T.FSEQ";
            sql = string.Format(sql, tbName, ctx.UserLocale.LCID, condition);
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, p.ToArray());
        }

        /// <summary>
        /// tmpMaterial信息
        /// </summary>
        /// <param name="tbName"></param>
        /// <returns></returns>
        private DataTable GetTempTable(string tbName)
        {
            // The column names and order match the table built by CreatePgTmpTable. The id columns
            // default to 0, while FFLAG has no default, so every new row has to set its flag.
            DataTable newTable = new DataTable(tbName)
            {
                Columns =
                {
                    new DataColumn
                    {
                        ColumnName = "FENTRYID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FGROUPNO",
                        DataType = typeof(string)
                    },
                    new DataColumn
                    {
                        ColumnName = "FGROUPNAME",
                        DataType = typeof(string)
                    },
                    new DataColumn
                    {
                        ColumnName = "FDETAILID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSEQ",
                        DataType = typeof(int),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FMATERIALID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FMUSTSELECT",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = '0'
                    },
                    new DataColumn
                    {
                        ColumnName = "FISCYCLECOUNT",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = '0'
                    },
                    new DataColumn
                    {
                        ColumnName = "FNOTE",
                        DataType = typeof(string),
                        AllowDBNull = true
                    },
                    new DataColumn
                    {
                        ColumnName = "FFLAG",
                        DataType = typeof(string),
                        AllowDBNull = false
                    },
                    new DataColumn
                    {
                        ColumnName = "FTMPID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    }
                }
            };

            return newTable;
        }

        /// <summary>
        /// 物料ABC分类组物料信息
        /// </summary>
        /// <returns></returns>
        private DataTable GetAbcGroupMatTable()
        {

            // Holds the stored details that ConvertDataFormTmpTable inserts. FDETAILID comes from
            // the reserved sequence and the other columns from the temp rows.
            DataTable newTable = new DataTable("T_STK_MATERIALABCGROUPMAT")
            {
                Columns =
                {
                     new DataColumn
                    {
                        ColumnName = "FDETAILID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FENTRYID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FSEQ",
                        DataType = typeof(int),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FMATERIALID",
                        DataType = typeof(long),
                        AllowDBNull = false,
                        DefaultValue = 0
                    },
                    new DataColumn
                    {
                        ColumnName = "FMUSTSELECT",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = '0'
                    },
                    new DataColumn
                    {
                        ColumnName = "FISCYCLECOUNT",
                        DataType = typeof(string),
                        AllowDBNull = false,
                        DefaultValue = '0'
                    },
                    new DataColumn
                    {
                        ColumnName = "FNOTE",
                        DataType = typeof(string),
                        AllowDBNull = true,
                    }
                }
            };
            return newTable;
        }

        /// <summary>
        /// The inner query numbers the group's rows by FSEQ as Seq, leaving out flag 2. The outer
        /// query keeps the Seq values between the bounds from CalculatePage and numbers the page
        /// again from 1 as FRowNum. Page 2 of 500 keeps Seq 501 to 1000 as FRowNum 1 to 500. Apart
        /// from FRowNum, the aliases match those of SearchMaterial.
        /// </summary>
        private static string Pg_Sql = @"SELECT FDETAILID AS DETAILID,
                                ROW_NUMBER() OVER(ORDER BY FSEQ) AS FRowNum,
                                FSEQ AS SEQ,
                                FMATERIALID AS MaterialId,
                                FMUSTSELECT AS MUSTSELECT,
                                FIsCycleCount AS IsCycleCount,
                                FNOTE AS MaterialNote,
                                FFlag AS Flag,
                                FTmpID AS TmpID
                                FROM
	                            (
	                                SELECT ROW_NUMBER() OVER(ORDER BY FSEQ) Seq,
                                    FEntryID ,
                                    FID ,
                                    FGroupNO,
                                    FGroupName	,
	
                                    FDetailID ,
                                    FSEQ ,
                                    FMaterialID ,
                                    FMustselect ,
                                    FIsCycleCount,
                                    FNote ,
                                    FFlag ,
                                    FTmpID
	                                FROM {0}
	                                WHERE FGROUPNO=@FGROUPNO
                                    AND FFlag<>2
	                            )AS T
	                            WHERE Seq BETWEEN {1} AND {2};";
    }
}
