using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Authentication
{
    /// <summary>
    /// 认证插件
    /// </summary>
    public interface IAuthPlugIn
    {
        /// <summary>
        /// 加载认证上下文
        /// </summary>
        void LoadContext(PlugInLoadContextArg e);

        /// <summary>
        /// 校验前
        /// </summary>
        /// <returns></returns>
        void PreValidate(PreValidtePlugInArg e);

        /// <summary>
        /// 检查密码
        /// </summary>
        /// <param name="e"></param>
        void CheckPassword(CheckPasswordArg e);

        /// <summary>
        /// 辅助认证功能（用于扩展辅助认证的功能）
        /// </summary>
        /// <param name="e"></param>
        AssistValidateResult AssistValidate(AssistValidateArg e);

        /// <summary>
        /// alletra用户匹配前
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        void PreMapAlleTraUser(PreMapAlleTraUserArg e);

    }
}
