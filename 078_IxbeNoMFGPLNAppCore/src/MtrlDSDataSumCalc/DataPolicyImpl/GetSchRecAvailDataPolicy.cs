/*
 * Computes the available quantity of scheduled receipts, meaning supply rows with source 'O', per
 * supply entry and generate id. The detail query's reservation ids are zeroed before grouping.
 * BaseQty adds the sum of reserved entry quantities to the entry's supply quantity, and only
 * reservations with a set demand form id take part.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取预计入库可用量
    /// </summary>
    public class GetSchRecAvailDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.ScheduledReceipt.Available;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //构建主查询语句
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);
            strSql = strSql.Replace("RLE.FID AS ReserveLinkId", "0 AS ReserveLinkId");
            strSql = strSql.Replace("RLE.FENTRYID AS ReserveEntryId", "0 AS ReserveEntryId");
            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            strSelectSQL.AppendLine("--预计入库可用量");
            // For example, reservation entries of 30 and 20 on a supply entry whose FBASESUPPLYQTY
            // is 50 give 30+20+50 = 100. SD.FBASESUPPLYQTY sits outside SUM, so it must also be in
            // the GROUP BY.
            strSelectSQL.Append(",SUM(RLE.FBASEQTY) + SD.FBASESUPPLYQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            strWhereSQL.AppendLine("AND SD.FDATASOURCE = 'O'");
            strWhereSQL.AppendLine("AND (RL.FDEMANDFORMID <> ' '");
            strWhereSQL.AppendLine("AND RL.FDEMANDFORMID IS NOT NULL)");
            strWhereSQL.Append("GROUP BY RLE.FGENERATEID, SD.FENTRYID, SD.FBASESUPPLYQTY");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
