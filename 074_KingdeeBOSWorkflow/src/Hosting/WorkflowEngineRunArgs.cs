/*
 * Carries the process variables and next-node handlers for a workflow run as public fields. Custom
 * variables are kept in a private field that is reached only through its setter and getters. That
 * field is marked NonSerialized and XmlIgnore, so serialization leaves it out while keeping the
 * two public fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Hosting
{
    public class WorkflowEngineRunArgs
    {
        [NonSerialized]
        [XmlIgnore]
        private IDictionary<string, object> _customerVariables;

        /// <summary>
        /// 流程变量
        /// </summary>
        public IDictionary<string, object> variables;

        /// <summary>
        /// 下一个节点的处理人
        /// key是节点编码，value是处理人，处理人不能为空
        /// </summary>
        public Dictionary<int, IList<UserMember>> nextActHandler;

        public void SetCustomerVariables(IDictionary<string, object> value)
        {
            _customerVariables = value;
        }

        /// <summary>
        ///  自定义流程变量
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object> GetCustomerVariables()
        {
            return _customerVariables;
        }

        /// <summary>
        /// Returns null both when the key is absent and when no custom variables were set. A stored
        /// null value therefore looks the same as a missing one.
        /// </summary>
        public object GetCustomerVariable(string key)
        {
            object result = null;
            if (_customerVariables != null && _customerVariables.ContainsKey(key))
            {
                result = _customerVariables[key];
            }
            return result;
        }
    }
}
