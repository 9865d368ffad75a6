/*
 * Gives typed access to rows and reference objects of the BOM view: a lot-based quantity entry, a
 * BOP entry, and unit, unit-group and bill-type references. Most nested classes register static
 * DynamicProperty descriptors on metadata types held by BomView, mapping each property name to a
 * database column alias. Their C# properties read by unboxing the descriptor's value from
 * DataEntity and mostly write through the view's SetValue with a field key. References come in
 * pairs: a DbIgnore complex property holding the referenced object, and a simple _Id property
 * holding the stored key. Implicit conversions let a DynamicObject be assigned straight to a
 * wrapper, with null passing through as null.
 */
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    public partial class BomView : Kingdee.BOS.Core.Util.NameNumberMasterIdView
    {
        /// <summary>
        /// Wraps one lot-based quantity row of a BOM child; every member reads or writes the row
        /// through the static descriptors registered below.
        /// </summary>
        public class BOMCHILDLOTBASEDQTY : Kingdee.BOS.Core.Util.IdView
        {
            /// <summary>
            /// The registered name is the C# property name, while the SimplePropertyAttribute alias
            /// names the stored column, so BASEDENOMINATORLOT is held in FBASEDENOMINATOR; the null
            /// argument passes no default value to the registration.
            /// </summary>
            public static readonly DynamicProperty BASEDENOMINATORLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("BASEDENOMINATORLOT", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FBASEDENOMINATOR"} });
            public static readonly DynamicProperty BASEENDQTYProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("BASEENDQTY", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FBASEENDQTY"} });
            public static readonly DynamicProperty BASEFIXSCRAPQTYLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("BASEFIXSCRAPQTYLOT", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FBASEFIXSCRAPQTY"} });
            public static readonly DynamicProperty BASENUMERATORLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("BASENUMERATORLOT", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FBASENUMERATOR"} });
            public static readonly DynamicProperty BASESTARTQTYProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("BASESTARTQTY", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FBASESTARTQTY"} });
            /// <summary>
            /// DbIgnoreAttribute keeps this referenced unit object out of persistence; what gets
            /// stored for the link is the long key in BASEUNITIDLOT_Id on the next line.
            /// </summary>
            public static readonly DynamicProperty BASEUNITIDLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterComplexProperty("BASEUNITIDLOT", BomView.UNITType, false, new object[] { new DbIgnoreAttribute() });
            /// <summary>
            /// Paired with BASEUNITIDLOT: this Int64 key is the column-backed half of the reference
            /// and carries the FBASEUNITID alias.
            /// </summary>
            public static readonly DynamicProperty BASEUNITIDLOT_IdProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("BASEUNITIDLOT_Id", typeof(System.Int64), null, false, new object[] { new SimplePropertyAttribute{Alias="FBASEUNITID"} });
            public static readonly DynamicProperty DENOMINATORLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("DENOMINATORLOT", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FDENOMINATOR"} });
            public static readonly DynamicProperty ENDQTYProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("ENDQTY", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FENDQTY"} });
            public static readonly DynamicProperty FIXSCRAPQTYLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("FIXSCRAPQTYLOT", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FFIXSCRAPQTY"} });
            public static readonly DynamicProperty MATERIALIDLOTBASEDProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterComplexProperty("MATERIALIDLOTBASED", BomView.MATERIALType, false, new object[] { new DbIgnoreAttribute() });
            public static readonly DynamicProperty MATERIALIDLOTBASED_IdProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("MATERIALIDLOTBASED_Id", typeof(System.Int64), null, false, new object[] { new SimplePropertyAttribute{Alias="FMATERIALID"} });
            /// <summary>
            /// NOTELOT is the only string field in this entry; all other simple fields here are
            /// decimals except the Int32 Seq and the Int64 _Id keys.
            /// </summary>
            public static readonly DynamicProperty NOTELOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("NOTELOT", typeof(System.String), null, false, new object[] { new SimplePropertyAttribute{Alias="FNOTE"} });
            public static readonly DynamicProperty NUMERATORLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("NUMERATORLOT", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FNUMERATOR"} });
            public static readonly DynamicProperty SCRAPRATELOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("SCRAPRATELOT", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FSCRAPRATE"} });
            /// <summary>
            /// Seq is registered like the other fields, but its setter below writes through the
            /// descriptor directly rather than through the view's SetValue.
            /// </summary>
            public static readonly DynamicProperty SeqProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("Seq", typeof(System.Int32), null, false, new object[] { new SimplePropertyAttribute{Alias="FSeq"} });
            public static readonly DynamicProperty STARTQTYProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("STARTQTY", typeof(System.Decimal), null, false, new object[] { new SimplePropertyAttribute{Alias="FSTARTQTY"} });
            public static readonly DynamicProperty UNITIDLOTProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterComplexProperty("UNITIDLOT", BomView.UNITType, false, new object[] { new DbIgnoreAttribute() });
            public static readonly DynamicProperty UNITIDLOT_IdProperty = BomView.BOMCHILDLOTBASEDQTYType.RegisterSimpleProperty("UNITIDLOT_Id", typeof(System.Int64), null, false, new object[] { new SimplePropertyAttribute{Alias="FUNITID"} });
            	/// <summary>
            	/// Builds a wrapper from the row alone; the implicit conversion below uses this
            	/// constructor, so wrappers made by conversion are given no form model.
            	/// </summary>
            	public BOMCHILDLOTBASEDQTY(DynamicObject obj) : base(obj)
			{
			}
            /// <summary>
            /// Takes a form model as well as the row and hands both to the IdView base; use this
            /// constructor when the wrapper must be tied to a model.
            /// </summary>
            public BOMCHILDLOTBASEDQTY(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
			{
			}
			
			/// <summary>
			/// Lets code assign a DynamicObject straight to this type; each conversion creates a
			/// new wrapper object around the same row reference.
			/// </summary>
			public static implicit operator BOMCHILDLOTBASEDQTY(DynamicObject obj)
			{
				// A null row converts to a null wrapper instead of a wrapper over null, so callers
				// must null-check the result.
				if (obj != null)
				{
                    return new BomView.BOMCHILDLOTBASEDQTY(obj);
				}
				return null;
			}
			
			public System.Decimal BASEDENOMINATORLOT
			{
				get
				{
					// GetValue returns a boxed object and the cast unboxes it, so the stored value
					// must be a boxed decimal; a null or a boxed double throws instead of
					// converting.
					return ((System.Decimal)BASEDENOMINATORLOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					// Setters pass a field key built as F plus the property name, with any _Id
					// suffix dropped (here FBASEDENOMINATORLOT, while the column alias is
					// FBASEDENOMINATOR); new properties follow the same pattern.
					this.SetValue(BASEDENOMINATORLOTProperty, "FBASEDENOMINATORLOT", this.DataEntity, value);
				}
			}
			
			public System.Decimal BASEENDQTY
			{
				get
				{
					return ((System.Decimal)BASEENDQTYProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BASEENDQTYProperty, "FBASEENDQTY", this.DataEntity, value);
				}
			}
			
			public System.Decimal BASEFIXSCRAPQTYLOT
			{
				get
				{
					return ((System.Decimal)BASEFIXSCRAPQTYLOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BASEFIXSCRAPQTYLOTProperty, "FBASEFIXSCRAPQTYLOT", this.DataEntity, value);
				}
			}
			
			public System.Decimal BASENUMERATORLOT
			{
				get
				{
					return ((System.Decimal)BASENUMERATORLOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BASENUMERATORLOTProperty, "FBASENUMERATORLOT", this.DataEntity, value);
				}
			}
			
			public System.Decimal BASESTARTQTY
			{
				get
				{
					return ((System.Decimal)BASESTARTQTYProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BASESTARTQTYProperty, "FBASESTARTQTY", this.DataEntity, value);
				}
			}
			
			public BomView.UNIT BASEUNITIDLOT
			{
				get
				{
					// The descriptor's value is cast to DynamicObject and then to BomView.UNIT;
					// the property has no setter, so the reference can only be changed through
					// BASEUNITIDLOT_Id.
					return ((BomView.UNIT)(((DynamicObject)BASEUNITIDLOTProperty.GetValue(this.DataEntity))));
				}
			}
			
			/// <summary>
			/// Reads the stored unit key; unboxing requires a boxed Int64, so a missing value
			/// throws rather than returning zero.
			/// </summary>
			public System.Int64 BASEUNITIDLOT_Id
			{
				get
				{
					return ((System.Int64)BASEUNITIDLOT_IdProperty.GetValue(this.DataEntity));
				}
				set
				{
					// The key string drops the _Id suffix, giving FBASEUNITIDLOT, and the write
					// goes to the key property only; the paired reference object is not touched
					// here.
					this.SetValue(BASEUNITIDLOT_IdProperty, "FBASEUNITIDLOT", this.DataEntity, value);
				}
			}
			
			public System.Decimal DENOMINATORLOT
			{
				get
				{
					return ((System.Decimal)DENOMINATORLOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(DENOMINATORLOTProperty, "FDENOMINATORLOT", this.DataEntity, value);
				}
			}
			
			public System.Decimal ENDQTY
			{
				get
				{
					return ((System.Decimal)ENDQTYProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(ENDQTYProperty, "FENDQTY", this.DataEntity, value);
				}
			}
			
			public System.Decimal FIXSCRAPQTYLOT
			{
				get
				{
					return ((System.Decimal)FIXSCRAPQTYLOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(FIXSCRAPQTYLOTProperty, "FFIXSCRAPQTYLOT", this.DataEntity, value);
				}
			}
			
			public BomView.MATERIAL MATERIALIDLOTBASED
			{
				get
				{
					// Same two-step cast as the unit references: DynamicObject first, then the
					// MATERIAL view type; it is read-only, and MATERIALIDLOTBASED_Id is the
					// writable half.
					return ((BomView.MATERIAL)(((DynamicObject)MATERIALIDLOTBASEDProperty.GetValue(this.DataEntity))));
				}
			}
			
			public System.Int64 MATERIALIDLOTBASED_Id
			{
				get
				{
					return ((System.Int64)MATERIALIDLOTBASED_IdProperty.GetValue(this.DataEntity));
				}
				set
				{
					// Writes only the Int64 material key, under the field key FMATERIALIDLOTBASED.
					this.SetValue(MATERIALIDLOTBASED_IdProperty, "FMATERIALIDLOTBASED", this.DataEntity, value);
				}
			}
			
			public System.String NOTELOT
			{
				get
				{
					return ((System.String)NOTELOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(NOTELOTProperty, "FNOTELOT", this.DataEntity, value);
				}
			}
			
			public System.Decimal NUMERATORLOT
			{
				get
				{
					return ((System.Decimal)NUMERATORLOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(NUMERATORLOTProperty, "FNUMERATORLOT", this.DataEntity, value);
				}
			}
			
			public System.Decimal SCRAPRATELOT
			{
				get
				{
					return ((System.Decimal)SCRAPRATELOTProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(SCRAPRATELOTProperty, "FSCRAPRATELOT", this.DataEntity, value);
				}
			}
			
            /// <summary>
            /// Row sequence number within the entry collection; as an Int32, the getter needs a
            /// boxed int in the row.
            /// </summary>
            public System.Int32 Seq
			{
				get
				{
					return ((System.Int32)SeqProperty.GetValue(this.DataEntity));
				}
				set
				{
					// Unlike every other setter in this file, this one writes the row value
					// through the descriptor itself and passes no field key to the view.
					SeqProperty.SetValue(this.DataEntity, value);
				}
			}
			
			public System.Decimal STARTQTY
			{
				get
				{
					return ((System.Decimal)STARTQTYProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(STARTQTYProperty, "FSTARTQTY", this.DataEntity, value);
				}
			}
			
			public BomView.UNIT UNITIDLOT
			{
				get
				{
					// UNITIDLOT and BASEUNITIDLOT have the same shape: a read-only UNIT reference
					// next to a writable Int64 key, the two keys stored in FUNITID and
					// FBASEUNITID.
					return ((BomView.UNIT)(((DynamicObject)UNITIDLOTProperty.GetValue(this.DataEntity))));
				}
			}
			
			public System.Int64 UNITIDLOT_Id
			{
				get
				{
					return ((System.Int64)UNITIDLOT_IdProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(UNITIDLOT_IdProperty, "FUNITIDLOT", this.DataEntity, value);
				}
			}
        }
        public partial class BopEntity : Kingdee.BOS.Core.Util.IdView
        {
            /// <summary>
            /// These descriptors carry no initializers in this part of the class; as static
            /// readonly fields they can only be assigned during the type's static initialization,
            /// and every accessor below depends on that having happened.
            /// </summary>
            public static readonly DynamicProperty BaseBopDenominatorProperty;
            public static readonly DynamicProperty BaseBopNumeratorProperty;
            public static readonly DynamicProperty BopBaseUnitIDProperty;
            public static readonly DynamicProperty BopBaseUnitID_IdProperty;
            public static readonly DynamicProperty BopDenominatorProperty;
            public static readonly DynamicProperty BopDosageTypeProperty;
            public static readonly DynamicProperty BopMaterialIdProperty;
            public static readonly DynamicProperty BopMaterialId_IdProperty;
            public static readonly DynamicProperty BopNumeratorProperty;
            public static readonly DynamicProperty BopUnitIdProperty;
            public static readonly DynamicProperty BopUnitId_IdProperty;
            public static readonly DynamicProperty PrdLineLocIdProperty;
            public static readonly DynamicProperty PrdLineLocId_IdProperty;
            public static readonly DynamicProperty ProductLineIdProperty;
            public static readonly DynamicProperty ProductLineId_IdProperty;
            public static readonly DynamicProperty ReplaceGroupBopProperty;
            public static readonly DynamicProperty SeqProperty;
            public static readonly DynamicProperty TreeEntryIdProperty;
            	public BopEntity(DynamicObject obj) : base(obj)
			{
			}
            public BopEntity(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
			{
			}
			
			/// <summary>
			/// Same null-preserving conversion as the lot-based entry: null in gives null out,
			/// otherwise a new BopEntity is made over the row.
			/// </summary>
			public static implicit operator BopEntity(DynamicObject obj)
			{
				if (obj != null)
				{
                    return new BomView.BopEntity(obj);
				}
				return null;
			}
			
			/// <summary>
			/// Decimals are unboxed exactly as in the lot-based entry, so a null or non-decimal
			/// stored value throws on read.
			/// </summary>
			public System.Decimal BaseBopDenominator
			{
				get
				{
					return ((System.Decimal)BaseBopDenominatorProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BaseBopDenominatorProperty, "FBaseBopDenominator", this.DataEntity, value);
				}
			}
			
			public System.Decimal BaseBopNumerator
			{
				get
				{
					return ((System.Decimal)BaseBopNumeratorProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BaseBopNumeratorProperty, "FBaseBopNumerator", this.DataEntity, value);
				}
			}
			
			public BomView.UNIT BopBaseUnitID
			{
				get
				{
					// Read-only unit reference; BopBaseUnitID_Id is the member to set when the
					// unit changes.
					return ((BomView.UNIT)(((DynamicObject)BopBaseUnitIDProperty.GetValue(this.DataEntity))));
				}
			}
			
			public System.Int64 BopBaseUnitID_Id
			{
				get
				{
					return ((System.Int64)BopBaseUnitID_IdProperty.GetValue(this.DataEntity));
				}
				set
				{
					// The field key FBopBaseUnitID is the property name with _Id removed, the same
					// rule the lot-based entry follows.
					this.SetValue(BopBaseUnitID_IdProperty, "FBopBaseUnitID", this.DataEntity, value);
				}
			}
			
			public System.Decimal BopDenominator
			{
				get
				{
					return ((System.Decimal)BopDenominatorProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BopDenominatorProperty, "FBopDenominator", this.DataEntity, value);
				}
			}
			
			/// <summary>
			/// BopDosageType is held as a string, not a number or enum, so comparisons against it
			/// are string comparisons.
			/// </summary>
			public System.String BopDosageType
			{
				get
				{
					return ((System.String)BopDosageTypeProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BopDosageTypeProperty, "FBopDosageType", this.DataEntity, value);
				}
			}
			
			public BomView.MATERIAL BopMaterialId
			{
				get
				{
					// Cast through DynamicObject to the MATERIAL view, with no setter; change the
					// material through BopMaterialId_Id.
					return ((BomView.MATERIAL)(((DynamicObject)BopMaterialIdProperty.GetValue(this.DataEntity))));
				}
			}
			
			public System.Int64 BopMaterialId_Id
			{
				get
				{
					return ((System.Int64)BopMaterialId_IdProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BopMaterialId_IdProperty, "FBopMaterialId", this.DataEntity, value);
				}
			}
			
			public System.Decimal BopNumerator
			{
				get
				{
					return ((System.Decimal)BopNumeratorProperty.GetValue(this.DataEntity));
				}
				set
				{
					this.SetValue(BopNumeratorProperty, "FBopNumerator", this.DataEntity, value);
				}
			}
		}
        
        
        public partial class BD_StockStatus : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
        }
        public class BD_UNIT : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            /// <summary>
            /// The Id registers with a SimplePropertyAttribute built from true and aliased to
            /// FUNITID; this class exposes it only for reading.
            /// </summary>
            public static readonly DynamicProperty IdProperty = BD_UNITType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new object[] { new SimplePropertyAttribute(true){Alias="FUNITID"} });
            public BD_UNIT(DynamicObject obj) : base(obj)
			{
			}
			
			/// <summary>
			/// Null passes through unchanged; any other row is wrapped in a new BD_UNIT.
			/// </summary>
			public static implicit operator BD_UNIT(DynamicObject obj)
			{
				if (obj != null)
				{
                    return new BomView.BD_UNIT(obj);
				}
				return null;
			}
			
			public System.Int64 Id
			{
				get
				{
					// Unboxes the Int64 key; there is no setter, so the unit's id cannot be
					// changed through this wrapper.
					return ((System.Int64)IdProperty.GetValue(this.DataEntity));
				}
			}
		}
		/// <summary>
		/// Same shape as BD_UNIT: a read-only Int64 Id over a NameNumberMasterIdView, stored in
		/// FUNITGROUPID.
		/// </summary>
		public class BD_UNITGROUP : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty = BD_UNITGROUPType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new object[] { new SimplePropertyAttribute(true){Alias="FUNITGROUPID"} });
            public BD_UNITGROUP(DynamicObject obj) : base(obj)
			{
			}
			
			public static implicit operator BD_UNITGROUP(DynamicObject obj)
			{
				if (obj != null)
				{
                    return new BomView.BD_UNITGROUP(obj);
				}
				return null;
			}
			
			public System.Int64 Id
			{
				get
				{
					return ((System.Int64)IdProperty.GetValue(this.DataEntity));
				}
			}
		}
		public class BILLTYPE : Kingdee.BOS.Core.Util.NameNumberView
        {
            /// <summary>
            /// Unlike the unit ids, this Id is a string; DbType.AnsiString maps it to a non-Unicode
            /// string column.
            /// </summary>
            public static readonly DynamicProperty IdProperty = BILLTYPEType.RegisterSimpleProperty("Id", typeof(System.String), null, false, new object[] { new SimplePropertyAttribute(true){Alias="FBILLTYPEID", DbType = System.Data.DbType.AnsiString} });
            public BILLTYPE(DynamicObject obj) : base(obj)
			{
			}
			
			public static implicit operator BILLTYPE(DynamicObject obj)
			{
				if (obj != null)
				{
                    return new BomView.BILLTYPE(obj);
				}
				return null;
			}
			
			public System.String Id
			{
				get
				{
					// Casts to string, so a missing value reads as null rather than throwing, as
					// the Int64 and decimal unboxing casts would.
					return ((System.String)IdProperty.GetValue(this.DataEntity));
				}
			}
		}
    }
}
