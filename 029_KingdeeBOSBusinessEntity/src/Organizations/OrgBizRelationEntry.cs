/*
 * Gives typed access to one organization-relation row held in a DynamicObject. Each property reads
 * or writes a fixed key of the wrapped DataEntity, and an implicit conversion lets a DynamicObject
 * be used wherever an entry is expected.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 组织协同关系明细
    /// </summary>
    [Serializable]
    public class OrgBizRelationEntry : DynamicObjectView
    {
        public OrgBizRelationEntry(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator OrgBizRelationEntry(DynamicObject obj)
        {
            // A null DynamicObject converts to a null entry, not to a wrapper around null.
            return obj == null ? null : new OrgBizRelationEntry(obj);
        }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId
        {
            get
            {
                // Convert.ToInt64 returns 0 for a null value, so an unset organization reads as 0.
                return Convert.ToInt64(this.DataEntity["OrgId_Id"]);
            }
            set
            {
                this.DataEntity["OrgId_Id"] = value;
            }
        }

        /// <summary>
        /// 关系组织ID
        /// </summary>
        public long RelationOrgId
        {
            get
            {
                // This reads RelationOrgId_Id, and a missing value gives 0, just as with OrgId.
                return Convert.ToInt64(this.DataEntity["RelationOrgId_Id"]);
            }
            set
            {
                this.DataEntity["RelationOrgId_Id"] = value;
            }
        }

        /// <summary>
        /// 默认
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // The null check makes an unset flag read false. Any other value goes through
                // Convert.ToBoolean, which throws for text other than True or False.
                return this.DataEntity["IsDefault"] != null && Convert.ToBoolean(this.DataEntity["IsDefault"]);
            }
            set
            {
                this.DataEntity["IsDefault"] = value;
            }
        }

        /// <summary>
        /// 默认结算组织
        /// </summary>
        public bool IsDefaultSOrg
        {
            get
            {
                // The default-settlement flag follows the same rule, so null reads as false.
                return this.DataEntity["IsDefaultSOrg"] != null && Convert.ToBoolean(this.DataEntity["IsDefaultSOrg"]);
            }
            set
            {
                this.DataEntity["IsDefaultSOrg"] = value;
            }
        }
    }
}
