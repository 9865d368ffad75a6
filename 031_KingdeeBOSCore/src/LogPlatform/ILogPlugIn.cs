namespace Kingdee.BOS.Core.LogPlatform
{
    /// <summary>
    /// 日志平台插件的标记接口：插件代理在单据以外的表单上移除这类插件
    /// </summary>
    public interface ILogPlugIn
    {
    }
}
