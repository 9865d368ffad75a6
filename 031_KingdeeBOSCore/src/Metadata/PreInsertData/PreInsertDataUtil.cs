/*
 * Turns a pre-insert data package XML fragment into its object graph, using a fresh binder that
 * maps element names to entity types.
 */
using Kingdee.BOS.Serialization;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 预制数据包序列化和反序列化工具
    /// </summary>
    public class PreInsertDataUtil
    {
        /// <summary>
        /// 反序列化：字符串-》对象
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static object DeserializeFromString(string xml)
        {
            DcxmlBinder prein = new PreInsertDataDcxmlBinder();
            DcxmlSerializer dcxml = new DcxmlSerializer(prein);
            StringBuilder sb = new StringBuilder();
            // The shared header constant is put before the caller's fragment so the serializer
            // receives a complete document rather than a bare element.
            sb.Append(PreInsertDataConst.XMLHead);
            sb.AppendLine(xml);
            return dcxml.DeserializeFromString(sb.ToString(), null);
        }
    }
}
