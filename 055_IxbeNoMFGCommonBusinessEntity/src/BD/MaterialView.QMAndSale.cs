/*
 * Registers the dynamic ORM properties behind two material sub-entity views, and for the sales one
 * exposes them as typed C# properties. MaterialQM adds its flags, counts and scheme references to
 * MaterialView.MaterialQMType from a static constructor. MaterialSale registers its properties on
 * MaterialView.MaterialSaleType through static readonly field initializers. Each MaterialSale
 * getter reads its registered property from the wrapped DataEntity and casts it, and each setter
 * passes the property, a field key and the value to the inherited SetValue. References to other
 * entities are registered twice: once as a DbIgnore complex property holding the related object,
 * and once as an Int64 property whose alias names the stored id column.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    public partial class MaterialView : NameNumberMasterIdView
    {
        public partial class MaterialQM : IdView
        {
            #region Data Properties

            /// <summary>
            /// Runs once per AppDomain, before the first MaterialQM instance is created or any of
            /// its static members is used. That is what puts these properties on MaterialQMType
            /// before any DataEntity of that type is read. Each registration result is kept in a
            /// static field so accessors can reach the property without looking it up by name.
            /// </summary>
            static MaterialQM()
            {
                // Boolean flags in this file are mapped with DbType.StringFixedLength, so the
                // column is declared as a fixed-length string instead of using the default mapping
                // for System.Boolean.
                CheckIncomingProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "CheckIncoming",
                typeof(System.Boolean),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FCHECKINCOMING",
                    DbType=DbType.StringFixedLength
                }
                );

                CheckProductProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "CheckProduct",
                typeof(System.Boolean),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FCHECKPRODUCT",
                    DbType=DbType.StringFixedLength
                }
                );

                // Same pattern as the other flags: the registered name is the C# property name,
                // and the Alias gives the upper-case column name it maps to.
                IsFirstInspectProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "IsFirstInspect",
                typeof(System.Boolean),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FISFIRSTINSPECT",
                    DbType=DbType.StringFixedLength
                }
                );

                CheckStockProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "CheckStock",
                typeof(System.Boolean),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FCHECKSTOCK",
                    DbType=DbType.StringFixedLength
                }
                );

                // This flag and the EW variant below are registered as separate properties with
                // separate columns, so each is read and written on its own.
                EnableCyclistQCSTKProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "EnableCyclistQCSTK",
                typeof(System.Boolean),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FENABLECYCLISTQCSTK",
                    DbType=DbType.StringFixedLength
                }
                );

                EnableCyclistQCSTKEWProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "EnableCyclistQCSTKEW",
                typeof(System.Boolean),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FENABLECYCLISTQCSTKEW",
                    DbType=DbType.StringFixedLength
                }
                );

                // Int64 values such as this day count get no DbType override, so the column type
                // comes from the default mapping for System.Int64.
                EWLeadDayProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "EWLeadDay",
                typeof(System.Int64),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FEWLEADDAY"
                }
                );

                // Complex property holding the related scheme object, typed by
                // MaterialView.ORMQM_QCScheType. DbIgnoreAttribute keeps it out of the table
                // mapping, so only the paired IncQcSchemeId_Id property below is tied to a column.
                IncQcSchemeIdProperty = MaterialView.MaterialQMType.RegisterComplexProperty
                (
                "IncQcSchemeId",
                MaterialView.ORMQM_QCScheType,
                false
                , new DbIgnoreAttribute()
                );

                // Carries the id of the scheme above in column FINCQCSCHEMEID; this is the
                // persisted half of the reference pair.
                IncQcSchemeId_IdProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "IncQcSchemeId_Id",
                typeof(System.Int64),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FINCQCSCHEMEID"
                }
                );

                // Second reference pair, this time typed by MaterialView.BillHeadType. As with the
                // scheme above, the object is DbIgnore and only IncSampSchemeId_Id maps to a
                // column.
                IncSampSchemeIdProperty = MaterialView.MaterialQMType.RegisterComplexProperty
                (
                "IncSampSchemeId",
                MaterialView.BillHeadType,
                false
                , new DbIgnoreAttribute()
                );

                IncSampSchemeId_IdProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "IncSampSchemeId_Id",
                typeof(System.Int64),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FINCSAMPSCHEMEID"
                }
                );

                // Last registration in the static constructor; it is a plain Int64 column with no
                // related object.
                StockCycleProperty = MaterialView.MaterialQMType.RegisterSimpleProperty
                (
                "StockCycle",
                typeof(System.Int64),
                null,
                false
                , new SimplePropertyAttribute
                {
                    Alias="FSTOCKCYCLE"
                }
                );
            }

            #endregion
        }

        /// <summary>
        /// Typed wrapper over the sales part of a material's DynamicObject. It holds no data of its
        /// own: every property reads from or writes to the DataEntity passed to the constructors.
        /// </summary>
        public class MaterialSale : IdView
        {
            /// <summary>
            /// Wraps an existing DynamicObject directly; the base IdView constructor keeps it as
            /// DataEntity.
            /// </summary>
            public MaterialSale(DynamicObject obj):base(obj){}
            /// <summary>
            /// Variant for use inside a dynamic form, passing the form model to the base so that
            /// the inherited SetValue can work with it.
            /// </summary>
            public MaterialSale(IDynamicFormModel model, DynamicObject dataEntity):base(model, dataEntity){}

            /// <summary>
            /// Lets a DynamicObject be assigned where a MaterialSale is expected, for example when
            /// reading a sales sub-entity straight out of a parent's data. A null input yields null
            /// instead of a wrapper around null: MaterialSale s = (DynamicObject)null; leaves s ==
            /// null.
            /// </summary>
            public static implicit operator MaterialSale(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new MaterialSale(obj);
                }
                return null;
            }

            #region Properties
            /// <summary>
            /// Getters unbox the stored value, so the DataEntity must hold a boxed decimal here. A
            /// null or a value of another numeric type would make the cast throw, which is why the
            /// property is registered as System.Decimal.
            /// </summary>
            public decimal AgentSalReduceRate
            {
                get { return (decimal)AgentSalReduceRateProperty.GetValue(this.DataEntity); }
                // Writes go through the inherited SetValue with both the DynamicProperty and the
                // key string, rather than calling SetValue on the property directly. The key
                // differs in case from the registered Alias.
                set { this.SetValue(AgentSalReduceRateProperty, "FAgentSalReduceRate", this.DataEntity, value); }
            }
            /// <summary>
            /// Boolean accessor: the C# side works with bool, while the column is declared as a
            /// fixed-length string by the DbType in AllowPublishProperty.
            /// </summary>
            public bool AllowPublish
            {
                get { return (bool)AllowPublishProperty.GetValue(this.DataEntity); }
                set { this.SetValue(AllowPublishProperty, "FAllowPublish", this.DataEntity, value); }
            }
            public bool IsATPCheck
            {
                get { return (bool)IsATPCheckProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsATPCheckProperty, "FIsATPCheck", this.DataEntity, value); }
            }
            public bool IsInvoice
            {
                get { return (bool)IsInvoiceProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsInvoiceProperty, "FIsInvoice", this.DataEntity, value); }
            }
            public bool IsReturn
            {
                get { return (bool)IsReturnProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsReturnProperty, "FIsReturn", this.DataEntity, value); }
            }
            public bool IsReturnCheck
            {
                get { return (bool)IsReturnCheckProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsReturnCheckProperty, "FIsReturnCheck", this.DataEntity, value); }
            }
            /// <summary>
            /// Like the other Is flags, this reads and writes its own registered property; the code
            /// does not tie it to IsReturn or IsReturnCheck.
            /// </summary>
            public bool IsReturnPart
            {
                get { return (bool)IsReturnPartProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsReturnPartProperty, "FIsReturnPart", this.DataEntity, value); }
            }
            /// <summary>
            /// MaxQty and MinQty are stored independently; nothing in these setters compares one
            /// with the other.
            /// </summary>
            public decimal MaxQty
            {
                get { return (decimal)MaxQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MaxQtyProperty, "FMaxQty", this.DataEntity, value); }
            }
            public decimal MinQty
            {
                get { return (decimal)MinQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MinQtyProperty, "FMinQty", this.DataEntity, value); }
            }
            public decimal OrderQty
            {
                get { return (decimal)OrderQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OrderQtyProperty, "FOrderQty", this.DataEntity, value); }
            }
            /// <summary>
            /// The H and L limits are two separate decimal columns, and neither setter checks the
            /// value against the other.
            /// </summary>
            public decimal OutStockLmtH
            {
                get { return (decimal)OutStockLmtHProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OutStockLmtHProperty, "FOutStockLmtH", this.DataEntity, value); }
            }
            public decimal OutStockLmtL
            {
                get { return (decimal)OutStockLmtLProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OutStockLmtLProperty, "FOutStockLmtL", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only: there is no setter, so the unit is changed through SalePriceUnitId_Id.
            /// The value is cast to DynamicObject first because C# applies a user-defined
            /// conversion to UNIT only from a DynamicObject, not from the object returned by
            /// GetValue.
            /// </summary>
            public UNIT SalePriceUnitId
            {
                get { return (UNIT)(DynamicObject)SalePriceUnitIdProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// Persisted id of the sales price unit, column FSALEPRICEUNITID. The setter writes
            /// only this id.
            /// </summary>
            public long SalePriceUnitId_Id
            {
                get { return (long)SalePriceUnitId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SalePriceUnitId_IdProperty, "FSalePriceUnitId", this.DataEntity, value); }
            }
            /// <summary>
            /// SalePriceURNom and SalePriceURNum are two independent decimal columns; this class
            /// does no arithmetic with them.
            /// </summary>
            public decimal SalePriceURNom
            {
                get { return (decimal)SalePriceURNomProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SalePriceURNomProperty, "FSalePriceURNom", this.DataEntity, value); }
            }
            public decimal SalePriceURNum
            {
                get { return (decimal)SalePriceURNumProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SalePriceURNumProperty, "FSalePriceURNum", this.DataEntity, value); }
            }
            /// <summary>
            /// Same read-only pattern as SalePriceUnitId: it converts the stored DynamicObject to
            /// UNIT, and changes go through SaleUnitId_Id.
            /// </summary>
            public UNIT SaleUnitId
            {
                get { return (UNIT)(DynamicObject)SaleUnitIdProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// Persisted id of the sale unit, column FSALEUNITID. The getter unboxes to long, so
            /// the stored value must be an Int64.
            /// </summary>
            public long SaleUnitId_Id
            {
                get { return (long)SaleUnitId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SaleUnitId_IdProperty, "FSaleUnitId", this.DataEntity, value); }
            }
            /// <summary>
            /// SaleURNom and SaleURNum mirror the SalePriceUR pair above, but for the sale unit.
            /// </summary>
            public decimal SaleURNom
            {
                get { return (decimal)SaleURNomProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SaleURNomProperty, "FSaleURNom", this.DataEntity, value); }
            }
            public decimal SaleURNum
            {
                get { return (decimal)SaleURNumProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SaleURNumProperty, "FSaleURNum", this.DataEntity, value); }
            }
            #endregion

            #region Data Properties

            /// <summary>
            /// Static readonly initializers run in textual order, before any of these fields is
            /// first read. Each registers one property on MaterialSaleType, and the accessors above
            /// use the returned handle.
            /// </summary>
            public static readonly DynamicProperty AgentSalReduceRateProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "AgentSalReduceRate",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FAGENTSALREDUCERATE"
            }
            );

            /// <summary>
            /// Like the QM flags, boolean sales flags carry DbType.StringFixedLength alongside
            /// their alias.
            /// </summary>
            public static readonly DynamicProperty AllowPublishProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "AllowPublish",
            typeof(System.Boolean),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FALLOWPUBLISH",
                DbType=DbType.StringFixedLength
            }
            );

            public static readonly DynamicProperty IsATPCheckProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "IsATPCheck",
            typeof(System.Boolean),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FISATPCHECK",
                DbType=DbType.StringFixedLength
            }
            );

            public static readonly DynamicProperty IsInvoiceProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "IsInvoice",
            typeof(System.Boolean),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FISINVOICE",
                DbType=DbType.StringFixedLength
            }
            );

            public static readonly DynamicProperty IsReturnProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "IsReturn",
            typeof(System.Boolean),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FISRETURN",
                DbType=DbType.StringFixedLength
            }
            );

            public static readonly DynamicProperty IsReturnCheckProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "IsReturnCheck",
            typeof(System.Boolean),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FISRETURNCHECK",
                DbType=DbType.StringFixedLength
            }
            );

            public static readonly DynamicProperty IsReturnPartProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "IsReturnPart",
            typeof(System.Boolean),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FISRETURNPART",
                DbType=DbType.StringFixedLength
            }
            );

            /// <summary>
            /// Decimal quantities set only an Alias; the column type follows the default mapping
            /// for System.Decimal.
            /// </summary>
            public static readonly DynamicProperty MaxQtyProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "MaxQty",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FMAXQTY"
            }
            );

            public static readonly DynamicProperty MinQtyProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "MinQty",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FMINQTY"
            }
            );

            public static readonly DynamicProperty OrderQtyProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "OrderQty",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FORDERQTY"
            }
            );

            public static readonly DynamicProperty OutStockLmtHProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "OutStockLmtH",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FOUTSTOCKLMTH"
            }
            );

            public static readonly DynamicProperty OutStockLmtLProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "OutStockLmtL",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FOUTSTOCKLMTL"
            }
            );

            /// <summary>
            /// Object half of the sales price unit reference, typed by MaterialView.UNITType and
            /// kept out of column mapping by DbIgnoreAttribute. The SalePriceUnitId getter reads
            /// this property.
            /// </summary>
            public static readonly DynamicProperty SalePriceUnitIdProperty = MaterialView.MaterialSaleType.RegisterComplexProperty
            (
            "SalePriceUnitId",
            MaterialView.UNITType,
            false
            , new DbIgnoreAttribute()
            );

            /// <summary>
            /// Id half of the same reference; SalePriceUnitId_Id reads and writes this one, and it
            /// is the one mapped to a column.
            /// </summary>
            public static readonly DynamicProperty SalePriceUnitId_IdProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "SalePriceUnitId_Id",
            typeof(System.Int64),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FSALEPRICEUNITID"
            }
            );

            public static readonly DynamicProperty SalePriceURNomProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "SalePriceURNom",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FSALEPRICEURNOM"
            }
            );

            public static readonly DynamicProperty SalePriceURNumProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "SalePriceURNum",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FSALEPRICEURNUM"
            }
            );

            /// <summary>
            /// Object half of the sale unit reference; it has the same shape as
            /// SalePriceUnitIdProperty but is a separate property, so the two units can differ.
            /// </summary>
            public static readonly DynamicProperty SaleUnitIdProperty = MaterialView.MaterialSaleType.RegisterComplexProperty
            (
            "SaleUnitId",
            MaterialView.UNITType,
            false
            , new DbIgnoreAttribute()
            );

            /// <summary>
            /// Id half of the sale unit reference, mapped to FSALEUNITID and used by SaleUnitId_Id.
            /// </summary>
            public static readonly DynamicProperty SaleUnitId_IdProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "SaleUnitId_Id",
            typeof(System.Int64),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FSALEUNITID"
            }
            );

            /// <summary>
            /// Registration for the SaleURNom accessor, a plain decimal column.
            /// </summary>
            public static readonly DynamicProperty SaleURNomProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "SaleURNom",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FSALEURNOM"
            }
            );

            /// <summary>
            /// Last MaterialSale registration; it maps SaleURNum to FSALEURNUM.
            /// </summary>
            public static readonly DynamicProperty SaleURNumProperty = MaterialView.MaterialSaleType.RegisterSimpleProperty
            (
            "SaleURNum",
            typeof(System.Decimal),
            null,
            false
            , new SimplePropertyAttribute
            {
                Alias="FSALEURNUM"
            }
            );

            #endregion
        }
    }
}
