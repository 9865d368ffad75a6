/*
 * Describes one split table as a serializable ORM data entity: a suffix, a localized description,
 * a clone method and the IsKingdeeElement flag from IKingdeeProperty.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 分表
    /// </summary>
    [Serializable, DataEntityType]
    public class SplitTable : IKingdeeProperty
    {
        public SplitTable()
        {
           
        }

        /// <summary>
        /// 分表字段
        /// </summary>
        [SimpleProperty(true)]
        public string Suffix{ get; set; }

		/// <summary>
        /// 分表名称
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

		/// <summary>
        /// 拷贝
        /// </summary>
        public object Clone()
        {
            // Returns whatever ObjectUtils.CreateCopy builds from this instance, typed as object,
            // so callers must cast the result back to SplitTable.
            return ObjectUtils.CreateCopy(this);
        }

        public bool IsKingdeeElement
        {
            get; set;
        }
    }
}
