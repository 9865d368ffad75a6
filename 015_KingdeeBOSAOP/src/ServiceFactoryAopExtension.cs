/*
 * Wraps a service in a Castle DynamicProxy interface proxy that routes every call through a new
 * UseCacheInterceptor, using one ProxyGenerator shared by all calls.
 */
using System;
using Castle.DynamicProxy;

namespace Kingdee.BOS.AOP
{
    public static class ServiceFactoryAopExtension
    {
        private static ProxyGenerator _generator = new ProxyGenerator(true);

        /// <summary>
        /// 为当前接口获取一个代理对象
        /// </summary>
        /// <typeparam name="T">接口类型</typeparam>
        /// <param name="t">当前接口</param>
        /// <param name="interfaceType">当前服务实现的接口Type</param>
        /// <returns></returns>
        public static T AOP<T>(this T t, Type interfaceType) 
        {
            UseCacheInterceptor introduction = new UseCacheInterceptor();
            // The proxy implements interfaceType and forwards to t; the cast needs T to be
            // assignable from that interface.
            t = (T)_generator.CreateInterfaceProxyWithTargetInterface(interfaceType, t, new IInterceptor[] { introduction });
            return t;
        }
    }
}
