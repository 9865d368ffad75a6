/*
 * Builds a data provider from just a context and form metadata, taking BusinessInfo from the
 * metadata, so a null metadata throws in the constructor.
 */
namespace Kingdee.BOS.NotePrinting.Util
{
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.NotePrinting.DataProvider;

    /// <summary>
    /// 简单对象提供方法（通过元数据构造）
    /// </summary>
    public class SimpleDataProvider : BaseDataProvider
    {
        /// <summary>
        ///  构造函数
        /// </summary>
        /// <param name="metadata">元数据对象</param>
        public SimpleDataProvider(Context ctx, FormMetadata metadata)
        {
            this.Context = ctx;
            this.FormMetadata = metadata;
            this.BusinessInfo = metadata.BusinessInfo;
        }
    }
}
