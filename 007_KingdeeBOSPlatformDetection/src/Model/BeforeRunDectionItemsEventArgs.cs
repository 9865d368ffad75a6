namespace Kingdee.BOS.PlatformDetection.Model
{
    /// <summary>
    /// 检测任务执行前事件
    /// </summary>
    public class BeforeRunDectionItemsEventArgs
    {

    }
}
