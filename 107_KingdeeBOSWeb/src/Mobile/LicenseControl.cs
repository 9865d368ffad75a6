// Kingdee.BOS.Web (own logic): the mobile licence checks of a page. They ask the licence engine for the mobile
// feature; where it is not licensed the engine refuses (throws) and the page is not opened.
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace Kingdee.BOS.Web.Mobile
{
    public static class LicenseControl
    {
        /// <summary>The licence feature of the mobile platform.</summary>
        public const string MobileFeatureId = "MOB";

        /// <summary>Before a form is shown from a mobile page.</summary>
        public static void CheckMobileLicense(IDynamicFormView view, DynamicFormShowParameter param)
        {
            FeatureVerifier.CheckFeature(view.Context, MobileFeatureId);
        }
    }

    public static class LicenseStrategyControl
    {
        /// <summary>When a mobile page is opened (the licence strategy of the mobile app).</summary>
        public static void CheckMobileLicenseStrategy(IDynamicFormView view)
        {
            FeatureVerifier.CheckFeature(view.Context, LicenseControl.MobileFeatureId);
        }
    }
}
