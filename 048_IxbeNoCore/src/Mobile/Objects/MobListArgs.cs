using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 移动端列表参数
    /// </summary>
    public class MobListArgs
    {
        /// <summary>
        /// 带标识的过滤条件
        /// </summary>
        public string FilterClauseWihtKey;

        public MobListArgs()
        {
            // Default permission item id, used unless the caller replaces it.
            PermissionItem = "6e44119a58cb4a8e86f6c385e14a17ad";
            BillFormId = string.Empty;
            ParentFormId = string.Empty;
            FilterClauseWihtKey = string.Empty;
            LookUp = false;
            // Strings start empty rather than null and LookUp starts off. MainEntityPKName and
            // MainEntity are not set here, so they stay null until the caller supplies them.
            Key_MainEntity = string.Empty;
        }

        /// <summary>
        /// 权限项
        /// </summary>
        public string PermissionItem { get; set; }

        /// <summary>
        /// 列表的form id
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 父级formid
        /// </summary>
        public string ParentFormId { get; set; }

        /// <summary>
        /// 是否单据引用
        /// </summary>
        public bool LookUp { get; set; }

        /// <summary>
        /// 主实体主键名称
        /// </summary>
        public string MainEntityPKName { get; set; }

        /// <summary>
        /// 主实体标识
        /// </summary>
        public string Key_MainEntity { get; set; }

        /// <summary>
        /// 主实体
        /// </summary>
        public EntryEntity MainEntity { get; set; }
    }
}
