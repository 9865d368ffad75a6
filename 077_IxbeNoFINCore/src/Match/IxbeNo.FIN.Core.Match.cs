/*
 * Gives typed read and write access to a match-configuration record held in a Kingdee BOS
 * DynamicObject, along with its entry rows and two referenced record types. A static constructor
 * builds the runtime entity types, each with a parent type and a table alias, and registers one
 * DynamicProperty per field. Every property getter reads through its registered DynamicProperty
 * from DataEntity, and most setters go through the base SetValue with a field key. The nested
 * classes add their own properties to type objects the outer class creates, so the outer static
 * constructor must run first. C# guarantees this, because the nested static constructors read
 * those outer static fields. Implicit conversions let a raw DynamicObject be assigned wherever one
 * of these view types is expected.
 */
using System;
using System.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.FIN.Core.Match
{
    #region 业务实体

    /// <summary>
    /// Wraps one header record and stores no field values of its own, so every read and write lands
    /// on the DynamicObject passed to a constructor.
    /// </summary>
    [Serializable]
    public class AP_MatchConfig : NameNumberView
    {
        #region 构造函数
        
          /// <summary>
          /// Use this when only the data object is at hand; the second constructor also carries the
          /// form model, which FMatchConfigEntryList later passes to its entry collection wrapper.
          /// </summary>
          public AP_MatchConfig(DynamicObject obj) : base(obj) {  }

          public AP_MatchConfig(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
          {
          }

          /// <summary>
          /// A null object converts to null rather than to a view over nothing, so callers can test
          /// the result for null. Any other object gets a fresh wrapper on each conversion, so two
          /// conversions of one object give distinct views over the same data.
          /// </summary>
          public static implicit operator AP_MatchConfig(DynamicObject obj)
          {
              return obj == null ? null : new AP_MatchConfig(obj);
          }
        #endregion
        
        #region 属性定义
        
        /// <summary>
        /// Built once in the static constructor. Every header property below is registered on
        /// AP_MatchConfigType, while AP_FieldConfigType is held here so the nested AP_FieldConfig
        /// and FMatchConfigEntry can register against it.
        /// </summary>
        protected static readonly DynamicObjectType AP_MatchConfigType;
        protected static readonly DynamicObjectType AP_FieldConfigType;


        #region 单据状态
        /// <summary>
        /// Registered under the name DocumentStatus with column alias FDOCUMENTSTATUS, yet the
        /// setter passes the key FDocumentStatus, so the key given to SetValue differs from the
        /// registered property name.
        /// </summary>
        public static readonly DynamicProperty DocumentStatusProperty;
        /// <summary>
        /// 单据状态
        /// </summary>
        public string DocumentStatus
        {
            get
            {
                // A string cast of null is allowed, so this returns null when nothing is stored
                // instead of throwing.
                return (string)DocumentStatusProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(DocumentStatusProperty, "FDocumentStatus", this.DataEntity,value);
            }
        }
        #endregion 
        #region 扣款方向 
        public static readonly DynamicProperty FAmountDirProperty;
        /// <summary>
        /// 扣款方向
        /// </summary>
        public string FAmountDir
        {
            get
            {
                return (string)FAmountDirProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FAmountDirProperty, "FAmountDir", this.DataEntity,value);
            }
        }
        #endregion 
        #region 出纳库存方向 
        public static readonly DynamicProperty FBillDirectionProperty;
        /// <summary>
        /// 出纳库存方向
        /// </summary>
        public string FBillDirection
        {
            get
            {
                return (string)FBillDirectionProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FBillDirectionProperty, "FBillDirection", this.DataEntity,value);
            }
        }
        #endregion 
        #region 扣款单单据类型
        /// <summary>
        /// FBillFromIdProperty holds the referenced bill-type object and is registered with
        /// DbIgnoreAttribute, so it maps to no column; the key itself is stored through
        /// FBillFromId_IdProperty in column FBILLFROMID.
        /// </summary>
        public static readonly DynamicProperty FBillFromIdProperty;
        public static readonly DynamicProperty FBillFromId_IdProperty;
        protected static readonly DynamicObjectType NeedTypeBillType;
        /// <summary>
        /// 扣款单单据类型
        /// </summary>
        public NeedTypeBill FBillFromId
        {
            get                
            {
                // Goes through the NeedTypeBill implicit operator, so an unloaded reference yields
                // null and a loaded one yields a new NeedTypeBill view on each read.
                return ((NeedTypeBill)(DynamicObject)FBillFromIdProperty.GetValue(this.DataEntity));
            }
        }        
        /// <summary>
        /// 扣款单单据类型Id
        /// </summary>
        public string FBillFromId_Id 
        {
            get  
            {
                return (string)FBillFromId_IdProperty.GetValue(this.DataEntity);
            } 
            set 
            {
             // Writes the string key under the field key FBillFromId, the name of the reference
             // field, not under the property name FBillFromId_Id.
             base.SetValue(FBillFromId_IdProperty, "FBillFromId", this.DataEntity,value);
            }
        }
        #endregion 
        #region 默认匹配 
        /// <summary>
        /// Registered as bool but stored with DbType StringFixedLength, so the column holds a
        /// fixed-length string while code sees true or false; FIsAmtOpposite, FIsExpenseBill and
        /// FIsGenBill use the same mapping.
        /// </summary>
        public static readonly DynamicProperty FDefultSelectProperty;
        /// <summary>
        /// 默认匹配
        /// </summary>
        public bool FDefultSelect
        {
            get
            {
                // Unboxing needs a stored bool, so a null or differently typed value makes this
                // cast throw instead of returning false.
                return (bool)FDefultSelectProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FDefultSelectProperty, "FDefultSelect", this.DataEntity,value);
            }
        }
        #endregion 
        #region 对应单据体Key 
        public static readonly DynamicProperty FEntryKeyProperty;
        /// <summary>
        /// 对应单据体Key
        /// </summary>
        public string FEntryKey
        {
            get
            {
                return (string)FEntryKeyProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FEntryKeyProperty, "FEntryKey", this.DataEntity,value);
            }
        }
        #endregion 
        #region 过滤字段 
        /// <summary>
        /// The property and column alias FFITERFIELD are spelled as shown, and that spelling must
        /// be kept wherever the field is addressed by name.
        /// </summary>
        public static readonly DynamicProperty FFiterFieldProperty;
        /// <summary>
        /// 过滤字段
        /// </summary>
        public string FFiterField
        {
            get
            {
                return (string)FFiterFieldProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FFiterFieldProperty, "FFiterField", this.DataEntity,value);
            }
        }
        #endregion 
        #region 扣款金额取反 
        public static readonly DynamicProperty FIsAmtOppositeProperty;
        /// <summary>
        /// 扣款金额取反
        /// </summary>
        public bool FIsAmtOpposite
        {
            get
            {
                return (bool)FIsAmtOppositeProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FIsAmtOppositeProperty, "FIsAmtOpposite", this.DataEntity,value);
            }
        }
        #endregion 
        #region 对应核算单据 
        public static readonly DynamicProperty FIsExpenseBillProperty;
        /// <summary>
        /// 对应核算单据
        /// </summary>
        public bool FIsExpenseBill
        {
            get
            {
                return (bool)FIsExpenseBillProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FIsExpenseBillProperty, "FIsExpenseBill", this.DataEntity,value);
            }
        }
        #endregion 
        #region 是否有单据 
        public static readonly DynamicProperty FIsGenBillProperty;
        /// <summary>
        /// 是否有单据
        /// </summary>
        public bool FIsGenBill
        {
            get
            {
                return (bool)FIsGenBillProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FIsGenBillProperty, "FIsGenBill", this.DataEntity,value);
            }
        }
        #endregion 
        #region 匹配转换设置
        /// <summary>
        /// Row type for the entry collection. It derives from IdView.IdViewType, while the header
        /// and the two referenced types derive from NameNumberViewType.
        /// </summary>
        protected static readonly DynamicObjectType FMatchConfigEntryType;
        public static readonly DynamicProperty FMatchConfigEntryListProperty;
        /// <summary>
        /// 匹配转换设置
        /// </summary>
        private DynamicObjectViewCollection<FMatchConfigEntry> _FMatchConfigEntryList;
        public DynamicObjectViewCollection<FMatchConfigEntry> FMatchConfigEntryList
        {
            get
            {
                // Created on the first read and reused afterwards, so every later read returns the
                // same wrapper bound to the collection object present at that first read. The key
                // FMatchConfigEntry matches the name used in RegisterCollectionProperty.
                this._FMatchConfigEntryList = this._FMatchConfigEntryList ?? new DynamicObjectViewCollection4Model<FMatchConfigEntry>(this.Model,"FMatchConfigEntry",(DynamicObjectCollection)FMatchConfigEntryListProperty.GetValue(this.DataEntity));
                return this._FMatchConfigEntryList;
            }
        }
        #endregion 
        #region 匹配字段名 
        public static readonly DynamicProperty FMatchFieldNameProperty;
        /// <summary>
        /// 匹配字段名
        /// </summary>
        public string FMatchFieldName
        {
            get
            {
                return (string)FMatchFieldNameProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FMatchFieldNameProperty, "FMatchFieldName", this.DataEntity,value);
            }
        }
        #endregion 
        #region 匹配类型 
        public static readonly DynamicProperty FMatchTypeProperty;
        /// <summary>
        /// 匹配类型
        /// </summary>
        public string FMatchType
        {
            get
            {
                return (string)FMatchTypeProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FMatchTypeProperty, "FMatchType", this.DataEntity,value);
            }
        }
        #endregion 
        #region 禁用状态
        /// <summary>
        /// Like DocumentStatus, the registered name is ForbidStatus but the setter passes the key
        /// FForbidStatus, alias FFORBIDSTATUS.
        /// </summary>
        public static readonly DynamicProperty ForbidStatusProperty;
        /// <summary>
        /// 禁用状态
        /// </summary>
        public string ForbidStatus
        {
            get
            {
                return (string)ForbidStatusProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(ForbidStatusProperty, "FForbidStatus", this.DataEntity,value);
            }
        }
        #endregion 
        #region 更新字段 
        public static readonly DynamicProperty FUpdateFieldProperty;
        /// <summary>
        /// 更新字段
        /// </summary>
        public string FUpdateField
        {
            get
            {
                return (string)FUpdateFieldProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FUpdateFieldProperty, "FUpdateField", this.DataEntity,value);
            }
        }
        #endregion 
        #region 主键ID 
        /// <summary>
        /// Mapped to FID. It is registered with SimplePropertyAttribute(true), as is every Id in
        /// this class and its nested classes.
        /// </summary>
        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 主键ID
        /// </summary>
        public long Id
        {
            get
            {
                // Unboxes to long, so the stored value must be a boxed long; a boxed int or a null
                // makes the cast throw.
                return (long)IdProperty.GetValue(this.DataEntity);
            }set
            {
                // Writes straight through the DynamicProperty rather than base.SetValue, so no
                // field key is passed on this path.
                IdProperty.SetValue(this.DataEntity,value);
            }
        }
        #endregion 
        #region 最大匹配行数 
        /// <summary>
        /// No range check is made here, so zero or negative values pass through unchanged. The
        /// alias keeps the mixed-case spelling FMatchMaxCount, as FEntryKey does, while the other
        /// aliases are upper case.
        /// </summary>
        public static readonly DynamicProperty FMatchMaxCountProperty;
        /// <summary>
        /// 最大匹配行数
        /// </summary>
        public long FMatchMaxCount
        {
            get
            {
                return (long)FMatchMaxCountProperty.GetValue(this.DataEntity);
            }set
            {
             base.SetValue(FMatchMaxCountProperty, "FMatchMaxCount", this.DataEntity,value);
            }
        }
        #endregion 
        #endregion
        
        /// <summary>
        /// Runs once, before the first use of AP_MatchConfig. All four entity types are created
        /// before any header property is registered, because the complex property FBillFromId needs
        /// NeedTypeBillType and the collection property needs FMatchConfigEntryType to exist.
        /// </summary>
        static AP_MatchConfig()
        {
            #region 业务实体注册
			// Each type gets a parent type and a table alias: the header maps to T_AP_MatchConfig,
			// entry rows to T_AP_MatchConfigEntry, field records to T_AP_FieldConfig and bill
			// types to T_META_NEEDTYPEBILL.
			AP_MatchConfigType = new DynamicObjectType("AP_MatchConfig", NameNumberViewType, null, DataEntityTypeFlag.None,  new DataEntityTypeAttribute{Alias="T_AP_MatchConfig"});
            AP_FieldConfigType = new DynamicObjectType( "AP_FieldConfig", NameNumberViewType, null, DataEntityTypeFlag.None,  new DataEntityTypeAttribute{Alias="T_AP_FieldConfig"});
            FMatchConfigEntryType = new DynamicObjectType( "FMatchConfigEntry", IdView.IdViewType, null, DataEntityTypeFlag.None,  new DataEntityTypeAttribute{Alias="T_AP_MatchConfigEntry"});
            NeedTypeBillType = new DynamicObjectType( "NeedTypeBill", NameNumberViewType, null, DataEntityTypeFlag.None,  new DataEntityTypeAttribute{Alias="T_META_NEEDTYPEBILL"});
            DocumentStatusProperty = AP_MatchConfigType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new SimplePropertyAttribute{Alias="FDOCUMENTSTATUS"});
            FAmountDirProperty = AP_MatchConfigType.RegisterSimpleProperty("FAmountDir", typeof(string), null, false, new SimplePropertyAttribute{Alias="FAMOUNTDIR"});
            FBillDirectionProperty = AP_MatchConfigType.RegisterSimpleProperty("FBillDirection", typeof(string), null, false, new SimplePropertyAttribute{Alias="FBILLDIRECTION"});
            // DbIgnoreAttribute keeps the referenced object out of the table; the key is mapped to
            // FBILLFROMID by the next registration.
            FBillFromIdProperty = AP_MatchConfigType.RegisterComplexProperty("FBillFromId", NeedTypeBillType, false, new DbIgnoreAttribute());
            FBillFromId_IdProperty = AP_MatchConfigType.RegisterSimpleProperty("FBillFromId_Id", typeof(string), null, false, new SimplePropertyAttribute{Alias="FBILLFROMID"});
            FDefultSelectProperty = AP_MatchConfigType.RegisterSimpleProperty("FDefultSelect", typeof(bool), null, false, new SimplePropertyAttribute{Alias="FDEFULTSELECT", DbType=DbType.StringFixedLength});
            FEntryKeyProperty = AP_MatchConfigType.RegisterSimpleProperty("FEntryKey", typeof(string), null, false, new SimplePropertyAttribute{Alias="FEntryKey"});
            FFiterFieldProperty = AP_MatchConfigType.RegisterSimpleProperty("FFiterField", typeof(string), null, false, new SimplePropertyAttribute{Alias="FFITERFIELD"});
            FIsAmtOppositeProperty = AP_MatchConfigType.RegisterSimpleProperty("FIsAmtOpposite", typeof(bool), null, false, new SimplePropertyAttribute{Alias="FISAMTOPPOSITE", DbType=DbType.StringFixedLength});
            FIsExpenseBillProperty = AP_MatchConfigType.RegisterSimpleProperty("FIsExpenseBill", typeof(bool), null, false, new SimplePropertyAttribute{Alias="FISEXPENSEBILL", DbType=DbType.StringFixedLength});
            FIsGenBillProperty = AP_MatchConfigType.RegisterSimpleProperty("FIsGenBill", typeof(bool), null, false, new SimplePropertyAttribute{Alias="FISGENBILL", DbType=DbType.StringFixedLength});
            // The collection is named FMatchConfigEntry, the same key the entry-list getter passes
            // to its wrapper, and its rows are of FMatchConfigEntryType.
            FMatchConfigEntryListProperty = AP_MatchConfigType.RegisterCollectionProperty("FMatchConfigEntry",FMatchConfigEntryType,null);
            FMatchFieldNameProperty = AP_MatchConfigType.RegisterSimpleProperty("FMatchFieldName", typeof(string), null, false, new SimplePropertyAttribute{Alias="FMATCHFIELDNAME"});
            FMatchTypeProperty = AP_MatchConfigType.RegisterSimpleProperty("FMatchType", typeof(string), null, false, new SimplePropertyAttribute{Alias="FMATCHTYPE"});
            ForbidStatusProperty = AP_MatchConfigType.RegisterSimpleProperty("ForbidStatus", typeof(string), null, false, new SimplePropertyAttribute{Alias="FFORBIDSTATUS"});
            FUpdateFieldProperty = AP_MatchConfigType.RegisterSimpleProperty("FUpdateField", typeof(string), null, false, new SimplePropertyAttribute{Alias="FUPDATEFIELD"});
            IdProperty = AP_MatchConfigType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true){Alias="FID"});
            FMatchMaxCountProperty = AP_MatchConfigType.RegisterSimpleProperty("FMatchMaxCount", typeof(long), null, false, new SimplePropertyAttribute{Alias="FMatchMaxCount"});

            #endregion 
        }
        #region 业务实体定义
        /// <summary>
        /// Read-only view of the record an entry's FFieldId points to. It exposes only Id and has
        /// no constructor that takes a form model.
        /// </summary>
        [Serializable]
        public class AP_FieldConfig : NameNumberView
        {
            #region 构造函数
        
              public AP_FieldConfig(DynamicObject obj) : base(obj) {  }

              /// <summary>
              /// Null maps to null, and any other object gets a new view, as with the header's
              /// operator; FFieldId relies on this when it casts.
              /// </summary>
              public static implicit operator AP_MatchConfig.AP_FieldConfig(DynamicObject obj)
              {
                return obj == null ? null : new AP_MatchConfig.AP_FieldConfig(obj);
              }
            #endregion
        
            #region 属性定义

            #region 主键ID 
            public static readonly DynamicProperty IdProperty;
            /// <summary>
            /// 主键ID
            /// </summary>
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
            }
            #endregion 
            #endregion
        
            /// <summary>
            /// Adds Id to the outer AP_FieldConfigType. Reading that protected static field
            /// triggers AP_MatchConfig's static constructor first, so the type object already
            /// exists when this registration runs.
            /// </summary>
            static AP_FieldConfig()
            {
                #region 业务实体注册
			     IdProperty = AP_MatchConfig.AP_FieldConfigType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true){Alias="FID"});
                #endregion 
            }
        }

        /// <summary>
        /// View over one row of the FMatchConfigEntry collection; the header's entry list wraps its
        /// rows with this type.
        /// </summary>
        [Serializable]
        public class FMatchConfigEntry : IdView
        {
            #region 构造函数
        
              public FMatchConfigEntry(DynamicObject obj) : base(obj) {  }

              public FMatchConfigEntry(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
              {
              }

              /// <summary>
              /// Returns null for a null row, otherwise a fresh row view without a form model.
              /// </summary>
              public static implicit operator AP_MatchConfig.FMatchConfigEntry(DynamicObject obj)
              {
                  return obj == null ? null : new AP_MatchConfig.FMatchConfigEntry(obj);
              }
            #endregion
        
            #region 属性定义

            #region 默认值 
            public static readonly DynamicProperty FDefluteValueProperty;
            /// <summary>
            /// 默认值
            /// </summary>
            public string FDefluteValue
            {
                get
                {
                    return (string)FDefluteValueProperty.GetValue(this.DataEntity);
                }set
                {
                 base.SetValue(FDefluteValueProperty, "FDefluteValue", this.DataEntity,value);
                }
            }
            #endregion 
            #region 对应单据体字段
            /// <summary>
            /// FFieldIdProperty carries the referenced AP_FieldConfig object and is not stored;
            /// FFieldId_IdProperty carries its long key in column FFIELDID.
            /// </summary>
            public static readonly DynamicProperty FFieldIdProperty;
            public static readonly DynamicProperty FFieldId_IdProperty;
            /// <summary>
            /// 对应单据体字段
            /// </summary>
            public AP_FieldConfig FFieldId
            {
                get                
                {
                    // Yields null when no field record is loaded; otherwise it yields a new
                    // AP_FieldConfig view on each read.
                    return ((AP_FieldConfig)(DynamicObject)FFieldIdProperty.GetValue(this.DataEntity));
                }
            }        
            /// <summary>
            /// 对应单据体字段Id
            /// </summary>
            public long FFieldId_Id 
            {
                get  
                {
                    // Unboxes to long, so the row must hold a boxed long here; a null throws
                    // rather than reading as zero.
                    return (long)FFieldId_IdProperty.GetValue(this.DataEntity);
                } 
                set 
                {
                 // Passes the field key FFieldId, the reference field's name, instead of
                 // FFieldId_Id.
                 base.SetValue(FFieldId_IdProperty, "FFieldId", this.DataEntity,value);
                }
            }
            #endregion 
            #region 字段名 
            public static readonly DynamicProperty FFieldKeyProperty;
            /// <summary>
            /// 字段名
            /// </summary>
            public string FFieldKey
            {
                get
                {
                    return (string)FFieldKeyProperty.GetValue(this.DataEntity);
                }set
                {
                 base.SetValue(FFieldKeyProperty, "FFieldKey", this.DataEntity,value);
                }
            }
            #endregion 
            #region 序号 
            /// <summary>
            /// Row sequence as an int, mapped to FSeq.
            /// </summary>
            public static readonly DynamicProperty SeqProperty;
            /// <summary>
            /// 序号
            /// </summary>
            public int Seq
            {
                get
                {
                    return (int)SeqProperty.GetValue(this.DataEntity);
                }set
                {
                    // Like the header Id setter, this writes through the DynamicProperty directly,
                    // bypassing base.SetValue.
                    SeqProperty.SetValue(this.DataEntity,value);
                }
            }
            #endregion 
            #endregion
        
            /// <summary>
            /// Registers the row fields on FMatchConfigEntryType and points FFieldId at
            /// AP_FieldConfigType, linking rows to field records. These registrations run only when
            /// FMatchConfigEntry is first used, not when the outer class initialises.
            /// </summary>
            static FMatchConfigEntry()
            {
                #region 业务实体注册
			     FDefluteValueProperty = FMatchConfigEntryType.RegisterSimpleProperty("FDefluteValue", typeof(string), null, false, new SimplePropertyAttribute{Alias="FDEFLUTEVALUE"});
                 // DbIgnoreAttribute again keeps the referenced object out of the table; only the
                 // key registered next is stored, in FFIELDID.
                 FFieldIdProperty = FMatchConfigEntryType.RegisterComplexProperty("FFieldId", AP_MatchConfig.AP_FieldConfigType, false, new DbIgnoreAttribute());
			     FFieldId_IdProperty = FMatchConfigEntryType.RegisterSimpleProperty("FFieldId_Id", typeof(long), null, false, new SimplePropertyAttribute{Alias="FFIELDID"});
			     FFieldKeyProperty = FMatchConfigEntryType.RegisterSimpleProperty("FFieldKey", typeof(string), null, false, new SimplePropertyAttribute{Alias="FFIELDKEY"});
			     SeqProperty = FMatchConfigEntryType.RegisterSimpleProperty("Seq", typeof(int), null, false, new SimplePropertyAttribute{Alias="FSeq"});

                #endregion 
            }
        }

        /// <summary>
        /// View of the bill-type record behind the header's FBillFromId. Its key is a string,
        /// matching the string FBillFromId_Id on the header.
        /// </summary>
        [Serializable]
        public class NeedTypeBill : NameNumberView
        {
            #region 构造函数
        
              public NeedTypeBill(DynamicObject obj) : base(obj) {  }

              public static implicit operator AP_MatchConfig.NeedTypeBill(DynamicObject obj)
              {
                return obj == null ? null : new AP_MatchConfig.NeedTypeBill(obj);
              }
            #endregion
        
            #region 属性定义

            #region 主键ID 
            public static readonly DynamicProperty IdProperty;
            /// <summary>
            /// 主键ID
            /// </summary>
            public string Id
            {
                get
                {
                    return (string)IdProperty.GetValue(this.DataEntity);
                }
            }
            #endregion 
            #endregion
        
            /// <summary>
            /// Runs on first use of NeedTypeBill and reads the outer NeedTypeBillType, so
            /// AP_MatchConfig's static constructor has already created that type.
            /// </summary>
            static NeedTypeBill()
            {
                #region 业务实体注册
			     // Id here is a string mapped to FBILLFORMID, while the other types use long keys
			     // mapped to FID.
			     IdProperty = NeedTypeBillType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true){Alias="FBILLFORMID"});
                #endregion 
            }
        }

        #endregion
    }
    #endregion
}
