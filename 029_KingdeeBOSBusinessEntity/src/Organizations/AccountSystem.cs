/*
 * Wraps a loosely typed DynamicObject record of an accounting system in typed properties over
 * three levels: the system, its entry rows for each main accounting organization, and detail rows
 * for the sub-organizations under each entry. Every property reads or writes a named field of the
 * wrapped DataEntity and converts the value on the way. The two child collections are built on
 * first access from nested DynamicObjectCollection fields and then cached on the wrapper instance.
 * The implicit operators let a DynamicObject be assigned directly to any of the three types, and
 * they map null to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 会计体系
    /// </summary>
    public class AccountSystem : DynamicObjectView
    {
        /// <summary>
        /// Cache for AccountSystemEntrys. Once built, it is returned as is, so later replacing the
        /// "AcctSysEntry" field on DataEntity is not picked up by this wrapper.
        /// </summary>
        private DynamicObjectViewCollection<AccountSystemEntry> _items;

        public AccountSystem(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Lets code assign a DynamicObject where an AccountSystem is expected, and a null object
        /// yields a null wrapper instead of a wrapper around null.
        /// </summary>
        public static implicit operator AccountSystem(DynamicObject obj)
        {
            return obj == null ? null : new AccountSystem(obj);
        }

        /// <summary>
        /// 主键
        /// </summary>
        public long Id
        {
            get
            {
                // Convert.ToInt64 turns a null field into 0 and accepts any convertible numeric or
                // string value, for example the string "42" gives 42.
                return Convert.ToInt64(this.DataEntity["Id"]);
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string Number 
        {
            get
            {
                // Unlike DocumentStatus, this calls ToString directly, so a null "Number" field
                // throws NullReferenceException.
                return this.DataEntity["Number"].ToString();
            }
            set
            {
                this.DataEntity["Number"] = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name 
        {
            get
            {
                return (LocaleValue)this.DataEntity["Name"];
            }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)this.DataEntity["Description"];
            }
            set
            {
                this.DataEntity["Description"] = value;
            }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        public string DocumentStatus
        {
            get
            {
                // A missing status reads as an empty string rather than null, so callers can
                // compare it without a null check.
                return this.DataEntity["DocumentStatus"] != null ? this.DataEntity["DocumentStatus"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["DocumentStatus"] = value;
            }
        }

        /// <summary>
        /// 所有指定使用会计体系启用的组织
        /// </summary>
        public DynamicObjectViewCollection<AccountSystemEntry> AccountSystemEntrys 
        {
            get
            {
                // The view collection is created only on the first read. If "AcctSysEntry" is
                // absent or is not a DynamicObjectCollection, the `as` cast passes null to the
                // constructor.
                if (_items == null)
                {
                    _items = new DynamicObjectViewCollection<AccountSystemEntry>(this.DataEntity["AcctSysEntry"] as DynamicObjectCollection);
                }
                return this._items;
            }
        }
    }

    /// <summary>
    /// 会计体系的所属组织集合
    /// </summary>
    public class AccountSystemEntry : DynamicObjectView
    {
        /// <summary>
        /// Separate cache from the one in AccountSystem. It holds this entry's detail rows from
        /// "ORG_ACCTSYSDETAIL" and is built once on first access.
        /// </summary>
        private DynamicObjectViewCollection<AccountSystemDetail> _items;

        public AccountSystemEntry(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AccountSystemEntry(DynamicObject obj)
        {
            return obj == null ? null : new AccountSystemEntry(obj);
        }

        /// <summary>
        /// 会计主体
        /// </summary>
        public long MainOrgId
        {
            get
            {
                return Convert.ToInt64(this.DataEntity["MAINORGID_Id"]);
            }
            set
            {
                this.DataEntity["MAINORGID_Id"] = value;
            }
        }

        /// <summary>
        /// 会计主体名称
        /// </summary>
        public LocaleValue MainOrgName
        {
            get
            {
                // Follows the referenced organization object rather than the id field, so it
                // throws if "MAINORGID" is null or not a DynamicObject. The name is null if that
                // object's "Name" is not a LocaleValue.
                return (this.DataEntity["MAINORGID"] as DynamicObject)["Name"] as LocaleValue;
            }
            set
            {
                this.DataEntity["MAINORGID"] = value;
            }
        }

        /// <summary>
        /// 账簿类型
        /// </summary>
        public short AccountType
        {
            get
            {
                // Convert.ToInt16 gives 0 for a null field and throws OverflowException for values
                // outside the short range, such as 40000.
                return Convert.ToInt16(this.DataEntity["ACOUNTTYPE"]);
            }
            set
            {
                this.DataEntity["ACOUNTTYPE"] = value;
            }
        }

        /// <summary>
        /// 核算方案ID
        /// </summary>
        public List<string> AppAcctPolicyId
        {
            get
            {
                // Never returns null. A missing or empty APPACCTPOLICY collection yields a new
                // empty list, and otherwise there is one string per row in row order.
                List<string> list = null;
                if (this.AppAcctPolicy != null && this.AppAcctPolicy.Count > 0)
                {
                    // Example: two rows whose APPACCTPOLICY_Id values are 1001 and 1002 give
                    // ["1001", "1002"]. A row with a null id throws on ToString.
                    list = AppAcctPolicy.Select(p => p["APPACCTPOLICY_Id"].ToString()).ToList();
                }

                if (list == null)
                {
                    list = new List<string>();
                }

                return list;
            }
        }

        /// <summary>
        /// Raw policy rows that AppAcctPolicyId projects. The setter replaces the whole collection
        /// field, and the next read of AppAcctPolicyId reflects it because that list is rebuilt on
        /// every read.
        /// </summary>
        public DynamicObjectCollection AppAcctPolicy
        {
            get
            {
                return this.DataEntity["APPACCTPOLICY"] as DynamicObjectCollection;
            }
            set
            {
                this.DataEntity["APPACCTPOLICY"] = value;
            }
        }

        /// <summary>
        /// 默认核算方案ID
        /// </summary>
        public long DefAcctPolicyId
        {
            get
            {
                // Reads the id field "DefAcctPolicy_Id" only, and a null value gives 0.
                return Convert.ToInt64(this.DataEntity["DefAcctPolicy_Id"]);
            }
            set
            {
                this.DataEntity["DefAcctPolicy_Id"] = value;
            }
        }

        /// <summary>
        /// 账簿类型ID
        /// </summary>
        public long AccountCLId
        {
            get
            {
                // Backed by the field "FACCTCLDID_Id", and a null value gives 0.
                return Convert.ToInt64(this.DataEntity["FACCTCLDID_Id"]);
            }
            set
            {
                this.DataEntity["FACCTCLDID_Id"] = value;
            }
        }

        /// <summary>
        /// 全局说明
        /// </summary>
        public LocaleValue AcctDescription
        {
            get
            {
                return (LocaleValue)this.DataEntity["AcctDescription"];
            }
            set
            {
                this.DataEntity["AcctDescription"] = value;
            }
        }

        /// <summary>
        /// 会计核算体系的所属组织明细
        /// </summary>
        public DynamicObjectViewCollection<AccountSystemDetail> AccountSystemDetails
        {
            get
            {
                // Built once from "ORG_ACCTSYSDETAIL". A missing field passes null to the
                // collection constructor.
                if (_items == null)
                {
                    _items = new DynamicObjectViewCollection<AccountSystemDetail>(this.DataEntity["ORG_ACCTSYSDETAIL"] as DynamicObjectCollection);
                }
                return this._items;
            }
        }
    }

    /// <summary>
    /// 会计体系的所属组织明细集合
    /// </summary>
    public class AccountSystemDetail : DynamicObjectView
    {
        public AccountSystemDetail(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AccountSystemDetail(DynamicObject obj)
        {
            return obj == null ? null : new AccountSystemDetail(obj);
        }

        /// <summary>
        /// 会计主体ID
        /// </summary>
        public long SubOrgId
        {
            get
            {
                return Convert.ToInt64(this.DataEntity["SUBORGID_Id"]);
            }
            set
            {
                this.DataEntity["SUBORGID_Id"] = value;
            }
        }

        /// <summary>
        /// 会计主体名称
        /// </summary>
        public LocaleValue SubOrgName
        {
            get
            {
                // Reads the name from the referenced sub-organization object, so it throws when
                // "SUBORGID" is null or not a DynamicObject.
                return (this.DataEntity["SUBORGID"] as DynamicObject)["Name"] as LocaleValue;
            }
            // Writes the name into the referenced "SUBORGID" object instead of a field on this
            // row, and it throws if that reference is missing.
            set
            {
                (this.DataEntity["SUBORGID"] as DynamicObject)["Name"] = value;
            }
        }

        /// <summary>
        /// 投资比列
        /// </summary>
        public decimal InvestRate
        {
            get
            {
                // Convert.ToDecimal gives 0 for a null field, and a rate stored as the string
                // "0.35" reads as 0.35m.
                return Convert.ToDecimal(this.DataEntity["InvestRate"]);
            }
            set
            {
                this.DataEntity["InvestRate"] = value;
            }
        }

        /// <summary>
        /// 主体描述
        /// </summary>
        public LocaleValue SubDescription
        {
            get
            {
                return (LocaleValue)this.DataEntity["SUBDESCRIPTION"];
            }
            set
            {
                this.DataEntity["SUBDESCRIPTION"] = value;
            }
        }
    }
}
