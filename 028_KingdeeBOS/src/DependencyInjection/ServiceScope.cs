/*
 * Overrides resolution of TService for the current thread. The first scope created on a thread
 * becomes Current, and the providers return its Service until it is disposed, typically in a using
 * block.
 */
using System;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 服务使用畴
    /// </summary>
    public class ServiceScope<TService> : IDisposable
    {
        [ThreadStatic]
        private static ServiceScope<TService> _current;

        public static ServiceScope<TService> Current
        {
            get
            {
                return _current;
            }
        }

        private ServiceScope()
        {
        }

        public ServiceScope(TService service)
        {
            this.Service = service;

            // A nested scope for the same TService does not replace the outer one. It holds its
            // service but never becomes Current, and disposing it leaves the outer scope active.
            if (_current == null)
            {
                _current = this;

                _current.Service = service;
            }
        }

        public TService Service { get; private set; }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            if (_current != null && _current == this)
            {
                _current = null;
            }
        }
    }
}
