/*
 * Resolves and registers service factory types through the process-wide ServiceProvider, letting a
 * thread-scoped factory override the registration.
 */
using System;
using System.Linq;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 服务创建器提供者
    /// </summary>
    public class ServiceFatctoryProvider
    {
        /// <summary>
        /// 获取service
        /// </summary>
        /// <typeparam name="TServiceFactory"></typeparam>
        /// <returns></returns>
        public static TServiceFactory Get<TServiceFactory>() where TServiceFactory : class, IServiceFactory, new()
        {
            // A ServiceScope for this factory type on the current thread wins over any
            // registration.
            if (ServiceScope<TServiceFactory>.Current != null)
            {
                return ServiceScope<TServiceFactory>.Current.Service;
            }

            if (ServiceProvider.Current.Contains<TServiceFactory>() == false)
            {
                // An unregistered factory gives null rather than an exception, since
                // TServiceFactory is a class.
                return default(TServiceFactory);
            }

            // ServiceProvider builds a new object from the registered type on each call unless a
            // scope supplies one.
            var instance = ServiceProvider.Current.GetService<TServiceFactory>();

            if (instance == null)
            {
                throw new InvalidOperationException(string.Format("the service factory '{0}' impelment is not regsiter", typeof(TServiceFactory).FullName));
            }

            return instance;
        }

        /// <summary>
        /// 注册服务工厂实现
        /// </summary>
        /// <typeparam name="TServiceFactory">服务类型</typeparam>
        /// <typeparam name="TServiceFactoryInstance">服务实现类型</typeparam>
        public static void Regsiter<TServiceFactory, TServiceFactoryInstance>()
            where TServiceFactory : class, IServiceFactory, new()
            where TServiceFactoryInstance : class, TServiceFactory, new()
        {
            // Only the implementation type is stored, and a later registration for the same
            // factory type replaces the earlier one.
            ServiceProvider.Current.Regsiter<TServiceFactory, TServiceFactoryInstance>();
        }
    }
}
