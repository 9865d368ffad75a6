/*
 * Builds the per-state execution context given to action plug-ins and expression evaluation, plus
 * the tracking event arguments that snapshot state instances. A MapStateContext owns an
 * ExpressionContext whose field get and set callbacks route through TryGetMember and TrySetMember,
 * which search the state instance, then the map instance, then the MapContext. Sleep and JumpTo
 * only set flags, which are exposed through the internal Idled and Discarded properties; JumpTo
 * also schedules the target state. StateInstanceInfo reads the instance's id, state key and result
 * when it is created and stamps them with the local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Kernel.Enum;
using Kingdee.BOS.Workflow.Kernel.Runtime;

namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// Tracking arguments that carry a snapshot of the state instance the event is about.
  /// </summary>
  public class MapStateTrackArgs : EventArgs
  {
    public StateInstanceInfo InstanceInfo { get; private set; }

    public MapStateTrackArgs(IMapStateInstance instance)
    {
      InstanceInfo = new StateInstanceInfo(instance);
    }
  }

  public class MapStateTransitingArgs : MapStateTrackArgs
  {
    public StateInstanceInfo LastInstanceInfo { get; private set; }

    public MapStateTransitingArgs(IMapStateInstance instance, IMapStateInstance lastInstance)
      : base(instance)
    {
      // A null previous instance gives a null LastInstanceInfo, because the StateInstanceInfo
      // constructor reads members of the instance it receives.
      LastInstanceInfo = lastInstance == null ? null : new StateInstanceInfo(lastInstance);
    }
  }

  /// <summary>
  /// Per-state scratch data; each MapStateContext starts with its own empty session.
  /// </summary>
  public sealed class MapStateSession : Dictionary<string, object>
  {
    public MapStateSession() { }
  }

  public class MapStateContext
  {
    #region Instance Members

    private MapStateSession _session;
    private IMapStateInstance _instance;
    private ExpressionContext _expressionContext;
    private MapContext _mapContext;
    private CompiledMapState _compiledState;
    /// <summary>
    /// The idled and discarded flags start false and are only ever set to true, by Sleep and
    /// JumpTo.
    /// </summary>
    private bool _idled;
    private bool _discarded;
    private bool _isPreExecute;

    internal MapStateContext(MapContext mapContext, CompiledMapState compiledState, IMapStateInstance instance, bool isPreExecute = false)
    {
      _mapContext = mapContext;
      _compiledState = compiledState;
      _instance = instance;
      _session = new MapStateSession();
      _idled = false;
      _discarded = false;
      _isPreExecute = isPreExecute;

      // The handlers make every field read or write inside an expression go through this context's
      // lookup chain.
      _expressionContext = new ExpressionContext()
      .BindSetField(new TrySetValueHandler(TrySetMember))
      .BindGetField(new TryGetValueHandler(TryGetMember));

      // Extension variables are fetched once, here, and isPreExecute is forwarded so the
      // MapContext can supply the set that fits this kind of context.
      foreach (KeyValuePair<string, object> pair in mapContext.GetExtendExpressionVariables(this, isPreExecute))
      {
        _expressionContext.Set(pair.Key, pair.Value);
      }
    }
    #endregion

    #region Public Members

    /// <summary>
    /// 获取值，指示这个状态命令是否正在等待
    /// </summary>
    internal bool Idled { get { return _idled; } }

    /// <summary>
    /// 获取值，指示这个状态命令是否已丢弃
    /// </summary>
    internal bool Discarded { get { return _discarded; } }

    /// <summary>
    /// 获取操作上下文所基于的状态实例对象
    /// </summary>
    public IMapStateInstance StateInstance
    {
      get { return _instance; }
    }

    /// <summary>
    /// 获取操作上下文所基于的状态元数据对象
    /// </summary>
    public IMapState MapState
    {
      get { return _compiledState.MapState; }
    }

    /// <summary>
    /// 获取会话上下文对象
    /// </summary>
    public MapContext MapContext
    {
      get { return _mapContext; }
    }

    /// <summary>
    /// 获取状态执行会话数据
    /// </summary>
    public MapStateSession Session
    {
      get { return _session; }
    }

    /// <summary>
    /// 表示状态及迁移是否强制执行，默认指定为false
    /// </summary>
    public bool IsForceExecute { get; set; }
    #endregion

    #region Command Methods

    /// <summary>
    /// 使状态机暂停
    /// </summary>
    public void Sleep()
    {
      _idled = true;
    }

    /// <summary>
    /// 使状态机跳到指定的状态
    /// </summary>
    public void JumpTo(int key)
    {
      // Schedule runs first, so an unknown key or a failing precondition throws before the context
      // is marked discarded; a precondition that is merely false schedules nothing but still marks
      // it discarded.
      Schedule(key);
      _discarded = true;
    }

    /// <summary>
    /// 执行表达式，并获取。
    /// </summary>
    public bool EvaluateToBool(Scripting.Expression exp)
    {
      return ExpressionEvaluator.EvaluateToBool(exp, this._expressionContext);
    }

    /// <summary>
    /// 执行表达式前，需要追加执行环境
    /// </summary>
    public bool EvaluateToBool(Scripting.Expression exp, ExpressionContext expressionContext)
    {
      // Rebinds the caller's context to this state's lookup chain and adds only the extension
      // variables the caller did not already set, so the caller's own values win; the passed
      // context is changed in place.
      expressionContext.BindSetField(new TrySetValueHandler(TrySetMember))
      .BindGetField(new TryGetValueHandler(TryGetMember));
      foreach (KeyValuePair<string, object> pair in _mapContext.GetExtendExpressionVariables(this, _isPreExecute))
      {
        if (!expressionContext.VariableNames.Contains(pair.Key))
        {
          expressionContext.Set(pair.Key, pair.Value);
        }
      }
      return ExpressionEvaluator.EvaluateToBool(exp, expressionContext);
    }

    /// <summary>
    /// 执行表达式
    /// </summary>
    public object ExecuteScript(Scripting.Expression exp)
    {
      return ExpressionEvaluator.Execute(exp, this._expressionContext);
    }

    /// <summary>
    /// 调度后继的状态命令
    /// </summary>
    private void Schedule(int key)
    {
      // A key missing from the compiled map throws, with the key appended to the message.
      if (!_mapContext.CompiledMap.Contains(key))
      {
        throw new WorkflowKernelException(ResManager.LoadKDString("跳转的目标不存在， key = ", "002530030017152", SubSystemType.WF) + key);
      }

      IMapState destinationState = _mapContext.CompiledMap[key].MapState;

      bool preConditionEvaluationResult;
      try
      {
        // A state without a precondition always counts as passing.
        if (destinationState.PreCondtion == null)
        {
          preConditionEvaluationResult = true;
        }
        else
        {
          preConditionEvaluationResult = ExpressionEvaluator.EvaluateToBool(destinationState.PreCondtion, this._expressionContext);
        }
      }
      catch (Exception ex)
      {
        // Wraps the evaluation error with the state id, the original message and the expression
        // text.
        throw new WorkflowKernelException(
          string.Format(ResManager.LoadKDString("KEY={0}的前置条件解析失败：{1}，表达式：{2}", "002530030017155", SubSystemType.WF), destinationState.MapStateId, ex.Message, destinationState.PreCondtion.ExpressionText),
          ex);
      }

      // The target is queued with the schedular only when its precondition holds.
      if (preConditionEvaluationResult)
      {
        _mapContext.Schedular.Schedule(destinationState, false);
      }
    }

    /// <summary>
    /// 用于表达式读取属性
    /// </summary>
    public bool TryGetMember(string key, out object value)
    {
      // Short-circuit order means the first layer that knows the key wins: a key defined on the
      // state instance hides the same key on the map instance or MapContext.
      if (_instance.TryGetMember(key, out value)
        || _mapContext.MapInstance.TryGetMember(key, out value)
        || _mapContext.TryGetValue(key, out value))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// 用于表达式设置属性
    /// </summary>
    public bool TrySetMember(string key, object value)
    {
      // The value is written only to the first layer that accepts the key; later layers are left
      // untouched.
      if (_instance.TrySetMember(key, value)
        || _mapContext.MapInstance.TrySetMember(key, value)
        || _mapContext.TrySetValue(key, value))
      {
        return true;
      }
      return false;
    }
    #endregion
  }

  /// <summary>
  /// 状态执行对象
  /// </summary>
  [Serializable]
  public class StateInstanceInfo
  {
    /// <summary>
    /// 获取标识本执行的唯一标识信息
    /// </summary>
    public string InstanceKey { get; private set; }

    /// <summary>
    /// 获取状态节点的主键值
    /// </summary>
    public int StateKey { get; private set; }

    /// <summary>
    /// 获取执行结果
    /// </summary>
    public MapStateResult Result { get; private set; }

    /// <summary>
    /// 获取执行过程的记录发生的时间
    /// </summary>
    public DateTime EventTime { get; private set; }

    /// <summary>
    /// 状态实例
    /// </summary>
    public IMapStateInstance Data { get; private set; }

    /// <summary>
    /// 创建状态执行的信息对象
    /// </summary>
    internal StateInstanceInfo(IMapStateInstance instance)
    {
      // Data keeps the instance reference, while the other properties hold the values read at this
      // moment, so later changes to the instance's id, state or result do not show in them.
      Data = instance;
      InstanceKey = instance.StateInstanceId;
      StateKey = instance.MapStateId;
      Result = instance.Result;
      EventTime = DateTime.Now;
    }

    public override string ToString()
    {
      // Example: StateKey 5 with result Completed gives "KEY = 5   - Completed    INS-KEY = …",
      // with the key left-aligned to 3 characters and the result to 12.
      return string.Format("KEY = {0,-3} - {1, -12} INS-KEY = {2}", StateKey, Result, InstanceKey);
    }
  }
}
