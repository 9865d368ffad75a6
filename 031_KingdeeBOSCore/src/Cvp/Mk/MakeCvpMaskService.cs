/*
 * Builds, from an assembly-qualified type name, a delegate that calls a public method named Excute
 * on a new instance of that type, passing the context and the data.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.Core.Cvp.Mk
{
    public class MakeCvpMaskService
    {
        /// <summary>获取服务函数</summary>
        private static Action<Context, TData> GetMskServiceHandler<TData>(String serviceType)
        {
            // Type.GetType returns null for an unknown name, so each lookup step is checked and
            // reported as an ArgumentException naming the type.
            Type type = Type.GetType(serviceType);
            if (type == null)
            {
                throw new ArgumentException(String.Format("Cannot get the type \"{0}\"", serviceType));
            }
            // The instance is created once through a parameterless constructor and captured by the
            // returned delegate, so every call of the delegate reuses it.
            Object srv = Activator.CreateInstance(type);
            if (srv == null)
            {
                throw new ArgumentException(String.Format("Cannot create instance of type \"{0}\"", type.Name));
            }
            MethodInfo execMethed = type.GetMethod("Excute");
            if (execMethed == null)
            {
                throw new ArgumentException(String.Format("Cannot get the method \"Excute\" of type \"{0}\"", type.Name));
            }
            return (ctx, data) =>
            {
                execMethed.Invoke(srv, new Object[] { ctx, data });
            };
        } 
    }
}
