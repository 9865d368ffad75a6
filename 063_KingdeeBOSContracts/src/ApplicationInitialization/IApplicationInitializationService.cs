/*
 * Declares start-up calls keyed by a request URL, a database id or both; none takes a Context or
 * returns a value.
 */
namespace Kingdee.BOS.Contracts.ApplicationInitialization
{
    public interface IApplicationInitializationService
    {
        void Initialize(string requestUrl);

        void Initialize(string dbid, string requestUrl);
        void InitializeHtml5MainConsole(string dbid);
    }
}
