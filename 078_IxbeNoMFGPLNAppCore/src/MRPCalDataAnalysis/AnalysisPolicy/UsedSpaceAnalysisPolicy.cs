/*
 * Measures how many rows and how much space the MRP calculation tables take, then derives per-run
 * and per-day figures and stores them on the shared analysis data object. GetTables supplies a
 * fixed table list, and AnalysisSpaceUsed measures it in one of two ways. On SQL Server it calls
 * sp_spaceused per table for rows, data and index size. On other databases it reads segment sizes
 * from USER_SEGMENTS in one query and counts rows per table. The per-run figures it writes,
 * PerCountDataRecord and PerCountDataSpace, are what OutCtrlDataAnalysisPolicy scales its own
 * counts by.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy
{
    /// <summary>
    /// 数据占用空间
    /// </summary>
    public class UsedSpaceAnalysisPolicy : AbstractAnalysisPolicy
    {
        /// <summary>
        /// 策略实现方法
        /// </summary>
        public override void Analysis()
        {
            base.Analysis();
            //获取表信息
            var tables = GetTables();
            //分析数据占用量
            AnalysisSpaceUsed(tables);
        }

        /// <summary>
        /// Totals the rows and the space in MB over the given tables, then divides both by
        /// AllCalCount and CalDayCount from the shared data object. Both must be non-zero: a
        /// decimal division by zero throws, and the engine's Run reports it as a failure.
        /// </summary>
        private void AnalysisSpaceUsed(List<string> tables)
        {
            long rowCount = 0;

            // Stays 0 until one of the two branches below adds to it; both branches work in MB.
            decimal dataSize = 0;

            //总的空间占用量  MB
            if (Context.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                // BYTES/1024/1024 turns bytes into MB. Only TABLE segments are summed, so index
                // space is not part of this figure, whereas the SQL Server branch adds index_size.
                // SEGMENT_NAME is matched exactly, so names must be in the case the catalog stores
                // (upper case for unquoted Oracle identifiers).
                const string strTableSpace = @"/*dialect*/ SELECT SUM(BYTES)/1024/1024 AS FSPACESIZE FROM USER_SEGMENTS WHERE SEGMENT_TYPE='TABLE' AND SEGMENT_NAME IN('{0}') ";
                // Joining with ',' inside the template's outer quotes gives a quoted list; for
                // example, T_PLN_MRPLOG and T_PLN_MRPLOG_L become
                // IN('T_PLN_MRPLOG','T_PLN_MRPLOG_L').
                string sqlTableSpace = string.Format(strTableSpace, String.Join("','", tables));
                dataSize = DBUtils.ExecuteScalar<decimal>(Context, sqlTableSpace, 0);
            }
            //sqlserver 内置存储过程 统计表大小
            string str = "/*dialect*/ SP_SPACEUSED {0} ";
            string tempSql = "";
            foreach (var tableName in tables)
            {
                // The database type does not change inside the loop, so every table takes the same
                // branch as the space query above.
                if (Context.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    tempSql = string.Format(str, tableName);
                    // sp_spaceused returns a row for the table with columns such as rows, data and
                    // index_size; only the first row is read.
                    var data = DBUtils
                        .ExecuteDynamicObject(Context, tempSql, null, null, CommandType.Text, new SqlParam[0])
                        .FirstOrDefault();
                    // If the call returns no row, the table adds nothing to either total.
                    if (data != null)
                    {
                        //影响行数
                        long tempRowCount = data.GetDynamicValue<long>("rows", 0);
                        // sp_spaceused reports sizes as text such as "2048 KB". The unit is
                        // stripped so the number can be parsed, and dividing by 1024 gives MB, 2
                        // in this case.
                        string sizeData = data.GetDynamicValue<string>("data", null).Replace("KB", "").Trim();
                        //占用大小 换算单位MB
                        decimal tempDataSize = Convert.ToDecimal(sizeData)/1024;
                        string sizeIndexData = data.GetDynamicValue<string>("index_size", null).Replace("KB", "").Trim();
                        //占用大小 换算单位MB
                        decimal tempIndexDataSize = Convert.ToDecimal(sizeIndexData)/1024;
                        rowCount += tempRowCount;
                        // Data and index size both go into the total, so on SQL Server the space
                        // figure includes indexes.
                        dataSize += (tempDataSize + tempIndexDataSize);
                    }
                }
                else
                {
                    //快速统计行数
                    tempSql = string.Format("/*dialect*/ SELECT COUNT(1) AS FCOUNT FROM {0} ", tableName);
                    // On this branch, row counts come from a full COUNT(1) per table, while the
                    // space came from the single query above.
                    rowCount += DBUtils.ExecuteScalar<long>(Context, tempSql, 0);
                }
            }

            //运算次数
            long calCount = AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue<long>("AllCalCount", 0L);
            //统计时间跨度天数
            long calDayCount = AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue<long>("CalDayCount", 0L);
            //平均每天运算次数
            decimal perDayCalCount = AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue<decimal>("PerDayCalCount", 0m);

            // Example: 10,000 rows over AllCalCount 4 give 2500 records per run, and with
            // CalDayCount 5, 2000 per day, both rounded up by Math.Ceiling. Space is divided the
            // same way but rounded to Precision() instead.
            var perCountDateCount = Math.Ceiling(((decimal) rowCount)/calCount);
            //平均每天数据量  统计时间跨度应用运算天数
            var perDayDateCount = Math.Ceiling(((decimal) rowCount)/calDayCount);

            //每次运算数据占用量
            var perCountDateSpace = MathUtil.Round(dataSize/calCount, Precision(), default(RoundMode));
            //平均每天数据占用量
            var perDayDateSpace = MathUtil.Round(dataSize/calDayCount, Precision(), default(RoundMode));

            // PerCountDataRecord and PerCountDataSpace written here are read back by
            // OutCtrlDataAnalysisPolicy when it runs later on the same data object.
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("AllDataRecord", rowCount);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerCountDataRecord", perCountDateCount);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDayDataRecord", perDayDateCount);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("AllDataSpace", dataSize);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerCountDataSpace", perCountDateSpace);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDayDataSpace", perDayDateSpace);
        }

        /// <summary>
        /// 获取配置表
        /// </summary>
        /// <returns></returns>
        private List<string> GetTables()
        {
            // The same list feeds both the USER_SEGMENTS IN clause and the per-table loop, so a
            // name added here is measured on either database.
            List<String> tables = new List<String>();
            //基础数据
            tables.Add("T_ENG_BOMEXPANDOPTION");
            tables.Add("T_ENG_BOMEXPANDSOURCE");
            tables.Add("T_ENG_BOMEXPANDSOURCE_D");
            tables.Add("T_ENG_BOMEXPANDRESULT");
            tables.Add("T_ENG_BOMEXPANDRESULT_A");
            tables.Add("T_ENG_BOMEXPANDRESULT_D");
            tables.Add("T_PLN_BOMINTEGRITYCHECK");
            //物料需求明细
            tables.Add("T_PLN_MTRLDSDETAILDATA");
            //物料需求汇总
            tables.Add("T_PLN_MTRLDSSUMMARYDATA");
            tables.Add("T_PLN_MTRLDSAUXPROPDATA");
            //客户订单预测报表分类汇总
            tables.Add("T_PLN_MTRLSUBSUGRPT");
            //运算单
            tables.Add("T_MRP_COMPUTEBILL");
            //库存信息
            tables.Add("T_MRP_COMPUTEDATA");
            //需求
            tables.Add("T_MRP_DEMANDDATA");
            tables.Add("T_MRP_DEMANDDATA_F");
            tables.Add("T_MRP_DEMANDDATA_W");
            //异常
            tables.Add("T_MRP_EXCEPTIONDATA");
            tables.Add("T_PLN_EXPMSGADJUSTRECORD");
            //物料
            tables.Add("T_MRP_MATERIALDATA");
            tables.Add("T_MRP_MATERIALDATA_C");
            //关联信息
            tables.Add("T_MRP_RESERVELINK");
            tables.Add("T_MRP_RESERVELINKENTRY");
            tables.Add("T_SIM_RESERVELINK");
            tables.Add("T_SIM_RESERVELINKENTRY");
            //供给
            tables.Add("T_MRP_SUPPLYDATA");
            //调整信息
            tables.Add("T_MRP_NETADJUSTDATA");
            //日志
            tables.Add("T_PLN_MRPLOG");
            tables.Add("T_PLN_MRPLOG_L");
            tables.Add("T_PLN_MRPLOGENTRY");
            tables.Add("T_PLN_MRPLOGENTRY_L");
            //选项
            tables.Add("T_PLN_MRPPLANAREAOPTION");
            tables.Add("T_PLN_MRPDSOPTION");
            tables.Add("T_PLN_MRPDSOPTIONENTRY");
            tables.Add("T_PLN_MRPDEMANDOPTION");
            tables.Add("T_PLN_MRPSUPPLYOPTION");
            tables.Add("T_PLN_MRPCALCOPTION");
            tables.Add("T_PLN_MRPMERGEOPTION");
            tables.Add("T_PLN_MRPRELEASEOPTION");
            tables.Add("T_PLN_MRPSTOCKOPTION");
            tables.Add("T_PLN_MRPOTHEROPTION");
            // The option header table that OutCtrlDataAnalysisPolicy matches option rows against
            // is measured along with its detail tables.
            tables.Add("T_PLN_MRPOPTION");
            return tables;
        }
    }
}
