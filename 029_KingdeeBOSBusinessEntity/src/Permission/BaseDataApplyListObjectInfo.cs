using System;

namespace Kingdee.BOS.BusinessEntity.Permission
{
    /// <summary>
    /// 基础资料申请列表的权限对象
    /// </summary>
    [Serializable]
    public class BaseDataApplyListObjectInfo
    {
    }
}
