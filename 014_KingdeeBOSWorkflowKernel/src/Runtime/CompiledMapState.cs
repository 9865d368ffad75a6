/*
 * Pairs a map state with its outgoing transitions; ForwardStates starts empty and is filled by
 * CompiledTransitionMap, with each entry holding the destination state and the transition that
 * leads to it.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
  /// <summary>
  /// 编译后的状态：状态元数据及按迁移顺序排列的后继状态与迁移
  /// </summary>
  public class CompiledMapState
  {
    public CompiledMapState(IMapState mapState)
    {
      MapState = mapState;
      ForwardStates = new List<KeyValuePair<IMapState, ITransition>>();
    }

    public IMapState MapState { get; private set; }

    public List<KeyValuePair<IMapState, ITransition>> ForwardStates { get; private set; }
  }
}
