/*
 * Defines the entry entity behind a schedule (Gantt) chart, with its element and entry types fixed
 * at construction. KeyFieldName sits in front of the inherited EntryPkFieldName: it falls back to
 * that name when unset and seeds it when it is blank. ColumnMap holds the property-to-column pairs
 * that ScheduleChartEntityAppearance rebuilds from its layout.
 */
namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    using System;

    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using System.Collections.Generic;


    /// <summary>
    /// 甘特图实体
    /// </summary>
    [Serializable]
    public class ScheduleChartEntity : EntryEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ScheduleChartEntity() : this(string.Empty)
        {
            // Only this parameterless path creates the list; constructing with a key alone leaves
            // ColumnMap null.
            this.ColumnMap = new List<GanttColumnMap>();
        }

        private string _keyFieldName = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        public ScheduleChartEntity(string key) : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SCHEDULECHART;
            this.EntityType = Entity.ENTRY_TYPE;
        }
        /// <summary>
        /// 单据体主键字段标识-EntityPkFieldName已弃用
        /// </summary>
        [SimpleProperty]
        public string KeyFieldName
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(_keyFieldName))
                {
                    return _keyFieldName;
                }
                return this.EntryPkFieldName;
            }
            // Stores the value and copies it into EntryPkFieldName only when that is blank, so an
            // existing primary key name is kept; e.g. with EntryPkFieldName "FEntryID", setting
            // "FTaskID" leaves it unchanged and IsSameKey then returns false.
            set 
            {
                _keyFieldName = value;
                if (string.IsNullOrWhiteSpace(this.EntryPkFieldName))
                {
                    this.EntryPkFieldName = value;
                }
            }
        }

        /// <summary>
        /// Compares case-insensitively, so "fentryid" and "FEntryID" match; EntryPkFieldName must
        /// be non-null or the call throws.
        /// </summary>
        public bool IsSameKey()
        {
            return this.EntryPkFieldName.Equals(this.KeyFieldName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 父节点字段标识
        /// </summary>
        [SimpleProperty]
        public string ParentFieldName { get; set; }


        [SimpleProperty]
        public string SourceFieldName { get; set; }

        [CollectionProperty]
        public List<GanttColumnMap> ColumnMap { get; set; }
    }
}
