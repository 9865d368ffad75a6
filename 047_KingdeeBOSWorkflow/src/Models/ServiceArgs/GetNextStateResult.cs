/*
 * Result of the next-state lookup: the following activities, the process, and a MapStateResult per
 * int key. The constructor creates both collections, so they start empty rather than null.
 */
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    public class GetNextStateResult
    {
        public GetNextStateResult()
        {
            this.NextActivities = new List<Activity>();
            this.NextActivitieStatus = new Dictionary<int, MapStateResult>();
        }     
        
        public List<Activity> NextActivities { set; get; }
        public Process Process { set; get; }
        public Dictionary<int, MapStateResult> NextActivitieStatus { set; get; }
    }
}
