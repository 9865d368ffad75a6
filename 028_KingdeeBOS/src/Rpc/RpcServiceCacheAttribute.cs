/*
 * Marker attribute with settings only; AllowMultiple keeps its default of false, so a method
 * carries at most one.
 */
using System;

namespace Kingdee.BOS.Rpc
{
    /// <summary>
    /// 标在服务方法上：其结果可缓存。Key2ArgName为参与缓存键的参数名；RelationUpdateSetting为逗号分隔的、调用后使该缓存失效的方法名。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class RpcServiceCacheAttribute : Attribute
    {
        public string Key2ArgName { get; set; }

        public string RelationUpdateSetting { get; set; }
    }
}
