/*
 * Supply strategy for available inventory. Unlike the other strategies, it writes its whole query
 * itself instead of starting from CalcSQLUtil. It returns the same column set as the
 * ending-available strategies and keeps SD rows with data source 'R' and positive supply. It does
 * not compare total with supply, so rows split by the partial and whole inventory strategies both
 * appear here.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取可用库存原始数据的策略
    /// </summary>
    public class GetInvAvailDataPolicy : AbstractCalcGetDataPolicy
    {
        /// <summary>
        /// 填充查询参数
        /// </summary>
        /// <param name="option">查询参数</param>
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = EnumConst.DSType.Supply;
            option.DSDataType = EnumConst.DSDataType.Inventory.Available;
        }

        /// <summary>
        /// 生成各单据的查询SQL语句
        /// </summary>
        /// <param name="option">查询参数</param>
        /// <param name="strSql">SQL语句</param>
        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            // The template passes through string.Format. Any literal brace added to this SQL must
            // therefore be doubled, or the format call throws.
            strSql = " \r\n" +
                "SELECT \r\n" +
                "--供需类型 \r\n" +
                "'{0}' AS DSType, \r\n" +
                "--供需数据类型 \r\n" +
                "'{1}' AS DataType, \r\n" +
                "--预留关系内码 \r\n" +
                "0 AS ReserveLinkId, \r\n" +
                "--预留关系分录内码 \r\n" +
                "0 AS ReserveEntryId, \r\n" +
                "--MRP运算标识 \r\n" +
                "SD.FCOMPUTEID AS ComputeId, \r\n" +
                "--MRP供应分录内码 \r\n" +
                "SD.FENTRYID AS MrpSupplyEntryId, \r\n" +
                "--销售订单内码 \r\n" +
                "0 AS SaleOrderId, \r\n" +
                "SD.FBASESUPPLYQTY AS BaseQty \r\n" +
                "FROM {2} SD \r\n" +
                "WHERE SD.FDATASOURCE='R' AND SD.FBASESUPPLYQTY>0 \r\n";

            // Fills {0} with the Supply direction, {1} with the Available code set just before,
            // and {2} with the supply table name.
            strSql = string.Format(strSql, EnumConst.DSType.Supply, option.DSDataType, option.T_MRP_SUPPLYDATA);
        }
    }
}
