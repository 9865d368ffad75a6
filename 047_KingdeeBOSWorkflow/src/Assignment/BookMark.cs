/*
 * Holds per-bookmark data carried while a flow executes. Custom variables sit in a private
 * dictionary reached only through the accessor methods, next to public properties for the
 * message-queue id, the activity instance id, the control-flow variables and the next-activity
 * handlers. Because the class is marked Serializable, values put in these dictionaries must be
 * serializable too.
 */
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Assignment
{
    /// <summary>
    /// 用于暂存全局流程执行期的书签上下文的自定义的数据
    /// 必须数可序列化的
    /// </summary>
    [Serializable]
    public class Bookmark
    {
        //自定义的变量设置
        IDictionary<String, Object> CustomerVariables { get; set; }
        /// <summary>
        /// Keeps the caller's dictionary object itself, so later changes made by the caller show
        /// through the getters.
        /// </summary>
        public void SetCustomerVariables(IDictionary<String, Object> value)
        {
            CustomerVariables = value;
        }

        /// <summary>
        /// Returns null both when no dictionary was set and when the key is absent, so a stored
        /// null cannot be told apart from a missing key.
        /// </summary>
        public Object GetCustomerVariable(String key)
        {
            Object result = null;
            if (CustomerVariables != null && CustomerVariables.ContainsKey(key))
            {
                result = CustomerVariables[key];
            }

            return result;
        }

        /// <summary>
        /// The stored value is cast directly, so a value of another type throws
        /// InvalidCastException instead of falling back to defaultValue.
        /// </summary>
        public T GetCustomerVariable<T>(String key, T defaultValue)
        {
            T result = defaultValue;
            if (CustomerVariables != null && CustomerVariables.ContainsKey(key))
            {
                result = (T)CustomerVariables[key];
            }
            return result;
        }

        /// <summary>
        /// Hands back the same dictionary that was set, or null if none was.
        /// </summary>
        public IDictionary<String, Object> GetCustomerVariables()
        {
            return CustomerVariables;
        }

        /// <summary>
        /// 消息队列存储Id，目前用于在同个request中通过bookmark传递消息队列Id
        /// </summary>
        public long MqStoreId { get; set; }

        /// <summary>
        /// 记录在restore中的节点实例Id
        /// </summary>
        public String ActivityInstanceId { get; set; }

        /// <summary>
        /// 控制流环境变量
        /// </summary>
        public IDictionary<String, Object> Variables { get; set; }

        /// <summary>
        /// 用于节点分派下一节点的处理人员
        /// </summary>
        public Dictionary<Int32, IList<UserMember>> NextActivityHandler { get; set; }
    }
}
