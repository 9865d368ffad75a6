/*
 * Extension methods that read and write a boolean variable named IsInitByMrp on an OperateOption;
 * a null option reads as false and is ignored on write.
 */
using Kingdee.BOS.Orm;

namespace IxbeNo.Core.MFG.EntityHelper
{
    /// <summary>
    /// 操作选项扩展方法
    /// </summary>
    public static class OperateOptionExtUtil
    {
        public static bool IsInitByMrp(this OperateOption option)
        {
            if (null == option)
            {
                return false;
            }

            var flag = false;
            option.TryGetVariableValue<bool>("IsInitByMrp", out flag);
            return flag;
        }

        public static void SetBomOptionInitByMrpFlag(this OperateOption option, bool flag)
        {
            if (null == option)
            {
                return;
            }

            // Writes under the same key that IsInitByMrp reads.
            option.SetVariableValue("IsInitByMrp", flag);
        }
    }
}
