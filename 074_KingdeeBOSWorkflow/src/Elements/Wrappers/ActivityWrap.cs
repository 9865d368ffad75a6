/*
 * Wraps one workflow Activity as a node the engine can run, working out at construction its
 * wrapped action events, compiled pre- and post-condition expressions, variables, and the lists of
 * related activity ids. The constructor stores the activity first, because GetActionEvents and
 * both Init methods read it. InitPreMapStates then uses the incoming lines and InModel to decide
 * which predecessors must be awaited and which may be discarded. InitFollowMapStates uses the
 * outgoing lines and OutModel to decide which successors are listed. Incoming line ids arrive
 * later through AddPreLineId and are copied into each ActivityInstance that CreateInstance builds.
 */
using System; 
using System.Collections.Generic; 
using System.Collections.ObjectModel;  
using System.Linq;  
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Util;
using Kingdee.BOS.Scripting;
namespace Kingdee.BOS.Workflow.Elements.Wrappers
{
    /// <summary>
    /// 包装Activity成参与者执行引擎的节点
    /// </summary>
    public class ActivityWrap : ElementWrap, IMapState
    {
        private Activity _activity;
        /// <summary>
        /// Ids of incoming lines, added only through AddPreLineId and kept free of duplicates;
        /// CreateInstance joins them with commas, so ids 3 and 7 become "3,7" and an empty list
        /// gives an empty string.
        /// </summary>
        private List<int> _preLineIds = new List<int>();
        /// <summary>
        /// Set once in InitPreMapStates: the predecessor ids that are also interactive activity
        /// ids, kept in predecessor order.
        /// </summary>
        private List<int> _PreInteractiveStates;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="process">对应的流程</param>
        /// <param name="routeTree">流程路由树</param>
        /// <param name="activity">Activity</param>
        public ActivityWrap(Process process, ProcessTreeNode routeTree, Activity activity)
        {
            // Assigned before anything else, since every following statement and GetActionEvents
            // read the activity through this field.
            this._activity = activity; 
            this.ActionEvents = this.GetActionEvents();
            this.MapStateId = this._activity.ActivityId;
            // A condition is compiled only when its compiled text is not blank; otherwise
            // PostCondtion or PreCondtion stays null, and readers must allow for that.
            if (this._activity.PostCondition != null && !string.IsNullOrWhiteSpace(this._activity.PostCondition.CompiledExpression))
            {
                this.PostCondtion = new BOSExpression(this._activity.PostCondition.CompiledExpression, ExpressionKind.Expression, null, false);
            }
            if (this._activity.PreCondition != null && !string.IsNullOrWhiteSpace(this._activity.PreCondition.CompiledExpression))
            {
                this.PreCondtion = new BOSExpression(this._activity.PreCondition.CompiledExpression, ExpressionKind.Expression, null, false);
            }

            this.Variables = this._activity.Variables;
            this.InitPreMapStates(process,routeTree, activity);
            this.InitFollowMapStates(process,routeTree, activity);
        }

        /// <summary>
        /// 获取所有活动事件
        /// </summary>
        public Collection<IActionEvent> ActionEvents { get; private set; }

        /// <summary>
        /// 当前活动的id 
        /// </summary>
        public int MapStateId { get; private set; }
        /// <summary>
        ///正式节点集
        /// </summary>
        public List<int> PreMapStates { get; private set; }
        /// <summary>
        /// 前置可丢弃状态的集合
        /// </summary>
        public List<int> PreDiscardMapStates { get; private set; }
        /// <summary>
        /// 后置状态的集合
        /// </summary>
        public List<int> FollowMapStates { get; private set; }

        /// <summary>
        /// 活动后置条件
        /// </summary>
        public Kingdee.BOS.Scripting.Expression PostCondtion { get; private set; }

        public Kingdee.BOS.Scripting.Expression PreCondtion
        {
            get;
            private set;
        }

        public override Collection<Variable> Variables
        {
            get;
            protected set;
        }

        public Activity Activity
        {
            get { return this._activity; }
        }

        public LocaleValue GetName()
        {
            return this._activity.DisplayName;
        }
         
        public IMapStateInstance CreateInstance()
        {
            ActivityInstance instance = new ActivityInstance();
            instance.ActivityName = this._activity.DisplayName;
            instance.CreatedTime = DateTime.Now;
            // The comma-joined snapshot is taken at creation time, so line ids added afterwards do
            // not reach instances that already exist.
            instance.PreLineIds = string.Join(",", this._preLineIds.ToArray());
            //流程实例拷贝活动包裹节点
            instance.Load(this);
            return instance;
        }
        /// <summary>
        /// 获取已完成的前置交互式活动Id
        /// </summary>
        /// <returns></returns>
        public List<int> GetPreInteractiveStates()
        {
            // Returns the stored list itself, so changes by the caller change this wrapper, unlike
            // GetPreLineIds, which hands out a copy.
            return _PreInteractiveStates;
        }

        public List<int> GetPreLineIds()
        {
            return this._preLineIds.ToList();
        }

        public void AddPreLineId(int value)
        {
            // A repeated id is ignored, so each incoming line appears at most once in the joined
            // PreLineIds string.
            if (!this._preLineIds.Contains(value))
            {
                this._preLineIds.Add(value);
            }
        }
        private Collection<IActionEvent> GetActionEvents()
        {
            Collection<IActionEvent> events = new Collection<IActionEvent>();
            // One ActionEventWrap per activity event, in the activity's own order.
            foreach (var activityEvent in this._activity.ActionEvents)
            {
                events.Add(new ActionEventWrap(activityEvent));
            }
            return events;
        }

        private void InitPreMapStates(Process process,ProcessTreeNode routeTree, Activity activity)
        {
            var states = activity.GetPreActivities(process,routeTree);
            //先找到所有的交互式前置节点
            var interactiveStates = activity.GetInteractiveActivityIds(process);
             // For example, with predecessors [4, 5, 6] and interactive ids {5, 6, 9}, this keeps
             // [5, 6].
             _PreInteractiveStates = states.Where(i => interactiveStates.Contains(i)).ToList();
            //获取前置连接线
            var preLines = process.Lines.Where(p => p.TargetId == activity.ActivityId).ToList();
            //如果前置连接线只有一条
            //前置模型不用限制
            //如果是单信任，那么前置模型是并集
            //如果是会签，前置模型是交集
            //如果前置连接线大于1条
            if (preLines.Count <= 1)
            {//如果只有一条前置连接则为并集
                // With zero or one incoming line there is nothing to join, so both lists stay
                // empty whatever InModel says.
                this.PreMapStates = new List<int>();
                this.PreDiscardMapStates = new List<int>();
            }
            else if (activity.InModel == ActivityInModel.SerialModel)
            {
                this.PreMapStates = new List<int>();
                // Serial (single) mode: the first arrival proceeds, and the other predecessors become
                // discardable instead of awaited.
                this.PreDiscardMapStates = states;
            }
            else if (activity.InModel == ActivityInModel.ParallelModel)
            {
                // Parallel mode with several incoming lines makes every predecessor a state to
                // wait for; the list from GetPreActivities is stored as it is, without a copy.
                this.PreMapStates = states;
                this.PreDiscardMapStates = new List<int>();
            }
            else
            {
                // Any other InModel value with several incoming lines neither waits for nor
                // discards predecessors.
                this.PreMapStates = new List<int>();
                this.PreDiscardMapStates = new List<int>();
            }
         
        }

        private void InitFollowMapStates(Process process, ProcessTreeNode routeTree,Activity activity)
        {
            //后置连接线集
            var followLines = process.Lines.Where(p => p.SourceId == activity.ActivityId).ToList(); ;
            // For example, with one outgoing line the list is empty; with three lines and
            // ResetModel it holds the activities returned by GetFollowActivities; with three lines
            // and any other OutModel it is empty.
            if (followLines.Count <= 1)
            {//如果后置连接线只有一条，则这个节点的后置节点就不包含正式节点
                this.FollowMapStates = new List<int>();
            }else if(activity.OutModel== ActivityOutModel.ResetModel){
                // FollowMapStates is filled only when there are two or more outgoing lines and
                // OutModel is ResetModel (the follow states are reset when this activity is entered).
                this.FollowMapStates = activity.GetFollowActivities(process, routeTree);
            }else
            {
                //如果后置连接线有2条以上，默认等待合并
                this.FollowMapStates = new List<int>();
            }
        }
    }
}
