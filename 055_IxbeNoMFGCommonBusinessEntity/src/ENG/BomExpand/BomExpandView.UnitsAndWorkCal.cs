#pragma warning disable 1591
namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
	public partial class BomExpandView :  Kingdee.BOS.Core.Util.IdView
	{
		public partial class SUPPLYMANAGEENTRY : Kingdee.BOS.Core.Util.IdView
		{
			/// <summary>
			/// Runs once, before the first use of SUPPLYMANAGEENTRY's static members, so the
			/// property handles are registered before any instance getter reads through them.
			/// </summary>
			static SUPPLYMANAGEENTRY() {
				FSUPRateProperty = SUPPLYMANAGEENTRYType.RegisterSimpleProperty("FSUPRate",typeof(System.Decimal), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FSUPRATE"}});
				PRDRateProperty = SUPPLYMANAGEENTRYType.RegisterSimpleProperty("PRDRate",typeof(System.Decimal), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FPRDRATE"}});
				PurRateProperty = SUPPLYMANAGEENTRYType.RegisterSimpleProperty("PurRate",typeof(System.Decimal), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FPURRATE"}});
				SeqProperty = SUPPLYMANAGEENTRYType.RegisterSimpleProperty("Seq",typeof(System.Int32), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FSeq"}});
				SubRateProperty = SUPPLYMANAGEENTRYType.RegisterSimpleProperty("SubRate",typeof(System.Decimal), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FSUBRATE"}});
				// SupplyOrgId is a complex property typed by ORG_OrganizationsType and marked
				// DbIgnore. Its stored key is held in the separate SupplyOrgId_Id property
				// registered below, which maps to the FSUPPLYORGID column.
				SupplyOrgIdProperty = SUPPLYMANAGEENTRYType.RegisterComplexProperty("SupplyOrgId", ORG_OrganizationsType, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute()});
				SupplyOrgId_IdProperty = SUPPLYMANAGEENTRYType.RegisterSimpleProperty("SupplyOrgId_Id",typeof(System.Int64), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FSUPPLYORGID"}});
				SupplyTypeProperty = SUPPLYMANAGEENTRYType.RegisterSimpleProperty("SupplyType",typeof(System.String), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FSUPPLYTYPE"}});
			}

		}
		public class UNIT : Kingdee.BOS.Core.Util.NameNumberMasterIdView
		{
			/// <summary>
			/// The boolean true is passed to SimplePropertyAttribute only on the Id registrations.
			/// The other properties use the parameterless form and set only Alias.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IdProperty = UNITType.RegisterSimpleProperty("Id",typeof(System.Int64), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true){Alias="FUNITID"}});
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PrecisionProperty = UNITType.RegisterSimpleProperty("Precision",typeof(System.Int64), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FPRECISION"}});
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty RoundTypeProperty = UNITType.RegisterSimpleProperty("RoundType",typeof(System.String), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FROUNDTYPE"}});
			/// <summary>
			/// Registers a collection property whose items use the UNITCONVERTRATEType descriptor,
			/// so each child object can be wrapped as a UNITCONVERTRATE view.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty UNITCONVERTRATEListProperty = UNITType.RegisterCollectionProperty("UNITCONVERTRATE", UNITCONVERTRATEType, null, new global::System.Object[0]);
			 /// <summary>
			 /// Cache for the typed wrapper around the child collection. It stays null until
			 /// UNITCONVERTRATEList is first read.
			 /// </summary>
			 Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.UNITCONVERTRATE> _UNITCONVERTRATEList;
			 public UNIT(Kingdee.BOS.Orm.DataEntity.DynamicObject obj):base(obj) {
			}
			 /// <summary>
			 /// A null DynamicObject converts to a null UNIT rather than to a view wrapping null,
			 /// so callers should null-check the result.
			 /// </summary>
			 public static implicit operator UNIT(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) {
			 	if (obj == null) {
			 		return null;
			 	}
			 	return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.UNIT(obj);
			 }
			/// <summary>
			/// The explicit cast unboxes the stored value, so it must be a boxed Int64 for the read
			/// to succeed.
			/// </summary>
			public System.Int64 Id => (System.Int64)IdProperty.GetValue(DataEntity);
			public System.Int64 Precision => (System.Int64)PrecisionProperty.GetValue(DataEntity);
			public System.String RoundType => (System.String)RoundTypeProperty.GetValue(DataEntity);
			public Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.UNITCONVERTRATE> UNITCONVERTRATEList{
				get{
		 			 // The raw value is cast to DynamicObjectCollection and wrapped on the first
		 			 // read only. Later reads return the cached wrapper, even if the property on
		 			 // DataEntity has since been given a different collection.
		 			 _UNITCONVERTRATEList = _UNITCONVERTRATEList ?? new Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.UNITCONVERTRATE>((Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)UNITCONVERTRATEListProperty.GetValue(DataEntity));
					return _UNITCONVERTRATEList;
				}
			}

		}
		public class UNITCONVERTRATE : Kingdee.BOS.Core.Util.IdView
		{
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ConvertTypeProperty = UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType",typeof(System.String), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FCONVERTTYPE"}});
			 public UNITCONVERTRATE(Kingdee.BOS.Orm.DataEntity.DynamicObject obj):base(obj) {
			}
			 /// <summary>
			 /// Same null pass-through as the other views, which is what lets rows from
			 /// UNITCONVERTRATEList convert into this type.
			 /// </summary>
			 public static implicit operator UNITCONVERTRATE(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) {
			 	if (obj == null) {
			 		return null;
			 	}
			 	return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.UNITCONVERTRATE(obj);
			 }
			/// <summary>
			/// Reads the FCONVERTTYPE column as a string. The value is returned as stored, with no
			/// parsing or validation here.
			/// </summary>
			public System.String ConvertType => (System.String)ConvertTypeProperty.GetValue(DataEntity);

		}
		public class WorkCal : Kingdee.BOS.Core.Util.NameNumberView
		{
			/// <summary>
			/// The property name and the alias are both FFormId. This differs from the other
			/// properties, whose aliases are the upper-case F-prefixed column names.
			/// </summary>
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FFormIdProperty = WorkCalType.RegisterSimpleProperty("FFormId",typeof(System.String), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute{Alias="FFormId"}});
			public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IdProperty = WorkCalType.RegisterSimpleProperty("Id",typeof(System.Int64), null, false, new global::System.Object[]{new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true){Alias="FID"}});
			 public WorkCal(Kingdee.BOS.Orm.DataEntity.DynamicObject obj):base(obj) {
			}
			 /// <summary>
			 /// Lets a work-calendar DynamicObject be assigned directly to a WorkCal. A null input
			 /// yields null.
			 /// </summary>
			 public static implicit operator WorkCal(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) {
			 	if (obj == null) {
			 		return null;
			 	}
			 	return new IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.WorkCal(obj);
			 }
			public System.String FFormId => (System.String)FFormIdProperty.GetValue(DataEntity);
			public System.Int64 Id => (System.Int64)IdProperty.GetValue(DataEntity);

		}
	}
}
#pragma warning restore 1591
