/*
 * One tracking event from a parcel tracking service response, holding its description text and
 * time string mapped to XML elements.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 快递100详细
    /// </summary>
    public class KuaiDi100Data
    {
        /// <summary>
        /// An explicit public parameterless constructor, the form XmlSerializer needs to create
        /// instances.
        /// </summary>
        public KuaiDi100Data()
        {
        }
        /// <summary>
        /// 快递公司描述
        /// </summary>
        [XmlElement("context")]
        public string Context { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        [XmlElement("ftime")] 
        public string FTime { get; set; }
    }
}
