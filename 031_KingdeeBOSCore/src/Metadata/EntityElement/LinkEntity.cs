/*
 * One link-table setting, kept as a data entity. It records which entity the link belongs to,
 * which table stores it, which fields are written back, and how the written-back amount is
 * distributed.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 关联关系表设置的一行：挂在哪个实体下、存到哪张表、需要反写的携带量字段
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class LinkEntity
    {
        public LinkEntity()
        {
            // Starts empty so keys can be added at once; the setter still accepts null.
            this.WriteBackFieldKeys = new List<string>();
        }

        /// <summary>关联关系实体的标识</summary>
        [SimpleProperty]
        public string Key { get; set; }

        /// <summary>所属（父）实体的标识</summary>
        [SimpleProperty]
        public string ParentEntityKey { get; set; }

        /// <summary>关联关系表名</summary>
        [SimpleProperty]
        public string TableName { get; set; }

        /// <summary>需要反写的字段标识</summary>
        [CollectionProperty]
        public List<string> WriteBackFieldKeys { get; set; }

        /// <summary>反写量的分配方式（缺省优先级分配）</summary>
        [SimpleProperty]
        public Kingdee.BOS.Core.BusinessFlow.DistributeType DistributeType { get; set; }
    }
}
