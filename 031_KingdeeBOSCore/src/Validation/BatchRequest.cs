using System;

namespace Kingdee.BOS.Core.Validation
{
    /// <summary>
    /// 一次校验过程共用的批量请求（由 ValidateContext 创建并持有）
    /// </summary>
    [Serializable]
    public class BatchRequest
    {
    }
}
