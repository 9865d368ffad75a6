using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Objects.BillUserParameter
{
    /// <summary>
    /// Typed view over one row of the list summary-field entry (ListSummaryFieldEntity).
    /// </summary>
    [Serializable]
    public class SummaryFieldEntry : DynamicObjectView
    {
        public static implicit operator SummaryFieldEntry(DynamicObject obj)
        {
            return new SummaryFieldEntry(obj);
        }

        public SummaryFieldEntry(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// 列标识
        /// </summary>
        public string FieldKey
        {
            get { return this.DataEntity["FieldKey"] != null ? this.DataEntity["FieldKey"].ToString() : ""; }
            set { this.DataEntity["FieldKey"] = value; }
        }
    }
}
