/*
 * Builds the operation options that mark an operation as part of allocation, allocation cancel or
 * allocation sync, and turns id arrays into id pairs. Each factory creates a fresh OperateOption
 * and sets the allocation flag; the cancel and sync factories add their own flag from
 * AllocationConst.
 */
using Kingdee.BOS.Orm;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocationOperateHelper
    {
        /// <summary>
        /// 分配时，操作选项变量建设
        /// </summary>
        /// <returns></returns>
        public static OperateOption CreateOperateOption()
        {
            var operateOption = OperateOption.Create();
            operateOption.SetVariableValue(AllocationConst.Operaction_Variable_Allocation, true);        //标志是否时分配操作
            // Only the plain allocation option sets this flag; the cancel and sync options leave
            // it unset.
            operateOption.SetVariableValue("_ClearCacheFlagOperation_", false);                 //增加此标识关闭缓存清理功能
            return operateOption;
          
        }
        /// <summary>
        /// 取消分配时，操作选项变量建设
        /// </summary>
        /// <returns></returns>
        public static OperateOption CreateOperateOption_FormCancelAllocation()
        {
            var operateOption = OperateOption.Create();
            operateOption.SetVariableValue(AllocationConst.Operaction_Variable_Allocation, true);        //标志是否时分配操作
            operateOption.SetVariableValue(AllocationConst.Operaction_Variable_AllocationCancel, true);                 //标志是否取消分配操作
            return operateOption;
        }
        
        /// <summary>
        /// 同步，操作选项变量建设
        /// </summary>
        /// <returns></returns>
        public static OperateOption CreateOperateOption_FormSync()
        {
            var operateOption = OperateOption.Create();
            operateOption.SetVariableValue(AllocationConst.Operaction_Variable_Allocation, true);        //标志是否时分配操作
            operateOption.SetVariableValue(AllocationConst.Operaction_Variable_AllocationSync, true);                 //标志是否同步操作
            return operateOption;
        }

        /// <summary>
        /// 构成单据头、单据体id相同的新结构
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static List<KeyValuePair<object, object>> CreateBillStatusPKEntryIds(object[] ids)
        {
            List<KeyValuePair<object, object>> newPkEntryIds = new List<KeyValuePair<object, object>>();

            // Each id becomes a pair with the id as key and an empty string as value, in input
            // order: ids 10 and 20 give (10, "") and (20, ""). An empty array gives an empty list.
            foreach (var tID in ids)
            {
                newPkEntryIds.Add(new KeyValuePair<object, object>(tID, ""));
            }
            return newPkEntryIds;
        }
    }
}
