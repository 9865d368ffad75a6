namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// 反写值精度处理事件参数
    /// </summary>
    public class WriteBackValuePrecisionEventArgs
    {
    }
}
