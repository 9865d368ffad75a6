using System.Collections.Generic;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    /// <summary>
    /// Input for resolving handlers of the step before or after an activity; NextHandler uses
    /// activity id as key, like BackJobArgs.
    /// </summary>
    public class GetPreNextHandlerArgs
    {
        public Activity Activity { set; get; }

        public string ActInstId { set; get; }

        public int TargetStateKey { set; get; }

        public int PostId { set; get; }

        public IDictionary<string, object> Variables { set; get; }

        public IDictionary<string, object> CustomerVariables { set; get; }

        public Dictionary<int, IList<UserMember>> NextHandler { set; get; }

    }
}
