/*
 * Wraps a bill or base-data DynamicObject to get and set its Id and status code as Int64. The
 * implicit conversion chooses the status property name that StateCode then uses for both reads and
 * writes.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.Base
{
    /// <summary>
    /// 业务单据 、基础资料 状态视图
    /// </summary>
    public class BizStateRowView : DynamicObjectView
    {
        private string StatusField = string.Empty;
        public BizStateRowView(DynamicObject obj) : base(obj) { }
        public BizStateRowView(DynamicObject obj,string statuFieldName) : base(obj) { StatusField = statuFieldName; }

        /// <summary>
        /// A non-null "Status" value leaves StatusField empty so "Status" is used; a null one
        /// switches to "FStatus".
        /// </summary>
        public static implicit operator BizStateRowView(DynamicObject obj)
        {
            if (obj["Status"] != null)
            {
                return new BizStateRowView(obj);
            }
            return new BizStateRowView(obj,"FStatus");
        }

        /// <summary>
        /// The entry primary key value.
        /// </summary>
        public Int64 EntryPrimaryKeyValue
        {
            get
            {
                object obj = this.DataEntity["Id"];
                // A null Id reads as 0 instead of failing the conversion.
                if (obj != null)
                    return Convert.ToInt64(obj);
                else return 0;
            }

            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// The BOS processing state of the entry object.
        /// </summary>
        public Int64 StateCode
        {
            get
            {
                // An empty StatusField falls back to "Status"; a null value reads as 0, while
                // non-numeric text makes Convert.ToInt64 throw.
                object obj = string.IsNullOrEmpty(StatusField)?this.DataEntity["Status"]:this.DataEntity[StatusField];
                if (obj != null)
                    return Convert.ToInt64(obj);
                else return 0;
            }

            set
            {
                // The getter's empty-name rule applies here too, so a value set here reads back
                // from the same property.
                if (string.IsNullOrEmpty(StatusField))
                {
                    this.DataEntity["Status"] = value;
                }
                else
                {
                    this.DataEntity[StatusField] = value;
                }
            }
        }
    }
}
