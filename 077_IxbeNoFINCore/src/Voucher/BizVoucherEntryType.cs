/*
 * Defines the runtime schema for one voucher-entry row. It is an ORM entity type that registers 29
 * named, typed properties and keeps a handle to each, so callers can read and write entry objects
 * through a DynamicProperty instead of by string name. Twenty-two properties carry a column alias
 * and map to storage; the other seven are marked DbIgnore and exist only in memory.
 * CreateProperties fills the cached handles on a new type, and OnDeserialization reassigns all 29
 * by name after the type is restored. The getters only hand out those cached handles, so each
 * returns null until one of the two methods has filled its field.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Resources;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core.Voucher
{
    /// <summary>
    /// Marked Serializable so the schema object itself can be serialized; the cached
    /// DynamicProperty handles are rebound afterwards by OnDeserialization from the restored
    /// Properties collection.
    /// </summary>
    [Serializable]
    public class BizVoucherEntryType : DynamicObjectType
    {
        /// <summary>
        /// Entity name for this type. Being a const, its value is embedded into any assembly that
        /// references it, so those assemblies must be rebuilt if it changes.
        /// </summary>
        public const string DEFAULTENTITYNAME = "BizVoucherEntry";
        /// <summary>
        /// Table name for the aliased properties: each Alias given in CreateProperties (FEntryId,
        /// FAmount and so on) is a column-style name for this table, while the DbIgnore properties
        /// have no column here.
        /// </summary>
        public const string TABLENAME = "t_BAS_VoucherEntry";

        /// <summary>
        /// 主键
        /// </summary>
        [NonSerialized]
        private DynamicProperty _idProperty;

        /// <summary>
        /// 凭证分录ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _vchEntryIdProperty;

        /// <summary>
        /// 摘要
        /// </summary>
        [NonSerialized]
        private DynamicProperty _explanationProperty;

        /// <summary>
        /// 科目映射ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _acctMapIDProperty;

        /// <summary>
        /// 科目ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _accountIdProperty;

        /// <summary>
        /// 核算维度组合ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _detailIdProperty;

        /// <summary>
        /// 核算维度组合描述
        /// </summary>
        [NonSerialized]
        private DynamicProperty _detailDescProperty;

        /// <summary>
        /// 是否自动计算原币金额
        /// </summary>
        [NonSerialized]
        private DynamicProperty _isAutoCalAmountForProperty;

        /// <summary>
        /// 原币金额
        /// </summary>
        [NonSerialized]
        private DynamicProperty _amountForProperty;

        /// <summary>
        /// 记账金额
        /// </summary>
        [NonSerialized]
        private DynamicProperty _amountProperty;

        /// <summary>
        /// 币别ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _currencyIdProperty;

        /// <summary>
        /// 汇率类型ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _exchangeRateTypeProperty;

        /// <summary>
        /// 是否自动计算汇率
        /// </summary>
        [NonSerialized]
        private DynamicProperty _isAutoCalRateProperty;

        /// <summary>
        /// 汇率
        /// </summary>
        [NonSerialized]
        private DynamicProperty _exchangeRateProperty;

        /// <summary>
        /// 借贷方向代码
        /// </summary>
        [NonSerialized]
        private DynamicProperty _dcProperty;

        /// <summary>
        /// 结算方式ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _settleTypeIDProperty;

        /// <summary>
        /// 结算号
        /// </summary>
        [NonSerialized]
        private DynamicProperty _settleNoProperty;

        /// <summary>
        /// 借方
        /// </summary>
        [NonSerialized]
        private DynamicProperty _debitProperty;

        /// <summary>
        /// 贷方
        /// </summary>
        [NonSerialized]
        private DynamicProperty _creditProperty;

        /// <summary>
        /// 分录序号
        /// </summary>
        [NonSerialized]
        private DynamicProperty _entrySeqProperty;

        /// <summary>
        /// 损益类别
        /// </summary>
        [NonSerialized]
        private DynamicProperty _profitProperty;

        /// <summary>
        /// 计量单位ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _measureUnitIDProperty;

        /// <summary>
        /// 单价
        /// </summary>
        private DynamicProperty _unitPriceProperty;

        /// <summary>
        /// 数量
        /// </summary>
        private DynamicProperty _quantityProperty;

        /// <summary>
        /// Decimal property registered as AcctUnitQty with alias FAcctUnitQty. Unlike most fields
        /// above, it carries no NonSerialized attribute, yet OnDeserialization still reassigns it
        /// by name like the rest.
        /// </summary>
        private DynamicProperty _acctUnitQtyProperty;

        /// <summary>
        /// Decimal property registered as BaseUnitQty with alias FBaseUnitQty; OnDeserialization
        /// looks it up again by that same name.
        /// </summary>
        private DynamicProperty _baseUnitQtyProperty;

        /// <summary>
        /// 计量单位组
        /// </summary>
        private DynamicProperty _unitGroupTypeProperty;


        /// <summary>
        /// 业务编码
        /// </summary>
        [NonSerialized]
        private DynamicProperty _busNoProperty;

        /// <summary>
        /// 凭证模版信息
        /// </summary>
        [NonSerialized]
        private DynamicProperty _vchTemplateInfo;
        #region Custom

        /// <summary>
        /// Registers every property of the entry once and stores each returned handle in its field.
        /// Each call passes the name, the CLR type, a null default and false, followed by an
        /// attribute that decides whether the property maps to a column. The names used here are
        /// the keys that OnDeserialization and any by-name access depend on, so a rename must be
        /// made in both methods.
        /// </summary>
        private void CreateProperties()
        {
            // Id is the only registration that passes true to SimplePropertyAttribute, which
            // matches its field's primary-key comment; it maps to FEntryId.
            _idProperty = this.RegisterSimpleProperty("Id", typeof(int), null, false, new SimplePropertyAttribute(true) { Alias = "FEntryId" });
            _entrySeqProperty = this.RegisterSimpleProperty("EntrySeq", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FEntrySeq" });
            _explanationProperty = this.RegisterSimpleProperty("Explanation", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FExplanation" });
            _accountIdProperty = this.RegisterSimpleProperty("AccountId", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FAccountId" });
            _detailIdProperty = this.RegisterSimpleProperty("DetailId", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FDetailId" });
            // AmountFor and Amount are two independent decimals with no relation enforced here.
            // Any derivation through ExchangeRate, or through the IsAutoCalAmountFor and
            // IsAutoCalRate flags registered below, is left to the code that fills the entry.
            _amountForProperty = this.RegisterSimpleProperty("AmountFor", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FAmountFor" });
            _amountProperty = this.RegisterSimpleProperty("Amount", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FAmount" });
            _currencyIdProperty = this.RegisterSimpleProperty("CurrencyId", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FCurrencyId" });
            _exchangeRateTypeProperty = this.RegisterSimpleProperty("ExchangeRateType", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FExchangeRateType" });
            _exchangeRateProperty = this.RegisterSimpleProperty("ExchangeRate", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FExchangeRate" });
            // DC is stored as a plain int code rather than an enum, so the type accepts any
            // integer; which values mean debit or credit is not defined here.
            _dcProperty = this.RegisterSimpleProperty("DC", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FDC" });
            _settleTypeIDProperty = this.RegisterSimpleProperty("SettleTypeID", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FSettleTypeID" });
            _settleNoProperty = this.RegisterSimpleProperty("SettleNo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSettleNo" });
            // Debit and Credit are kept as two separate decimal columns alongside DC and Amount;
            // nothing in this type keeps these values consistent with one another.
            _debitProperty = this.RegisterSimpleProperty("Debit", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FDebit" });
            _creditProperty = this.RegisterSimpleProperty("Credit", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FCredit" });
            _measureUnitIDProperty = this.RegisterSimpleProperty("MeasureUnitID", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FMeasureUnitID" });
            // UnitPrice, Quantity and the two unit quantities below are all decimal, so fractional
            // quantities keep their exact digits rather than picking up binary floating-point
            // rounding.
            _unitPriceProperty = this.RegisterSimpleProperty("UnitPrice", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FUnitPrice" });
            _quantityProperty = this.RegisterSimpleProperty("Quantity", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FQuantity" });
            _baseUnitQtyProperty = this.RegisterSimpleProperty("BaseUnitQty", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FBaseUnitQty" });
            _acctUnitQtyProperty = this.RegisterSimpleProperty("AcctUnitQty", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FAcctUnitQty" });
            // BusNo and VchTemplateInfo are free-form strings, and the type does not check their
            // content or format.
            _busNoProperty = this.RegisterSimpleProperty("BusNo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FBusNo" });
            _vchTemplateInfo = this.RegisterSimpleProperty("VchTemplateInfo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVchTemplateInfo" });

            //数据库忽略字段
            _vchEntryIdProperty = this.RegisterSimpleProperty("VchEntryId", typeof(string), null, false, new DbIgnoreAttribute());
            // From VchEntryId down, each property carries DbIgnoreAttribute instead of a
            // SimplePropertyAttribute alias, so it has no column in TABLENAME. Values can be set
            // and read on a live object, but the ORM does not write them or read them back, so a
            // reloaded entry starts without them. VchEntryId and AcctMapId are strings here,
            // although AccountId and DetailId above are ints.
            _acctMapIDProperty = this.RegisterSimpleProperty("AcctMapId", typeof(string), null, false, new DbIgnoreAttribute());
            _detailDescProperty = this.RegisterSimpleProperty("DetailDesc", typeof(string), null, false, new DbIgnoreAttribute());
            // The two bool flags are in-memory switches only. Because they are not persisted, any
            // caller relying on them has to set them again after each load.
            _isAutoCalRateProperty = this.RegisterSimpleProperty("IsAutoCalRate", typeof(bool), null, false, new DbIgnoreAttribute());
            _isAutoCalAmountForProperty = this.RegisterSimpleProperty("IsAutoCalAmountFor", typeof(bool), null, false, new DbIgnoreAttribute());
            _profitProperty = this.RegisterSimpleProperty("Profit", typeof(string), null, false, new DbIgnoreAttribute());
            // UnitGroupType is the only int among the ignored properties; like the others, its
            // value does not survive a save and reload.
            _unitGroupTypeProperty = this.RegisterSimpleProperty("UnitGroupType", typeof(int), null, false, new DbIgnoreAttribute());
        }

        /// <summary>
        /// 反序列化时，由系统自动调用该方法以便子类型重新设置内部成员变量
        /// </summary>
        /// <param name="sender">发出此次调用的实例对象</param>
        protected override void OnDeserialization(object sender)
        {
            // The base call comes first so that the type's Properties collection is restored
            // before the lookups below index into it.
            base.OnDeserialization(sender);
            // Each lookup uses the exact name registered in CreateProperties. There are 29
            // registrations and 29 lookups, so adding a property means adding a line to both
            // methods; otherwise its field is not rebound on a deserialized type.
            this._idProperty = this.Properties["Id"];
            this._vchEntryIdProperty = this.Properties["VchEntryId"];
            this._entrySeqProperty = this.Properties["EntrySeq"];
            this._explanationProperty = this.Properties["Explanation"];
            this._acctMapIDProperty = this.Properties["AcctMapId"];
            this._accountIdProperty = this.Properties["AccountId"];
            this._detailIdProperty = this.Properties["DetailId"];
            this._detailDescProperty = this.Properties["DetailDesc"];
            this._isAutoCalAmountForProperty = this.Properties["IsAutoCalAmountFor"];
            this._amountForProperty = this.Properties["AmountFor"];
            this._amountProperty = this.Properties["Amount"];
            this._currencyIdProperty = this.Properties["CurrencyId"];
            this._exchangeRateTypeProperty = this.Properties["ExchangeRateType"];
            this._isAutoCalRateProperty = this.Properties["IsAutoCalRate"];
            this._exchangeRateProperty = this.Properties["ExchangeRate"];
            this._dcProperty = this.Properties["DC"];
            this._settleTypeIDProperty = this.Properties["SettleTypeID"];
            this._settleNoProperty = this.Properties["SettleNo"];
            this._debitProperty = this.Properties["Debit"];
            this._creditProperty = this.Properties["Credit"];
            this._profitProperty = this.Properties["Profit"];
            this._measureUnitIDProperty = this.Properties["MeasureUnitID"];
            this._unitPriceProperty = this.Properties["UnitPrice"];
            this._quantityProperty = this.Properties["Quantity"];
            this._acctUnitQtyProperty = this.Properties["AcctUnitQty"];
            this._baseUnitQtyProperty = this.Properties["BaseUnitQty"];
            this._unitGroupTypeProperty = this.Properties["UnitGroupType"];
            this._busNoProperty = this.Properties["BusNo"];
            this._vchTemplateInfo = this.Properties["VchTemplateInfo"];
        }


        /// <summary>
        /// Returns the handle cached for Id. Like every getter below, it performs no lookup of its
        /// own, so it yields null if neither CreateProperties nor OnDeserialization has filled the
        /// field.
        /// </summary>
        public DynamicProperty IdProperty
        {
            get
            {
                return this._idProperty;
            }
        }

        /// <summary>
        /// 凭证分录ID
        /// </summary>
        public DynamicProperty VchEntryIdProperty
        {
            get
            {
                return this._vchEntryIdProperty;
            }
        }

        /// <summary>
        /// 摘要
        /// </summary>
        public DynamicProperty ExplanationProperty
        {
            get
            {
                return this._explanationProperty;
            }
        }

        /// <summary>
        /// 科目映射ID
        /// </summary>
        public DynamicProperty AcctMapIDProperty
        {
            get
            {
                return this._acctMapIDProperty;
            }
        }

        /// <summary>
        /// 科目ID
        /// </summary>
        public DynamicProperty AccountIdProperty
        {
            get
            {
                return this._accountIdProperty;
            }
        }

        /// <summary>
        /// 核算维度组合ID
        /// </summary>
        public DynamicProperty DetailIdProperty
        {
            get
            {
                return this._detailIdProperty;
            }
        }

        /// <summary>
        /// 核算维度组合描述
        /// </summary>
        public DynamicProperty DetailDescProperty
        {
            get
            {
                return this._detailDescProperty;
            }
        }

        /// <summary>
        /// 是否自动计算原币金额
        /// </summary>
        public DynamicProperty IsAutoCalAmountForProperty
        {
            get
            {
                return this._isAutoCalAmountForProperty;
            }
        }

        /// <summary>
        /// 原币账面金额
        /// </summary>
        public DynamicProperty AmountForProperty
        {
            // Handle for the AmountFor decimal mapped to FAmountFor; its value is independent of
            // the Amount handle below.
            get
            {
                return this._amountForProperty;
            }
        }

        /// <summary>
        /// 账面金额
        /// </summary>
        public DynamicProperty AmountProperty
        {
            get
            {
                return this._amountProperty;
            }
        }

        /// <summary>
        /// 币别ID
        /// </summary>
        public DynamicProperty CurrencyIdProperty
        {
            get
            {
                return this._currencyIdProperty;
            }
        }

        /// <summary>
        /// 汇率类型ID
        /// </summary>
        public DynamicProperty ExchangeRateTypeProperty
        {
            get
            {
                return this._exchangeRateTypeProperty;
            }
        }

        /// <summary>
        /// 是否自动计算汇率
        /// </summary>
        public DynamicProperty IsAutoCalRateProperty
        {
            get
            {
                return this._isAutoCalRateProperty;
            }
        }

        /// <summary>
        /// 账簿汇率
        /// </summary>
        public DynamicProperty ExchangeRateProperty
        {
            // Handle for the ExchangeRate decimal mapped to FExchangeRate; whether it is
            // recalculated depends on callers reading the in-memory IsAutoCalRate flag.
            get
            {
                return this._exchangeRateProperty;
            }
        }

        /// <summary>
        /// 借贷方向代码
        /// </summary>
        public DynamicProperty DCProperty
        {
            // Handle for the int DC code mapped to FDC.
            get
            {
                return this._dcProperty;
            }
        }

        /// <summary>
        /// 结算方式ID
        /// </summary>
        public DynamicProperty SettleTypeIDProperty
        {
            get
            {
                return this._settleTypeIDProperty;
            }
        }

        /// <summary>
        /// 结算号
        /// </summary>
        public DynamicProperty SettleNoProperty
        {
            get
            {
                return this._settleNoProperty;
            }
        }

        /// <summary>
        /// 借方
        /// </summary>
        public DynamicProperty DebitProperty
        {
            get
            {
                return this._debitProperty;
            }
        }

        /// <summary>
        /// 贷方
        /// </summary>
        public DynamicProperty CreditProperty
        {
            get
            {
                return this._creditProperty;
            }
        }

        /// <summary>
        /// 分录序号
        /// </summary>
        public DynamicProperty EntrySeqProperty
        {
            get
            {
                return this._entrySeqProperty;
            }
        }
        /// <summary>
        /// 损益类别
        /// </summary>
        public DynamicProperty ProfitProperty
        {
            get
            {
                return this._profitProperty;
            }
        }


        /// <summary>
        /// 计量单位ID
        /// </summary>
        public DynamicProperty MeasureUnitIDProperty
        {
            get
            {
                return this._measureUnitIDProperty;
            }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public DynamicProperty UnitPriceProperty
        {
            get
            {
                return this._unitPriceProperty;
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public DynamicProperty QuantityProperty
        {
            get
            {
                return this._quantityProperty;
            }
        }

        /// <summary>
        /// Handle for the AcctUnitQty decimal property mapped to FAcctUnitQty.
        /// </summary>
        public DynamicProperty AcctUnitQtyProperty
        {
            get
            {
                return this._acctUnitQtyProperty;
            }
        }

        /// <summary>
        /// Handle for the BaseUnitQty decimal property mapped to FBaseUnitQty.
        /// </summary>
        public DynamicProperty BaseUnitQtyProperty
        {
            get
            {
                return this._baseUnitQtyProperty;
            }
        }

        /// <summary>
        /// 计量单位组
        /// </summary>
        public DynamicProperty UnitGroupTypeProperty
        {
            // Handle for UnitGroupType, one of the DbIgnore properties, so values written through
            // it are not stored.
            get
            {
                return this._unitGroupTypeProperty;
            }
        }

        /// <summary>
        /// 业务编码
        /// </summary>
        public DynamicProperty BusNoProperty
        {
            get
            {
                return this._busNoProperty;
            }
        }

        /// <summary>
        /// 凭证模版信息
        /// </summary>
        public DynamicProperty VchTemplateInfoProperty
        {
            // Exposes _vchTemplateInfo, the handle for the VchTemplateInfo string mapped to
            // FVchTemplateInfo; unlike the other getters, its backing field name has no Property
            // suffix.
            get
            {
                return this._vchTemplateInfo;
            }
        }
        #endregion

    }
}
