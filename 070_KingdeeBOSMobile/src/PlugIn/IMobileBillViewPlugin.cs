namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 移动单据视图插件
    /// </summary>
    public interface IMobileBillViewPlugin : IMobileViewPlugin
    {
    }
}
