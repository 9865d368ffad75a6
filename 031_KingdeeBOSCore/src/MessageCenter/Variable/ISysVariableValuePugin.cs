namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 系统变量值插件 提供系统变量的值
    /// </summary>
    public interface ISysVariableValuePugin
    {
        /// <summary>
        /// 获取变量的值
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sysVariableInfo">变量信息</param>
        object GetValue(Context ctx, SysVariableInfo sysVariableInfo);
    }
}
