/*
 * Typed view over one child row of a voucher entry type. It holds the row's Id, its source bill as
 * a DynamicObject, and a localized bill name and factors, each read and written by key on the
 * wrapped DynamicObject.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Voucher
{
    /// <summary>
    /// 根据业务单据生成凭证  类型定义
    /// </summary>
    public class VCHEntryTypeEntry : DynamicObjectView
    {
        /// <summary>
        /// Wraps the object in a new view on each implicit conversion.
        /// </summary>
        public static implicit operator VCHEntryTypeEntry(DynamicObject obj)
        {
            return new VCHEntryTypeEntry(obj);
        }

        public VCHEntryTypeEntry(DynamicObject obj)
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
        public DynamicObject SourceBill
        {
            get
            {
                // Returns null when the stored value is absent or is not a DynamicObject, because
                // as does not throw.
                return this.DataEntity["SourceBill"] as DynamicObject;
            }
            set
            {
                this.DataEntity["SourceBill"] = value;
            }
        }
        public LocaleValue SourceBillName
        {
            get
            {
                return this.DataEntity["SourceBillName"] as LocaleValue;
            }
            set
            {
                this.DataEntity["SourceBillName"] = value;
            }
        }
        public string Factors
        {
            get
            {
                return this.DataEntity["Factors"] as LocaleValue;
            }
            set
            {
                this.DataEntity["Factors"] = value;
            }
        }
    }
}
