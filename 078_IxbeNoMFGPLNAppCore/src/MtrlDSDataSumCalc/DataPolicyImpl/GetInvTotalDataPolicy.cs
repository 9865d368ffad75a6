/*
 * Builds the total on-hand inventory query directly as raw SQL instead of through the detail query
 * builder. It combines positive total quantities from 'R' supply rows with 'D' demand rows whose
 * nonzero gross quantity is negated. The reservation and sales order columns are zeroed because no
 * reservation join is made.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取即时库存总数
    /// </summary>
    public class GetInvTotalDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Supply;
            option.DSDataType = DSDataType.Inventory.Total;
        }


        /// <summary>
        /// Reads option.DSDataType and both table names from the option, so they must already be
        /// set. For example, a 'D' row with FBASEGROSSQTY 40 yields BaseQty -40, and UNION ALL
        /// keeps identical rows from both halves.
        /// </summary>
        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //即时库存总数只需要MRP供应数据即可，即DT=’R‘，或者DT=’D’，此时数量为负值
            //注意排除数量=0的情况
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
WHERE SD.FDATASOURCE='R' AND SD.FBASETOTALQTY>0 

UNION ALL 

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
DD.FCOMPUTEID AS ComputeId, 
--MRP供应分录内码 
DD.FENTRYID AS MrpSupplyEntryId, 
--销售订单内码 
0 AS SaleOrderId, 
(0-DD.FBASEGROSSQTY) AS BaseQty 
FROM {3} DD 
WHERE DD.FDATASOURCE='D' AND DD.FBASEGROSSQTY<>0 
"                  , DSType.Supply, option.DSDataType, option.T_MRP_SUPPLYDATA, option.T_MRP_DEMANDDATA
            );
        }
    }
}
