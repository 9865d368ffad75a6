using System;

namespace Kingdee.BOS.BusinessEntity.Permission
{
    /// <summary>
    /// 基础资料申请设置的字段信息
    /// </summary>
    [Serializable]
    public class BaseDataApplySettingFieldInfo
    {
    }
}
