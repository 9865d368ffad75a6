/*
 * Provides typed, read-only views over dynamic entity objects for the material records a BOM view
 * holds: base data, inventory properties, auxiliary properties and planning settings. Each nested
 * view wraps a DynamicObject and reads every value through a static DynamicProperty. A static
 * constructor registers each property on the matching metadata type held by BomView, with an alias
 * that names the database column. References come in pairs: a complex property marked DbIgnore
 * that holds the related object, and a simple long property that holds the key column.
 */
using System.Data;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
	public partial class BomView : NameNumberMasterIdView
	{
		public partial class MaterialAuxPty : IdView
		{
			/// <summary>
			/// Runs once, before MaterialAuxPty is first used, so the property fields are assigned
			/// before any getter can read them.
			/// </summary>
			static MaterialAuxPty()
			{
				// DbIgnoreAttribute keeps the complex AuxPropertyId reference out of column
				// mapping. Its key is held separately in AuxPropertyId_Id, mapped to
				// FAUXPROPERTYID.
				AuxPropertyIdProperty = BomView.MaterialAuxPtyType.RegisterComplexProperty("AuxPropertyId", BomView.BD_AuxPty_SelectType, false, new object[]
				{
					new DbIgnoreAttribute()
				});
				AuxPropertyId_IdProperty = BomView.MaterialAuxPtyType.RegisterSimpleProperty("AuxPropertyId_Id", typeof(long), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FAUXPROPERTYID"
					}
				});
				// Flags are declared with DbType.StringFixedLength, so each is held in a
				// fixed-length string column rather than a bit column.
				IsAffectPlanProperty = BomView.MaterialAuxPtyType.RegisterSimpleProperty("IsAffectPlan", typeof(bool), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FISAFFECTPLAN",
						DbType = DbType.StringFixedLength
					}
				});
				IsComControlProperty = BomView.MaterialAuxPtyType.RegisterSimpleProperty("IsComControl", typeof(bool), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FISCOMCONTROL",
						DbType = DbType.StringFixedLength
					}
				});
				// Registered under the name IsEnable1 but mapped to column FISENABLE, the same
				// alias that MaterialInvPty registers as IsEnable on its own type.
				IsEnable1Property = BomView.MaterialAuxPtyType.RegisterSimpleProperty("IsEnable1", typeof(bool), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FISENABLE",
						DbType = DbType.StringFixedLength
					}
				});
			}
		}
		/// <summary>
		/// Read-only view of a material's base data: base unit, ERP class code, and inventory and
		/// production flags.
		/// </summary>
		public class MaterialBase : IdView
		{
			/// <summary>
			/// Static, so all MaterialBase instances share one descriptor per field. Each is
			/// assigned only in the static constructor below.
			/// </summary>
			public static readonly DynamicProperty BaseUnitIdProperty;
			public static readonly DynamicProperty BaseUnitId_IdProperty;
			public static readonly DynamicProperty ErpClsIDProperty;
			public static readonly DynamicProperty IsInventoryProperty;
			public static readonly DynamicProperty IsProduceProperty;
			public MaterialBase(DynamicObject obj) : base(obj)
			{
			}
			/// <summary>
			/// Lets a DynamicObject be assigned where a MaterialBase is expected. A null object
			/// yields a null view rather than a wrapper around null.
			/// </summary>
			public static implicit operator MaterialBase(DynamicObject obj)
			{
				if (obj != null)
				{
					return new MaterialBase(obj);
				}
				return null;
			}
			public BD_UNIT BaseUnitId
			{
				get
				{
					// The stored value is cast to DynamicObject first and then passed to BD_UNIT's
					// conversion from DynamicObject.
					return (BD_UNIT)(DynamicObject)BaseUnitIdProperty.GetValue(base.DataEntity);
				}
			}
			public long BaseUnitId_Id
			{
				get
				{
					// Unboxing to long means a null stored value throws instead of yielding 0.
					return (long)BaseUnitId_IdProperty.GetValue(base.DataEntity);
				}
			}
			public string ErpClsID
			{
				get
				{
					return (string)ErpClsIDProperty.GetValue(base.DataEntity);
				}
			}
			public bool IsInventory
			{
				get
				{
					return (bool)IsInventoryProperty.GetValue(base.DataEntity);
				}
			}
			public bool IsProduce
			{
				get
				{
					return (bool)IsProduceProperty.GetValue(base.DataEntity);
				}
			}
			/// <summary>
			/// Registers the base-data properties on BomView.MaterialBaseType. The unit reference
			/// pairs a DbIgnore complex property with its key column FBASEUNITID.
			/// </summary>
			static MaterialBase()
			{
				BaseUnitIdProperty = BomView.MaterialBaseType.RegisterComplexProperty("BaseUnitId", BomView.BD_UNITType, false, new object[]
				{
					new DbIgnoreAttribute()
				});
				BaseUnitId_IdProperty = BomView.MaterialBaseType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FBASEUNITID"
					}
				});
				// ErpClsID is read as a string code from FERPCLSID and is not parsed to a number.
				ErpClsIDProperty = BomView.MaterialBaseType.RegisterSimpleProperty("ErpClsID", typeof(string), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FERPCLSID"
					}
				});
				// Both flags use the fixed-length string column type, and the getters unbox them
				// to bool.
				IsInventoryProperty = BomView.MaterialBaseType.RegisterSimpleProperty("IsInventory", typeof(bool), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FISINVENTORY",
						DbType = DbType.StringFixedLength
					}
				});
				IsProduceProperty = BomView.MaterialBaseType.RegisterSimpleProperty("IsProduce", typeof(bool), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FISPRODUCE",
						DbType = DbType.StringFixedLength
					}
				});
			}
		}
		/// <summary>
		/// Read-only view linking a material to an inventory property, with flags for planning
		/// impact and enablement.
		/// </summary>
		public class MaterialInvPty : IdView
		{
			public static readonly DynamicProperty InvPtyIdProperty;
			public static readonly DynamicProperty InvPtyId_IdProperty;
			public static readonly DynamicProperty IsAffectPlanProperty;
			public static readonly DynamicProperty IsEnableProperty;
			public MaterialInvPty(DynamicObject obj) : base(obj)
			{
			}
			/// <summary>
			/// Null in gives null out; otherwise the object is passed to a new wrapper.
			/// </summary>
			public static implicit operator MaterialInvPty(DynamicObject obj)
			{
				if (obj != null)
				{
					return new MaterialInvPty(obj);
				}
				return null;
			}
			public BD_InvPty InvPtyId
			{
				get
				{
					// Resolves the related inventory property object through BD_InvPty's
					// conversion from DynamicObject. Its key is read separately through
					// InvPtyId_Id.
					return (BD_InvPty)(DynamicObject)InvPtyIdProperty.GetValue(base.DataEntity);
				}
			}
			public long InvPtyId_Id
			{
				get
				{
					return (long)InvPtyId_IdProperty.GetValue(base.DataEntity);
				}
			}
			public bool IsAffectPlan
			{
				get
				{
					return (bool)IsAffectPlanProperty.GetValue(base.DataEntity);
				}
			}
			public bool IsEnable
			{
				get
				{
					return (bool)IsEnableProperty.GetValue(base.DataEntity);
				}
			}
			/// <summary>
			/// Runs once before MaterialInvPty is first used and registers its four properties on
			/// BomView.MaterialInvPtyType.
			/// </summary>
			static MaterialInvPty()
			{
				InvPtyIdProperty = BomView.MaterialInvPtyType.RegisterComplexProperty("InvPtyId", BomView.BD_InvPtyType, false, new object[]
				{
					new DbIgnoreAttribute()
				});
				InvPtyId_IdProperty = BomView.MaterialInvPtyType.RegisterSimpleProperty("InvPtyId_Id", typeof(long), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FINVPTYID"
					}
				});
				// FISAFFECTPLAN is also the alias of MaterialAuxPty's IsAffectPlan. Each
				// registration is on a different metadata type, so the two are kept apart.
				IsAffectPlanProperty = BomView.MaterialInvPtyType.RegisterSimpleProperty("IsAffectPlan", typeof(bool), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FISAFFECTPLAN",
						DbType = DbType.StringFixedLength
					}
				});
				IsEnableProperty = BomView.MaterialInvPtyType.RegisterSimpleProperty("IsEnable", typeof(bool), null, false, new object[]
				{
					new SimplePropertyAttribute
					{
						Alias = "FISENABLE",
						DbType = DbType.StringFixedLength
					}
				});
			}
		}
		public partial class MaterialPlan : IdView
		{
			/// <summary>
			/// Time values are longs, each paired with a separate string ...Type property.
			/// Quantities (EOQ, MinPOQty, MaxPOQty, IncreaseQty, VarLeadTimeLotSize) are decimals.
			/// </summary>
			public static readonly DynamicProperty CheckLeadTimeProperty;
			public static readonly DynamicProperty CheckLeadTimeTypeProperty;
			public static readonly DynamicProperty EOQProperty;
			public static readonly DynamicProperty FixLeadTimeProperty;
			public static readonly DynamicProperty FixLeadTimeTypeProperty;
			public static readonly DynamicProperty IncreaseQtyProperty;
			public static readonly DynamicProperty MaxPOQtyProperty;
			public static readonly DynamicProperty MfgPolicyIdProperty;
			public static readonly DynamicProperty MfgPolicyId_IdProperty;
			public static readonly DynamicProperty MinPOQtyProperty;
			public static readonly DynamicProperty OrderIntervalTimeProperty;
			public static readonly DynamicProperty OrderIntervalTimeTypeProperty;
			public static readonly DynamicProperty OrderPolicyProperty;
			public static readonly DynamicProperty PlanningStrategyProperty;
			public static readonly DynamicProperty PlanOffsetTimeProperty;
			public static readonly DynamicProperty PlanOffsetTimeTypeProperty;
			public static readonly DynamicProperty SupplySourceIdProperty;
			public static readonly DynamicProperty SupplySourceId_IdProperty;
			public static readonly DynamicProperty VarLeadTimeProperty;
			public static readonly DynamicProperty VarLeadTimeLotSizeProperty;
			public static readonly DynamicProperty VarLeadTimeTypeProperty;
			public MaterialPlan(DynamicObject obj) : base(obj)
			{
			}
			/// <summary>
			/// Same null-preserving conversion as the other views. It lets planning rows read from
			/// the BOM view be used directly as MaterialPlan.
			/// </summary>
			public static implicit operator MaterialPlan(DynamicObject obj)
			{
				if (obj != null)
				{
					return new MaterialPlan(obj);
				}
				return null;
			}
			/// <summary>
			/// Each value-type getter unboxes to its exact type, so a stored value of another
			/// numeric type throws an InvalidCastException rather than converting.
			/// </summary>
			public long CheckLeadTime
			{
				get
				{
					return (long)CheckLeadTimeProperty.GetValue(base.DataEntity);
				}
			}
			public string CheckLeadTimeType
			{
				get
				{
					return (string)CheckLeadTimeTypeProperty.GetValue(base.DataEntity);
				}
			}
			/// <summary>
			/// EOQ is returned exactly as stored; no rounding or bounds check against MinPOQty or
			/// MaxPOQty happens here.
			/// </summary>
			public decimal EOQ
			{
				get
				{
					return (decimal)EOQProperty.GetValue(base.DataEntity);
				}
			}
			public long FixLeadTime
			{
				get
				{
					return (long)FixLeadTimeProperty.GetValue(base.DataEntity);
				}
			}
			public string FixLeadTimeType
			{
				get
				{
					return (string)FixLeadTimeTypeProperty.GetValue(base.DataEntity);
				}
			}
			public decimal IncreaseQty
			{
				get
				{
					return (decimal)IncreaseQtyProperty.GetValue(base.DataEntity);
				}
			}
			public decimal MaxPOQty
			{
				get
				{
					return (decimal)MaxPOQtyProperty.GetValue(base.DataEntity);
				}
			}
			/// <summary>
			/// Manufacturing policy reference; MfgPolicyId_Id gives its key without needing the
			/// loaded object.
			/// </summary>
			public PLN_MANUFACTUREPOLICY MfgPolicyId
			{
				get
				{
					return (PLN_MANUFACTUREPOLICY)(DynamicObject)MfgPolicyIdProperty.GetValue(base.DataEntity);
				}
			}
			public long MfgPolicyId_Id
			{
				get
				{
					return (long)MfgPolicyId_IdProperty.GetValue(base.DataEntity);
				}
			}
			public decimal MinPOQty
			{
				get
				{
					return (decimal)MinPOQtyProperty.GetValue(base.DataEntity);
				}
			}
			public long OrderIntervalTime
			{
				get
				{
					return (long)OrderIntervalTimeProperty.GetValue(base.DataEntity);
				}
			}
			public string OrderIntervalTimeType
			{
				get
				{
					return (string)OrderIntervalTimeTypeProperty.GetValue(base.DataEntity);
				}
			}
			/// <summary>
			/// OrderPolicy and PlanningStrategy are returned as raw string codes; interpreting them
			/// is left to callers.
			/// </summary>
			public string OrderPolicy
			{
				get
				{
					return (string)OrderPolicyProperty.GetValue(base.DataEntity);
				}
			}
			public string PlanningStrategy
			{
				get
				{
					return (string)PlanningStrategyProperty.GetValue(base.DataEntity);
				}
			}
			public long PlanOffsetTime
			{
				get
				{
					return (long)PlanOffsetTimeProperty.GetValue(base.DataEntity);
				}
			}
			public string PlanOffsetTimeType
			{
				get
				{
					return (string)PlanOffsetTimeTypeProperty.GetValue(base.DataEntity);
				}
			}
			/// <summary>
			/// Supply source reference, converted through PLN_SUPPLYMANAGER's conversion from
			/// DynamicObject.
			/// </summary>
			public PLN_SUPPLYMANAGER SupplySourceId
			{
				get
				{
					return (PLN_SUPPLYMANAGER)(DynamicObject)SupplySourceIdProperty.GetValue(base.DataEntity);
				}
			}
			public long SupplySourceId_Id
			{
				get
				{
					return (long)SupplySourceId_IdProperty.GetValue(base.DataEntity);
				}
			}
			/// <summary>
			/// VarLeadTime and VarLeadTimeLotSize are read separately as stored; no combined lead
			/// time is computed from them in this view.
			/// </summary>
			public long VarLeadTime
			{
				get
				{
					return (long)VarLeadTimeProperty.GetValue(base.DataEntity);
				}
			}
			public decimal VarLeadTimeLotSize
			{
				get
				{
					return (decimal)VarLeadTimeLotSizeProperty.GetValue(base.DataEntity);
				}
			}
			public string VarLeadTimeType
			{
				get
				{
					return (string)VarLeadTimeTypeProperty.GetValue(base.DataEntity);
				}
			}
		}
	}
}
