/*
 * Wraps a cost-calculation material row held in a DynamicObject and exposes its fields as typed
 * properties; each accessor reads or writes through a DynamicProperty handle that
 * CostCalMaterialType registers in its constructor. CostCalMaterialType maps most properties to
 * database column aliases, marks a few as not persisted, and registers ExpenseDetails as a child
 * collection whose rows use CostMatterialDetailType. CostCalMaterial builds the ExpenseDetails
 * wrapper over that collection on first read and caches it. CostMatterialDetail and
 * CostMatterialDetailType repeat the same wrapper and type pattern for the detail rows.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    /// <summary>
    /// 成本计算材料
    /// </summary>
    [Serializable]
    public class CostCalMaterial : CostCalAmount
    {
        /// <summary>
        /// Type handle that every property accessor goes through; each constructor sets it, so it
        /// is never null after construction.
        /// </summary>
        protected CostCalMaterialType _CostCalMaterialType;

        /// <summary>
        /// Stays null until ExpenseDetails is first read, then holds the one wrapper built for this
        /// instance.
        /// </summary>
        private ExpenseDetails<CostMatterialDetail> _ExpenseDetails;

        /// <summary>
        /// Takes the type from the object itself; base(obj) runs before the check below, so the
        /// object is already handed to the base before a wrong type is rejected.
        /// </summary>
        public CostCalMaterial(DynamicObject obj)
            : base(obj)
        {
            // The as cast yields null for any DynamicObjectType that is not a CostCalMaterialType
            // or a subclass of it, and the next check turns that null into an exception.
            _CostCalMaterialType = obj.DynamicObjectType as CostCalMaterialType;
            if (_CostCalMaterialType == null)
            {
                throw new Exception("当前对象实体类型不符合");
            }
        }

        /// <summary>
        /// Builds a new, empty instance from the given type, so every registered property starts at
        /// its default value.
        /// </summary>
        public CostCalMaterial(CostCalMaterialType objectType)
            : base(objectType, objectType.CreateObjectInstance())
        {
            _CostCalMaterialType = objectType;
        }

        /// <summary>
        /// Unlike the single-argument constructor, this one does not check that obj's own type
        /// matches objectType.
        /// </summary>
        public CostCalMaterial(CostCalMaterialType objectType, DynamicObject obj)
            : base(objectType, obj)
        {
            _CostCalMaterialType = objectType;
        }

        /// <summary>
        /// A null DynamicObject converts to a null wrapper. A non-null one goes through the
        /// checking constructor, so the conversion can throw when the type is wrong.
        /// </summary>
        public static implicit operator CostCalMaterial(DynamicObject obj)
        {
            return obj != null ? new CostCalMaterial(obj) : null;
        }

        /// <summary>
        /// 费用明细
        /// </summary>
        public ExpenseDetails<CostMatterialDetail> ExpenseDetails
        {
            get
            {
                // The null-coalescing assignment builds the wrapper only once, over the collection
                // stored in DataEntity under ExpenseDetailsProperty; later reads return the cached
                // wrapper and do not read the property again.
                _ExpenseDetails = _ExpenseDetails ?? new ExpenseDetails<CostMatterialDetail>(Model, "FExpenseDetails",
                    (DynamicObjectCollection)_CostCalMaterialType.ExpenseDetailsProperty.GetValue(DataEntity));
                return _ExpenseDetails;
            }
        }

        /// <summary>
        /// Backed by the property registered as primary key with alias FEntryId.
        /// </summary>
        public long EntryId
        {
            get { return _CostCalMaterialType.EntryIdProperty.GetValue<long>(DataEntity); }
            set { _CostCalMaterialType.EntryIdProperty.SetValue(DataEntity, value); }
        }

        public long Id
        {
            get { return _CostCalMaterialType.IdProperty.GetValue<long>(DataEntity); }
            set { _CostCalMaterialType.IdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 期初数量
        /// </summary>
        public decimal BeginQty
        {
            get { return _CostCalMaterialType.BeginQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.BeginQtyProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 本期投入数量
        /// </summary>
        public decimal CurrInputQty
        {
            get { return _CostCalMaterialType.CurrInputQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.CurrInputQtyProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 本期调整投入数量
        /// </summary>
        public decimal AdjCurrInputQty
        {
            get { return _CostCalMaterialType.AdjCurrInputQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.AdjCurrInputQtyProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 期初、本期投入与调整投入数量之和
        /// </summary>
        public decimal SumCurrInputQty
        {
            // Computed on each read and never stored, e.g. BeginQty 10, CurrInputQty 5,
            // AdjCurrInputQty -2 gives 13.
            get { return BeginQty + CurrInputQty + AdjCurrInputQty; }
        }

        /// <summary>
        /// Reads and writes the stored FSumCurrInputQty column, which nothing in this class keeps
        /// equal to the computed SumCurrInputQty.
        /// </summary>
        public decimal SumInputQty
        {
            get { return _CostCalMaterialType.SumCurrInputQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.SumCurrInputQtyProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 期末数量
        /// </summary>
        public decimal EndQty
        {
            get { return _CostCalMaterialType.EndQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.EndQtyProperty.SetValue(DataEntity, value); }
        }

        public decimal QualifiedInQty
        {
            get { return _CostCalMaterialType.QualifiedInQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.QualifiedInQtyProperty.SetValue(DataEntity, value); }
        }

        public decimal DysInQty
        {
            get { return _CostCalMaterialType.DysInQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.DysInQtyProperty.SetValue(DataEntity, value); }
        }

        public decimal WasteInQty
        {
            get { return _CostCalMaterialType.WasteInQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.WasteInQtyProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// CompleteQty is registered as ignored, so its value lives only on the in-memory object
        /// and is not saved.
        /// </summary>
        public decimal CompleteQty
        {
            get { return _CostCalMaterialType.CompleteQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.CompleteQtyProperty.SetValue(DataEntity, value); }
        }

        public decimal SumQualifiedInQty
        {
            get { return _CostCalMaterialType.SumQualifiedInQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.SumQualifiedInQtyProperty.SetValue(DataEntity, value); }
        }

        public decimal SumDysInQty
        {
            get { return _CostCalMaterialType.SumDysInQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.SumDysInQtyProperty.SetValue(DataEntity, value); }
        }

        public decimal SumWasteInQty
        {
            get { return _CostCalMaterialType.SumWasteInQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.SumWasteInQtyProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Registered as ignored, so this flag is not saved with the row.
        /// </summary>
        public bool IsNotBackCalQty
        {
            get { return _CostCalMaterialType.IsNotBackCalQtyProperty.GetValue<bool>(DataEntity); }
            set { _CostCalMaterialType.IsNotBackCalQtyProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId
        {
            get { return _CostCalMaterialType.MaterialIdProperty.GetValue<long>(DataEntity); }
            set { _CostCalMaterialType.MaterialIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// The enum is stored as the text of its integer value, e.g. a member with value 2 is
        /// written as "2" and parsed back to 2. A null string converts to 0, and non-numeric text
        /// makes Convert.ToInt32 throw.
        /// </summary>
        public ExpCalType ExpType
        {
            get { return (ExpCalType)Convert.ToInt32(ExpTypeString); }
            set { ExpTypeString = Convert.ToInt32(value).ToString(); }
        }

        public string ExpTypeString
        {
            get { return _CostCalMaterialType.ExpTypeProperty.GetValue<string>(DataEntity); }
            // The setter is private so that writes go through ExpType and always store the numeric
            // text form.
            private set { _CostCalMaterialType.ExpTypeProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _CostCalMaterialType.PriceProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.PriceProperty.SetValue(DataEntity, value); }
        }

        public decimal WeightQty
        {
            get { return _CostCalMaterialType.WeightQtyProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.WeightQtyProperty.SetValue(DataEntity, value); }
        }

        public decimal WeightTotal
        {
            get { return _CostCalMaterialType.WeightTotalProperty.GetValue<decimal>(DataEntity); }
            set { _CostCalMaterialType.WeightTotalProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 数量精度
        /// </summary>
        public int QtyAccuracy
        {
            // Registered as ignored, so the precision is held only in memory.
            get { return _CostCalMaterialType.QtyAccuracyProperty.GetValue<int>(DataEntity); }
            set { _CostCalMaterialType.QtyAccuracyProperty.SetValue(DataEntity, value); }
        }
    }

    /// <summary>
    /// 成本计算材料实体类型
    /// </summary>
    public class CostCalMaterialType : CostCalAmountType
    {
        /// <summary>
        /// Public handles shared by every wrapper of this type; the constructor assigns all of
        /// them.
        /// </summary>
        public DynamicProperty EntryIdProperty;
        public DynamicProperty IdProperty;
        public DynamicProperty BeginQtyProperty;
        public DynamicProperty CurrInputQtyProperty;
        public DynamicProperty AdjCurrInputQtyProperty;
        public DynamicProperty SumCurrInputQtyProperty;
        public DynamicProperty EndQtyProperty;
        public DynamicProperty QualifiedInQtyProperty;
        public DynamicProperty DysInQtyProperty;
        public DynamicProperty WasteInQtyProperty;
        public DynamicProperty SumQualifiedInQtyProperty;
        public DynamicProperty SumDysInQtyProperty;
        public DynamicProperty SumWasteInQtyProperty;
        public DynamicProperty MaterialIdProperty;
        public DynamicProperty ExpTypeProperty;
        public DynamicProperty PriceProperty;
        public DynamicProperty WeightQtyProperty;
        public DynamicProperty WeightTotalProperty;
        public DynamicProperty QtyAccuracyProperty;
        public DynamicProperty CompleteQtyProperty;
        public DynamicProperty IsNotBackCalQtyProperty;
        public DynamicProperty ExpenseDetailsProperty;

        /// <summary>
        /// The detail type must be passed in because the ExpenseDetails collection property is
        /// registered with it.
        /// </summary>
        public CostCalMaterialType(string tableName, CostMatterialDetailType costMatterialDetailType)
            : base("CostCalMaterialType", tableName)
        {
            // The only property registered with PrimaryKey = true; the rest go through
            // RegisterColumn or RegisterIgnored.
            EntryIdProperty = RegisterSimpleProperty("EntryId", typeof(long), null, false,
                new object[] { new SimplePropertyAttribute { Alias = "FEntryId", PrimaryKey = true } });
            // Each RegisterColumn call pairs a property name with the database column alias given
            // as the third argument.
            IdProperty = RegisterColumn("Id", typeof(long), "FID");
            BeginQtyProperty = RegisterColumn("BeginQty", typeof(decimal), "FBeginQty");
            CurrInputQtyProperty = RegisterColumn("CurrInputQty", typeof(decimal), "FCurrInputQty");
            AdjCurrInputQtyProperty = RegisterColumn("AdjCurrInputQty", typeof(decimal), "FAdjCurrInputQty");
            SumCurrInputQtyProperty = RegisterColumn("SumCurrInputQty", typeof(decimal), "FSumCurrInputQty");
            EndQtyProperty = RegisterColumn("EndQty", typeof(decimal), "FEndQty");
            QualifiedInQtyProperty = RegisterColumn("QualifiedInQty", typeof(decimal), "FQualifiedInQty");
            DysInQtyProperty = RegisterColumn("DysInQty", typeof(decimal), "FDysInQty");
            WasteInQtyProperty = RegisterColumn("WasteInQty", typeof(decimal), "FWasteInQty");
            SumQualifiedInQtyProperty = RegisterColumn("SumQualifiedInQty", typeof(decimal), "FSumQualifiedInQty");
            SumDysInQtyProperty = RegisterColumn("SumDysInQty", typeof(decimal), "FSumDysInQty");
            SumWasteInQtyProperty = RegisterColumn("SumWasteInQty", typeof(decimal), "FSumWasteInQty");
            MaterialIdProperty = RegisterColumn("MaterialId", typeof(long), "FMaterialId");
            ExpTypeProperty = RegisterColumn("ExpType", typeof(string), "FExpType");
            PriceProperty = RegisterColumn("Price", typeof(decimal), "FPrice");
            // These two aliases are upper case, unlike the mixed-case aliases above.
            WeightQtyProperty = RegisterColumn("WeightQty", typeof(decimal), "FWEIGHTQTY");
            WeightTotalProperty = RegisterColumn("WeightTotal", typeof(decimal), "FWEIGHTTOTAL");
            // These three carry DbIgnoreAttribute, so they have no column alias and are not
            // persisted.
            QtyAccuracyProperty = RegisterIgnored("QtyAccuracy", typeof(int));
            IsNotBackCalQtyProperty = RegisterIgnored("IsNotBackCalQty", typeof(bool));
            CompleteQtyProperty = RegisterIgnored("CompleteQty", typeof(decimal));
            // Child rows of this collection are created with costMatterialDetailType, which is
            // what ExpenseDetails later wraps.
            ExpenseDetailsProperty = RegisterCollectionProperty("ExpenseDetails", costMatterialDetailType, (Type)null, new object[0]);
        }

        /// <summary>
        /// 注册映射到数据库字段的简单属性
        /// </summary>
        private DynamicProperty RegisterColumn(string name, Type propertyType, string alias)
        {
            // Same call shape as the EntryId registration, only without the primary-key flag.
            return RegisterSimpleProperty(name, propertyType, null, false,
                new object[] { new SimplePropertyAttribute { Alias = alias } });
        }

        /// <summary>
        /// 注册不保存到数据库的简单属性
        /// </summary>
        private DynamicProperty RegisterIgnored(string name, Type propertyType)
        {
            // SimplePropertyAttribute is given no alias, and DbIgnoreAttribute keeps the property
            // out of database mapping.
            return RegisterSimpleProperty(name, propertyType, null, false,
                new object[] { new SimplePropertyAttribute(), new DbIgnoreAttribute() });
        }
    }

    /// <summary>
    /// 材料费用明细
    /// </summary>
    public class CostMatterialDetail : CostCalDetail
    {
        /// <summary>
        /// Type handle for the detail row, set by each constructor.
        /// </summary>
        protected CostMatterialDetailType _CostMatterialDetailType;

        /// <summary>
        /// Like CostCalMaterial, throws when the object's type is not a CostMatterialDetailType.
        /// </summary>
        public CostMatterialDetail(DynamicObject obj)
            : base(obj)
        {
            _CostMatterialDetailType = obj.DynamicObjectType as CostMatterialDetailType;
            if (_CostMatterialDetailType == null)
            {
                throw new Exception("当前对象实体类型不符合");
            }
        }

        /// <summary>
        /// Creates a fresh, empty detail instance from the given type.
        /// </summary>
        public CostMatterialDetail(CostMatterialDetailType objectType)
            : base(objectType, objectType.CreateObjectInstance())
        {
            _CostMatterialDetailType = objectType;
        }

        /// <summary>
        /// Does not check that obj's type matches objectType.
        /// </summary>
        public CostMatterialDetail(CostMatterialDetailType objectType, DynamicObject obj)
            : base(objectType, obj)
        {
            _CostMatterialDetailType = objectType;
        }

        /// <summary>
        /// Null maps to null; non-null goes through the checking constructor and can throw.
        /// </summary>
        public static implicit operator CostMatterialDetail(DynamicObject obj)
        {
            return obj != null ? new CostMatterialDetail(obj) : null;
        }
    }

    /// <summary>
    /// 材料费用明细实体类型
    /// </summary>
    public class CostMatterialDetailType : CostCalDetailType
    {
        /// <summary>
        /// Adds no properties of its own; passes a fixed type name and the given table name to the
        /// base type.
        /// </summary>
        public CostMatterialDetailType(string tableName)
            : base("CostMatterialDetailType", tableName)
        {
        }
    }
}
