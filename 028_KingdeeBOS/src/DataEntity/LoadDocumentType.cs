/*
 * Names of loadable document formats, each a static readonly string equal to its own field name;
 * for example, Rtf holds "Rtf". Because the fields are readonly rather than const, they cannot
 * serve as switch case labels or attribute arguments and must be compared at run time.
 */
namespace Kingdee.BOS.DataEntity
{
    public class LoadDocumentType
    {
        /// <summary>
        /// The public constructor builds an object with no instance state. The fields are read
        /// through the type itself.
        /// </summary>
        public LoadDocumentType()
        {
        }

        //
        // 摘要:
        //     加载使用HTML文档格式的文件。
        public static readonly string Html = "Html";
        //
        // 摘要:
        //     加载使用ePub文档格式的文件。
        public static readonly string ePub = "ePub";
        //
        // 摘要:
        //     加载使用Microsoft Word文档格式的文件。
        public static readonly string Doc = "Doc";
        //
        // 摘要:
        //     加载使用Mht文档格式的文件。
        public static readonly string Mht = "Mht";
        //
        // 摘要:
        //     加载使用OpenDocument文档格式的文件。
        public static readonly string OpenDocument = "OpenDocument";
        //
        // 摘要:
        //     加载使用OpenXml文档格式的文件。
        public static readonly string OpenXml = "OpenXml";
        //
        // 摘要:
        //     加载使用PlainText文档格式的文件。
        public static readonly string PlainText = "PlainText";
        //
        // 摘要:
        //     加载使用Rtf文档格式的文件。
        public static readonly string Rtf = "Rtf";
        //
        // 摘要:
        //     表示加载 WordML 文档。
        public static readonly string WordML = "WordML";
    }
}
