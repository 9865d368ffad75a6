using System;

namespace Kingdee.BOS.BusinessEntity.Permission
{
    /// <summary>
    /// 权限对象查询条件
    /// </summary>
    [Serializable]
    public class PermissionQueryCondtion
    {
    }
}
