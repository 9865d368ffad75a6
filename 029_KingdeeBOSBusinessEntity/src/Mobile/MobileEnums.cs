/*
 * Authentication type for mobile binding and the vendor choice, each starting at zero.
 */
namespace Kingdee.BOS.BusinessEntity.Mobile
{
    public enum MobileBindAuthenticationType
    {
        PwdAuthentication = 0,
        DomainAuthentication = 1
    }

    public enum VendorChecked
    {
        Kingdee = 0,
        WEINADUO = 1,
        Other = 2
    }
}
