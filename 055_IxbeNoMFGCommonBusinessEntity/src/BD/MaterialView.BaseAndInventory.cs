/*
 * Maps material master data onto typed views over Kingdee DynamicObject data packages. Each field
 * has two parts: a static DynamicProperty registered on the owning entity type, often with a
 * column alias, and an instance property that reads or writes that DynamicProperty on the view's
 * DataEntity. A reference field is split in two. One is a complex property marked DbIgnore that
 * returns the related object as a view type. The other is a simple "_Id" property whose alias
 * names the stored key column. Implicit operators let a DynamicObject be used wherever one of
 * these views is expected, and they map a null object to a null view.
 */
using System;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
	/// <summary>
	/// <para>Model实体</para>
	/// </summary>
	public partial class MaterialView : NameNumberMasterIdView
	{
		/// <summary>
		/// <para>物料基本信息控件</para>
		/// </summary>
		public partial class MaterialBase : IdView
		{

			#region 属性

			/// <summary>
			/// <para>是否外协</para>
			/// </summary>
			public bool IsSubContract
			{
				// Unboxes the stored value with a cast to Boolean, so a null in the data package
				// throws here instead of reading as false.
				get
				{
					return (Boolean)IsSubContractProperty.GetValue(this.DataEntity);
				}
				set
				{
					// The setter passes the field key along with the property and entity to the
					// inherited SetValue helper, rather than calling DynamicProperty.SetValue
					// directly as the TypeID setter does.
					this.SetValue(IsSubContractProperty, "FIsSubContract", this.DataEntity, value);
				}
			}

			/// <summary>
			/// <para>税率引用</para>
			/// </summary>
			public MaterialView.BD_TaxRate TaxRateId
			{
				// Read-only: the related tax-rate object can't be assigned through this view. To
				// change the reference, write TaxRateId_Id instead.
				get
				{
					// The DynamicObject is turned into MaterialView.BD_TaxRate by that type's
					// implicit conversion from DynamicObject, because the property's declared type
					// differs from the cast.
					return (DynamicObject)TaxRateIdProperty.GetValue(this.DataEntity);
				}
			}

			/// <summary>
			/// <para>税率引用-Id</para>
			/// </summary>
			public long TaxRateId_Id
			{
				get
				{
					// Holds the key of the tax-rate reference, and its registration maps it to the
					// FTAXRATEID column. An unboxing cast is used, so a null value throws.
					return (Int64)TaxRateId_IdProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(TaxRateId_IdProperty, "FTaxRateId", this.DataEntity, value);
				}
			}

			/// <summary>
			/// <para>税额属性</para>
			/// </summary>
			public MaterialView.ASSISTANTDATAENTRYSELECT TaxType
			{
				get
				{
					// Same reference pattern as TaxRateId: the cast object becomes the declared
					// view type by implicit conversion, with no setter for the object itself.
					return (DynamicObject)TaxTypeProperty.GetValue(this.DataEntity);
				}
			}

			/// <summary>
			/// <para>税额属性-Id</para>
			/// </summary>
			public string TaxType_Id
			{
				get
				{
					// A cast to String, unlike the value-type getters, returns null when nothing
					// is stored instead of throwing.
					return (String)TaxType_IdProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(TaxType_IdProperty, "FTaxType", this.DataEntity, value);
				}
			}

			/// <summary>
			/// <para>物料类型</para>
			/// </summary>
			public MaterialView.BD_FLEXVALUESDETAIL TypeID
			{
				get
				{
					// Unlike TaxRateId and TaxType, this reference also has a setter for the
					// object, shown below.
					return (DynamicObject)TypeIDProperty.GetValue(this.DataEntity);
				}
				set
				{
					// Stores the view's underlying DataEntity, not the view wrapper, and stores
					// null when the view is null. This writes only the complex property; TypeID_Id
					// is not touched here.
					TypeIDProperty.SetValue(this.DataEntity, (object)value == null ? null : ((DynamicObjectView)value).DataEntity);
				}
			}

			/// <summary>
			/// <para>物料类型-Id</para>
			/// </summary>
			public long TypeID_Id
			{
				get
				{
					return (Int64)TypeID_IdProperty.GetValue(this.DataEntity);
				}
				set
				{
					// Writing the key goes through SetValue with the field key "FTypeID", the same
					// route as the other "_Id" setters.
					this.SetValue(TypeID_IdProperty, "FTypeID", this.DataEntity, value);
				}
			}


			#endregion

			/// <summary>
			/// The runtime calls this static constructor once, before first use of MaterialBase.
			/// The static accessors used above therefore point at registered properties by the time
			/// any instance getter or setter runs.
			/// </summary>
			static MaterialBase()
			{
				// Complex properties get DbIgnoreAttribute and no Alias. The paired "_Id" simple
				// property registered right after carries the column alias.
				BaseUnitIdProperty = MaterialView.MaterialBaseType.RegisterComplexProperty("BaseUnitId", MaterialView.UNITType, false, new Object[] {
new DbIgnoreAttribute()
});
				// Simple properties are registered with the CLR type the getters unbox to. If the
				// two differ, for example Int64 here versus the (Int64) cast, every read throws
				// InvalidCastException.
				BaseUnitId_IdProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("BaseUnitId_Id", typeof(System.Int64), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FBASEUNITID"
}
});
				CategoryIDProperty = MaterialView.MaterialBaseType.RegisterComplexProperty("CategoryID", MaterialView.MATERIALCATEGORYType, false, new Object[] {
new DbIgnoreAttribute()
});
				CategoryID_IdProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("CategoryID_Id", typeof(System.Int64), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FCATEGORYID"
}
});
				// The ERP class is kept as a String, so it has no unboxing risk and may come back
				// as null.
				ErpClsIDProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("ErpClsID", typeof(System.String), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FERPCLSID"
}
});
				// The Boolean flags declare DbType.StringFixedLength, so the column is described
				// as a fixed-length string even though the property type is Boolean. The same
				// holds for the other Is* flags below.
				IsAssetProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("IsAsset", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FISASSET", DbType = DbType.StringFixedLength
}
});
				IsInventoryProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("IsInventory", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FISINVENTORY", DbType = DbType.StringFixedLength
}
});
				IsProduceProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("IsProduce", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FISPRODUCE", DbType = DbType.StringFixedLength
}
});
				IsPurchaseProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("IsPurchase", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FISPURCHASE", DbType = DbType.StringFixedLength
}
});
				IsRealTimeAccoutProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("IsRealTimeAccout", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FISREALTIMEACCOUT", DbType = DbType.StringFixedLength
}
});
				IsSaleProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("IsSale", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FISSALE", DbType = DbType.StringFixedLength
}
});
				IsSubContractProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("IsSubContract", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FISSUBCONTRACT", DbType = DbType.StringFixedLength
}
});
				// The related-entity type passed here, MaterialView.BD_TaxRateType, must match the
				// view type the TaxRateId getter converts to.
				TaxRateIdProperty = MaterialView.MaterialBaseType.RegisterComplexProperty("TaxRateId", MaterialView.BD_TaxRateType, false, new Object[] {
new DbIgnoreAttribute()
});
				TaxRateId_IdProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("TaxRateId_Id", typeof(System.Int64), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FTAXRATEID"
}
});
				TaxTypeProperty = MaterialView.MaterialBaseType.RegisterComplexProperty("TaxType", MaterialView.ASSISTANTDATAENTRYSELECTType, false, new Object[] {
new DbIgnoreAttribute()
});
				TaxType_IdProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("TaxType_Id", typeof(System.String), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FTAXTYPE"
}
});
				// TypeID is backed by the flex-values detail entity type. Its setter expects a
				// DynamicObjectView whose DataEntity conforms to that type.
				TypeIDProperty = MaterialView.MaterialBaseType.RegisterComplexProperty("TypeID", MaterialView.BD_FLEXVALUESDETAILType, false, new Object[] {
new DbIgnoreAttribute()
});
				TypeID_IdProperty = MaterialView.MaterialBaseType.RegisterSimpleProperty("TypeID_Id", typeof(System.Int64), null, false, new Object[] {
new SimplePropertyAttribute()
{
Alias="FTYPEID"
}
});
			}
		}



		/// <summary>
		/// <para>物料分类</para>
		/// </summary>
		public class MATERIALCATEGORY : NameNumberMasterIdView
		{
			/// <summary>
			/// <para>构造函数</para>
			/// </summary>
			/// <param name="obj">数据包</param>
			public MATERIALCATEGORY(DynamicObject obj)
				: base(obj)
			{
			}
			/// <summary>
			/// <para>构造函数</para>
			/// </summary>
			/// <param name="obj">数据包</param>
			public static implicit operator MaterialView.MATERIALCATEGORY(DynamicObject obj)
			{
				// The operator returns null for a null DynamicObject instead of wrapping it, so
				// null references stay null after conversion. The cast to object forces a
				// reference comparison, so any overloaded equality is bypassed.
				if ((object)obj != null)
				{
					return new MaterialView.MATERIALCATEGORY(obj);
				}
				return null;
			}


			#region 属性

			/// <summary>
			/// Unlike the other simple properties in this file, this one is built with
			/// SimplePropertyAttribute(true). It shares the FCATEGORYID alias with
			/// MaterialBase.CategoryID_Id.
			/// </summary>
			public static readonly DynamicProperty IdProperty = MaterialView.MATERIALCATEGORYType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new Object[] {
new SimplePropertyAttribute(true)
{
Alias="FCATEGORYID"
}
, });

			/// <summary>
			/// Read-only: the view exposes the category key but gives no way to change it.
			/// </summary>
			public long Id
			{
				get
				{
					return (Int64)IdProperty.GetValue(this.DataEntity);
				}
			}


			#endregion
		}

		/// <summary>
		/// <para>存货辅助属性</para>
		/// </summary>
		public class MaterialInvPty : IdView
		{
			/// <summary>
			/// <para>加载构造</para>
			/// </summary>
			public MaterialInvPty(DynamicObject obj) : base(obj) { }
			/// <summary>
			/// <para>设计时构造</para>
			/// </summary>
			public MaterialInvPty(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }
			/// <summary>
			/// <para>构造函数</para>
			/// </summary>
			/// <param name="obj">数据包</param>
			public static implicit operator MaterialView.MaterialInvPty(DynamicObject obj)
			{
				// Same null-preserving conversion as MATERIALCATEGORY, using the single-argument
				// loading constructor.
				if ((object)obj != null)
				{
					return new MaterialView.MaterialInvPty(obj);
				}
				return null;
			}


			#region 属性

			/// <summary>
			/// <para>外购/自制辅助属性</para>
			/// </summary>
			public static readonly DynamicProperty InvPtyIdProperty = MaterialView.MaterialInvPtyType.RegisterComplexProperty("InvPtyId", MaterialView.InvPtyType, false, new Object[] {
new DbIgnoreAttribute()
});
			/// <summary>
			/// <para>外购/自制辅助属性</para>
			/// </summary>
			public MaterialView.InvPty InvPtyId
			{
				// Read-only view of the related auxiliary-property object. Assign InvPtyId_Id to
				// change which one is referenced.
				get
				{
					// Field initializers in this class run in textual order. InvPtyIdProperty is
					// therefore registered before InvPtyId_IdProperty, in the same complex-then-Id
					// order as MaterialBase's static constructor.
					return (DynamicObject)InvPtyIdProperty.GetValue(this.DataEntity);
				}
			}

			/// <summary>
			/// <para>外购/自制辅助属性-Id</para>
			/// </summary>
			public static readonly DynamicProperty InvPtyId_IdProperty = MaterialView.MaterialInvPtyType.RegisterSimpleProperty("InvPtyId_Id", typeof(System.Int64), null, false, new Object[] {
new SimplePropertyAttribute()
{
// This alias is the stored column for the key of the InvPtyId reference.
Alias="FINVPTYID"
}
, });
			/// <summary>
			/// <para>外购/自制辅助属性-Id</para>
			/// </summary>
			public long InvPtyId_Id
			{
				get
				{
					return (Int64)InvPtyId_IdProperty.GetValue(this.DataEntity);
				}
				set
				{
					// The key write goes through SetValue with field key "FInvPtyId"; the complex
					// InvPtyId property isn't set here.
					this.SetValue(InvPtyId_IdProperty, "FInvPtyId", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>影响成本</para>
			/// </summary>
			public static readonly DynamicProperty IsAffectCostProperty = MaterialView.MaterialInvPtyType.RegisterSimpleProperty("IsAffectCost", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
// A Boolean flag declared as a fixed-length string column, like the MaterialBase flags.
Alias="FISAFFECTCOST", DbType = DbType.StringFixedLength
}
, });
			/// <summary>
			/// <para>影响成本</para>
			/// </summary>
			public bool IsAffectCost
			{
				get
				{
					// Unboxing cast: a missing value throws rather than defaulting to false, and
					// the same holds for IsAffectPlan, IsAffectPrice and IsEnable.
					return (Boolean)IsAffectCostProperty.GetValue(this.DataEntity);
				}
				set
				{
					// Passes field key "FIsAffectCost", which differs in letter case from the
					// column alias.
					this.SetValue(IsAffectCostProperty, "FIsAffectCost", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>影响计划</para>
			/// </summary>
			public static readonly DynamicProperty IsAffectPlanProperty = MaterialView.MaterialInvPtyType.RegisterSimpleProperty("IsAffectPlan", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
// Registered after IsAffectCostProperty, in the order the initializers appear.
Alias="FISAFFECTPLAN", DbType = DbType.StringFixedLength
}
, });
			/// <summary>
			/// <para>影响计划</para>
			/// </summary>
			public bool IsAffectPlan
			{
				get
				{
					return (Boolean)IsAffectPlanProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(IsAffectPlanProperty, "FIsAffectPlan", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>影响价格</para>
			/// </summary>
			public static readonly DynamicProperty IsAffectPriceProperty = MaterialView.MaterialInvPtyType.RegisterSimpleProperty("IsAffectPrice", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
// Same Boolean-as-fixed-length-string mapping as the other affect flags.
Alias="FISAFFECTPRICE", DbType = DbType.StringFixedLength
}
, });
			/// <summary>
			/// <para>影响价格</para>
			/// </summary>
			public bool IsAffectPrice
			{
				get
				{
					return (Boolean)IsAffectPriceProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(IsAffectPriceProperty, "FIsAffectPrice", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>启用</para>
			/// </summary>
			public static readonly DynamicProperty IsEnableProperty = MaterialView.MaterialInvPtyType.RegisterSimpleProperty("IsEnable", typeof(System.Boolean), null, false, new Object[] {
new SimplePropertyAttribute()
{
// The enable flag uses the same registration shape as the three affect flags above.
Alias="FISENABLE", DbType = DbType.StringFixedLength
}
, });
			/// <summary>
			/// <para>启用</para>
			/// </summary>
			public bool IsEnable
			{
				get
				{
					// Unboxes with a cast to Boolean, so a null stored value throws here.
					return (Boolean)IsEnableProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(IsEnableProperty, "FIsEnable", this.DataEntity, value);
				}
			}


			#endregion
		}

		/// <summary>
		/// <para>物料计划属性</para>
		/// </summary>
		public partial class MaterialPlan : IdView
		{
			/// <summary>
			/// <para>加载构造</para>
			/// </summary>
			public MaterialPlan(DynamicObject obj) : base(obj) { }
			/// <summary>
			/// <para>设计时构造</para>
			/// </summary>
			public MaterialPlan(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }
			/// <summary>
			/// <para>构造函数</para>
			/// </summary>
			/// <param name="obj">数据包</param>
			public static implicit operator MaterialView.MaterialPlan(DynamicObject obj)
			{
				// Same conversion pattern as the other views: a null DynamicObject gives a null
				// MaterialPlan, and anything else is wrapped with the loading constructor.
				if ((object)obj != null)
				{
					return new MaterialView.MaterialPlan(obj);
				}
				return null;
			}


			#region 属性

			/// <summary>
			/// These static readonly fields have no initializers, so only a static constructor of
			/// MaterialPlan can assign them. Each getter and setter below dereferences its field,
			/// and a field that is still null would throw NullReferenceException.
			/// </summary>
			public static readonly DynamicProperty IncreaseQtyProperty;
			public static readonly DynamicProperty IsMrpComReqProperty;
			public static readonly DynamicProperty LeadExtendDayProperty;
			public static readonly DynamicProperty MaxPOQtyProperty;
			public static readonly DynamicProperty MfgPolicyIdProperty;
			public static readonly DynamicProperty MfgPolicyId_IdProperty;
			public static readonly DynamicProperty MinPOQtyProperty;
			public static readonly DynamicProperty OrderIntervalTimeProperty;
			public static readonly DynamicProperty OrderIntervalTimeTypeProperty;
			public static readonly DynamicProperty OrderPolicyProperty;
			public static readonly DynamicProperty PlanBatchSplitQtyProperty;
			public static readonly DynamicProperty PlanerIDProperty;
			public static readonly DynamicProperty PlanerID_IdProperty;
			public static readonly DynamicProperty PlanGroupIdProperty;
			public static readonly DynamicProperty PlanGroupId_IdProperty;
			public static readonly DynamicProperty PlanIntervalsDaysProperty;
			public static readonly DynamicProperty PlanModeProperty;
			public static readonly DynamicProperty PlanningStrategyProperty;
			public static readonly DynamicProperty PlanOffsetTimeProperty;
			public static readonly DynamicProperty PlanOffsetTimeTypeProperty;
			public static readonly DynamicProperty PLANSAFESTOCKQTYProperty;
			public static readonly DynamicProperty PlanTimeZoneProperty;
			public static readonly DynamicProperty PlanWorkshopProperty;
			public static readonly DynamicProperty PlanWorkshop_IdProperty;
			public static readonly DynamicProperty QtyFactorIdProperty;
			public static readonly DynamicProperty QtyFactorId_IdProperty;
			public static readonly DynamicProperty RequestTimeZoneProperty;
			public static readonly DynamicProperty ReserveTypeProperty;
			public static readonly DynamicProperty SupplySourceIdProperty;
			public static readonly DynamicProperty SupplySourceId_IdProperty;
			public static readonly DynamicProperty TimeFactorIdProperty;
			public static readonly DynamicProperty TimeFactorId_IdProperty;
			public static readonly DynamicProperty VarLeadTimeProperty;
			public static readonly DynamicProperty VarLeadTimeLotSizeProperty;
			public static readonly DynamicProperty VarLeadTimeTypeProperty;

			/// <summary>
			/// <para>允许提前</para>
			/// </summary>
			public static readonly DynamicProperty AllowPartAheadProperty;
			/// <summary>
			/// <para>允许提前</para>
			/// </summary>
			public bool AllowPartAhead
			{
				// Unboxes to Boolean, so the value must be present in the data package.
				get
				{
					return (Boolean)AllowPartAheadProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(AllowPartAheadProperty, "FAllowPartAhead", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>允许延后</para>
			/// </summary>
			public static readonly DynamicProperty AllowPartDelayProperty;
			/// <summary>
			/// <para>允许延后</para>
			/// </summary>
			public bool AllowPartDelay
			{
				get
				{
					return (Boolean)AllowPartDelayProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(AllowPartDelayProperty, "FAllowPartDelay", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>BaseVarLeadTimeLotSize</para>
			/// </summary>
			public static readonly DynamicProperty BaseVarLeadTimeLotSizeProperty;
			/// <summary>
			/// <para>BaseVarLeadTimeLotSize</para>
			/// </summary>
			public decimal BaseVarLeadTimeLotSize
			{
				get
				{
					// Reads a Decimal, so the property must be registered as System.Decimal or the
					// unboxing cast fails.
					return (Decimal)BaseVarLeadTimeLotSizeProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(BaseVarLeadTimeLotSizeProperty, "FBaseVarLeadTimeLotSize", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>延后天数</para>
			/// </summary>
			public static readonly DynamicProperty CanDelayDaysProperty;
			/// <summary>
			/// <para>延后天数</para>
			/// </summary>
			public long CanDelayDays
			{
				get
				{
					// Day counts are unboxed as Int64. A property registered with a narrower
					// integer type would make this cast throw.
					return (Int64)CanDelayDaysProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(CanDelayDaysProperty, "FCanDelayDays", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>提前天数</para>
			/// </summary>
			public static readonly DynamicProperty CanLeadDaysProperty;
			/// <summary>
			/// <para>提前天数</para>
			/// </summary>
			public long CanLeadDays
			{
				get
				{
					return (Int64)CanLeadDaysProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(CanLeadDaysProperty, "FCanLeadDays", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>检验提前期</para>
			/// </summary>
			public static readonly DynamicProperty CheckLeadTimeProperty;
			/// <summary>
			/// <para>检验提前期</para>
			/// </summary>
			public long CheckLeadTime
			{
				get
				{
					return (Int64)CheckLeadTimeProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(CheckLeadTimeProperty, "FCheckLeadTime", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>检验提前期类型</para>
			/// </summary>
			public static readonly DynamicProperty CheckLeadTimeTypeProperty;
			/// <summary>
			/// <para>检验提前期类型</para>
			/// </summary>
			public string CheckLeadTimeType
			{
				get
				{
					// A String cast, so an unset type code comes back as null rather than
					// throwing.
					return (String)CheckLeadTimeTypeProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(CheckLeadTimeTypeProperty, "FCheckLeadTimeType", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>延长天数</para>
			/// </summary>
			public static readonly DynamicProperty DelayExtendDayProperty;
			/// <summary>
			/// <para>延长天数</para>
			/// </summary>
			public long DelayExtendDay
			{
				get
				{
					return (Int64)DelayExtendDayProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(DelayExtendDayProperty, "FDelayExtendDay", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>经济订购量</para>
			/// </summary>
			public static readonly DynamicProperty EOQProperty;
			/// <summary>
			/// <para>经济订购量</para>
			/// </summary>
			public decimal EOQ
			{
				get
				{
					// The economic order quantity is read as Decimal. The same unboxing rules
					// apply as for the other numeric plan fields.
					return (Decimal)EOQProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(EOQProperty, "FEOQ", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>固定提前期</para>
			/// </summary>
			public static readonly DynamicProperty FixLeadTimeProperty;
			/// <summary>
			/// <para>固定提前期</para>
			/// </summary>
			public long FixLeadTime
			{
				get
				{
					// The fixed lead time is an Int64 count. Its unit is kept separately in
					// FixLeadTimeType.
					return (Int64)FixLeadTimeProperty.GetValue(this.DataEntity);
				}
				set
				{
					this.SetValue(FixLeadTimeProperty, "FFixLeadTime", this.DataEntity, value);
				}
			}




			/// <summary>
			/// <para>固定前置期类型</para>
			/// </summary>
			public static readonly DynamicProperty FixLeadTimeTypeProperty;
			/// <summary>
			/// <para>固定前置期类型</para>
			/// </summary>
			public string FixLeadTimeType
			{
				get
				{
					// Returns the lead-time type code as a string, possibly null, which pairs with
					// the FixLeadTime value above.
					return (String)FixLeadTimeTypeProperty.GetValue(this.DataEntity);
				}
				set
				{
					// Writes through SetValue with field key "FFixLeadTimeType". FixLeadTime is a
					// separate field and is not changed here.
					this.SetValue(FixLeadTimeTypeProperty, "FFixLeadTimeType", this.DataEntity, value);
				}
			}


			#endregion
		}

	}
}
