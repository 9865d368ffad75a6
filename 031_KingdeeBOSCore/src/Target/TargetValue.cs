namespace Kingdee.BOS.Core.Target
{
    /// <summary>
    /// 指标值
    /// </summary>
    public class TargetValue
    {
    }
}
