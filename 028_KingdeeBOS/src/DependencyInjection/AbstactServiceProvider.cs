/*
 * Base lookup shared by the providers. A thread's active scope for TService wins first, then an
 * active ServiceInstanceProvider scope that holds TService. Otherwise it reports false with
 * default(TService), leaving the caller to fall back to its own store.
 */
using System;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 抽象服务类
    /// </summary>
    public abstract class AbstactServiceProvider
    {
        internal virtual bool TryGetService<TService>(out TService service)
        {
            if (ServiceScope<TService>.Current != null)
            {
                service = ServiceScope<TService>.Current.Service;

                return true;
            }

            if (ServiceScope<ServiceInstanceProvider>.Current != null)
            {
                var serviceProvider = ServiceScope<ServiceInstanceProvider>.Current.Service;

                if (serviceProvider != null && serviceProvider.Contains<TService>())
                {
                    service = serviceProvider.GetService<TService>();

                    return true;
                }
            }

            service = default(TService);

            return false;
        }
    }
}
