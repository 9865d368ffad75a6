/*
 * Closes scheduled plan orders in two steps. The first ClosePlanOrderUpdate overload picks the
 * loaded plan orders whose id matches the FARelationInterId of a changed adjustment row. It stamps
 * a description on them and returns them, with id-to-object pairs in kvp. The second overload
 * passes that kvp to the status service to run HandClose on those bills, so it follows the first.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.MFG.App;
using Kingdee.BOS.App.Data;

namespace IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalAction
{
    public class MPACloseAction
    {
        /// <summary>
        /// 更新被关闭的计划订单
        /// </summary>
        /// <returns></returns>
        public List<DynamicObject> ClosePlanOrderUpdate(List<AdjustObjectView> lstModifyEntryRow, Context ctx, List<DynamicObject> oldPlanOrder, FormMetadata metaData, out List<KeyValuePair<object, object>> kvp)
        {
            List<DynamicObject> returnList = new List<DynamicObject>();
            // 变化数据根据计划订单ID进行分组
            Dictionary<long, IGrouping<long, AdjustObjectView>> groupDic = lstModifyEntryRow.GroupBy(x => x.FARelationInterId).ToDictionary(x => x.Key);
            // 被修改的计划订单ID
            HashSet<long> planOrderIds = new HashSet<long>();
            groupDic.Keys.ToList().ForEach(x => { planOrderIds.Add(x); });
            // kvp is always assigned and stays empty when no order matches.
            kvp = new List<KeyValuePair<object, object>>();
            // 对找到的计划订单进行处理
            foreach (DynamicObject planOrder in oldPlanOrder)
            {
                // Orders whose id is not among the changed keys are neither returned nor closed.
                var planOrderId = planOrder.GetDynamicValue("Id", 0L);
                // 判断本次处理的单据ID是否含在更新的计划订单中，如果在则进行处理
                if (planOrderIds.Contains(planOrderId))
                {
                    kvp.Add(new KeyValuePair<object, object>(planOrderId, planOrder));
                    planOrder.SetDynamicObjectItemValue("Description", "排产取消关闭");
                    returnList.Add(planOrder);
                }
            }
            return returnList;
        }
        public IOperationResult ClosePlanOrderUpdate(List<KeyValuePair<object, object>> kvp, Context ctx, FormMetadata metaData)
        {
            IOperationResult result = null;
            // With no pairs no status change is made and null is returned, so callers check for
            // null before reading the result.
            if (!ListUtils.IsEmpty(kvp))
            {
                result = AppServiceContext.SetStatusService.SetBillStatus(ctx, metaData.BusinessInfo, kvp, (List<object>)null, "HandClose", OperateOption.Create());
            }
            return result;
        }

    }
}
