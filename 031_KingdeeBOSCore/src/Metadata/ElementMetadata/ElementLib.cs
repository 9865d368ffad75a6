/*
 * Wraps a control-library record held in a DynamicObject and exposes its entries as typed
 * properties, each read and written through a fixed key of the underlying DataEntity. Instances
 * come from the constructor or the implicit conversion from DynamicObject. The entry collection is
 * wrapped as a view of ElementLibEntry items, so the library and its entries share the same
 * dynamic data.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 控件库
    /// </summary>
    public class ElementLib : Kingdee.BOS.Orm.DataEntity.DynamicObjectView
    {
        #region 构造函数
        /// <summary>
        /// 控件库
        /// </summary>
        /// <param name="obj">动态数据实体类实例。</param>
        public ElementLib(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            : base(obj)
        {

        }
        /// <summary>
        /// 强制类型转换，将一个标准的DynamicObject对象强制转换为ElementLib。
        /// </summary>
        /// <param name="obj">动态数据实体类实例。</param>
        public static implicit operator ElementLib(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            // A null DynamicObject converts to a null ElementLib rather than to a wrapper around
            // null.
            if (obj == null)
            {
                return null;
            }
            return new ElementLib(obj);
        }
        #endregion

        #region 属性定义
        /// <summary>
        /// 控件ID
        /// </summary>
        public String Id
        {
            // Direct casts: a stored value of another type throws InvalidCastException here rather
            // than being converted.
            get { return (String)this.DataEntity["Id"]; }
            set { this.DataEntity["Id"] = (String)value; }
        }
        /// <summary>
        /// 控件名称
        /// </summary>
        public LocaleValue Name
        {
            get { return (LocaleValue)this.DataEntity["Name"]; }
            set { this.DataEntity["Name"] = (LocaleValue)value; }
        }
        /// <summary>
        /// 编号
        /// </summary>
        public String Number
        {
            get { return (String)this.DataEntity["Number"]; }
            set { this.DataEntity["Number"] = (String)value; }
        }
        private Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementLibEntry> _items;
        /// <summary>
        /// 控件库集合
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementLibEntry> ElementLibEntrys
        {
            get
            {
                // The view is built on first read and the same instance is returned on every later
                // read.
                if (_items == null)
                {
                    _items = new Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementLibEntry>((Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)(this.DataEntity["ElementLibEntry"]));
                }
                return _items;
            }
        }

        /// <summary>
        /// 功能域ID
        /// </summary>
        public Int32 DomainModelId
        {
            get
            {
                // Convert.ToInt32 turns a stored null into 0 and also accepts other numeric or
                // numeric-string values, unlike the direct casts used by the other properties.
                return Convert.ToInt32(this.DataEntity["DomainModel_Id"]);
            }
            set { this.DataEntity["DomainModel_Id"] = (Int32)value; }
        }
        #endregion
    }
}
