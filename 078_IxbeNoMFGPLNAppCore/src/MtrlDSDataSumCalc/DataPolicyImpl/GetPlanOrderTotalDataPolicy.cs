/*
 * Returns the quantity of each planned order supply entry, taken from rows with source 'P'. The
 * detail query comes from CalcSQLUtil and its reservation ids are replaced by constants. Grouping
 * by generate id, entry id and quantity then reduces repeated joined rows of one entry to a single
 * row carrying SD.FBASEQTY.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取计划订单数量
    /// </summary>
    public class GetPlanOrderTotalDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.PlanOrder.Total;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);
            // Zeroing the reservation ids lets the grouped query run without adding them to the
            // GROUP BY. This works only if the builder emits exactly this text.
            strSql = strSql.Replace("RLE.FID AS ReserveLinkId", "0 AS ReserveLinkId");
            strSql = strSql.Replace("RLE.FENTRYID AS ReserveEntryId", "0 AS ReserveEntryId");

            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            strSelectSQL.AppendLine("--计划订单数量");
            strSelectSQL.Append(",SD.FBASEQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            strWhereSQL.AppendLine("AND SD.FDATASOURCE = 'P'");
            // For example, an entry with quantity 50 joined to two reservation entries of the same
            // generate id yields one row of 50 instead of two rows.
            strWhereSQL.Append("GROUP BY RLE.FGENERATEID, SD.FENTRYID, SD.FBASEQTY");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
