/*
 * Wraps an organization's DynamicObject so that callers use typed properties instead of string
 * keys. Every getter reads and every setter writes the wrapped DataEntity directly, so changes
 * appear in the underlying object at once, and the implicit conversion maps a null object to null.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 组织（ORG_Organizations 的数据包视图）
    /// </summary>
    [Serializable]
    public class Organization : DynamicObjectView
    {
        public Organization(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator Organization(DynamicObject obj)
        {
            return obj == null ? null : new Organization(obj);
        }

        /// <summary>
        /// 组织内码
        /// </summary>
        public long Id
        {
            get
            {
                // Convert.ToInt64 yields 0 when the Id value is null.
                return Convert.ToInt64(this.DataEntity["Id"]);
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                // The as cast returns null when the value is missing or is not a LocaleValue,
                // instead of throwing.
                return this.DataEntity["Name"] as LocaleValue;
            }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }

        /// <summary>
        /// 组织职能，逗号分隔的职能内码，如 "101,103"
        /// </summary>
        public string OrgFunctions
        {
            get
            {
                // Convert.ToString gives an empty string for null, so the text properties never
                // return null. OrgFunctions.ToList(",") splits the value into its function ids.
                return Convert.ToString(this.DataEntity["OrgFunctions"]);
            }
            set
            {
                this.DataEntity["OrgFunctions"] = value;
            }
        }

        /// <summary>
        /// 核算组织类型
        /// </summary>
        public string AcctOrgType
        {
            get
            {
                return Convert.ToString(this.DataEntity["AcctOrgType"]);
            }
            set
            {
                this.DataEntity["AcctOrgType"] = value;
            }
        }

        /// <summary>
        /// 数据状态
        /// </summary>
        public string DocumentStatus
        {
            get
            {
                // DocumentStatus and ForbidStatus come back as raw code text, and no mapping to
                // display names is done here.
                return Convert.ToString(this.DataEntity["DocumentStatus"]);
            }
            set
            {
                this.DataEntity["DocumentStatus"] = value;
            }
        }

        /// <summary>
        /// 禁用状态
        /// </summary>
        public string ForbidStatus
        {
            get
            {
                return Convert.ToString(this.DataEntity["ForbidStatus"]);
            }
            set
            {
                this.DataEntity["ForbidStatus"] = value;
            }
        }

        /// <summary>
        /// 是否业务组织
        /// </summary>
        public bool IsBusinessOrg
        {
            get
            {
                // A null flag reads as false and never reaches Convert.ToBoolean.
                return this.DataEntity["IsBusinessOrg"] != null && Convert.ToBoolean(this.DataEntity["IsBusinessOrg"]);
            }
            set
            {
                this.DataEntity["IsBusinessOrg"] = value;
            }
        }
    }
}
