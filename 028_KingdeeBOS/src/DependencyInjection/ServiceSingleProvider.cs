/*
 * Process-wide singleton store: the static Current owns one InstanceContainer.
 * GetService<TService, TServiceInstance> creates an implementation on first use and keeps
 * returning that object. Every lookup first goes through TryGetService, so a thread scope for
 * TService, or a scoped ServiceInstanceProvider holding TService, takes priority over the cached
 * singleton.
 */
using System;
using System.Linq;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 服务单例容器
    /// </summary>
    public class ServiceSingleProvider : AbstactServiceProvider
    {
        private InstanceContainer _instanceContainer;

        public static ServiceSingleProvider Current { get; private set; }

        static ServiceSingleProvider()
        {
            Current = new ServiceSingleProvider();
        }

        public ServiceSingleProvider()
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

        public TService GetService<TService>()
        {
            TService service;

            if (TryGetService<TService>(out service))
            {
                return service;
            }

            if (_instanceContainer.Contains<TService>())
            {
                return _instanceContainer.GetInstance<TService>();
            }

            // With no scope and no cached object, GetInstance throws InvalidOperationException.
            return _instanceContainer.GetInstance<TService>();
        }

        public TService GetService<TService, TServiceInstance>() where TServiceInstance : TService, new()
        {
            TService service;

            if (TryGetService<TService>(out service))
            {
                return service;
            }

            if (_instanceContainer.Contains<TService>())
            {
                return _instanceContainer.GetInstance<TService>();
            }

            // A reference type is built with Activator and cached, while a value type stores its
            // zero value. Once cached, this object is returned on every later call that has no
            // scope.
            var sertivceInstance = default(TServiceInstance) == null ? Activator.CreateInstance<TServiceInstance>() : (TServiceInstance)default(TServiceInstance);

            _instanceContainer.Regsiter<TService>(sertivceInstance);

            return sertivceInstance;
        }

        public TService GetService<TService>(TService serviceInstance) where TService : class, new()
        {
            if (serviceInstance == null)
            {
                throw new ArgumentNullException("the parameter 'serviceInstance' is null.");
            }

            TService service;

            if (TryGetService<TService>(out service))
            {
                return service;
            }

            // The argument replaces any cached object for TService, unless a scope answered first,
            // in which case it is not stored.
            Regsiter<TService>(serviceInstance);

            return serviceInstance;
        }

        internal void Regsiter<TService>(TService serviceInstance) where TService : class
        {
            if (serviceInstance == null)
            {
                throw new ArgumentNullException("the parameter 'serviceInstance' is null.");
            }

            _instanceContainer.Regsiter<TService>(serviceInstance);
        }
    }
}
