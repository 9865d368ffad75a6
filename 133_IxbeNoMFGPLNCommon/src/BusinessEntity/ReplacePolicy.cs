// IxbeNo.MFG.PLN.Common.BusinessEntity: values shared by the planning parts (written from the callers in 057).
namespace IxbeNo.MFG.PLN.Common.BusinessEntity
{
    /// <summary>
    /// 替代策略: the value of a BOM child row's "ReplacePolicy" property, compared as its number text
    /// (`ReplacePolicy.整批替代.ToString("d")`, 057 ReverseView.Validation.cs).
    /// </summary>
    public enum ReplacePolicy
    {
        /// <summary>
        /// 相同数量替代. "1" is the value a row without a policy is read as (057 ReverseView.2/3.cs).
        /// </summary>
        相同数量替代 = 1,
        /// <summary>
        /// 整批替代: the policy under which a substitute group's use rates are locked (080 PPBOMEdit.cs
        /// SetUseRateLock compares "2"), as one whole batch is taken from one material of the group.
        /// </summary>
        整批替代 = 2
    }
}
