using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 辅助子单据体的扩展类
    /// </summary>
    public class SubEntryEntityExt
    {
        /// <summary>
        /// 子单据体实体
        /// </summary>
        public SubEntryEntity SubEntryEntity { get; set; }
        /// <summary>
        /// 包名的单据体实体
        /// </summary>
        public EntryEntity EntryEntity { get; set; }
        /// <summary>
        /// 子分录扩展实体
        /// </summary>
        public SubEntryEntityExt ChildEntryExt { get; set; }
    }
}
