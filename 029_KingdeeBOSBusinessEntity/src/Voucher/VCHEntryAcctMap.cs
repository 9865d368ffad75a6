/*
 * Wraps a DynamicObject as a typed view of one mapping row from a voucher entry to an account.
 * Each field is read and written by key through the base view's DataEntity indexer. Nothing is
 * cached, so every get reads the current stored value and every set writes straight through to the
 * wrapped object.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Voucher
{
    /// <summary>
    /// 分录科目映射  类型定义
    /// </summary>
    public class VCHEntryAcctMap : DynamicObjectView
    {
        /// <summary>
        /// Lets a DynamicObject be assigned where a VCHEntryAcctMap is expected; each conversion
        /// builds a new wrapper over the same object.
        /// </summary>
        public static implicit operator VCHEntryAcctMap(DynamicObject obj)
        {
            return new VCHEntryAcctMap(obj);
        }

        public VCHEntryAcctMap(DynamicObject obj)
            : base(obj)
        {
        }
        /// <summary>
        /// ID
        /// </summary>
        public string Id
        {
            get
            {
                // Calling ToString on the stored value means a null Id throws instead of returning
                // null; the other string getters here behave the same way.
                return this.DataEntity["Id"].ToString();
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 会计科目
        /// </summary>
        public string Account
        {
            get
            {
                return this.DataEntity["Account"].ToString();
            }
            set
            {
                this.DataEntity["Account"] = value;
            }
        }

        /// <summary>
        /// 核算要素
        /// </summary>
        public string AccountItem
        {
            // Getter and setter share the AccountItem key; the setter stores the string as given,
            // with no conversion.
            get { return this.DataEntity["AccountItem"].ToString(); }
            set { this.DataEntity["AccountItem"] = value; }
        }

        /// <summary>
        /// 借贷方向
        /// </summary>
        public int DCDirctory { get { return (int)this.DataEntity["DCDirctory"]; } set { this.DataEntity["DCDirctory"] = value; } }

        /// <summary>
        /// 金额
        /// </summary>
        public string AmountFor { get { return this.DataEntity["AmountFor"].ToString(); } set { this.DataEntity["AmountFor"] = value; } }

        /// <summary>
        /// 数量
        /// </summary>
        public string Qty { get { return this.DataEntity["Qty"].ToString(); } set { this.DataEntity["Qty"] = value; } }

        /// <summary>
        /// 单价
        /// </summary>
        public string Price { get { return this.DataEntity["Price"].ToString(); } set { this.DataEntity["Price"] = value; } }

        /// <summary>
        /// 条件
        /// </summary>
        public string ScopeFilter { get { return this.DataEntity["ScopeFilter"].ToString(); } set { this.DataEntity["ScopeFilter"] = value; } }
    }
}
