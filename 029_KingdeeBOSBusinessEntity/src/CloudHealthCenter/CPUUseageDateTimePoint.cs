using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// CPU时间点
    /// </summary>
    [Serializable]
    public class CPUUseageDateTimePoint : DateTimePoint<Decimal>
    {

    }
}
