/*
 * Gives event scripts and built-in extension logic a typed view of the running workflow step.
 * InitializeContext must be called first. It caches the process and activity instances, their
 * definitions, the process context and its BOSContext. It throws a localized WorkflowException
 * naming the actual type when a cast fails or when BOSContext is missing. Afterwards the
 * properties read from those cached objects. The value, script and sleep methods delegate to the
 * same MapStateContext.
 */
using System;
using Kingdee.BOS.Workflow.Elements.Wrappers;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.Workflow.Engine
{
    /// <summary>
    /// 事件执行上下文（脚本和预制的扩展逻辑中都可以使用该类的公开方法）
    /// </summary>
    [Serializable]
    public class ActionEventContext
    {
        // 流程实例对象
        private ProcessInstance _processInstance;
        // 节点实例对象
        private ActivityInstance _activityInstance;
        // 流程定义对象
        private ProcessWrap _process;
        // 节点定义对象
        private ActivityWrap _activity;
        // 流程上下文
        private ProcessContext _processContext;
        // BOS的上下文
        private Context _bosContext;
        /// <summary>
        /// Kept so that member lookups, scripts, the session and Sleep all act on the state context
        /// passed to InitializeContext. It stays null until that call.
        /// </summary>
        private MapStateContext _mapStateContext;

        /// <summary>
        /// Fields are assigned before they are checked. If a later check throws, the earlier
        /// fields, including _mapStateContext, remain set.
        /// </summary>
        public void InitializeContext(MapStateContext mapStateContext)
        {
            _mapStateContext = mapStateContext;
            _processInstance = mapStateContext.MapContext.MapInstance as ProcessInstance;
            _activityInstance = mapStateContext.StateInstance as ActivityInstance;
            _process = mapStateContext.MapContext.CompiledMap.Map as ProcessWrap;
            _activity = mapStateContext.MapState as ActivityWrap;

            if (_processInstance == null)
            {
                // The error message appends the runtime type name of the object that failed the
                // cast, so a wrong engine configuration shows which type was supplied.
                throw new WorkflowException(ResManager.LoadKDString("流程实例类型不正确，当前类型: ", "002524030016159", SubSystemType.WF) + mapStateContext.MapContext.MapInstance.GetType().Name);
            }
            if (_activityInstance == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("节点实例类型不正确，当前类型: ", "002524030016162", SubSystemType.WF) + mapStateContext.StateInstance.GetType().Name);
            }
            if (_process == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("流程定义类型不正确，当前类型: ", "002524030016165", SubSystemType.WF) + mapStateContext.MapContext.CompiledMap.Map.GetType().Name);
            }
            if (_activity == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("节点定义类型不正确，当前类型: ", "002524030016168", SubSystemType.WF) + mapStateContext.MapState.GetType().Name); 
            }

            _processContext = mapStateContext.MapContext as ProcessContext;
            if (_processContext == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("流程上下文类型不正确，当前类型：", "002524030016171", SubSystemType.WF) + mapStateContext.MapContext.GetType().Name);
            }

            // The engine's caller has to set BOSContext before the instance runs. This is checked
            // here, at initialization, rather than when BOSContext is first used.
            if (_processContext.BOSContext == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("流程上下文的BOSContext属性为null，需要在引擎执行实例前为其赋值", "002524030016174", SubSystemType.WF));
            }
            _bosContext = _processContext.BOSContext;
        }

        public MapContext MapContext
        {
            // Returns the same ProcessContext object typed as its base MapContext.
            get { return _processContext; }
        }

        public MapStateContext MapStateContext
        {
            get { return _mapStateContext; }
        }

        public string ProcessInstanceId
        {
            get { return _processInstance.MapInstanceId; }
        }

        public string ActivityInstanceId
        {
            get { return _activityInstance.StateInstanceId; }
        }

        public string ProcessId
        {
            get { return _process.MapId; }
        }

        public int ActivityId
        {
            get { return _activity.MapStateId; }
        }

        public ProcessInstance ProcessInstance
        {
            get { return _processInstance; }
        }

        public ActivityInstance ActivityInstance
        {
            get { return _activityInstance; }
        }

        public ProcessWrap Process
        {
            get { return _process; }
        }

        public ActivityWrap Activity
        {
            get { return _activity; }
        }

        public Context BOSContext
        {
            get { return _bosContext; }
        }

        public BusinessInfo BusinessInfo
        {
            // Reads through to the process context each time rather than caching at
            // initialization, so later changes on the context are seen.
            get { return _processContext.BusinessInfo; }
        }

        public BOSDynamicRow BOSBill
        {
            get { return _processContext.BOSBill; }
            // Writes through to the shared process context, so any other code holding the same
            // ProcessContext sees the new row.
            set { _processContext.BOSBill = value; }
        }


        public MapStateSession ActivitySession
        {
            get { return _mapStateContext.Session; }
        }

        /// <summary>
        /// 通过key尝试获取value
        /// </summary>
        public bool TryGetValue(string key, out object value)
        {
            // Which member a key resolves to is decided by the MapStateContext. This only forwards
            // the call and its boolean result.
            return _mapStateContext.TryGetMember(key, out value);
        }

        public bool TrySetValue(string key, object value)
        {
            return _mapStateContext.TrySetMember(key, value);
        }

        public object ExecuteScript(Kingdee.BOS.Scripting.Expression exp)
        {
            return _mapStateContext.ExecuteScript(exp);
        }

        public void Sleep()
        {
            // Forwards to the MapStateContext. This, like the other delegating members, requires
            // InitializeContext to have run.
            _mapStateContext.Sleep();
        }
    }
}
