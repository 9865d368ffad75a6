/*
 * Validation entry for reconciliation state rules; its ValidatorClass returns null, so it names no
 * validator class.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormValidationElement;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 钩稽状态规则校验
  /// </summary>
  [Serializable]
  public class TrackerRuleValidation : AbstractValidation
  {
    /// <summary>
    /// 校验器
    /// </summary>
    public override string ValidatorClass
    {
      get { return null; }
    }

  }
}
