/*
 * Builds the SQL text that reads demand-side or supply-side detail rows, and provides helpers that
 * splice extra text into such a statement. BuildGetDetailDataSQL assembles separate SELECT,
 * FROM/JOIN and WHERE parts into one statement. AddSelectSQL, AddJoinSQL and AddWhereSQL then
 * insert text before the first FROM, before the first WHERE, or at the end. The helpers work on
 * plain text positions, so callers must pass fragments that fit the spot where they are inserted.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil
{
    /// <summary>
    /// SQL语句工具
    /// </summary>
    public class CalcSQLUtil
    {
        /// <summary>
        /// The option's DSType chooses which branch fills the three builders. Both branches return
        /// the same column aliases, so demand and supply rows can be handled the same way
        /// downstream. The one difference is that the demand branch returns MrpDemandEntryId and
        /// the supply branch returns MrpSupplyEntryId.
        /// </summary>
        public static string BuildGetDetailDataSQL(QueryOption option)
        {
            StringBuilder sbResult = new StringBuilder();
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbJoin = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();
            // If DSType is neither Demand nor Supply, none of the builders are filled. The result
            // is then just the keywords SELECT, FROM and WHERE on separate lines.
            if (DSType.Demand == option.DSType)
            {
                sbSelect.AppendLine("--供需类型");
                sbSelect.AppendFormat("'{0}' AS DSType,", DSType.Demand).AppendLine();
                sbSelect.AppendLine("--供需数据类型");
                sbSelect.AppendFormat("'{0}' AS DataType,", option.DSDataType).AppendLine();
                sbSelect.AppendLine("--预留关系内码");
                // The reserve link is LEFT JOINed, so a demand row with no reservation still
                // appears, with ReserveLinkId 0. Its ReserveEntryId is always 0.
                sbSelect.AppendLine("ISNULL(RL.FID,0) AS ReserveLinkId,");
                sbSelect.AppendLine("--预留关系分录内码");
                sbSelect.AppendLine("0 AS ReserveEntryId,");
                sbSelect.AppendLine("--MRP运算标识");
                sbSelect.AppendLine("DD.FID AS ComputeId,");
                sbSelect.AppendLine("--MRP需求分录内码");
                sbSelect.AppendLine("DD.FENTRYID AS MrpDemandEntryId,");
                sbSelect.AppendLine("--销售订单内码");
                // The last column has no trailing comma, so any text added later with AddSelectSQL
                // must begin with a comma.
                sbSelect.AppendLine("DDF.FSALEORDERID AS SaleOrderId");

                // Table names come from the option's properties and are written into the SQL text
                // as they are.
                sbJoin.AppendFormat("{0} DD ", option.T_MRP_DEMANDDATA).AppendLine();
                sbJoin.AppendFormat("JOIN {0} DDF", option.T_MRP_DEMANDDATA_F).AppendLine();
                sbJoin.AppendLine("ON DDF.FENTRYID = DD.FENTRYID");
                sbJoin.AppendFormat("LEFT JOIN {0} RL", option.T_MRP_RESERVELINK).AppendLine();
                sbJoin.AppendLine("ON RL.FDEMANDFORMID = DD.FRELATIONFORMID");
                sbJoin.AppendLine("AND RL.FDEMANDINTERID = DD.FRELATIONINTERID");
                sbJoin.AppendLine("AND RL.FDEMANDENTRYID = DD.FRELATIONENTRYID");

                // The WHERE body is the always-true 1=1, so the statement does not filter rows
                // until text is appended with AddWhereSQL.
                sbWhere.AppendFormat(" 1=1 ", option.ComputeId).AppendLine();
            }

            if (DSType.Supply == option.DSType)
            {
                sbSelect.AppendLine("--供需类型");
                sbSelect.AppendFormat("'{0}' AS DSType,", DSType.Supply).AppendLine();
                sbSelect.AppendLine("--供需数据类型");
                sbSelect.AppendFormat("'{0}' AS DataType,", option.DSDataType).AppendLine();
                sbSelect.AppendLine("--预留关系内码");
                sbSelect.AppendLine("RLE.FID AS ReserveLinkId,");
                sbSelect.AppendLine("--预留关系分录内码");
                sbSelect.AppendLine("RLE.FENTRYID AS ReserveEntryId,");
                sbSelect.AppendLine("--MRP运算标识");
                sbSelect.AppendLine("RLE.FGENERATEID AS ComputeId,");
                sbSelect.AppendLine("--MRP供应分录内码");
                sbSelect.AppendLine("SD.FENTRYID AS MrpSupplyEntryId,");
                sbSelect.AppendLine("--销售订单内码");
                sbSelect.AppendLine("0 AS SaleOrderId");

                // The supply side starts from the reservation link and its entries, then inner
                // joins the supply data through the supply form, inter id and entry id. Only
                // supply that is referenced by a reservation entry is returned.
                sbJoin.AppendFormat("{0} RL", option.T_MRP_RESERVELINK).AppendLine();
                sbJoin.AppendFormat("JOIN {0} RLE", option.T_MRP_RESERVELINKENTRY).AppendLine();
                sbJoin.AppendLine("ON RLE.FID = RL.FID");
                sbJoin.AppendFormat("JOIN {0} SD", option.T_MRP_SUPPLYDATA).AppendLine();
                sbJoin.AppendLine("ON SD.FRELATIONFORMID = RLE.FSUPPLYFORMID");
                sbJoin.AppendLine("AND SD.FRELATIONINTERID = RLE.FSUPPLYINTERID");
                sbJoin.AppendLine("AND SD.FRELATIONENTRYID = RLE.FSUPPLYENTRYID");

                sbWhere.AppendFormat(" 1=1 ", option.ComputeId).AppendLine();
            }
            sbResult.AppendLine("SELECT");
            sbResult.Append(sbSelect.ToString());
            sbResult.AppendLine("FROM");
            sbResult.Append(sbJoin.ToString());
            sbResult.AppendLine("WHERE");
            sbResult.Append(sbWhere.ToString());
            return sbResult.ToString();
        }
        
        /// <summary>
        /// 添加查询字段
        /// </summary>
        public static string AddSelectSQL(string strOrigSql, string strSelectSql)
        {
            // The search is case-insensitive and stops at the first FROM, and the new text goes
            // directly in front of it. If no FROM is found, IndexOf returns -1 and string.Insert
            // throws ArgumentOutOfRangeException.
            var selectIndex = strOrigSql.IndexOf("FROM", StringComparison.OrdinalIgnoreCase);
            StringBuilder sbInsertSql = new StringBuilder();
            sbInsertSql.AppendLine(strSelectSql);
            return strOrigSql.Insert(selectIndex, sbInsertSql.ToString());
        }
        /// <summary>
        /// 添加关联查询语句
        /// </summary>
        public static string AddJoinSQL(string strOrigSql, string strJoinSql)
        {
            // The join text goes in front of the first WHERE. When there is none, it is appended
            // at the end, so a statement without a WHERE clause can still be extended.
            var joinIndex = strOrigSql.IndexOf("WHERE", StringComparison.OrdinalIgnoreCase);
            if (joinIndex == -1)
            {
                joinIndex = strOrigSql.Length;
            }
            StringBuilder sbInsertSql = new StringBuilder();
            sbInsertSql.AppendLine(strJoinSql);
            return strOrigSql.Insert(joinIndex, sbInsertSql.ToString());
        }
        /// <summary>
        /// 添加过滤字段SQL
        /// </summary>
        public static string AddWhereSQL(string strOrigSql, string strWhereSql)
        {
            StringBuilder sbInsertSql = new StringBuilder();
            sbInsertSql.AppendLine(strWhereSql);
            // The text is always appended at the end. Because the WHERE body built above already
            // ends in 1=1, a condition passed here has to carry its own connector, such as AND.
            return strOrigSql.Insert(strOrigSql.Length, sbInsertSql.ToString());
        }
    }
}
