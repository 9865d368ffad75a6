/*
 * Lists the kinds of organization change with fixed numbers 0 to 9: forbidding the organization,
 * or cancelling one of its business roles.
 */
namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// 组织变更类型
    /// </summary>
    public enum ChangeOrgType
    {
        Forbid = 0,
        CancelAccount = 1,
        CancelBusiness = 2,
        CancelPurchase = 3,
        CancelSale = 4,
        CancelStock = 5,
        CancelFactory = 6,
        CancelHR = 7,
        CancelClearing = 8,
        CancelAsset = 9
    }
}
