/*
 * Maps a CAS 2.0 ticket validation reply onto objects through XmlSerializer. ParseResponse turns
 * the reply text into a ServiceResponse whose Item holds whichever of the four result elements was
 * present, and the two flags test the type of that element. Blank, malformed or non-CAS input does
 * not throw. It yields a response with a null Item, so both flags are false. AuthenticationFailure
 * carries the failure code attribute and the message text.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace Kingdee.BOS.Authentication.CASAuth.Cas20
{
    /// <summary>
    /// CAS 2.0 票据校验的应答（serviceResponse），Item为其中唯一的结果元素。
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.yale.edu/tp/cas")]
    [XmlRoot("serviceResponse", Namespace = "http://www.yale.edu/tp/cas", IsNullable = false)]
    public class ServiceResponse
    {
        /// <summary>
        /// Building an XmlSerializer is costly, so one instance is created per type and reused by
        /// every parse.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ServiceResponse));

        internal ServiceResponse()
        {
        }

        /// <summary>
        /// The element name chooses the runtime type of Item. For example, an authenticationFailure
        /// element deserializes into an AuthenticationFailure.
        /// </summary>
        [XmlElement("authenticationSuccess", typeof(AuthenticationSuccess))]
        [XmlElement("authenticationFailure", typeof(AuthenticationFailure))]
        [XmlElement("proxySuccess", typeof(ProxySuccess))]
        [XmlElement("proxyFailure", typeof(ProxyFailure))]
        public object Item { get; set; }

        [XmlIgnore]
        public bool IsAuthenticationSuccess
        {
            // This is false both for the other result kinds and for an empty response.
            get { return this.Item is AuthenticationSuccess; }
        }

        [XmlIgnore]
        public bool IsAuthenticationFailure
        {
            get { return this.Item is AuthenticationFailure; }
        }

        /// <summary>
        /// 解析应答；不是CAS应答时得到Item为空的对象
        /// </summary>
        public static ServiceResponse ParseResponse(string responseXml)
        {
            if (string.IsNullOrWhiteSpace(responseXml))
            {
                // Blank input gets an empty response instead of a deserialization attempt.
                return new ServiceResponse();
            }
            try
            {
                // The text is trimmed, so leading whitespace before the XML declaration does not
                // make the parse fail.
                using (StringReader reader = new StringReader(responseXml.Trim()))
                {
                    return (ServiceResponse)Serializer.Deserialize(reader) ?? new ServiceResponse();
                }
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer wraps malformed XML and an unexpected root element in
                // InvalidOperationException, so both cases end up here as an empty response.
                return new ServiceResponse();
            }
        }
    }

    /// <summary>
    /// 票据校验失败：失败码（code属性）和说明（元素文本）
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.yale.edu/tp/cas")]
    public class AuthenticationFailure
    {
        internal AuthenticationFailure()
        {
        }

        /// <summary>
        /// Filled from the code attribute of the failure element, and null when that attribute is
        /// absent.
        /// </summary>
        [XmlAttribute("code")]
        public string Code { get; set; }

        [XmlText]
        public string Message { get; set; }
    }
}
