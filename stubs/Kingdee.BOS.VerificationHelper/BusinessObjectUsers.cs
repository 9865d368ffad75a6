// Stand-in for the licence engine's business-object user seats (Kingdee.BOS.VerificationHelper). No licence is had
// here and none is made: a user is never given a seat, so applying refuses and kicking off has no seat to free.
using Kingdee.BOS.ProductModel.KDElement;

namespace Kingdee.BOS.VerificationHelper
{
    public static class BusinessObjectUsers
    {
        /// <summary>Refuses the seat: throws the licence exception a missing licence gives.</summary>
        public static void ApplyNewUser(Context ctx, LinkedFormId form)
        {
            throw new KDExceptionLicense("BusinessObjectUsers", "The business object " + (form == null ? string.Empty : form.FormId) + " is not licensed.");
        }

        /// <summary>Frees the user's seats: none is ever given, so there is nothing to free.</summary>
        public static void KickOffUser(Context ctx, long userId, bool kickAll)
        {
        }

        /// <summary>Frees the seats of the session with this token: none is ever given, so there is nothing to free.</summary>
        public static void KickOffUser(Context ctx, string userToken, bool kickAll)
        {
        }
    }
}
