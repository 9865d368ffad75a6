/*
 * Loads supply bill records for the reserve links in ODSSOption.RLDatas through
 * IOrderDSStateService, after the base OnExecute step, and appends them to
 * ODSSOption.SupplyBillDatas.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
    /// <summary>
    /// 供给数据提供
    /// </summary>
    public class SupplyDataPolicy : AbstractDataPolicy
    {
        public override void OnExecute()
        {
            base.OnExecute();
            GetSupplyDatas();
        }
        /// <summary>
        /// 获取供给单据的单据信息
        /// </summary>
        private void GetSupplyDatas()
        {
            // With no reserve links, nothing is queried and the supply list is left as it was.
            if (ListUtils.IsEmpty(ODSSOption.RLDatas))
            {
                return;
            }

            var svr = AppServiceContext.GetService<IOrderDSStateService>();
            var srcSupplys = svr.GetReserveLinkSupInfos(Context, ODSSOption.RLDatas);
            if (!ListUtils.IsEmpty(srcSupplys))
            {
                // The records are appended rather than replacing the list, so records already in
                // it stay.
                ODSSOption.SupplyBillDatas.AddRange(srcSupplys);
            }
        }
    }
}
