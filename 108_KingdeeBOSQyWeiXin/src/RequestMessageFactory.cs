// Kingdee.BOS.QyWeiXin (own logic; only 071 QydevCallbackHandler uses it): reads the decrypted callback
// message of the enterprise WeChat server and tells its kind (<MsgType>).
using System;
using System.Xml.Linq;
using Kingdee.BOS.QyWeiXin.Entities;
using Kingdee.BOS.QyWeiXin.RequestEntities;

namespace Kingdee.BOS.QyWeiXin
{
    /// <summary>
    /// Parses the message XML and reads the text of its MsgType element. It matches that text
    /// against RequestMsgType ignoring case, so "text" and "TEXT" both give Text. A missing element
    /// or unmatched text gives Unknown. The parsed root is kept in Xml so callers can read any
    /// other element.
    /// </summary>
    public static class RequestMessageFactory
    {
        public static IRequestMessageBase GetRequestEntity(string xml)
        {
            // XDocument.Parse throws on malformed XML, and nothing here catches it.
            XElement root = XDocument.Parse(xml).Root;
            RequestMsgType msgType;
            // Enum.TryParse also accepts numeric text, so "3" yields Voice rather than Unknown.
            if (!Enum.TryParse((string)root.Element("MsgType"), true, out msgType))
            {
                msgType = RequestMsgType.Unknown;
            }
            return new RequestMessageBase { MsgType = msgType, Xml = root };
        }
    }
}

namespace Kingdee.BOS.QyWeiXin.Entities
{
    public enum RequestMsgType
    {
        /// <summary>
        /// Unknown is the first member, so it has value 0 and is the default of MsgType.
        /// </summary>
        Unknown,
        Text,
        Image,
        Voice,
        Video,
        Location,
        Link,
        File,
        Event
    }
}

namespace Kingdee.BOS.QyWeiXin.RequestEntities
{
    public interface IRequestMessageBase
    {
        Kingdee.BOS.QyWeiXin.Entities.RequestMsgType MsgType { get; }
    }

    public class RequestMessageBase : IRequestMessageBase
    {
        public Kingdee.BOS.QyWeiXin.Entities.RequestMsgType MsgType { get; set; }

        public System.Xml.Linq.XElement Xml { get; set; }
    }
}
