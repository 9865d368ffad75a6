namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    using Kingdee.BOS;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using System.Data;
    
    
    /// <summary>
    /// 代码生成器自动生成
    /// </summary>
    public partial class BomView : NameNumberMasterIdView
    {
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            辅助资料参考
        ///         </summary>
        public class ASSISTANTDATAENTRYSELECT : DynamicObjectView4Model
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty FDataValueProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty FNumberProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public ASSISTANTDATAENTRYSELECT(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public ASSISTANTDATAENTRYSELECT(IDynamicFormModel model, DynamicObject dataEntity) : 
                    base(model, dataEntity)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator ASSISTANTDATAENTRYSELECT(DynamicObject obj)
            {
                // A null record converts to null rather than to a wrapper around null, so the
                // F100001 and F100002 getters of BD_FLEXSITEMDETAILV return null when no entry is
                // linked. The explicit casts in those getters go through this user-defined
                // conversion.
                if ((obj != null))
                {
                    return new ASSISTANTDATAENTRYSELECT(obj);
                }
                else
                {
                    // Callers must therefore null-check the result of any getter that converts
                    // through this operator before they touch DataEntity or a property on it.
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public LocaleValue FDataValue
            {
                get
                {
                    // The reference cast passes a stored null through as null, and it throws
                    // InvalidCastException if the entity holds some type other than LocaleValue.
                    // The static constructor gives this property both the FDATAVALUE alias and
                    // DbIgnoreAttribute.
                    return ((LocaleValue)(FDataValueProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // The value is written into the shared DataEntity, not into the wrapper, so
                    // the change shows through any other wrapper or code that holds the same
                    // DynamicObject.
                    FDataValueProperty.SetValue(this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public string FNumber
            {
                get
                {
                    // The value is read from the entity on every access and nothing is cached, so
                    // a change made through another wrapper is seen right away.
                    return ((string)(FNumberProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    FNumberProperty.SetValue(this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public string Id
            {
                get
                {
                    // Id is a string here, unlike the long Id of the other lookups in this file.
                    // Its type matches the string F100001_Id and F100002_Id of
                    // BD_FLEXSITEMDETAILV.
                    return ((string)(IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Setting Id replaces the key value in the entity directly. The F100001_Id or
                    // F100002_Id held by a BD_FLEXSITEMDETAILV that links to this entry is not
                    // touched.
                    IdProperty.SetValue(this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static ASSISTANTDATAENTRYSELECT()
            {
                // The static constructor runs once, before the first instance is made or a static
                // member is used, so every descriptor field is set before a getter or setter reads
                // it. Each call registers a name, a CLR type and attributes on
                // ASSISTANTDATAENTRYSELECTType and returns the descriptor that the properties
                // above use.
                FDataValueProperty = ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty("FDataValue", typeof(LocaleValue), null, false, new SimplePropertyAttribute() {Alias = @"FDATAVALUE"}, new DbIgnoreAttribute());
                // FNumber is mapped through the FNUMBER alias as a plain string. Its getter's
                // (string) cast relies on the typeof(string) given here.
                FNumberProperty = ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty("FNumber", typeof(string), null, false, new SimplePropertyAttribute() {Alias = @"FNUMBER"});
                // The true argument to SimplePropertyAttribute flags Id as the key property,
                // mapped to the FEntryID alias with DbType.AnsiString. The typeof(string) here
                // must stay in step with the (string) cast in the Id getter.
                IdProperty = ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true) {Alias = @"FEntryID", DbType = DbType.AnsiString});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            通用辅助属性表
        ///         </summary>
        public class BD_AuxPty_Select : NameNumberMasterIdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_AuxPty_Select(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_AuxPty_Select(DynamicObject obj)
            {
                // This gives the same null-to-null rule as the other conversions in the file. The
                // operator itself does not check which dynamic type a non-null record was built
                // from before wrapping it.
                if ((obj != null))
                {
                    return new BD_AuxPty_Select(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long Id
            {
                get
                {
                    // Unboxing to long needs a boxed long in the entity. A null value throws
                    // NullReferenceException, and an int or other numeric box throws
                    // InvalidCastException, so the typeof(long) in the static constructor and this
                    // cast must change together. This wrapper exposes Id as read-only.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static BD_AuxPty_Select()
            {
                // Id maps to the FID alias and is flagged as the key by the true argument. It is
                // the only property that this class registers itself.
                IdProperty = BD_AuxPty_SelectType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) {Alias = @"FID"});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            部门
        ///         </summary>
        public class BD_Department : NameNumberMasterIdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_Department(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_Department(DynamicObject obj)
            {
                // A null department record yields a null wrapper. Any non-null record is wrapped
                // as it is.
                if ((obj != null))
                {
                    return new BD_Department(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long Id
            {
                get
                {
                    // This uses the same unboxing rule as the other long Id getters. The value
                    // comes from the property registered with the FDEPTID alias.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static BD_Department()
            {
                // The key here is aliased FDEPTID rather than FID, which is the only difference in
                // registration from BD_AuxPty_Select and BD_InvPty.
                IdProperty = BD_DepartmentType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) {Alias = @"FDEPTID"});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            特殊属性表
        ///         </summary>
        public class BD_FLEXSITEMDETAILV : IdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100001Property;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100001_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100002Property;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100002_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty OPCODEProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_FLEXSITEMDETAILV(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_FLEXSITEMDETAILV(IDynamicFormModel model, DynamicObject dataEntity) : 
                    base(model, dataEntity)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_FLEXSITEMDETAILV(DynamicObject obj)
            {
                // Null maps to null here as well. This conversion and the (model, dataEntity)
                // constructor above are the two ways this file creates a BD_FLEXSITEMDETAILV.
                if ((obj != null))
                {
                    return new BD_FLEXSITEMDETAILV(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.ASSISTANTDATAENTRYSELECT F100001
            {
                get
                {
                    // The nested record is read as a DynamicObject and converted by
                    // ASSISTANTDATAENTRYSELECT's implicit operator, so a missing link gives null.
                    // Each read builds a new wrapper, so two reads return different wrapper
                    // objects over the same record.
                    return ((BomView.ASSISTANTDATAENTRYSELECT)(((DynamicObject)(F100001Property.GetValue(this.DataEntity)))));
                }
                set
                {
                    // The wrapped DynamicObject itself is stored, so later edits made through the
                    // passed wrapper show up here, and null clears the reference. Only F100001 is
                    // written: F100001_Id, which carries the FF100001 alias, is a separate
                    // property that this setter leaves as it was.
                    F100001Property.SetValue(this.DataEntity, ((value == null) 
                                    ? null
                                    : value.DataEntity));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public string F100001_Id
            {
                get
                {
                    // This is the string key stored under the FF100001 alias. The F100001 object
                    // beside it is marked with DbIgnoreAttribute, so this _Id value is the one
                    // tied to the alias.
                    return ((string)(F100001_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Writing the key does not reload or clear the F100001 object, so the two can
                    // hold different entries until something else brings them back in line.
                    F100001_IdProperty.SetValue(this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.ASSISTANTDATAENTRYSELECT F100002
            {
                get
                {
                    // This follows the same path as F100001: the stored DynamicObject is converted
                    // through ASSISTANTDATAENTRYSELECT, with null kept as null and a fresh wrapper
                    // on each read.
                    return ((BomView.ASSISTANTDATAENTRYSELECT)(((DynamicObject)(F100002Property.GetValue(this.DataEntity)))));
                }
                set
                {
                    // Like the F100001 setter, this stores the record or null and leaves
                    // F100002_Id, aliased FF100002, unchanged.
                    F100002Property.SetValue(this.DataEntity, ((value == null) 
                                    ? null
                                    : value.DataEntity));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public string F100002_Id
            {
                get
                {
                    // F100002_Id is a string to match ASSISTANTDATAENTRYSELECT.Id, and the entity
                    // must hold a string or null for this cast to succeed.
                    return ((string)(F100002_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    F100002_IdProperty.SetValue(this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public string OPCODE
            {
                get
                {
                    // OPCODE is read from the property aliased FOPCODE. A stored null comes back
                    // as null, and a non-string value throws on the cast.
                    return ((string)(OPCODEProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    OPCODEProperty.SetValue(this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static BD_FLEXSITEMDETAILV()
            {
                // Both complex properties are registered with ASSISTANTDATAENTRYSELECTType as
                // their element type, so what the getters read is shaped by that class's
                // registrations. Each reference gets an ignored object property plus a mapped _Id
                // property.
                F100001Property = BD_FLEXSITEMDETAILVType.RegisterComplexProperty("F100001", ASSISTANTDATAENTRYSELECTType, false, new DbIgnoreAttribute());
                F100001_IdProperty = BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("F100001_Id", typeof(string), null, false, new SimplePropertyAttribute() {Alias = @"FF100001"});
                F100002Property = BD_FLEXSITEMDETAILVType.RegisterComplexProperty("F100002", ASSISTANTDATAENTRYSELECTType, false, new DbIgnoreAttribute());
                F100002_IdProperty = BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("F100002_Id", typeof(string), null, false, new SimplePropertyAttribute() {Alias = @"FF100002"});
                // OPCODE is registered the same way here as in BD_FLEXVALUESDETAIL, with a string
                // type and the FOPCODE alias.
                OPCODEProperty = BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("OPCODE", typeof(string), null, false, new SimplePropertyAttribute() {Alias = @"FOPCODE"});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            自定义属性对应的值列表
        ///         </summary>
        public class BD_FLEXVALUESDETAIL : IdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100001Property;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100001_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100002Property;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100002_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100003Property;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100003_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100004Property;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty F100004_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty OPCODEProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_FLEXVALUESDETAIL(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_FLEXVALUESDETAIL(DynamicObject obj)
            {
                // A null record converts to null, and a non-null one is wrapped as it is. This
                // class has only the single-argument constructor, with no model overload.
                if ((obj != null))
                {
                    return new BD_FLEXVALUESDETAIL(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.FLEXVALUESENTRY F100001
            {
                get
                {
                    // The nested record is converted through FLEXVALUESENTRY's implicit
                    // conversion. Unlike BD_FLEXSITEMDETAILV, this class has no setters, so all
                    // four references are read-only through this wrapper.
                    return ((BomView.FLEXVALUESENTRY)(((DynamicObject)(F100001Property.GetValue(this.DataEntity)))));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long F100001_Id
            {
                get
                {
                    // The keys here are long, where the matching keys in BD_FLEXSITEMDETAILV are
                    // string. The entity must hold a boxed long, and a null throws on unboxing.
                    return ((long)(F100001_IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.FLEXVALUESENTRY F100002
            {
                get
                {
                    // This reads the second reference in the same way as F100001: the
                    // DynamicObject is cast and then converted to FLEXVALUESENTRY, with null kept
                    // as null.
                    return ((BomView.FLEXVALUESENTRY)(((DynamicObject)(F100002Property.GetValue(this.DataEntity)))));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long F100002_Id
            {
                get
                {
                    // This uses the same long unboxing rule as F100001_Id, applied to the property
                    // aliased FF100002.
                    return ((long)(F100002_IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.FLEXVALUESENTRY F100003
            {
                get
                {
                    // The third reference is converted through FLEXVALUESENTRY in the same way, so
                    // an unlinked value reads as null.
                    return ((BomView.FLEXVALUESENTRY)(((DynamicObject)(F100003Property.GetValue(this.DataEntity)))));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long F100003_Id
            {
                get
                {
                    // This unboxes the key stored under the FF100003 alias, so it must be a boxed
                    // long.
                    return ((long)(F100003_IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.FLEXVALUESENTRY F100004
            {
                get
                {
                    // The fourth reference follows the same conversion path as the other three.
                    return ((BomView.FLEXVALUESENTRY)(((DynamicObject)(F100004Property.GetValue(this.DataEntity)))));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long F100004_Id
            {
                get
                {
                    // This unboxes the key stored under the FF100004 alias, under the same long
                    // rule.
                    return ((long)(F100004_IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public string OPCODE
            {
                get
                {
                    // The getter is read-only here, while the OPCODE of BD_FLEXSITEMDETAILV also
                    // has a setter.
                    return ((string)(OPCODEProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static BD_FLEXVALUESDETAIL()
            {
                // The four references are registered as ignored complex properties on
                // FLEXVALUESENTRYType, each paired with a long _Id aliased FF100001 to FF100004.
                F100001Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100001", FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                // The typeof(long) here is why F100001_Id is read with a (long) unboxing cast, and
                // the same holds for the three _Id registrations that follow.
                F100001_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100001_Id", typeof(long), null, false, new SimplePropertyAttribute() {Alias = @"FF100001"});
                F100002Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100002", FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                F100002_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100002_Id", typeof(long), null, false, new SimplePropertyAttribute() {Alias = @"FF100002"});
                F100003Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100003", FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                F100003_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100003_Id", typeof(long), null, false, new SimplePropertyAttribute() {Alias = @"FF100003"});
                F100004Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100004", FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                F100004_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100004_Id", typeof(long), null, false, new SimplePropertyAttribute() {Alias = @"FF100004"});
                // OPCODE is the only simple property in this class that has no paired complex
                // reference.
                OPCODEProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("OPCODE", typeof(string), null, false, new SimplePropertyAttribute() {Alias = @"FOPCODE"});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            物料物料属性
        ///         </summary>
        public class BD_InvPty : NameNumberMasterIdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_InvPty(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_InvPty(DynamicObject obj)
            {
                // A null material property record yields a null wrapper.
                if ((obj != null))
                {
                    return new BD_InvPty(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long Id
            {
                get
                {
                    // The value must be a boxed long. Registration gives it the FID alias, the
                    // same alias BD_AuxPty_Select uses, but on BD_InvPtyType.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static BD_InvPty()
            {
                // This is a single key registration. The true argument marks Id as the key
                // property of BD_InvPtyType.
                IdProperty = BD_InvPtyType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) {Alias = @"FID"});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            仓库
        ///         </summary>
        public class BD_Stock : NameNumberMasterIdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty DefStockStatusIdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty DefStockStatusId_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IsOpenLocationProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty StockFlexItemListProperty;
            
            /// <summary>
            /// This field caches the StockFlexItemList wrapper. It is filled on the first read and
            /// never reset, so it keeps the collection object the entity held at that moment.
            /// </summary>
            private DynamicObjectViewCollection<BomView.StockFlexItem> _StockFlexItemList;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty UseOrgIdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty UseOrgId_IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_Stock(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_Stock(DynamicObject obj)
            {
                // A null stock record yields a null wrapper, and each conversion builds a new
                // wrapper whose collection cache starts empty.
                if ((obj != null))
                {
                    return new BD_Stock(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.BD_StockStatus DefStockStatusId
            {
                get
                {
                    // The default stock status record is converted through BD_StockStatus's
                    // implicit operator, so an unset status reads as null.
                    return ((BomView.BD_StockStatus)(((DynamicObject)(DefStockStatusIdProperty.GetValue(this.DataEntity)))));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long DefStockStatusId_Id
            {
                get
                {
                    // This is the key stored under the FDEFSTOCKSTATUSID alias, held apart from
                    // the ignored DefStockStatusId object. It must be a boxed long.
                    return ((long)(DefStockStatusId_IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long Id
            {
                get
                {
                    // The key is registered with the FStockId alias, and the getter needs a boxed
                    // long in the entity.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public bool IsOpenLocation
            {
                get
                {
                    // This is unboxed from bool. The static constructor registers it as bool with
                    // DbType.StringFixedLength, so the column type is fixed-length text while this
                    // getter still expects a boxed bool in the entity.
                    return ((bool)(IsOpenLocationProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public DynamicObjectViewCollection<BomView.StockFlexItem> StockFlexItemList
            {
                get
                {
                    // The DynamicObjectCollection is wrapped only once, and later reads reuse the
                    // same wrapper. If the entity's collection object were replaced after the
                    // first read, this wrapper would still point at the earlier one.
                    _StockFlexItemList = (_StockFlexItemList ?? new DynamicObjectViewCollection<BomView.StockFlexItem>(((DynamicObjectCollection)(StockFlexItemListProperty.GetValue(this.DataEntity)))));
                    // Because the wrapper sits over the entity's collection, rows added or removed
                    // through that collection object are visible through the cached wrapper as
                    // well.
                    return _StockFlexItemList;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public BomView.ORG_Organizations UseOrgId
            {
                get
                {
                    // The using organization record is converted through ORG_Organizations'
                    // implicit operator, and null stays null.
                    return ((BomView.ORG_Organizations)(((DynamicObject)(UseOrgIdProperty.GetValue(this.DataEntity)))));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long UseOrgId_Id
            {
                get
                {
                    // This is the organization key stored under the FUSEORGID alias, read apart
                    // from the UseOrgId object. It must be a boxed long.
                    return ((long)(UseOrgId_IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static BD_Stock()
            {
                // The default stock status reference is registered as an ignored complex property
                // on BD_StockStatusType, and its key is registered on the next line.
                DefStockStatusIdProperty = BD_StockType.RegisterComplexProperty("DefStockStatusId", BD_StockStatusType, false, new DbIgnoreAttribute());
                DefStockStatusId_IdProperty = BD_StockType.RegisterSimpleProperty("DefStockStatusId_Id", typeof(long), null, false, new SimplePropertyAttribute() {Alias = @"FDEFSTOCKSTATUSID"});
                // FStockId is the key alias of this record, flagged by the true argument.
                IdProperty = BD_StockType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) {Alias = @"FStockId"});
                // A bool CLR type paired with DbType.StringFixedLength. The getter's (bool) cast
                // depends on typeof(bool) here.
                IsOpenLocationProperty = BD_StockType.RegisterSimpleProperty("IsOpenLocation", typeof(bool), null, false, new SimplePropertyAttribute() {Alias = @"FISOPENLOCATION", DbType = DbType.StringFixedLength});
                // The collection is registered under the name StockFlexItem, while the C# property
                // is called StockFlexItemList. Code reaches it through StockFlexItemListProperty,
                // not by name, so the two names differ without effect here.
                StockFlexItemListProperty = BD_StockType.RegisterCollectionProperty("StockFlexItem", StockFlexItemType, null);
                // The using organization follows the same pair pattern: an ignored object on
                // ORG_OrganizationsType, with its FUSEORGID key on the next line.
                UseOrgIdProperty = BD_StockType.RegisterComplexProperty("UseOrgId", ORG_OrganizationsType, false, new DbIgnoreAttribute());
                UseOrgId_IdProperty = BD_StockType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute() {Alias = @"FUSEORGID"});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            仓库
        ///         </summary>
        public class BD_STOCK : NameNumberMasterIdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_STOCK(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_STOCK(DynamicObject obj)
            {
                // A null record gives null. BD_STOCK and BD_Stock are separate C# types, since the
                // names differ only in letter case, so this conversion never yields a BD_Stock.
                if ((obj != null))
                {
                    return new BD_STOCK(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long Id
            {
                get
                {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造器
            ///         </summary>
            static BD_STOCK()
            {
                // This uses the same FStockId alias and key flag as BD_Stock.Id, but the property
                // is registered on BD_STOCKType, and the class exposes only Id, with no status,
                // organization or flex item data.
                IdProperty = BD_STOCKType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) {Alias = @"FStockId"});
            }
        }
        
        /// <summary>
        /// 代码生成器自动生成
        /// 
        ///            库存状态
        ///         </summary>
        public partial class BD_StockStatus : NameNumberMasterIdView
        {
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性声明
            ///         </summary>
            public static readonly DynamicProperty IdProperty;
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            构造方法
            ///         </summary>
            public BD_StockStatus(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            类型转换
            ///         </summary>
            public static implicit operator BD_StockStatus(DynamicObject obj)
            {
                // A null stock status record converts to null. This is the conversion the
                // DefStockStatusId getter of BD_Stock relies on.
                if ((obj != null))
                {
                    return new BD_StockStatus(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 代码生成器自动生成
            /// 
            ///            属性值
            ///         </summary>
            public long Id
            {
                get
                {
                    // This follows the same unboxing rule as the other long Id getters: the entity
                    // must hold a boxed long, or the cast throws.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
        }
    }
}
