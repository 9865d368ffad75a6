/*
 * Checks how transitions relate to states. There may be no more transitions than ordered pairs of
 * distinct states. Every state other than the entry must have an incoming transition. Every
 * transition must start and end at a known state. The checks run in that order and stop at the
 * first failure, whose message is left in result.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.Kernel.Validators
{
  /// <summary>
  /// 状态转换逻辑关系验证器
  /// </summary>
  public class TransitionRelationshipValidator : IMapValidator
  {
    #region IMapValidator

    public bool Validate(ITransitionMap map, out ValidationResult result)
    {
      result = null;

      // Short-circuit evaluation keeps only the first failing check's message.
      if (RedundantTransitionCheck(map, ref result)
        && MissingBackwardStatesCheck(map, ref result)
        && InvalidTransitionCheck(map, ref result))
      {
        return true;
      }

      return false;
    }
    #endregion

    /// <summary>
    /// 检查无关转换信息
    /// </summary>
    private static bool RedundantTransitionCheck(ITransitionMap map, ref ValidationResult result)
    {
      // k states allow at most k(k-1) transitions. Example: 3 states allow 6, so a 7th fails. A
      // single state allows none, so any transition fails.
      int n = map.Transitions.Count;
      int k = map.MapStates.Count;

      // k (k - 1)
      if (n > k*(k - 1))
      {
        result = new ValidationResult(ResManager.LoadKDString("图中不允许多余的迁移关系存在", "002530030017239", SubSystemType.WF));
      }

      return result == null;
    }

    /// <summary>
    /// 检查状态状态必须至少有一个迁移
    /// </summary>
    private static bool MissingBackwardStatesCheck(ITransitionMap map, ref ValidationResult result)
    {
      foreach (IMapState state in map.MapStates)
      {
        // The entry state is exempt; every other state needs at least one transition whose
        // destination is that state.
        if (state.MapStateId != map.EntryStateId)
        {
          bool transitionExists = map.Transitions.Any(t => t.Destination == state.MapStateId);
          if (!transitionExists)
          {
            result = new ValidationResult(ResManager.LoadKDString("一个状态必须至少存在一个后驱状态， Key = ", "002530030017242", SubSystemType.WF) + state.MapStateId);
            break;
          }
        }
      }

      return result == null;
    }

    /// <summary>
    /// 检查无效的迁移
    /// </summary>
    private static bool InvalidTransitionCheck(ITransitionMap map, ref ValidationResult result)
    {
      // State ids are gathered into a set so each transition end can be checked quickly.
      HashSet<int> stateKeys = new HashSet<int>(map.MapStates.Select(s => s.MapStateId));

      foreach (ITransition transition in map.Transitions)
      {
        // Origination is checked before destination, and the loop stops at the first transition
        // with an unknown end.
        if (!stateKeys.Contains(transition.Origination))
        {
          result = new ValidationResult(ResManager.LoadKDString("迁移关系中连接了无效的状态， Origination = ", "002530030017245", SubSystemType.WF) + transition.Origination);
          break;
        }

        if (!stateKeys.Contains(transition.Destination))
        {
          result = new ValidationResult(ResManager.LoadKDString("迁移关系中连接了无效的状态， Destination = ", "002530030017248", SubSystemType.WF) + transition.Destination);
          break;
        }
      }

      return result == null;
    }
  }
}
