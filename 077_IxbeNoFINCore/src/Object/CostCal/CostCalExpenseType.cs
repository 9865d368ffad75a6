/*
 * Defines the row layout for cost-calculation expense records. Each field is registered once in
 * the constructor as a DynamicProperty with its table column alias. The resulting handles are kept
 * in public fields, which CostCalExpense uses to read and write row values. The constructor also
 * attaches the detail row type as the ExpenseDetails collection, so one instance ties expense rows
 * to their detail rows.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    public class CostCalExpenseType : CostCalAmountType
    {
        /// <summary>
        /// All these handles are null until the constructor assigns them. They are public so that
        /// wrappers can apply them to any row of this type.
        /// </summary>
        public DynamicProperty EntryIdProperty;

        public DynamicProperty IdProperty;

        public DynamicProperty BeginQtyProperty;

        public DynamicProperty EndRpttostkQtyProperty;

        public DynamicProperty BeginRpttostkQtyProperty;

        public DynamicProperty SumWasteInQtyProperty;

        public DynamicProperty SumDysInQtyProperty;

        public DynamicProperty SumQualifiedInQtyProperty;

        public DynamicProperty WasteInQtyProperty;

        public DynamicProperty DysInQtyProperty;

        public DynamicProperty QualifiedInQtyProperty;

        public DynamicProperty EndQtyProperty;

        /// <summary>
        /// Exposed as SumInputQty but stored under the column alias FSumCurrInputQty. The wrapper's
        /// SumCurrInputQty is a separate computed sum, not this column.
        /// </summary>
        public DynamicProperty SumInputQtyProperty;

        public DynamicProperty AdjCurrInputQtyProperty;

        public DynamicProperty CurrInputQtyProperty;

        public DynamicProperty ExpenseDetailsProperty;

        public DynamicProperty CompleteQtyProperty;

        public DynamicProperty IsNotBackCalQtyProperty;

        /// <summary>
        /// tableName goes to the base type together with the fixed name CostCalExpenseType.
        /// costCalExpenseDetailType is required because it becomes the element type of the
        /// ExpenseDetails collection.
        /// </summary>
        public CostCalExpenseType(string tableName, CostCalExpenseDetailType costCalExpenseDetailType) : base("CostCalExpenseType", tableName)
        {
            // Only EntryId carries PrimaryKey = true, so FEntryId identifies each row, while FID
            // below is mapped as an ordinary column.
            this.EntryIdProperty = base.RegisterSimpleProperty("EntryId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FEntryId",
					PrimaryKey = true
				}
			});
            this.IdProperty = base.RegisterSimpleProperty("Id", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FID"
				}
			});
            this.BeginQtyProperty = base.RegisterSimpleProperty("BeginQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FBeginQty"
				}
			});
            this.EndRpttostkQtyProperty = base.RegisterSimpleProperty("EndRpttostkQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FENDRPTTOSTKQTY"
				}
			});
            this.BeginRpttostkQtyProperty = base.RegisterSimpleProperty("BeginRpttostkQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FBEGINRPTTOSTKQTY"
				}
			});
            this.SumWasteInQtyProperty = base.RegisterSimpleProperty("SumWasteInQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FSumWasteInQty"
				}
			});
            this.SumDysInQtyProperty = base.RegisterSimpleProperty("SumDysInQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FSumDysInQty"
				}
			});
            this.SumQualifiedInQtyProperty = base.RegisterSimpleProperty("SumQualifiedInQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FSumQualifiedInQty"
				}
			});
            this.WasteInQtyProperty = base.RegisterSimpleProperty("WasteInQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FWasteInQty"
				}
			});
            this.DysInQtyProperty = base.RegisterSimpleProperty("DysInQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FDysInQty"
				}
			});
            this.QualifiedInQtyProperty = base.RegisterSimpleProperty("QualifiedInQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FQualifiedInQty"
				}
			});
            this.EndQtyProperty = base.RegisterSimpleProperty("EndQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FEndQty"
				}
			});
            this.SumInputQtyProperty = base.RegisterSimpleProperty("SumInputQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FSumCurrInputQty"
				}
			});
            this.AdjCurrInputQtyProperty = base.RegisterSimpleProperty("AdjCurrInputQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FAdjCurrInputQty"
				}
			});
            this.CurrInputQtyProperty = base.RegisterSimpleProperty("CurrInputQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCurrInputQty"
				}
			});
            // A SimplePropertyAttribute without an alias, combined with DbIgnoreAttribute, keeps
            // IsNotBackCalQty and CompleteQty on the in-memory row only, with no column read or
            // written.
            this.IsNotBackCalQtyProperty = base.RegisterSimpleProperty("IsNotBackCalQty", typeof(bool), null, false, new object[]
			{
				new SimplePropertyAttribute(),
				new DbIgnoreAttribute()
			});
            this.CompleteQtyProperty = base.RegisterSimpleProperty("CompleteQty", typeof(decimal), null, false, new object[]
			{
				new SimplePropertyAttribute(),
				new DbIgnoreAttribute()
			});
            // Registered last. Rows in this collection are described by the passed detail type,
            // which is the type CostCalExpenseDetail checks for when it wraps them.
            this.ExpenseDetailsProperty = base.RegisterCollectionProperty("ExpenseDetails", costCalExpenseDetailType, null, new object[0]);
        }
    }
}
