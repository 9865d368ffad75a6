using System;

namespace Kingdee.BOS.BusinessEntity.Target
{
    /// <summary>
    /// 指标的使用对象
    /// </summary>
    [Serializable]
    public class TargetUseObjectModel
    {
    }
}
