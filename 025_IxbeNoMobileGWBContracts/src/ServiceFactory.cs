/*
 * Resolves implementations of contract interfaces from one shared static ServicesContainer, keyed
 * by the contract type's assembly-qualified name. RegisterService builds that container, and the
 * getters build it on first use. Context-based lookups pass ctx.ServerUrl as the url, while local
 * lookups pass an empty url. CloseService disposes whatever instance a caller got back.
 */
using System;
using Kingdee.BOS;

namespace IxbeNo.Mobile.GWB.Contracts
{
    public class ServiceFactory
    {
        /// <summary>
        /// GetService tests this flag, while GetLocalService tests _mapServer for null;
        /// RegisterService sets both together.
        /// </summary>
        static bool notRegistered = true;
        public static ServicesContainer _mapServer;

        /// <summary>
        /// 用ctx和url获取服务
        /// </summary>
        public static T GetService<T>(Context ctx)
        {
            return GetService<T>(ctx, ctx.ServerUrl);
        }

        /// <summary>
        /// 本地上下文
        /// </summary>
        public static T GetLocalService<T>()
        {
            if (_mapServer == null)
            {
                RegisterService();
            }
            // Resolves from _mapServer with an empty url.
            return _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, "");
        }

        static T GetService<T>(Context ctx, string url)
        {
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            // The container is built once, on the first call.
            if (notRegistered)
            {
                RegisterService();
            }
            var instance = _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, url);
            if (instance == null)
            {
                // Only the context-based path turns a missing instance into an exception;
                // GetLocalService returns what the container gives.
                throw new KDException("???", "instance==null");
            }

            return instance;
        }

        public static void CloseService(object service)
        {
            var disposable = service as IDisposable;
            // A service that is not IDisposable, or a null one, is left alone.
            disposable?.Dispose();
        }

        /// <summary>
        /// Each call replaces the shared container with a new one holding only the ILightForgaldeRo
        /// entry.
        /// </summary>
        public static void RegisterService()
        {
            var container = new ServicesContainer();

            container.Add(typeof(ILightForgaldeRo).AssemblyQualifiedName, "IxbeNo.Mobile.GWB.App.Core.LightForgaldeRo,IxbeNo.Mobile.GWB.App.Core");
            _mapServer = container;
            notRegistered = false;
        }

        public static ILightForgaldeRo GetLiveService(Context ctx)
        {
            return GetService<ILightForgaldeRo>(ctx);
        }
    }
}
