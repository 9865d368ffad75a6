/*
 * Declares the attributes that mark service classes, methods and parameters with their published
 * names, types, HTTP method and version, plus a marker attribute. Only KDServiceStubAttribute
 * restricts where it can be applied: to assemblies only.
 */
using System;
using System.Reflection;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class KDServiceAttribute : Attribute
    {
        public string ServiceName { get; set; }

        public string Namespace { get; set; }

        public ServiceTypes ServiceType { get; set; }

    }

    public class KDServiceMethodAttribute : Attribute
    {
        public string ServiceMethodName { get; set; }

        public Type ReturnType { get; set; }

        public string HttpMethod { get; set; }

        public string Version { get; set; }
    }

    public class KDServiceParameterAttribute : Attribute
    {
        public string ServiceParameterName { get; set; }

        public Type ServiceParameterType { get; set; }
    }

    /// <summary>
    /// 标识服务类的特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class KDServiceStubAttribute : Attribute
    {
        public KDServiceStubAttribute()
        {
        }
    }
}
