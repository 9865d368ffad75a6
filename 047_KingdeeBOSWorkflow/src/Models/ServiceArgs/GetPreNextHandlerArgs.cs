/*
 * Property bag for working out handlers: activity, instance id, target state key, post id, both
 * variable dictionaries, and users per int key. There is no constructor, so every member is null
 * or zero until set.
 */
using System.Collections.Generic;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    public class GetPreNextHandlerArgs
    {
        public Activity Activity { set; get; }

        public string ActInstId { set; get; }

        public int TargetStateKey { set; get; }

        public int PostId { set; get; }

        public IDictionary<string, string> Variables { set; get; }

        public IDictionary<string, string> CustomerVariables { set; get; }

        public Dictionary<int, List<UserMember>> NextHandler { set; get; }

    }
}
