/*
 * Wraps a DynamicObject as one row of bill summary settings: a field key and name with a flag for
 * whether that field is summed. It converts implicitly from DynamicObject, and its explicit
 * IComparable implementation sorts rows by field key and then by the flag.
 */
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.Core.Objects.BillUserParameter
{
    [Serializable]
    public class BillSummaryFieldEntry : DynamicObjectView, IComparable<BillSummaryFieldEntry>
    {
        /// <summary>
        /// Each conversion creates a new view over obj.
        /// </summary>
        public static implicit operator BillSummaryFieldEntry(DynamicObject obj)
        {
            return new BillSummaryFieldEntry(obj);
        }

        public BillSummaryFieldEntry(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Id
        /// </summary>
        public string Id
        {
            // Missing Id and BillFieldKey values read as empty strings, not null, which lets
            // CompareTo call BillFieldKey.CompareTo on this side without a null check.
            get { return this.DataEntity["Id"] != null ? this.DataEntity["Id"].ToString() : ""; }
            set { this.DataEntity["Id"] = value; }
        }

        /// <summary>
        /// 单据字段Key
        /// </summary>
        public string BillFieldKey
        {
            get { return this.DataEntity["BillFieldKey"] != null ? this.DataEntity["BillFieldKey"].ToString() : ""; }
            set { this.DataEntity["BillFieldKey"] = value; }
        }

        /// <summary>
        /// 单据字段名称
        /// </summary>
        public string BillFieldText
        {
            get { return this.DataEntity["BillFieldText"] as string; }
            set { this.DataEntity["BillFieldText"] = value; }
        }

        /// <summary>
        /// 是否按此字段合计
        /// </summary>
        public bool BillIsSum
        {
            // Null reads as false; any other value goes through Convert.ToBoolean.
            get { return this.DataEntity["BillIsSum"] != null ? Convert.ToBoolean(this.DataEntity["BillIsSum"]) : false; }
            set { this.DataEntity["BillIsSum"] = value; }
        }

        /// <summary>
        /// Orders by the field key first; BillIsSum decides only when the keys are equal.
        /// </summary>
        int IComparable<BillSummaryFieldEntry>.CompareTo(BillSummaryFieldEntry other)
        {
            // string.CompareTo is culture-sensitive. For equal keys false sorts before true, so
            // two rows keyed FQty with BillIsSum true and false end up ordered false, true. This
            // is reached only through IComparable<BillSummaryFieldEntry>, and other must not be
            // null.
            int result = this.BillFieldKey.CompareTo(other.BillFieldKey);
            return result != 0 ? result : this.BillIsSum.CompareTo(other.BillIsSum);
        }
    }

}
