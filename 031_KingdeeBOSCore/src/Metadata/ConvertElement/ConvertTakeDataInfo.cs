using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 单据转换时携带数据（附件等）的信息，挂在目标单数据包上，不入库
    /// </summary>
    [Serializable]
    public class ConvertTakeDataInfo
    {
    }
}
