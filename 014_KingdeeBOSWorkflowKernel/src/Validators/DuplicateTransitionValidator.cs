/*
 * Rejects a transition map that has more than one transition with the same origination and
 * destination pair, and reports the first repeated pair.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Kernel;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Kernel.Validators
{
  /// <summary>
  /// 重复迁移过程检查验证器
  /// </summary>
  public class DuplicateTransitionValidator : IMapValidator
  {
    #region IMapValidator Members

    public bool Validate(ITransitionMap map, out ValidationResult result)
    {
      result = null;

      return DuplicateTransitionCheck(map, ref result);
      
    }

    #endregion

    /// <summary>
    /// 检查是否存在重复的迁移
    /// </summary>
    private static bool DuplicateTransitionCheck(ITransitionMap map, ref ValidationResult result)
    {
      // Tuple compares by value, so the set detects equal pairs held in different objects.
      HashSet<Tuple<int, int>> outTrasitionMap = new HashSet<Tuple<int, int>>();
      foreach (ITransition transition in map.Transitions)
      {
        // Direction matters: 1→2 twice fails, while 1→2 together with 2→1 passes. The loop stops
        // at the first repeat.
        if (!outTrasitionMap.Add(new Tuple<int, int>(transition.Origination, transition.Destination)))
        {
          result = new ValidationResult(string.Format(ResManager.LoadKDString("两个状态之间出现了多个迁移关系, Origination = {0}, Destination = {1}", "002530030017227", SubSystemType.WF), transition.Origination, transition.Destination));
          break;
        }
      }

      // With no transitions the map passes.
      return result == null;
    }
  }
}
