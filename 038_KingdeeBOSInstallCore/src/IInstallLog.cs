/*
 * Receives install log entries through ReportInstall, between a BeginLog call and an EndLog call.
 */
namespace Kingdee.BOS.Install.Core
{
    public interface IInstallLog
    {
        void BeginLog();
        void ReportInstall(InstallLog log);
        void EndLog();
    }
}
