using System;

namespace Kingdee.BOS.Core.BosCheck
{
    /// <summary>
    /// 元数据检查的设置
    /// </summary>
    [Serializable]
    public class MetadataCheckSettings
    {
    }
}
