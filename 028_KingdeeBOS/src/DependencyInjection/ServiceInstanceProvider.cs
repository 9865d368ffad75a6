/*
 * Holds service objects in its own InstanceContainer, so each ServiceInstanceProvider is a
 * separate set of registrations. Every lookup first honours a ServiceScope for TService on the
 * current thread. After that, objects are either already registered through Regsiter or created
 * once by GetService<TService, TServiceInstance> and cached. An instance placed in
 * ServiceScope<ServiceInstanceProvider> is also consulted by AbstactServiceProvider.TryGetService
 * in the other providers.
 */
using System;
using System.Linq;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 服务实现实例提供者
    /// </summary>
    public class ServiceInstanceProvider : AbstactServiceProvider
    {
        private InstanceContainer _instanceContainer;

        /// <summary>
        /// ctor
        /// </summary>
        public ServiceInstanceProvider()
        {
            _instanceContainer = new InstanceContainer();
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public bool Contains<TService>()
        {
            return _instanceContainer.Contains<TService>();
        }

        /// <summary>
        /// 获取服务实现
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public TService GetService<TService>()
        {
            // Only the TService scope is checked here; a scoped ServiceInstanceProvider is not
            // consulted by this class.
            if (ServiceScope<TService>.Current != null)
            {
                return ServiceScope<TService>.Current.Service;
            }

            if (_instanceContainer.Contains<TService>())
            {
                return _instanceContainer.GetInstance<TService>();
            }

            // With no registration, GetInstance throws InvalidOperationException.
            return _instanceContainer.GetInstance<TService>();
        }

        /// <summary>
        /// 获取服务实现
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <typeparam name="TServiceInstance"></typeparam>
        /// <returns></returns>
        public TService GetService<TService, TServiceInstance>() where TServiceInstance : TService, new()
        {
            if (ServiceScope<TService>.Current != null)
            {
                return ServiceScope<TService>.Current.Service;
            }

            if (_instanceContainer.Contains<TService>())
            {
                return _instanceContainer.GetInstance<TService>();
            }

            // For a reference type default(TServiceInstance) is null, so a new object is built;
            // for a value type its zero value is stored instead. The result is cached, so later
            // calls return the same object.
            var sertivceInstance = default(TServiceInstance) == null ? Activator.CreateInstance<TServiceInstance>() : (TServiceInstance)default(TServiceInstance);

            _instanceContainer.Regsiter<TService>(sertivceInstance);

            return sertivceInstance;
        }

        /// <summary>
        /// 获取服务实现
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="serviceInstance"></param>
        /// <returns></returns>
        public TService GetService<TService>(TService serviceInstance) where TService : class, new()
        {
            if (serviceInstance == null)
            {
                throw new ArgumentNullException("the parameter 'serviceInstance' is null.");
            }

            if (ServiceScope<TService>.Current != null)
            {
                return ServiceScope<TService>.Current.Service;
            }

            // The given object replaces any earlier registration for TService and is returned.
            // When a scope is present, its service is returned instead and the argument is not
            // registered.
            Regsiter<TService>(serviceInstance);

            return serviceInstance;
        }

        /// <summary>
        /// 注册服务
        /// </summary>
        public void Regsiter<TService>(TService serviceInstance) where TService : class
        {
            if (serviceInstance == null)
            {
                throw new ArgumentNullException("the parameter 'serviceInstance' is null.");
            }

            _instanceContainer.Regsiter<TService>(serviceInstance);
        }
    }
}
