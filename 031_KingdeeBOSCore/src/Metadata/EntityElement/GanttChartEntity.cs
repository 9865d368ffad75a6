/*
 * Holds the metadata for an entry entity shown as a Gantt chart. It keeps a key field, a parent
 * link field, a resource link field, and a list of column maps that each pair a data property name
 * with a Gantt column name. The key field falls back to the entry's primary key field name, and
 * setting it fills that name in while it is still blank, so IsSameKey tells whether the chart key
 * is the entry primary key. Each GanttColumnMap gets a new GUID as its Id when it is constructed.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    [Serializable]
    public class GanttChartEntity : EntryEntity
    {
        private List<GanttColumnMap> _ColumnMap;
        /// <summary>
        /// After the key constructor has set the element and entry types, the parameterless
        /// constructor adds an empty column map list.
        /// </summary>
        public GanttChartEntity()
            : this("")
        {
            ColumnMap = new List<GanttColumnMap>();
        }

        private string _keyFieldName = "";
        public GanttChartEntity(string key)
            : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_GANTTCHART;
            EntityType = Entity.ENTRY_TYPE;
        }

        [SimpleProperty]
        public string KeyFieldName
        {
            // Falls back to the entry primary key field name when no key is set or the key is
            // blank, so an unset key reads as the primary key.
            get
            {
                if (!string.IsNullOrWhiteSpace(_keyFieldName))
                {
                    return _keyFieldName;
                }
                else
                {
                    return EntryPkFieldName;
                }

            }
            // Seeds EntryPkFieldName with the new key only while that name is blank. For example,
            // with no primary key name, setting FTaskId makes both names FTaskId and IsSameKey
            // true.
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
        /// The comparison ignores case, so FEntryId and FENTRYID count as the same key. With no key
        /// set, the getter's fallback makes this true.
        /// </summary>
        public bool IsSameKey()
        {
            return this.EntryPkFieldName.Equals(this.KeyFieldName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 父节点关联字段
        /// </summary>
        [SimpleProperty]
        public string ParentFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 甘特图关联资源字段（可指定关联字段，或整单SysKey）
        /// </summary>
        [SimpleProperty]
        public string SourceFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 属性映射
        /// </summary>
        [CollectionProperty]
        public List<GanttColumnMap> ColumnMap
        {
            get { return _ColumnMap; }
            set
            {
                _ColumnMap = value;
            }
        }
    }

    [Serializable]
    [DataEntityType]
    public class GanttColumnMap
    {
        public GanttColumnMap() : this("", "") { }
        /// <summary>
        /// Each map gets a fresh GUID string as Id, so two maps with the same names still differ by
        /// Id.
        /// </summary>
        public GanttColumnMap(string propertyName, string mapColName)
        {
            Id = Guid.NewGuid().ToString();
            PropertyName = propertyName;
            MapColumnName = mapColName;
        }

        /// <summary>
        /// 主键
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id { get; set; }

        /// <summary>
        /// 数据属性名称
        /// </summary>
        [SimpleProperty]
        public string PropertyName
        {
            get;
            set;
        }

        /// <summary>
        /// 甘特图列名称 
        /// </summary>
        [SimpleProperty]
        public string MapColumnName
        {
            get;
            set;
        }
    }
}
