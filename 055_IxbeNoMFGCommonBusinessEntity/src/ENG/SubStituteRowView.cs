/*
 * Wraps a substitution-rule row held as a DynamicObject in typed properties for key-item flags,
 * the BOM child entry id, material and unit references, and quantities. An implicit conversion
 * lets a DynamicObject be passed wherever this view is expected. Properties read and write the
 * wrapped row directly. The material, unit and base-unit reference setters also fill a matching
 * "_Id" field: the object goes into one field, and its "Id" (or 0 for null) into the other.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    /// <summary>
    /// 替代规则行扩展视图
    /// </summary>
    [Obsolete("本视图已过期,请使用SubstitutionBillView代替!")]
    public class SubStituteRowView : DynamicObjectView
    {
        /// <summary>
        /// Hands the row to the base DynamicObjectView, whose DataEntity every property below reads
        /// and writes.
        /// </summary>
        public SubStituteRowView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// 隐式转换
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator SubStituteRowView(DynamicObject obj)
        {
            // Each conversion builds a new view around the given object.
            return new SubStituteRowView(obj);
        }

        #region 实体key

        /// <summary>
        /// 替代主件分录
        /// </summary>
        private const string EntityKey_MainItem = "FEntityMainItems";

        /// <summary>
        /// 替代件分录
        /// </summary>
        private const string EntityKey_SubItem = "FEntity";

        /// <summary>
        /// BOM子项分录
        /// </summary>
        private const string EntityKey_BomItem = "FEntityBomList";

        #region 实体字段

        /// <summary>
        /// 主件关键件
        /// </summary>
        private const string Orm_IsKeyItem = "IsKeyItem";
        /// <summary>
        /// 替代件关键件
        /// </summary>
        private const string Orm_SubIsKeyItem = "SubIsKeyItem";
        /// <summary>
        /// BOM子项内码
        /// </summary>
        private const string OrmFieldKey_BomChildEntryID = "BomChildEntryID";

        #endregion

        #endregion

        #region 主件关键件

        /// <summary>
        /// 主件关键件；0-非关键件，1-是关键件
        /// </summary>
        public int IsKeyItem
        {
            get
            {
                // There is no explicit null check here. Convert.ToInt32 on a null object returns
                // 0, so an unset flag reads as non-key (0), and 1 marks a key item.
                return Convert.ToInt32(this.DataEntity[Orm_IsKeyItem]);
            }
            set
            {
                this.DataEntity[Orm_IsKeyItem] = value;
            }
        }

        /// <summary>
        /// 替代件关键件；0-非关键件，1-是关键件
        /// </summary>
        public int IsSubKeyItem
        {
            get
            {
                return Convert.ToInt32(this.DataEntity[Orm_SubIsKeyItem]);
            }
            set
            {
                this.DataEntity[Orm_SubIsKeyItem] = value;
            }
        }

        #endregion

        #region BOM子项明细

        /// <summary>
        /// BOM子项内码
        /// </summary>
        public long BomChildEntryID
        {
            // Convert.ToInt64 likewise turns a null field into 0.
            get { return Convert.ToInt64(this.DataEntity[OrmFieldKey_BomChildEntryID]); }
            set { this.DataEntity[OrmFieldKey_BomChildEntryID] = value; }
        }

        public DynamicObject MaterialId
        {
            get
            {
                // A plain cast: null comes back as null, but a field holding a non-DynamicObject
                // value throws InvalidCastException.
                return (DynamicObject)this.DataEntity["MaterialID"];
            }
            set
            {
                // The reference and its "MaterialID_Id" key are written together. For example,
                // assigning a material whose Id is 1001 stores the object in MaterialID and 1001
                // in MaterialID_Id, while assigning null stores 0 as the id.
                this.DataEntity["MaterialID"] = value;
                if (value != null)
                {
                    DataEntity["MaterialID_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["MaterialID_Id"] = 0;
                }
            }
        }

        public long MaterialId_Id
        {
            get
            {
                // This reads the row's "MaterialID_Id" field, so no reference object is needed.
                object _obj = this.DataEntity["MaterialID_Id"];
                if (_obj != null)
                {
                    return Convert.ToInt64(_obj);
                }
                return 0;
            }
            // Only the id changes here. The MaterialID reference keeps its old object, so the two
            // fields can disagree until MaterialId is assigned.
            set
            {
                // This writes the id into "MaterialID_Id" on the row.
                this.DataEntity["MaterialID_Id"] = value;
            }
        }
       
       public DynamicObject UnitID
        {
            get
            {
                return (DynamicObject)this.DataEntity["UnitID"];
            }
            set
            {
                // Same pairing as MaterialId: the object goes to "UnitID", and its Id, or 0 for
                // null, goes to "UnitID_Id".
                this.DataEntity["UnitID"] = value;
                if (value != null)
                {
                    DataEntity["UnitID_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["UnitID_Id"] = 0;
                }
            }
        }

        public long UnitID_Id
        {
            get
            {
                // This reads the id from the row's "UnitID_Id" field.
                object _obj = this.DataEntity["UnitID_Id"];
                if (_obj != null)
                {
                    return Convert.ToInt64(_obj);
                }
                return 0;
            }
            // Setting the id alone leaves the UnitID reference untouched.
            set
            {
                this.DataEntity["UnitID_Id"] = value;
            }
        }
       
       public DynamicObject BaseUnitID
        {
            get
            {
                // The base-unit keys are spelled "BaseUnitid" with a lower-case d. The getter, the
                // setter and BaseUnitID_Id all use that exact spelling.
                return (DynamicObject)this.DataEntity["BaseUnitid"];
            }
            set
            {
                // The base-unit object and its id are stored as a pair, with 0 recorded when the
                // value is null.
                this.DataEntity["BaseUnitid"] = value;
                if (value != null)
                {
                    DataEntity["BaseUnitid_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["BaseUnitid_Id"] = 0;
                }
            }
        }

        public long BaseUnitID_Id
        {
            get
            {
                // This reads from the row's "BaseUnitid_Id" field.
                object _obj = this.DataEntity["BaseUnitid_Id"];
                if (_obj != null)
                {
                    return Convert.ToInt64(_obj);
                }
                return 0;
            }
            set
            {
                this.DataEntity["BaseUnitid_Id"] = value;
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get
            {
                // Convert.ToDecimal also returns 0 for a null field, so an empty quantity reads as
                // 0m.
                return Convert.ToDecimal(this.DataEntity["Qty"]);
            }
            set
            {
                this.DataEntity["Qty"] = value;
            }
        }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty
        {
            get
            {
                // BaseQty is stored independently of Qty. Nothing here converts one into the other
                // through the units.
                return Convert.ToDecimal(this.DataEntity["BaseQty"]);
            }
            set
            {
                this.DataEntity["BaseQty"] = value;
            }
        }

        #endregion
    }
}
