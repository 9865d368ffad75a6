using System;

namespace Enterprise.Tests
{
    /// <summary>
    /// Runs a static test body in a new application domain with the test assembly's config file. Mono's System.Web
    /// swaps the process's configuration system once any test touches it, so a test that reads appSettings runs here.
    /// </summary>
    public static class FreshDomain
    {
        public static void Run(CrossAppDomainDelegate body)
        {
            AppDomain domain = AppDomain.CreateDomain("fresh-" + Guid.NewGuid().ToString("N"), null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                string failure = runner.Run(body);
                if (failure != null) throw new Xunit.Sdk.XunitException(failure);
            }
            finally
            {
                // Mono may wait forever on a worker thread the code under test left running in the domain
                // (a queue's polling loop): the unload gets ten seconds, then the domain is left to the process.
                var unloader = new System.Threading.Thread(() => { try { AppDomain.Unload(domain); } catch (Exception) { } }) { IsBackground = true };
                unloader.Start();
                unloader.Join(10000);
            }
        }

        public class Runner : MarshalByRefObject
        {
            public string Run(CrossAppDomainDelegate body)
            {
                try { body(); return null; }
                catch (Exception e) { return e.ToString(); }
            }
        }
    }
}
