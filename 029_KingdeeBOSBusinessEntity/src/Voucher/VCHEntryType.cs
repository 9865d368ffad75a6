/*
 * Typed view over a DynamicObject for a voucher entry type record. It exposes the record's Id, its
 * number under FNumber and its localized name under FName, plus a child collection of
 * VCHEntryTypeEntry rows that is wrapped on first access.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Voucher
{
    /// <summary>
    /// 系统单据选单设置  类型定义
    /// </summary>
    public class VCHEntryType : DynamicObjectView
    {
        /// <summary>
        /// Implicit conversion that wraps the given object in a new view each time.
        /// </summary>
        public static implicit operator VCHEntryType(DynamicObject obj)
        {
            return new VCHEntryType(obj);
        }

        public VCHEntryType(DynamicObject obj)
            : base(obj)
        {
        }
        /// <summary>
        /// ID
        /// </summary>
        public string Id
        {
            get { return this.DataEntity["Id"].ToString(); }
            set { this.DataEntity["Id"] = value; }
        }
        /// <summary>
		///  编码
		///</summary>
        public string Number
        {
            get
            {
                return this.DataEntity["FNumber"].ToString();
            }
            set
            {
                this.DataEntity["FNumber"] = value;
            }
        }

        /// <summary>
        /// 表单名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                // Uses as, so a stored value of another type comes back as null instead of
                // throwing.
                return this.DataEntity["FName"] as LocaleValue;
            }
            set
            {
                this.DataEntity["FName"] = value;
            }
        }
        /// <summary>
        /// 序时簿自定义列(暂未使用)
        /// </summary>
        private DynamicObjectViewCollection<VCHEntryTypeEntry> _items;

        /// <summary>
        /// 序时簿自定义列(暂未使用)
        /// </summary>
        public DynamicObjectViewCollection<VCHEntryTypeEntry> VchEntryTypeEntry
        {
            get
            {
                // The collection wrapper is built once per view and then reused, so later gets
                // return the same instance over the entity's VchEntryTypeEntry collection.
                if (_items == null)
                {
                    _items = new DynamicObjectViewCollection<VCHEntryTypeEntry>(DataEntity["VchEntryTypeEntry"] as DynamicObjectCollection);
                }
                return _items;
            }
        }
    }
}
