using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 字段验证工具
    /// </summary>
    public class ValidationUtils
    {
        /// <summary>
        /// 流管理执行：比较逻辑
        /// </summary>
        /// <param name="obj">验证对象</param>
        /// <param name="val">验证值</param>
        /// <param name="_operator">比较符</param>
        /// <param name="dataType">值类型</param>
        /// <param name="className">实体对象</param>
        /// <returns>是否符合比较条件</returns>
        public static bool DoRealCompare(object obj, object val, string _operator, Type dataType, string className)
        {
            return true;
        }

        /// <summary>
        /// 验证域用户名
        /// </summary>
        /// <param name="domainuser"></param>
        /// <param name="warnningMessage"></param>
        /// <returns></returns>
        public static bool ValidateDomainUser(string domainuser, out string warnningMessage)
        {
            // Only null, empty or whitespace input is rejected. No format check is made.
            if (String.IsNullOrWhiteSpace(domainuser))
            {
                warnningMessage = ResManager.LoadKDString("请输入域用户名。", "002024030011980", SubSystemType.BOS);
                return false;
            }

            warnningMessage = String.Empty;
            return true;
        }

    }
}
