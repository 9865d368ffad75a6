/*
 * Checks a transition map with MapValidator and turns it into a lookup from state id to
 * CompiledMapState, whose ForwardStates pairs each outgoing transition with its destination state.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Kernel.Runtime;

namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// 编译后的状态迁移图：校验流程图，按状态主键索引状态及其后继迁移
  /// </summary>
  public class CompiledTransitionMap
  {
    private readonly Dictionary<int, CompiledMapState> _states = new Dictionary<int, CompiledMapState>();

    public CompiledTransitionMap(ITransitionMap map)
    {
      if (map == null)
      {
        throw new ArgumentNullException("map");
      }

      ValidationResult result;
      // Validation runs before any indexing, so an invalid map throws WorkflowKernelException with
      // the validator's message and no instance is created.
      if (!MapValidator.Validate(map, out result))
      {
        throw new WorkflowKernelException(result.Message);
      }

      Map = map;
      // All states are indexed before transitions are read, because each transition looks up both
      // its origin and its destination; a repeated state id keeps the last one.
      foreach (IMapState state in map.MapStates)
      {
        _states[state.MapStateId] = new CompiledMapState(state);
      }
      foreach (ITransition transition in map.Transitions)
      {
        _states[transition.Origination].ForwardStates.Add(
          new KeyValuePair<IMapState, ITransition>(_states[transition.Destination].MapState, transition));
      }
    }

    /// <summary>
    /// 原始流程图
    /// </summary>
    public ITransitionMap Map { get; private set; }

    public bool Contains(int key)
    {
      return _states.ContainsKey(key);
    }

    /// <summary>
    /// An unknown key throws KeyNotFoundException; check Contains first.
    /// </summary>
    public CompiledMapState this[int key]
    {
      get { return _states[key]; }
    }
  }
}
