/*
 * Describes one base-data table for resolving numbers to records during import. It carries the
 * form and table names, organization-control settings, the number and ID field keys, name-lookup
 * and flex-field flags, and a cache that maps numbers to loaded records.
 */
using System;
using System.Collections.Generic;
using System.Web; 
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Import
{
    /// <summary>
    /// 数据库表通过ID与Number对应关系对象
    /// </summary>
    public class NumberAndIDMap
    {
        public string FormId { get; set; }

        /// <summary>
        /// 基础资料数据表名
        /// </summary>
        public string TableName { get; set; }

        public bool IsOrgControl { get; set; }

        public string OrgFieldKey { get; set; }

        /// <summary>
        /// Null until assigned, since the constructor does not create it.
        /// </summary>
        public List<long?> OrgId { get; set; }      // 组织控制权限，会有多个组织

        public DynamicObjectType baseObjtType { get; set; }

        /// <summary>
        /// 数据表编码字段名
        /// </summary>
        public string NumberFieldKey { get; set; }

        public BaseDataFieldRefProperty NumberProperty { get; set; }

        public string ItemTypeValue { get; set; }

        public string FlexTypeValue { get; set; }

        /// <summary>
        /// ID字段名
        /// </summary>
        public string IDFieldKey { get; set; }

        /// <summary>
        /// 编码和数据库标识关系
        /// </summary>
        public Dictionary<string, DynamicObject> NumberAndKeyRelation { get; set; }

        public bool IsFindByMulName { get; set; }

        public bool IsFindByName { get; set; }

        public bool IsFlexField { get; set; }

        public string RelatedBDFlexItemLinkField { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public NumberAndIDMap()
        {
            // Number keys compare ordinally but ignore case, so "ab01" and "AB01" share one entry.
            // Add throws on such a second key, while the indexer overwrites the first.
            NumberAndKeyRelation = new Dictionary<string, DynamicObject>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
