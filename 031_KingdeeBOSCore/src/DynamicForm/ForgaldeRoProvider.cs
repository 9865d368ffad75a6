/*
 * Keeps an in-memory registry of service objects indexed by Type, with an optional second level
 * grouped by a string typeKey. Add with a typeKey writes the object into both its key group and
 * the global map. A later lookup without a key therefore finds the most recent object added for
 * that Type, whatever key it was added under. GetService with an empty typeKey reads the global
 * map; otherwise it looks only inside that key's group and returns null when the key or type is
 * absent.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 表单服务类型缓存及工具类对象
    /// </summary>
    public class ForgaldeRoProvider : IResourceServiceProvider
    {
        #region ===字段与属性===

        /// <summary>
        /// 所有类型缓冲
        /// </summary>
        private Dictionary<Type, object> _dictServices = new Dictionary<Type, object>();

        /// <summary>
        /// 功能类型缓冲
        /// </summary>
        private Dictionary<string, Dictionary<Type, object>> _dictTypekeyServices = new Dictionary<string, Dictionary<Type, object>>();

        #endregion


        #region ===实现IResourceServiceProvider接口===

        /// <summary>
        /// 将一个对象加入到缓冲中
        /// </summary>
        /// <param name="serviceType">服务类型</param>
        /// <param name="service">所提供的类型</param>
        public void Add(Type serviceType, object service)
        {
            // Assigning by indexer replaces any object already registered for the type instead of
            // throwing on a duplicate; the per-key groups are left untouched.
            _dictServices[serviceType] = service;
        }

        /// <summary>
        /// 将一个对象加入到缓冲中
        /// </summary>
        /// <param name="serviceType">服务类型</param>
        /// <param name="typeKey">存储特定类型的键</param>
        /// <param name="service">所提供的类型</param>
        public void Add(Type serviceType, string typeKey, object service)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            Dictionary<Type, object> dict = null;
            // The group for a key is created on first use and reused afterwards, so several types
            // can share one typeKey and re-adding a type under the same key overwrites it.
            if (_dictTypekeyServices.ContainsKey(typeKey))
            {
                dict = _dictTypekeyServices[typeKey];
            }
            else
            {
                dict = new Dictionary<Type, object>();
                _dictTypekeyServices[typeKey] = dict;
            }

            dict[serviceType] = service;
            // Also written to the global map, so GetService(serviceType) without a key returns
            // whichever Add, keyed or not, ran last for this type.
            _dictServices[serviceType] = service;
        }



        /// <summary>
        /// 从缓冲中获取指定类型的对象
        /// </summary>
        /// <param name="serviceType">服务类型</param>
        /// <param name="typeKey">存储特定类型的键</param>
        /// <returns>所提供的类型</returns>
        public object GetService(Type serviceType, string typeKey)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            // An empty typeKey means no grouping: the lookup goes to the global map, where a type
            // added under any key is also visible.
            if (StringUtils.IsEmpty(typeKey))
            {
                return GetService(serviceType);
            }

            object service = null;
            // An unknown key, or a type missing from that key's group, yields null; there is no
            // fallback to the global map.
            if (_dictTypekeyServices.ContainsKey(typeKey))
            {
                Dictionary<Type, object> dict = _dictTypekeyServices[typeKey];
                dict.TryGetValue(serviceType, out service);
            }

            return service;
        }

        /// <summary>
        /// 从缓冲中获取指定类型的对象
        /// </summary>
        /// <param name="serviceType">服务类型</param>
        /// <returns>所提供的类型</returns>
        public object GetService(Type serviceType)
        {
            object service = null;
            _dictServices.TryGetValue(serviceType, out service);
            return service;
        }

        #endregion
    }
}
