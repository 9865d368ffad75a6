// Stand-in for the licence engine's feature check (Kingdee.BOS.VerificationHelper). The licence server and its
// keys are not had here, and none is made: every check refuses, as on a system with no licence for the feature.
namespace Kingdee.BOS.VerificationHelper.Verifiers
{
    public static class FeatureVerifier
    {
        /// <summary>Refuses the feature: throws the licence exception a missing licence gives.</summary>
        public static void CheckFeature(Context ctx, string featureId)
        {
            throw new KDExceptionLicense("FeatureVerifier", "The feature " + featureId + " is not licensed.");
        }

        /// <summary>No feature is licensed.</summary>
        public static bool IsExistsFeature(Context ctx, string featureId)
        {
            return false;
        }

        /// <summary>Each feature asked for, refused (false).</summary>
        public static System.Collections.Generic.Dictionary<string, bool> CheckFeatures(Context ctx, System.Collections.Generic.List<string> featureIds)
        {
            System.Collections.Generic.Dictionary<string, bool> result = new System.Collections.Generic.Dictionary<string, bool>();
            if (featureIds != null)
            {
                foreach (string id in featureIds)
                {
                    if (id != null)
                    {
                        result[id] = false;
                    }
                }
            }
            return result;
        }
    }
}
