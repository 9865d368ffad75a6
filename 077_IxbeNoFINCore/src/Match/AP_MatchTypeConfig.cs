/*
 * Gives typed access to Kingdee BOS DynamicObject data for a match-type configuration, and also
 * defines a plain CLR entity with a similar set of string settings. On the dynamic side, static
 * DynamicObjectType descriptors have DynamicProperty handles registered on them, and each wrapper
 * reads and writes through those handles against its DataEntity. AP_MatchTypeConfig exposes a
 * collection of FEntity rows and a 64-bit FLotMatchQty, and two fields of each row resolve to
 * NeedTypeBill wrappers that can be read but are changed only through their matching _Id string.
 * MatchTypeConfig instead keeps its values in private fields and raises PropertyChanged only when
 * an assigned value differs from the stored one.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// <para>&lt;summary&gt;代码引导构建的动态对象。 &lt;/summary&gt;</para>
    /// <para>&lt;remarks&gt;代码引导构建的动态对象。 &lt;/remarks&gt;</para>
    /// </summary>
    [Serializable]
    public class AP_MatchTypeConfig : IdView
    {
        #region AP_MatchTypeConfig

        /// <summary>
        /// AP_MatchTypeConfig值类型
        /// </summary>
        protected static readonly DynamicObjectType AP_MatchTypeConfigType = new DynamicObjectType(
                    "AP_MatchTypeConfig", 
                    IdView.IdViewType, 
                    null, 
                    default(DataEntityTypeFlag), 
                    new DataEntityTypeAttribute());

        /// <summary>
        /// AP_MatchTypeConfig构造从obj
        /// </summary>
        /// <param name="obj">obj值</param> 
        public AP_MatchTypeConfig(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// AP_MatchTypeConfig构造从模型
        /// </summary>
        /// <param name="model">模型值</param> 
        /// <param name="dataEntity">dataEntity值</param> 
        public AP_MatchTypeConfig(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// obj类型转换为AP_MatchTypeConfig类型
        /// </summary>
        /// <param name="obj">obj值</param>
        public static implicit operator AP_MatchTypeConfig(DynamicObject obj)
        {
            // Casting to object forces a reference null test, even if DynamicObject overloads ==.
            // A null input yields a null wrapper rather than a wrapper around null. Every non-null
            // conversion allocates a new wrapper, so converting the same DynamicObject twice gives
            // two distinct wrapper instances that share one DataEntity.
            return ((object)obj == null) ? null : new AP_MatchTypeConfig(obj);
        }

        #endregion

        #region FEntity

        /// <summary>
        /// FEntity值类型
        /// </summary>
        protected static readonly DynamicObjectType FEntityType = new DynamicObjectType(
                    "FEntity", 
                    null, 
                    null, 
                    default(DataEntityTypeFlag), 
                    new DataEntityTypeAttribute());

        /// <summary>
        /// <para>&lt;summary&gt;值类型的C#类&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;值类型的C#类&lt;/remarks&gt;</para>
        /// </summary>
        [Serializable]
        public class FEntity : DynamicObjectView4Model
        {
            #region FAdjFromId

            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty FAdjFromIdProperty = FEntityType.RegisterComplexProperty(
                                    "FAdjFromId", 
                                    NeedTypeBillType, 
                                    false, 
                                    new DbIgnoreAttribute());
            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty FAdjFromId_IdProperty = FEntityType.RegisterSimpleProperty(
                                    "FAdjFromId_Id", 
                                    typeof(System.String), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute { Alias = "FBASE" });

            /// <summary>
            /// <para>&lt;summary&gt;属性 FAdjFromId 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 FAdjFromId 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public NeedTypeBill FAdjFromId
            {
                // There is no setter. To change which object this field points at, assign
                // FAdjFromId_Id, the string registered alongside this complex property.
                get
                {
                    // GetValue returns object. The explicit cast to DynamicObject, followed by the
                    // implicit operator on NeedTypeBill, turns an empty reference into null and a
                    // filled one into a new NeedTypeBill on every read. NeedTypeBillType is
                    // declared textually after this nested class, but as a static of the enclosing
                    // class it is initialized before FEntity's static registrations read it.
                    return (NeedTypeBill) (DynamicObject) FAdjFromIdProperty.GetValue(DataEntity);
                }
            }
            /// <summary>
            /// <para>&lt;summary&gt;属性 FAdjFromId_Id 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 FAdjFromId_Id 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public string FAdjFromId_Id
            {
                // The value is read fresh from DataEntity on each call, so it reflects any change
                // made through the model since the last read.
                get
                {
                    // The property was registered as System.String, so a stored null comes back as
                    // null. Any non-string value left in the slot would make this cast throw
                    // InvalidCastException.
                    return (string) FAdjFromId_IdProperty.GetValue(DataEntity);
                }
            
                // Assigning null is passed straight through to SetValue. Nothing here validates
                // the string against existing NeedTypeBill records.
                set
                {
                    // The key given is the referencing field name "FAdjFromId", not
                    // "FAdjFromId_Id", so the write is keyed by the same field whose object
                    // FAdjFromId exposes. The setter itself only forwards to SetValue and never
                    // touches FAdjFromIdProperty directly.
                    SetValue(FAdjFromId_IdProperty, "FAdjFromId", DataEntity, value);
                }
            }

            #endregion

            #region FAdjRule

            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty FAdjRuleProperty = FEntityType.RegisterSimpleProperty(
                                    "FAdjRule", 
                                    typeof(System.String), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute { Alias = "FTEXT" });

            /// <summary>
            /// <para>&lt;summary&gt;属性 FAdjRule 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 FAdjRule 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public string FAdjRule
            {
                // FAdjRule is registered as a plain string with alias FTEXT, so it carries no
                // companion object wrapper.
                get
                {
                    // A null stored value returns null, and a non-string value would throw
                    // InvalidCastException.
                    return (string) FAdjRuleProperty.GetValue(DataEntity);
                }
            
                // The value is written as given, with no trimming or length check here.
                set
                {
                    // Here the key matches the property name, unlike the _Id setters, which use
                    // the name of the reference field they belong to.
                    SetValue(FAdjRuleProperty, "FAdjRule", DataEntity, value);
                }
            }

            #endregion

            #region FMatchRecordFromId

            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty FMatchRecordFromIdProperty = FEntityType.RegisterComplexProperty(
                                    "FMatchRecordFromId", 
                                    NeedTypeBillType, 
                                    false, 
                                    new DbIgnoreAttribute());
            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty FMatchRecordFromId_IdProperty = FEntityType.RegisterSimpleProperty(
                                    "FMatchRecordFromId_Id", 
                                    typeof(System.String), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute { Alias = "FBASE" });

            /// <summary>
            /// <para>&lt;summary&gt;属性 FMatchRecordFromId 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 FMatchRecordFromId 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public NeedTypeBill FMatchRecordFromId
            {
                // Read-only like FAdjFromId. Change the target by assigning FMatchRecordFromId_Id.
                get
                {
                    // This follows the same path as FAdjFromId: object, then DynamicObject, then
                    // NeedTypeBill, with null preserved. Both complex fields are registered
                    // against the same NeedTypeBillType, so they yield the same wrapper class.
                    return (NeedTypeBill) (DynamicObject) FMatchRecordFromIdProperty.GetValue(DataEntity);
                }
            }
            /// <summary>
            /// <para>&lt;summary&gt;属性 FMatchRecordFromId_Id 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 FMatchRecordFromId_Id 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public string FMatchRecordFromId_Id
            {
                // This is the string paired with FMatchRecordFromId, registered with alias FBASE
                // like FAdjFromId_Id.
                get
                {
                    // Null comes back as null, and a non-string value would throw
                    // InvalidCastException.
                    return (string) FMatchRecordFromId_IdProperty.GetValue(DataEntity);
                }
            
                // Null or any string is forwarded unchanged.
                set
                {
                    // The key is "FMatchRecordFromId", the reference field, rather than this
                    // property's own _Id name.
                    SetValue(FMatchRecordFromId_IdProperty, "FMatchRecordFromId", DataEntity, value);
                }
            }

            #endregion

            #region FMatchSchemeFromId

            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty FMatchSchemeFromIdProperty = FEntityType.RegisterSimpleProperty(
                                    "FMatchSchemeFromId", 
                                    typeof(System.String), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute { Alias = "FTEXT" });

            /// <summary>
            /// <para>&lt;summary&gt;属性 FMatchSchemeFromId 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 FMatchSchemeFromId 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public string FMatchSchemeFromId
            {
                // Although its name ends in FromId, this field is registered as a simple string
                // with alias FTEXT and has no NeedTypeBill counterpart, so no object wrapper is
                // available for it.
                get
                {
                    // This is a plain string read, and null stays null.
                    return (string) FMatchSchemeFromIdProperty.GetValue(DataEntity);
                }
            
                // Assignments are stored as the given string, and no reference resolution happens
                // here.
                set
                {
                    // The key equals the property name, as for the other plain fields.
                    SetValue(FMatchSchemeFromIdProperty, "FMatchSchemeFromId", DataEntity, value);
                }
            }

            #endregion

            #region FMatchType

            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty FMatchTypeProperty = FEntityType.RegisterSimpleProperty(
                                    "FMatchType", 
                                    typeof(System.String), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute { Alias = "FCOMBO" });

            /// <summary>
            /// <para>&lt;summary&gt;属性 FMatchType 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 FMatchType 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public string FMatchType
            {
                // The value is registered as a string with alias FCOMBO, so it is handled as text
                // rather than as an enum or number.
                get
                {
                    // A null stored value returns null, and a non-string value would throw
                    // InvalidCastException.
                    return (string) FMatchTypeProperty.GetValue(DataEntity);
                }
            
                // Any string can be assigned. This code restricts it to no fixed set of values.
                set
                {
                    // The key equals the property name, as for the other plain fields.
                    SetValue(FMatchTypeProperty, "FMatchType", DataEntity, value);
                }
            }

            #endregion

            #region Seq

            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty SeqProperty = FEntityType.RegisterSimpleProperty(
                                    "Seq", 
                                    typeof(System.Int32), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute { Alias = "FSeq" });

            /// <summary>
            /// <para>&lt;summary&gt;属性 Seq 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 Seq 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public System.Int32 Seq
            {
                // Seq is the only FEntity field registered as System.Int32, with alias FSeq.
                get
                {
                    // Unboxing with (int) needs a boxed Int32 in the slot. A null value throws
                    // NullReferenceException, and a boxed long or short throws
                    // InvalidCastException.
                    return (int) SeqProperty.GetValue(DataEntity);
                }
            
                // Any Int32 is accepted, including zero and negatives. This code does not check
                // the order of rows or whether a value is unique.
                set
                {
                    // Unlike the other setters, this writes straight through
                    // DynamicProperty.SetValue on DataEntity and does not call the SetValue helper
                    // with a field key.
                    SeqProperty.SetValue(DataEntity, value);
                }
            }

            #endregion

            #region 构造

            /// <summary>
            /// FEntity构造从obj
            /// </summary>
            /// <param name="obj">obj值</param> 
            public FEntity(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// FEntity构造从模型
            /// </summary>
            /// <param name="model">模型值</param> 
            /// <param name="dataEntity">dataEntity值</param> 
            public FEntity(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            /// <summary>
            /// obj类型转换为FEntity类型
            /// </summary>
            /// <param name="obj">obj值</param>
            public static implicit operator FEntity(DynamicObject obj)
            {
                // The cast to object forces a reference null test, so a null DynamicObject
                // converts to a null FEntity. Each non-null conversion creates a separate FEntity
                // around the same row object.
                return ((object)obj == null) ? null : new FEntity(obj);
            }

            #endregion
        }

        #endregion

        #region 主表单

        /// <summary>
        /// FEntity值（动态）
        /// </summary>
        public static readonly DynamicProperty FEntityListProperty = AP_MatchTypeConfigType.RegisterCollectionProperty(
                                    "FEntity", 
                                    FEntityType, 
                                    null);

        /// <summary>
        /// This cache stays null until FEntityList is first read, and from then on it holds the one
        /// view instance that every later read returns.
        /// </summary>
        DynamicObjectViewCollection<FEntity> _FEntityList;
        /// <summary>
        /// <para>&lt;xlevel&gt;0&lt;/xlevel&gt;</para>
        /// <para>&lt;summary&gt;值的动态泛型集合。&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;值的动态泛型集合。&lt;/remarks&gt;</para>
        /// </summary>
        public DynamicObjectViewCollection<FEntity> FEntityList
        {
            // Read-only. Rows are added and removed through the returned collection view, not by
            // replacing it.
            get
            {
                // The ?? operator builds the view only on first access, wrapping Model, the key
                // "FEntity" and the DynamicObjectCollection that DataEntity holds at that moment.
                // Later reads reuse the cached view, so if the DataEntity slot were later given a
                // different collection object, this view would still point at the first one. A
                // stored value that is not a DynamicObjectCollection makes the direct cast throw
                // InvalidCastException.
                _FEntityList = _FEntityList ?? new DynamicObjectViewCollection4Model<FEntity>(Model, "FEntity", (DynamicObjectCollection)FEntityListProperty.GetValue(DataEntity));
                // Repeated calls return the same reference, so callers may keep and reuse it.
                return _FEntityList;
            }
        }

        #endregion

        #region 批量匹配行数

        /// <summary>
        /// FLotMatchQty值
        /// </summary>
        public static readonly DynamicProperty FLotMatchQtyProperty = AP_MatchTypeConfigType.RegisterSimpleProperty(
                                    "FLotMatchQty", 
                                    typeof(System.Int64), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute { Alias = "FINTEGER" });

        /// <summary>
        /// <para>&lt;summary&gt;属性 FLotMatchQty 的访问器。&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;属性 FLotMatchQty 的访问器。&lt;/remarks&gt;</para>
        /// </summary>
        public System.Int64 FLotMatchQty
        {
            // The value is registered as System.Int64 with alias FINTEGER, so the slot is expected
            // to hold a boxed long.
            get
            {
                // Unboxing with (long) needs exactly a boxed Int64. A boxed int throws
                // InvalidCastException even though its value would fit, and null throws
                // NullReferenceException.
                return (long) FLotMatchQtyProperty.GetValue(DataEntity);
            }
            
            // The full Int64 range is accepted. Nothing here rejects zero or negative values.
            set
            {
                // The long is boxed when passed to SetValue, under the key "FLotMatchQty".
                SetValue(FLotMatchQtyProperty, "FLotMatchQty", DataEntity, value);
            }
        }

        #endregion

        #region NeedTypeBill

        /// <summary>
        /// NeedTypeBill值类型
        /// </summary>
        protected static readonly DynamicObjectType NeedTypeBillType = new DynamicObjectType(
                    "NeedTypeBill", 
                    NameNumberView.NameNumberViewType, 
                    null, 
                    default(DataEntityTypeFlag), 
                    new DataEntityTypeAttribute { Alias = "T_META_NEEDTYPEBILL" });

        /// <summary>
        /// <para>&lt;summary&gt;值类型的C#类&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;值类型的C#类&lt;/remarks&gt;</para>
        /// </summary>
        [Serializable]
        public class NeedTypeBill : NameNumberView
        {
            #region Id

            /// <summary>
            /// <para>&lt;summary&gt;值所对应的静态注册字段&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;值所对应的静态注册字段&lt;/remarks&gt;</para>
            /// </summary>
            public static readonly DynamicProperty IdProperty = NeedTypeBillType.RegisterSimpleProperty(
                                    "Id", 
                                    typeof(System.String), 
                                    null, 
                                    false, 
                                    new SimplePropertyAttribute(true) { Alias = "FBILLFORMID" });

            /// <summary>
            /// <para>&lt;summary&gt;属性 Id 的clr包装。&lt;/summary&gt;</para>
            /// <para>&lt;remarks&gt;属性 Id 的clr包装。&lt;/remarks&gt;</para>
            /// </summary>
            public string Id
            {
                // Read-only here. The property is registered on NeedTypeBillType with
                // SimplePropertyAttribute(true) and alias FBILLFORMID, and that type is built on
                // NameNumberView.NameNumberViewType.
                get
                {
                    // The value is read from the referenced object's own DataEntity, not from the
                    // FEntity row that exposed this wrapper. Null stays null.
                    return (string) IdProperty.GetValue(DataEntity);
                }
            }

            #endregion

            #region 构造
            /// <summary>
            /// NeedTypeBill构造从obj
            /// </summary>
            /// <param name="obj">obj值</param> 
            public NeedTypeBill(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// obj类型转换为NeedTypeBill类型
            /// </summary>
            /// <param name="obj">obj值</param>
            public static implicit operator NeedTypeBill(DynamicObject obj)
            {
                // A null input returns null. Each non-null conversion allocates a new
                // NeedTypeBill, which is what the FAdjFromId and FMatchRecordFromId getters
                // receive.
                return ((object)obj == null) ? null : new NeedTypeBill(obj);
            }

            #endregion
        }

        #endregion
    }

    #region 动态类C#值类型

    /// <summary>
    /// <para>&lt;summary&gt;强类型值类型。&lt;/summary&gt;</para>
    /// <para>&lt;remarks&gt;&lt;/remarks&gt;</para>
    /// </summary>
    [Serializable]
    [DataEntityTypeAttribute(Alias = "t_AP_MatchTypeConfig")]
    public class MatchTypeConfig : ClrDataEntity
    {

        #region MatchTypeConfig 成员定义
        /// <summary>
        /// The parameterless constructor sets nothing, so a new instance starts with 0 here and
        /// null in every string field. Setting FId to 0 at that point therefore raises no event.
        /// </summary>
        private System.Int64 _fid;
        private System.String _matchType;
        private System.String _matchSchemeFromId;
        private System.String _adjFromId;
        private System.String _innerADJFROMID;
        /// <summary>
        /// This field backs WriteOffADJFROMID.
        /// </summary>
        private System.String _writeOffADJFORMIID; 
        private System.String _matchRecordFromId;
        private System.String _adjRule;
        private System.String _recordFromId;
        private System.String _specialMatchFromId;
        /// <summary>
        /// This field backs WriteOffMatchFormID.
        /// </summary>
        private System.String _writeOffMatchFromId;
        private System.String _adjBillTypeId;
        private System.String _innerAdjBillTypeId;
        private System.String _writeOffAdjBillTypeId;
        private System.String _billRuleId;

        #endregion

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.Int64的强类型属性。详情参照属性：FId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;FId是FId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(true, Alias = "FId")]
        public System.Int64 FId
        {
            // This returns the stored value with no lookup, and it is 0 until something assigns
            // it.
            get
            {
                return _fid;
            }
            // The equality test comes first, so assigning the current value is a no-op and raises
            // no notification.
            set
            {
                // Long values are compared by value. For example, if _fid is 5 and 5 is assigned
                // again, the setter returns here.
                if (value == _fid)
                {
                    return;
                }

                // The field is updated before the event is raised, so handlers that read FId
                // already see the new value.
                _fid = value;

                // The event name is "Id", not "FId", so listeners filtering on the property name
                // must look for "Id".
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }
        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：MatchType&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;MatchType是MatchType在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FMatchType")]
        public System.String MatchType
        {
            // Returns the cached string, null until first assigned.
            get
            {
                return _matchType;
            }
            // String == compares contents ordinally. Assigning an equal string that is a different
            // instance, or null over null, returns early without an event.
            set
            {
                if (value == _matchType)
                {
                    return;
                }

                // The value is stored as given, and no trimming or case folding is done.
                _matchType = value;

                // The event name matches the property name here.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MatchType"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：MatchSchemeFromId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;MatchSchemeFromId是MatchSchemeFromId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FMatchSchemeFromId")]
        public System.String MatchSchemeFromId
        {
            // Returns the stored string, null until set.
            get
            {
                return _matchSchemeFromId;
            }
            // The setter is a no-op when the new string equals the current one by value.
            set
            {
                if (value == _matchSchemeFromId)
                {
                    return;
                }

                _matchSchemeFromId = value;

                // PropertyChanged fires only after the field holds the new value.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MatchSchemeFromId"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：AdjFromId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;AdjFromId是AdjFromId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FAdjFromId")]
        public System.String AdjFromId
        {
            // Returns the stored string, null until set.
            get
            {
                return _adjFromId;
            }
            // Only a different value, including a change between null and non-null, gets past the
            // guard.
            set
            {
                if (value == _adjFromId)
                {
                    return;
                }

                _adjFromId = value;

                // The event name is "AdjFromId", the same as the property.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AdjFromId"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：InnerADJFROMID&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;InnerADJFROMID是InnerADJFROMID在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FInnerADJFROMID")]
        public System.String InnerADJFROMID
        {
            // Returns the stored string, null until set.
            get
            {
                return _innerADJFROMID;
            }
            // Assigning the current value raises nothing.
            set
            {
                if (value == _innerADJFROMID)
                {
                    return;
                }

                _innerADJFROMID = value;

                // The event name uses the same uppercase spelling as the property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("InnerADJFROMID"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：WriteOffADJFORMID&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;WriteOffADJFROMID是WriteOffADJFORMID在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FWriteOffADJFORMID")]
        public System.String WriteOffADJFROMID
        {
            // The property is named WriteOffADJFROMID, but its alias and field use the FORM
            // spelling: FWriteOffADJFORMID and _writeOffADJFORMIID.
            get
            {
                return _writeOffADJFORMIID;
            }
            // Equal strings short-circuit, so no event fires for a repeated assignment.
            set
            {
                if (value == _writeOffADJFORMIID)
                {
                    return;
                }

                _writeOffADJFORMIID = value;

                // The event name is "WriteOffADJFORMID", following the alias spelling, so handlers
                // matching on "WriteOffADJFROMID" will not see it.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WriteOffADJFORMID"));
            }
        }


        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：MatchRecordFromId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;MatchRecordFromId是MatchRecordFromId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FMatchRecordFromId")]
        public System.String MatchRecordFromId
        {
            // Returns the stored string, null until set.
            get
            {
                return _matchRecordFromId;
            }
            // Assigning the value already held returns early.
            set
            {
                if (value == _matchRecordFromId)
                {
                    return;
                }

                _matchRecordFromId = value;

                // The event name matches the property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MatchRecordFromId"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：AdjRule&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;AdjRule是AdjRule在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FAdjRule")]
        public System.String AdjRule
        {
            // Returns the stored string, null until set.
            get
            {
                return _adjRule;
            }
            // The setter checks only for equality. Any other string, empty included, is stored.
            set
            {
                if (value == _adjRule)
                {
                    return;
                }

                _adjRule = value;

                // The event name matches the property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AdjRule"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：RecordFromId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;RecordFromId是RecordFromId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FRecordFromId")]
        public System.String RecordFromId
        {
            // Returns the stored string, null until set.
            get
            {
                return _recordFromId;
            }
            // Null, empty and other strings are each treated as distinct values by the guard, so
            // changing from null to an empty string does raise the event.
            set
            {
                if (value == _recordFromId)
                {
                    return;
                }

                _recordFromId = value;

                // The event name matches the property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("RecordFromId"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：FSpecialMatchFromId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;FSpecialMatchFromId是FSpecialMatchFromId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FSpecialMatchFromId")]
        public System.String SpecialMatchFromId
        {
            // The property name has no F prefix, while the alias is FSpecialMatchFromId.
            get
            {
                return _specialMatchFromId;
            }
            // Repeated assignments of the same string are ignored.
            set
            {
                if (value == _specialMatchFromId)
                {
                    return;
                }

                _specialMatchFromId = value;

                // The event name is "SpecialMatchFromId", the property name without the F prefix.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SpecialMatchFromId"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：FWriteOffMatchFromID&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;FWriteOffMatchFromID是FWriteOffMatchFormID在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FWriteOffMatchFormID")]
        public System.String WriteOffMatchFormID
        {
            // The getter reads _writeOffMatchFromId, while the property and its alias
            // FWriteOffMatchFormID use the Form spelling.
            get
            {
                return _writeOffMatchFromId;
            }
            // Only a changed value passes the guard.
            set
            {
                if (value == _writeOffMatchFromId)
                {
                    return;
                }

                _writeOffMatchFromId = value;

                // The event name is "WriteOffMatchFormID", the property's own spelling.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WriteOffMatchFormID"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：AdjBillTypeId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;AdjBillTypeId是AdjBillTypeId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FAdjBillTypeId")]
        public System.String AdjBillTypeId
        {
            // Returns the stored string, null until set.
            get
            {
                return _adjBillTypeId;
            }
            // An equal string returns early without notification.
            set
            {
                if (value == _adjBillTypeId)
                {
                    return;
                }

                _adjBillTypeId = value;

                // The event name matches the property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AdjBillTypeId"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：InnerADJBILLTYPEID&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;InnerADJBILLTYPEID是InnerADJBILLTYPEID在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FInnerADJBILLTYPEID")]
        public System.String InnerADJBILLTYPEID
        {
            // The getter reads _innerAdjBillTypeId, while the property name is uppercase
            // InnerADJBILLTYPEID and its alias is FInnerADJBILLTYPEID.
            get
            {
                return _innerAdjBillTypeId;
            }
            // An unchanged value raises no event.
            set
            {
                if (value == _innerAdjBillTypeId)
                {
                    return;
                }

                _innerAdjBillTypeId = value;

                // The event name uses the uppercase property name, not the camel-case field name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("InnerADJBILLTYPEID"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：WriteOffADJBILLTYPEID&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;WriteOffADJBILLTYPEID是WriteOffADJBILLTYPEID在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FWriteOffADJBILLTYPEID")]
        public System.String WriteOffADJBILLTYPEID
        {
            // The getter reads _writeOffAdjBillTypeId, and its alias is FWriteOffADJBILLTYPEID.
            get
            {
                return _writeOffAdjBillTypeId;
            }
            // Repeated identical assignments are ignored.
            set
            {
                if (value == _writeOffAdjBillTypeId)
                {
                    return;
                }

                _writeOffAdjBillTypeId = value;

                // The event name matches the property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WriteOffADJBILLTYPEID"));
            }
        }


        /// <summary>
        /// <para>&lt;summary&gt;获取或设置类型为System.String的强类型属性。详情参照属性：BillRuleId&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;BillRuleId是BillRuleId在域模型中的强类型访问属性。&lt;/remarks&gt;</para>
        /// </summary>
        [SimpleProperty(Alias = "FBillRuleId")]
        public System.String BillRuleId
        {
            // Returns the stored string, null until set.
            get
            {
                return _billRuleId;
            }
            // Like every setter in this class, this compares first, then stores, then notifies.
            set
            {
                if (value == _billRuleId)
                {
                    return;
                }

                _billRuleId = value;

                // The event name matches the property name, and it fires only after _billRuleId
                // holds the new value.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("BillRuleId"));
            }
        }

        /// <summary>
        /// <para>&lt;summary&gt;MatchTypeConfig构造函数&lt;/summary&gt;</para>
        /// <para>&lt;remarks&gt;MatchTypeConfig构造函数&lt;/remarks&gt;</para>
        /// </summary>
        public MatchTypeConfig()
        {

        }

    }
    #endregion
}
