/*
 * Records activity progress for a process context. Each state that completes is stamped with a
 * time and appended to a list. Each transition passes the chain of completed activities from the
 * previous activity to the next one. The chain is a comma-terminated list of
 * "stateInstanceId:mapStateId" entries.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Engine
{
    internal class ProcessTracker : ITrackingService
    {
        #region Fields

        private Collection<IMapStateInstance> _activityInstances;

        #endregion

        #region Constructor

        public ProcessTracker()
        {
            _activityInstances = new Collection<IMapStateInstance>();
        }

        #endregion

        #region Properties

        public Collection<IMapStateInstance> ActivityInstances
        {
            get { return _activityInstances; }
        }
        #endregion

        #region ITrackingService Members

        public void OnStateTransited(MapStateTrackArgs args)
        {
            // Only the Completed result is recorded and every other result is ignored; the
            // completion time is local time.
            switch (args.InstanceInfo.Result)
            {
                case MapStateResult.Completed:
                    (args.InstanceInfo.Data as ActivityInstance).CompletedTime = DateTime.Now;
                    _activityInstances.Add(args.InstanceInfo.Data);
                    break;
            }
        }

        public void OnStateTransiting(MapStateTransitingArgs args)
        {
            ActivityInstance curActInstance = args.InstanceInfo.Data as ActivityInstance;
            ActivityInstance lastActInstance = args.LastInstanceInfo.Data as ActivityInstance;
            // With no previous activity, the current activity's chain is left as it was.
            if (lastActInstance != null)
            {
                //获取进入节点时原来的已完成的节点数据
                string oldBackActInstIds = curActInstance.BackActivityInstanceIds;

                //获取节点流出时累积的已完成节点数据
                string newBackActInstIds = lastActInstance.BackActivityInstanceIds + string.Format("{0}:{1},", lastActInstance.StateInstanceId, lastActInstance.MapStateId);

                //数据融合，添加新的并保证没有重复的已完成节点
                curActInstance.BackActivityInstanceIds = MargeBackActInstIds(oldBackActInstIds, newBackActInstIds);
            }
        }

        /// <summary>
        /// Appends each non-empty entry of the new chain that does not already occur as text in the
        /// old chain. For example, old "a1:10," and new "a1:10,a2:20," give "a1:10,a2:20,". If
        /// either side is blank, the other side is returned unchanged.
        /// </summary>
        private string MargeBackActInstIds(string oldBackActInstIds, string newBackActInstIds)
        {
            if (string.IsNullOrWhiteSpace(oldBackActInstIds))
                return newBackActInstIds;
            if (string.IsNullOrWhiteSpace(newBackActInstIds))
                return oldBackActInstIds;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(oldBackActInstIds);
            string[] splitStrs = newBackActInstIds.Split(new[] { ',' });
            foreach (var item in splitStrs)
            {
                if (string.IsNullOrWhiteSpace(item))
                    continue;
                if (oldBackActInstIds.IndexOf(item) < 0)
                    sb.AppendFormat("{0},", item);
            }
            return sb.ToString();
        }
        #endregion
    }
}
