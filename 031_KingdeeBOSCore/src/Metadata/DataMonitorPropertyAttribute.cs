/*
 * Attribute, placed at most once on a class or property, that says whether data changes are
 * monitored and for which business object. Both values come from the constructor and cannot be
 * changed afterwards.
 */
using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 标明一个业务对象的数据类型要做数据变更监控
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DataMonitorPropertyAttribute : Attribute
    {
        public DataMonitorPropertyAttribute(bool isMonitor, string formId)
        {
            this.IsMonitor = isMonitor;
            this.FormId = formId;
        }

        /// <summary>是否监控</summary>
        public bool IsMonitor { get; private set; }

        /// <summary>业务对象标识</summary>
        public string FormId { get; private set; }
    }
}
