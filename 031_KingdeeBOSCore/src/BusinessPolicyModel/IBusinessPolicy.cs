/*
 * Declares a policy initialized from a logical-unit collection and a timing-point string.
 */
namespace Kingdee.BOS.Core.BusinessPolicyModel
{
    /// <summary>
    /// 业务策略接口
    /// </summary>
    public interface IBusinessPolicy
    {
        void Initialize(LogicalUnitCollection actions, string timingPoint);
    }
}
