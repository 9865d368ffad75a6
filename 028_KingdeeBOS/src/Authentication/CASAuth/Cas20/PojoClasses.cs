/*
 * XML-serializable classes for parts of a CAS 2.0 service response, all in the CAS namespace.
 * AuthenticationSuccess carries the user, proxy-granting ticket, proxy chain and an attributes
 * block. ProxyFailure and ProxySuccess carry the result of a proxy ticket request.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Kingdee.BOS.Authentication.CASAuth.Cas20
{
    [Serializable]
    [DebuggerStepThrough]
    [XmlType(Namespace="http://www.yale.edu/tp/cas")]
    [DesignerCategory("code")]
    public class Attributes
    {
        /// <summary>
        /// Each property maps to a child element of the attributes element with the same camel-case
        /// name.
        /// </summary>
        [XmlElement("role")]
        public string Role { get; set; }
        [XmlElement("userName")]
        public string UserName { get; set; }
        [XmlElement("projectName")]
        public string ProjectName { get; set; }
        [XmlElement("userId")]
        public string UserId { get; set; }
        [XmlElement("projectId")]
        public string ProjectId { get; set; }

    }

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace="http://www.yale.edu/tp/cas")]
    public class AuthenticationSuccess
    {
        internal AuthenticationSuccess()
        {
        }

        [XmlElement("user")]
        public string User { get; set; }
        [XmlElement("proxyGrantingTicket")]
        public string ProxyGrantingTicket { get; set; }
        /// <summary>
        /// Read from a proxies wrapper element holding one proxy element per entry.
        /// </summary>
        [XmlArrayItem("proxy", IsNullable=false)]
        [XmlArray("proxies")]
        public string[] Proxies { get; set; }
        [XmlElement("attributes")]
        public Attributes Attributes { get; set; }

    }

    [Serializable]
    [XmlType(Namespace="http://www.yale.edu/tp/cas")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ProxyFailure
    {
        internal ProxyFailure()
        {
        }

        /// <summary>
        /// The failure code comes from the code attribute, and Message from the element's text
        /// content.
        /// </summary>
        [XmlAttribute("code")]
        public string Code { get; set; }

        [XmlText]
        public string Message { get; set; }

    }

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace="http://www.yale.edu/tp/cas")]
    public class ProxySuccess
    {
        internal ProxySuccess()
        {
        }

        /// <summary>
        /// Holds the ticket text from the proxyTicket element.
        /// </summary>
        [XmlElement("proxyTicket")]
        public string ProxyTicket { get; set; }

    }
}
