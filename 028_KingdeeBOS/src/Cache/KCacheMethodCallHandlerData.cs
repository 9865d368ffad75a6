/*
 * Describes a call handler in Enterprise Library configuration, adding a required cachePolicyName
 * attribute to the base CallHandlerData settings.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Configuration;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 缓存调用处理程序
    /// </summary>
    public class KCacheMethodCallHandlerData : CallHandlerData
    {
        /// <summary>
        /// KCacheMethodCallHandler's constructor reads the same name from its parameters.
        /// </summary>
        private const string ExceptionPolicyNamePropertyName = "cachePolicyName";

        /// <summary>
        /// 构造函数
        /// </summary>
        public KCacheMethodCallHandlerData() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public KCacheMethodCallHandlerData(string handlerName) : base(handlerName, typeof(KCacheMethodCallHandlerData)) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="handlerName"></param>
        /// <param name="handlerOrder"></param>
        public KCacheMethodCallHandlerData(string handlerName, int handlerOrder)
            : base(handlerName, typeof(KCacheMethodCallHandlerData))
        {
            // Order is inherited from CallHandlerData and saved with the element.
            Order = handlerOrder;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="handlerName"></param>
        /// <param name="cachePolicyName"></param>
        public KCacheMethodCallHandlerData(string handlerName, string cachePolicyName)
            : base(handlerName, typeof(KCacheMethodCallHandlerData))
        {
            CachePolicyName = cachePolicyName;
        }

        /// <summary>
        /// 是否需要策略
        /// </summary>
        [ConfigurationProperty(ExceptionPolicyNamePropertyName, IsRequired = true)]
        public string CachePolicyName
        {
            // The value lives in the base element's property bag under cachePolicyName, so it is
            // read from and written to the configuration file; since IsRequired is true, loading
            // fails when the attribute is absent.
            get { return (string)base[ExceptionPolicyNamePropertyName]; }
            set { base[ExceptionPolicyNamePropertyName] = value; }
        }
    }
}
