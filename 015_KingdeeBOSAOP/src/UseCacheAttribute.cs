/*
 * Marks an implementation method for result caching; FormIds, kept as given, help choose the cache
 * region and become tags that UseCacheManager.ClearCache matches when clearing entries.
 */
using System;

namespace Kingdee.BOS.AOP
{
    /// <summary>
    /// 标记接口的实现类方法是否启用缓存，必须要显示标记该特性在方法上，才会启用缓存
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class UseCacheAttribute : Attribute
    {
        public string[] FormIds { get; private set; }

        /// <summary>
        /// 是否启用缓存
        /// </summary>
        /// <param name="formId">标识时，名称一律小写</param>
        public UseCacheAttribute(params string[] formId)
        {
            this.FormIds = formId;
        }
    }
}
