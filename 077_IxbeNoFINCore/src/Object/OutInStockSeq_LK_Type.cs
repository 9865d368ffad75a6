/*
 * Dynamic object type for stock in-out sequence rows. Its twelve public DynamicProperty fields are
 * the handles OutInStockSeq_LK uses, one per wrapped property, and they must be assigned before
 * the wrapper's accessors are used.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// OutInStockSequence动态对象类型
    /// </summary>
    public class OutInStockSeq_LK_Type : Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType
    {

        public DynamicProperty DetailIdProperty;

        public DynamicProperty AcctgIdProperty;

        public DynamicProperty DimensionIdProperty;

        public DynamicProperty SourceSeqEntryIdProperty;

        public DynamicProperty SourceStockDimeEntryIdProperty;

        public DynamicProperty SourceTransferDirectProperty;

        public DynamicProperty SourceOutInStockTypeProperty;

        public DynamicProperty SourceInOutIndexProperty;

        public DynamicProperty SourceBillNoProperty;

        public DynamicProperty TargetSeqEntryIdProperty;

        public DynamicProperty QtyProperty;

        /// <summary>
        /// Holds a string value, which OutInStockSeq_LK maps to and from bool.
        /// </summary>
        public DynamicProperty IsReversionProperty;
        /// <summary>
        /// Creates a DynamicObject bound to this type, which passes OutInStockSeq_LK's
        /// type-checking constructor.
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObject CreateObjectInstance()
        {
            return new Kingdee.BOS.Orm.DataEntity.DynamicObject(this);
        }
    }
}
