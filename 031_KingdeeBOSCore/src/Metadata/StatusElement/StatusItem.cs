/*
 * One status in a status set: its name, value, level and locking options, plus four lists naming
 * the fields and menu items that the status controls or makes uneditable. The lists start empty
 * and Id is created on first read, so a new item can be filled in without setting either. ToString
 * shows the localized name, and Clone hands copying to ObjectUtils.CreateCopy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 状态单项
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class StatusItem : IKingdeeProperty
    {
        /// <summary>
        /// Subclasses can read this directly, which skips the GUID generation in the Id getter.
        /// </summary>
        protected string id;
        public StatusItem()
        {
        }

        #region 属性

        /// <summary>
        /// All four lists start empty, so the getters return a list unless a setter has stored
        /// null.
        /// </summary>
        private List<FieldControlItem> _fieldControlItems = new List<FieldControlItem>();
        private List<FieldControlItem> _fieldUnEditItems = new List<FieldControlItem>();
        private List<MenuControlItem> _menuControlItems = new List<MenuControlItem>();
        private List<MenuControlItem> _menuUnEditItems = new List<MenuControlItem>();

        /// <summary>
        /// Id
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            // The first read with no id creates and keeps a new GUID, so later reads return the
            // same value. Setting null or an empty string makes the next read generate a new one.
            get
            {
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                }
                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// 状态名
        /// </summary>
        [SimpleProperty]
        public LocaleValue StatusName { get; set; }

        /// <summary>
        /// 状态值
        /// </summary>
        [SimpleProperty]
        public string StatusValue { get; set; }

        /// <summary>
        /// 级别（升序）
        /// </summary>
        [SimpleProperty]
        public int LevelId { get; set; }

        /// <summary>
        /// 锁定控制
        /// </summary>
        [SimpleProperty]
        public bool IsLockedControl { get; set; }

        /// <summary>
        /// 互斥专用
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int ControlType { get; set; }

        /// <summary>
        /// 操作员Key
        /// </summary>
        [SimpleProperty]
        public string OperationerKey { get; set; }

        /// <summary>
        /// 操作日期Key
        /// </summary>
        [SimpleProperty]
        public string OperationDateKey { get; set; }

        /// <summary>
        /// 动作后释放数据
        /// </summary>
        [SimpleProperty]
        public bool IsClearOperationKey { get; set; }
        /// <summary>
        /// 追加不可编辑
        /// </summary>
        [SimpleProperty]
        public bool IsExtendUnEdit { get; set; }

        /// <summary>
        /// 布局编辑集
        /// </summary>
        [CollectionProperty]
        public List<FieldControlItem> FieldControlItems
        {
            get
            {
                return _fieldControlItems;
            }
            set { _fieldControlItems = value; }
        }

        /// <summary>
        /// 布局不可用的编辑项
        /// </summary>

        [CollectionProperty]
        public List<FieldControlItem> FieldUnEditItems
        {
            get
            {
                return _fieldUnEditItems;
            }
            set
            {
                _fieldUnEditItems = value;
            }
        }

        /// <summary>
        /// 菜单编辑集
        /// </summary>
        [CollectionProperty]
        public List<MenuControlItem> MenuControlItems
        {
            get
            {
                return _menuControlItems;
            }
            set { _menuControlItems = value; }
        }

        /// <summary>
        /// 菜单不可用的编辑项
        /// </summary>
        [CollectionProperty]
        public List<MenuControlItem> MenuUnEditItems
        {
            get
            {
                return _menuUnEditItems;
            }
            set { _menuUnEditItems = value; }
        }

        /// <summary>
        /// 是否预置的状态集
        /// </summary>
        public bool IsKingdeeElement { get; set; }

        #endregion

        /// <summary>
        /// Goes through LocaleValue's explicit conversion to string, so the item prints as its
        /// status name.
        /// </summary>
        public override string ToString()
        {
            return (string)StatusName;
        }

        #region 克隆
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns> 克隆对象 </returns>
        public object Clone()
        {
            // Returns the copy typed as object, so callers cast it back to StatusItem.
            return ObjectUtils.CreateCopy(this);
        }
        #endregion
    }
}
