/*
 * A serializable key/value pair of strings, tagged with the variable's VariableScope.
 */
using Kingdee.BOS.Workflow.Elements;
using System;

namespace Kingdee.BOS.Workflow.Runtime
{
    [Serializable]
    public class VariableKeyValue
    {
        public string VariableKey { get; set; }
        public string VariableValue { get; set; }
        public VariableScope VariableType { get; set; }
    }
}
