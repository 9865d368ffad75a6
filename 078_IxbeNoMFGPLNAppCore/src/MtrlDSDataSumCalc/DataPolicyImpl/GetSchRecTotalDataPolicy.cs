/*
 * Builds the scheduled receipt total query directly as raw SQL: one row per 'O' supply entry with
 * a positive total quantity. Each row carries FBASETOTALQTY as BaseQty and zero for the
 * reservation and sales order ids. The detail query builder is not used, so no reservation join or
 * extra filter applies.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取预计入库总数
    /// </summary>
    public class GetSchRecTotalDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.ScheduledReceipt.Total;
        }


        /// <summary>
        /// The DSDataType written into the SQL is read from the option, so the value set by
        /// PrepareQueryOption must already be in place.
        /// </summary>
        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //预计入库总数需要MRP供应数据，即DT=’O‘的数据
            strSql = string.Format(
                @" 
SELECT 
--供需类型 
'{0}' AS DSType, 
--供需数据类型 
'{1}' AS DataType, 
--预留关系内码 
0 AS ReserveLinkId, 
--预留关系分录内码 
0 AS ReserveEntryId, 
--MRP运算标识 
SD.FCOMPUTEID AS ComputeId, 
--MRP供应分录内码 
SD.FENTRYID AS MrpSupplyEntryId, 
--销售订单内码 
0 AS SaleOrderId, 
SD.FBASETOTALQTY AS BaseQty 
FROM {2} SD 
WHERE SD.FDATASOURCE='O' AND SD.FBASETOTALQTY>0 
", DSType.Supply, option.DSDataType, option.T_MRP_SUPPLYDATA, option.T_MRP_DEMANDDATA
            );
        }
    }
}
