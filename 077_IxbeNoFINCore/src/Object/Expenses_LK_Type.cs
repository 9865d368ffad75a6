/*
 * Dynamic object type for expense rows. Its six public DynamicProperty fields are the handles
 * Expenses_LK uses for every read and write, and they must be assigned before any wrapper accessor
 * runs.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// ExpenseDetail的动态对象类型
    /// </summary>
    public class Expenses_LK_Type : Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType
    {


        public DynamicProperty SubDetailIdProperty;


        public DynamicProperty DetailIdProperty;


        public DynamicProperty AcctgIdProperty;


        public DynamicProperty DimensionIdProperty;


        public DynamicProperty ExpensesItemIdProperty;


        public DynamicProperty AmountProperty;
        /// <summary>
        /// Creates a DynamicObject bound to this type, which passes Expenses_LK's type check.
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObject CreateObjectInstance()
        {
            return new Kingdee.BOS.Orm.DataEntity.DynamicObject(this);
        }
    }
}
