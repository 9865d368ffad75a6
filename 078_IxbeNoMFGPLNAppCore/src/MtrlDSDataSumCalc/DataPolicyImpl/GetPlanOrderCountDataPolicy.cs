/*
 * Counts planned order documents. Each group of 'P' supply rows that share a generate id and a
 * relation id becomes one row with BaseQty 1. The generic detail query is rewritten by exact text
 * replacement before the select and filter text are added, so the grouped query stays valid.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取计划订单单据数
    /// </summary>
    public class GetPlanOrderCountDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.PlanOrder.Count;
        }

        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            // Constants and MIN remove the need to list these columns in the GROUP BY.
            // String.Replace changes nothing if the builder's text differs even slightly, which
            // would leave plain columns in a grouped select.
            strSql = strSql.Replace("RLE.FID AS ReserveLinkId", "0 AS ReserveLinkId");
            strSql = strSql.Replace("RLE.FENTRYID AS ReserveEntryId", "0 AS ReserveEntryId");
            strSql = strSql.Replace("SD.FENTRYID AS MrpSupplyEntryId", "MIN(SD.FENTRYID) AS MrpSupplyEntryId");
            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            strSelectSQL.AppendLine("--计划订单单据数");
            strSelectSQL.AppendLine(",1 AS BaseQty ");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            strWhereSQL.AppendLine("AND SD.FDATASOURCE = 'P'");
            // For example, three rows with the same FGENERATEID and FRELATIONINTERID collapse to
            // one row with BaseQty 1 and the smallest FENTRYID.
            strWhereSQL.AppendLine("GROUP BY");
            strWhereSQL.AppendLine("RLE.FGENERATEID,");
            strWhereSQL.AppendLine("SD.FRELATIONINTERID ");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
