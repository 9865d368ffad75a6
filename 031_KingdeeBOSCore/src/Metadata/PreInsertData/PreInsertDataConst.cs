/*
 * String constants for preset data XML: two declarations that differ only in the stated encoding
 * (UTF-16 and UTF-8), the MetaData name, and the PreInsertData and item element names.
 */
namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 预置数据常量类
    /// </summary>
    public class PreInsertDataConst
    {
        public static readonly string XMLHead = "<?xml version=\"1.0\" encoding=\"utf-16\"?>";
        public static readonly string XMLHead_UTF8 = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        public static readonly string MetaData = "MetaData";
        public static readonly string PreInsertData = "PreInsertData";
        /// <summary>
        /// The _B and _E members are the literal start and end tags of the same-named elements,
        /// suited to building or matching XML text by plain string operations.
        /// </summary>
        public static readonly string PreInsertData_B = "<PreInsertData>";
        public static readonly string PreInsertData_E = "</PreInsertData>";
        public static readonly string item = "item";
        public static readonly string item_B = "<item>";
        public static readonly string item_E = "</item>";

    }
}
