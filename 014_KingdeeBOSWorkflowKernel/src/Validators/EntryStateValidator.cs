/*
 * Validates the entry state of a transition map. The entry state must be among the map's states,
 * must be the origination of at least one transition, and must not be the destination of any
 * transition. The checks run in that order and stop at the first failure, which leaves its message
 * in result. A map whose only state is the entry state skips the two transition checks.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Kernel;
using System.Linq;

namespace Kingdee.BOS.Workflow.Kernel.Validators
{
  /// <summary>
  /// 入口状态验证器
  /// </summary>
  public class EntryStateValidator : IMapValidator
  {
    #region IMapValidator Members

    public bool Validate(ITransitionMap map, out ValidationResult result)
    {
      result = null;

      // The && chain means a later check runs only if every earlier one passed, so at most one
      // message is produced.
      if (OutOfRangeCheck(map, ref result)
        && MissingForwardStatesCheck(map, ref result)
        && ForwardToEntryStateCheck(map, ref result))
      {
        return true;
      }

      return false;
    }
    #endregion

    /// <summary>
    /// 检查入口状态是否存在
    /// </summary>
    private static bool OutOfRangeCheck(ITransitionMap map, ref ValidationResult result)
    {
      bool entryExits = map.MapStates.Any(s => s.MapStateId == map.EntryStateId);
      if (!entryExits)
      {
        result = new ValidationResult(ResManager.LoadKDString("定义的入口状态在状态集合中不存在", "002530030017230", SubSystemType.WF));
      }

      return result == null;
    }

    /// <summary>
    /// 检查是否存在后驱状态
    /// </summary>
    private static bool MissingForwardStatesCheck(ITransitionMap map, ref ValidationResult result)
    {
      // A map made of the entry state alone needs no outgoing transition.
      if (IsSingleStateMap(map))
      {
        return true;
      }

      bool containsForward = map.Transitions.Any(t => t.Origination == map.EntryStateId);

      if (!containsForward)
      {
        result = new ValidationResult(ResManager.LoadKDString("入口状态必须至少有一个前驱状态", "002530030017233", SubSystemType.WF));
      }

      return result == null;
    }

    /// <summary>
    /// 检查是否存在指向入口状态的转换
    /// </summary>
    private static bool ForwardToEntryStateCheck(ITransitionMap map, ref ValidationResult result)
    {
      if (IsSingleStateMap(map))
      {
        return true;
      }

      // Any transition that leads back into the entry state fails the map.
      bool containsBackward = map.Transitions.Any(t => t.Destination == map.EntryStateId);
      if (containsBackward)
      {
        result = new ValidationResult(ResManager.LoadKDString("人口状态不允许有后驱状态（其他状态不允许迁移到入口状态）", "002530030017236", SubSystemType.WF));
      }

      return result == null;
    }

    private static bool IsSingleStateMap(ITransitionMap map)
    {
      // This requires exactly one state, and that state must be the entry state. A lone state with
      // another id fails earlier, in OutOfRangeCheck.
      return map.MapStates.Count == 1 && map.MapStates[0].MapStateId == map.EntryStateId;
    }
  }
}
