/*
 * Wraps a Process as the engine's transition map. It records the process id, its variables and the
 * start activity's id, then builds one ActivityWrap per activity and one LineWrap per line. All
 * activity wrappers share a single route tree and one set of end-activity data that is computed
 * once. Transitions are ordered so that lines leading into parallel-mode activities come after all
 * other lines, with the original order kept inside each group. CreateInstance produces a
 * ProcessInstance loaded from this wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Kernel; 
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Enums;

namespace Kingdee.BOS.Workflow.Elements.Wrappers
{
    /// <summary>
    /// 包装流程成参与者执行引擎的process
    /// </summary>
    public class ProcessWrap : ElementWrap, ITransitionMap
    {
        private Process _process;
       
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="p">可用的系统process对象</param>
        public ProcessWrap(Process p)
        {
            this._process = p;
            this.MapId = p.ProcessId;
            this.Variables = p.Variables;
            // The engine starts from the start activity's id, taken from the process and not from
            // the activity list.
            this.EntryStateId = this._process.StartActivity.ActivityId;
            this.MapStates = this.GetMapStates();
            this.Transitions = this.GetTransitions();
        }

        /// <summary>
        /// 获取流程的开始节点id
        /// </summary>
        public int EntryStateId { get; private set; }
        /// <summary>
        /// 获取当前流程图的标识
        /// </summary>
        public string MapId
        {
            get;
            set;
        }
        /// <summary>
        /// 获取流程中所有节点
        /// </summary>
        public Collection<IMapState> MapStates
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取所有连接线
        /// </summary>
        public Collection<ITransition> Transitions
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取流程中的分工条件集
        /// </summary>
        public override Collection<Variable> Variables
        {
            get;
            protected set;
        }
        /// <summary>
        /// 获取原始的流程对象
        /// </summary>
        public Process Process
        {
            get { return this._process; }
        }
        /// <summary>
        /// 根据原始的流程创建流程实例
        /// </summary>
        /// <returns></returns>
        public IMapInstance CreateInstance()
        {
            ProcessInstance instance = new ProcessInstance();
            instance.CreatedTime = DateTime.Now;
            instance.Load(this);
            return instance;
        }

        /// <summary>
        /// 获取所有节点
        /// </summary>
        /// <returns></returns>
        private Collection<IMapState> GetMapStates()
        {
            Collection<IMapState> states = new Collection<IMapState>();
            // With no activities the result is empty, and the route tree and the reads of
            // Activities[0] below are never reached.
            if (ListUtils.IsEmpty(this._process.Activities))
            {
                return states;
            }
            // Built once and passed to every ActivityWrap, which uses it to find predecessors and
            // successors.
            ProcessTreeNode rootNode = this._process.BuildProcessRouteTree();
            //查询出endActivity集合，用于判断会签中睡眠节点需要用
            List<int> endActivityIds = this._process.Activities[0].SearchEndActivityIds(this._process);
            var lastNodes = this._process.Activities[0].SearchLastNodes(rootNode);
            foreach (Activity activity in this._process.Activities)
            {
                // End-activity data is set on each activity just for the span of its wrapper's
                // construction and cleared right after, so it is not left on the activity when the
                // next one is wrapped.
                activity.SetEndActivity(endActivityIds, lastNodes);
                states.Add(new ActivityWrap(this._process,rootNode, activity));
                activity.ClearEndActivity();
            }
            return states;
        }

        /// <summary>
        /// 获取所有连线条件
        /// </summary>
        /// <returns></returns>
        private Collection<ITransition> GetTransitions()
        {
            Collection<ITransition> collection = new Collection<ITransition>();
            //把所有目标节点为并行的前置连线放到最后
            Collection<ITransition> sortCollection= new Collection<ITransition>();
            ActivityCollection activityCollection = this._process.Activities; 
            foreach (var item in this._process.Lines)
            {
                // For example, lines A→B into a serial-mode activity, A→C into a parallel-mode
                // activity and B→D come out as A→B, B→D, A→C.
                bool isParallel = activityCollection.Any(a => a.ActivityId == item.TargetId && a.InModel== ActivityInModel.ParallelModel);
                if (isParallel)
                {
                    sortCollection.Add(new LineWrap(item));
                }
                else
                {
                    collection.Add(new LineWrap(item));
                }
            }
            // Lines into parallel-mode activities are appended last, in the order they were found.
            foreach(var li in sortCollection)
            {
                collection.Add(li);
            }
            return collection;
        }
    }
}
