/*
 * Sets a map run up from the start and supplies helpers that build fresh instances.
 * ReadyDataHandler extends the base stack with a new instance of the entry state, and it empties
 * the map instance's Entries and Pendings before handing it back. InstanceCreator gives each new
 * state or map instance a sequential GUID id and a Ready result, and it clears the map's failure
 * fields. MergeStateInstance folds the line ids stored on a state instance into its state's
 * pre-line list and writes the merged set back.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
  /// <summary>
  /// 原始数据处理器
  /// </summary>
  internal class ReadyDataHandler : AbstractDataHandler
  {
    public ReadyDataHandler(IMapInstance mapInstance, CompiledTransitionMap compiledMap)
      : base(mapInstance, compiledMap)
    {
    }

    /// <summary>
    /// 准备状态栈，默认使用入口状态创建状态实例并入栈
    /// </summary>
    protected override Stack<IMapStateInstance> PrepareStack()
    {
      Stack<IMapStateInstance> stack = base.PrepareStack();
      // The entry state is looked up in the compiled map by the definition's EntryStateId, so it
      // becomes the first instance on the stack.
      IMapState state = this.CompiledMap[this.CompiledMap.Map.EntryStateId].MapState;
      stack.Push(InstanceCreator.CreateStateInstance(state));
      return stack;
    }

    /// <summary>
    /// 准备流程图实例，默认会清理入口与等待中的状态实例数据
    /// </summary>
    protected override IMapInstance PrepareMapInstance()
    {
      IMapInstance mapInstance = this.MapInstance;
      // Entries and pending instances from any earlier run are dropped, so the run starts with
      // none.
      mapInstance.Entries.Clear(); // 入口列表
      mapInstance.Pendings.Clear(); // 等待列表

      return this.MapInstance;
    }
  }

  #region Public Members

  /// <summary>
  /// 实例对象构建器
  /// </summary>
  public static class InstanceCreator
  {
    public static IMapStateInstance CreateStateInstance(IMapState state)
    {
      IMapStateInstance instance = state.CreateInstance(); // 创建状态实例
      // A sequential GUID gives each state instance its unique key.
      instance.StateInstanceId = Util.SequentialGuid.NewGuid().ToString(); // 使用有序ID
      instance.LastActionEventId = -1;
      instance.MapStateId = state.MapStateId;
      instance.Result = MapStateResult.Ready;

      return instance;
    }

    /// <summary>
    /// 流程图实例对象构建方法
    /// </summary>
    public static IMapInstance CreateMapInstance(ITransitionMap map)
    {
      IMapInstance mapInstance = map.CreateInstance(); // 创建流程图实例
      mapInstance.MapInstanceId = Util.SequentialGuid.NewGuid().ToString();
      mapInstance.Result = MapResult.Ready;
      mapInstance.FailureItem = null;
      mapInstance.FailureMessage = null;
      mapInstance.FailureOutInfo = null;

      return mapInstance;
    }

    /// <summary>
    /// 迁移规则中会使用至上而来的条件判断，当迁移规则中的处理过程清理或重置runtime.prelineids中的内容之后可能会造成实例异常问题。
    /// 如：状态实例1 -> 状态实例2 （pass）-> 状态实例3，当状态实例1 -> 状态实例2 的迁移规则通过后，会将状态实例1的线Id添加到状态实例2，
    /// 如果状态实例2的迁移中存在 状态实例2 -> 状态实例4，状态实例4必定会执行。
    /// 目前的解决方案通过prelineids只会追加不断开，且当多个条件的时候取交集的方式。
    /// 调用与IWFOperationPlugIn，当调用corebase接口的reset方法的时候需要将meta中prelineids添加上一个线Id的值。只用于驳回中。
    /// 存在的弊端：事前插件修改这个字段不会生效
    /// 同时这个方法最理想的方式是IConditionExecutorPlugIn-Reset中返回是否允许清空prelineids值。
    /// </summary>
    public static void MergeStateInstance(IMapState state, IMapStateInstance stateInstance)
    {
      // Nothing happens unless both objects are present and the instance belongs to this state;
      // otherwise PreLineIds is left unchanged.
      if (stateInstance != null && state != null && stateInstance.MapStateId == state.MapStateId)
      {
        List<int> linePrevIds = state.GetPreLineIds();
        if (!string.IsNullOrWhiteSpace(stateInstance.PreLineIds))
        {
          // Example: the state has ids [3] and PreLineIds is "5,,x,3". The empty entry is dropped,
          // "x" fails to parse and is skipped, and the list becomes [3,5,3].
          string[] prevLineIdStr = stateInstance.PreLineIds.Split(new char[] { ','}, System.StringSplitOptions.RemoveEmptyEntries);
          int prevLineId = 0;
          foreach (var item in prevLineIdStr)
          {
            prevLineId = 0;
            if (int.TryParse(item, out prevLineId))
            {
              linePrevIds.Add(prevLineId);
            }
          }
        }
        // Distinct keeps the first occurrence in order, so the example writes "3,5". The field is
        // rewritten even when it was blank, and then it holds only the state's own ids.
        stateInstance.PreLineIds = string.Join(",", linePrevIds.Distinct());
      }
    }
  }
  #endregion
}
