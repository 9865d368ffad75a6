/*
 * Returns safety stock demand quantities from demand rows with source 'C'. The generic detail
 * query is grouped per demand entry and sales order, and the reservation link id is wrapped in MIN
 * so the left join cannot multiply rows. BaseQty is the entry's FBASEDEMANDQTY.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取安全库存量
    /// </summary>
    public class GetSafeStockDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Demand;
            option.DSDataType = DSDataType.Demand.SafeStock;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //LEFT JOIN时，需要使用Group By聚合来确保记录为1:1
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);
            // MIN turns the link id into an aggregate, which the GROUP BY allows; when no link row
            // is joined, ISNULL turns it into 0.
            strSql = strSql.Replace("ISNULL(RL.FID,0)", "MIN(ISNULL(RL.FID,0))");

            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            strSelectSQL.AppendLine("--安全库存量");
            strSelectSQL.Append(",DD.FBASEDEMANDQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            //安全库存数据产生时不会生成需求预留关系
            strWhereSQL.AppendLine("AND DD.FDATASOURCE = 'C'");
            // Every unaggregated selected column must appear here, and DD.FBASEDEMANDQTY is listed
            // because BaseQty selects it directly.
            strWhereSQL.AppendLine("GROUP BY");
            strWhereSQL.AppendLine("DD.FID,");
            strWhereSQL.AppendLine("DD.FENTRYID,");
            strWhereSQL.AppendLine("DDF.FSALEORDERID,");
            strWhereSQL.Append("DD.FBASEDEMANDQTY");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
