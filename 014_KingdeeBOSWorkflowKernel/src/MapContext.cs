/*
 * Abstract per-run context for a workflow map. The constructor resolves the compiled map, callers
 * set the running instance, the optional tracker and the scheduler, and subclasses supply the
 * business context, bill form id and bill data. A dictionary holds session variables that
 * expressions can read and write. Two virtual hooks let subclasses add expression variables, or
 * properties during pre-execution.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Kernel.Runtime;

namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// 流程图运行会话上下文：编译后的流程图、当前流程图实例、调度器、轨迹服务，以及表达式可读写的会话变量
  /// </summary>
  public abstract class MapContext
  {
    private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

    protected MapContext(ITransitionMap map)
    {
      if (map == null)
      {
        throw new ArgumentNullException("map");
      }
      CompiledMap = MapCompileHelper.Retrieve(map);
    }

    /// <summary>
    /// 编译后的流程图
    /// </summary>
    public CompiledTransitionMap CompiledMap { get; private set; }

    /// <summary>
    /// 当前运行的流程图实例
    /// </summary>
    public IMapInstance MapInstance { get; set; }

    /// <summary>
    /// 轨迹更新服务，可为空
    /// </summary>
    public ITrackingService Tracker { get; set; }

    /// <summary>
    /// 当前运行的调度器
    /// </summary>
    internal MapSchedular Schedular { get; set; }

    public abstract Context BOSContext { get; protected set; }

    public abstract string BillFormId { get; }

    public abstract DynamicObject BillDataObject { get; }

    /// <summary>
    /// 读取会话变量
    /// </summary>
    public virtual bool TryGetValue(string key, out object value)
    {
      // A missing key returns false with a null value.
      return _values.TryGetValue(key, out value);
    }

    /// <summary>
    /// 设置会话变量
    /// </summary>
    public virtual bool TrySetValue(string key, object value)
    {
      // Always overwrites and reports success; a null value is stored like any other.
      _values[key] = value;
      return true;
    }

    /// <summary>
    /// 状态执行时追加到表达式环境中的变量，每次调用返回新的集合
    /// </summary>
    public virtual IDictionary<string, object> GetExtendExpressionVariables(MapStateContext stateContext, bool isPreExecute = false)
    {
      // The default adds no variables; a new dictionary is returned each time, so callers can
      // change it freely.
      return new Dictionary<string, object>();
    }

    /// <summary>
    /// 预执行时设置扩展属性
    /// </summary>
    public virtual void SetExtendExpressionProperties(Action<object> SetExtendProperties)
    {
    }
  }
}
