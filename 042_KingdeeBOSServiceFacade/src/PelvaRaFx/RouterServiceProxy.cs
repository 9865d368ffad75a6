/*
 * Base for proxies whose remote service name the subclass sets in OnSetServiceName during
 * construction. These proxies default to stateless and implement IAbstractProxy, through which
 * ServiceName can also be changed. Calls can be forwarded through the service gateway or
 * dispatched locally by method name, with the result serialized to JSON.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx
{
    //不得直接使用的ServiceProxy基类--主要用于定义服务路由和代理服务等功能
    public abstract class RouterServiceProxy : BaseServiceProxy, IAbstractProxy
    {
        RouterMode mode;

        public RouterServiceProxy()
        {
            this.Stateless = true;
            // This virtual call runs before the subclass constructor body, so the override may use
            // only state set by field initializers.
            OnSetServiceName();
            if (string.IsNullOrWhiteSpace(serviceName))
            {
                throw new ArgumentException(string.Format("serviceName can't be null,Please set the servcie name overrider method [OnSetServiceName]"));
            }
        }

        protected abstract void OnSetServiceName();

        protected string serviceName = "";

        protected override string ServiceName { get { return this.serviceName; } }

        public virtual RouterMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        string IAbstractProxy.ServiceName { get { return this.serviceName; } set { this.serviceName = value; } }

        #region IAbstractProxy 成员

        /// <summary>
        /// 路由转发
        /// </summary>
        /// <param name="service"></param>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual ResultInfo<string> AgentInvoke(string service, string method, string publiser, params object[] args)
        {
            // Uses a new gateway proxy with its own defaults; this proxy's HostURL and compression
            // are not passed on.
            ServiceGatewayProxy proxy = new ServiceGatewayProxy();
            return proxy.AgentInvoke(service, method, publiser, args);
        }


        public virtual ResultInfo<string> Invoke(string method, params object[] args)
        {
            // Finds a public method by name only: an overloaded name throws
            // AmbiguousMatchException, and an unknown name leaves a null method.
            var result = this.GetType().GetMethod(method).Invoke(this, args.ToArray());
            var json = new SerializerProxy(MessageFormats.Json, Encoding.UTF8, this.Compressed);
            return new ResultInfo<string>("", json.Serialize(result), true);
        }

        #endregion



    }
}
