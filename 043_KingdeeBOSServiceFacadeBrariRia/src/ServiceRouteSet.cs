using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.ServiceFacade.BrariRia
{
    /// <summary>
    /// 业务服务发布路由项类
    /// </summary>
    [System.Serializable]
    public class ServiceRouteItem
    {
        /// <summary>
        /// 初始化 <see cref="ServiceRouteItem"/> 类的新实例。
        /// </summary>
        public ServiceRouteItem()
        {
            // Type is private, so XmlSerializer neither writes nor reads it; every instance keeps
            // this value.
            Type = PublishType.Public;
        }

        /// <summary>
        /// 公开范围类型
        /// </summary>
        [XmlAnyAttribute()]
        private PublishType Type { get; set; }

        /// <summary>
        /// 服务名
        /// </summary>
        [XmlAttribute()]
        public string ServiceName { get; set; }

        /// <summary>
        /// 服务发布者
        /// </summary>
        [XmlAttribute()]
        public string Publisher { get; set; }


        /// <summary>
        /// 服务链接地址
        /// </summary>
        [XmlAttribute()]
        public string Uri { get; set; }

        /// <summary>
        /// 使用网关
        /// </summary>
        [XmlAttribute()]
        public bool UseAgent { get; set; }

        /// <summary>
        /// 所属的接口名
        /// </summary>
        [XmlAttribute()]
        public string Interface { get; set; }

        /// <summary>
        /// 标识键
        /// </summary>
        [XmlIgnore()]
        public string Key
        {
            // Computed on each read and marked XmlIgnore, so it is never written to XML.
            get
            {
                // Publisher and ServiceName joined by an underscore, with the publisher part
                // dropped when it is null or whitespace. Publisher "Sales" and ServiceName "Order"
                // give "Sales_Order"; a blank publisher gives "Order".
                return string.Format("{0}{1}", string.IsNullOrWhiteSpace(Publisher) ? "" : Publisher + "_", ServiceName);
            }
        }
    }

    /// <summary>
    /// 业务服务集合类
    /// </summary>
    [System.Serializable]
    public class ServiceRouteSet
    {
        /// <summary>
        /// 初始化 <see cref="ServiceRouteSet"/> 类的新实例。
        /// </summary>
        public ServiceRouteSet()
        {
            // A new set, or one read from XML with no items, starts with an empty list rather than
            // null.
            Items = new List<ServiceRouteItem>();
        }
        /// <summary>
        /// 上层网关地址
        /// </summary>
        public string HigherGatewayUrl { get; set; }

        /// <summary>
        /// 服务集合项
        /// </summary>
        public List<ServiceRouteItem> Items { get; set; }
    }
}
