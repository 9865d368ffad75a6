namespace Kingdee.BOS.Core.Warn.Cycle
{
    /// <summary>
    /// 预警周期 (day, week or month cycle, see AbstractWarnCycle.GetInstance).
    /// </summary>
    public interface IWarnCycle
    {
    }
}
