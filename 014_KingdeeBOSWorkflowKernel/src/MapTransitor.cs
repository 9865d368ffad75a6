/*
 * Entry point for running a workflow map instance. Each method wraps the instance, the context's
 * compiled map and any state instance keys in a data handler. It then creates a new MapSchedular
 * over the shared MapContext and calls one of its run methods. Whole instances start through
 * Transit, waiting state instances continue, pre-run or jump through the Idle methods, and
 * discarded ones go through JumpFromDiscard.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Kernel.Runtime;

namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// 流程图运行入口：按流程图实例的数据选择数据处理器，交给调度器运行
  /// </summary>
  public class MapTransitor
  {
    private readonly MapContext _mapContext;

    public MapTransitor(MapContext mapContext)
    {
      if (mapContext == null)
      {
        throw new ArgumentNullException("mapContext");
      }
      _mapContext = mapContext;
    }

    /// <summary>
    /// 运行流程图实例：失败的实例从失败项恢复，否则从入口状态开始
    /// </summary>
    public void Transit(IMapInstance mapInstance)
    {
      // Only MapResult.Failed selects FailureDataHandler; every other result goes to
      // ReadyDataHandler.
      AbstractDataHandler handler = mapInstance.Result == MapResult.Failed
        ? (AbstractDataHandler)new FailureDataHandler(mapInstance, _mapContext.CompiledMap)
        : new ReadyDataHandler(mapInstance, _mapContext.CompiledMap);
      // A new scheduler is built per call and not kept, so calls share nothing but the MapContext.
      new MapSchedular(_mapContext, handler).Run();
    }

    /// <summary>
    /// 从等待的状态实例继续运行
    /// </summary>
    public void TransitFromIdle(IMapInstance mapInstance, string stateInstanceKey)
    {
      new MapSchedular(_mapContext, new IdleDataHandler(mapInstance, _mapContext.CompiledMap, stateInstanceKey)).Run();
    }

    /// <summary>
    /// 从等待的状态实例预执行
    /// </summary>
    public void PreTransitFromIdle(IMapInstance mapInstance, string stateInstanceKey, Action<object> setExtendProperties)
    {
      // Uses the same idle handler as TransitFromIdle, but PreRun receives the callback that sets
      // extension properties.
      new MapSchedular(_mapContext, new IdleDataHandler(mapInstance, _mapContext.CompiledMap, stateInstanceKey)).PreRun(setExtendProperties);
    }

    /// <summary>
    /// 从等待的状态实例跳转到目标状态并运行
    /// </summary>
    public void JumpFromIdle(IMapInstance mapInstance, string stateInstanceKey, int targetStateKey)
    {
      new MapSchedular(_mapContext, new IdleDataHandler(mapInstance, _mapContext.CompiledMap, stateInstanceKey)).JumpAndRun(targetStateKey);
    }

    /// <summary>
    /// 从等待的状态实例跳转到目标状态并预执行
    /// </summary>
    public void PreJumpFromIdle(IMapInstance mapInstance, string stateInstanceKey, int targetStateKey)
    {
      new MapSchedular(_mapContext, new IdleDataHandler(mapInstance, _mapContext.CompiledMap, stateInstanceKey)).PreJumpAndRun(targetStateKey);
    }

    /// <summary>
    /// 丢弃指定的等待状态实例，运行目标状态
    /// </summary>
    public void JumpFromDiscard(IMapInstance mapInstance, List<string> stateInstanceKeys, int targetStateKey)
    {
      // All listed state instance keys go to DiscardDataHandler before DiscardAndRun moves to
      // targetStateKey.
      new MapSchedular(_mapContext, new DiscardDataHandler(mapInstance, _mapContext.CompiledMap, stateInstanceKeys)).DiscardAndRun(targetStateKey);
    }
  }
}
