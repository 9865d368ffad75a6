namespace Kingdee.BOS.PlatformDetection.Model
{
    /// <summary>
    /// 检测任务执行完成事件
    /// </summary>
    public class AfterRunDectionItemsEventArgs
    {

    }
}
