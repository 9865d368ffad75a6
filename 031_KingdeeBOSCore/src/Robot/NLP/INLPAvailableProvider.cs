namespace Kingdee.BOS.Core.Robot.NLP
{
    using Kingdee.BOS.JSON;

    /// <summary>
    /// 判断当前用户是否有权限访问当前任务(可重载附加过滤条件)
    /// </summary>
    public interface INLPAvailableProvider
    {
        /// <summary>
        /// 用户权限校验
        /// </summary>
        /// <param name="ctx">系统上下文</param>
        /// <param name="appId">自定义 Label：NLP 机器人部署标记（往往平器名称）</param>
        /// <param name="option">当前用户身份选项 </param>
        /// <returns>
        /// True:允许使用NLP
        /// False:禁止使用NLP
        /// </returns>
        bool PermissionAuth(Context ctx, string appId, JSONObject option);
    }
}
