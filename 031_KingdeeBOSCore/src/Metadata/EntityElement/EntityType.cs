using System;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 实体类型：Entity.EntityType（int）的取值，各调用处用的名字都在此。
    /// Head and sub-head sections are 0, entries 1 and link entries 2 (the ids of Entity.HEAD_TYPE,
    /// ENTRY_TYPE and LINK_TYPE); BaseData and EntityTypeMutilBill have no id set anywhere in the
    /// tree and get their own.
    /// </summary>
    public static class EntityType
    {
        public const int MainEntity = Entity.HEAD_TYPE;
        public const int Main = Entity.HEAD_TYPE;
        public const int HEAD = Entity.HEAD_TYPE;
        public const int Normal = Entity.HEAD_TYPE;

        public const int EntryEntity = Entity.ENTRY_TYPE;
        public const int ENTRY = Entity.ENTRY_TYPE;
        public const int BILLENTRY = Entity.ENTRY_TYPE;

        public const int Link = Entity.LINK_TYPE;

        /// <summary>基础资料分录（使用 DefaultRows 作缺省行数）</summary>
        public const int BaseData = 3;
        /// <summary>多单据关联分录</summary>
        public const int EntityTypeMutilBill = 4;
    }
}
