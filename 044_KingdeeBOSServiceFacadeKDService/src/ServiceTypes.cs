/*
 * Describes a service so it can be stored as XML. ServiceType maps a service name to a CLR type
 * and a method, lists the parameters with their types, and carries flags for login, version, API
 * gateway and internal-only calls. Types are stored as assembly-qualified strings and resolved
 * with Type.GetType when those strings are set, so the reflection objects used at call time are
 * ready once deserialization ends. Each ServiceType also keeps per-host call statistics in
 * ServiceCounter objects, which stay in memory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    [Serializable, XmlRoot(ElementName = "kdservice", Namespace = "http://schema.vendor.example/k3/bos/service")]
    [XmlInclude(typeof(List<ServiceParameterType>)), XmlInclude(typeof(ServiceParameterType))]
    public class ServiceType
    {
        /// <summary>
        /// 预编译ServiceType时的初始化函数
        /// </summary>
        internal ServiceType()
        {
            // Both collections are created here so that parameter lists and AddServiceCounter
            // never meet null on a newly built instance.
            this.ServiceParameters = new List<ServiceParameterType>();
            this.Invokers = new ConcurrentDictionary<string, ServiceCounter>();
        }

        [XmlIgnore]
        internal Type MapToCLRType { get; set; }
        /// <summary>
        /// Written as the type's full name, a comma, then the assembly full name, for example
        /// "Ns.Svc,Asm, Version=..., Culture=..., PublicKeyToken=...", which Type.GetType can read
        /// back. An unset type writes an empty string. A name that cannot be resolved leaves
        /// MapToCLRType null.
        /// </summary>
        [XmlElement("maptotype")]
        public string MapToCLRTypeName
        {
            get
            {
                if (this.MapToCLRType == null) return "";
                return this.MapToCLRType.FullName + "," + this.MapToCLRType.Assembly.FullName;
            }
            set
            {
                MapToCLRType = Type.GetType(value);
            }
        }

        [XmlElement("servicename")]
        public string ServiceName { get; set; }

        /// <summary>
        /// The setter looks up a public method by name on MapToCLRType, so maptotype must already
        /// be read. XmlSerializer reads elements in document order, and the declaration order here
        /// writes maptotype first. An overloaded name makes GetMethod throw
        /// AmbiguousMatchException.
        /// </summary>
        [XmlElement("maptomethod")]
        public string MapToMethodName
        {
            get
            {
                return this.MapToMethod.Name;
            }
            set
            {
                this.MapToMethod = this.MapToCLRType.GetMethod(value);
            }
        }

        [XmlIgnore]
        internal MethodInfo MapToMethod
        {
            get;
            set;
        }

        /// <summary>
        /// XmlArray属性是控制转换成XML的格式的,如果直接转换将只返回ArrayOfServiceParameterType(的XML内容),
        /// 附加了该属性则控制转换后直接ServiceParameters为ServiceType的子元素
        /// </summary>
        [XmlElement("serviceparameters")]
        public List<ServiceParameterType> ServiceParameters { get; set; }

        [XmlIgnore]
        internal Type ReturnType { get; set; }

        /// <summary>
        /// Uses the same assembly-qualified format as maptotype; empty when no return type is set.
        /// </summary>
        [XmlElement("returntype")]
        public string ReturnTypeName
        {
            get
            {
                if (this.ReturnType == null) return "";
                return this.ReturnType.FullName + "," + this.ReturnType.Assembly.FullName;
            }
            set
            {
                this.ReturnType = Type.GetType(value);
            }
        }

        [XmlElement("secured")]
        public bool Secured { get; set; }

        [XmlElement("version")]
        public string Version { get; set; }


        [XmlElement("requireLogin")]
        public bool RequireLogin { get; set; }

        [XmlElement("isApiService")]
        public bool IsApiService { get; set; }

        [XmlElement("requiredApiGW")]
        public bool RequiredApiGW { get; set; }

        [XmlElement("denyForApiGW")]
        public bool DenyForApiGW { get; set; }

        /// <summary>
        /// 仅供服务器内部进行调用
        /// </summary>
        [XmlElement("isInternalCall")]
        public bool IsInternalCall { get; set; }

        /// <summary>
        /// Keyed by host name and excluded from XML, so these counts exist only in memory.
        /// </summary>
        [XmlIgnore]
        public ConcurrentDictionary<string, ServiceCounter> Invokers { get; set; }

        /// <summary>
        /// For example, two calls from host "h1" by user "u", the second one failing, leave
        /// InvokeCount 2, ErrorCount 1 and Users["u"] = 2 for "h1".
        /// </summary>
        public void AddServiceCounter(string user, string hostName, Exception er)
        {
            if (!Invokers.ContainsKey(hostName))
            {
                // The entry is created on the first call from a host. TryAdd keeps an existing
                // entry if another thread added one first.
                Invokers.TryAdd(hostName, new ServiceCounter());
            }
            Invokers[hostName].InvokeCount++;
            if (er != null)
            {
                Invokers[hostName].ErrorCount++;
            }
            // Calls with a blank user name count only in the host totals.
            if (!string.IsNullOrWhiteSpace(user))
            {
                if (!Invokers[hostName].Users.ContainsKey(user))
                {
                    Invokers[hostName].Users.TryAdd(user, 1);
                }
                else
                {
                    Invokers[hostName].Users[user]++;
                }
            }
        }
    }


    [Serializable]
    public class ServiceParameterType
    {
        [XmlElement("serviceparameter")]
        public string ServiceParameterName { get; set; }
        /// <summary>
        /// Uses the same assembly-qualified format. The resolved ParameterType is the target type
        /// that DeserializeParameters converts each incoming string into.
        /// </summary>
        [XmlElement("parametertype")]
        public string ParameterTypeName
        {
            get
            {
                if (this.ParameterType == null) return "";
                return this.ParameterType.FullName + "," + this.ParameterType.Assembly.FullName;
            }
            set
            {
                this.ParameterType = Type.GetType(value);
            }
        }

        [XmlIgnore]
        internal Type ParameterType
        {
            get;
            set;
        }
        [XmlElement("maptoparameter")]
        public string MapToParameter { get; set; }
    }


    /// <summary>
    /// Only InvokeCount and ErrorCount go to XML; Users holds per-user call counts for one host.
    /// </summary>
    [Serializable]
    public class ServiceCounter
    {
        public ServiceCounter()
        {
            this.Users = new ConcurrentDictionary<string, long>();
        }
        [XmlElement("invokecount")]
        public long InvokeCount { get; set; }

        [XmlElement("errorcount")]
        public long ErrorCount { get; set; }

        [XmlIgnore]
        public ConcurrentDictionary<string, long> Users { get; set; }
    }
}
