/*
 * Wraps a raw DynamicObject that holds a write-off scheme (核销方案) in typed C# properties, with a
 * collection of entry rows. Each entry row links a debit and a credit match object, and can also
 * link an adjustment bill type and an adjustment reason. The static constructors build the dynamic
 * types once, give each one its table alias, and register every property with its column alias;
 * the nested classes register their own properties against the outer class's cached types. Getters
 * read through DynamicProperty.GetValue on DataEntity, and most setters go through the base
 * SetValue with a form field key. Implicit conversions let a plain DynamicObject be used wherever
 * one of these wrappers is expected.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// 核销方案
    /// </summary>
    [Serializable]
    public class AP_MatchBill : NameNumberView
    {
        #region 动态对象属性
            /// <summary>
            /// AP_MatchBillEntry
            /// </summary>
            public static readonly DynamicProperty AP_MatchBillEntryListProperty;

		#endregion

        #region 构造函数
        /// <summary>
        /// Wraps an existing data object without a form model; the two-argument constructor below
        /// also passes a model, which the entry list at AP_MatchBillEntryList hands to its
        /// collection wrapper.
        /// </summary>
        public AP_MatchBill(DynamicObject obj) : base(obj)
        {
        }
        
        public AP_MatchBill(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }
        #endregion

        #region 隐式转换
        /// <summary>
        /// A null object gives null rather than an empty wrapper. Any other object gets a new
        /// wrapper on every conversion, so two conversions of the same object are never the same
        /// reference.
        /// </summary>
        public static implicit operator AP_MatchBill(DynamicObject obj)
        {
            return (obj == null) ? null : new AP_MatchBill(obj);
        }
        #endregion

        #region 构造动态类行并缓存
        /// <summary>
        /// These cached types are protected static so the nested classes can register their
        /// properties on them. The last three are only targets of entry references and are never
        /// instantiated as header data here.
        /// </summary>
        protected static readonly DynamicObjectType AP_MatchBillType;
        protected static readonly DynamicObjectType AP_MatchBillEntryType;
        protected static readonly DynamicObjectType AP_MatchConfigType;
        protected static readonly DynamicObjectType BILLTYPEType;
        protected static readonly DynamicObjectType NeedTypeBillType;
        static AP_MatchBill()
        {
            // The header type extends the shared NameNumberView type and maps to table
            // T_AP_MatchBill through its alias; each type below names its own table in the same
            // way.
            AP_MatchBillType = new DynamicObjectType("AP_MatchBill", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias="T_AP_MatchBill" });
            // Entry rows extend IdView rather than NameNumberView, so they carry an id but no name
            // or number of their own.
            AP_MatchBillEntryType = new DynamicObjectType("AP_MatchBillEntry", IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias="T_AP_MatchBillEntry" });
            AP_MatchConfigType = new DynamicObjectType("AP_MatchConfig", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias="T_AP_MatchConfig" });
            BILLTYPEType = new DynamicObjectType("BILLTYPE", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias="T_BAS_BILLTYPE" });
            NeedTypeBillType = new DynamicObjectType("NeedTypeBill", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias="T_META_NEEDTYPEBILL" });
            // Makes entry rows a child collection of the header under the name AP_MatchBillEntry;
            // the list wrapper in AP_MatchBillEntryList reads this property from DataEntity.
            AP_MatchBillEntryListProperty = AP_MatchBillType.RegisterCollectionProperty("AP_MatchBillEntry", AP_MatchBillEntryType);
            DocumentStatusProperty = AP_MatchBillType.RegisterSimpleProperty("DocumentStatus", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias="FDOCUMENTSTATUS" });
            // Exposed as Boolean but stored in a fixed-length string column through DbType
            // StringFixedLength; FISDefaultAllow on the next line is stored the same way.
            FIsAllowUserEditProperty = AP_MatchBillType.RegisterSimpleProperty("FIsAllowUserEdit", typeof(System.Boolean), null, false, new SimplePropertyAttribute() { Alias="FISALLOWUSEREDIT", DbType = System.Data.DbType.StringFixedLength });
            FISDefaultAllowProperty = AP_MatchBillType.RegisterSimpleProperty("FISDefaultAllow", typeof(System.Boolean), null, false, new SimplePropertyAttribute() { Alias="FISDEFAULTALLOW", DbType = System.Data.DbType.StringFixedLength });
            FMatchFieldNameProperty = AP_MatchBillType.RegisterSimpleProperty("FMatchFieldName", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias="FMATCHFIELDNAME" });
            FMatchTypeProperty = AP_MatchBillType.RegisterSimpleProperty("FMatchType", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias="FMATCHTYPE" });
            ForbidStatusProperty = AP_MatchBillType.RegisterSimpleProperty("ForbidStatus", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias="FFORBIDSTATUS" });
            // Only the key property gets the true argument on SimplePropertyAttribute, and it maps
            // to column FID. The three reference types below use the same pattern for their keys.
            IdProperty = AP_MatchBillType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(true) { Alias="FID" });
        }
        #endregion

        #region 单据体
        /// <summary>
        /// AP_MatchBillEntry
        /// </summary>
        [Serializable]
        public class AP_MatchBillEntry : IdView
        {
            #region 动态对象属性
            /// <summary>
            /// FAdjBillTypeId
            /// </summary>
            public static readonly DynamicProperty FAdjBillTypeIdProperty;
            /// <summary>
            /// FAdjBillTypeId_Id
            /// </summary>
            public static readonly DynamicProperty FAdjBillTypeId_IdProperty;
            /// <summary>
            /// FAdjFromId
            /// </summary>
            public static readonly DynamicProperty FAdjFromIdProperty;
            /// <summary>
            /// FAdjFromId_Id
            /// </summary>
            public static readonly DynamicProperty FAdjFromId_IdProperty;
            /// <summary>
            /// FCreditMatchBillId
            /// </summary>
            public static readonly DynamicProperty FCreditMatchBillIdProperty;
            /// <summary>
            /// FCreditMatchBillId_Id
            /// </summary>
            public static readonly DynamicProperty FCreditMatchBillId_IdProperty;
            /// <summary>
            /// FDebitMatchBillId
            /// </summary>
            public static readonly DynamicProperty FDebitMatchBillIdProperty;
            /// <summary>
            /// FDebitMatchBillId_Id
            /// </summary>
            public static readonly DynamicProperty FDebitMatchBillId_IdProperty;
            /// <summary>
            /// FDirectProduce
            /// </summary>
            public static readonly DynamicProperty FDirectProduceProperty;
            /// <summary>
            /// FIsAllowMatch
            /// </summary>
            public static readonly DynamicProperty FIsAllowMatchProperty;
            /// <summary>
            /// Seq
            /// </summary>
            public static readonly DynamicProperty SeqProperty;

            #endregion

            #region 构造函数
            /// <summary>
            /// Entry wrappers are normally produced by the header's AP_MatchBillEntryList or by the
            /// implicit conversion, not built by hand.
            /// </summary>
            public AP_MatchBillEntry(DynamicObject obj) : base(obj)
            {
            }
            
            public AP_MatchBillEntry(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }
            #endregion

            #region 构造动态类行并缓存
            /// <summary>
            /// Runs on the first use of AP_MatchBillEntry. Reading
            /// AP_MatchBill.AP_MatchBillEntryType first triggers AP_MatchBill's static constructor,
            /// so the entry type already exists when these registrations run.
            /// </summary>
            static AP_MatchBillEntry()
            {
                // Each reference is registered twice. The complex property holds the referenced
                // object and carries DbIgnoreAttribute, so it has no column. The paired _Id simple
                // property holds the key and is the one mapped to a column.
                FAdjBillTypeIdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterComplexProperty("FAdjBillTypeId", AP_MatchBill.BILLTYPEType, false, new DbIgnoreAttribute());
                // Typed String because BILLTYPE's key is a String (FBILLTYPEID). The same holds
                // for FAdjFromId_Id against NeedTypeBill's FBILLFORMID.
                FAdjBillTypeId_IdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterSimpleProperty("FAdjBillTypeId_Id", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias="FADJBILLTYPEID" });
                FAdjFromIdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterComplexProperty("FAdjFromId", AP_MatchBill.NeedTypeBillType, false, new DbIgnoreAttribute());
                FAdjFromId_IdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterSimpleProperty("FAdjFromId_Id", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias="FADJFROMID" });
                // The debit and credit references both point at the same AP_MatchConfig type; the
                // two sides of a row differ only by property name and column.
                FCreditMatchBillIdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterComplexProperty("FCreditMatchBillId", AP_MatchBill.AP_MatchConfigType, false, new DbIgnoreAttribute());
                // Typed Int64 to match AP_MatchConfig's Int64 key at FID. A mismatch would break
                // the cast in the FCreditMatchBillId_Id getter.
                FCreditMatchBillId_IdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterSimpleProperty("FCreditMatchBillId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias="FCREDITMATCHBILLID" });
                FDebitMatchBillIdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterComplexProperty("FDebitMatchBillId", AP_MatchBill.AP_MatchConfigType, false, new DbIgnoreAttribute());
                FDebitMatchBillId_IdProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterSimpleProperty("FDebitMatchBillId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias="FDEBITMATCHBILLID" });
                FDirectProduceProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterSimpleProperty("FDirectProduce", typeof(System.Boolean), null, false, new SimplePropertyAttribute() { Alias="FDirectProduce", DbType = System.Data.DbType.StringFixedLength });
                FIsAllowMatchProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterSimpleProperty("FIsAllowMatch", typeof(System.Boolean), null, false, new SimplePropertyAttribute() { Alias="FIsAllowMatch", DbType = System.Data.DbType.StringFixedLength });
                // The row order number maps to column FSeqId, not FSEQ.
                SeqProperty = AP_MatchBill.AP_MatchBillEntryType.RegisterSimpleProperty("Seq", typeof(System.Int32), null, false, new SimplePropertyAttribute() { Alias="FSeqId" });
            }
            #endregion

                #region 隐式转换
                /// <summary>
                /// Same rule as the header conversion: null stays null, and anything else gets a
                /// new wrapper each time.
                /// </summary>
                public static implicit operator AP_MatchBillEntry(DynamicObject obj)
                {
                    return (obj == null) ? null : new AP_MatchBillEntry(obj);
                }
                #endregion

            #region 属性
            /// <summary>
            /// 调整单据类型
            /// </summary>
            public AP_MatchBill.BILLTYPE FAdjBillTypeId
            {
                get
                {
                    // The value is cast to DynamicObject and then passed through BILLTYPE's
                    // implicit operator, so an unset reference comes back as null instead of
                    // throwing. There is no setter; the reference is changed through
                    // FAdjBillTypeId_Id.
                    return (AP_MatchBill.BILLTYPE)(DynamicObject) FAdjBillTypeIdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 编码
            /// </summary>
            public System.String FAdjBillTypeId_Id
            {
                get
                {
                    return (System.String)FAdjBillTypeId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Passes the reference field's key, FAdjBillTypeId, not the name of the _Id
                    // property. The key is handed to the base SetValue together with the id
                    // property.
                    this.SetValue(FAdjBillTypeId_IdProperty, "FAdjBillTypeId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 调整原因
            /// </summary>
            public AP_MatchBill.NeedTypeBill FAdjFromId
            {
                get
                {
                    return (AP_MatchBill.NeedTypeBill)(DynamicObject) FAdjFromIdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 编码
            /// </summary>
            public System.String FAdjFromId_Id
            {
                get
                {
                    return (System.String)FAdjFromId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(FAdjFromId_IdProperty, "FAdjFromId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 核销对象(贷)
            /// </summary>
            public AP_MatchBill.AP_MatchConfig FCreditMatchBillId
            {
                get
                {
                    // Reads the referenced match object for the credit side. Like the other
                    // reference getters, it returns null when nothing is linked.
                    return (AP_MatchBill.AP_MatchConfig)(DynamicObject) FCreditMatchBillIdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 主键
            /// </summary>
            public System.Int64 FCreditMatchBillId_Id
            {
                get
                {
                    // Unboxing needs a boxed Int64 here; a null value or any other boxed numeric
                    // type would throw at this cast.
                    return (System.Int64)FCreditMatchBillId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // To change the credit-side link, write the key here; the FCreditMatchBillId
                    // getter has no setter.
                    this.SetValue(FCreditMatchBillId_IdProperty, "FCreditMatchBillId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 核销对象(借)
            /// </summary>
            public AP_MatchBill.AP_MatchConfig FDebitMatchBillId
            {
                get
                {
                    return (AP_MatchBill.AP_MatchConfig)(DynamicObject) FDebitMatchBillIdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 主键
            /// </summary>
            public System.Int64 FDebitMatchBillId_Id
            {
                get
                {
                    return (System.Int64)FDebitMatchBillId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Mirrors the credit side: the debit key is written under the field key
                    // FDebitMatchBillId.
                    this.SetValue(FDebitMatchBillId_IdProperty, "FDebitMatchBillId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 直推
            /// </summary>
            public System.Boolean FDirectProduce
            {
                get
                {
                    return (System.Boolean)FDirectProduceProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes the flag through SetValue; the value is stored in a fixed-length
                    // string column, like FIsAllowMatch below.
                    this.SetValue(FDirectProduceProperty, "FDirectProduce", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 允许匹配
            /// </summary>
            public System.Boolean FIsAllowMatch
            {
                get
                {
                    return (System.Boolean)FIsAllowMatchProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(FIsAllowMatchProperty, "FIsAllowMatch", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 序号
            /// </summary>
            public System.Int32 Seq
            {
                get
                {
                    return (System.Int32) SeqProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Unlike the other setters, this writes straight to the DynamicProperty
                    // without going through SetValue and a field key.
                    SeqProperty.SetValue(this.DataEntity,value);
                }
            }

            /// <summary>
            /// 核销条件连接符
            /// </summary>
            public long FJoinId { get; set; }

            /// <summary>
            /// 是否默认反向匹配（默认核销对象不同单据匹配）
            /// </summary>
            public bool FMatchZF { get; set; }

            /// <summary>
            /// 匹配字段名
            /// </summary>
            public string MatchFieldName { get; set; }

            /// <summary>
            /// The members from FJoinId to CrebitMustFields are plain instance members, never
            /// registered as dynamic properties. They live only on this wrapper object, and a fresh
            /// conversion of the same DynamicObject starts with them empty. Setting
            /// MustFieldFormula builds a new BOSExpression from the string on each assignment.
            /// Because MustFieldFormulaExpress has its own public setter, assigning it directly can
            /// leave it out of step with the formula text.
            /// </summary>
            string _mustFieldFormula;
            /// <summary>
            /// 必填字段公式
            /// </summary>
            public string MustFieldFormula { get { return _mustFieldFormula; } set { _mustFieldFormula = value; MustFieldFormulaExpress = new Kingdee.BOS.Scripting.BOSExpression(_mustFieldFormula); } }
            /// <summary>
            /// 必填字段公式
            /// </summary>
            public Kingdee.BOS.Scripting.BOSExpression MustFieldFormulaExpress { get; set; }

            /// <summary>
            /// 借方必填字段集合
            /// </summary>
            public Dictionary<string, string> DebitMustFields { get; set; }

            /// <summary>
            /// 贷方必填字段集合
            /// </summary>
            public Dictionary<string, string> CrebitMustFields { get; set; }
            #endregion
        }

        /// <summary>
        /// AP_MatchConfig
        /// </summary>
        [Serializable]
        public class AP_MatchConfig : NameNumberView
        {
            #region 动态对象属性
            /// <summary>
            /// Id
            /// </summary>
            public static readonly DynamicProperty IdProperty;

            #endregion

            #region 构造函数
            /// <summary>
            /// Has only the single-object constructor, so it is built from DynamicObject values
            /// alone, for example through the FDebitMatchBillId and FCreditMatchBillId getters.
            /// </summary>
            public AP_MatchConfig(DynamicObject obj) : base(obj)
            {
            }
            #endregion

            #region 构造动态类行并缓存
            static AP_MatchConfig()
            {
                // Registers the Int64 key at FID, which the entry's debit and credit _Id
                // properties must match in type.
                IdProperty = AP_MatchBill.AP_MatchConfigType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(true) { Alias="FID" });
            }
            #endregion

            #region 隐式转换
            public static implicit operator AP_MatchConfig(DynamicObject obj)
            {
                return (obj == null) ? null : new AP_MatchConfig(obj);
            }
            #endregion

            #region 属性
            /// <summary>
            /// 主键
            /// </summary>
            public System.Int64 Id
            {
                get
                {
                    // Needs a boxed Int64; a null stored key throws at this cast.
                    return (System.Int64) IdProperty.GetValue(this.DataEntity);
                }
            }
            #endregion
        }

        /// <summary>
        /// BILLTYPE
        /// </summary>
        [Serializable]
        public class BILLTYPE : NameNumberView
        {
            #region 动态对象属性
            /// <summary>
            /// Id
            /// </summary>
            public static readonly DynamicProperty IdProperty;

            #endregion

            #region 构造函数
            public BILLTYPE(DynamicObject obj) : base(obj)
            {
            }
            #endregion

            #region 构造动态类行并缓存
            static BILLTYPE()
            {
                // The bill type key is a String at column FBILLTYPEID, which is why the entry's
                // FAdjBillTypeId_Id is typed String.
                IdProperty = AP_MatchBill.BILLTYPEType.RegisterSimpleProperty("Id", typeof(System.String), null, false, new SimplePropertyAttribute(true) { Alias="FBILLTYPEID" });
            }
            #endregion

            #region 隐式转换
            public static implicit operator BILLTYPE(DynamicObject obj)
            {
                return (obj == null) ? null : new BILLTYPE(obj);
            }
            #endregion

            #region 属性
            /// <summary>
            /// 主键
            /// </summary>
            public System.String Id
            {
                get
                {
                    // Read-only: a bill type reached through an entry is only looked at here,
                    // never changed.
                    return (System.String) IdProperty.GetValue(this.DataEntity);
                }
            }
            #endregion
        }

        /// <summary>
        /// NeedTypeBill
        /// </summary>
        [Serializable]
        public class NeedTypeBill : NameNumberView
        {
            #region 动态对象属性
            /// <summary>
            /// Id
            /// </summary>
            public static readonly DynamicProperty IdProperty;

            #endregion

            #region 构造函数
            public NeedTypeBill(DynamicObject obj) : base(obj)
            {
            }
            #endregion

            #region 构造动态类行并缓存
            static NeedTypeBill()
            {
                // The adjustment-reason key is the String at column FBILLFORMID.
                IdProperty = AP_MatchBill.NeedTypeBillType.RegisterSimpleProperty("Id", typeof(System.String), null, false, new SimplePropertyAttribute(true) { Alias="FBILLFORMID" });
            }
            #endregion

            #region 隐式转换
            public static implicit operator NeedTypeBill(DynamicObject obj)
            {
                return (obj == null) ? null : new NeedTypeBill(obj);
            }
            #endregion

            #region 属性
            /// <summary>
            /// 主键
            /// </summary>
            public System.String Id
            {
                get
                {
                    // Read-only in the same way as BILLTYPE.Id; the entry's FAdjFromId_Id is what
                    // changes the link.
                    return (System.String) IdProperty.GetValue(this.DataEntity);
                }
            }
            #endregion
        }

        #endregion

        #region 单据头属性

        #region 属性
        /// <summary>
        /// AP_MatchBillEntry
        /// </summary>
        public DynamicObjectViewCollection<AP_MatchBill.AP_MatchBillEntry> AP_MatchBillEntryList
        {
            get
            {
                // Built lazily on the first get and then cached. It wraps the collection read at
                // that moment, under the form entity key FMatchBillEntry rather than the property
                // name AP_MatchBillEntry. Later gets return the same wrapper without reading the
                // property again.
                this._AP_MatchBillEntryList = this._AP_MatchBillEntryList ?? new DynamicObjectViewCollection4Model<AP_MatchBill.AP_MatchBillEntry>(this.Model,"FMatchBillEntry", (DynamicObjectCollection)AP_MatchBillEntryListProperty.GetValue(this.DataEntity));
                return this._AP_MatchBillEntryList;
            }
        }
        /// <summary>
        /// Holds the cached entry list. It is null until the first read of AP_MatchBillEntryList.
        /// </summary>
        private DynamicObjectViewCollection<AP_MatchBill.AP_MatchBillEntry> _AP_MatchBillEntryList;
        /// <summary>
        /// 单据状态
        /// </summary>
        public static readonly DynamicProperty DocumentStatusProperty;
        /// <summary>
        /// 单据状态
        /// </summary>
        public System.String DocumentStatus
        {
            get
            {
                return (System.String) DocumentStatusProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The field key FDocumentStatus carries the F prefix that the property name
                // DocumentStatus lacks. The getter reads the column alias FDOCUMENTSTATUS.
                this.SetValue(DocumentStatusProperty, "FDocumentStatus", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 是否允许修改
        /// </summary>
        public static readonly DynamicProperty FIsAllowUserEditProperty;
        /// <summary>
        /// 是否允许修改
        /// </summary>
        public System.Boolean FIsAllowUserEdit
        {
            get
            {
                return (System.Boolean) FIsAllowUserEditProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Stored in a fixed-length string column while exposed as Boolean, like
                // FISDefaultAllow.
                this.SetValue(FIsAllowUserEditProperty, "FIsAllowUserEdit", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 是否为默认可用
        /// </summary>
        public static readonly DynamicProperty FISDefaultAllowProperty;
        /// <summary>
        /// 是否为默认可用
        /// </summary>
        public System.Boolean FISDefaultAllow
        {
            get
            {
                return (System.Boolean) FISDefaultAllowProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FISDefaultAllowProperty, "FISDefaultAllow", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 匹配字段名
        /// </summary>
        public static readonly DynamicProperty FMatchFieldNameProperty;
        /// <summary>
        /// 匹配字段名
        /// </summary>
        public System.String FMatchFieldName
        {
            get
            {
                return (System.String) FMatchFieldNameProperty.GetValue(this.DataEntity);
            }
            set
            {
                // This header-level match field name is stored in column FMATCHFIELDNAME. It is
                // separate from the entry's in-memory MatchFieldName, which is never stored.
                this.SetValue(FMatchFieldNameProperty, "FMatchFieldName", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 直推单匹配类型
        /// </summary>
        public static readonly DynamicProperty FMatchTypeProperty;
        /// <summary>
        /// 直推单匹配类型
        /// </summary>
        public System.String FMatchType
        {
            get
            {
                return (System.String) FMatchTypeProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The direct-push match type is kept as a plain string; its allowed values are not
                // enforced here.
                this.SetValue(FMatchTypeProperty, "FMatchType", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 禁用状态
        /// </summary>
        public static readonly DynamicProperty ForbidStatusProperty;
        /// <summary>
        /// 禁用状态
        /// </summary>
        public System.String ForbidStatus
        {
            get
            {
                return (System.String) ForbidStatusProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Passes field key FForbidStatus; the column alias is FFORBIDSTATUS.
                this.SetValue(ForbidStatusProperty, "FForbidStatus", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 主键
        /// </summary>
        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 主键
        /// </summary>
        public System.Int64 Id
        {
            get
            {
                // Unboxing needs a boxed Int64 here as well; a null key throws at this cast.
                return (System.Int64) IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Like Seq, the key is written directly to the DynamicProperty, bypassing SetValue
                // and any field key.
                IdProperty.SetValue(this.DataEntity, value);
            }
        }

        #endregion

        #endregion
    }
}
