using Kingdee.BOS.Core.Permission;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 基础系统数据服务帮助类
    /// </summary>
    public static class BaseSysDataServiceHelper
    {
        /// <summary>
        /// The permission item a bill's form checks when the caller names none: the view item
        /// (PermissionConst.View), the one that lets a user open the bill's list.
        /// </summary>
        public static string GetDefBillPermissionItemId(Context ctx)
        {
            return PermissionConst.View;
        }
    }
}
