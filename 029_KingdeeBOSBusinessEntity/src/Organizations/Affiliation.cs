/*
 * Wraps an organization relationship record, held as a DynamicObject, in typed properties. The
 * record has one administrative root organization and entry rows that each pair an organization
 * with its parent. Id and reference reads go straight to named DataEntity fields. Organization
 * references are converted to Organization wrappers on every read, and the entry collection is
 * built once and cached. The reference setters on each entry ignore null, so a link can be
 * replaced but not cleared through them.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 组织关系
    /// </summary>
    public class Affiliation : DynamicObjectView
    {
        /// <summary>
        /// Cache for AffiliationEntrys. It is built from the "AffiliationEntry" field on first
        /// access and reused afterwards.
        /// </summary>
        private DynamicObjectViewCollection<AffiliationEntry> _items;

        public Affiliation(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Maps a null DynamicObject to a null Affiliation, so assigning a missing record does not
        /// produce an empty wrapper.
        /// </summary>
        public static implicit operator Affiliation(DynamicObject obj)
        {
            return obj == null ? null : new Affiliation(obj);
        }

        #region "Base"

        /// <summary>
        /// 主键
        /// </summary>
        public long Id
        {
            get
            {
                return Convert.ToInt64(this.DataEntity["Id"]);
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 所属行政组织ID
        /// </summary>
        public long RootOrgId
        {
            get
            {
                // Read-only view of the "RootOrg_Id" field. A null value gives 0, which is
                // indistinguishable here from a real id of 0.
                return Convert.ToInt64(this.DataEntity["RootOrg_Id"]);
            }
        }

        /// <summary>
        /// 所属行政组织
        /// </summary>
        public Organization RootOrg
        {
            // The intermediate cast to DynamicObject lets the user-defined conversion to
            // Organization run. A non-DynamicObject value throws InvalidCastException.
            get { return (Organization)(DynamicObject)this.DataEntity["RootOrg"]; }
        }
        #endregion

        #region "Entity"

        /// <summary>
        /// 组织关系分录
        /// </summary>
        public DynamicObjectViewCollection<AffiliationEntry> AffiliationEntrys
        {
            get
            {
                // The collection is created on first read from "AffiliationEntry" and returned
                // unchanged afterwards.
                if (_items == null)
                {
                    _items = new DynamicObjectViewCollection<AffiliationEntry>(this.DataEntity["AffiliationEntry"] as DynamicObjectCollection);
                }
                return this._items;
            }
        }
        #endregion
    }

    /// <summary>
    /// 组织关系分录
    /// </summary>
    public class AffiliationEntry : DynamicObjectView
    {
        public AffiliationEntry(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AffiliationEntry(DynamicObject obj)
        {
            return obj == null ? null : new AffiliationEntry(obj);
        }

        /// <summary>
        /// 上级组织ID
        /// </summary>
        public long ParentOrgId
        {
            get
            {
                // Reads only the id field "ParentOrg_Id". The ParentOrg setter writes the
                // reference field "ParentOrg" and leaves this id field as it is.
                return Convert.ToInt64(this.DataEntity["ParentOrg_Id"]);
            }
            set
            {
                this.DataEntity["ParentOrg_Id"] = value;
            }
        }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId
        {
            get
            {
                return Convert.ToInt64(this.DataEntity["Org_Id"]);
            }
            set
            {
                this.DataEntity["Org_Id"] = value;
            }
        }

        /// <summary>
        /// 上级组织
        /// </summary>
        public Organization ParentOrg
        {
            // Converts the stored DynamicObject through the Organization conversion operator each
            // time it is read, so every read returns a new wrapper.
            get { return (Organization)(DynamicObject)this.DataEntity["ParentOrg"]; }
            set
            {
                // A null assignment is ignored and the existing parent reference is kept.
                if (value == null)
                {
                    return;
                }
                // Stores the wrapped DynamicObject, not the Organization wrapper, so the field
                // keeps the same type that the getter expects to cast.
                this.DataEntity["ParentOrg"] = value.DataEntity;
            }
        }

        /// <summary>
        /// 组织
        /// </summary>
        public Organization Org
        {
            // Same pattern as ParentOrg: a null assignment is ignored, and only the "Org"
            // reference field is written, not "Org_Id".
            get { return (Organization)(DynamicObject)this.DataEntity["Org"]; }
            set
            {
                if (value == null)
                {
                    return;
                }
                this.DataEntity["Org"] = value.DataEntity;
            }
        }
    }
}
