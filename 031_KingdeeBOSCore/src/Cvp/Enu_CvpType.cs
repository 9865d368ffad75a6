/*
 * Two cipher kinds with fixed values: AES256 is 0 and RSA is 1.
 */
namespace Kingdee.BOS.Core.Cvp
{
    public enum Enu_CvpType
    {
        AES256 = 0,
        RSA = 1
    }
}
