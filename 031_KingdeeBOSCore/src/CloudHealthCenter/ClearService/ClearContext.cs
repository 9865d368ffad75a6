using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 清理执行数据
    /// </summary>
    public class ClearContext
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 当前执行时间
        /// </summary>
        public DateTime ExecuteEndTime { get; set; }
        /// <summary>
        /// 任务创建时间
        /// </summary>
        public DateTime? TaskStartTime { get; set; }
        /// <summary>
        /// 任务线程
        /// </summary>
        public string TaskThreadId { get; set; }
        /// <summary>
        /// 后台任务Id
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public Dictionary<string, object> Parameters { get; private set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public ClearContext()
        {
            // Parameters are created once here and have a private setter, so callers can add
            // entries but never replace the dictionary.
            Parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">key</param>
        /// <returns></returns>
        public T GetParameterValue<T>(string key)
        {
            // A missing key returns default(T), for example 0 for int, so a missing key looks the
            // same as a stored zero. Use ContainsParameter to tell them apart.
            if (Parameters.ContainsKey(key))
            {
                // The cast is not checked. A stored value of a different type throws
                // InvalidCastException, and unboxing a stored boxed int as long also throws. A
                // null key throws ArgumentNullException.
                return (T)(Parameters[key]);
            }
            return default(T);
        }

        /// <summary>
        /// 获取参数值，默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">key</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public T GetParameterDefaultValue<T>(string key, T defaultValue)
        {
            // The default is returned only when the key is absent. A key present with a null value
            // returns null, or throws for a value-type T.
            if (Parameters.ContainsKey(key))
            {
                return (T)(Parameters[key]);
            }
            return defaultValue;
        }


        /// <summary>
        /// 包含参数
        /// </summary>
        /// <param name="key">key</param>
        /// <returns></returns>
        public bool ContainsParameter(string key)
        {
            return Parameters.ContainsKey(key);
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">值</param>
        public void AddParameter(string key, object value)
        {
            // The indexer overwrites an existing key instead of throwing, so adding a key twice
            // keeps the last value.
            Parameters[key] = value;
        }
    }
}
