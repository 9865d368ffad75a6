namespace Kingdee.BOS.Core.Install
{
    /// <summary>
    /// 升级插件接口
    /// </summary>
    public interface IUpgradePlugIn
    {
        /// <summary>
        /// 升级前触发的插件
        /// </summary>
        UpgradePlugInEventArg DoBeforeUpgrade(Context ctx);

        /// <summary>
        /// 升级插件的事件参数
        /// </summary>
        UpgradePlugInEventArg BeforeUpgradeEventArg { get; }
    }
}
