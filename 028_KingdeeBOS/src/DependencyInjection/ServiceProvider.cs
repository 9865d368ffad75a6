/*
 * Maps service types to implementation types and builds a new object on each lookup. The static
 * Current instance is created when the class is first used. Lookups go through
 * AbstactServiceProvider.TryGetService first, so thread scopes override registrations.
 * ServiceFatctoryProvider registers factories here through the internal Regsiter.
 */
using System;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 服务类型提供者
    /// </summary>
    public class ServiceProvider : AbstactServiceProvider
    {
        private ServiceTypeContainer _serviceTypeContainer;
        /// <summary>
        /// The single process-wide instance that ServiceFatctoryProvider and AbstactServiceFatctory
        /// register into and resolve from.
        /// </summary>
        public static ServiceProvider Current { get; private set; }

        static ServiceProvider()
        {
            Current = new ServiceProvider();          
        }

        public ServiceProvider()
        {
            _serviceTypeContainer = new ServiceTypeContainer();
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public virtual bool Contains<TService>()
        {
            return _serviceTypeContainer.Contains<TService>();
        }

        /// <summary>
        /// 获取服务实现
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public virtual TService GetService<TService>()
        {
            TService server;

            if (TryGetService<TService>(out server))
            {
                return server;
            }

            // Throws InvalidOperationException when TService has no registered implementation type
            // or that type cannot be created.
            return _serviceTypeContainer.CreateInstance<TService>();
        }

        /// <summary>
        /// 获取服务实现
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <typeparam name="TServiceInstance"></typeparam>
        /// <returns></returns>
        public virtual TService GetService<TService, TServiceInstance>() where TServiceInstance : TService, new()
        {
            TService service;

            if (TryGetService<TService>(out service))
            {
                return service;
            }

            // Nothing is registered or cached here. Each call without a scope yields a fresh
            // TServiceInstance, or the zero value when it is a value type.
            var instanceServer = default(TServiceInstance) == null ? Activator.CreateInstance<TServiceInstance>() : (TServiceInstance)default(TServiceInstance);

            return instanceServer;
        }

        /// <summary>
        /// 获取服务实现
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="serviceInstance"></param>
        /// <returns></returns>
        public virtual TService GetService<TService>(TService serviceInstance)
        {
            TService service;

            if (TryGetService<TService>(out service))
            {
                return service;
            }

            // The argument is only a fallback and is not registered.
            return serviceInstance;
        }

        /// <summary>
        /// 注册服务
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <typeparam name="TServiceInance"></typeparam>
        internal virtual void Regsiter<TService, TServiceInance>() where TService : class where TServiceInance : TService
        {
            // Registering the same TService again replaces the earlier implementation type.
            _serviceTypeContainer.Regsiter<TService>(typeof(TServiceInance));
        }
    }
}
