using System;

namespace Kingdee.BOS.BusinessEntity.Permission
{
    /// <summary>
    /// 权限对象
    /// </summary>
    [Serializable]
    public class PermissionObjectInfo
    {
    }
}
