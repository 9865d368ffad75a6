/*
 * Returns the quantity of each inter-organization requirement order supply entry, taken from rows
 * with source 'Q'. Reservation ids in the generic detail query are zeroed so the result can be
 * grouped by generate id, entry id and quantity. This reduces several joined reservation rows of
 * one entry to a single row carrying SD.FBASEQTY.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取组织间需求单数量
    /// </summary>
    public class GetReqOrderTotalDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.RequirementOrder.Total;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);
            // These replacements take effect only when the builder's select contains this exact
            // text.
            strSql = strSql.Replace("RLE.FID AS ReserveLinkId", "0 AS ReserveLinkId");
            strSql = strSql.Replace("RLE.FENTRYID AS ReserveEntryId", "0 AS ReserveEntryId");

            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            strSelectSQL.AppendLine("--组织间需求单数量");
            strSelectSQL.Append(",SD.FBASEQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            strWhereSQL.AppendLine("AND SD.FDATASOURCE = 'Q'");

            // SD.FBASEQTY appears in the GROUP BY because it is selected unaggregated. For
            // example, one entry of 80 with three reservation rows of one generate id gives a
            // single row of 80.
            strWhereSQL.Append("GROUP BY RLE.FGENERATEID, SD.FENTRYID, SD.FBASEQTY");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
