/*
 * Resolves distributed message handlers by name. Types are registered in a static map shared by
 * the whole process and keyed by full type name. Each provider instance creates handlers from that
 * map on the first request and caches them. Both maps ignore case. GetHandler checks the instance
 * cache first, then the type map, and Create builds the object through the type's assembly,
 * logging and returning null when that fails.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.DistributedMessage
{
    /// <summary>
    /// 分布式消息执行程序默认提供器
    /// </summary>
    public class DistributedMessageHandlerProvider : IDistributedMessageHandlerProvider
    {
        /// <summary>
        /// 类型容器
        /// </summary>
        protected static ConcurrentDictionary<string, Type> _handlerTypes;

        /// <summary>
        /// 执行程序实例容器
        /// </summary>
        private ConcurrentDictionary<string, IDistributedMessageHandler> _handlers;

        /// <summary>
        /// 初始化...
        /// </summary>
        static DistributedMessageHandlerProvider()
        {
            // Because the map is static, every provider instance sees the same registrations;
            // case-insensitive keys let "A.B.Handler" and "a.b.handler" reach one entry.
            _handlerTypes = new ConcurrentDictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 注册执行程序
        /// </summary>
        public static void Register<T>() where T : IDistributedMessageHandler
        {
            Type type = typeof(T);
            // TryAdd keeps the first type stored under a full name, so a repeated registration is
            // silently ignored.
            _handlerTypes.TryAdd(type.FullName, type);
        }

        /// <summary>
        /// 注册执行程序
        /// </summary>
        public static void Register(Type type)
        {
            if (type == null) return;
            // The interface is matched by its simple name with case ignored. A type without it is
            // skipped without any error.
            Type handlerInterface = type.GetInterface(typeof(IDistributedMessageHandler).Name, true);
            if (handlerInterface == null) return;

            _handlerTypes.TryAdd(type.FullName, type);
        }

        public DistributedMessageHandlerProvider()
        {
            _handlers = new ConcurrentDictionary<string, IDistributedMessageHandler>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 获取指定名称的执行程序实例
        /// </summary>
        /// <param name="name">执行程序全称</param>
        /// <returns>指定名称的执行程序实例</returns>
        public virtual IDistributedMessageHandler GetHandler(string name)
        {
            // 基本检查
            if (string.IsNullOrEmpty(name)) return null;

            // 优先检索已经实例化的执行程序
            IDistributedMessageHandler currHandler = null;
            // A hit returns the stored instance, so one provider hands out one shared handler
            // object per name.
            if (_handlers.TryGetValue(name, out currHandler))
            {
                return currHandler;
            }

            // 查找缓存
            Type currType = null;
            if (_handlerTypes.TryGetValue(name, out currType))
            {
                currHandler = Create(currType);
                // Whatever Create returns is cached, null included, so after a failed creation
                // later calls with that name get null from the cache.
                _handlers.TryAdd(name, currHandler);

                return currHandler;
            }

            return null;
        }

        /// <summary>
        /// 创建执行程序
        /// </summary>
        /// <param name="type">执行程序类型</param>
        /// <returns>执行程序实例</returns>
        protected virtual IDistributedMessageHandler Create(Type type)
        {
            if (type == null) return null;

            try
            {
                // CreateInstance needs a public parameterless constructor; without one it throws,
                // and the catch below logs the error and returns null.
                var obj = type.Assembly.CreateInstance(type.FullName);
                IDistributedMessageHandler realHandler = obj as IDistributedMessageHandler;
                if (realHandler == null)
                {
                    Logger.Info("BOS", string.Format("can not create instance to IDistributedMessageHandler,because the type not implement IDistributedMessageHandler interfae.type name:{0}", type.FullName));
                }
                return realHandler;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("can not create instance to IDistributedMessageHandler.type name:{0}", type.FullName), ex);
            }

            return null;
        }
    }
}
