/*
 * Runs a named method by reflection inside the AppDomain that hosts this object and reports the
 * outcome as a RemoteInvokeResult. Because the class derives from MarshalByRefObject, code in
 * another domain can call it through a proxy. Call LoadAssembly first to target a file in the
 * domain's base directory; otherwise Invoke searches the assembly that defines ProxyObject.
 */
using System;
using System.Reflection;

namespace Kingdee.BOS.Install.Core
{
    public class ProxyObject : MarshalByRefObject, IProxyObject
    {
        #region 字段
        private Assembly assembly;
        #endregion

        #region 构造方法
        public ProxyObject()
        {

        }
        #endregion

        public void LoadAssembly(string type)
        {
            this.assembly = Assembly.LoadFrom(string.Format("{0}\\{1}", AppDomain.CurrentDomain.BaseDirectory, type));
        }

        /// <summary>
        /// A missing type or method comes back as Status -1 with a message rather than as an
        /// exception. Exceptions raised by the invoked method are not caught here; reflection wraps
        /// them in TargetInvocationException.
        /// </summary>
        public RemoteInvokeResult Invoke(string fullClassName, string methodName, BindingFlags flags, params object[] args)
        {
            if (assembly == null)
            {
                this.assembly = typeof(ProxyObject).Assembly;
            }

            Type type = assembly.GetType(fullClassName);
            if (type == null)
            {
                return new RemoteInvokeResult()
                {
                    Status = -1,
                    ResultType = typeof(string).FullName,
                    Result = string.Format("this type {0} is not found!", fullClassName)
                };

            }

            MethodInfo method = type.GetMethod(methodName, flags);
            if (method == null)
            {
                return new RemoteInvokeResult()
                {
                    Status = -1,
                    ResultType = typeof(string).FullName,
                    Result = string.Format("the method {0} is not found in {1}!", methodName, fullClassName)
                };
            }

            //创建实例
            object o = method.IsStatic ? null : Activator.CreateInstance(type);
            // Instance methods need a public parameterless constructor on the type. The return
            // value is reduced to its ToString() text, and ResultType holds the declaring type's
            // name.
            object result = method.Invoke(o, args);

            return new RemoteInvokeResult()
            {
                Status = 0,
                ResultType = type.FullName,
                Result = result == null ? null : result.ToString()
            };
        }
    }
}
