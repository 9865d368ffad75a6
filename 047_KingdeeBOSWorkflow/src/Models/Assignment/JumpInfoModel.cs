/*
 * A plain holder for a jump: the current activity instance and its operation number, the current
 * activity and the target activities.
 */
using Kingdee.BOS.Workflow.Elements;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
	public class JumpInfoModel
	{
		public string CurActivityInstId
		{
			get;
			set;
		}

		public string CurActivityInstOperationNumber
		{
			get;
			set;
		}

		public List<Activity> TargetActivities
		{
			get;
			set;
		}

		public Activity CurActivity
		{
			get;
			set;
		}
	}
}
