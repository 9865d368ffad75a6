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
                AppDomain.Unload(domain);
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
