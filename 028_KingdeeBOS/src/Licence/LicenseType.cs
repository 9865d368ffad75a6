/*
 * License kinds numbered 0 to 3; None is the default value.
 */
namespace Kingdee.BOS.Licence
{
    public enum LicenseType
    {
        None,
        DemoLicense,
        LimitedTimLicensee,
        GenuineLicense,
    }
}
