/*
 * Compares a requested version with the current one for a service method. GetServiceCurrentVersion
 * returns "1.0" for every method name, so only "1.0" passes.
 */
namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class VersionVerifier
    {
        public static bool Verify(string serviceMethod, string version)
        {
            var currentVersion = GetServiceCurrentVersion(serviceMethod);
            return version == currentVersion;
        }

        private static string GetServiceCurrentVersion(string svcMethod)
        {
            return "1.0";
        }
    }
}
