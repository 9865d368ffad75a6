/*
 * Wraps an inter-organization business relation record, held as a DynamicObject, in typed
 * properties. The record has an id and a relation type id, and its entry rows are built once from
 * "OrgBizRelationEntry" and cached. Null converts to null through the implicit operator.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 组织协同关系
    /// </summary>
    public class OrgBizRelation : DynamicObjectView
    {
        private DynamicObjectViewCollection<OrgBizRelationEntry> _items;

        public OrgBizRelation(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator OrgBizRelation(DynamicObject obj)
        {
            return obj == null ? null : new OrgBizRelation(obj);
        }

        #region "Base"

        /// <summary>
        /// 主键
        /// </summary>
        public long Id
        {
            get
            {
                // Convert.ToInt64 gives 0 for a null "Id" field.
                return Convert.ToInt64(this.DataEntity["Id"]);
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 组织间关系类型ID
        /// </summary>
        public string BRTypeId
        {
            get
            {
                // ToString throws NullReferenceException when "BRTypeId_Id" is null.
                return this.DataEntity["BRTypeId_Id"].ToString();
            }
            set
            {
                this.DataEntity["BRTypeId_Id"] = value;
            }
        }

        /// <summary>
        /// 组织间关系明细
        /// </summary>
        public DynamicObjectViewCollection<OrgBizRelationEntry> OrgBizRelationEntrys
        {
            get
            {
                if (_items == null)
                {
                    // Built on the first read only. If the field is missing or not a
                    // DynamicObjectCollection, null is passed to the constructor.
                    _items = new DynamicObjectViewCollection<OrgBizRelationEntry>(this.DataEntity["OrgBizRelationEntry"] as DynamicObjectCollection);
                }
                return this._items;
            }
        }

        #endregion
    }
}
