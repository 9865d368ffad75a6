/*
 * Wraps ORM DynamicObject records in typed, read-only views for the material data that BOM
 * expansion reads: auxiliary property settings, base data, planning, production and purchasing.
 * Each nested class hands its record to the IdView base, and every public property reads one
 * registered DynamicProperty from DataEntity and casts the boxed result either to a CLR type or,
 * for a reference, to another nested view type. The DynamicProperty handles are static, so all
 * instances of a class share one mapping. Where a static constructor is present, it builds that
 * mapping once, against the class's metadata member on BomExpandView. References come in pairs: a
 * complex property that yields the related record, and a simple _Id property holding its long key
 * under an alias. An implicit conversion from DynamicObject lets a raw record be assigned straight
 * to a view variable.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
	public partial class BomExpandView : Kingdee.BOS.Core.Util.IdView
	{
		/// <summary>
		/// View over an auxiliary-property record: one reference with its key, plus two flags.
		/// </summary>
		public class MaterialAuxPty : Kingdee.BOS.Core.Util.IdView
		{
			/// <summary>
			/// Nothing is copied here; every getter reads DataEntity through its DynamicProperty at
			/// the moment it is called, so values are never cached in the view.
			/// </summary>
			public MaterialAuxPty(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
			{
			}
			
			/// <summary>
			/// A null record converts to a null view, not to a view around null. So after
			/// `MaterialAuxPty v = row;` with row null, v itself is null, and the caller must check
			/// it before reading any property.
			/// </summary>
			public static implicit operator IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialAuxPty(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
			{
				if(obj != null)
				{
					return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialAuxPty(obj);
				}
				return null;
			}
			
			/// <summary>
			/// Static and readonly, so the static constructor below sets it once and every instance
			/// reads through the same handle.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty AuxPropertyIdProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_AuxPty_Select AuxPropertyId
			{
				get
				{
					// GetValue returns object. The inner cast demands a DynamicObject or null, and
					// any other type throws InvalidCastException. The outer cast then goes through
					// the user-defined conversion of BD_AuxPty_Select.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_AuxPty_Select)(Kingdee.BOS.Orm.DataEntity.DynamicObject)AuxPropertyIdProperty.GetValue(DataEntity);
				}
			}
			
			/// <summary>
			/// Holds the raw key of the same reference that AuxPropertyId resolves; reading it does
			/// not touch the related record.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty AuxPropertyId_IdProperty;
			
			public long AuxPropertyId_Id
			{
				get
				{
					// Unboxing to long needs exactly a boxed long. A boxed int throws
					// InvalidCastException, and null throws NullReferenceException.
					return (long)AuxPropertyId_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsComControlProperty;
			
			public bool IsComControl
			{
				get
				{
					// Unboxing needs a boxed bool, even though the registration declares a
					// fixed-length string DbType for this property.
					return (bool)IsComControlProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsEnable1Property;
			
			/// <summary>
			/// The public name IsEnable1 and the alias FISENABLE differ, so a search by either name
			/// finds only one side of the mapping.
			/// </summary>
			public bool IsEnable1
			{
				get
				{
					return (bool)IsEnable1Property.GetValue(DataEntity);
				}
			}
			
			/// <summary>
			/// Runs once, before the first instance is created or a static field is read. The
			/// readonly fields are therefore set before any getter can use them.
			/// </summary>
			static MaterialAuxPty()
			{
				// The complex side gets a DbIgnoreAttribute and no alias. Only its companion _Id
				// property, registered next, carries an alias.
				AuxPropertyIdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialAuxPtyType.RegisterComplexProperty("AuxPropertyId", IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_AuxPty_SelectType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
				
				// Registered as long, which is the type the AuxPropertyId_Id getter unboxes to;
				// the two must stay in step or every read throws.
				AuxPropertyId_IdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialAuxPtyType.RegisterSimpleProperty("AuxPropertyId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FAUXPROPERTYID"});
				
				// Declared as bool with DbType.StringFixedLength, so the CLR type and the declared
				// storage type differ for this flag.
				IsComControlProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialAuxPtyType.RegisterSimpleProperty("IsComControl", typeof(bool), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FISCOMCONTROL",DbType=System.Data.DbType.StringFixedLength});
				
				IsEnable1Property = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialAuxPtyType.RegisterSimpleProperty("IsEnable1", typeof(bool), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FISENABLE",DbType=System.Data.DbType.StringFixedLength});
			}
		}
		/// <summary>
		/// View over a material's base data: base unit and category references with their keys, a
		/// class code string and an inventory flag.
		/// </summary>
		public class MaterialBase : Kingdee.BOS.Core.Util.IdView
		{
			public MaterialBase(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
			{
			}
			
			/// <summary>
			/// As with the other views, null maps to null rather than to an empty view.
			/// </summary>
			public static implicit operator IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBase(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
			{
				if(obj != null)
				{
					return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBase(obj);
				}
				return null;
			}
			
			/// <summary>
			/// Filled by the static constructor below, like every other DynamicProperty field of
			/// this class.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BaseUnitIdProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT BaseUnitId
			{
				get
				{
					// Converts the stored record to a BD_UNIT view; the null-to-null rule of the
					// implicit operators in this class applies only if BD_UNIT's own conversion
					// follows it.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT)(Kingdee.BOS.Orm.DataEntity.DynamicObject)BaseUnitIdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BaseUnitId_IdProperty;
			
			public long BaseUnitId_Id
			{
				get
				{
					// Needs a boxed long; for example, a boxed 0L returns 0, while null throws.
					return (long)BaseUnitId_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CategoryIDProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_MATERIALCATEGORY CategoryID
			{
				get
				{
					// Same two-step cast as BaseUnitId, ending in the BD_MATERIALCATEGORY
					// conversion.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_MATERIALCATEGORY)(Kingdee.BOS.Orm.DataEntity.DynamicObject)CategoryIDProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CategoryID_IdProperty;
			
			public long CategoryID_Id
			{
				get
				{
					// Returns the category key without resolving the category record.
					return (long)CategoryID_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ErpClsIDProperty;
			
			public string ErpClsID
			{
				get
				{
					// Casting null to string yields null without throwing, so callers may receive
					// null as well as an empty string. A stored non-string value throws
					// InvalidCastException.
					return (string)ErpClsIDProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsInventoryProperty;
			
			public bool IsInventory
			{
				get
				{
					// Like the other flags, a null stored value makes this unboxing throw.
					return (bool)IsInventoryProperty.GetValue(DataEntity);
				}
			}
			
			/// <summary>
			/// The three registrations for references and keys follow the complex-then-_Id order
			/// used in every static constructor here.
			/// </summary>
			static MaterialBase()
			{
				// The reference itself is marked with DbIgnoreAttribute; the key under FBASEUNITID
				// is registered on the next line.
				BaseUnitIdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBaseType.RegisterComplexProperty("BaseUnitId", IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNITType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
				
				BaseUnitId_IdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBaseType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FBASEUNITID"});
				
				CategoryIDProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBaseType.RegisterComplexProperty("CategoryID", IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_MATERIALCATEGORYType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
				
				CategoryID_IdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBaseType.RegisterSimpleProperty("CategoryID_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FCATEGORYID"});
				
				// A string property with no DbType override, unlike the bool flags.
				ErpClsIDProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBaseType.RegisterSimpleProperty("ErpClsID", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FERPCLSID"});
				
				// Another bool registered with DbType.StringFixedLength.
				IsInventoryProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialBaseType.RegisterSimpleProperty("IsInventory", typeof(bool), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FISINVENTORY",DbType=System.Data.DbType.StringFixedLength});
			}
		}
		/// <summary>
		/// View over planning data: lead times with their type codes, a manufacturing policy
		/// reference, a planning strategy and a reserve type.
		/// </summary>
		public class MaterialPlan : Kingdee.BOS.Core.Util.IdView
		{
			public MaterialPlan(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
			{
			}
			
			/// <summary>
			/// Null input gives a null view.
			/// </summary>
			public static implicit operator IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlan(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
			{
				if(obj != null)
				{
					return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlan(obj);
				}
				return null;
			}
			
			/// <summary>
			/// Lead time values are stored as long; their units or meaning are held in the paired
			/// string type fields.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CheckLeadTimeProperty;
			
			public long CheckLeadTime
			{
				get
				{
					// A boxed int here would throw InvalidCastException even though its value fits
					// in a long.
					return (long)CheckLeadTimeProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CheckLeadTimeTypeProperty;
			
			public string CheckLeadTimeType
			{
				get
				{
					// Returns null unchanged when no type code is stored.
					return (string)CheckLeadTimeTypeProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FixLeadTimeProperty;
			
			public long FixLeadTime
			{
				get
				{
					// Same long unboxing rule as CheckLeadTime.
					return (long)FixLeadTimeProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FixLeadTimeTypeProperty;
			
			public string FixLeadTimeType
			{
				get
				{
					return (string)FixLeadTimeTypeProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty MfgPolicyIdProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.PLN_MANUFACTUREPOLICY MfgPolicyId
			{
				get
				{
					// Resolves the policy record through the PLN_MANUFACTUREPOLICY view's
					// conversion.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.PLN_MANUFACTUREPOLICY)(Kingdee.BOS.Orm.DataEntity.DynamicObject)MfgPolicyIdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty MfgPolicyId_IdProperty;
			
			public long MfgPolicyId_Id
			{
				get
				{
					// Key of the manufacturing policy, mapped under FMFGPOLICYID.
					return (long)MfgPolicyId_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PlanningStrategyProperty;
			
			public string PlanningStrategy
			{
				get
				{
					// A plain string, read without any lookup or validation.
					return (string)PlanningStrategyProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ReserveTypeProperty;
			
			public string ReserveType
			{
				get
				{
					// Null passes through as null.
					return (string)ReserveTypeProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty VarLeadTimeProperty;
			
			public long VarLeadTime
			{
				get
				{
					// Needs a boxed long.
					return (long)VarLeadTimeProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty VarLeadTimeLotSizeProperty;
			
			public decimal VarLeadTimeLotSize
			{
				get
				{
					// Unboxing to decimal needs exactly a boxed decimal; a boxed double such as
					// 1.5 throws InvalidCastException.
					return (decimal)VarLeadTimeLotSizeProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty VarLeadTimeTypeProperty;
			
			public string VarLeadTimeType
			{
				get
				{
					// Type code for the variable lead time.
					return (string)VarLeadTimeTypeProperty.GetValue(DataEntity);
				}
			}
			
			/// <summary>
			/// Registers eleven properties. The only reference is MfgPolicyId, which is paired with
			/// MfgPolicyId_Id.
			/// </summary>
			static MaterialPlan()
			{
				CheckLeadTimeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("CheckLeadTime", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FCHECKLEADTIME"});
				
				CheckLeadTimeTypeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("CheckLeadTimeType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FCHECKLEADTIMETYPE"});
				
				FixLeadTimeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("FixLeadTime", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FFIXLEADTIME"});
				
				FixLeadTimeTypeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("FixLeadTimeType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FFIXLEADTIMETYPE"});
				
				// The complex property has no alias; its key is registered on the next line.
				MfgPolicyIdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterComplexProperty("MfgPolicyId", IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.PLN_MANUFACTUREPOLICYType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
				
				MfgPolicyId_IdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("MfgPolicyId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FMFGPOLICYID"});
				
				PlanningStrategyProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("PlanningStrategy", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FPLANNINGSTRATEGY"});
				
				ReserveTypeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("ReserveType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FRESERVETYPE"});
				
				VarLeadTimeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("VarLeadTime", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FVARLEADTIME"});
				
				// The decimal registration here is the type the VarLeadTimeLotSize getter unboxes
				// to.
				VarLeadTimeLotSizeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("VarLeadTimeLotSize", typeof(decimal), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FVARLEADTIMELOTSIZE"});
				
				VarLeadTimeTypeProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPlanType.RegisterSimpleProperty("VarLeadTimeType", typeof(string), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FVARLEADTIMETYPE"});
			}
		}
		/// <summary>
		/// View over production data: two unit references and one department reference, each paired
		/// with its key.
		/// </summary>
		public class MaterialProduce : Kingdee.BOS.Core.Util.IdView
		{
			public MaterialProduce(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
			{
			}
			
			/// <summary>
			/// Null maps to null.
			/// </summary>
			public static implicit operator IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduce(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
			{
				if(obj != null)
				{
					return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduce(obj);
				}
				return null;
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BOMUnitIdProperty;
			
			/// <summary>
			/// BOMUnitId and ProduceUnitId have the same view type but read separate properties, so
			/// the two units can differ for one record.
			/// </summary>
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT BOMUnitId
			{
				get
				{
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT)(Kingdee.BOS.Orm.DataEntity.DynamicObject)BOMUnitIdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BOMUnitId_IdProperty;
			
			/// <summary>
			/// Needs a boxed long.
			/// </summary>
			public long BOMUnitId_Id
			{
				get
				{
					return (long)BOMUnitId_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ProduceUnitIdProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT ProduceUnitId
			{
				get
				{
					// Reads ProduceUnitIdProperty, not BOMUnitIdProperty, despite the identical
					// code shape.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT)(Kingdee.BOS.Orm.DataEntity.DynamicObject)ProduceUnitIdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ProduceUnitId_IdProperty;
			
			public long ProduceUnitId_Id
			{
				get
				{
					// Key of the production unit, mapped under FPRODUCEUNITID.
					return (long)ProduceUnitId_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty WorkShopIdProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_Department WorkShopId
			{
				get
				{
					// Resolves the workshop through the BD_Department conversion.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_Department)(Kingdee.BOS.Orm.DataEntity.DynamicObject)WorkShopIdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty WorkShopId_IdProperty;
			
			public long WorkShopId_Id
			{
				get
				{
					// Same long unboxing rule as the other keys.
					return (long)WorkShopId_IdProperty.GetValue(DataEntity);
				}
			}
			
			/// <summary>
			/// Three reference pairs, each registered as a complex property followed by its aliased
			/// _Id key.
			/// </summary>
			static MaterialProduce()
			{
				BOMUnitIdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduceType.RegisterComplexProperty("BOMUnitId", IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNITType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
				
				BOMUnitId_IdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduceType.RegisterSimpleProperty("BOMUnitId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FBOMUNITID"});
				
				ProduceUnitIdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduceType.RegisterComplexProperty("ProduceUnitId", IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNITType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
				
				ProduceUnitId_IdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduceType.RegisterSimpleProperty("ProduceUnitId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FPRODUCEUNITID"});
				
				// The workshop reference is typed with BD_DepartmentType, so WorkShopId converts
				// through BD_Department.
				WorkShopIdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduceType.RegisterComplexProperty("WorkShopId", IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_DepartmentType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
				
				WorkShopId_IdProperty = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialProduceType.RegisterSimpleProperty("WorkShopId_Id", typeof(long), null, false, new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(){Alias="FWORKSHOPID"});
			}
		}
		public partial class MaterialPurchase : Kingdee.BOS.Core.Util.IdView
		{
			/// <summary>
			/// As in the other views, getters read the wrapped record on each call.
			/// </summary>
			public MaterialPurchase(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
			{
			}
			
			/// <summary>
			/// Null maps to null.
			/// </summary>
			public static implicit operator IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPurchase(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
			{
				if(obj != null)
				{
					return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.MaterialPurchase(obj);
				}
				return null;
			}
			
			/// <summary>
			/// Being static readonly, this field can be assigned only while MaterialPurchase is
			/// type-initialized, so it stays null until that happens.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty DefaultVendorProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_Supplier DefaultVendor
			{
				get
				{
					// Converts through the BD_Supplier view. If DefaultVendorProperty has not been
					// assigned, calling GetValue on it throws.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_Supplier)(Kingdee.BOS.Orm.DataEntity.DynamicObject)DefaultVendorProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty DefaultVendor_IdProperty;
			
			public long DefaultVendor_Id
			{
				get
				{
					// Needs a boxed long.
					return (long)DefaultVendor_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PurchaserIdProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_BUYER PurchaserId
			{
				get
				{
					// Converts through the BD_BUYER view.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_BUYER)(Kingdee.BOS.Orm.DataEntity.DynamicObject)PurchaserIdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PurchaserId_IdProperty;
			
			public long PurchaserId_Id
			{
				get
				{
					// Key of the purchaser reference.
					return (long)PurchaserId_IdProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PurchaseUnitIDProperty;
			
			public IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT PurchaseUnitID
			{
				get
				{
					// A third BD_UNIT reference across these views, separate from the base, BOM
					// and production units.
					return (IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BD_UNIT)(Kingdee.BOS.Orm.DataEntity.DynamicObject)PurchaseUnitIDProperty.GetValue(DataEntity);
				}
			}
			
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PurchaseUnitID_IdProperty;
			
			public long PurchaseUnitID_Id
			{
				get
				{
					// Unboxes the purchase unit key; a null stored value throws.
					return (long)PurchaseUnitID_IdProperty.GetValue(DataEntity);
				}
			}
		}
	}
}
