/*
 * Carries the inputs for a workflow engine call as settable properties: the activity instance id,
 * an option code, a target state key, an extend-properties callback, process and custom variables,
 * next handlers keyed by int, and a pre-execute flag. No defaults are set, so each stays null,
 * zero or false until assigned.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Hosting
{
    public class WorkflowEngineContextArgs
    {
        public string ActInstId { get; set; }
        public Int32 Option { get; set; }
        public Int32 TargetStateKey { get; set; }
        public System.Action<dynamic> SetExtendProperties { get; set; }
        public IDictionary<string, object> Variables { get; set; }

        /// <summary>
        ///  自定义流程变量（可为使用该变量的业务对象加入扩展属性，加上流程变量给其赋值）
        /// </summary>
        public IDictionary<string, object> CustomerVariables { get; set; }
        public Dictionary<int,IList<UserMember>> NextHandler { get; set; }

        /// <summary>
        ///  是否预提交（仅审核？） 
        /// </summary>
        public bool IsPreExecute { get; set; }
    }
}
