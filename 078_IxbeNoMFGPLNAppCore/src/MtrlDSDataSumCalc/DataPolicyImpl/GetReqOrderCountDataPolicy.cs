/*
 * Counts requirement order documents from 'Q' supply rows, collapsing rows that share a generate
 * id and a relation id to one row whose BaseQty is 1. The detail query from CalcSQLUtil is first
 * edited by text replacement. Its reservation columns become constants and its entry id becomes an
 * aggregate, and only then are the select and filter text appended.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取需求单单据数
    /// </summary>
    public class GetReqOrderCountDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.RequirementOrder.Count;
        }

        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            // These replacements must match the builder's text exactly; any unmatched one leaves a
            // plain column in a grouped select.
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
            strWhereSQL.AppendLine("AND SD.FDATASOURCE = 'Q'");
            // For example, four 'Q' rows with equal FGENERATEID and FRELATIONINTERID produce one
            // row with BaseQty 1 and the lowest FENTRYID.
            strWhereSQL.AppendLine("GROUP BY");
            strWhereSQL.AppendLine("RLE.FGENERATEID,");
            strWhereSQL.AppendLine("SD.FRELATIONINTERID ");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
