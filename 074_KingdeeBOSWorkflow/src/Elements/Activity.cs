/*
 * Defines the abstract workflow activity node. It holds an id, display texts, variables, action
 * events, entry and exit conditions, gateway in/out models, and add/delete lists that adjust its
 * predecessor and successor ids. Predecessors and successors are worked out from a process route
 * tree. End activities are those with no outgoing line, and the leaves are the tree's childless
 * nodes. Each end leaf's parent chain is walked, and the stored add/delete lists are then applied
 * to the result. While SetEndActivity has filled the private caches they replace both searches,
 * until ClearEndActivity empties them. The class also finds interactive activities through each
 * action event's type attribute, and builds a test engine NativeActivity from its configuration.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 活动节点
    /// </summary>
    [Serializable, DataEntityType]
    public abstract class Activity : WorkflowElementWithParent
    {
        /// <summary>
        /// 缓存路由方向后,已计算的结束节点标识集合(私有内存,内存无需序列化与反序列化)
        /// </summary>
        private List<int> _endActivityIds;
        /// <summary>
        /// 缓存路由方向后,已计算的末节点集合(私有内存,无需序列化与反序列化)
        /// </summary>
        private List<ProcessTreeNode> _lastNodes;
        /// <summary>
        /// Cache from an action event's full type name to its ActionEventType, shared by every
        /// activity on every thread and filled lazily by GetActionType so each type's attribute is
        /// read by reflection only once.
        /// </summary>
        private static ConcurrentDictionary<string, ActionEventType> dicActionEventType = new ConcurrentDictionary<string, ActionEventType>();

        /// <summary>
        /// 活动序号
        /// </summary>
        /// <value>
        /// 采用1,2,3...数值类型作为Id。
        /// -1表示没有被赋过id。
        /// </value>
        [SimpleProperty(true)]
        public abstract int ActivityId { get; set; }
        /// <summary>
        /// 活动显示名
        /// </summary>
        /// <remarks>
        /// 该属性可有可无。如果没有设置，则由Activity Id作为默认的显示名。
        /// </remarks>
        [SimpleProperty]
        public abstract LocaleValue DisplayName { get; set; }
        /// <summary>
        /// 活动描述
        /// </summary>
        [SimpleProperty]
        public abstract LocaleValue Description { get; set; }
        /// <summary>
        /// 活动变量集合
        /// </summary>
        [CollectionProperty]
        public abstract VariableCollection Variables { get; set; }
        /// <summary>
        /// 活动动作集合
        /// </summary>
        [CollectionProperty]
        public abstract ActionEventCollection ActionEvents { get; set; }
        /// <summary>
        /// 进入流程条件
        /// </summary>
        [ComplexProperty]
        public abstract RuleExpression PreCondition { get; set; }
        /// <summary>
        /// 完成流程条件
        /// </summary>
        [ComplexProperty]
        public abstract RuleExpression PostCondition { get; set; }
        /// <summary>
        /// 并行网关进入属性
        /// </summary>
        [SimpleProperty]
        public abstract ActivityInModel InModel { get; set; }
        /// <summary>
        /// 前置活动集合扩展
        /// </summary>
        [ComplexProperty]
        public abstract MixObjectWrapper PreActivitiesAdd { get; set; }
        /// <summary>
        /// 前置活动集合扩展
        /// </summary>
        [ComplexProperty]
        public abstract MixObjectWrapper PreActivitiesDelete { get; set; }
        /// <summary>
        /// 并行网关结束属性
        /// </summary>
        [SimpleProperty]
        public abstract ActivityOutModel OutModel { get; set; }
        /// <summary>
        /// 后置活动集合扩展
        /// </summary>
        [ComplexProperty]
        public abstract MixObjectWrapper FollowActivitiesAdd { get; set; }
        /// <summary>
        /// 后置活动集合扩展删除
        /// </summary>
        [ComplexProperty]
        public abstract MixObjectWrapper FollowActivitiesDelete { get; set; }

        /// <summary>
        /// An ActivityId of -1 marks the id as unassigned, and Validate reports it. Passing this to
        /// ActionEventCollection makes every event added later get this activity as its Parent.
        /// </summary>
        public Activity()
        {
            //全局唯一标识
            ActivityId = -1;
            DisplayName = new LocaleValue();
            Description = new LocaleValue();
            //进入流程条件
            PreCondition = null;
            //完成流程条件
            PostCondition = null;
            //活动变量集合
            Variables = new VariableCollection();
            //活动动作集合
            ActionEvents = new ActionEventCollection(this);

            // Defaults are the serial entry model and the reset exit model; subclasses or loaders
            // may overwrite them after construction.
            InModel = ActivityInModel.SerialModel;
            OutModel = ActivityOutModel.ResetModel;
        }

        /// <summary>
        /// 生成测试用的节点。主要是将模板中的配置信息（如动作事件等）转换成测试引擎可执行的节点。
        /// </summary>
        /// <returns>测试节点</returns>
        public NativeActivity CreateTestElement()
        {
            // Subclasses override CreateBlankTestElement to supply their own NativeActivity type
            // and CopyPropertyToTestElement to add their settings. The blank element must exist
            // before properties are copied onto it.
            NativeActivity activity = CreateBlankTestElement();

            CopyPropertyToTestElement(activity);

            return activity;
        }

        private List<int> GetPreActivities(Process process)
        {
            // A fresh route tree is built on every call, so each call pays for a full tree build.
            ProcessTreeNode routeTree = process.BuildProcessRouteTree();
            return GetPreActivities(process, routeTree);
        }

        /// <summary>
        /// 获取最近前一层交互活动IC
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public List<int> GetPreInteractiveActivities(Process process)
        {
            //生成流程图路由
            List<int> allPreActivities = GetPreActivities(process);
            List<int> interactiveActivities = GetInteractiveActivityIds(process);
            // Keeps only the predecessors that are interactive, in predecessor order; for example
            // predecessors [4,2,7] with interactive ids [2,7,9] give [2,7].
            List<int> interactivePreActivities = allPreActivities.Where(i => (interactiveActivities.Contains(i))).ToList();
            return interactivePreActivities;
        }

        /// <summary>
        /// 获取指定节点之前的节点的ID集合。
        /// </summary>
        /// <param name="process">流程。</param>
        /// <param name="routeTree">指定的路由树。</param>
        /// <returns>指定节点之前的节点的ID集合。</returns>
        public List<int> GetPreActivities(Process process, ProcessTreeNode routeTree)
        {
            // Starts from the computed predecessors, appends each id from PreActivitiesAdd that is
            // missing, then removes each id in PreActivitiesDelete. An id in both lists therefore
            // ends up removed. Example: computed [1,2], add [3], delete [1] gives [2,3]. A wrapper
            // whose value is not an IList<object> is ignored.
            List<int> preActIdList = ReadPreActivities(process, routeTree);
            if (PreActivitiesAdd != null)
            {
                if (PreActivitiesAdd.GetValue() is IList<object> values && values.Count > 0)
                {
                    foreach (var v in values)
                    {
                        // Each stored value is converted with Convert.ToInt32, which throws if the
                        // value cannot be turned into an int.
                        var addId = Convert.ToInt32(v);
                        if (!preActIdList.Contains(addId))
                            preActIdList.Add(addId);
                    }
                }
            }

            if (PreActivitiesDelete != null)
            {
                if (PreActivitiesDelete.GetValue() is IList<object> values && values.Count > 0)
                {
                    foreach (var v in values)
                    {
                        var addId = Convert.ToInt32(v);
                        if (preActIdList.Contains(addId))
                            preActIdList.Remove(addId);
                    }
                }
            }
            return preActIdList;
        }

        /// <summary>
        /// Stores only the difference between the computed predecessors and the wanted list,
        /// replacing any earlier add/delete lists. Example: computed [1,2] and wanted [2,3] store
        /// add [3] and delete [1], so GetPreActivities with the same tree returns [2,3] again.
        /// </summary>
        public void SetPreActivities(Process process, ProcessTreeNode routeTree, List<int> preActivities)
        {
            List<int> preActList = ReadPreActivities(process, routeTree);

            List<int> preAddList = new List<int>();
            List<int> preDelList = new List<int>();
            SyncAddDeleteIds(preActList, preActivities, ref preAddList, ref preDelList);

            PreActivitiesAdd = new MixObjectWrapper(preAddList);
            PreActivitiesDelete = new MixObjectWrapper(preDelList);
        }

        /// <summary>
        /// 获取指定节点之后的节点的ID集合。
        /// </summary>
        /// <param name="process">流程。</param>
        /// <param name="routeTree">指定的路由树。</param>
        /// <returns>指定节点之后的节点的ID集合。</returns>
        public List<int> GetFollowActivities(Process process, ProcessTreeNode routeTree)
        {
            // Works like GetPreActivities but on the successor side: the computed successors, plus
            // FollowActivitiesAdd ids not yet present, minus FollowActivitiesDelete ids.
            List<int> followActivities = ReadFollowActivities(process, routeTree);
            if (FollowActivitiesAdd != null)
            {
                if (FollowActivitiesAdd.GetValue() is IList<object> values && values.Count > 0)
                {
                    foreach (var v in values)
                    {
                        var addId = Convert.ToInt32(v);
                        if (!followActivities.Contains(addId))
                            followActivities.Add(addId);
                    }
                }
            }
            if (FollowActivitiesDelete != null)
            {
                if (FollowActivitiesDelete.GetValue() is IList<object> values && values.Count > 0)
                {
                    foreach (var v in values)
                    {
                        var addId = Convert.ToInt32(v);
                        if (followActivities.Contains(addId))
                            followActivities.Remove(addId);
                    }
                }
            }
            return followActivities;
        }

        /// <summary>
        /// Stores the successor difference the same way SetPreActivities does. Example: computed
        /// [4,3] and wanted [3] store add [] and delete [4].
        /// </summary>
        public void SetFollowActivities(Process process, ProcessTreeNode routeTree, List<int> followActivities)
        {
            List<int> followAllList = ReadFollowActivities(process, routeTree);

            List<int> followAddList = new List<int>();
            List<int> followDelList = new List<int>();
            SyncAddDeleteIds(followAllList, followActivities, ref followAddList, ref followDelList);
            FollowActivitiesAdd = new MixObjectWrapper(followAddList);
            FollowActivitiesDelete = new MixObjectWrapper(followDelList);
        }

        public List<int> GetInteractiveActivityIds(Process process)
        {
            List<Activity> interactiveActivities = GetInteractiveActivities(process);
            // Projects to ids in process order; the activity itself is included when it is
            // interactive.
            List<int> ints = interactiveActivities.Select(i => i.ActivityId).ToList();
            return ints;
        }

        /// <summary>
        /// 获取交互活动
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public List<Activity> GetInteractiveActivities(Process process)
        {
            // An activity counts as interactive when at least one of its action events has the
            // Interactive type. Activities with no action events never qualify.
            var activitys = process.Activities
                .Where(activity => activity.ActionEvents.Any(action => GetActionType(action) == ActionEventType.Interactive))
                .ToList();
            return activitys;
        }

        /// <summary>
        /// 获取直接上层交互活动
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public List<Activity> GetDirectPrevInteractiveActivities(Process process)
        {
            // Follows incoming lines backwards. A start activity or an interactive predecessor is
            // taken as is. A predecessor whose events are all non-interactive is searched through
            // recursively. A predecessor that is not a start activity and has no action events is
            // dropped without searching past it. An activity reached by several paths appears once
            // per path.
            var directActivities = new List<Activity>();
            var activityIds = process.Lines.Where(t => t.TargetId == ActivityId && t.SourceId != null).Select(t => t.SourceId).ToList();
            var prevActivitys = new Dictionary<int, IGrouping<int, Activity>>();
            // Activities are grouped by id and the first of each group is used, so activities
            // sharing an id resolve to whichever comes first in process order.
            prevActivitys = process.Activities.GroupBy((p) => { return p.ActivityId; }).ToDictionary((p) => { return p.Key; });
            foreach (var activityId in activityIds)
            {
                // SourceId is nullable, but null sources were filtered out above, so Value is safe
                // here.
                int sourceActivityId = activityId.Value;
                if (prevActivitys.TryGetValue(sourceActivityId, out IGrouping<int, Activity> a))
                {
                    var prevActivity = a.First();
                    if (prevActivity is StartActivity)
                    {
                        directActivities.Add(prevActivity);
                    }
                    else if (prevActivity.ActionEvents.Count > 0)
                    {
                        if (prevActivity.ActionEvents.Any(t => GetActionType(t) == ActionEventType.Interactive))
                        {
                            directActivities.Add(prevActivity);
                        }
                        else
                        {
                            directActivities.AddRange(prevActivity.GetDirectPrevInteractiveActivities(process));
                        }
                    }
                }
            }
            return directActivities;
        }

        /// <summary>
        /// 获取直接下层交互活动
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public List<Activity> GetDirectFollowInteractiveActivities(Process process)
        {
            var directActivities = new List<Activity>();
            // Mirror of the previous method along outgoing lines. Here a start activity gets no
            // special case, so successors are kept only through their action events.
            var activityIds = process.Lines.Where(t => t.SourceId == ActivityId && t.TargetId != null).Select(t => t.TargetId).ToList();
            var prevActivitys = new Dictionary<int, IGrouping<int, Activity>>();
            prevActivitys = process.Activities.GroupBy((p) => { return p.ActivityId; }).ToDictionary((p) => { return p.Key; });
            foreach (var activityId in activityIds)
            {
                int key = activityId.Value;
                if (prevActivitys.TryGetValue(key, out IGrouping<int, Activity> a))
                {
                    var prevActivity = a.First();
                    if (prevActivity.ActionEvents.Count > 0)
                    {
                        if (prevActivity.ActionEvents.Any(t => GetActionType(t) == ActionEventType.Interactive))
                        {
                            directActivities.Add(prevActivity);
                        }
                        else
                        {
                            directActivities.AddRange(prevActivity.GetDirectFollowInteractiveActivities(process));
                        }
                    }
                }
            }
            return directActivities;
        }

        /// <summary>
        /// Activities compare equal by ActivityId alone, so two different activities that are both
        /// still -1 are equal. GetHashCode returns the same id to stay consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            Activity activity = obj as Activity;
            if (activity == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, activity))
            {
                return true;
            }

            if (ActivityId == activity.ActivityId)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return ActivityId;
        }

        /// <summary>
        /// 验证节点
        /// </summary>
        /// <param name="stream"></param>
        public override void Validate(ValidationStream stream)
        {
            // Appends one entry per problem to the stream instead of throwing, so a caller sees
            // every failed check at once.
            base.Validate(stream);

            //验证ID
            if (ActivityId == -1)
            {
                stream.Append(this, ResManager.LoadKDString("节点ID", "002534030023905", SubSystemType.WF), ResManager.LoadKDString("未分配的节点ID", "002534030023906", SubSystemType.WF));
            }
            //验证名称
            if (TypeHelper.IsEmpty(this.DisplayName))
            {
                stream.Append(this, ResManager.LoadKDString("名称", "002534030017092", SubSystemType.WF), ResManager.LoadKDString("节点名称不能为空", "002534030023877", SubSystemType.WF));
            }

            //验证子部分
            if (stream.IncludeSubElements)
            {
                if (ActionEvents == null)
                {
                    stream.Append(this, ResManager.LoadKDString("动作集合", "002534030023907", SubSystemType.WF), ResManager.LoadKDString("节点的动作集合未分配", "002534030023908", SubSystemType.WF));
                }
                else
                {
                    // Action events are checked only when the stream asks for sub-elements, and
                    // each event appends its own messages.
                    for (int i = 0, size = ActionEvents.Count; i < size; ++i)
                    {
                        ActionEvent actionEvent = ActionEvents[i];
                        actionEvent.Validate(stream);
                    }
                }
            }
        }

        /// <summary>
        /// 复制赋值
        /// </summary>
        /// <param name="consultElement"></param>
        public override void Assign(WorkflowElement consultElement)
        {
            // Copies property references, so both activities share the same LocaleValue,
            // VariableCollection, conditions and wrappers afterwards. ActionEvents is not assigned
            // here.
            Activity element = consultElement as Activity;
            ActivityId = element.ActivityId;
            DisplayName = element.DisplayName;
            Description = element.Description;
            Variables = element.Variables;
            PreCondition = element.PreCondition;
            PostCondition = element.PostCondition;
            InModel = element.InModel;
            OutModel = element.OutModel;
            PreActivitiesAdd = element.PreActivitiesAdd;
            PreActivitiesDelete = element.PreActivitiesDelete;
            FollowActivitiesAdd = element.FollowActivitiesAdd;
            FollowActivitiesDelete = element.FollowActivitiesDelete;
        }

        /// <summary>
        /// 反序列化后发生
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // After deserialization, each action event's Parent is pointed back at the
            // collection's parent, which is this activity when it was built by the constructor.
            if (ActionEvents != null)
            {
                ActionEvents.ApplyParent();
            }
        }

        /// <summary>
        /// Builds the test event sequence in this order: a pre-condition rule action with id 0,
        /// then each action event's test element (null results are skipped), then a post-condition
        /// rule action. The post-condition gets id 1 if nothing was added, otherwise the last added
        /// id plus one. Example: converted events with ids 3 and 5 make the post-condition id 6. A
        /// condition is added only when its compiled expression is not blank.
        /// </summary>
        protected virtual void CopyPropertyToTestElement(NativeActivity testActivity)
        {
            testActivity.ActivityId = ActivityId;
            testActivity.Description = Description;
            testActivity.DisplayName = DisplayName;

            // The variables are appended to the test element's own collection, which throws on a
            // duplicate name.
            testActivity.Variables.AddRange(Variables);

            if (PreCondition != null && !string.IsNullOrWhiteSpace(PreCondition.CompiledExpression))
            {
                WFTest.WFTestRuleAction preConditionAction = new WFTest.WFTestRuleAction
                {
                    DisplayName = new LocaleValue(ResManager.LoadKDString("前置条件", "002534030023909", SubSystemType.WF), 2052),
                    Description = new LocaleValue(ResManager.LoadKDString("前置条件", "002534030023909", SubSystemType.WF), 2052),
                    RuleCondition = PreCondition
                };
                preConditionAction.ActionEventId = 0;
                testActivity.ActionEvents.Add(preConditionAction);
            }

            foreach (ActionEvent actionEvent in ActionEvents)
            {
                ActionEvent testActionEvent = actionEvent.CreateTestElement();
                if (testActionEvent != null)
                    testActivity.ActionEvents.Add(testActionEvent);
            }

            if (PostCondition != null && !string.IsNullOrWhiteSpace(PostCondition.CompiledExpression))
            {
                WFTest.WFTestRuleAction postConditionAction = new WFTest.WFTestRuleAction
                {
                    DisplayName = new LocaleValue(ResManager.LoadKDString("后置条件", "002534030023910", SubSystemType.WF), 2052),
                    Description = new LocaleValue(ResManager.LoadKDString("后置条件", "002534030023910", SubSystemType.WF), 2052),
                    RuleCondition = PostCondition
                };
                if (testActivity.ActionEvents.Count == 0)
                {
                    postConditionAction.ActionEventId = 1;
                }
                else
                {
                    postConditionAction.ActionEventId = testActivity.ActionEvents[testActivity.ActionEvents.Count - 1].ActionEventId + 1;
                }
                testActivity.ActionEvents.Add(postConditionAction);
            }
        }

        protected virtual NativeActivity CreateBlankTestElement()
        {
            // Base case is a plain NativeActivity; subclasses return a more specific type.
            return new NativeActivity();
        }

        /// <summary>
        /// 获取指定节点之前的节点的ID集合。
        /// </summary>
        /// <param name="process">流程。</param>
        /// <param name="routeTree">指定的路由树。</param>
        /// <returns>指定节点之前的节点的ID集合。</returns>
        private List<int> ReadPreActivities(Process process, ProcessTreeNode routeTree)
        {
            //分支处理的结束节点是通过分支连线射出的子节点ID
            //并行处理的结束节点是通过并行网关连线射出的子节点ID
            //考虑网关多级嵌套,需要递归计算所有下级唯一并且紧接的子节点
            //网关类型(分支、并行)、结束模式以下级节点标识为依据
            List<int> endActIdList = _endActivityIds ?? SearchEndActivityIds(process);
            // A process without any end activity has no predecessors for any node.
            if (endActIdList.Count == 0)
                return new List<int>();
            //所有最末节点
            List<ProcessTreeNode> lastNodes = _lastNodes ?? SearchLastNodes(routeTree);
            //前置节点集合
            List<int> preActIdList = new List<int>();
            foreach (ProcessTreeNode lastNode in lastNodes)
            {
                //之前的节点集合
                List<int> preActIds = new List<int>();
                //当前节点是否存在于结束节点集合中
                if (endActIdList.Contains(lastNode.ActivityId))
                {
                    //找到指定节点后,收集其上级节点
                    bool isEndAct = false;
                    // For each end leaf, the chain from leaf to root is walked. Once this activity
                    // is met, every ancestor above it is collected. Example: chain 1→2→3 with leaf
                    // 3 and this activity 2 collects [1]. A leaf whose chain does not contain this
                    // activity contributes nothing.
                    for (ProcessTreeNode node = lastNode.ActivityId == ActivityId ? lastNode : lastNode.Parent; node != null; node = node.Parent)
                    {
                        if (node.ActivityId == ActivityId)
                            isEndAct = true;
                        if (isEndAct && node.ActivityId != ActivityId)
                            preActIds.Add(node.ActivityId);
                    }
                    preActIdList.AddRange(preActIds);
                }
            }
            // Several leaves share ancestors, so duplicates are removed while first-seen order is
            // kept.
            return preActIdList.Distinct().ToList();
        }

        /// <summary>
        /// 获取指定节点之后的节点的ID集合。
        /// </summary>
        /// <param name="process">流程。</param>
        /// <param name="routeTree">指定的路由树。</param>
        /// <returns>指定节点之后的节点的ID集合。</returns>
        private List<int> ReadFollowActivities(Process process, ProcessTreeNode routeTree)
        {
            //分支处理的结束节点是通过分支连线射出的子节点ID
            //并行处理的结束节点是通过并行网关连线射出的子节点ID
            //考虑网关多级嵌套,需要递归计算所有下级唯一并且紧接的子节点
            //网关类型(分支、并行)、结束模式以下级节点标识为依据
            List<int> endActIdList = _endActivityIds ?? SearchEndActivityIds(process);
            // As in ReadPreActivities, no end activities means no successors, and the caches
            // replace both searches when set.
            if (endActIdList.Count == 0)
                return new List<int>();
            //所有最末节点
            List<ProcessTreeNode> lastNodes = _lastNodes ?? SearchLastNodes(routeTree);
            //后置节点集合
            List<int> followActIdList = new List<int>();
            foreach (ProcessTreeNode lastNode in lastNodes)
            {
                //之后的节点集合
                List<int> followActIds = new List<int>();
                //当前节点是否存在于结束节点集合中
                if (endActIdList.Contains(lastNode.ActivityId))
                {
                    // 从末节点开始查找
                    followActIds.Add(lastNode.ActivityId);

                    //指定节点在节点树的末级之前
                    //指定节点绝对后的子节点集合
                    ProcessTreeNode nextNode = lastNode.Parent;
                    // Collects the end leaf and every ancestor up to, but not including, this
                    // activity. Example: chain 1→2→3→4 with this activity 2 gives [4,3].
                    for (; nextNode != null; nextNode = nextNode.Parent)
                    {
                        if (nextNode.ActivityId == ActivityId)
                        {
                            break;
                        }
                        else
                        {
                            followActIds.Add(nextNode.ActivityId);
                        }
                    }
                    // nextNode is null only when the walk reached the root without meeting this
                    // activity, and then that leaf's collected ids are discarded.
                    if (nextNode != null)
                        followActIdList.AddRange(followActIds);
                }
            }
            return followActIdList
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// While the caches are set, ReadPreActivities and ReadFollowActivities ignore the process
        /// and route tree they are given. Callers pair this with ClearEndActivity so later calls do
        /// not use stale ids.
        /// </summary>
        internal void SetEndActivity(List<int> endActivityIds, List<ProcessTreeNode> lastNodes)
        {
            _endActivityIds = endActivityIds;

            _lastNodes = lastNodes;
        }

        internal void ClearEndActivity()
        {
            _endActivityIds = null;
            _lastNodes = null;
        }

        internal List<int> SearchEndActivityIds(Process process)
        {
            // An end activity is one that is the source of no line. Lines are scanned once per
            // activity, so the cost grows with activities times lines.
            List<int> endActivityIds = new List<int>();
            foreach (var item in process.Activities)
            {
                int actId = item.ActivityId;
                var line = process.Lines.FirstOrDefault(l => actId == l.SourceId);
                if (line == null)
                {
                    endActivityIds.Add(actId);
                }
            }
            return endActivityIds;
        }

        internal List<ProcessTreeNode> SearchLastNodes(ProcessTreeNode startNode)
        {
            List<ProcessTreeNode> lastNodes = new List<ProcessTreeNode>();
            // Collects every childless node by depth-first recursion, in child order from left to
            // right; a start node without children is itself the only leaf.
            SearchLastNodes(startNode, ref lastNodes);
            return lastNodes;
        }

        private void SearchLastNodes(ProcessTreeNode startNode, ref List<ProcessTreeNode> lastNodes)
        {
            if (startNode.Children.Count == 0)
            {
                lastNodes.Add(startNode);
                return;
            }
            foreach (var childNode in startNode.Children)
            {
                SearchLastNodes(childNode, ref lastNodes);
            }
        }

        /// <summary>
        /// 同步当前配置与通用值集合差
        /// 配置值与通用值集合差算法
        /// </summary>
        /// <param name="generalList"></param>
        /// <param name="configList"></param>
        /// <param name="addList"></param>
        /// <param name="delList"></param>
        private void SyncAddDeleteIds(List<int> generalList, List<int> configList, ref List<int> addList, ref List<int> delList)
        {
            foreach (int int_value in configList)
            {
                if (!(generalList).Contains(int_value))
                {
                    addList.Add(int_value);
                }
            }
            foreach (int int_value in generalList)
            {
                if (!(configList.Contains(int_value)))
                {
                    delList.Add(int_value);
                }
            }
        }

        public static ActionEventType GetActionType(ActionEvent actionEvent)
        {
            var type = actionEvent.GetType();
            // A cache hit returns at once. On a miss the type's ActionEventTypeAttribute is read
            // and stored. AddOrUpdate keeps concurrent first calls harmless because they all store
            // the same value for the same type.
            if (dicActionEventType.ContainsKey(type.FullName))
            {
                return dicActionEventType[type.FullName];
            }
            var attribute = Attribute.GetCustomAttribute(type, typeof(ActionEventTypeAttribute));
            var actionType = (attribute as ActionEventTypeAttribute).ActionEventType;
            dicActionEventType.AddOrUpdate(type.FullName, actionType, (k, v) => actionType);
            return actionType;
        }
    }
}
