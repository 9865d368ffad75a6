/*
 * Rejects a transition map whose state collection holds the same MapStateId more than once, and
 * reports the first repeated id.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Kernel;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Kernel.Validators
{
  /// <summary>
  /// 重复状态判断
  /// </summary>
  public class DuplicateStateValidator : IMapValidator
  {
    #region IMapValidator Members
    public bool Validate(ITransitionMap map, out ValidationResult result)
    {
      result = null;

      return DuplicateStateCheck(map, ref result);
      
    }
    #endregion

    /// <summary>
    /// 检查是否存在重复的状态
    /// </summary>
    private static bool DuplicateStateCheck(ITransitionMap map, ref ValidationResult result)
    {
      HashSet<int> outMapStates = new HashSet<int>();
      foreach (IMapState mapState in map.MapStates)
      {
        // HashSet.Add returns false on a repeat. For ids 1, 2, 1 the check stops at the third
        // state with Key = 1.
        if (!outMapStates.Add(mapState.MapStateId))
        {
          result = new ValidationResult(ResManager.LoadKDString("状态集合中有重复的状态, Key = ", "002530030017224", SubSystemType.WF) + mapState.MapStateId);
          break;
        }
      }

      // An empty state collection passes, because result stays null.
      return result == null;
    }
  }
}
