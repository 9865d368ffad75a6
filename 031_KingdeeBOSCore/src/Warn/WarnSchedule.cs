namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 预警调度: the alert schedule that a warn parser works on.
    /// </summary>
    public class WarnSchedule
    {
    }
}
