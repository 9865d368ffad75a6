/*
 * Gathers three lists of column settings (group, sub and sum columns) under one lazily generated
 * id, and is serialized as an ORM data entity. Each list starts empty and can be filled through
 * its Add method or replaced as a whole through its setter. The Add methods always append to
 * whichever list is currently assigned, so they share state with the setters. Clone delegates to
 * ObjectUtils.CreateCopy.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.GroupElement
{
    /// <summary>
    /// APP列分组列
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class GroupColumnInfo
    {
        /// <summary>
        /// Backing field for Id; it stays null until it is set or first read.
        /// </summary>
        protected string id = null;

        private List<GroupColumn> _groupColumn = new List<GroupColumn>();

        private List<GroupSubColumn> _groupSubColumn = new List<GroupSubColumn>();

        private List<GroupSumColumn> _groupSumColumn = new List<GroupSumColumn>();

        public GroupColumnInfo()
        {
        }

        /// <summary>
        /// ID
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // The first read with a null or empty id generates a GUID string and stores it, so
                // later reads return the same value; setting null or empty makes the next read
                // generate a fresh one.
                id = string.IsNullOrEmpty(this.id) ? System.Guid.NewGuid().ToString() : this.id;
                return id;
            }
            set { this.id = value; }
        }

        /// <summary>
        /// 列表
        /// </summary>
        [CollectionProperty]
        public List<GroupColumn> GroupColumns
        {
            get
            {
                return _groupColumn;
            }
            set
            {
                _groupColumn = value;
            }
        }

        /// <summary>
        /// 子列表
        /// </summary>
        [CollectionProperty]
        public List<GroupSubColumn> GroupSubColumns
        {
            get
            {
                return this._groupSubColumn;
            }
            set
            {
                this._groupSubColumn = value;
            }
        }

        /// <summary>
        /// 汇总列
        /// </summary>
        [CollectionProperty]
        public List<GroupSumColumn> GroupSumColumns
        {
            get
            {
                return _groupSumColumn;
            }
            set
            {
                _groupSumColumn = value;
            }
        }

        /// <summary>
        /// 添加列分组列
        /// </summary>
        public void AddGroupColumn(GroupColumn groupColumn)
        {
            // Appends without a duplicate check; if GroupColumns was set to null, this throws
            // NullReferenceException, and the same holds for the other two Add methods.
            _groupColumn.Add(groupColumn);
        }

        /// <summary>
        /// 添加子分组列
        /// </summary>
        public void AddGroupSubColumn(GroupSubColumn groupSubColumn)
        {
            _groupSubColumn.Add(groupSubColumn);
        }

        /// <summary>
        /// 添加汇总列
        /// </summary>
        public void AddGroupSumColumn(GroupSumColumn groupSumColumn)
        {
            _groupSumColumn.Add(groupSumColumn);
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public Object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }

    }
}
