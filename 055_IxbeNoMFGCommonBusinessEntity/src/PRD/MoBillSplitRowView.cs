/*
 * Gives typed access to a manufacturing-order split row stored in a Kingdee BOS DynamicObject. The
 * outer view wraps the bill head, and nested views wrap its entry rows and the unit, material and
 * organization objects they reference. Static DynamicObjectType fields describe each object's
 * shape, and static DynamicProperty fields register that shape's properties on them. Every wrapper
 * property then reads or writes DataEntity through one of those registered properties. Beyond
 * cached collection wrappers, the views hold no data of their own, so each one shows the live
 * state of the DynamicObject it was given.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
	/// <summary>
	/// Head-level view. Its constructors hand the data object, and optionally a form model, to
	/// IdView. Its properties read and write fields registered on BillHeadType.
	/// </summary>
	public class MoBillSplitRowView : IdView
	{
		#region Constructors and Destructors
		
		#region Constructors
		/// <summary>
		/// This overload passes only the data object to the base and no form model, unlike the
		/// overload below.
		/// </summary>
		public MoBillSplitRowView(DynamicObject obj) : 
				base(obj)
		{
		}
		
		/// <summary>
		/// Also binds the view to a dynamic form model. EntityList later passes Model on to its row
		/// collection.
		/// </summary>
		public MoBillSplitRowView(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, DynamicObject dataEntity) : 
				base(model, dataEntity)
		{
		}
		#endregion
		
		#region BusinessInfo
		
		/// <summary>
		/// Shape of the bill head. Its parent is IdViewType, so it extends IdView's own properties,
		/// and every head-level DynamicProperty below is registered on it. C# runs static field
		/// initializers in textual order, so the type fields must stay above the property fields.
		/// If a property came first, it would register on a type that is still null.
		/// </summary>
		protected static readonly DynamicObjectType BillHeadType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("BillHead", IdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute()});
		
		/// <summary>
		/// BD_UNIT and UNIT both name table T_BD_UNIT and share a parent type, but they are
		/// separate type objects. BD_UNIT carries only Id and types the material base and stock
		/// units. UNIT adds precision, rounding and conversion rates and types the head and entry
		/// units.
		/// </summary>
		protected static readonly DynamicObjectType BD_UNITType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("BD_UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="T_BD_UNIT"}});
		
		/// <summary>
		/// Entry-row type, with no parent type and no alias. The Entity nested class registers its
		/// fields here, and EntityListProperty makes it the row type of the head's collection.
		/// </summary>
		protected static readonly DynamicObjectType EntityType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("Entity", null, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute()});
		
		/// <summary>
		/// Material type mapped to T_BD_MATERIAL. MATERIAL registers four collection properties on
		/// it, one for each of the four types declared next.
		/// </summary>
		protected static readonly DynamicObjectType MATERIALType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="T_BD_MATERIAL"}});
		
		/// <summary>
		/// Row type behind MATERIAL.MaterialBaseList. It holds the base unit and the subcontract
		/// flag.
		/// </summary>
		protected static readonly DynamicObjectType MaterialBaseType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("MaterialBase", IdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="t_BD_MaterialBase"}});
		
		/// <summary>
		/// Row type behind MATERIAL.MaterialPlanList. It holds fixed and variable lead-time
		/// settings.
		/// </summary>
		protected static readonly DynamicObjectType MaterialPlanType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("MaterialPlan", IdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="t_BD_MaterialPlan"}});
		
		/// <summary>
		/// Row type behind MATERIAL.MaterialProduceList. It holds the finish-receipt rates and the
		/// complete-set flag.
		/// </summary>
		protected static readonly DynamicObjectType MaterialProduceType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("MaterialProduce", IdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="t_BD_MaterialProduce"}});
		
		/// <summary>
		/// Row type behind MATERIAL.MaterialStockList. It holds the stock unit and a fixed-length
		/// flag.
		/// </summary>
		protected static readonly DynamicObjectType MaterialStockType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("MaterialStock", IdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="t_BD_MaterialStock"}});
		
		/// <summary>
		/// ORG_Organizations and Organization map the same table with the same parent type. The
		/// first types a material's UseOrgId; the second types the head's SubOrgId.
		/// </summary>
		protected static readonly DynamicObjectType ORG_OrganizationsType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("ORG_Organizations", NameNumberView.NameNumberViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="T_ORG_Organizations"}});
		
		protected static readonly DynamicObjectType OrganizationType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="T_ORG_Organizations"}});
		
		/// <summary>
		/// Unit type used for the head's entry unit and the row units. UNIT registers Id,
		/// Precision, RoundType and the conversion-rate collection on it.
		/// </summary>
		protected static readonly DynamicObjectType UNITType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="T_BD_UNIT"}});
		
		/// <summary>
		/// Row type of the conversion-rate collection under UNIT.
		/// </summary>
		protected static readonly DynamicObjectType UNITCONVERTRATEType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("UNITCONVERTRATE", IdViewType, null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new DataEntityTypeAttribute[] {
																									new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() {
																											Alias="T_BD_UNITCONVERTRATE"}});
		
		/// <summary>
		/// Collection of entry rows on the head. EntityList wraps the DynamicObjectCollection this
		/// property returns.
		/// </summary>
		public static readonly DynamicProperty EntityListProperty = BillHeadType.RegisterCollectionProperty("Entity", EntityType, null);
		
		/// <summary>
		/// Alias gives the column name handed to the ORM for each simple property. The head
		/// quantities are registered as decimal, so their getters unbox decimals.
		/// </summary>
		public static readonly DynamicProperty FPrdMoEntryQtyProperty = BillHeadType.RegisterSimpleProperty("FPrdMoEntryQty", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FQTY"});
		
		public static readonly DynamicProperty InstockQtyProperty = BillHeadType.RegisterSimpleProperty("InstockQty", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FQTY"});
		
		public static readonly DynamicProperty PRDMoBillNoProperty = BillHeadType.RegisterSimpleProperty("PRDMoBillNo", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FTEXT"});
		
		/// <summary>
		/// The entry unit as an object, marked DbIgnore. Its key property below is also DbIgnore,
		/// while the material and organization keys carry a column alias instead.
		/// </summary>
		public static readonly DynamicProperty PrdMoEntryUnitIDProperty = BillHeadType.RegisterComplexProperty("PrdMoEntryUnitID", UNITType, false, new DbIgnoreAttribute());
		
		public static readonly DynamicProperty PrdMoEntryUnitID_IdProperty = BillHeadType.RegisterSimpleProperty("PrdMoEntryUnitID_Id", typeof(long), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
		
		/// <summary>
		/// The material as an object. Its key lives in the separate PrdMoMaterialId_Id property,
		/// which maps to FBASE.
		/// </summary>
		public static readonly DynamicProperty PrdMoMaterialIdProperty = BillHeadType.RegisterComplexProperty("PrdMoMaterialId", MATERIALType, false, new DbIgnoreAttribute());
		
		public static readonly DynamicProperty PrdMoMaterialId_IdProperty = BillHeadType.RegisterSimpleProperty("PrdMoMaterialId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FBASE"});
		
		public static readonly DynamicProperty RepQtyProperty = BillHeadType.RegisterSimpleProperty("RepQty", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FQTY"});
		
		/// <summary>
		/// Sub-organization reference, typed with OrganizationType. Its key SubOrgId_Id maps to
		/// FSUBORGID.
		/// </summary>
		public static readonly DynamicProperty SubOrgIdProperty = BillHeadType.RegisterComplexProperty("SubOrgId", OrganizationType, false, new DbIgnoreAttribute());
		
		public static readonly DynamicProperty SubOrgId_IdProperty = BillHeadType.RegisterSimpleProperty("SubOrgId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FSUBORGID"});
		
		public static readonly DynamicProperty SubReqEntitySeqProperty = BillHeadType.RegisterSimpleProperty("SubReqEntitySeq", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FTEXT"});
		
		public static readonly DynamicProperty TotalSplitQtyProperty = BillHeadType.RegisterSimpleProperty("TotalSplitQty", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FQTY"});
		#endregion
		#endregion
		
		#region Properties
		/// <summary>
		/// Cache for the entry-row wrapper. It stays null until EntityList is first read.
		/// </summary>
		private DynamicObjectViewCollection<Entity> _EntityList;
		public DynamicObjectViewCollection<Entity> EntityList
		{
			get
			{
				// The wrapper is built once, from the collection present at first access, and then
				// reused. If DataEntity's collection object were later replaced, this cache would
				// keep the earlier one. It is model-aware: it gets Model and the entry key
				// FEntity, while the material and unit lists are built without a model.
				_EntityList = _EntityList ?? new DynamicObjectViewCollection4Model<Entity>(Model, "FEntity", ((DynamicObjectCollection)(EntityListProperty.GetValue(DataEntity))));
				return _EntityList;
			}
		}
		
		/// <summary>
		/// The getter unboxes the stored value, so that value must be a boxed decimal; a null or
		/// any other type makes the cast throw. The setter goes through the base SetValue with the
		/// field key FPrdMoEntryQty instead of writing the property directly.
		/// </summary>
		public decimal FPrdMoEntryQty
		{
			get
			{
				return ((decimal)(FPrdMoEntryQtyProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(FPrdMoEntryQtyProperty, "FPrdMoEntryQty", DataEntity, value);
			}
		}
		
		/// <summary>
		/// The setter's field key FInstockQty is a separate string from the property name
		/// InstockQty. Renaming the property leaves the key unchanged.
		/// </summary>
		public decimal InstockQty
		{
			get
			{
				return ((decimal)(InstockQtyProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(InstockQtyProperty, "FInstockQty", DataEntity, value);
			}
		}
		
		/// <summary>
		/// A reference cast passes null through, so an unset bill number reads back as null rather
		/// than throwing. The setter uses field key FPrdMoBillNo.
		/// </summary>
		public string PRDMoBillNo
		{
			get
			{
				return ((string)(PRDMoBillNoProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(PRDMoBillNoProperty, "FPrdMoBillNo", DataEntity, value);
			}
		}
		
		/// <summary>
		/// Read-only. The stored object is cast to DynamicObject and then converted by UNIT's
		/// implicit operator, so a missing unit gives null instead of an exception. The only setter
		/// for this reference is on PrdMoEntryUnitID_Id.
		/// </summary>
		public UNIT PrdMoEntryUnitID
		{
			get
			{
				return ((UNIT)(((DynamicObject)(PrdMoEntryUnitIDProperty.GetValue(DataEntity)))));
			}
		}
		
		/// <summary>
		/// Key of the entry unit, unboxed as long. Its setter key FPrdMoEntryUnitID is the object
		/// property's name with an F prefix.
		/// </summary>
		public long PrdMoEntryUnitID_Id
		{
			get
			{
				return ((long)(PrdMoEntryUnitID_IdProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(PrdMoEntryUnitID_IdProperty, "FPrdMoEntryUnitID", DataEntity, value);
			}
		}
		
		/// <summary>
		/// Read-only material view, built through MATERIAL's implicit operator. A missing material
		/// yields null.
		/// </summary>
		public MATERIAL PrdMoMaterialId
		{
			get
			{
				return ((MATERIAL)(((DynamicObject)(PrdMoMaterialIdProperty.GetValue(DataEntity)))));
			}
		}
		
		/// <summary>
		/// Material key mapped to FBASE. Its setter uses field key FPrdMoMaterialId.
		/// </summary>
		public long PrdMoMaterialId_Id
		{
			get
			{
				return ((long)(PrdMoMaterialId_IdProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(PrdMoMaterialId_IdProperty, "FPrdMoMaterialId", DataEntity, value);
			}
		}
		
		/// <summary>
		/// Decimal quantity. The setter uses field key FRepQty.
		/// </summary>
		public decimal RepQty
		{
			get
			{
				return ((decimal)(RepQtyProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(RepQtyProperty, "FRepQty", DataEntity, value);
			}
		}
		
		/// <summary>
		/// Read-only organization view. If no organization object is stored, the implicit
		/// conversion returns null.
		/// </summary>
		public Organization SubOrgId
		{
			get
			{
				return ((Organization)(((DynamicObject)(SubOrgIdProperty.GetValue(DataEntity)))));
			}
		}
		
		/// <summary>
		/// Organization key mapped to FSUBORGID. Its setter uses field key FSubOrgId.
		/// </summary>
		public long SubOrgId_Id
		{
			get
			{
				return ((long)(SubOrgId_IdProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(SubOrgId_IdProperty, "FSubOrgId", DataEntity, value);
			}
		}
		
		/// <summary>
		/// Stored as a string, not a number. Unlike most setters here, its field key
		/// FPrdMoEntitySeq is not the property name with an F prefix.
		/// </summary>
		public string SubReqEntitySeq
		{
			get
			{
				return ((string)(SubReqEntitySeqProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(SubReqEntitySeqProperty, "FPrdMoEntitySeq", DataEntity, value);
			}
		}
		
		/// <summary>
		/// Decimal quantity. The setter uses field key FTotalSplitQty.
		/// </summary>
		public decimal TotalSplitQty
		{
			get
			{
				return ((decimal)(TotalSplitQtyProperty.GetValue(DataEntity)));
			}
			set
			{
				SetValue(TotalSplitQtyProperty, "FTotalSplitQty", DataEntity, value);
			}
		}
		#endregion
		
		#region Operators
		/// <summary>
		/// Lets a DynamicObject be used wherever a MoBillSplitRowView is expected. For example, a
		/// null obj returns null. Any other object gets a new wrapper, so two conversions of one
		/// object give two distinct views over the same DataEntity.
		/// </summary>
		public static implicit operator MoBillSplitRowView(DynamicObject obj)
		{
			if ((obj != null))
			{
				return new MoBillSplitRowView(obj);
			}
			return null;
		}
		#endregion
		
		#region SubClasses
		/// <summary>
		/// Minimal unit view that exposes only the key. It types MaterialBase.BaseUnitId and
		/// MaterialStock.StoreUnitID.
		/// </summary>
		public class BD_UNIT : NameNumberMasterIdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public BD_UNIT(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// This field registers on the outer BD_UNITType, but it belongs to the nested class's
			/// statics. C# guarantees it has run only by the first use of a BD_UNIT static field,
			/// independently of the outer class. Code that inspects BD_UNITType before that point
			/// cannot rely on Id being registered.
			/// </summary>
			public static readonly DynamicProperty IdProperty = MoBillSplitRowView.BD_UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true) {
																											Alias="FUNITID"});
			#endregion
			
			#region Properties
			public long Id
			{
				get
				{
					return ((long)(IdProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			/// <summary>
			/// A null obj maps to null; otherwise a new BD_UNIT wraps it.
			/// </summary>
			public static implicit operator BD_UNIT(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new BD_UNIT(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Entry-row view derived from DynamicObjectView4Model. Rows are reached through
		/// EntityList, and this class's fields register on the outer EntityType.
		/// </summary>
		public class Entity : DynamicObjectView4Model
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			/// <summary>
			/// Wraps a row object with no form model.
			/// </summary>
			public Entity(DynamicObject obj) : 
					base(obj)
			{
			}
			
			/// <summary>
			/// Wraps a row together with a form model, as EntityList's model-aware collection can
			/// supply.
			/// </summary>
			public Entity(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, DynamicObject dataEntity) : 
					base(model, dataEntity)
			{
			}
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// BaseQty and the two base stock-in limits are DbIgnore fields with no alias. SplitQty
			/// and the two plain stock-in limits map to FQTY instead.
			/// </summary>
			public static readonly DynamicProperty BaseQtyProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("BaseQty", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(), new DbIgnoreAttribute());
			
			public static readonly DynamicProperty BaseStockInLimitHProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("BaseStockInLimitH", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(), new DbIgnoreAttribute());
			
			public static readonly DynamicProperty BaseStockInLimitLProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("BaseStockInLimitL", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(), new DbIgnoreAttribute());
			
			/// <summary>
			/// Both the base unit and the row unit use UNITType, the same unit type as the head,
			/// not BD_UNITType.
			/// </summary>
			public static readonly DynamicProperty BaseUnitIdProperty = MoBillSplitRowView.EntityType.RegisterComplexProperty("BaseUnitId", MoBillSplitRowView.UNITType, false, new DbIgnoreAttribute());
			
			public static readonly DynamicProperty BaseUnitId_IdProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
			
			public static readonly DynamicProperty MaterialIdProperty = MoBillSplitRowView.EntityType.RegisterComplexProperty("MaterialId", MoBillSplitRowView.MATERIALType, false, new DbIgnoreAttribute());
			
			public static readonly DynamicProperty MaterialId_IdProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FBASE"});
			
			/// <summary>
			/// Both plan dates are Nullable&lt;DateTime&gt;. The getter's cast lets an unset date
			/// read back as null instead of throwing.
			/// </summary>
			public static readonly DynamicProperty PlanFinishDateProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("PlanFinishDate", typeof(Nullable<DateTime>), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FDATETIME1"});
			
			public static readonly DynamicProperty PlanStartDateProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("PlanStartDate", typeof(Nullable<DateTime>), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FDATETIME"});
			
			/// <summary>
			/// Row sequence mapped to FSeq and unboxed as int.
			/// </summary>
			public static readonly DynamicProperty SeqProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("Seq", typeof(int), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FSeq"});
			
			public static readonly DynamicProperty SplitQtyProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("SplitQty", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FQTY"});
			
			public static readonly DynamicProperty StockInLimitHProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("StockInLimitH", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FQTY"});
			
			public static readonly DynamicProperty StockInLimitLProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("StockInLimitL", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FQTY"});
			
			public static readonly DynamicProperty UnitIDProperty = MoBillSplitRowView.EntityType.RegisterComplexProperty("UnitID", MoBillSplitRowView.UNITType, false, new DbIgnoreAttribute());
			
			public static readonly DynamicProperty UnitID_IdProperty = MoBillSplitRowView.EntityType.RegisterSimpleProperty("UnitID_Id", typeof(long), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
			#endregion
			#endregion
			
			#region Properties
			/// <summary>
			/// Decimal kept on the row, marked DbIgnore. Its setter passes field key FBaseQty to
			/// the base SetValue.
			/// </summary>
			public decimal BaseQty
			{
				get
				{
					return ((decimal)(BaseQtyProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(BaseQtyProperty, "FBaseQty", DataEntity, value);
				}
			}
			
			public decimal BaseStockInLimitH
			{
				get
				{
					return ((decimal)(BaseStockInLimitHProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(BaseStockInLimitHProperty, "FBaseStockInLimitH", DataEntity, value);
				}
			}
			
			public decimal BaseStockInLimitL
			{
				get
				{
					return ((decimal)(BaseStockInLimitLProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(BaseStockInLimitLProperty, "FBaseStockInLimitL", DataEntity, value);
				}
			}
			
			/// <summary>
			/// Read-only unit view built by UNIT's implicit operator. The reference can be set only
			/// through BaseUnitId_Id.
			/// </summary>
			public UNIT BaseUnitId
			{
				get
				{
					return ((UNIT)(((DynamicObject)(BaseUnitIdProperty.GetValue(DataEntity)))));
				}
			}
			
			public long BaseUnitId_Id
			{
				get
				{
					return ((long)(BaseUnitId_IdProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(BaseUnitId_IdProperty, "FBaseUnitId", DataEntity, value);
				}
			}
			
			/// <summary>
			/// Read-only material view. A missing material gives null through MATERIAL's implicit
			/// conversion.
			/// </summary>
			public MATERIAL MaterialId
			{
				get
				{
					return ((MATERIAL)(((DynamicObject)(MaterialIdProperty.GetValue(DataEntity)))));
				}
			}
			
			/// <summary>
			/// Row material key mapped to FBASE, as the head's material key is. Its setter uses
			/// field key FMaterialId.
			/// </summary>
			public long MaterialId_Id
			{
				get
				{
					return ((long)(MaterialId_IdProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(MaterialId_IdProperty, "FMaterialId", DataEntity, value);
				}
			}
			
			public Nullable<DateTime> PlanFinishDate
			{
				get
				{
					return ((Nullable<DateTime>)(PlanFinishDateProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(PlanFinishDateProperty, "FPlanFinishDate", DataEntity, value);
				}
			}
			
			public Nullable<DateTime> PlanStartDate
			{
				get
				{
					return ((Nullable<DateTime>)(PlanStartDateProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(PlanStartDateProperty, "FPlanStartDate", DataEntity, value);
				}
			}
			
			public int Seq
			{
				get
				{
					return ((int)(SeqProperty.GetValue(DataEntity)));
				}
				set
				{
					// Unlike every other row setter, this one writes straight through
					// SeqProperty.SetValue. It passes no field key and makes no call to the base
					// SetValue.
					SeqProperty.SetValue(DataEntity, value);
				}
			}
			
			/// <summary>
			/// Row share of the split, stored as decimal. Its setter uses field key FSplitQty.
			/// </summary>
			public decimal SplitQty
			{
				get
				{
					return ((decimal)(SplitQtyProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(SplitQtyProperty, "FSplitQty", DataEntity, value);
				}
			}
			
			public decimal StockInLimitH
			{
				get
				{
					return ((decimal)(StockInLimitHProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(StockInLimitHProperty, "FStockInLimitH", DataEntity, value);
				}
			}
			
			public decimal StockInLimitL
			{
				get
				{
					return ((decimal)(StockInLimitLProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(StockInLimitLProperty, "FStockInLimitL", DataEntity, value);
				}
			}
			
			/// <summary>
			/// Read-only row unit view. Its key setter is UnitID_Id, which uses field key FUnitID.
			/// </summary>
			public UNIT UnitID
			{
				get
				{
					return ((UNIT)(((DynamicObject)(UnitIDProperty.GetValue(DataEntity)))));
				}
			}
			
			public long UnitID_Id
			{
				get
				{
					return ((long)(UnitID_IdProperty.GetValue(DataEntity)));
				}
				set
				{
					SetValue(UnitID_IdProperty, "FUnitID", DataEntity, value);
				}
			}
			#endregion
			
			#region Operators
			/// <summary>
			/// A null obj maps to null; any other object gets a fresh Entity with no form model.
			/// </summary>
			public static implicit operator Entity(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new Entity(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Material view exposing Id, the use organization and four lazily wrapped sub-collections.
		/// All of its properties are read-only.
		/// </summary>
		public class MATERIAL : NameNumberMasterIdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public MATERIAL(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Material key mapped to FMATERIALID.
			/// </summary>
			public static readonly DynamicProperty IdProperty = MoBillSplitRowView.MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true) {
																											Alias="FMATERIALID"});
			
			/// <summary>
			/// Each sub-collection is registered on MATERIALType and points at its own row type
			/// declared on the outer class.
			/// </summary>
			public static readonly DynamicProperty MaterialBaseListProperty = MoBillSplitRowView.MATERIALType.RegisterCollectionProperty("MaterialBase", MoBillSplitRowView.MaterialBaseType, null);
			
			public static readonly DynamicProperty MaterialPlanListProperty = MoBillSplitRowView.MATERIALType.RegisterCollectionProperty("MaterialPlan", MoBillSplitRowView.MaterialPlanType, null);
			
			public static readonly DynamicProperty MaterialProduceListProperty = MoBillSplitRowView.MATERIALType.RegisterCollectionProperty("MaterialProduce", MoBillSplitRowView.MaterialProduceType, null);
			
			public static readonly DynamicProperty MaterialStockListProperty = MoBillSplitRowView.MATERIALType.RegisterCollectionProperty("MaterialStock", MoBillSplitRowView.MaterialStockType, null);
			
			/// <summary>
			/// Use organization typed with ORG_OrganizationsType. Its key UseOrgId_Id maps to
			/// FUSEORGID.
			/// </summary>
			public static readonly DynamicProperty UseOrgIdProperty = MoBillSplitRowView.MATERIALType.RegisterComplexProperty("UseOrgId", MoBillSplitRowView.ORG_OrganizationsType, false, new DbIgnoreAttribute());
			
			public static readonly DynamicProperty UseOrgId_IdProperty = MoBillSplitRowView.MATERIALType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FUSEORGID"});
			#endregion
			
			#region Properties
			public long Id
			{
				get
				{
					return ((long)(IdProperty.GetValue(DataEntity)));
				}
			}
			
			/// <summary>
			/// Each material list wrapper is built once, from the collection present at first read,
			/// and reused afterwards. Unlike EntityList, these wrappers receive no form model.
			/// </summary>
			private DynamicObjectViewCollection<MaterialBase> _MaterialBaseList;
			public DynamicObjectViewCollection<MaterialBase> MaterialBaseList
			{
				get
				{
					_MaterialBaseList = _MaterialBaseList ?? new DynamicObjectViewCollection<MaterialBase>(((DynamicObjectCollection)(MaterialBaseListProperty.GetValue(DataEntity))));
					return _MaterialBaseList;
				}
			}
			
			private DynamicObjectViewCollection<MaterialPlan> _MaterialPlanList;
			public DynamicObjectViewCollection<MaterialPlan> MaterialPlanList
			{
				get
				{
					_MaterialPlanList = _MaterialPlanList ?? new DynamicObjectViewCollection<MaterialPlan>(((DynamicObjectCollection)(MaterialPlanListProperty.GetValue(DataEntity))));
					return _MaterialPlanList;
				}
			}
			
			private DynamicObjectViewCollection<MaterialProduce> _MaterialProduceList;
			public DynamicObjectViewCollection<MaterialProduce> MaterialProduceList
			{
				get
				{
					_MaterialProduceList = _MaterialProduceList ?? new DynamicObjectViewCollection<MaterialProduce>(((DynamicObjectCollection)(MaterialProduceListProperty.GetValue(DataEntity))));
					return _MaterialProduceList;
				}
			}
			
			private DynamicObjectViewCollection<MaterialStock> _MaterialStockList;
			public DynamicObjectViewCollection<MaterialStock> MaterialStockList
			{
				get
				{
					_MaterialStockList = _MaterialStockList ?? new DynamicObjectViewCollection<MaterialStock>(((DynamicObjectCollection)(MaterialStockListProperty.GetValue(DataEntity))));
					return _MaterialStockList;
				}
			}
			
			/// <summary>
			/// Read-only organization view. A missing organization object gives null through the
			/// implicit operator.
			/// </summary>
			public ORG_Organizations UseOrgId
			{
				get
				{
					return ((ORG_Organizations)(((DynamicObject)(UseOrgIdProperty.GetValue(DataEntity)))));
				}
			}
			
			public long UseOrgId_Id
			{
				get
				{
					return ((long)(UseOrgId_IdProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			/// <summary>
			/// A null obj maps to null; any other object gets a new MATERIAL wrapper.
			/// </summary>
			public static implicit operator MATERIAL(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new MATERIAL(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Read-only view of a material's base data. It is reached through
		/// MATERIAL.MaterialBaseList.
		/// </summary>
		public class MaterialBase : IdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public MaterialBase(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Base unit typed with BD_UNITType. Its key maps to FBASEUNITID.
			/// </summary>
			public static readonly DynamicProperty BaseUnitIdProperty = MoBillSplitRowView.MaterialBaseType.RegisterComplexProperty("BaseUnitId", MoBillSplitRowView.BD_UNITType, false, new DbIgnoreAttribute());
			
			public static readonly DynamicProperty BaseUnitId_IdProperty = MoBillSplitRowView.MaterialBaseType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FBASEUNITID"});
			
			/// <summary>
			/// The property is declared bool but mapped with DbType.StringFixedLength, so the
			/// column is a fixed-length string. The getter unboxes a bool, so the value held in
			/// DataEntity must be a boxed bool for the cast to succeed.
			/// </summary>
			public static readonly DynamicProperty IsSubContractProperty = MoBillSplitRowView.MaterialBaseType.RegisterSimpleProperty("IsSubContract", typeof(bool), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FISSUBCONTRACT", DbType=System.Data.DbType.StringFixedLength});
			#endregion
			
			#region Properties
			/// <summary>
			/// The implicit BD_UNIT conversion turns a missing unit into null.
			/// </summary>
			public BD_UNIT BaseUnitId
			{
				get
				{
					return ((BD_UNIT)(((DynamicObject)(BaseUnitIdProperty.GetValue(DataEntity)))));
				}
			}
			
			public long BaseUnitId_Id
			{
				get
				{
					return ((long)(BaseUnitId_IdProperty.GetValue(DataEntity)));
				}
			}
			
			public bool IsSubContract
			{
				get
				{
					return ((bool)(IsSubContractProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			public static implicit operator MaterialBase(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new MaterialBase(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Read-only lead-time settings. Fixed and variable lead times are long, their types are
		/// strings, and the variable lot size is decimal.
		/// </summary>
		public class MaterialPlan : IdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public MaterialPlan(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Each of these maps to a column named after the property with an F prefix, in upper
			/// case.
			/// </summary>
			public static readonly DynamicProperty FixLeadTimeProperty = MoBillSplitRowView.MaterialPlanType.RegisterSimpleProperty("FixLeadTime", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FFIXLEADTIME"});
			
			public static readonly DynamicProperty FixLeadTimeTypeProperty = MoBillSplitRowView.MaterialPlanType.RegisterSimpleProperty("FixLeadTimeType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FFIXLEADTIMETYPE"});
			
			public static readonly DynamicProperty VarLeadTimeProperty = MoBillSplitRowView.MaterialPlanType.RegisterSimpleProperty("VarLeadTime", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FVARLEADTIME"});
			
			public static readonly DynamicProperty VarLeadTimeLotSizeProperty = MoBillSplitRowView.MaterialPlanType.RegisterSimpleProperty("VarLeadTimeLotSize", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FVARLEADTIMELOTSIZE"});
			
			public static readonly DynamicProperty VarLeadTimeTypeProperty = MoBillSplitRowView.MaterialPlanType.RegisterSimpleProperty("VarLeadTimeType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FVARLEADTIMETYPE"});
			#endregion
			
			#region Properties
			public long FixLeadTime
			{
				get
				{
					return ((long)(FixLeadTimeProperty.GetValue(DataEntity)));
				}
			}
			
			public string FixLeadTimeType
			{
				get
				{
					return ((string)(FixLeadTimeTypeProperty.GetValue(DataEntity)));
				}
			}
			
			public long VarLeadTime
			{
				get
				{
					return ((long)(VarLeadTimeProperty.GetValue(DataEntity)));
				}
			}
			
			public decimal VarLeadTimeLotSize
			{
				get
				{
					return ((decimal)(VarLeadTimeLotSizeProperty.GetValue(DataEntity)));
				}
			}
			
			public string VarLeadTimeType
			{
				get
				{
					return ((string)(VarLeadTimeTypeProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			/// <summary>
			/// A null obj maps to null; any other object gets a new MaterialPlan wrapper.
			/// </summary>
			public static implicit operator MaterialPlan(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new MaterialPlan(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// View of a material's production settings, reached through MATERIAL.MaterialProduceList.
		/// </summary>
		public class MaterialProduce : IdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public MaterialProduce(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			public static readonly DynamicProperty FinishReceiptOverRateProperty = MoBillSplitRowView.MaterialProduceType.RegisterSimpleProperty("FinishReceiptOverRate", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FFINISHRECEIPTOVERRATE"});
			
			public static readonly DynamicProperty FinishReceiptShortRateProperty = MoBillSplitRowView.MaterialProduceType.RegisterSimpleProperty("FinishReceiptShortRate", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FFINISHRECEIPTSHORTRATE"});
			
			/// <summary>
			/// The complete-set flag is a plain bool column, unlike the two fixed-length flags
			/// elsewhere in this file.
			/// </summary>
			public static readonly DynamicProperty IsCompleteSetProperty = MoBillSplitRowView.MaterialProduceType.RegisterSimpleProperty("IsCompleteSet", typeof(bool), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FISCOMPLETESET"});
			#endregion
			
			#region Properties
			/// <summary>齐套领料 (the material is issued as a complete set)</summary>
			public bool IsCompleteSet
			{
				get { return (bool)IsCompleteSetProperty.GetValue(DataEntity); }
				// This is the only writable property on the material sub-views. It writes straight
				// through IsCompleteSetProperty.SetValue, with no field key.
				set { IsCompleteSetProperty.SetValue(DataEntity, value); }
			}
			
			/// <summary>
			/// The over rate and short rate are read-only decimals, unboxed from
			/// FFINISHRECEIPTOVERRATE and FFINISHRECEIPTSHORTRATE.
			/// </summary>
			public decimal FinishReceiptOverRate
			{
				get
				{
					return ((decimal)(FinishReceiptOverRateProperty.GetValue(DataEntity)));
				}
			}
			
			public decimal FinishReceiptShortRate
			{
				get
				{
					return ((decimal)(FinishReceiptShortRateProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			public static implicit operator MaterialProduce(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new MaterialProduce(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Read-only view of a material's stock settings, reached through
		/// MATERIAL.MaterialStockList.
		/// </summary>
		public class MaterialStock : IdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public MaterialStock(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Like IsSubContract, this flag is a bool mapped with DbType.StringFixedLength.
			/// </summary>
			public static readonly DynamicProperty IsExpParToFlotProperty = MoBillSplitRowView.MaterialStockType.RegisterSimpleProperty("IsExpParToFlot", typeof(bool), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FISEXPPARTOFLOT", DbType=System.Data.DbType.StringFixedLength});
			
			public static readonly DynamicProperty StoreUnitIDProperty = MoBillSplitRowView.MaterialStockType.RegisterComplexProperty("StoreUnitID", MoBillSplitRowView.BD_UNITType, false, new DbIgnoreAttribute());
			
			public static readonly DynamicProperty StoreUnitID_IdProperty = MoBillSplitRowView.MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FSTOREUNITID"});
			#endregion
			
			#region Properties
			public bool IsExpParToFlot
			{
				get
				{
					return ((bool)(IsExpParToFlotProperty.GetValue(DataEntity)));
				}
			}
			
			/// <summary>
			/// Stock unit typed with BD_UNITType. A missing unit reads as null.
			/// </summary>
			public BD_UNIT StoreUnitID
			{
				get
				{
					return ((BD_UNIT)(((DynamicObject)(StoreUnitIDProperty.GetValue(DataEntity)))));
				}
			}
			
			public long StoreUnitID_Id
			{
				get
				{
					return ((long)(StoreUnitID_IdProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			public static implicit operator MaterialStock(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new MaterialStock(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Organization view used for a material's UseOrgId. Only its key is registered here; other
		/// members come from NameNumberView.
		/// </summary>
		public class ORG_Organizations : NameNumberView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public ORG_Organizations(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Organization key mapped to FOrgID.
			/// </summary>
			public static readonly DynamicProperty IdProperty = MoBillSplitRowView.ORG_OrganizationsType.RegisterSimpleProperty("Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true) {
																											Alias="FOrgID"});
			#endregion
			
			#region Properties
			public long Id
			{
				get
				{
					return ((long)(IdProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			public static implicit operator ORG_Organizations(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new ORG_Organizations(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Organization view used for the head's SubOrgId. It has the same shape as
		/// ORG_Organizations but its own type object.
		/// </summary>
		public class Organization : NameNumberView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public Organization(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Registered on OrganizationType, so it is separate from the Id property on
			/// ORG_OrganizationsType even though both map to FOrgID.
			/// </summary>
			public static readonly DynamicProperty IdProperty = MoBillSplitRowView.OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true) {
																											Alias="FOrgID"});
			#endregion
			
			#region Properties
			public long Id
			{
				get
				{
					return ((long)(IdProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			public static implicit operator Organization(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new Organization(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// Unit view used for the head's entry unit and the row units. It exposes precision,
		/// rounding type and conversion rates.
		/// </summary>
		public class UNIT : NameNumberMasterIdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public UNIT(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Unit key mapped to FUNITID, the same alias BD_UNIT uses on its own type.
			/// </summary>
			public static readonly DynamicProperty IdProperty = MoBillSplitRowView.UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true) {
																											Alias="FUNITID"});
			
			/// <summary>
			/// Precision is read as long and RoundType as string. Both are read-only.
			/// </summary>
			public static readonly DynamicProperty PrecisionProperty = MoBillSplitRowView.UNITType.RegisterSimpleProperty("Precision", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FPRECISION"});
			
			public static readonly DynamicProperty RoundTypeProperty = MoBillSplitRowView.UNITType.RegisterSimpleProperty("RoundType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FROUNDTYPE"});
			
			public static readonly DynamicProperty UNITCONVERTRATEListProperty = MoBillSplitRowView.UNITType.RegisterCollectionProperty("UNITCONVERTRATE", MoBillSplitRowView.UNITCONVERTRATEType, null);
			#endregion
			
			#region Properties
			public long Id
			{
				get
				{
					return ((long)(IdProperty.GetValue(DataEntity)));
				}
			}
			
			public long Precision
			{
				get
				{
					return ((long)(PrecisionProperty.GetValue(DataEntity)));
				}
			}
			
			public string RoundType
			{
				get
				{
					return ((string)(RoundTypeProperty.GetValue(DataEntity)));
				}
			}
			
			/// <summary>
			/// Cache for the conversion-rate wrapper. It is built from the collection present at
			/// first read and then reused.
			/// </summary>
			private DynamicObjectViewCollection<UNITCONVERTRATE> _UNITCONVERTRATEList;
			public DynamicObjectViewCollection<UNITCONVERTRATE> UNITCONVERTRATEList
			{
				get
				{
					_UNITCONVERTRATEList = _UNITCONVERTRATEList ?? new DynamicObjectViewCollection<UNITCONVERTRATE>(((DynamicObjectCollection)(UNITCONVERTRATEListProperty.GetValue(DataEntity))));
					return _UNITCONVERTRATEList;
				}
			}
			#endregion
			
			#region Operators
			/// <summary>
			/// A null obj maps to null; any other object gets a new UNIT wrapper.
			/// </summary>
			public static implicit operator UNIT(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new UNIT(obj);
				}
				return null;
			}
			#endregion
		}
		
		/// <summary>
		/// One conversion-rate row of a unit. It exposes only its conversion type.
		/// </summary>
		public class UNITCONVERTRATE : IdView
		{
			
			#region Constructors and Destructors
			
			#region Constructors
			public UNITCONVERTRATE(DynamicObject obj) : 
					base(obj)
			{
			}
			#endregion
			#endregion
			
			#region BusinessInfo
			
			/// <summary>
			/// Conversion type stored as a string in FCONVERTTYPE.
			/// </summary>
			public static readonly DynamicProperty ConvertTypeProperty = MoBillSplitRowView.UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute() {
																											Alias="FCONVERTTYPE"});
			#endregion
			
			#region Properties
			public string ConvertType
			{
				get
				{
					return ((string)(ConvertTypeProperty.GetValue(DataEntity)));
				}
			}
			#endregion
			
			#region Operators
			/// <summary>
			/// A null obj maps to null; any other object gets a new UNITCONVERTRATE wrapper.
			/// </summary>
			public static implicit operator UNITCONVERTRATE(DynamicObject obj)
			{
				if ((obj != null))
				{
					return new UNITCONVERTRATE(obj);
				}
				return null;
			}
			#endregion
		}
		#endregion
	}
}
