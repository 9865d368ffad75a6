/*
 * Counts rows left in the MRP result, reservation-link and option tables whose key no longer
 * matches any row in the log or option header table. It then turns that count into size estimates
 * and stores them on the shared analysis data object. GetSqls builds one COUNT query per table
 * pair. OutCtrlDataAnalysis runs them all, sums the counts and scales the sum by the per-run
 * record and space figures that UsedSpaceAnalysisPolicy writes to the same object. This policy
 * therefore depends on the space policy running earlier in the engine's Seq order; otherwise those
 * figures fall back to zero defaults.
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

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy
{
    /// <summary>
    /// 特殊操作数据
    /// </summary>
    public class OutCtrlDataAnalysisPolicy : AbstractAnalysisPolicy
    {
        /// <summary>
        /// 策略实现方法
        /// </summary>
        public override void Analysis()
        {
            base.Analysis();
           
            //获取配置
            var configList = GetSqls();
            //分析特殊操作数据占用
            OutCtrlDataAnalysis(configList);
        }

        /// <summary>
        /// 统计特殊操作数据的数量及占用空间
        /// </summary>
        private void OutCtrlDataAnalysis(List<string> sqls)
        {
            // rowCount adds up the leftover rows of every table pair.
            long rowCount = 0;
            //先统计没有进行序时簿处理的总的数据个数
            long count;
            foreach (var str in sqls)
            {
                // Each query returns one COUNT value for one table, and the queries run one after
                // another on the current context.
                count = DBUtils.ExecuteScalar<long>(Context, str, 0);
                rowCount += count;
            }

            // With nothing left over, none of the OC fields are written, so they keep whatever
            // values the data object already holds.
            if (rowCount == 0)
            {
                return;
            }
            //统计时间跨度天数
            long calDayCount = AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue<long>("CalDayCount", 0L);
            //每次运算的数据记录数
            decimal perCountDataRecord = AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue<decimal>("PerCountDataRecord", 0m);
            //每 N个 MRP记录占用空间   用来评估总的占用空间大小
            decimal perCountDataSpace = AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue<decimal>("PerCountDataSpace", 0m);
            //总的数据量
            var allDataCount = Math.Ceiling(((decimal)rowCount) / perCountDataRecord);
            //平均每天数据量
            var perDayDataCount = Math.Ceiling(allDataCount / calDayCount);
            // Unlike perDayDataCount above, this divides the raw row count, not the run-equivalent
            // count, by the day span. Example: rowCount 2500, PerCountDataRecord 1000 and
            // CalDayCount 2 give allDataCount ceil(2.5)=3, perDayDataCount ceil(1.5)=2 and
            // perDayCalCount 1250. With PerCountDataSpace 4.2, the estimate is 12.6 in all and 6.3
            // per day, rounded to Precision(). Both divisors must be non-zero: a decimal division
            // by zero throws, and the engine's Run turns that into a failed result.
            var perDayCalCount = Math.Ceiling(((decimal)rowCount) / calDayCount);
            //估算的三表空间占用大小（以N次运算记录的空间占用计算）
            decimal allDataSpace = MathUtil.Round(perCountDataSpace * allDataCount, Precision(), default(RoundMode));
            //平均每天数据占用量
            decimal perDayDataSpace = MathUtil.Round(allDataSpace / calDayCount, Precision(), default(RoundMode));
            // The Record fields hold raw row counts, the Count fields hold run-equivalents, and
            // the Space fields are in the unit of PerCountDataSpace, which the space policy writes
            // in MB.
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("AllOCDataRecord", rowCount);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDayOCDataRecord", perDayCalCount);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("AllOCCount", allDataCount);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDayOCCount", perDayDataCount);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("AllOCDataSpace", allDataSpace);
            AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDayOCDataSpace", perDayDataSpace);
        }



        /// <summary>
        /// 获取用于判断序时簿数据的sql
        /// </summary>
        /// <returns></returns>
        private List<string> GetSqls()
        {
            List<string> sqls = new List<string>();
            // Each tuple pairs a table and its key column with the table and column that key must
            // exist in.
            List<Tuple<string, string,string, string, string>> tables = new List<Tuple<string, string,string, string, string>>();
            //主表名称、表中用来区分序时簿的字段、MRP记录表名称、MRP记录表中用来区分序时簿的字段、额外的条件
            tables.Add(new Tuple<string, string, string,string, string>("T_PLN_BOMINTEGRITYCHECK", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID",""));
            tables.Add(new Tuple<string, string, string,string, string>("T_PLN_MTRLDSDETAILDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string,string, string>("T_PLN_MTRLDSSUMMARYDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MTRLDSAUXPROPDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string,string, string>("T_PLN_MTRLSUBSUGRPT", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_DEMANDDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_MATERIALDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_SUPPLYDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_WRITEOFFRELATION", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_EXCEPTIONDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_NETADJUSTDATA", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            // The reservation-link tables tie back to the log through FGENERATEID rather than
            // FCOMPUTEID.
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_RESERVELINK", "FGENERATEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_MRP_RESERVELINKENTRY", "FGENERATEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_SIM_RESERVELINK", "FGENERATEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_SIM_RESERVELINKENTRY", "FGENERATEID", "T_PLN_MRPLOG", "FCOMPUTEID", ""));
            // The extra clause is appended after the NOT EXISTS, so it must start with AND. Here
            // it keeps rows with a null FCOMPUTEID out of the count; a null never equals a log
            // key, so those rows would otherwise always be counted.
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPOPTION", "FCOMPUTEID", "T_PLN_MRPLOG", "FCOMPUTEID", "AND T_PLN_MRPOPTION.FCOMPUTEID IS NOT NULL"));
            // The option detail tables are matched by FID against the option header table instead
            // of the log, so they count rows whose header row is gone.
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPPLANAREAOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPDSOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPDSOPTIONENTRY", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPDEMANDOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPSUPPLYOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPCALCOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPMERGEOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPRELEASEOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPSTOCKOPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            tables.Add(new Tuple<string, string, string, string, string>("T_PLN_MRPOTHEROPTION", "FID", "T_PLN_MRPOPTION", "FID", ""));
            // {0} and {1} are the counted table and its key column, {2} and {3} the reference
            // table (aliased TT) and its column, and {4} the trailing clause.
            string strSQL = @" SELECT COUNT(1) FCOUNT FROM {0} WHERE NOT EXISTS(SELECT 1 FROM {2} TT WHERE TT.{3}={0}.{1}) {4} ";
            string sql;
            foreach (var it in tables)
            {
                // Example: the T_MRP_RESERVELINK tuple yields SELECT COUNT(1) FCOUNT FROM
                // T_MRP_RESERVELINK WHERE NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG TT WHERE
                // TT.FCOMPUTEID=T_MRP_RESERVELINK.FGENERATEID) with an empty trailing clause.
                sql = string.Format(strSQL, it.Item1, it.Item2, it.Item3, it.Item4, it.Item5);
                sqls.Add(sql);
            }
            // There is one query per tuple, in list order; the caller only sums the results, so
            // the order has no effect on the totals.
            return sqls;
        }
    }
}
