using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 外链显示控制插件抽象类
    /// </summary>
    public abstract class AbstractExternalLinksSetPlugIn
    {
        #region 方法
        /// <summary>
        /// 获取外链的地址
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="defalutUrl">默认地址</param>
        /// <returns>外链地址</returns>
        public abstract string GetLinkUrl(Context context,string defalutUrl);

        /// <summary>
        /// 获取外链的地址
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>外链地址</returns>
        public string GetLinkUrl(Context context)
        {
            // The overloads pass an empty default URL, and GetLinkUrl() also passes a null
            // context. Implementations must accept both.
            return GetLinkUrl(context, "");
        }

        /// <summary>
        /// 获取外链的地址
        /// </summary>
        /// <returns>外链地址</returns>
        public string GetLinkUrl()
        {
            return GetLinkUrl(null, "");
        }
        #endregion 方法


    }
}
