/*
 * Immutable record of a session key, its value and the store it was in; reads and writes return it
 * so a later remove targets the same store.
 */
using System.Collections.Concurrent;
using Kingdee.BOS.Core.DynamicForm;
namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 打印Job里的地方可能用到的Session/ConcurrentSession的操作记录
    /// </summary>
    public class ViewSessionData
    {
        /// <summary>
        /// 存储类型
        /// </summary>
        public readonly ViewSessionType SessionType;
        /// <summary>
        /// 存储Key，打印任务中会使用
        /// </summary>
        public readonly string Key;
        /// <summary>
        /// 存储的值
        /// </summary>
        public readonly object Value;

        public ViewSessionData(ViewSessionType sessionType, string key, object value)
        {
            this.SessionType = sessionType;
            this.Key = key;
            this.Value = value;
        }
    }
}
