/*
 * Base for interceptors keyed to one attribute type: subclasses name it in AttributeType, and
 * GetFixAttribute returns its first instance on the invoked method, or null.
 */
using Castle.DynamicProxy;
using System;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.AOP
{
    public abstract class BaseInterceptor : StandardInterceptor
    {
        public abstract Type AttributeType { get; }
        protected object GetFixAttribute(IInvocation invocation)
        {
            return GetFixAttribute(invocation, AttributeType);
        }

        protected object GetFixAttribute(IInvocation invocation, Type theType)
        {
            if (theType == null)
            {
                return null;
            }
            // The implementing method is preferred, so attributes placed on the class's method are
            // found.
            MethodInfo callMethod = invocation.MethodInvocationTarget ?? invocation.Method;
            return callMethod.GetCustomAttributes(theType, true).FirstOrDefault();
        }
    }
}
