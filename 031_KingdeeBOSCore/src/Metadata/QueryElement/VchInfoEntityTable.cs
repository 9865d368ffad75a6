using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 凭证信息单据表
    /// </summary>
    [System.SerializableAttribute()]
    public class VchInfoEntityTable : EntityTable
    {
        /// <summary>
        /// 凭证信息
        /// </summary>
        public Kingdee.BOS.Core.Metadata.EntityElement.Entity Entity { get; set; }

        /// <summary>
        /// 凭证信息外观
        /// </summary>
        public Kingdee.BOS.Core.Metadata.EntityElement.EntityAppearance EntityAppearance { get; set; }
    }
}
