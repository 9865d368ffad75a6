// Stand-in for the licence engine's organisation feature check (Kingdee.BOS.VerificationHelper). No licence is had
// here and none is made: every check refuses, as on a system with no licence for the feature.
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.ProductModel.KDElement;

namespace Kingdee.BOS.VerificationHelper
{
    public static class OrganizationFeatureVerifier
    {
        /// <summary>Refuses the form's organisation feature: throws the licence exception a missing licence gives.</summary>
        public static void CheckOrganizationFeature(Context ctx, LinkedFormId form)
        {
            throw new KDExceptionLicense("OrganizationFeatureVerifier", "The organisation feature of " + (form == null ? string.Empty : form.FormId) + " is not licensed.");
        }

        /// <summary>Refuses the organisation features of the data centre: an unsuccessful result.</summary>
        public static ResultInfo CheckOrganizationFeature(Context ctx)
        {
            return new ResultInfo("The organisation features are not licensed.", false);
        }
    }
}
