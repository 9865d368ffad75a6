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
            // The domain is not unloaded: Mono's unload can wait forever on a worker thread that the code under test
            // leaves running there (a queue's watchdog loop), so each domain stays until the test process ends.
            var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
            string failure = runner.Run(body);
            if (failure != null) throw new Xunit.Sdk.XunitException(failure);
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
