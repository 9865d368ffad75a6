/*
 * Three serializable data entities form a tree of attachment menu locks. An
 * AttachmentMenuControlInfo names a control field and holds ControlStatusItem records. Each of
 * those is tied to one value of that field and holds menu locks for the list and for the bill form
 * as LockedMenu records. Each of the three classes gives itself a GUID identifier on first read if
 * none was set.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 附件菜单的锁住列表
    /// </summary>
    [DataEntityType()]
    [Serializable]
    public class AttachmentMenuControlInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AttachmentMenuControlInfo() { }

        /// <summary>
        /// 标识
        /// </summary>
        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // Generates a GUID only when the stored id is null or empty, then keeps it, so
                // repeated reads return the same value; assigning null or an empty string makes
                // the next read generate a new one.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// 控制字段
        /// </summary>
        [SimpleProperty()]
        public string ControlField
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty list, so reads never see null unless null is assigned through the
        /// setter.
        /// </summary>
        private List<ControlStatusItem> _controlStatusItem = new List<ControlStatusItem>();
        /// <summary>
        /// 控制状态集合
        /// </summary>
        [CollectionProperty()]
        public List<ControlStatusItem> ControlStatusItems
        {
            get { return _controlStatusItem; }
            set { _controlStatusItem = value; }
        }

        protected string id;
    }

    /// <summary>
    /// 每一个控制状态一条记录，根据控制字段的值进行匹配出对应的此条记录，如果没有找到对应的记录，将默认新增和修改的状态
    /// </summary>
    [DataEntityType()]
    [Serializable]
    public class ControlStatusItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlStatusItem() { }
        /// <summary>
        /// 标识
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // Same lazy GUID rule as AttachmentMenuControlInfo.Id, but this property is
                // virtual, so a subclass may replace it.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        /// <summary>
        /// 控制字段的值
        /// </summary>
        [SimpleProperty()]
        public string StatusValue
        {
            get;
            set;
        }

        /// <summary>
        /// 列表菜单列表
        /// </summary>
        [CollectionProperty()]
        public List<LockedMenu> LockedListMenuItem
        {
            // Has no initializer, so unlike ControlStatusItems this list is null until assigned;
            // the same holds for LockedBillMenuItem.
            get;
            set;
        }


        /// <summary>
        /// 单据表单菜单列表
        /// </summary>
        [CollectionProperty()]
        public List<LockedMenu> LockedBillMenuItem
        {
            get;
            set;
        }

        protected string id;
    }

    /// <summary>
    /// 附件的菜单控制
    /// </summary>
    [DataEntityType()]
    [Serializable]
    public class LockedMenu
    {
        public LockedMenu()
        {
            // A new lock starts locked and stays so unless IsLocked is later set to false.
            IsLocked = true;
        }
        /// <summary>
        /// 标识
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        /// <summary>
        /// 菜单的key
        /// </summary>
        [SimpleProperty()]
        public string MenuKey
        {
            get;
            set;
        }

        /// <summary>
        /// 菜单的显示名称，应该是多语言的
        /// </summary>
        [SimpleProperty()]
        public string MenuName
        {
            get;
            set;
        }
        /// <summary>
        /// 是否锁住菜单
        /// </summary>
        [SimpleProperty()]
        public bool IsLocked
        {
            get;
            set;
        }

        protected string id;
    }
}
