/*
 * Ending-available strategy for SD rows with data source 'O' whose total quantity exceeds their
 * supply quantity. Each such row is tagged DSDataType.EndingAvail.ScheduledReceipt.PartNoReserve.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取部分预留预计入库期末可用原始数据的策略
    /// </summary>
    public class GetEndingAvailSchPartDataPolicy : AbstractGetEndingAvailDataPolicy
    {
        /// <summary>
        /// 根据需求来源类型填充查询参数中的供需数据类型
        /// </summary>
        /// <param name="option">查询参数</param>
        protected override void FillDSDataType(QueryOption option)
        {
            option.DSDataType = DSDataType.EndingAvail.ScheduledReceipt.PartNoReserve;
        }

        /// <summary>
        /// 根据不同供应来源类型，修订限制条件
        /// </summary>
        /// <param name="sbWhere">限制条件SQL构造器</param>
        protected override void UpdateWhere(StringBuilder sbWhere)
        {
            sbWhere.AppendLine("AND SD.FDATASOURCE = 'O'");
            // The comparison is strict. Total 100 with supply 40 is kept here, while total 100
            // with supply 100 belongs to the whole-quantity scheduled-receipt strategy.
            sbWhere.AppendLine("AND SD.FBASETOTALQTY > SD.FBASESUPPLYQTY");
        }
    }
}
