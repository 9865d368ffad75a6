/*
 * Wraps one expense detail row, a DynamicObject described by CostCalExpenseDetailType, on top of
 * CostCalDetail, adding only type checking and ways to construct it.
 */
using Kingdee.BOS.Orm.DataEntity;


namespace IxbeNo.FIN.Core.Object.CostCal
{
    [System.Serializable]
    public class CostCalExpenseDetail : CostCalDetail
    {
        protected CostCalExpenseDetailType _CostCalExpenseDetailType;

        /// <summary>
        /// Throws unless the row's own type is a CostCalExpenseDetailType. The base constructor
        /// runs before this check.
        /// </summary>
        public CostCalExpenseDetail(DynamicObject obj) : base(obj)
        {
            if (obj.DynamicObjectType is CostCalExpenseDetailType)
            {
                this._CostCalExpenseDetailType = obj.DynamicObjectType as CostCalExpenseDetailType;
                return;
            }
            throw new System.Exception("当前对象实体类型不符合");
        }

        /// <summary>
        /// Chains to the two-argument constructor, passing a row newly created by the type.
        /// </summary>
        public CostCalExpenseDetail(CostCalExpenseDetailType objectType) : this(objectType, objectType.CreateObjectInstance())
        {
        }

        public CostCalExpenseDetail(CostCalExpenseDetailType objectType, DynamicObject obj) : base(objectType, obj)
        {
            this._CostCalExpenseDetailType = objectType;
        }

        /// <summary>
        /// Null maps to null; any other object goes through the checking constructor, so a row of
        /// another type throws.
        /// </summary>
        public static implicit operator CostCalExpenseDetail(DynamicObject obj)
        {
            if (obj != null)
            {
                return new CostCalExpenseDetail(obj);
            }
            return null;
        }
    }
}
