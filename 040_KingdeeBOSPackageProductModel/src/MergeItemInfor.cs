/*
 * Describes one merge step (condition, operation condition, parent node and action) read from an
 * XML fragment whose values are all attributes; new instances default to AddOrUpdate.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;

namespace Kingdee.BOS.Package.ProductModel
{
    public class MergeItemInfor
    {
        public MergeItemInfor()
        {
            OpeType = ActionType.AddOrUpdate;
        }
        public static MergeItemInfor Parse(string xml)
        {
            // An XML declaration is put in front before deserializing, so the fragment must not
            // carry its own declaration and its root element must be MergeItemInfor.
            StringBuilder builder = new StringBuilder("<?xml version=\"1.0\"?>");
            builder.AppendLine();
            builder.Append(xml);
            using (XmlReader reader = XmlReader.Create(new StringReader(builder.ToString())))
            {
                XmlSerializer ser = new XmlSerializer(typeof(MergeItemInfor));
                return ser.Deserialize(reader) as MergeItemInfor;
            }
        }
        /// <summary>
        /// 条件
        /// </summary>
        [XmlAttribute]
        public string Condition { get; set; }

        [XmlAttribute]
        public string OpeCondition { get; set; }

        [XmlAttribute]
        public string ParentNode { get; set; }

        [XmlAttribute]
        public ActionType OpeType { get; set; }

        /// <summary>
        /// Returns only the Condition attribute, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.Condition;
        }
    }
}
