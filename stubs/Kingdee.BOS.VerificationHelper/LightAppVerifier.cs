// Stand-in for the licence engine's light-app check (Kingdee.BOS.VerificationHelper): no licence server or key is had
// here and none is made, so the light app is never licensed — Verify refuses as a missing licence does.
namespace Kingdee.BOS.VerificationHelper.Verifiers
{
    public static class LightAppVerifier
    {
        /// <summary>Refuses the light app: throws the licence exception a missing licence gives.</summary>
        public static void Verify(Context ctx, string lightAppId)
        {
            throw new KDExceptionLicense("LightAppVerifier", "The light app " + lightAppId + " is not licensed.");
        }
    }
}
