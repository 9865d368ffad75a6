/*
 * Stores, per service type, the implementation type to build, and creates a new instance of it by
 * reflection on each CreateInstance call. ServiceProvider uses it as its registry, so nothing
 * built here is cached. Every creation failure is logged and then surfaces as
 * InvalidOperationException.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;

namespace Kingdee.BOS.DependencyInjection
{
    /// <summary>
    /// 服务container
    /// </summary>
    public class ServiceTypeContainer
    {
        private ConcurrentDictionary<Type, Type> _instancesDict = new ConcurrentDictionary<Type, Type>();

        /// <summary>
        /// ctor
        /// </summary>
        public ServiceTypeContainer()
        {
            _instancesDict = new ConcurrentDictionary<Type, Type>();
        }

        /// <summary>
        /// 注册服务实现类型
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="objType"></param>
        public void Regsiter<TService>(Type objType)
        {
            Regsiter(typeof(TService), objType);
        }

        /// <summary>
        /// 注册服务实现类型
        /// </summary>
        /// <param name="instanceType"></param>
        /// <param name="objType"></param>
        public void Regsiter(Type instanceType, Type objType)
        {
            // Both branches write the same entry, so the latest registration for a service type
            // wins. The implementation type is not checked against TService until the cast in
            // CreateInstance.
            if (_instancesDict.ContainsKey(instanceType) == false)
            {
                _instancesDict[instanceType] = objType;
            }
            else
            {
                _instancesDict[instanceType] = objType;
            }
        }

        /// <summary>
        /// 是否存在实现
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public bool Contains<TService>()
        {
            var bosType = typeof(TService);

            return Contains(bosType);
        }

        /// <summary>
        /// 是否存在实现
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
        /// <typeparam name="TService">服务类型</typeparam>
        /// <returns></returns>
        public TService CreateInstance<TService>()
        {
            // Null arguments select the parameterless-constructor path below.
            return CreateInstance<TService>(null);
        }
        
        /// <summary>
        /// 获取实例
        /// </summary>
        /// <typeparam name="TService">服务类型</typeparam>
        /// <param name="args">构造参数</param>
        /// <returns></returns>
        public TService CreateInstance<TService>(object[] args)
        {
            var bosType = typeof(TService);

            if (_instancesDict.ContainsKey(bosType) == false)
            {
                throw new InvalidOperationException(string.Format("未注册服务类{0}的实现.", bosType.FullName));
            }

            var instanceType = _instancesDict[bosType];

            if (instanceType == null)
            {
                throw new InvalidOperationException(string.Format("未注册服务类{0}的实现.", bosType.FullName));
            }

            try
            {
                object obj = null;

                if (args == null)
                {
                    // The type is looked up again by its full name in its own assembly and built
                    // with its public parameterless constructor. A name that is not found gives
                    // null, which is handled just below.
                    obj = instanceType.Assembly.CreateInstance(instanceType.FullName);
                }
                else
                {
                    // Here the name lookup ignores case, and the constructor is chosen to match
                    // the given arguments, using the current culture.
                    obj = instanceType.Assembly.CreateInstance(instanceType.FullName, true, BindingFlags.CreateInstance, null, args, CultureInfo.CurrentCulture, null);
                }

                if (obj == null)
                {
                    throw new InvalidOperationException(string.Format("未注册服务类{0}的实现.", bosType.FullName));
                }

                // An implementation that is not a TService fails this cast, which also ends up in
                // the catch block.
                return (TService)obj;
            }
            catch (Exception ex)
            {
                if (instanceType != null)
                {
                    Kingdee.BOS.Log.Logger.Error("BOS", string.Format("the service type create instance is error.service type:{0}.intance type:{1}", bosType.FullName, instanceType.FullName), ex);
                }

                throw new InvalidOperationException(string.Format("未注册服务类{0}的实现创建异常.", bosType.FullName));
            }
        }
    }
}
