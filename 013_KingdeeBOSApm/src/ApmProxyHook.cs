/*
 * Proxy generation hook that excludes from interception every method whose name appears in
 * FilterMethods, compared case-insensitively.
 */
using Castle.DynamicProxy;
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Linq;

namespace Kingdee.BOS.Apm
{
    public class ApmProxyHook : IProxyGenerationHook
    {
        public string[] FilterMethods { get; set; }

        public ApmProxyHook(string[] filterMethods)
        {
            FilterMethods = filterMethods;
        }

        public void MethodsInspected()
        {
        }

        public void NonProxyableMemberNotification(Type type, MemberInfo memberInfo)
        {
        }

        public bool ShouldInterceptMethod(Type type, MethodInfo methodInfo)
        {
            // FilterMethods must be non-null, since Enumerable.Contains throws on a null source.
            if (FilterMethods.Contains(methodInfo.Name, StringComparer.OrdinalIgnoreCase))
                return false;
            return true;
        }

    }
}
