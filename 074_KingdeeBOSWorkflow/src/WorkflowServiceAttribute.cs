/*
 * Marks an interface as a workflow service under a name; ServiceFactoryRuntime scans for this
 * attribute and keys the configured implementations by that name and by the marked interface.
 */
using System;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 标识工作流服务
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple=false,Inherited=false)]
    public class WorkflowServiceAttribute : System.Attribute
    {
        /// <summary>
        /// 服务名称
        /// </summary>
        public string ServiceName { get; private set; }

        /// <summary>
        /// 构造工作流服务描述对象
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        public WorkflowServiceAttribute(string serviceName)
        {
            this.ServiceName = serviceName;
        }
    }
}
