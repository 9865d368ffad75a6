/*
 * Keeps one ready-made object per service type in a ConcurrentDictionary and serves as the store
 * for ServiceInstanceProvider and ServiceSingleProvider. Regsiter writes entries, Contains checks
 * for them, and GetInstance reads and casts them.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 实例容器
    /// </summary>
    public class InstanceContainer
    {
        /// <summary>
        /// Keyed by the service type, not the object's runtime type, so one object may be stored
        /// under several service types.
        /// </summary>
        private ConcurrentDictionary<Type, object> _instancesDict;

        /// <summary>
        /// ctor
        /// </summary>
        public InstanceContainer()
        {
            _instancesDict = new ConcurrentDictionary<Type, object>();
        }

        /// <summary>
        /// 注册实例
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="obj"></param>
        public void Regsiter<TService>(object obj)
        {
            Regsiter(typeof(TService), obj);
        }

        /// <summary>
        /// 注册实例
        /// </summary>
        /// <param name="instanceType"></param>
        /// <param name="obj"></param>
        public void Regsiter(Type instanceType, object obj)
        {
            // Both branches store the object, so registering a type again replaces the earlier
            // object. The object is not checked against the type here.
            if (_instancesDict.ContainsKey(instanceType) == false)
            {
                _instancesDict[instanceType] = obj;
            }
            else
            {
                _instancesDict[instanceType] = obj;
            }
        }

        /// <summary>
        /// 是否存在注册
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public bool Contains<TService>()
        {
            var bosType = typeof(TService);

            return Contains(bosType);
        }

        /// <summary>
        /// 是否存在注册
        /// </summary>
        /// <param name="instanceType"></param>
        /// <returns></returns>
        public bool Contains(Type instanceType)
        {
            return _instancesDict.ContainsKey(instanceType);
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public TService GetInstance<TService>()
        {
            var bosType = typeof(TService);

            if (_instancesDict.ContainsKey(bosType) == false)
            {
                throw new InvalidOperationException(string.Format("实现未注册：{0}.", bosType.FullName));
            }

            var instance = _instancesDict[bosType];

            // A null registered under the type is treated like no registration at all.
            if (instance == null)
            {
                throw new InvalidOperationException(string.Format("实现未注册：{0}.", bosType.FullName));
            }

            // An object stored through the non-generic Regsiter that is not a TService makes this
            // cast throw InvalidCastException.
            return (TService)instance;
        }
    }
}
