namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 插件登录方式
    /// </summary>
    public enum PluginLoginType
    {
        /// <summary>
        /// 普通登录
        /// </summary>
        Common = 0,

        /// <summary>
        /// 集成登录
        /// </summary>
        Integrated = 1
    }
}
