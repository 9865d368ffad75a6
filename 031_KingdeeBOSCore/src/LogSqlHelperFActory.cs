/*
 * Lazily creates and caches one ILogSqlHelper, loading the implementation type by its
 * assembly-qualified name through reflection on the first call.
 */
using System;
using Kingdee.BOS.Core.Interaction;

namespace Kingdee.BOS.Core
{
    public static class  LogSqlHelperFActory
    {
        private static ILogSqlHelper ilogSqlHelper = null;
        /// <summary>
        /// 获取当前的日志记录工厂
        /// </summary>
        public static ILogSqlHelper GetCurrentLogSqlHelper()
        {
            if (ilogSqlHelper != null)
            {
                return ilogSqlHelper;
            }
            else
            {
                ilogSqlHelper = CreateLogSqlHelper();
                return ilogSqlHelper;
            }
             
        }


        /// <summary>
        /// 创建接口实例
        /// </summary>
        private static ILogSqlHelper CreateLogSqlHelper()
        {
            // If the type cannot be found, Type.GetType returns null and CreateInstance throws
            // ArgumentNullException. An object that does not implement ILogSqlHelper becomes null
            // through the as cast, so nothing is cached and the next call tries again.
            Type instance = Type.GetType("Kingdee.BOS.App.LogService.LogSqlHelper,Kingdee.BOS.App.LogService");
            var obj = System.Activator.CreateInstance(instance);
            return obj as ILogSqlHelper;
        }
    }
}
