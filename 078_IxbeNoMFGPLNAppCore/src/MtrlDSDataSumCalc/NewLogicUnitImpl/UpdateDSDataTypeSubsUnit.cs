/*
 * Sets DSType to E on every detail row whose DataType equals D3, ignoring case, and whose BaseQty
 * is above zero; all other rows keep their current DSType.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl
{
    /// <summary>
    /// 更新供需数据类型计算单元
    /// </summary>
    public class UpdateDSDataTypeSubsUnit : AbstractCalcLogicUnit
    {
        /// <summary>
        /// 执行计算
        /// </summary>
        public override void Do()
        {
            UpdateDSDataType();
        }

        private void UpdateDSDataType()
        {
            foreach (DynamicObject row in CalcDataContext.OrginalDetailDatas)
            {
                var dataType = row.GetDynamicValue<string>("DataType");
                // A missing BaseQty reads as 0, so a row without one is never marked.
                var baseQty = row.GetDynamicValue<decimal>("BaseQty", 0);

                if (StringUtils.EqualsIgnoreCase(dataType, "D3") && baseQty > 0)
                {
                    row["DSType"] = "E";
                }
            }
        }
    }
}
