/*
 * Gives typed access to cost-calculation rows held as Kingdee DynamicObjects. CostCalAmountType
 * registers the shared amount columns, and CostCalDetailType adds a primary-key detail id, a cost
 * item, an expense item, an allocation standard and a SendAmount with no column alias.
 * CostCalAmount and CostCalDetail read and write through the DynamicProperty handles kept on those
 * types, so the wrapped object must have been built from the matching type class. The one-argument
 * constructors enforce that and throw otherwise, while the two-argument ones trust the caller.
 * GetDicKey builds a string key from a cost item and an expense item.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    /// <summary>
    /// 分摊结果类
    /// </summary>
    [Serializable]
    public class CostCalAmount : DynamicObjectView4Model
    {
        #region 属性


        /// <summary>
        /// 数据类型信息
        /// </summary>
        private CostCalAmountType _CostCalAmountType;
        /// <summary>
        /// Accepts any object whose type is CostCalAmountType or derived from it (so a
        /// CostCalDetailType object passes), and throws for any other type.
        /// </summary>
        public CostCalAmount(DynamicObject obj) : base(obj)
        {
            if (obj.DynamicObjectType is CostCalAmountType)
            {
                _CostCalAmountType = obj.DynamicObjectType as CostCalAmountType;
            }
            else
            {
                throw new Exception("当前对象实体类型不符合");
            }
        }

        /// <summary>
        /// Does no type check, so the caller must pass the type obj was created from; otherwise the
        /// property handles belong to a different type.
        /// </summary>
        public CostCalAmount(CostCalAmountType objType, DynamicObject obj) : base(obj)
        {
            _CostCalAmountType = objType;
        }

        /// <summary>
        /// Every property below reads and writes DataEntity through a handle registered on the
        /// type, so the wrapper holds no copy of the values.
        /// </summary>
        public long OutAcctgId
        {
            get
            {
                return _CostCalAmountType.OutAcctgIdProperty.GetValue<long>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.OutAcctgIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Opening amount, column FBeginAmount.
        /// </summary>
        public decimal BeginAmount
        {
            get
            {
                return _CostCalAmountType.BeginAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.BeginAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Current-period input, column FCurrInputAmount.
        /// </summary>
        public decimal CurrInputAmount
        {
            get
            {
                return _CostCalAmountType.CurrInputAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.CurrInputAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Opening adjustment, column FAdjCurrInputAmount.
        /// </summary>
        public decimal AdjCurrInputAmount
        {
            get
            {
                return _CostCalAmountType.AdjCurrInputAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.AdjCurrInputAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Completed amount, column FCompleteAmount.
        /// </summary>
        public decimal CompleteAmount
        {
            get
            {
                return _CostCalAmountType.CompleteAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.CompleteAmountProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 期初+期初调整+本期投入
        /// </summary>
        [Description("期初+期初调整+本期投入")]
        public decimal SumCurrInputAmount
        {
            // Computed on each read and never stored. Example: BeginAmount 100 + CurrInputAmount
            // 50 + AdjCurrInputAmount -10 gives 140.
            get
            {
                return this.BeginAmount + this.CurrInputAmount + this.AdjCurrInputAmount;
            }
        }

        /// <summary>
        /// A stored column that is independent of SumCurrInputAmount; nothing here keeps the two
        /// equal.
        /// </summary>
        public decimal SumInputAmount
        {
            get
            {
                return _CostCalAmountType.SumInputAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.SumInputAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Closing amount, column FEndAmount.
        /// </summary>
        public decimal EndAmount
        {
            get
            {
                return _CostCalAmountType.EndAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.EndAmountProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Qualified-goods amount, column FQualifiedInAmount.
        /// </summary>
        public decimal QualifiedInAmount
        {
            get
            {
                return _CostCalAmountType.QualifiedInAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.QualifiedInAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Defective-goods amount, column FDysInAmount.
        /// </summary>
        public decimal DysInAmount
        {
            get
            {
                return _CostCalAmountType.DysInAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.DysInAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Scrap amount, column FWasteInAmount.
        /// </summary>
        public decimal WasteInAmount
        {
            get
            {
                return _CostCalAmountType.WasteInAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.WasteInAmountProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Stored separately from QualifiedInAmount; no sum is computed here.
        /// </summary>
        public decimal SumQualifiedInAmount
        {
            get
            {
                return _CostCalAmountType.SumQualifiedInAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.SumQualifiedInAmountProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Stored separately from DysInAmount; no sum is computed here.
        /// </summary>
        public decimal SumDysInAmount
        {
            get
            {
                return _CostCalAmountType.SumDysInAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.SumDysInAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Stored separately from WasteInAmount; no sum is computed here.
        /// </summary>
        public decimal SumWasteInAmount
        {
            get
            {
                return _CostCalAmountType.SumWasteInAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalAmountType.SumWasteInAmountProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Cost centre id, column FDimensionId.
        /// </summary>
        public long DimensionId
        {
            get { return _CostCalAmountType.DimensionIdProperty.GetValue<long>(this.DataEntity); }
            set { _CostCalAmountType.DimensionIdProperty.SetValue(this.DataEntity, value); }
        }
        
        /// <summary>
        /// String column FEndInitKey; it can be null when unset.
        /// </summary>
        public string EndInitKey
        {
            get { return _CostCalAmountType.EndInitKeyProperty.GetValue<string>(this.DataEntity); }
            set { _CostCalAmountType.EndInitKeyProperty.SetValue(this.DataEntity, value); }
        }
      
        #endregion


        #region 静态方法
        /// <summary>
        /// Argument order matters: GetDicKey(12, 7) gives "12&amp;7", but GetDicKey(7, 12) gives
        /// "7&amp;12".
        /// </summary>
        public static string GetDicKey(long CostItemId, long ExpensesItemId)
        {
            return string.Format("{0}&{1}", CostItemId, ExpensesItemId);
        }
        #endregion
    }

    #region DataEntity类型类

    /// <summary>
    /// The amount columns shared by the cost-calculation entry types; the derived types add their
    /// keys and quantities on the same table.
    /// </summary>
    public class CostCalAmountType : DynamicObjectType
    {
        /// <summary>
        /// 核算组织分摊成本
        /// </summary>
        public DynamicProperty OutAcctgIdProperty;
        /// <summary>
        /// 期初
        /// </summary>
        public DynamicProperty BeginAmountProperty;
        /// <summary>
        /// 本期投入
        /// </summary>
        public DynamicProperty CurrInputAmountProperty;

        /// <summary>
        /// 期初调整
        /// </summary>
        public DynamicProperty AdjCurrInputAmountProperty;
        /// <summary>
        /// 完工金额
        /// </summary>
        public DynamicProperty CompleteAmountProperty;
        /// <summary>
        /// 归集成本
        /// </summary>
        public DynamicProperty SumInputAmountProperty;

        /// <summary>
        /// 废品归集成本
        /// </summary>
        public DynamicProperty SumWasteInAmountProperty;
        /// <summary>
        /// 次品归集成本
        /// </summary>
        public DynamicProperty SumDysInAmountProperty;
        /// <summary>
        /// 次品金额
        /// </summary>
        public DynamicProperty DysInAmountProperty;
        /// <summary>
        /// 合格品金额
        /// </summary>
        public DynamicProperty QualifiedInAmountProperty;
        /// <summary>
        /// 期末成本
        /// </summary>
        public DynamicProperty EndAmountProperty;
        /// <summary>
        /// 废品金额
        /// </summary>
        public DynamicProperty WasteInAmountProperty;
        /// <summary>
        /// 合格品归集成本
        /// </summary>
        public DynamicProperty SumQualifiedInAmountProperty;
        /// <summary>
        /// 成本中心
        /// </summary>
        public DynamicProperty DimensionIdProperty;
        /// <summary>
        /// 期末
        /// </summary>
        public DynamicProperty EndInitKeyProperty;

        /// <summary>
        /// The entity is named by typeName and stored in tableName; each amount maps to the column
        /// F + its name (FBeginAmount, FCurrInputAmount ...), as the quantities of the derived types do.
        /// </summary>
        public CostCalAmountType(string typeName, string tableName)
            : base(typeName, null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = tableName })
        {
            // Registers the handles that every wrapper property dereferences; a derived type's
            // constructor runs this first and then adds its own.
            OutAcctgIdProperty = RegisterColumn("OutAcctgId", typeof(long), "FOutAcctgId");
            BeginAmountProperty = RegisterColumn("BeginAmount", typeof(decimal), "FBeginAmount");
            CurrInputAmountProperty = RegisterColumn("CurrInputAmount", typeof(decimal), "FCurrInputAmount");
            AdjCurrInputAmountProperty = RegisterColumn("AdjCurrInputAmount", typeof(decimal), "FAdjCurrInputAmount");
            CompleteAmountProperty = RegisterColumn("CompleteAmount", typeof(decimal), "FCompleteAmount");
            SumInputAmountProperty = RegisterColumn("SumInputAmount", typeof(decimal), "FSumInputAmount");
            SumWasteInAmountProperty = RegisterColumn("SumWasteInAmount", typeof(decimal), "FSumWasteInAmount");
            SumDysInAmountProperty = RegisterColumn("SumDysInAmount", typeof(decimal), "FSumDysInAmount");
            DysInAmountProperty = RegisterColumn("DysInAmount", typeof(decimal), "FDysInAmount");
            QualifiedInAmountProperty = RegisterColumn("QualifiedInAmount", typeof(decimal), "FQualifiedInAmount");
            EndAmountProperty = RegisterColumn("EndAmount", typeof(decimal), "FEndAmount");
            WasteInAmountProperty = RegisterColumn("WasteInAmount", typeof(decimal), "FWasteInAmount");
            SumQualifiedInAmountProperty = RegisterColumn("SumQualifiedInAmount", typeof(decimal), "FSumQualifiedInAmount");
            DimensionIdProperty = RegisterColumn("DimensionId", typeof(long), "FDimensionId");
            EndInitKeyProperty = RegisterColumn("EndInitKey", typeof(string), "FEndInitKey");
        }

        /// <summary>
        /// Maps a property name to a column alias; CostCalDetailType calls RegisterSimpleProperty
        /// directly instead, because it needs a primary key and a DbIgnoreAttribute.
        /// </summary>
        private DynamicProperty RegisterColumn(string name, Type propertyType, string alias)
        {
            return RegisterSimpleProperty(name, propertyType, null, false,
                new object[] { new SimplePropertyAttribute { Alias = alias } });
        }

        /// <summary>
        /// 创建对象实例
        /// </summary>
        /// <returns></returns>
        public DynamicObject CreateObjectInstance()
        {
            // The new object has this type, so it passes the type check in
            // CostCalAmount(DynamicObject).
            return new DynamicObject(this);
        }
    }

    #endregion

    /// <summary>
    /// 分摊明细表。
    /// </summary>
    [Serializable]
    public class CostCalDetail : CostCalAmount
    {
        /// <summary>
        /// 数据类型信息
        /// </summary>
        protected CostCalDetailType _CostCalDetailType;
        #region 构造方法
        /// <summary>
        /// The base check runs first; an object of plain CostCalAmountType passes it but then fails
        /// here with the same message.
        /// </summary>
        public CostCalDetail(DynamicObject obj) : base(obj)
        {
            if (obj.DynamicObjectType is CostCalDetailType)
            {
                _CostCalDetailType = obj.DynamicObjectType as CostCalDetailType;
            }
            else
            {
                throw new Exception("当前对象实体类型不符合");
            }
        }

        /// <summary>
        /// Hands objectType to the base as well, so both type fields point at the same instance; no
        /// check is made.
        /// </summary>
        public CostCalDetail(CostCalDetailType objectType, DynamicObject obj) : base(objectType, obj)
        {
            _CostCalDetailType = objectType;
        }
        #endregion

        #region 属性
        /// <summary>
        /// Primary key, column FDetailId.
        /// </summary>
        public long DetailId
        {
            get
            {
                return _CostCalDetailType.DetailIdProperty.GetValue<long>(this.DataEntity);
            }

            set
            {
                _CostCalDetailType.DetailIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Expense item id, column FExpensesItemId.
        /// </summary>
        public long ExpensesItemId
        {
            get
            {
                return _CostCalDetailType.ExpensesItemIdProperty.GetValue<long>(this.DataEntity);
            }

            set
            {
                _CostCalDetailType.ExpensesItemIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Cost item id, column FCostItemId.
        /// </summary>
        public long CostItemId
        {
            get
            {
                return _CostCalDetailType.CostItemIdProperty.GetValue<long>(this.DataEntity);
            }

            set
            {
                _CostCalDetailType.CostItemIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// The only property registered with DbIgnoreAttribute and no column alias.
        /// </summary>
        public decimal SendAmount
        {
            get
            {
                return _CostCalDetailType.SendAmountProperty.GetValue<decimal>(this.DataEntity);
            }

            set
            {
                _CostCalDetailType.SendAmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Allocation standard, stored as a long in column FAlloStd.
        /// </summary>
        public long AlloStd
        {
            get
            {
                return _CostCalDetailType.AlloStdProperty.GetValue<long>(this.DataEntity);
            }

            set
            {
                _CostCalDetailType.AlloStdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
    }

    #region DataEntity类型类

    /// <summary>
    /// Adds the detail columns on top of the shared amount columns.
    /// </summary>
    public class CostCalDetailType : CostCalAmountType
    {
        /// <summary>
        /// 分摊结果ID
        /// </summary>
        public DynamicProperty DetailIdProperty;
        /// <summary>
        /// 成本项目ID
        /// </summary>
        public DynamicProperty CostItemIdProperty;
        /// <summary>
        /// 费用项目ID
        /// </summary>
        public DynamicProperty ExpensesItemIdProperty;
        /// <summary>
        /// 发出转移金额
        /// </summary>
        public DynamicProperty SendAmountProperty;
        /// <summary>
        /// 分摊标准
        /// </summary>
        public DynamicProperty AlloStdProperty;
        #region 属性

        /// <summary>
        /// The base constructor registers all amount columns before the detail columns below.
        /// </summary>
        public CostCalDetailType(string typeName, string tableName) : base(typeName, tableName)
        {
            // DetailId is the only property marked PrimaryKey.
            this.DetailIdProperty = base.RegisterSimpleProperty("DetailId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FDetailId",PrimaryKey = true });
            this.CostItemIdProperty = base.RegisterSimpleProperty("CostItemId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FCostItemId" });
            this.ExpensesItemIdProperty = base.RegisterSimpleProperty("ExpensesItemId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FExpensesItemId" });
            // Unlike its neighbours, this property has no alias and carries DbIgnoreAttribute.
            SendAmountProperty = base.RegisterSimpleProperty("SendAmount", typeof(decimal), null, false, new SimplePropertyAttribute(), new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            AlloStdProperty = base.RegisterSimpleProperty("AlloStd", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FAlloStd" });
        }
        #endregion
    }

    #endregion
}
