/*
 * Declares typed wrapper classes, nested in MaterialView, over ORM DynamicObject rows for a
 * material and the records it refers to. Most wrappers register DynamicProperty descriptors on a
 * MaterialView dynamic type during static initialization. Their properties then read the wrapped
 * DataEntity through those descriptors and, where a setter exists, write through the base SetValue
 * with a field key string. Reference fields come in pairs: a complex property that yields the
 * referenced row as another wrapper, and a simple _Id property holding its key. Any DynamicObject
 * converts implicitly into these wrappers, with null staying null, so getters can return nested
 * wrappers by casting.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    public partial class MaterialView : Kingdee.BOS.Core.Util.NameNumberMasterIdView
    {
        /// <summary>
        /// Read-only wrapper that exposes only the Id of its row; name and number handling comes
        /// from the NameNumberMasterIdView base.
        /// </summary>
        public class ENG_ROUTE : NameNumberMasterIdView
        {
            /// <summary>
            /// Registered once, when ENG_ROUTE is first used, on MaterialView.ENG_ROUTEType with
            /// CLR type long and column alias FID; only the Id descriptors in this file pass true
            /// to SimplePropertyAttribute, while the other simple descriptors use the parameterless
            /// form.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.ENG_ROUTEType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });

            public ENG_ROUTE(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Same pattern as every wrapper here: a null row becomes a null wrapper instead of a
            /// wrapper around null, so a missing reference reads as null at the call site;
            /// otherwise a new wrapper shares the given row rather than a copy of it.
            /// </summary>
            public static implicit operator ENG_ROUTE(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new ENG_ROUTE(obj);
                }
            }

            public long Id
            {
                // Unboxes straight to long, so a null value or a value boxed as another numeric
                // type (for example an int 5) throws instead of converting; the descriptor's
                // registered type typeof(long) is what keeps stored values matching this cast.
                get { return (long)IdProperty.GetValue(this.DataEntity); }
            }
        }

        public partial class MaterialBase : IdView
        {
            /// <summary>
            /// Declared without an initializer; since it is static readonly, only static
            /// initialization of MaterialBase can assign it, and each getter and setter below reads
            /// these fields.
            /// </summary>
            public static readonly DynamicProperty BaseUnitIdProperty;

            public static readonly DynamicProperty BaseUnitId_IdProperty;

            public static readonly DynamicProperty CategoryIDProperty;

            public static readonly DynamicProperty CategoryID_IdProperty;

            public static readonly DynamicProperty ErpClsIDProperty;

            public static readonly DynamicProperty IsAssetProperty;

            public static readonly DynamicProperty IsInventoryProperty;

            public static readonly DynamicProperty IsProduceProperty;

            public static readonly DynamicProperty IsPurchaseProperty;

            public static readonly DynamicProperty IsRealTimeAccoutProperty;

            public static readonly DynamicProperty IsSaleProperty;

            public static readonly DynamicProperty IsSubContractProperty;

            public static readonly DynamicProperty TaxRateIdProperty;

            public static readonly DynamicProperty TaxRateId_IdProperty;

            public static readonly DynamicProperty TaxTypeProperty;

            public static readonly DynamicProperty TaxType_IdProperty;

            public static readonly DynamicProperty TypeIDProperty;

            public static readonly DynamicProperty TypeID_IdProperty;

            public MaterialBase(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Passes the form model on to the base along with the row; the implicit conversion
            /// uses only the one-argument constructor, so a model-aware wrapper has to be built
            /// explicitly.
            /// </summary>
            public MaterialBase(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator MaterialBase(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new MaterialBase(obj);
                }
            }

            public UNIT BaseUnitId
            {
                // The value is cast to DynamicObject first and then converted to UNIT, so the UNIT
                // conversion decides what a null reference yields; there is no setter, and the
                // unit is changed through BaseUnitId_Id.
                get { return (UNIT)(DynamicObject)BaseUnitIdProperty.GetValue(this.DataEntity); }
            }

            public long BaseUnitId_Id
            {
                get { return (long)BaseUnitId_IdProperty.GetValue(this.DataEntity); }

                // Writes through the base SetValue, giving it the descriptor, the field key
                // FBaseUnitId and the row, instead of assigning the descriptor directly; each
                // setter in this file follows the same call shape with its own key.
                set { this.SetValue(BaseUnitId_IdProperty, "FBaseUnitId", this.DataEntity, value); }
            }

            public MATERIALCATEGORY CategoryID
            {
                get { return (MATERIALCATEGORY)(DynamicObject)CategoryIDProperty.GetValue(this.DataEntity); }
            }

            public long CategoryID_Id
            {
                get { return (long)CategoryID_IdProperty.GetValue(this.DataEntity); }

                set { this.SetValue(CategoryID_IdProperty, "FCategoryID", this.DataEntity, value); }
            }

            /// <summary>
            /// Held as a string, not a number, so the getter returns whatever text is stored, and
            /// null if the row has none.
            /// </summary>
            public string ErpClsID
            {
                get { return (string)ErpClsIDProperty.GetValue(this.DataEntity); }

                set { this.SetValue(ErpClsIDProperty, "FErpClsID", this.DataEntity, value); }
            }

            /// <summary>
            /// Like the other bool properties, the getter unboxes directly, so a missing value
            /// throws rather than reading as false.
            /// </summary>
            public bool IsAsset
            {
                get { return (bool)IsAssetProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsAssetProperty, "FIsAsset", this.DataEntity, value); }
            }

            public bool IsInventory
            {
                get { return (bool)IsInventoryProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsInventoryProperty, "FIsInventory", this.DataEntity, value); }
            }

            public bool IsProduce
            {
                get { return (bool)IsProduceProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsProduceProperty, "FIsProduce", this.DataEntity, value); }
            }

            public bool IsPurchase
            {
                get { return (bool)IsPurchaseProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsPurchaseProperty, "FIsPurchase", this.DataEntity, value); }
            }

            public bool IsRealTimeAccout
            {
                get { return (bool)IsRealTimeAccoutProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsRealTimeAccoutProperty, "FIsRealTimeAccout", this.DataEntity, value); }
            }

            public bool IsSale
            {
                get { return (bool)IsSaleProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsSaleProperty, "FIsSale", this.DataEntity, value); }
            }
        }

        /// <summary>
        /// Wrapper for one auxiliary-property row of a material; it references a FLEXAUXPROPERTY
        /// record and carries per-material bool switches plus a value type string.
        /// </summary>
        public class MaterialAuxPty : IdView
        {
            /// <summary>
            /// Complex descriptor whose values are rows of FLEXAUXPROPERTYType; it carries
            /// DbIgnoreAttribute, while its key lives in the AuxPropertyId_Id twin registered next
            /// with the column alias FAUXPROPERTYID.
            /// </summary>
            public static readonly DynamicProperty AuxPropertyIdProperty = MaterialView.MaterialAuxPtyType.RegisterComplexProperty("AuxPropertyId", MaterialView.FLEXAUXPROPERTYType, false, new DbIgnoreAttribute());

            /// <summary>
            /// Simple long twin of AuxPropertyId; the getter reads it directly, and the setter
            /// routes through SetValue with key FAuxPropertyId.
            /// </summary>
            public static readonly DynamicProperty AuxPropertyId_IdProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("AuxPropertyId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FAUXPROPERTYID" });

            /// <summary>
            /// The CLR type is bool while the column is declared DbType.StringFixedLength; the same
            /// pairing is used by each bool descriptor of MaterialAuxPty.
            /// </summary>
            public static readonly DynamicProperty IsAffectCostProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("IsAffectCost", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FISAFFECTCOST", DbType = System.Data.DbType.StringFixedLength });

            public static readonly DynamicProperty IsAffectPlanProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("IsAffectPlan", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FISAFFECTPLAN", DbType = System.Data.DbType.StringFixedLength });

            public static readonly DynamicProperty IsAffectPriceProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("IsAffectPrice", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FISAFFECTPRICE", DbType = System.Data.DbType.StringFixedLength });

            public static readonly DynamicProperty IsComControlProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("IsComControl", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FISCOMCONTROL", DbType = System.Data.DbType.StringFixedLength });

            /// <summary>
            /// The descriptor name is IsEnable1 but its column alias is FISENABLE, without the
            /// trailing 1.
            /// </summary>
            public static readonly DynamicProperty IsEnable1Property = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("IsEnable1", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FISENABLE", DbType = System.Data.DbType.StringFixedLength });

            public static readonly DynamicProperty IsMustInputProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("IsMustInput", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FISMUSTINPUT", DbType = System.Data.DbType.StringFixedLength });

            public static readonly DynamicProperty ValueSetProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("ValueSet", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FVALUESET", DbType = System.Data.DbType.StringFixedLength });

            /// <summary>
            /// Same property name and alias, FVALUETYPE, as the ValueType descriptor of
            /// FLEXAUXPROPERTY, but registered on MaterialAuxPtyType, so the two are separate
            /// values on separate rows.
            /// </summary>
            public static readonly DynamicProperty ValueTypeProperty = MaterialView.MaterialAuxPtyType.RegisterSimpleProperty("ValueType", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVALUETYPE" });

            public MaterialAuxPty(DynamicObject obj) : base(obj)
            {
            }

            public MaterialAuxPty(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator MaterialAuxPty(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new MaterialAuxPty(obj);
                }
            }

            public FLEXAUXPROPERTY AuxPropertyId
            {
                // Returns null when no auxiliary property row is attached, because
                // FLEXAUXPROPERTY's conversion maps a null row to null.
                get { return (FLEXAUXPROPERTY)(DynamicObject)AuxPropertyIdProperty.GetValue(this.DataEntity); }
            }

            public long AuxPropertyId_Id
            {
                get { return (long)AuxPropertyId_IdProperty.GetValue(this.DataEntity); }

                set { this.SetValue(AuxPropertyId_IdProperty, "FAuxPropertyId", this.DataEntity, value); }
            }

            public bool IsAffectCost
            {
                get { return (bool)IsAffectCostProperty.GetValue(this.DataEntity); }

                // The key handed to SetValue is FIsAffectCost1, which differs from the column
                // alias FISAFFECTCOST; key and alias are separate strings, so renaming one does
                // not change the other.
                set { this.SetValue(IsAffectCostProperty, "FIsAffectCost1", this.DataEntity, value); }
            }

            public bool IsAffectPlan
            {
                get { return (bool)IsAffectPlanProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsAffectPlanProperty, "FIsAffectPlan1", this.DataEntity, value); }
            }

            public bool IsAffectPrice
            {
                get { return (bool)IsAffectPriceProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsAffectPriceProperty, "FIsAffectPrice1", this.DataEntity, value); }
            }

            public bool IsComControl
            {
                get { return (bool)IsComControlProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsComControlProperty, "FIsComControl", this.DataEntity, value); }
            }

            public bool IsEnable1
            {
                get { return (bool)IsEnable1Property.GetValue(this.DataEntity); }

                // Passes key FIsEnable1 while the descriptor's column alias is FISENABLE;
                // IsAffectPlan and IsAffectPrice likewise use keys ending in 1.
                set { this.SetValue(IsEnable1Property, "FIsEnable1", this.DataEntity, value); }
            }

            public bool IsMustInput
            {
                get { return (bool)IsMustInputProperty.GetValue(this.DataEntity); }

                set { this.SetValue(IsMustInputProperty, "FIsMustInput", this.DataEntity, value); }
            }

            public bool ValueSet
            {
                get { return (bool)ValueSetProperty.GetValue(this.DataEntity); }

                set { this.SetValue(ValueSetProperty, "FValueSet", this.DataEntity, value); }
            }

            public string ValueType
            {
                get { return (string)ValueTypeProperty.GetValue(this.DataEntity); }

                set { this.SetValue(ValueTypeProperty, "FValueType", this.DataEntity, value); }
            }
        }

        /// <summary>
        /// Read-only wrapper with the same shape as ENG_ROUTE: a single Id descriptor aliased FID,
        /// registered on InvPtyType.
        /// </summary>
        public class InvPty : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty = MaterialView.InvPtyType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });

            public InvPty(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator InvPty(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new InvPty(obj);
                }
            }

            public long Id
            {
                get { return (long)IdProperty.GetValue(this.DataEntity); }
            }
        }

        public partial class Department : NameNumberMasterIdView
        {
            /// <summary>
            /// An explicit static constructor, so both descriptors are registered exactly once, at
            /// the first use of Department, before any of its members read them.
            /// </summary>
            static Department()
            {
                // The key column alias here is FDEPTID rather than FID; Expense likewise uses
                // FEXPID.
                IdProperty = MaterialView.DepartmentType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FDEPTID" });

                IsStockProperty = MaterialView.DepartmentType.RegisterSimpleProperty("IsStock", typeof(bool), null, false, new SimplePropertyAttribute() { Alias = "FISSTOCK", DbType = System.Data.DbType.StringFixedLength });
            }
        }

        /// <summary>
        /// Wrapper for an entry row that links a sequence number to a workshop; every property is
        /// read-only, so this class offers no way to change the row.
        /// </summary>
        public class Entity : IdView
        {
            /// <summary>
            /// Registered as int, so the Seq getter unboxes to int and throws if the stored value
            /// is boxed as long or is null.
            /// </summary>
            public static readonly DynamicProperty SeqProperty = MaterialView.EntityType.RegisterSimpleProperty("Seq", typeof(int), null, false, new SimplePropertyAttribute() { Alias = "FSeq" });

            /// <summary>
            /// The workshop reference points at BD_DepartmentType, not at
            /// MaterialView.DepartmentType, so WorkshopId returns a BD_Department wrapper;
            /// DbIgnoreAttribute is on this complex descriptor, and the key column alias
            /// FWORKSHOPID is on WorkshopId_Id.
            /// </summary>
            public static readonly DynamicProperty WorkshopIdProperty = MaterialView.EntityType.RegisterComplexProperty("WorkshopId", MaterialView.BD_DepartmentType, false, new DbIgnoreAttribute());

            public static readonly DynamicProperty WorkshopId_IdProperty = MaterialView.EntityType.RegisterSimpleProperty("WorkshopId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FWORKSHOPID" });

            public Entity(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator Entity(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new Entity(obj);
                }
            }

            public int Seq
            {
                get { return (int)SeqProperty.GetValue(this.DataEntity); }
            }

            public BD_Department WorkshopId
            {
                // Cast to DynamicObject first, then converted to BD_Department, whose conversion
                // decides the result for an empty workshop.
                get { return (BD_Department)(DynamicObject)WorkshopIdProperty.GetValue(this.DataEntity); }
            }

            public long WorkshopId_Id
            {
                get { return (long)WorkshopId_IdProperty.GetValue(this.DataEntity); }
            }
        }

        public class Expense : NameNumberMasterIdView
        {
            /// <summary>
            /// Id of the row is read from the column aliased FEXPID.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.ExpenseType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FEXPID" });

            public Expense(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator Expense(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new Expense(obj);
                }
            }

            public long Id
            {
                get { return (long)IdProperty.GetValue(this.DataEntity); }
            }
        }

        /// <summary>
        /// Target type of MaterialAuxPty.AuxPropertyId; it exposes the referenced record's Id and
        /// its own ValueType, both read-only.
        /// </summary>
        public class FLEXAUXPROPERTY : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty = MaterialView.FLEXAUXPROPERTYType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });

            public static readonly DynamicProperty ValueTypeProperty = MaterialView.FLEXAUXPROPERTYType.RegisterSimpleProperty("ValueType", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVALUETYPE" });

            public FLEXAUXPROPERTY(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator FLEXAUXPROPERTY(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new FLEXAUXPROPERTY(obj);
                }
            }

            public long Id
            {
                get { return (long)IdProperty.GetValue(this.DataEntity); }
            }

            public string ValueType
            {
                get { return (string)ValueTypeProperty.GetValue(this.DataEntity); }
            }
        }

        /// <summary>
        /// Derives from NameNumberView rather than NameNumberMasterIdView, unlike the other
        /// name-and-number wrappers in this file.
        /// </summary>
        public class FormGroup : NameNumberView
        {
            public static readonly DynamicProperty IdProperty = MaterialView.FormGroupType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });

            public FormGroup(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator FormGroup(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new FormGroup(obj);
                }
            }

            public long Id
            {
                get { return (long)IdProperty.GetValue(this.DataEntity); }
            }
        }

        /// <summary>
        /// Read-only wrapper exposing an Id and a PlanMode string from MANUFACTUREPOLICYType rows.
        /// </summary>
        public class MANUFACTUREPOLICY : NameNumberView
        {
            public static readonly DynamicProperty IdProperty = MaterialView.MANUFACTUREPOLICYType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });

            public static readonly DynamicProperty PlanModeProperty = MaterialView.MANUFACTUREPOLICYType.RegisterSimpleProperty("PlanMode", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FPLANMODE" });

            public MANUFACTUREPOLICY(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator MANUFACTUREPOLICY(DynamicObject obj)
            {
                if (null == obj)
                {
                    return null;
                }
                else
                {
                    return new MANUFACTUREPOLICY(obj);
                }
            }

            public long Id
            {
                get { return (long)IdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// Returned as the stored string, unparsed; null comes back unchanged if the row holds
            /// no plan mode.
            /// </summary>
            public string PlanMode
            {
                get { return (string)PlanModeProperty.GetValue(this.DataEntity); }
            }
        }
    }
}
