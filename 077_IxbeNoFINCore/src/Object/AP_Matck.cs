/*
 * Typed wrappers over Kingdee BOS dynamic data for a document whose header carries number, status,
 * date, two currencies and a settlement organization, and whose rows carry matching amounts,
 * exchange data, purchasing references and source-bill data. The static DynamicObjectType fields
 * describe each entity shape, and the static DynamicProperty fields register columns and
 * references on those shapes. Instance properties read through DynamicProperty.GetValue on the
 * wrapped DataEntity and write through the base SetValue with a field key. In AP_Matck and FEntity
 * each reference is a read-only complex property paired with a writable _Id property, and the
 * nested classes give typed access to the referenced records.
 */
#pragma warning disable 1591

namespace IxbeNo.FIN.Core.Object
{
    using System;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Util;

    /// <summary>
    /// AP_Matck
    /// </summary>
    [Serializable]
    public class AP_Matck : IdView
    {
        /// <summary>
        /// Root shape of the document, built on IdView.IdViewType and given no alias. Every header
        /// property below registers on it. C# runs static initializers in textual order, so all
        /// type fields must stay above the property fields that register on them; moved below, they
        /// would still be null when registration runs.
        /// </summary>
        protected readonly static DynamicObjectType AP_MatckType = new DynamicObjectType("AP_Matck", IdView.IdViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute());

        /// <summary>
        /// One shape shared by both header currency references, FCURRENCYID and FLOCALCURRID. The
        /// nested BD_CURRENCY class registers its digit and symbol fields on it, so both references
        /// expose the same fields. The Alias names the database object the shape maps to, as it
        /// does on the other referenced types.
        /// </summary>
        protected readonly static DynamicObjectType BD_CURRENCYType = new DynamicObjectType("BD_CURRENCY", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "T_BD_CURRENCY" });

        /// <summary>
        /// Shape of the exchange-rate-type reference held on each row; the nested BD_RATETYPE adds
        /// its digit fields to it.
        /// </summary>
        protected readonly static DynamicObjectType BD_RATETYPEType = new DynamicObjectType("BD_RATETYPE", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "T_BD_RATETYPE" });

        /// <summary>
        /// Shape of the source bill type on each row. Its own BillFormID reference points at
        /// META_NeedTypeBillType, which is declared further down but is only used from the nested
        /// BILLTYPE class.
        /// </summary>
        protected readonly static DynamicObjectType BILLTYPEType = new DynamicObjectType("BILLTYPE", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "T_BAS_BILLTYPE" });

        /// <summary>
        /// Shape of the purchasing department referenced from rows.
        /// </summary>
        protected readonly static DynamicObjectType DepartmentType = new DynamicObjectType("Department", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "T_BD_DEPARTMENT" });

        /// <summary>
        /// Shape of one row; FEntityListProperty uses it as the element type of the row collection,
        /// and the nested FEntity class registers all row columns on it. Like the root it has no
        /// alias.
        /// </summary>
        protected readonly static DynamicObjectType FEntityType = new DynamicObjectType("FEntity", IdView.IdViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute());

        /// <summary>
        /// Shape of the contact unit referenced from rows, mapped to a V_ prefixed object rather
        /// than a T_ table.
        /// </summary>
        protected readonly static DynamicObjectType ItemType = new DynamicObjectType("Item", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "V_FIN_CONTACTTYPE" });

        /// <summary>
        /// Shape reached only through BILLTYPE.BillFormID, so it sits two levels below a row.
        /// </summary>
        protected readonly static DynamicObjectType META_NeedTypeBillType = new DynamicObjectType("META_NeedTypeBill", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "T_META_NEEDTYPEBILL" });

        /// <summary>
        /// Shared by the header settlement organization and the row purchase organization, so both
        /// read back as the same Organization wrapper.
        /// </summary>
        protected readonly static DynamicObjectType OrganizationType = new DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "T_ORG_Organizations" });

        /// <summary>
        /// Shape of the purchaser referenced from rows.
        /// </summary>
        protected readonly static DynamicObjectType StaffType = new DynamicObjectType("Staff", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "T_BD_STAFF" });

        /// <summary>
        /// Shape of the purchaser group referenced from rows; its key column is registered as
        /// FEntryId in the nested class.
        /// </summary>
        protected readonly static DynamicObjectType V_BD_OPERATORGROUPType = new DynamicObjectType("V_BD_OPERATORGROUP", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.None, 
                new DataEntityTypeAttribute() { Alias = "V_BD_OPERATORGROUP" });
    
        /// <summary>
        /// Simple properties take a name, a CLR type, a null third argument, false, and an
        /// attribute whose Alias is the column. The property name and the column differ in case
        /// here, BillNo against FBILLNO.
        /// </summary>
        public static readonly DynamicProperty BillNoProperty = AP_MatckType.RegisterSimpleProperty("BillNo", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FBILLNO" });

        public static readonly DynamicProperty DOCUMENTSTATUSProperty = AP_MatckType.RegisterSimpleProperty("DOCUMENTSTATUS", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FDOCUMENTSTATUS" });

        /// <summary>
        /// Complex reference marked DbIgnore, so the referenced currency record itself is not a
        /// column. The stored key lives in FCURRENCYID_IdProperty just below, whose column alias is
        /// spelled the same as this property's name.
        /// </summary>
        public static readonly DynamicProperty FCURRENCYIDProperty = AP_MatckType.RegisterComplexProperty("FCURRENCYID", BD_CURRENCYType, false, 
                new DbIgnoreAttribute());

        /// <summary>
        /// Carries the stored currency key as Int64; this is the value to set when the header
        /// currency must change, since the complex property has no setter.
        /// </summary>
        public static readonly DynamicProperty FCURRENCYID_IdProperty = AP_MatckType.RegisterSimpleProperty("FCURRENCYID_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FCURRENCYID" });

        /// <summary>
        /// Typed as a nullable DateTime, so an entity with no date reads back as null rather than
        /// throwing.
        /// </summary>
        public static readonly DynamicProperty FDateProperty = AP_MatckType.RegisterSimpleProperty("FDate", typeof(System.Nullable<System.DateTime>), null, false, 
                new SimplePropertyAttribute() { Alias = "FDATE" });

        /// <summary>
        /// Registers the rows as a collection of FEntityType items under the name FEntity, with no
        /// column attribute; FEntityList wraps it.
        /// </summary>
        public static readonly DynamicProperty FEntityListProperty = AP_MatckType.RegisterCollectionProperty("FEntity", FEntityType, null);

        /// <summary>
        /// Same currency shape as FCURRENCYID but stored through its own key column FLOCALCURRID,
        /// so the two header currencies can differ.
        /// </summary>
        public static readonly DynamicProperty FLOCALCURRIDProperty = AP_MatckType.RegisterComplexProperty("FLOCALCURRID", BD_CURRENCYType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FLOCALCURRID_IdProperty = AP_MatckType.RegisterSimpleProperty("FLOCALCURRID_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FLOCALCURRID" });

        /// <summary>
        /// Settlement organization reference, DbIgnore like the other complex properties;
        /// FSETTLEORGID_IdProperty holds its Int64 key.
        /// </summary>
        public static readonly DynamicProperty FSETTLEORGIDProperty = AP_MatckType.RegisterComplexProperty("FSETTLEORGID", OrganizationType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FSETTLEORGID_IdProperty = AP_MatckType.RegisterSimpleProperty("FSETTLEORGID_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FSETTLEORGID" });


        /// <summary>
        /// Wraps a bare data object without passing a form model to the base.
        /// </summary>
        public AP_Matck(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Also passes a form model to the base; FEntityList later hands this.Model to the row view
        /// collection.
        /// </summary>
        public AP_Matck(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// Converts any DynamicObject to a new view each time, so two conversions of the same
        /// object yield two distinct wrapper instances; null stays null instead of producing a
        /// wrapper around nothing.
        /// </summary>
        public static implicit operator AP_Matck(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck(obj);
        }

        /// <summary>
        /// 单据编码
        /// </summary>
        public System.String BillNo
        {
            get
            {
             // The result is cast from object, so the entity must hold a string or null under this
             // property.
             return (System.String)BillNoProperty.GetValue(this.DataEntity);
            }
            set
            {
             // The second argument is a field key string, written here as FBillNo, which matches
             // neither the property name nor the column alias exactly; each setter in this file
             // passes its own key, so keep that spelling when adding or copying setters.
             this.SetValue(BillNoProperty, "FBillNo", DataEntity, value);
            }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        public System.String DOCUMENTSTATUS
        {
            get
            {
             return (System.String)DOCUMENTSTATUSProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(DOCUMENTSTATUSProperty, "FDOCUMENTSTATUS", DataEntity, value);
            }
        }

        /// <summary>
        /// 匹配币别
        /// </summary>
        public BD_CURRENCY FCURRENCYID
        {
            get
            {
             // Read-only: to point the header at another currency, set FCURRENCYID_Id.
             return (BD_CURRENCY)FCURRENCYIDProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FCURRENCYID_Id
        {
            get
            {
                // The cast unboxes to Int64, so the entity must hold a boxed long here; a null or
                // a value of another numeric type makes the cast throw.
                return (System.Int64)FCURRENCYID_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Writes through the base SetValue with the key FCURRENCYID, the same text as the
                // complex property's name and this column's alias.
                this.SetValue(FCURRENCYID_IdProperty, "FCURRENCYID", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 应付日期
        /// </summary>
        public System.Nullable<System.DateTime> FDate
        {
            get
            {
             // Unboxes to a nullable DateTime, so a stored null comes back as a null value, not an
             // exception.
             return (System.Nullable<System.DateTime>)FDateProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FDateProperty, "FDate", DataEntity, value);
            }
        }

        /// <summary>
        /// 应付单明细
        /// </summary>
        public DynamicObjectViewCollection<FEntity> FEntityList
        {
            get
            {
                // Built on first access and cached in _FEntityList for the life of this view. The
                // view wraps the collection currently stored under FEntity, pairs it with
                // this.Model, and uses FEntity as its key.
                _FEntityList = _FEntityList ?? new DynamicObjectViewCollection4Model<FEntity>(this.Model, "FEntity", (DynamicObjectCollection)FEntityListProperty.GetValue(this.DataEntity));
                return _FEntityList;
            }
        }
        /// <summary>
        /// Backing cache for FEntityList; stays null until the getter runs first.
        /// </summary>
        private DynamicObjectViewCollection<FEntity> _FEntityList;

        /// <summary>
        /// 本位币
        /// </summary>
        public BD_CURRENCY FLOCALCURRID
        {
            get
            {
             // Read-only like FCURRENCYID; since it uses the same BD_CURRENCY wrapper, its
             // AmountDigits and PriceDigits can be compared with the matching currency's.
             return (BD_CURRENCY)FLOCALCURRIDProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FLOCALCURRID_Id
        {
            get
            {
                return (System.Int64)FLOCALCURRID_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Key text FLOCALCURRID matches the column alias of FLOCALCURRID_IdProperty.
                this.SetValue(FLOCALCURRID_IdProperty, "FLOCALCURRID", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 结算组织
        /// </summary>
        public Organization FSETTLEORGID
        {
            get
            {
             // Read-only; change it through FSETTLEORGID_Id.
             return (Organization)FSETTLEORGIDProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FSETTLEORGID_Id
        {
            get
            {
                // Unboxes to Int64 like the other key getters; it needs a boxed long in the
                // entity.
                return (System.Int64)FSETTLEORGID_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FSETTLEORGID_IdProperty, "FSETTLEORGID", this.DataEntity, value);
            }
        }

    /// <summary>
    /// Nested in AP_Matck, so its static fields can use the protected BD_CURRENCYType. Its
    /// initializers add its fields to that shared shape, which both header currency references use.
    /// All its properties are read-only.
    /// </summary>
    [Serializable]
    public class BD_CURRENCY : NameNumberMasterIdView
    {
        /// <summary>
        /// Digit count as Int64, column FAMOUNTDIGITS; PriceDigits below is a separate column, so
        /// amounts and prices can carry different precision.
        /// </summary>
        public static readonly DynamicProperty AmountDigitsProperty = BD_CURRENCYType.RegisterSimpleProperty("AmountDigits", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FAMOUNTDIGITS" });

        /// <summary>
        /// Key of the currency record, built with a true constructor argument as each nested
        /// class's Id is. Its column alias FCURRENCYID is the same text as the header's
        /// FCURRENCYID_Id alias.
        /// </summary>
        public static readonly DynamicProperty IdProperty = BD_CURRENCYType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FCURRENCYID" });

        public static readonly DynamicProperty PriceDigitsProperty = BD_CURRENCYType.RegisterSimpleProperty("PriceDigits", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FPRICEDIGITS" });

        /// <summary>
        /// Property name and column keep the spelling Sysmbol and FSYSMBOL; use it as written.
        /// </summary>
        public static readonly DynamicProperty SysmbolProperty = BD_CURRENCYType.RegisterSimpleProperty("Sysmbol", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FSYSMBOL" });

        public BD_CURRENCY(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Same null-preserving conversion pattern as AP_Matck's operator; a new wrapper is made on
        /// each call.
        /// </summary>
        public static implicit operator AP_Matck.BD_CURRENCY(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.BD_CURRENCY(obj);
        }

        public System.Int64 AmountDigits
        {
            get
            {
             return (System.Int64)AmountDigitsProperty.GetValue(this.DataEntity);
            }
            
        }


        public System.Int64 Id
        {
            get
            {
             return (System.Int64)IdProperty.GetValue(this.DataEntity);
            }
            
        }


        public System.Int64 PriceDigits
        {
            get
            {
             return (System.Int64)PriceDigitsProperty.GetValue(this.DataEntity);
            }
            
        }


        public System.String Sysmbol
        {
            get
            {
             return (System.String)SysmbolProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// Rate-type wrapper registered on BD_RATETYPEType and reached from FEntity.FEXCHANGETYPE; its
    /// properties are read-only.
    /// </summary>
    [Serializable]
    public class BD_RATETYPE : NameNumberMasterIdView
    {
        /// <summary>
        /// Digits and ReverseDigits are separate Int64 columns, FDIGITS and FREVERSEDIGITS.
        /// </summary>
        public static readonly DynamicProperty DigitsProperty = BD_RATETYPEType.RegisterSimpleProperty("Digits", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FDIGITS" });

        /// <summary>
        /// Int64 key in column FRATETYPEID; a row's FEXCHANGETYPE_Id holds the same kind of value.
        /// </summary>
        public static readonly DynamicProperty IdProperty = BD_RATETYPEType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FRATETYPEID" });

        public static readonly DynamicProperty ReverseDigitsProperty = BD_RATETYPEType.RegisterSimpleProperty("ReverseDigits", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FREVERSEDIGITS" });

        public BD_RATETYPE(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.BD_RATETYPE(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.BD_RATETYPE(obj);
        }

        public System.Int64 Digits
        {
            get
            {
             return (System.Int64)DigitsProperty.GetValue(this.DataEntity);
            }
            
        }


        public System.Int64 Id
        {
            get
            {
             return (System.Int64)IdProperty.GetValue(this.DataEntity);
            }
            
        }


        public System.Int64 ReverseDigits
        {
            get
            {
             return (System.Int64)ReverseDigitsProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// Bill-type wrapper for a row's source type. Unlike most references here its Id is a string,
    /// matching the string FSOURCETYPE_Id on FEntity.
    /// </summary>
    [Serializable]
    public class BILLTYPE : NameNumberView
    {
        /// <summary>
        /// Reference to the bill form record, DbIgnore like the others; BillFormID_Id holds its
        /// string key in column FBILLFORMID, the same alias META_NeedTypeBill uses for its Id.
        /// </summary>
        public static readonly DynamicProperty BillFormIDProperty = BILLTYPEType.RegisterComplexProperty("BillFormID", META_NeedTypeBillType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty BillFormID_IdProperty = BILLTYPEType.RegisterSimpleProperty("BillFormID_Id", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FBILLFORMID" });

        public static readonly DynamicProperty IdProperty = BILLTYPEType.RegisterSimpleProperty("Id", typeof(System.String), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FBILLTYPEID" });

        public BILLTYPE(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.BILLTYPE(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.BILLTYPE(obj);
        }

        public META_NeedTypeBill BillFormID
        {
            get
            {
             return (META_NeedTypeBill)BillFormIDProperty.GetValue(this.DataEntity);
            }
            
        }

        /// <summary>
        /// Getter only, unlike the _Id properties on AP_Matck and FEntity, so this key cannot be
        /// set through this wrapper.
        /// </summary>
        public System.String BillFormID_Id
        {
            get
            {
                return (System.String)BillFormID_IdProperty.GetValue(this.DataEntity);
            }
        }

        public System.String Id
        {
            get
            {
             return (System.String)IdProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// Department wrapper reached from FEntity.FPURCHASEDEPTID; its only registered field is the
    /// Int64 key in FDEPTID.
    /// </summary>
    [Serializable]
    public class Department : NameNumberMasterIdView
    {
        public static readonly DynamicProperty IdProperty = DepartmentType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FDEPTID" });

        public Department(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.Department(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.Department(obj);
        }

        public System.Int64 Id
        {
            get
            {
             return (System.Int64)IdProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// One row of the document, wrapping an element of the FEntity collection. Its static fields
    /// register every row column on FEntityType. Unlike the other nested classes it has writable
    /// properties and a constructor that also takes a form model.
    /// </summary>
    [Serializable]
    public class FEntity : IdView
    {
        /// <summary>
        /// Contact unit reference; the separate FCONTACTUNITTYPE string column sits beside it.
        /// </summary>
        public static readonly DynamicProperty FCONTACTUNITProperty = FEntityType.RegisterComplexProperty("FCONTACTUNIT", ItemType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FCONTACTUNIT_IdProperty = FEntityType.RegisterSimpleProperty("FCONTACTUNIT_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FCONTACTUNIT" });

        public static readonly DynamicProperty FCONTACTUNITTYPEProperty = FEntityType.RegisterSimpleProperty("FCONTACTUNITTYPE", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FCONTACTUNITTYPE" });

        /// <summary>
        /// Exchange rate stored as a decimal.
        /// </summary>
        public static readonly DynamicProperty FEXCHANGERATEProperty = FEntityType.RegisterSimpleProperty("FEXCHANGERATE", typeof(System.Decimal), null, false, 
                new SimplePropertyAttribute() { Alias = "FEXCHANGERATE" });

        /// <summary>
        /// Rate-type reference, read through FEXCHANGETYPE and changed through FEXCHANGETYPE_Id.
        /// </summary>
        public static readonly DynamicProperty FEXCHANGETYPEProperty = FEntityType.RegisterComplexProperty("FEXCHANGETYPE", BD_RATETYPEType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FEXCHANGETYPE_IdProperty = FEntityType.RegisterSimpleProperty("FEXCHANGETYPE_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FEXCHANGETYPE" });

        /// <summary>
        /// Matched amount in the original currency, a decimal in column FMATCHAMOUNTFOR. The
        /// local-currency amount is a separate column spelled FMATCKAMOUNT; nothing in this file
        /// computes one from the other.
        /// </summary>
        public static readonly DynamicProperty FMatchAMOUNTFORProperty = FEntityType.RegisterSimpleProperty("FMatchAMOUNTFOR", typeof(System.Decimal), null, false, 
                new SimplePropertyAttribute() { Alias = "FMATCHAMOUNTFOR" });

        public static readonly DynamicProperty FMatchTypeProperty = FEntityType.RegisterSimpleProperty("FMatchType", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FMATCHTYPE" });

        /// <summary>
        /// Name and column keep the spelling Matck; use FMatckAMOUNT as written.
        /// </summary>
        public static readonly DynamicProperty FMatckAMOUNTProperty = FEntityType.RegisterSimpleProperty("FMatckAMOUNT", typeof(System.Decimal), null, false, 
                new SimplePropertyAttribute() { Alias = "FMATCKAMOUNT" });

        public static readonly DynamicProperty FPAYNATUREProperty = FEntityType.RegisterSimpleProperty("FPAYNATURE", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FPAYNATURE" });

        public static readonly DynamicProperty FPURCHASEDEPTIDProperty = FEntityType.RegisterComplexProperty("FPURCHASEDEPTID", DepartmentType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FPURCHASEDEPTID_IdProperty = FEntityType.RegisterSimpleProperty("FPURCHASEDEPTID_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FPURCHASEDEPTID" });

        public static readonly DynamicProperty FPURCHASEORGIDProperty = FEntityType.RegisterComplexProperty("FPURCHASEORGID", OrganizationType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FPURCHASEORGID_IdProperty = FEntityType.RegisterSimpleProperty("FPURCHASEORGID_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FPURCHASEORGID" });

        public static readonly DynamicProperty FPURCHASERGROUPIDProperty = FEntityType.RegisterComplexProperty("FPURCHASERGROUPID", V_BD_OPERATORGROUPType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FPURCHASERGROUPID_IdProperty = FEntityType.RegisterSimpleProperty("FPURCHASERGROUPID_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FPURCHASERGROUPID" });

        public static readonly DynamicProperty FPURCHASERIDProperty = FEntityType.RegisterComplexProperty("FPURCHASERID", StaffType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FPURCHASERID_IdProperty = FEntityType.RegisterSimpleProperty("FPURCHASERID_Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FPURCHASERID" });

        /// <summary>
        /// Source bill type reference; its key FSOURCETYPE_Id is a string, unlike the Int64 keys of
        /// the other row references.
        /// </summary>
        public static readonly DynamicProperty FSOURCETYPEProperty = FEntityType.RegisterComplexProperty("FSOURCETYPE", BILLTYPEType, false, 
                new DbIgnoreAttribute());

        public static readonly DynamicProperty FSOURCETYPE_IdProperty = FEntityType.RegisterSimpleProperty("FSOURCETYPE_Id", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FSOURCETYPE" });

        public static readonly DynamicProperty FSRCBILLNOProperty = FEntityType.RegisterSimpleProperty("FSRCBILLNO", typeof(System.String), null, false, 
                new SimplePropertyAttribute() { Alias = "FSRCBILLNO" });

        public static readonly DynamicProperty FSRCDATEProperty = FEntityType.RegisterSimpleProperty("FSRCDATE", typeof(System.Nullable<System.DateTime>), null, false, 
                new SimplePropertyAttribute() { Alias = "FSRCDATE" });

        /// <summary>
        /// Source row number stored as Int64, while this row's own Seq is Int32.
        /// </summary>
        public static readonly DynamicProperty FSRCSEQProperty = FEntityType.RegisterSimpleProperty("FSRCSEQ", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute() { Alias = "FSRCSEQ" });

        /// <summary>
        /// Row sequence as Int32 in column FSeq.
        /// </summary>
        public static readonly DynamicProperty SeqProperty = FEntityType.RegisterSimpleProperty("Seq", typeof(System.Int32), null, false, 
                new SimplePropertyAttribute() { Alias = "FSeq" });

        /// <summary>
        /// Wraps a row object with no form model.
        /// </summary>
        public FEntity(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Row wrapper that also passes a form model to the base.
        /// </summary>
        public FEntity(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// Turns a DynamicObject into a row view; null stays null.
        /// </summary>
        public static implicit operator AP_Matck.FEntity(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.FEntity(obj);
        }

        public Item FCONTACTUNIT
        {
            get
            {
             // Read-only contact unit; set FCONTACTUNIT_Id to change it.
             return (Item)FCONTACTUNITProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FCONTACTUNIT_Id
        {
            get
            {
                return (System.Int64)FCONTACTUNIT_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Key text FCONTACTUNIT equals the complex property name and the column alias.
                this.SetValue(FCONTACTUNIT_IdProperty, "FCONTACTUNIT", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 单位类型
        /// </summary>
        public System.String FCONTACTUNITTYPE
        {
            get
            {
             return (System.String)FCONTACTUNITTYPEProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FCONTACTUNITTYPEProperty, "FCONTACTUNITTYPE", DataEntity, value);
            }
        }

        /// <summary>
        /// 汇率
        /// </summary>
        public System.Decimal FEXCHANGERATE
        {
            get
            {
             // Unboxes to decimal, so a stored value of another numeric type makes the cast throw.
             return (System.Decimal)FEXCHANGERATEProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FEXCHANGERATEProperty, "FEXCHANGERATE", DataEntity, value);
            }
        }

        public BD_RATETYPE FEXCHANGETYPE
        {
            get
            {
             // Read-only; set FEXCHANGETYPE_Id to change the rate type.
             return (BD_RATETYPE)FEXCHANGETYPEProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FEXCHANGETYPE_Id
        {
            get
            {
                return (System.Int64)FEXCHANGETYPE_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FEXCHANGETYPE_IdProperty, "FEXCHANGETYPE", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 本次匹配(原币)
        /// </summary>
        public System.Decimal FMatchAMOUNTFOR
        {
            get
            {
             return (System.Decimal)FMatchAMOUNTFORProperty.GetValue(this.DataEntity);
            }
            set
            {
             // Key text FMatchAMOUNTFOR keeps the property's mixed case, not the upper-case column
             // alias.
             this.SetValue(FMatchAMOUNTFORProperty, "FMatchAMOUNTFOR", DataEntity, value);
            }
        }

        /// <summary>
        /// 匹配方式
        /// </summary>
        public System.String FMatchType
        {
            get
            {
             return (System.String)FMatchTypeProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FMatchTypeProperty, "FMatchType", DataEntity, value);
            }
        }

        /// <summary>
        /// 本次匹配(本位币)
        /// </summary>
        public System.Decimal FMatckAMOUNT
        {
            get
            {
             return (System.Decimal)FMatckAMOUNTProperty.GetValue(this.DataEntity);
            }
            set
            {
             // Key text FMatckAMOUNT, spelled as the property.
             this.SetValue(FMatckAMOUNTProperty, "FMatckAMOUNT", DataEntity, value);
            }
        }

        /// <summary>
        /// 付款性质
        /// </summary>
        public System.String FPAYNATURE
        {
            get
            {
             return (System.String)FPAYNATUREProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FPAYNATUREProperty, "FPAYNATURE", DataEntity, value);
            }
        }

        /// <summary>
        /// 采购部门
        /// </summary>
        public Department FPURCHASEDEPTID
        {
            get
            {
             // Read-only department reference; use FPURCHASEDEPTID_Id to change it.
             return (Department)FPURCHASEDEPTIDProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FPURCHASEDEPTID_Id
        {
            get
            {
                return (System.Int64)FPURCHASEDEPTID_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FPURCHASEDEPTID_IdProperty, "FPURCHASEDEPTID", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 采购组织
        /// </summary>
        public Organization FPURCHASEORGID
        {
            get
            {
             // Read-only; shares OrganizationType with the header's FSETTLEORGID.
             return (Organization)FPURCHASEORGIDProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FPURCHASEORGID_Id
        {
            get
            {
                return (System.Int64)FPURCHASEORGID_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FPURCHASEORGID_IdProperty, "FPURCHASEORGID", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 采购组
        /// </summary>
        public V_BD_OPERATORGROUP FPURCHASERGROUPID
        {
            get
            {
             // Read-only purchaser group, whose Id reads from column FEntryId.
             return (V_BD_OPERATORGROUP)FPURCHASERGROUPIDProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FPURCHASERGROUPID_Id
        {
            get
            {
                return (System.Int64)FPURCHASERGROUPID_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FPURCHASERGROUPID_IdProperty, "FPURCHASERGROUPID", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 采购员
        /// </summary>
        public Staff FPURCHASERID
        {
            get
            {
             // Read-only purchaser; set FPURCHASERID_Id to change it.
             return (Staff)FPURCHASERIDProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.Int64 FPURCHASERID_Id
        {
            get
            {
                return (System.Int64)FPURCHASERID_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FPURCHASERID_IdProperty, "FPURCHASERID", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 源单类型
        /// </summary>
        public BILLTYPE FSOURCETYPE
        {
            get
            {
             // Read-only; its BILLTYPE wrapper exposes a further BillFormID reference.
             return (BILLTYPE)FSOURCETYPEProperty.GetValue(this.DataEntity);
            }
            
        }

        public System.String FSOURCETYPE_Id
        {
            get
            {
                // Cast to string, so a stored null comes back as null here.
                return (System.String)FSOURCETYPE_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(FSOURCETYPE_IdProperty, "FSOURCETYPE", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 源单编号
        /// </summary>
        public System.String FSRCBILLNO
        {
            get
            {
             return (System.String)FSRCBILLNOProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FSRCBILLNOProperty, "FSRCBILLNO", DataEntity, value);
            }
        }

        /// <summary>
        /// 源单日期
        /// </summary>
        public System.Nullable<System.DateTime> FSRCDATE
        {
            get
            {
             // Nullable cast, so a row with no source date reads as null.
             return (System.Nullable<System.DateTime>)FSRCDATEProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FSRCDATEProperty, "FSRCDATE", DataEntity, value);
            }
        }

        /// <summary>
        /// 源单行号
        /// </summary>
        public System.Int64 FSRCSEQ
        {
            get
            {
             // Unboxes to Int64; the entity must hold a boxed long.
             return (System.Int64)FSRCSEQProperty.GetValue(this.DataEntity);
            }
            set
            {
             this.SetValue(FSRCSEQProperty, "FSRCSEQ", DataEntity, value);
            }
        }


        /// <summary>
        /// 分录序号
        /// </summary>
        public System.Int32 Seq
        {
            get
            {
             // Unboxes to Int32, not Int64 like the other integer getters in this row.
             return (System.Int32)SeqProperty.GetValue(this.DataEntity);
            }
            set
            {
             // The only setter here that writes straight into the data entity through the
             // DynamicProperty instead of the base SetValue, so no field key is passed for it.
             SeqProperty.SetValue(this.DataEntity, value);
            }
        }

    }

    /// <summary>
    /// Contact unit wrapper with an Int64 key in column FItemID, reached from FEntity.FCONTACTUNIT.
    /// </summary>
    [Serializable]
    public class Item : NameNumberMasterIdView
    {
        public static readonly DynamicProperty IdProperty = ItemType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FItemID" });

        public Item(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.Item(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.Item(obj);
        }

        public System.Int64 Id
        {
            get
            {
             return (System.Int64)IdProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// Bill form wrapper whose key is a string in FBILLFORMID; it is reachable only through
    /// BILLTYPE.BillFormID.
    /// </summary>
    [Serializable]
    public class META_NeedTypeBill : NameNumberView
    {
        public static readonly DynamicProperty IdProperty = META_NeedTypeBillType.RegisterSimpleProperty("Id", typeof(System.String), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FBILLFORMID" });

        public META_NeedTypeBill(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.META_NeedTypeBill(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.META_NeedTypeBill(obj);
        }

        public System.String Id
        {
            get
            {
             return (System.String)IdProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// Built on NameNumberView rather than NameNumberMasterIdView; its Int64 key is in column
    /// FOrgID, and it serves both the settlement and the purchase organization.
    /// </summary>
    [Serializable]
    public class Organization : NameNumberView
    {
        public static readonly DynamicProperty IdProperty = OrganizationType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FOrgID" });

        public Organization(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.Organization(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.Organization(obj);
        }

        public System.Int64 Id
        {
            get
            {
             return (System.Int64)IdProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// Staff wrapper reached from FEntity.FPURCHASERID, with an Int64 key in FSTAFFID.
    /// </summary>
    [Serializable]
    public class Staff : NameNumberMasterIdView
    {
        public static readonly DynamicProperty IdProperty = StaffType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FSTAFFID" });

        public Staff(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.Staff(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.Staff(obj);
        }

        public System.Int64 Id
        {
            get
            {
             return (System.Int64)IdProperty.GetValue(this.DataEntity);
            }
            
        }

    }

    /// <summary>
    /// Operator group wrapper built on NameNumberView; its key is registered as Id but reads column
    /// FEntryId.
    /// </summary>
    [Serializable]
    public class V_BD_OPERATORGROUP : NameNumberView
    {
        public static readonly DynamicProperty IdProperty = V_BD_OPERATORGROUPType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, 
                new SimplePropertyAttribute(true) { Alias = "FEntryId" });

        public V_BD_OPERATORGROUP(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator AP_Matck.V_BD_OPERATORGROUP(DynamicObject obj)
        {
            return obj == null ? null : new AP_Matck.V_BD_OPERATORGROUP(obj);
        }

        public System.Int64 Id
        {
            get
            {
             return (System.Int64)IdProperty.GetValue(this.DataEntity);
            }
            
        }

    }
    }
}
