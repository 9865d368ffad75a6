/*
 * After the base step, groups the loaded order, demand and supply rows into dictionaries keyed by
 * a pipe-joined form id, bill id and entry id. Each dictionary is stored back on the shared
 * option, so a caller can fetch all rows of one bill entry with a single key.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit
{
    /// <summary> 读取数据服务 </summary>
    public class GetDataLogicUnit : AbstractLogicUnit
    {
        /// <summary> 执行 </summary>
        public override void Do()
        {
            base.Do();
            SetDSBillDataDct();
        }

        /// <summary>
        /// 设置单据数据
        /// </summary>
        private void SetDSBillDataDct()
        {
            // When a source list is empty, its group dictionary is not assigned here and keeps
            // whatever value it already had.
            if (!ListUtils.IsEmpty(ODSSOption.OrderDatas))
            {
                // GroupBy makes every key unique, so ToDictionary never meets a duplicate; for
                // example, two order rows with type A, bill 100 and entry 5 end up in one group
                // under "A|100|5".
                ODSSOption.OrderDataGroups = ODSSOption.OrderDatas
                           .GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("ObjectTypeId_Id"), g.GetDynamicValue<string>("BillId"), g.GetDynamicValue<string>("BillEId")))
                           .ToDictionary(d => d.Key);
            }
            if (!ListUtils.IsEmpty(ODSSOption.RLDatas))
            {
                ODSSOption.RLDataGroups = ODSSOption.RLDatas
                           .GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("DemandFormId"), g.GetDynamicValue<string>("DemandInterId"), g.GetDynamicValue<string>("DemandEntryId")))
                           .ToDictionary(d => d.Key);
            }
            if (!ListUtils.IsEmpty(ODSSOption.SupplyBillDatas))
            {
                ODSSOption.SupplyBillDataGroups = ODSSOption.SupplyBillDatas
                           .GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("SupplyFormId"), g.GetDynamicValue<string>("SupplyId"), g.GetDynamicValue<string>("SupplyEntryId")))
                           .ToDictionary(d => d.Key);
            }
            
        }
    }
}
