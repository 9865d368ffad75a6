/*
 * Builds ABC classification SQL for materials on top of per-session temporary tables. Nothing here
 * runs a query itself: every helper formats a statement and appends it to the caller's list, so
 * the statements run later, in list order, against tables that the Create methods made. One path
 * ranks materials by price through tbName, tbNameFilter and tbName2. A second path ranks them by
 * cumulative share of summed amount through tbNameRatio, tbNameRatio2 and tbNameRatio3. Table
 * names live in instance fields shared by all methods, so the Create methods must run before any
 * statement that formats those names.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Core.StockCycleCount
{
    /// <summary>
    /// Subclasses supply the data-loading steps through the two abstract methods. The instance
    /// keeps the session table names between calls, so one instance should serve one run from table
    /// creation through DeleteTmpTable.
    /// </summary>
    public abstract class AbsGroupDataSource
    {

        #region 临时表
        /// <summary>
        /// 临时表名
        /// </summary>
        public string tbName = "";
        /// <summary>
        /// DBUtils creates the session table from a base name and a column list and returns the
        /// name to use. FDATE is text here, so the MAX(FDATE) in Filtering compares strings and
        /// picks the latest date only when dates are stored in a sortable text form.
        /// </summary>
        public void CreateTmpTable(Context ctx, List<SqlObject> listSqlObj)
        {
            string strSql = @" (
                            FPRICE DECIMAL(23,10) ,
                            FDATE VARCHAR(36),
                            FMATERIALID INT DEFAULT(0),
                            FNUMBER NVARCHAR(80),
                            FMUSTSELECT VARCHAR(1),
                            FISCYCLECOUNT VARCHAR(1)
                        )";

            // The returned name replaces the empty default, and later builders format it straight
            // into SQL. Any statement built before this call would name no table.
            tbName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_ABCGRPMATPRICE", strSql);
        }

        /// <summary>
        /// 过滤临时表
        /// </summary>
        public string tbNameFilter = "";
        /// <summary>
        /// Has the same columns as tbName plus an FKEY primary key. Filtering numbers the rows with
        /// FKEY so it can keep exactly one row per material.
        /// </summary>
        public void CreateTmpTableFilter(Context ctx, List<SqlObject> listSqlObj)
        {
            string strSql = @" (
							FKEY INT DEFAULT(0) PRIMARY KEY,
                            FPRICE DECIMAL(23,10) ,
                            FDATE VARCHAR(36),
                            FMATERIALID INT DEFAULT(0),
                            FNUMBER NVARCHAR(80),
                            FMUSTSELECT VARCHAR(1),
                            FISCYCLECOUNT VARCHAR(1)
                        )";

            tbNameFilter = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_ABCGRPFILTER", strSql);
        }

        /// <summary>
        /// Holds (FSEQ, FTMPID) pairs. InputTmpTable2 fills it with per-group sequence numbers, and
        /// UpdateTmpTableFseq copies them back by FTMPID.
        /// </summary>
        public string tbName2 = "";
        public void CreateTmpTable2(Context ctx, List<SqlObject> listSqlObj)
        {
            string strSql = @"(
                            FSEQ INT,
                            FTMPID INT
                        )";

            tbName2 = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_ABCGRPTMP", strSql);
        }

        #region 库存积压分析
        /// <summary>
        /// 临时表，按时间范围查询库存流水汇总(物料，出入库数量)
        /// </summary>
        public string tbNameRatio = "";
        /// <summary>
        /// Holds one row per material, number, amount and date. InvAmountFiltering trims it by
        /// FDATE and material number, PeriodBalanceFiltering trims it by number only, and
        /// InputInvAmountTmpTable2 sums it per material.
        /// </summary>
        public void CreateTmpTableRatio(Context ctx, List<SqlObject> listSqlObj)
        {
            string strSql = @"(
                            FMATERIALID INT,
                            FNUMBER NVARCHAR(80),
                            FIOAMOUNT DECIMAL(23,10),
                            FDATE DATETIME
                        )";

            tbNameRatio = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_ABCGRPRATIOTIME", strSql);
        }

        /// <summary>
        /// 临时表，按物料汇总库存数量
        /// </summary>
        public string tbNameRatio2 = "";
        /// <summary>
        /// Holds one row per material with its summed amount, the grand total in FSUM and its
        /// percentage share in FRATIO.
        /// </summary>
        public void CreateTmpTableRatio2(Context ctx, List<SqlObject> listSqlObj)
        {
            string strSql = @"(
                            FMATERIALID INT,
                            FIOAMOUNT DECIMAL(23,10),
                            FSUM DECIMAL(23,10),
                            FRATIO DECIMAL(23,10)
                        )";

            tbNameRatio2 = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_ABCGRPRATIO", strSql);
        }

        /// <summary>
        /// 临时表，增加“转移比例”列
        /// </summary>
        public string tbNameRatio3 = "";
        /// <summary>
        /// Holds one row per material with its share in FTEMPRATIO and its running share in
        /// FSUMRATIO. The InvAmount grouping methods and UpdateTableName band materials by
        /// FSUMRATIO.
        /// </summary>
        public void CreateTmpTableRatio3(Context ctx, List<SqlObject> listSqlObj)
        {
            string strSql = @"(
                            ROWID INT,
                            FMATERIALID INT,
                            FMUSTSELECT VARCHAR(1),
                            FISCYCLECOUNT VARCHAR(1),
                            FIOAMOUNT DECIMAL(23,10),
                            FTEMPRATIO DECIMAL(23,10),
                            FSUMRATIO DECIMAL(23,10)
                        )";

            tbNameRatio3 = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_ABCGRPSUMRATIO", strSql);
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal.
        /// Convert.ToString turns null into an empty string, so a missing value becomes ''.
        /// </summary>
        private static string ToSqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 过滤筛选
        /// </summary>
        public void Filtering(List<SqlObject> listSqlObj, object Object)
        {
            StringBuilder strBuilder = new StringBuilder();
            DynamicObject beginMaterial = null;
            DynamicObject endMaterial = null;

            FilterParameter filterObject;
            // The range can come from a FilterParameter or from the FilterParameter inside
            // IRptParams. If an object is both, the IRptParams check runs second and its values
            // win. If it is neither, both ends stay null and no range is applied.
            if (Object is FilterParameter)
            {
                filterObject = Object as FilterParameter;
                beginMaterial = filterObject.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = filterObject.CustomFilter["EndMaterial"] as DynamicObject;
            }

            IRptParams rptParams;
            if (Object is IRptParams)
            {
                rptParams = Object as IRptParams;
                beginMaterial = rptParams.FilterParameter.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = rptParams.FilterParameter.CustomFilter["EndMaterial"] as DynamicObject;
            }

            // 取相同物料，最新一笔价格
            string sqlSelect = string.Format(@"INSERT INTO {0} (FKEY, FPRICE, FDATE, FMATERIALID, FNUMBER, FMUSTSELECT, FISCYCLECOUNT)
                                    SELECT  ROW_NUMBER() OVER (ORDER BY t1.FMATERIALID) AS FKEY,t1.* FROM {1} t1
                                    JOIN (
                                    SELECT FMATERIALID,MAX(FDATE) AS FDATE 
                                    FROM {1} GROUP BY FMATERIALID
                                    ) t2 
                                    ON T1.FMATERIALID = T2.FMATERIALID AND T1.FDATE = T2.FDATE", tbNameFilter, tbName);
            // The INSERT above copies every tbName row whose FDATE equals that material's latest
            // FDATE into tbNameFilter, numbering the rows with FKEY in material order. t1.*
            // depends on tbName's columns lining up with the six columns after FKEY. Two rows that
            // share the latest date are both copied.
            listSqlObj.Add(new SqlObject(sqlSelect, new List<SqlParam>()));
            // Keeps only the highest FKEY per material, which settles the ties the join lets
            // through. For example, if material 7 has two latest-date rows with FKEY 3 and 4, row
            // 3 is deleted. Which tied row gets the higher FKEY is not fixed by the ORDER BY.
            sqlSelect = string.Format(@"DELETE FROM {0} WHERE FKEY NOT IN (SELECT MAX(FKEY) FROM {0} GROUP BY FMATERIALID)", tbNameFilter);
            listSqlObj.Add(new SqlObject(sqlSelect, new List<SqlParam>()));

            // Empties tbName so it can be refilled from the deduplicated rows. This statement must
            // run after the two above, which read tbName.
            sqlSelect = string.Format(@"TRUNCATE TABLE {0}", tbName);
            listSqlObj.Add(new SqlObject(sqlSelect, new List<SqlParam>()));

            // The range is applied only when both ends are set, and it compares FNUMBER as text
            // with both bounds included. If only one end is given, every material is copied back.
            if (beginMaterial != null && endMaterial != null)
            {
                sqlSelect = string.Format(@"INSERT INTO {0} (FPRICE, FDATE, FMATERIALID, FNUMBER, FMUSTSELECT, FISCYCLECOUNT)
                                          SELECT FPRICE, FDATE, FMATERIALID, FNUMBER, FMUSTSELECT, FISCYCLECOUNT
                                          FROM {1} WHERE FNUMBER >= '{2}' AND FNUMBER <= '{3}'", tbName, tbNameFilter,
                          ToSqlText(beginMaterial["Number"]),
                          ToSqlText(endMaterial["Number"]));
            }
            else
            {
                sqlSelect = string.Format(@"INSERT INTO {0} (FPRICE, FDATE, FMATERIALID, FNUMBER, FMUSTSELECT, FISCYCLECOUNT)
                                          SELECT FPRICE, FDATE, FMATERIALID, FNUMBER, FMUSTSELECT, FISCYCLECOUNT
                                          FROM {1}", tbName, tbNameFilter);
            }
            // Either way, tbName ends with at most one row per material, holding its latest price.
            listSqlObj.Add(new SqlObject(sqlSelect, new List<SqlParam>()));

        }

        /// <summary>
        /// Trims tbName to the material number range in place, with no deduplication by date. It
        /// reads the range the same way Filtering does.
        /// </summary>
        public void PeriodAvgFiltering(List<SqlObject> listSqlObj, object Object)
        {
            StringBuilder strBuilder = new StringBuilder();
            DynamicObject beginMaterial = null;
            DynamicObject endMaterial = null;

            FilterParameter filterObject;
            if (Object is FilterParameter)
            {
                filterObject = Object as FilterParameter;
                beginMaterial = filterObject.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = filterObject.CustomFilter["EndMaterial"] as DynamicObject;
            }

            IRptParams rptParams;
            if (Object is IRptParams)
            {
                rptParams = Object as IRptParams;
                beginMaterial = rptParams.FilterParameter.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = rptParams.FilterParameter.CustomFilter["EndMaterial"] as DynamicObject;
            }

            // When no range is set, the queued statement is this plain SELECT, which leaves the
            // table unchanged.
            string sqlDelect = string.Format(@"SELECT FPRICE FROM {0}", tbName);

            if (beginMaterial != null && endMaterial != null)
            {
                // Deletes rows outside the inclusive range, so a row whose FNUMBER equals either
                // bound is kept.
                sqlDelect = string.Format(@"DELETE FROM {0} WHERE FNUMBER < '{1}' OR FNUMBER > '{2}'", tbName,
                    ToSqlText(beginMaterial["Number"]),
                    ToSqlText(endMaterial["Number"]));
            }
            strBuilder.AppendLine(sqlDelect);

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }
        #region 库存积压分析后的过滤筛选
        /// <summary>
        /// 库存积压分析后，过滤筛选
        /// </summary>
        public void PeriodBalanceFiltering(List<SqlObject> listSqlObj, object Object)
        {
            // Follows the same pattern as PeriodAvgFiltering but works on tbNameRatio, keeping
            // only material numbers inside the inclusive range. With no range, a harmless SELECT
            // is queued instead.
            StringBuilder strBuilder = new StringBuilder();
            DynamicObject beginMaterial = null;
            DynamicObject endMaterial = null;

            FilterParameter filterObject;
            if (Object is FilterParameter)
            {
                filterObject = Object as FilterParameter;
                beginMaterial = filterObject.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = filterObject.CustomFilter["EndMaterial"] as DynamicObject;
            }

            IRptParams rptParams;
            if (Object is IRptParams)
            {
                rptParams = Object as IRptParams;
                beginMaterial = rptParams.FilterParameter.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = rptParams.FilterParameter.CustomFilter["EndMaterial"] as DynamicObject;
            }

            string sqlDelect = string.Format(@"SELECT FIOAMOUNT FROM {0}", tbNameRatio);

            if (beginMaterial != null && endMaterial != null)
            {
                // Rows are removed by text comparison on FNUMBER, so the bounds follow the order
                // of the material number strings.
                sqlDelect = string.Format(@"DELETE FROM {0} WHERE FNUMBER < '{1}' OR FNUMBER > '{2}'", tbNameRatio,
                    ToSqlText(beginMaterial["Number"]),
                    ToSqlText(endMaterial["Number"]));
            }
            strBuilder.AppendLine(sqlDelect);

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 库存积压分析后，过滤筛选
        /// </summary>
        public void InvAmountFiltering(List<SqlObject> listSqlObj, object Object)
        {
            // Trims tbNameRatio by date and, when both material ends are set, by material number.
            // Dates are read from BeginDate and EndDate in the same two ways as the material
            // range.
            StringBuilder strBuilder = new StringBuilder();
            object beginDate = null;
            object endDate = null;
            DynamicObject beginMaterial = null;
            DynamicObject endMaterial = null;

            FilterParameter filterObject;
            if (Object is FilterParameter)
            {
                filterObject = Object as FilterParameter;
                beginDate = filterObject.CustomFilter["BeginDate"];
                endDate = filterObject.CustomFilter["EndDate"];
                beginMaterial = filterObject.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = filterObject.CustomFilter["EndMaterial"] as DynamicObject;
            }

            IRptParams rptParams;
            if (Object is IRptParams)
            {
                rptParams = Object as IRptParams;
                beginDate = rptParams.FilterParameter.CustomFilter["BeginDate"];
                endDate = rptParams.FilterParameter.CustomFilter["EndDate"];
                beginMaterial = rptParams.FilterParameter.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = rptParams.FilterParameter.CustomFilter["EndMaterial"] as DynamicObject;
            }

            // The date objects are turned into text and placed inside TO_DATE with the pattern
            // yyyy-mm-dd hh24:mi:ss. Convert.ToString must therefore produce text in that shape
            // for the comparison to parse.
            string beginDate2 = Convert.ToString(beginDate);
            string endDate2 = Convert.ToString(endDate);
            string sqlDelect = "";

            if (beginMaterial != null && endMaterial != null)
            {
                // When the two date strings are equal, only rows whose FDATE exactly equals that
                // moment survive.
                sqlDelect = string.Format(@"DELETE FROM {0} WHERE FDATE <> TO_DATE('{1}','yyyy-mm-dd hh24:mi:ss') OR 
                                               FNUMBER < '{2}' OR FNUMBER > '{3}'", tbNameRatio, beginDate2,
                    ToSqlText(beginMaterial["Number"]),
                    ToSqlText(endMaterial["Number"]));

                // When the dates differ, the kept window is inclusive at both ends. For example,
                // begin 2020-01-01 00:00:00 and end 2020-01-31 00:00:00 keep the rows on both of
                // those moments.
                if (beginDate2 != endDate2)
                {
                    sqlDelect = string.Format(@"DELETE FROM {0} WHERE FDATE < TO_DATE('{1}','yyyy-mm-dd hh24:mi:ss') OR 
                                            FDATE > TO_DATE('{2}','yyyy-mm-dd hh24:mi:ss')
                                            OR FNUMBER < '{3}' OR FNUMBER > '{4}'", tbNameRatio, beginDate2,
                    endDate2,
                    ToSqlText(beginMaterial["Number"]),
                    ToSqlText(endMaterial["Number"]));
                }

            }
            else
            {
                // Without a material range, only the date condition is applied, using the same
                // equal-or-window rule as above.
                sqlDelect = string.Format(@"DELETE FROM {0} WHERE FDATE <> TO_DATE('{1}','yyyy-mm-dd hh24:mi:ss')", tbNameRatio, beginDate2);

                if (beginDate2 != endDate2)
                {
                    sqlDelect = string.Format(@"DELETE FROM {0} WHERE FDATE < TO_DATE('{1}','yyyy-mm-dd hh24:mi:ss') OR 
                                                FDATE > TO_DATE('{2}','yyyy-mm-dd hh24:mi:ss')", tbNameRatio, beginDate2, endDate2);
                }
            }

            // Exactly one DELETE is queued in every case, because both branches overwrite the
            // empty initial text.
            strBuilder.AppendLine(sqlDelect);

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }
        #endregion

        /// <summary>
        /// Queues a TRUNCATE of whatever table name is passed, so the caller chooses which result
        /// table to reset.
        /// </summary>
        public void ClearABCTmp(List<SqlObject> listSqlObj, string tableName)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine(string.Format("TRUNCATE TABLE {0}", tableName));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        ///物料分组分组方式
        /// </summary>
        public void GroupingFunction(List<SqlObject> listSqlObj, List<DynamicObject> listABCEntity, string tableName)
        {
            // Ranks tbName rows by price and assigns each row a group from listABCEntity. Entries
            // are read as price thresholds from highest to lowest.
            StringBuilder strBuilder = new StringBuilder();

            // The target table must have these columns. The SELECT below fills them positionally.
            strBuilder.AppendLine(string.Format(@"INSERT INTO {0} (FSEQ,FGroupNO,FGroupName,FMaterialID,FTmpID,FFlag,FMustselect,FIsCycleCount)", tableName));

            // count is the index of the last entry. Entry 0 covers FPRICE >= its Value, entry i
            // covers [Value(i), Value(i-1)), and the last entry catches everything below
            // Value(count-1); its own Value is never read. With Values 1000 and 100 and a third
            // entry, the bands are >=1000, 100..999.99, and <100. Fewer than two entries makes an
            // index negative and throws ArgumentOutOfRangeException.
            int count = listABCEntity.Count - 1;
            // Convert.ToInt64 rounds a fractional Value to a whole number, so 99.5 becomes 100
            // before it reaches the SQL.
            long minValue = Convert.ToInt64(listABCEntity[0]["Value"]);
            long maxValue = Convert.ToInt64(listABCEntity[count - 1]["Value"]);
            //按价值设置A类价值范围：FPRICE >= {0}
            string groupNumber = ToSqlText(listABCEntity[0]["GroupNumber"]);
            // FSEQ numbers every row by descending price across all groups. InputTmpTable2 and
            // UpdateTmpTableFseq later renumber it within each group.
            strBuilder.AppendLine(string.Format(@"SELECT ROW_NUMBER() OVER(ORDER BY FPRICE DESC) AS FSEQ,(CASE WHEN t1.FPRICE >={0} THEN '{1}'", minValue, groupNumber));

            for (int i = 1; i < count; i++)
            {
                long maxValue1 = Convert.ToInt64(listABCEntity[i]["Value"]);
                long minValue1 = Convert.ToInt64(listABCEntity[i - 1]["Value"]);
                string groupNumber1 = ToSqlText(listABCEntity[i]["GroupNumber"]);

                // The first placeholder is this entry's Value, the lower bound. The second is the
                // previous entry's Value, the upper bound.
                strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE >= {0} AND t1.FPRICE < {1} THEN '{2}'", maxValue1, minValue1, groupNumber1));
            }
            groupNumber = ToSqlText(listABCEntity[count]["GroupNumber"]);
            // The last branch ends the CASE. A NULL FPRICE matches no WHEN, so its group number is
            // NULL.
            strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE < {0} THEN '{1}' END) AS FGROUPNO,", maxValue, groupNumber));

            string groupName = ToSqlText(listABCEntity[0]["GroupName"]);
            // Group names are banded with exactly the same thresholds as the group numbers, so the
            // two columns always agree.
            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FPRICE >={0} THEN '{1}'", minValue, groupName));
            for (int i = 1; i < count; i++)
            {
                long minValue1 = Convert.ToInt64(listABCEntity[i]["Value"]);
                long maxValue1 = Convert.ToInt64(listABCEntity[i - 1]["Value"]);
                string groupName1 = ToSqlText(listABCEntity[i]["GroupName"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE >= {0} AND t1.FPRICE < {1} THEN '{2}'", minValue1, maxValue1, groupName1));
            }
            groupName = ToSqlText(listABCEntity[count]["GroupName"]);
            strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE < {0} THEN '{1}' END) AS FGROUPNAME,", maxValue, groupName));

            // This CASE returns the material id in every band. A row only gets a material id when
            // its price falls into some band, which for a non-NULL price is always true.
            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FPRICE >={0} THEN t1.FMATERIALID", minValue));
            for (int i = 1; i < count; i++)
            {
                long value = Convert.ToInt64(listABCEntity[i]["Value"]);
                long upperValue = Convert.ToInt64(listABCEntity[i - 1]["Value"]);
                string groupNumber1 = Convert.ToString(listABCEntity[i]["GroupName"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE >= {0} AND t1.FPRICE < {1} THEN t1.FMATERIALID", value, upperValue));
            }
            strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE < {0} THEN t1.FMATERIALID END) AS FMATERIALID,", maxValue));

            // FTMPID uses the same price ordering as FSEQ. It gives each inserted row an id that
            // InputTmpTable2 and UpdateTmpTableFseq match on. Among rows with equal prices, the
            // numbering order is not fixed.
            strBuilder.AppendLine("ROW_NUMBER() OVER(ORDER BY FPRICE DESC) AS FTMPID,");
            strBuilder.AppendLine("1 AS FFlag,");
            strBuilder.AppendLine("FMUSTSELECT AS FMustselect,");
            strBuilder.AppendLine("FISCYCLECOUNT AS FIsCycleCount");
            // Reads tbName as it stands when the statement runs, so statements queued earlier
            // against tbName take effect first.
            strBuilder.AppendLine(string.Format("FROM {0} t1", tbName));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        public void GroupingFunctionForReport(List<SqlObject> listSqlObj, List<DynamicObject> listABCEntity, string tableName)
        {
            // Builds the same banding as GroupingFunction, with the same entry layout and the same
            // two-entry minimum. It also copies FPRICE into the target so it can be shown.
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine(string.Format(@"INSERT INTO {0} (FSEQ,FGroupNO,FGroupName,FMaterialID,FPrice,FTmpID,FFlag,FMustselect,FIsCycleCount)", tableName));

            int count = listABCEntity.Count - 1;
            long minValue = Convert.ToInt64(listABCEntity[0]["Value"]);
            // The lowest bounded threshold comes from the second-to-last entry. The last entry
            // takes every price below it.
            long maxValue = Convert.ToInt64(listABCEntity[count - 1]["Value"]);
            string groupNumber = ToSqlText(listABCEntity[0]["GroupNumber"]);
            strBuilder.AppendLine(string.Format(@"SELECT ROW_NUMBER() OVER(ORDER BY FPRICE DESC) AS FSEQ,(CASE WHEN t1.FPRICE >={0} THEN '{1}'", minValue, groupNumber));

            for (int i = 1; i < count; i++)
            {
                long maxValue1 = Convert.ToInt64(listABCEntity[i]["Value"]);
                long minValue1 = Convert.ToInt64(listABCEntity[i - 1]["Value"]);
                string groupNumber1 = ToSqlText(listABCEntity[i]["GroupNumber"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE >= {0} AND t1.FPRICE < {1} THEN '{2}'", maxValue1, minValue1, groupNumber1));
            }
            groupNumber = ToSqlText(listABCEntity[count]["GroupNumber"]);
            strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE < {0} THEN '{1}' END) AS FGROUPNO,", maxValue, groupNumber));

            string groupName = ToSqlText(listABCEntity[0]["GroupName"]);
            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FPRICE >={0} THEN '{1}'", minValue, groupName));
            for (int i = 1; i < count; i++)
            {
                long minValue1 = Convert.ToInt64(listABCEntity[i]["Value"]);
                long maxValue1 = Convert.ToInt64(listABCEntity[i - 1]["Value"]);
                string groupName1 = ToSqlText(listABCEntity[i]["GroupName"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE >= {0} AND t1.FPRICE < {1} THEN '{2}'", minValue1, maxValue1, groupName1));
            }
            groupName = ToSqlText(listABCEntity[count]["GroupName"]);
            strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE < {0} THEN '{1}' END) AS FGROUPNAME,", maxValue, groupName));

            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FPRICE >={0} THEN t1.FMATERIALID", minValue));
            for (int i = 1; i < count; i++)
            {
                long value = Convert.ToInt64(listABCEntity[i]["Value"]);
                long upperLimit = Convert.ToInt64(listABCEntity[i - 1]["Value"]);
                string groupNumber1 = Convert.ToString(listABCEntity[i]["GroupName"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE >= {0} AND t1.FPRICE < {1} THEN t1.FMATERIALID", value, upperLimit));
            }
            strBuilder.AppendLine(string.Format(@"WHEN t1.FPRICE < {0} THEN t1.FMATERIALID END) AS FMATERIALID,", maxValue));

            // This is the only column list that differs from GroupingFunction. The target table
            // therefore needs an FPrice column.
            strBuilder.AppendLine("FPRICE AS FPrice,");
            strBuilder.AppendLine("ROW_NUMBER() OVER(ORDER BY FPRICE DESC) AS FTMPID,");
            strBuilder.AppendLine("1 AS FFlag,");
            strBuilder.AppendLine("FMUSTSELECT AS FMustselect,");
            strBuilder.AppendLine("FISCYCLECOUNT AS FIsCycleCount");
            strBuilder.AppendLine(string.Format("FROM {0} t1", tbName));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Bands tbNameRatio3 rows by running share. Each entry's Ratio is a percentage width, and
        /// the bands are stacked in list order.
        /// </summary>
        public void InvAmountGroupingFunction(List<SqlObject> listSqlObj, List<DynamicObject> listABCEntity, string tableName)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine(string.Format(@"INSERT INTO {0} (FSEQ,FGroupNO,FGroupName,FMaterialID,FTmpID,FFlag,FMustselect,FIsCycleCount)", tableName));

            // All entries get closed bands here. With Ratios 70, 20 and 10, the bands are
            // FSUMRATIO <= 70, over 70 up to 90, and over 90 up to 100. A row whose FSUMRATIO is
            // above the total of all Ratios matches no WHEN and gets NULL group number, name and
            // material.
            int count = listABCEntity.Count;
            //获取第一分组的比率
            decimal ratio = Convert.ToDecimal(listABCEntity[0]["Ratio"]);
            //分组编码
            string groupNumber = ToSqlText(listABCEntity[0]["GroupNumber"]);
            // Ascending FSUMRATIO puts the materials that fill the running share first, which are
            // the largest amounts, at FSEQ 1.
            strBuilder.AppendLine(string.Format(@"SELECT ROW_NUMBER() OVER(ORDER BY FSUMRATIO ASC) AS FSEQ,(CASE WHEN t1.FSUMRATIO <={0} THEN '{1}'", ratio, groupNumber));

            for (int i = 1; i < count; i++)
            {
                decimal minValue1 = Convert.ToDecimal(listABCEntity[i]["Ratio"]);
                // ratio becomes the running total up to this entry, so ratio - minValue1 is the
                // previous running total, the exclusive lower bound.
                ratio += minValue1;
                string groupNumber1 = ToSqlText(listABCEntity[i]["GroupNumber"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} AND t1.FSUMRATIO <= {1} THEN '{2}'", ratio - minValue1, ratio, groupNumber1));
            }

            strBuilder.AppendLine("END) AS FGROUPNO,");

            // Reset so the name CASE is built from the same running totals as the number CASE.
            ratio = Convert.ToDecimal(listABCEntity[0]["Ratio"]);
            string groupName = ToSqlText(listABCEntity[0]["GroupName"]);
            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FSUMRATIO <={0} THEN '{1}'", ratio, groupName));
            for (int i = 1; i < count; i++)
            {
                ratio += Convert.ToDecimal(listABCEntity[i]["Ratio"]);
                groupName = ToSqlText(listABCEntity[i]["GroupName"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} AND t1.FSUMRATIO <= {1} THEN '{2}'", ratio - Convert.ToDecimal(listABCEntity[i]["Ratio"]), ratio, groupName));
            }

            strBuilder.AppendLine("END) AS FGROUPNAME,");

            // Reset again for the material-id CASE, which follows the same bands.
            ratio = Convert.ToDecimal(listABCEntity[0]["Ratio"]);
            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FSUMRATIO <={0} THEN t1.FMATERIALID", ratio));
            for (int i = 1; i < count; i++)
            {
                ratio += Convert.ToDecimal(listABCEntity[i]["Ratio"]);

                strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} AND t1.FSUMRATIO <= {1} THEN t1.FMATERIALID", ratio - Convert.ToDecimal(listABCEntity[i]["Ratio"])
                    , ratio));
            }

            strBuilder.AppendLine("END) AS FMATERIALID,");

            // FTMPID follows FSUMRATIO order. UpdateTableName relies on this, because the smallest
            // FTMPID in a group is the row with the lowest running share in that group.
            strBuilder.AppendLine("ROW_NUMBER() OVER(ORDER BY FSUMRATIO ASC) AS FTMPID,");
            strBuilder.AppendLine("1 AS FFlag,");
            strBuilder.AppendLine("FMUSTSELECT AS FMustselect,");
            strBuilder.AppendLine("FISCYCLECOUNT AS FIsCycleCount");
            strBuilder.AppendLine(string.Format("FROM {0} t1", tbNameRatio3));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        public void InvAmountGroupingFunctionForReport(List<SqlObject> listSqlObj, List<DynamicObject> listABCEntity, string tableName)
        {
            // Bands the rows like InvAmountGroupingFunction, but it also carries the amount and
            // share columns for display.
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine(string.Format(@"INSERT INTO {0} (FSEQ,FGroupNO,FGroupName,FMaterialID,FIOAMOUNT,FTEMPRATIO,FSUMRATIO,FTmpID,FFlag,FMustselect,FIsCycleCount)", tableName));

            int count = listABCEntity.Count;
            //获取第一分组的比率
            decimal ratio = Convert.ToDecimal(listABCEntity[0]["Ratio"]);
            //分组编码
            string groupNumber = ToSqlText(listABCEntity[0]["GroupNumber"]);
            strBuilder.AppendLine(string.Format(@"SELECT ROW_NUMBER() OVER(ORDER BY FSUMRATIO ASC) AS FSEQ,(CASE WHEN t1.FSUMRATIO <={0} THEN '{1}'", ratio, groupNumber));

            for (int i = 1; i < count; i++)
            {
                decimal minValue1 = Convert.ToDecimal(listABCEntity[i]["Ratio"]);
                ratio += minValue1;
                string groupNumber1 = ToSqlText(listABCEntity[i]["GroupNumber"]);

                // The last entry is left open above, so any FSUMRATIO over the previous running
                // total, including values above 100, falls into it instead of getting NULL.
                if (i == count - 1)
                {
                    strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} THEN '{1}'", ratio - minValue1, groupNumber1));
                }
                else
                {
                    strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} AND t1.FSUMRATIO <= {1} THEN '{2}'", ratio - minValue1, ratio, groupNumber1));
                }
            }

            strBuilder.AppendLine("END) AS FGROUPNO,");

            ratio = Convert.ToDecimal(listABCEntity[0]["Ratio"]);
            string groupName = ToSqlText(listABCEntity[0]["GroupName"]);
            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FSUMRATIO <={0} THEN '{1}'", ratio, groupName));
            for (int i = 1; i < count; i++)
            {
                ratio += Convert.ToDecimal(listABCEntity[i]["Ratio"]);
                groupName = ToSqlText(listABCEntity[i]["GroupName"]);

                // The name CASE uses the same open last band as the number CASE.
                if (i == count - 1)
                {
                    strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} THEN '{1}'", ratio - Convert.ToDecimal(listABCEntity[i]["Ratio"]), groupName));
                }
                else
                {
                    strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} AND t1.FSUMRATIO <= {1} THEN '{2}'", ratio - Convert.ToDecimal(listABCEntity[i]["Ratio"]), ratio, groupName));
                }
            }

            strBuilder.AppendLine("END) AS FGROUPNAME,");

            ratio = Convert.ToDecimal(listABCEntity[0]["Ratio"]);
            strBuilder.AppendLine(string.Format(@"(CASE WHEN t1.FSUMRATIO <={0} THEN t1.FMATERIALID", ratio));
            for (int i = 1; i < count; i++)
            {
                ratio += Convert.ToDecimal(listABCEntity[i]["Ratio"]);

                // The material-id CASE uses the same open last band, so every row past the first
                // bound keeps its material id.
                if (i == count - 1)
                {
                    strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} THEN t1.FMATERIALID", ratio - Convert.ToDecimal(listABCEntity[i]["Ratio"])));
                }
                else
                {
                    strBuilder.AppendLine(string.Format(@"WHEN t1.FSUMRATIO > {0} AND t1.FSUMRATIO <= {1} THEN t1.FMATERIALID", ratio - Convert.ToDecimal(listABCEntity[i]["Ratio"])
, ratio));
                }
            }

            strBuilder.AppendLine("END) AS FMATERIALID,");

            // Amount, single share and running share are copied as they are from tbNameRatio3.
            strBuilder.AppendLine("FIOAMOUNT AS FIOAMOUNT,");
            strBuilder.AppendLine("FTEMPRATIO AS FTEMPRATIO,");
            strBuilder.AppendLine("FSUMRATIO AS FSUMRATIO,");
            strBuilder.AppendLine("ROW_NUMBER() OVER(ORDER BY FSUMRATIO ASC) AS FTMPID,");
            strBuilder.AppendLine("1 AS FFlag,");
            strBuilder.AppendLine("FMUSTSELECT AS FMustselect,");
            strBuilder.AppendLine("FISCYCLECOUNT AS FIsCycleCount");
            strBuilder.AppendLine(string.Format("FROM {0} t1", tbNameRatio3));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        public void InputTmpTable2(List<SqlObject> listSqlObj, object Object, string tableName)
        {
            // Renumbers grouped rows within each group. tbName2 receives FSEQ 1, 2, ... per group,
            // matched to rows by FTMPID.
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine(string.Format("INSERT INTO {0} (FSEQ, FTMPID)", tbName2));

            DynamicObjectCollection listABCEntity = null;
            FilterParameter filterObject;
            if (Object is FilterParameter)
            {
                filterObject = Object as FilterParameter;
                // The group list comes from the ABCEntityFilter collection. If the object is
                // neither type, the collection stays null and the Count read below throws
                // NullReferenceException.
                listABCEntity = filterObject.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            }

            IRptParams rptParams;
            if (Object is IRptParams)
            {
                rptParams = Object as IRptParams;
                listABCEntity = rptParams.FilterParameter.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            }

            // An empty collection makes count - 1 negative, and the last-entry read throws.
            int count = listABCEntity.Count;
            for (int i = 0; i < count - 1; i++)
            {
                string groupNumber = ToSqlText(listABCEntity[i]["GroupNumber"]);
                // Each group gets its own ROW_NUMBER ordered by FTMPID, so numbering restarts per
                // group. For example, group A with FTMPID 1, 2, 3 gives FSEQ 1, 2, 3, and group B
                // with FTMPID 4, 5 gives FSEQ 1, 2. UNION drops identical rows, so a group number
                // listed twice contributes its rows once.
                strBuilder.AppendLine(string.Format("(SELECT ROW_NUMBER() OVER(ORDER BY FTMPID) AS FSEQ,FTMPID FROM {0} WHERE FGROUPNO = '{1}') UNION", tableName, groupNumber));
            }
            string groupNumberLast = ToSqlText(listABCEntity[count - 1]["GroupNumber"]);
            strBuilder.AppendLine(string.Format("(SELECT ROW_NUMBER() OVER(ORDER BY FTMPID) AS FSEQ,FTMPID FROM {0} WHERE FGROUPNO = '{1}')", tableName, groupNumberLast));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        public void UpdateTmpTableFseq(List<SqlObject> listSqlObj, string tableName)
        {
            StringBuilder strBuilder = new StringBuilder();

            // Copies the per-group FSEQ from tbName2 onto the matching FTMPID. The subquery
            // expects at most one tbName2 row per FTMPID.
            strBuilder.AppendLine(string.Format("UPDATE {0} SET FSEQ=(SELECT FSEQ FROM {1} WHERE {2}.FTMPID={3}.FTMPID)", tableName, tbName2, tableName, tbName2));
            // The EXISTS limits the update to rows that have a match. Without it, rows missing
            // from tbName2 would have FSEQ set to NULL.
            strBuilder.AppendLine(string.Format("WHERE EXISTS(SELECT 1 FROM {0} WHERE {1}.FTMPID={2}.FTMPID)", tbName2, tableName, tbName2));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 导入临时表库存积压分析
        /// </summary>
        public void InputInvAmountTmpTable2(List<SqlObject> listSqlObj)
        {
            // Sums the amount per material from tbNameRatio. FSUM starts as the same sum and
            // FRATIO starts at 0, until the two update methods fill them in.
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine(string.Format("INSERT INTO {0} (FMATERIALID,FIOAMOUNT,FSUM,FRATIO)", tbNameRatio2));
            strBuilder.AppendLine("SELECT FMATERIALID AS FMATERIALID,SUM(FIOAMOUNT) AS FIOAMOUNT,SUM(FIOAMOUNT) AS FSUM,0 AS FRATIO");
            // HAVING drops materials whose summed amount is zero or negative. For example, +50 and
            // -50 for one material leave it out completely.
            strBuilder.AppendLine(string.Format(@"FROM {0} GROUP BY FMATERIALID HAVING SUM(FIOAMOUNT) > 0", tbNameRatio));
            strBuilder.AppendLine("ORDER BY FIOAMOUNT DESC");

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 更新FSUM
        /// </summary>
        public void UpdateInvAmountTmpTable2S(List<SqlObject> listSqlObj)
        {
            StringBuilder strBuilder = new StringBuilder();

            // Every row gets the same grand total. For example, rows of 60, 30 and 10 each get
            // FSUM 100.
            strBuilder.AppendLine(string.Format("UPDATE {0} SET FSUM=(SELECT SUM(FIOAMOUNT) FROM {1})", tbNameRatio2, tbNameRatio2));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 更新FRATIO
        /// </summary>
        public void UpdateInvAmountTmpTable2R(List<SqlObject> listSqlObj)
        {
            StringBuilder strBuilder = new StringBuilder();

            // FRATIO is the row's percentage of the total, so 60 of 100 gives 60. Every remaining
            // row has a positive sum, so the divisor is positive whenever a row exists and an
            // empty table updates nothing.
            strBuilder.AppendLine(string.Format("UPDATE {0} SET FRATIO=FIOAMOUNT/(SELECT SUM(FIOAMOUNT) FROM {1})*100", tbNameRatio2, tbNameRatio2));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        public void InputInvAmountTmpTab3Oralce(List<SqlObject> listSqlObj)
        {
            StringBuilder strBuilder = new StringBuilder();

            // The dialect marker passes the statement through unchanged, so the Oracle ROWNUM
            // syntax reaches the server as written.
            strBuilder.AppendLine("/*dialect*/");
            strBuilder.AppendLine(string.Format("INSERT INTO {0} (FMATERIALID,FMUSTSELECT,FISCYCLECOUNT,FIOAMOUNT,FTEMPRATIO,FSUMRATIO)", tbNameRatio3));
            strBuilder.AppendLine(string.Format(@"SELECT a.FMATERIALID AS FMATERIALID,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT,
                                            a.FIOAMOUNT AS FIOAMOUNT,a.FRATIO,a.FRATIO + CASE WHEN ((SELECT SUM(FRATIO) FROM {0} a2 WHERE ROWNUM <= a.rn -1) <> 0)", tbNameRatio2));
            strBuilder.AppendLine(string.Format("OR ((SELECT SUM(FRATIO) FROM {0} a2 WHERE ROWNUM <= a.rn -1) IS NOT NULL) THEN", tbNameRatio2));
            strBuilder.AppendLine(string.Format("(SELECT SUM(FRATIO) FROM {0} a2 WHERE ROWNUM <= a.rn -1)", tbNameRatio2));
            strBuilder.AppendLine("ELSE 0 END AS FSUMRATIO");
            // rn is assigned by ROWNUM as tbNameRatio2 is read, so the running total follows that
            // read order. The ROWID column is not filled on this path.
            strBuilder.AppendLine(string.Format("FROM(SELECT ROWNUM rn, FMATERIALID,FIOAMOUNT,FRATIO FROM {0}) a", tbNameRatio2));
            // The inner join drops materials with no T_BD_MATERIALSTOCK row. The must-count and
            // cycle-count flags come from that table.
            strBuilder.AppendLine("INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=a.FMATERIALID");

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        public void InputInvAmountTmpTab3Sql(List<SqlObject> listSqlObj)
        {
            StringBuilder strBuilder = new StringBuilder();

            // ROWID orders the rows by amount, with the largest first. The running-total UPDATE
            // that follows sums the shares in ROWID order.
            strBuilder.AppendLine(string.Format("INSERT INTO {0} (ROWID,FMATERIALID,FMUSTSELECT,FISCYCLECOUNT,FIOAMOUNT,FTEMPRATIO)", tbNameRatio3));
            strBuilder.AppendLine(string.Format(@"SELECT ROW_NUMBER() OVER(ORDER BY a.FIOAMOUNT DESC) ROWID,a.FMATERIALID AS FMATERIALID,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT,
                                            a.FIOAMOUNT AS FIOAMOUNT,a.FRATIO AS FTEMPRATIO FROM {0} a", tbNameRatio2));
            // As in the Oracle variant, materials with no T_BD_MATERIALSTOCK row are left out, and
            // the two flags come from that table.
            strBuilder.AppendLine("INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=a.FMATERIALID");
            strBuilder.AppendLine("ORDER BY a.FIOAMOUNT DESC");

            // The insert is queued as its own statement so that the dialect batch below runs only
            // after ROWID is in place.
            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));

            strBuilder.Clear();
            // The dialect marker sends this batch to the server unchanged. It is needed because
            // the DECLARE and the UPDATE ... FROM form exist only in SQL Server.
            strBuilder.AppendLine("/*dialect*/");
            strBuilder.AppendLine("DECLARE @amount DECIMAL(23,10)");
            strBuilder.AppendLine("SET @amount = 0");
            // Each row's FSUMRATIO is the sum of FTEMPRATIO over all rows whose ROWID is at most
            // its own, so FSUMRATIO becomes the cumulative share in descending-amount order, for
            // example 60, 90, 100. The result does not depend on the physical update order.
            strBuilder.AppendLine(string.Format(@"UPDATE t1 SET FSUMRATIO = (SELECT SUM(t2.FTEMPRATIO) FROM {0} t2 WHERE t2.ROWID <= t1.ROWID)", tbNameRatio3));
            // The UPDATE ... FROM form names the table through the alias t1, which lets the
            // subquery refer to the outer row.
            strBuilder.AppendLine(string.Format("FROM {0} t1", tbNameRatio3));

            listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));
        }

        public void UpdateTableName(List<SqlObject> listSqlObj, List<DynamicObject> listABCEntity, string tableName)
        {
            // After banding, moves the first row of each next group up into the previous group
            // when that row's running share has reached the previous group's cumulative limit.
            StringBuilder strBuilder;

            int count = listABCEntity.Count;

            #region 库存积压分析

            strBuilder = new StringBuilder();
            decimal ratio = 0;

            // Each boundary between entry i and entry i + 1 gets one UPDATE. The last entry has no
            // group after it, so it gets none.
            for (int i = 0; i < count - 1; i++)
            {
                decimal ratioN = Convert.ToDecimal(listABCEntity[i]["Ratio"]);
                // ratio is the cumulative limit through entry i. With Ratios 70, 20 and 10, it is
                // 70 at the first boundary and 90 at the second.
                ratio += ratioN;

                string groupNumber = ToSqlText(listABCEntity[i]["GroupNumber"]);
                string groupName = ToSqlText(listABCEntity[i]["GroupName"]);
                string groupNumber1 = ToSqlText(listABCEntity[i + 1]["GroupNumber"]);

                // The target is the row with the smallest FTMPID in the next group, which is its
                // lowest running share. For example, a material whose running share is 75 sits in
                // the second band because 75 > 70. It is moved to the first group because 75 >=
                // 70, so the material that crosses a limit is counted in the upper group.
                strBuilder.AppendLine(string.Format("UPDATE {0} SET FGROUPNO='{1}',FGROUPNAME='{2}' WHERE FTMPID=(SELECT MIN(FTMPID) FROM {3} WHERE FGROUPNO='{4}')",
    tableName, groupNumber, groupName, tableName, groupNumber1));
                // The scalar subquery expects one tbNameRatio3 row per material. More than one
                // would make it return several values.
                strBuilder.AppendLine(string.Format("AND (SELECT FSUMRATIO FROM {0} WHERE {1}.FMATERIALID={2}.FMATERIALID)>={3}",
                    tbNameRatio3, tbNameRatio3, tableName, ratio));

                // One statement is queued per boundary, in list order. Each one reads only the
                // group after its boundary, so an earlier move does not change which row a later
                // boundary picks.
                listSqlObj.Add(new SqlObject(strBuilder.ToString(), new List<SqlParam>()));

                strBuilder = new StringBuilder();
            }
            #endregion
        }

        public void DeleteTmpTable(Context ctx, string[] tmpTables)
        {
            foreach (var item in tmpTables)
            {
                // Blank names are skipped, so fields for tables that were never created can be
                // passed without error.
                if (!string.IsNullOrWhiteSpace(item))
                {
                    DBUtils.DropSessionTemplateTable(ctx, item);
                }
            }
        }
        #endregion
        #region SQL DataSource
        /// <summary>
        /// Implemented by subclasses to load the source rows for the given filter and table; the
        /// meaning of the returned flag is defined there.
        /// </summary>
        public abstract bool FillValue(Context ctx, FilterParameter filterObject, string tableName);
        /// <summary>
        /// Implemented by subclasses to produce the report version of the grouped data in the given
        /// table from report parameters.
        /// </summary>
        public abstract void GetABCGroupDataForReport(Context ctx, IRptParams filterObject, string tableName);
        #endregion
    }
}
