/*
 * Declares a contract that returns a list of strings for a given context.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.Configuration
{
    public interface IWebAPIConfigurationService
    {
        /// <summary>
        /// 获取过滤接口
        /// </summary>
        /// <returns></returns>
        List<string> GetCustomBlackLimit(Context ctx);
    }
}
