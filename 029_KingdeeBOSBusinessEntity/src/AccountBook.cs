/*
 * Presents an account book record held in a DynamicObject as typed properties. Each getter and
 * setter reads or writes one named entry of the wrapped DataEntity, so the view keeps no state of
 * its own and every change goes straight to the underlying object.
 */
using System;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity {
    public class AccountBook : DynamicObjectView {
        public AccountBook(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Lets a DynamicObject be assigned where an AccountBook is expected. A null object gives a
        /// null view rather than a view over nothing.
        /// </summary>
        public static implicit operator AccountBook(DynamicObject obj) {
            if(obj == null)
                return null;
            return new AccountBook(obj);
        }

        public long AccountBookId {
            get {
                // Convert.ToInt64 turns a missing (null) Id into 0 and a numeric string such as
                // "42" into 42.
                return Convert.ToInt64(DataEntity["Id"]);
            }
            set {
                DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 编码
        /// </summary>
        public string Number {
            get {
                // A null entry reads as an empty string, so this getter never returns null.
                return this.DataEntity["Number"] != null ? this.DataEntity["Number"].ToString() : string.Empty; }
            set { this.DataEntity["Number"] = value; }
        }

        /// <summary>
        /// 账簿名称
        /// </summary>
        public LocaleValue Name {
            get {
                // This is a direct cast: null stays null, but a stored value of another type
                // throws InvalidCastException.
                return (LocaleValue)this.DataEntity["Name"]; }
            set {
                this.DataEntity["Name"] = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description {
            get {
                return (LocaleValue)this.DataEntity["Description"]; }
            set { this.DataEntity["Description"] = value; }
        }

        /// <summary>
        /// 核算组织ID
        /// </summary>
        public long AccountOrgID_Id {
            get {
                // AccountOrgID_Id and AccountOrgID below are separate entries, and setting one
                // does not change the other.
                return Convert.ToInt64(this.DataEntity["AccountOrgID_Id"]);}
            set { this.DataEntity["AccountOrgID_Id"] = value; }
        }

        /// <summary>
        /// 核算组织ID
        /// </summary>
        public long AccountOrgID {
            get {
                return Convert.ToInt64(this.DataEntity["AccountOrgID"]); }
            set { this.DataEntity["AccountOrgID"] = value; }
        }

        /// <summary>
        /// 账簿表ID
        /// </summary>
        public long AccountTableID {
            // The backing key is "AccountTable_Id", not the property name.
            get { return Convert.ToInt64(this.DataEntity["AccountTable_Id"]); }
            set { this.DataEntity["AccountTable_Id"] = value; }
        }

        /// <summary>
        /// 期初
        /// </summary>
        public DateTime BegDate {
            // A null entry converts to DateTime.MinValue rather than failing.
            get { return Convert.ToDateTime(this.DataEntity["BegDate"]); }
            set { this.DataEntity["BegDate"] = value; }
        }

        /// <summary>
        /// 期末
        /// </summary>
        public DateTime EndDate {
            get { return Convert.ToDateTime(this.DataEntity["EndDate"]); }
            set { this.DataEntity["EndDate"] = value; }
        }

        /// <summary>
        /// 账簿类型
        /// </summary>
        public string BookType {
            get { return this.DataEntity["BookType"].ToString(); }
            set { this.DataEntity["BookType"] = value; }
        }
    }
}
