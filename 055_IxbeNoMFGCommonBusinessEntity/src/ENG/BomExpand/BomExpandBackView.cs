/*
 * Maps a reverse BOM expansion onto Kingdee BOS dynamic objects. The mapped data is a head entity
 * with expansion settings, a collection of result rows and a collection of source materials, plus
 * nested views for the materials, units, BOM versions, organizations and auxiliary properties
 * those rows refer to. The DynamicObjectType fields are built first, and each nested class then
 * registers its properties against one of them in its static initializers. Typed getters and
 * setters read and write through the wrapped DataEntity. Entry collections are wrapped on first
 * read and cached per view instance. Each reference comes as a pair: a read-only complex getter
 * and an Int64 _Id property that carries the column alias.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity; 
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
	/// <summary>
	/// 简单的物料BOM展开结果-反向
	/// </summary>
	public class BomExpandBackView : IdView
	{
		#region 实体
		/// <summary>
		/// Root type of the view, on which the head's simple properties and its two entry
		/// collections are registered. C# runs static field initializers in textual order, so these
		/// type fields must stay above the registrations in this class that use them. If they were
		/// moved lower, those Register calls would be made on a null type and would fail when the
		/// class is first initialized.
		/// </summary>
		protected static readonly DynamicObjectType BomExpandBackwardHeadType = new DynamicObjectType("BomExpandBackwardHead", IdView.IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_ENG_BomExpandBackwardHead",});
		/// <summary>
		/// Reference type for auxiliary-property selections, built on
		/// NameNumberMasterIdView.NameNumberMasterIdViewType. MaterialAuxPty.AuxPropertyId points
		/// at it.
		/// </summary>
		protected static readonly DynamicObjectType BD_AuxPty_SelectType = new DynamicObjectType("BD_AuxPty_Select", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_BD_FLEXAUXPROPERTY",});
		/// <summary>
		/// Used only by MaterialStock.StoreUnitID. It shares the T_BD_UNIT alias with UNITType
		/// below but is a separate type, so properties registered on one do not appear on the
		/// other. BD_UNIT exposes only Id, while UNIT adds precision, rounding and conversion
		/// rates.
		/// </summary>
		protected static readonly DynamicObjectType BD_UNITType = new DynamicObjectType("BD_UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_BD_UNIT",});
		/// <summary>
		/// Row type of the result entry collection. Every property of the nested
		/// BomExpandBackwardResult class registers on it.
		/// </summary>
		protected static readonly DynamicObjectType BomExpandBackwardResultType = new DynamicObjectType("BomExpandBackwardResult", IdView.IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_ENG_BomExpandBackwardResult",});
		/// <summary>
		/// Row type of the source collection. Its registered name BomExpandSource and its alias
		/// T_ENG_BomExpandBackwardSource are worded differently, so look up both when tracing where
		/// source rows are stored.
		/// </summary>
		protected static readonly DynamicObjectType BomExpandSourceType = new DynamicObjectType("BomExpandSource", IdView.IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_ENG_BomExpandBackwardSource",});
		/// <summary>
		/// BOM version reference, reached from BomExpandBackwardResult.BomId.
		/// </summary>
		protected static readonly DynamicObjectType ENG_BOMType = new DynamicObjectType("ENG_BOM", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_ENG_BOM",});
		/// <summary>
		/// Material reference shared by three complex properties: the result row's
		/// BomChildMaterialId and MaterialId2, and the source row's MaterialId. It also owns the
		/// auxiliary-property and stock sub-collections registered inside MATERIAL.
		/// </summary>
		protected static readonly DynamicObjectType MATERIALType = new DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_BD_MATERIAL",});
		/// <summary>
		/// Row type of the MaterialAuxPty collection that MATERIAL registers.
		/// </summary>
		protected static readonly DynamicObjectType MaterialAuxPtyType = new DynamicObjectType("MaterialAuxPty", IdView.IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "t_BD_MaterialAuxPty",});
		/// <summary>
		/// Row type of the MaterialStock collection that MATERIAL registers.
		/// </summary>
		protected static readonly DynamicObjectType MaterialStockType = new DynamicObjectType("MaterialStock", IdView.IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "t_BD_MaterialStock",});
		/// <summary>
		/// Organization reference for MATERIAL.UseOrgId. It is the only type in this file based on
		/// NameNumberView.NameNumberViewType rather than the master-id or IdView bases.
		/// </summary>
		protected static readonly DynamicObjectType ORG_OrganizationsType = new DynamicObjectType("ORG_Organizations", NameNumberView.NameNumberViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_ORG_Organizations",});
		/// <summary>
		/// Unit reference used by all four unit properties of a result row: ChildQtyUnitId,
		/// ChildUnitID, UnitId and UpperChildUnitId.
		/// </summary>
		protected static readonly DynamicObjectType UNITType = new DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_BD_UNIT",});
		/// <summary>
		/// Row type of UNIT's UNITCONVERTRATE collection.
		/// </summary>
		protected static readonly DynamicObjectType UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", IdView.IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute 	{
		 Alias = "T_BD_UNITCONVERTRATE",});
		#endregion

		/// <summary>
		/// Wraps an existing head object without supplying a form model. The collection getters
		/// forward Model into their wrappers, so a view built this way hands them whatever Model
		/// the base sets for this constructor.
		/// </summary>
		public BomExpandBackView(DynamicObject obj) : base(obj) { }
		/// <summary>
		/// Binds the head to a form model as well as its data object. The Model supplied here is
		/// what the result and source collection wrappers receive.
		/// </summary>
		public BomExpandBackView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity){}
		/// <summary>
		/// Lets a DynamicObject be assigned straight to a BomExpandBackView, and maps null to null
		/// instead of a view over nothing. Each conversion creates a new wrapper, so collection
		/// wrappers cached on an earlier wrapper of the same object are not shared with it.
		/// </summary>
		public static implicit operator BomExpandBackView(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView (obj); }

		#region 属性定义
		/// <summary>
		/// 结果列表
		/// </summary>
		/// <remarks>反向BOM清单</remarks>
		public DynamicObjectViewCollection<BomExpandBackView.BomExpandBackwardResult> BomExpandBackwardResultList
		{
			get
			{
				// Builds the model-aware wrapper on the first read and stores it in
				// _BomExpandBackwardResultList, so later reads return the same wrapper instance.
				// The cast requires the stored value to be a DynamicObjectCollection. FBomResult
				// is the entry key passed to the wrapper together with Model.
				_BomExpandBackwardResultList = _BomExpandBackwardResultList ?? new DynamicObjectViewCollection4Model<BomExpandBackView.BomExpandBackwardResult>(Model, "FBomResult", (DynamicObjectCollection)BomExpandBackwardResultListProperty.GetValue(base.DataEntity));
				return _BomExpandBackwardResultList;
			}
		}

		/// <summary>
		/// Registers the result rows as a collection on the head type. The getter above reads them
		/// through this property object, not by name.
		/// </summary>
		public static readonly DynamicProperty BomExpandBackwardResultListProperty = BomExpandBackwardHeadType.RegisterCollectionProperty("BomExpandBackwardResult", BomExpandBackwardResultType, null);
		/// <summary>
		/// Per-instance cache for the result wrapper. It stays null until
		/// BomExpandBackwardResultList is first read.
		/// </summary>
		private DynamicObjectViewCollection<BomExpandBackView.BomExpandBackwardResult> _BomExpandBackwardResultList;

		/// <summary>
		/// BOM展开编号
		/// </summary>
		/// <remarks>反向BOM的主键</remarks>
		public String BomExpandId
		{
			get
			{
				// A cast to String on a null stored value simply yields null, so an unset id reads
				// as null rather than throwing.
				return (String)BomExpandIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				// Writes through the inherited SetValue helper and passes FBomExpandId as the form
				// field key along with the property and data entity. Every head setter except
				// FFormId's follows this pattern.
				SetValue(BomExpandIdProperty, "FBomExpandId", base.DataEntity, value);
			}
		}

		/// <summary>
		/// Every simple registration in this file passes a null third argument and false as the
		/// fourth; only the name, CLR type and attribute differ.
		/// </summary>
		public static readonly DynamicProperty BomExpandIdProperty = BomExpandBackwardHeadType.RegisterSimpleProperty("BomExpandId", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FBOMEXPANDID"});


		/// <summary>
		/// 关联物料
		/// </summary>
		public DynamicObjectViewCollection<BomExpandBackView.BomExpandSource> BomExpandSourceList
		{
			get
			{
				// Same lazy, cached, model-aware wrapping as the result list, but keyed FBomSource
				// and built over the source rows.
				_BomExpandSourceList = _BomExpandSourceList ?? new DynamicObjectViewCollection4Model<BomExpandBackView.BomExpandSource>(Model, "FBomSource", (DynamicObjectCollection)BomExpandSourceListProperty.GetValue(base.DataEntity));
				return _BomExpandSourceList;
			}
		}

		/// <summary>
		/// Source rows are registered as the head's second collection, on BomExpandSourceType.
		/// </summary>
		public static readonly DynamicProperty BomExpandSourceListProperty = BomExpandBackwardHeadType.RegisterCollectionProperty("BomExpandSource", BomExpandSourceType, null);
		/// <summary>
		/// Per-instance cache for the source wrapper, filled on the first read of
		/// BomExpandSourceList.
		/// </summary>
		private DynamicObjectViewCollection<BomExpandBackView.BomExpandSource> _BomExpandSourceList;

		/// <summary>
		/// 展开层数
		/// </summary>
		/// <remarks>清单展开的层数,0表示未展开</remarks>
		public Int64 ExpandLevel
		{
			get
			{
				// Unboxing needs an exact boxed Int64. A stored null, or a value boxed as another
				// numeric type such as Int32, throws here instead of being converted. The same
				// holds for every Int64, Decimal and Boolean getter in this file.
				return (Int64)ExpandLevelProperty.GetValue(base.DataEntity);
			}
			set
			{
				SetValue(ExpandLevelProperty, "FExpandLevel", base.DataEntity, value);
			}
		}

		public static readonly DynamicProperty ExpandLevelProperty = BomExpandBackwardHeadType.RegisterSimpleProperty("ExpandLevel", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FEXPANDLEVEL"});


		/// <summary>
		/// 业务对象标识
		/// </summary>
		public String FFormId
		{
			get
			{
				return (String)FFormIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				// Unlike the other head setters, this calls the property's own SetValue directly.
				// No form field key is passed and the inherited SetValue helper is not used.
				FFormIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// The alias keeps the mixed-case spelling FFormId, while the other head aliases are upper
		/// case.
		/// </summary>
		public static readonly DynamicProperty FFormIdProperty = BomExpandBackwardHeadType.RegisterSimpleProperty("FFormId", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FFormId"});


		/// <summary>
		/// 表名
		/// </summary>
		public String TableLastName
		{
			get
			{
				return (String)TableLastNameProperty.GetValue(base.DataEntity);
			}
			set
			{
				// FTableLastName is the form field key for the setter. The stored alias is
				// FTABLELASTNAME.
				SetValue(TableLastNameProperty, "FTableLastName", base.DataEntity, value);
			}
		}

		public static readonly DynamicProperty TableLastNameProperty = BomExpandBackwardHeadType.RegisterSimpleProperty("TableLastName", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FTABLELASTNAME"});


		/// <summary>
		/// 当前展开的生效日期
		/// </summary>
		/// <remarks>清单展开所用的生效日期</remarks>
		public DateTime? ValidDate
		{
			get
			{
				// Casting to DateTime? means a null stored value reads as no date instead of
				// throwing.
				return (DateTime?)ValidDateProperty.GetValue(base.DataEntity);
			}
			set
			{
				SetValue(ValidDateProperty, "FValidDate", base.DataEntity, value);
			}
		}

		/// <summary>
		/// This registration and the result row's EffectDate and ExpireDate are the only nullable
		/// types registered in the file.
		/// </summary>
		public static readonly DynamicProperty ValidDateProperty = BomExpandBackwardHeadType.RegisterSimpleProperty("ValidDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FVALIDDATE"});

		#endregion

		#region 引用类型定义


		/// <summary>
		/// Auxiliary-property reference view that exposes only a read-only Id on top of its
		/// NameNumberMasterIdView base.
		/// </summary>
		public class BD_AuxPty_Select : NameNumberMasterIdView
		{
			public BD_AuxPty_Select(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.BD_AuxPty_Select(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.BD_AuxPty_Select (obj); }

			/// <summary>
			/// 辅助属性ID
			/// </summary>

			public Int64 Id
			{
				get
				{
					return (Int64)IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// SimplePropertyAttribute(true) is used only on the Id property of the six reference
			/// types. Here Id maps to FID.
			/// </summary>
			public static readonly DynamicProperty IdProperty = BD_AuxPty_SelectType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});

		}

		/// <summary>
		/// Unit view used for the stock unit. It has no setters and no conversion-rate collection.
		/// </summary>
		public class BD_UNIT : NameNumberMasterIdView
		{
			public BD_UNIT(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.BD_UNIT(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.BD_UNIT (obj); }

			/// <summary>
			/// 物料单位ID
			/// </summary>

			public Int64 Id
			{
				get
				{
					return (Int64)IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Id maps to FUNITID, the same alias that UNIT.Id uses.
			/// </summary>
			public static readonly DynamicProperty IdProperty = BD_UNITType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FUNITID"});

		}

		/// <summary>
		/// 反向BOM展开对象
		/// </summary>

		public class BomExpandBackwardResult : IdView
		{
			/// <summary>
			/// Constructor without a model, used by the implicit conversion below.
			/// </summary>
			public BomExpandBackwardResult(DynamicObject obj) : base(obj) { }
			/// <summary>
			/// Binds a result row to a form model as well as to its data object.
			/// </summary>
			public BomExpandBackwardResult(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity){}
			/// <summary>
			/// Null converts to null, so a missing row gives no view.
			/// </summary>
			public static implicit operator BomExpandBackView.BomExpandBackwardResult(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.BomExpandBackwardResult (obj); }

			/// <summary>
			/// 辅助属性
			/// </summary>

			public Int64 AUXPROPID
			{
				get
				{
					// Auxiliary property of the result row, kept as a raw Int64 with no companion
					// complex reference.
					return (Int64)AUXPROPIDProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(AUXPROPIDProperty, "FAuxptyID", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty AUXPROPIDProperty = BomExpandBackwardResultType.RegisterSimpleProperty("AUXPROPID", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FAUXPROPID"});


			/// <summary>
			/// 父项需求量
			/// </summary>

			public Decimal BatchQty
			{
				get
				{
					// Decimal quantity. The stored value must be a boxed decimal for the unboxing
					// cast to succeed.
					return (Decimal)BatchQtyProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(BatchQtyProperty, "FBatchQty", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty BatchQtyProperty = BomExpandBackwardResultType.RegisterSimpleProperty("BatchQty", typeof(Decimal), null, false, new SimplePropertyAttribute { Alias = "FBATCHQTY"});


			/// <summary>
			/// 子项物料
			/// </summary>

			public BomExpandBackView.MATERIAL BomChildMaterialId
			{
					get
					{
						// The inner cast fixes the static type to DynamicObject, so MATERIAL's
						// user-defined implicit conversion applies. Casting the object result
						// straight to MATERIAL would instead be a runtime reference cast. An empty
						// reference comes back as null.
						return (BomExpandBackView.MATERIAL)(DynamicObject)BomChildMaterialIdProperty.GetValue(base.DataEntity);
					}
			}

			/// <summary>
			/// Registered with DbIgnoreAttribute, as is every complex property in this file. Each
			/// one is paired with an Int64 _Id property that carries a column alias.
			/// </summary>
			public static readonly DynamicProperty BomChildMaterialIdProperty = BomExpandBackwardResultType.RegisterComplexProperty("BomChildMaterialId", BomExpandBackView.MATERIALType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 子项物料（BomChildMaterialIdProperty的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行子项物料的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 BomChildMaterialId_Id
			{
				get
				{
					return (Int64)BomChildMaterialId_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(BomChildMaterialId_IdProperty, "FBomChildMaterialId", base.DataEntity, value);
				}
			}

			/// <summary>
			/// The column alias FBOMCHILDMATERIALID belongs to this Int64 key, not to the complex
			/// BomChildMaterialId property.
			/// </summary>
			public static readonly DynamicProperty BomChildMaterialId_IdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("BomChildMaterialId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FBOMCHILDMATERIALID"});


			/// <summary>
			/// 子项控制
			/// </summary>

			public Int64 BomEntryControl
			{
				get
				{
					// Stored as a plain Int64 code. This view neither interprets nor validates its
					// values.
					return (Int64)BomEntryControlProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(BomEntryControlProperty, "FBomEntryControl", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty BomEntryControlProperty = BomExpandBackwardResultType.RegisterSimpleProperty("BomEntryControl", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FBOMENTRYCONTROL"});


			/// <summary>
			/// BOM分录内码
			/// </summary>

			public Int64 BomEntryId
			{
				get
				{
					// BOM entry key kept as Int64, unlike the string-typed ParentEntryId,
					// PathEntryId and TopEntryId further down.
					return (Int64)BomEntryIdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(BomEntryIdProperty, "FBomEntryId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty BomEntryIdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("BomEntryId", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FBOMENTRYID"});


			/// <summary>
			/// BOM版本
			/// </summary>

			public BomExpandBackView.ENG_BOM BomId
			{
					get
					{
						// Same double cast as BomChildMaterialId, converting through ENG_BOM's
						// implicit operator. It is null when no BOM version is referenced.
						return (BomExpandBackView.ENG_BOM)(DynamicObject)BomIdProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty BomIdProperty = BomExpandBackwardResultType.RegisterComplexProperty("BomId", BomExpandBackView.ENG_BOMType,false,new DbIgnoreAttribute());

			/// <summary>
			/// BOM版本（BomIdProperty的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行BOM版本的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 BomId_Id
			{
				get
				{
					return (Int64)BomId_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(BomId_IdProperty, "FBomId", base.DataEntity, value);
				}
			}

			/// <summary>
			/// The key behind BomId is stored under FBOMID and written through the BomId_Id setter.
			/// </summary>
			public static readonly DynamicProperty BomId_IdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("BomId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FBOMID"});


			/// <summary>
			/// 在清单中的层级
			/// </summary>

			public Int64 BomLevel
			{
				get
				{
					// Depth of the row within the expanded list, held as Int64. Nothing here
					// relates it to the head's ExpandLevel.
					return (Int64)BomLevelProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(BomLevelProperty, "FBomLevel", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty BomLevelProperty = BomExpandBackwardResultType.RegisterSimpleProperty("BomLevel", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FBOMLEVEL"});


			/// <summary>
			/// 子项用量
			/// </summary>

			public Decimal ChildQty
			{
				get
				{
					// Child usage quantity as a Decimal. This view performs no arithmetic on it.
					return (Decimal)ChildQtyProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(ChildQtyProperty, "FChildQty", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty ChildQtyProperty = BomExpandBackwardResultType.RegisterSimpleProperty("ChildQty", typeof(Decimal), null, false, new SimplePropertyAttribute { Alias = "FCHILDQTY"});


			/// <summary>
			/// 分子用量单位
			/// </summary>

			public BomExpandBackView.UNIT ChildQtyUnitId
			{
					get
					{
						// Resolves to UNIT. ChildQtyUnitId and ChildUnitID are separate properties
						// with separate keys, even though both point at the same reference type.
						return (BomExpandBackView.UNIT)(DynamicObject)ChildQtyUnitIdProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty ChildQtyUnitIdProperty = BomExpandBackwardResultType.RegisterComplexProperty("ChildQtyUnitId", BomExpandBackView.UNITType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 分子用量单位（ChildQtyUnitIdProperty的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行分子用量单位的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 ChildQtyUnitId_Id
			{
				get
				{
					return (Int64)ChildQtyUnitId_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(ChildQtyUnitId_IdProperty, "FChildQtyUnitId", base.DataEntity, value);
				}
			}

			/// <summary>
			/// Key for the numerator usage unit, stored as FCHILDQTYUNITID.
			/// </summary>
			public static readonly DynamicProperty ChildQtyUnitId_IdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("ChildQtyUnitId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FCHILDQTYUNITID"});


			/// <summary>
			/// 子项单位
			/// </summary>

			public BomExpandBackView.UNIT ChildUnitID
			{
					get
					{
						// Child unit, converted through UNIT's implicit operator. It is null when
						// no unit is referenced.
						return (BomExpandBackView.UNIT)(DynamicObject)ChildUnitIDProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty ChildUnitIDProperty = BomExpandBackwardResultType.RegisterComplexProperty("ChildUnitID", BomExpandBackView.UNITType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 子项单位（ChildUnitIDProperty的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行子项单位的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 ChildUnitID_Id
			{
				get
				{
					return (Int64)ChildUnitID_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(ChildUnitID_IdProperty, "FChildUnitID", base.DataEntity, value);
				}
			}

			/// <summary>
			/// Key for the child unit, stored as FCHILDUNITID and written through the setter above.
			/// </summary>
			public static readonly DynamicProperty ChildUnitID_IdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("ChildUnitID_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FCHILDUNITID"});


			/// <summary>
			/// 单位用量分母
			/// </summary>

			public Decimal Denominator
			{
				get
				{
					// Stored separately from Numerator. No division happens in this view, so a
					// zero denominator is neither checked nor rejected here.
					return (Decimal)DenominatorProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(DenominatorProperty, "FDenominator", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty DenominatorProperty = BomExpandBackwardResultType.RegisterSimpleProperty("Denominator", typeof(Decimal), null, false, new SimplePropertyAttribute { Alias = "FDENOMINATOR"});


			/// <summary>
			/// 用量类型
			/// </summary>

			public String DosageType
			{
				get
				{
					// Usage type kept as a string. The view does not restrict which values it may
					// hold.
					return (String)DosageTypeProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(DosageTypeProperty, "FDosageType", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty DosageTypeProperty = BomExpandBackwardResultType.RegisterSimpleProperty("DosageType", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FDOSAGETYPE"});


			/// <summary>
			/// 生效时间
			/// </summary>

			public DateTime? EffectDate
			{
				get
				{
					// Nullable effective date, so a row without one reads as null.
					return (DateTime?)EffectDateProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(EffectDateProperty, "FEffectDate", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty EffectDateProperty = BomExpandBackwardResultType.RegisterSimpleProperty("EffectDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FEFFECTDATE"});


			/// <summary>
			/// ERP物料分类标记
			/// </summary>
			/// <remarks>1：ERP原材料2：ERP自制件3：ERP委外加工件</remarks>

			public Int64 ErpClsId
			{
				get
				{
					// The codes in the remark are not checked here. Any Int64 can be stored.
					return (Int64)ErpClsIdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(ErpClsIdProperty, "FErpClsId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty ErpClsIdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("ErpClsId", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FERPCLSID"});


			/// <summary>
			/// 失效时间
			/// </summary>

			public DateTime? ExpireDate
			{
				get
				{
					// Nullable expiry date. Nothing here compares it with EffectDate or the head's
					// ValidDate.
					return (DateTime?)ExpireDateProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(ExpireDateProperty, "FExpireDate", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty ExpireDateProperty = BomExpandBackwardResultType.RegisterSimpleProperty("ExpireDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FEXPIREDATE"});


			/// <summary>
			/// 固定损耗
			/// </summary>

			public Decimal FixScrapQty
			{
				get
				{
					// Fixed scrap amount as a Decimal, stored independently of ScrapRate.
					return (Decimal)FixScrapQtyProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(FixScrapQtyProperty, "FFixScrapQty", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty FixScrapQtyProperty = BomExpandBackwardResultType.RegisterSimpleProperty("FixScrapQty", typeof(Decimal), null, false, new SimplePropertyAttribute { Alias = "FFIXSCRAPQTY"});


			/// <summary>
			/// 已展开
			/// </summary>

			public Boolean IsExpanded
			{
				get
				{
					// Unboxed as Boolean, although the registration below gives the column a
					// fixed-length string DbType. The stored form therefore differs from the CLR
					// type.
					return (Boolean)IsExpandedProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(IsExpandedProperty, "FIsExpanded", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty IsExpandedProperty = BomExpandBackwardResultType.RegisterSimpleProperty("IsExpanded", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FISEXPANDED", DbType = System.Data.DbType.StringFixedLength});


			/// <summary>
			/// 替代物料
			/// </summary>

			public BomExpandBackView.MATERIAL MaterialId2
			{
					get
					{
						// Substitute material, converted through MATERIAL's implicit operator. It
						// is null when there is none.
						return (BomExpandBackView.MATERIAL)(DynamicObject)MaterialId2Property.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty MaterialId2Property = BomExpandBackwardResultType.RegisterComplexProperty("MaterialId2", BomExpandBackView.MATERIALType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 替代物料（MaterialId2Property的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行替代物料的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 MaterialId2_Id
			{
				get
				{
					return (Int64)MaterialId2_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(MaterialId2_IdProperty, "FMaterialId2", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty MaterialId2_IdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("MaterialId2_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FMATERIALID"});


			/// <summary>
			/// ERP物料分类
			/// </summary>
			/// <remarks>原材料/...</remarks>

			public String MaterialType
			{
				get
				{
					// String counterpart to the numeric ErpClsId. Nothing in this view keeps the
					// two in step.
					return (String)MaterialTypeProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(MaterialTypeProperty, "FMaterialType", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty MaterialTypeProperty = BomExpandBackwardResultType.RegisterSimpleProperty("MaterialType", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FMATERIALTYPE"});


			/// <summary>
			/// 单位用量分子
			/// </summary>

			public Decimal Numerator
			{
				get
				{
					// Numerator of the unit usage, paired with Denominator. The ratio between them
					// is not computed anywhere in this view.
					return (Decimal)NumeratorProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(NumeratorProperty, "FNumerator", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty NumeratorProperty = BomExpandBackwardResultType.RegisterSimpleProperty("Numerator", typeof(Decimal), null, false, new SimplePropertyAttribute { Alias = "FNUMERATOR"});


			/// <summary>
			/// 父项物料内码
			/// </summary>

			public String ParentEntryId
			{
				get
				{
					// Parent, path, row and top identifiers are all strings, unlike the Int64
					// BomEntryId. Comparing them with numeric ids needs an explicit conversion.
					return (String)ParentEntryIdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(ParentEntryIdProperty, "FParentEntryId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty ParentEntryIdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("ParentEntryId", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FPARENTENTRYID"});


			/// <summary>
			/// 路径内码
			/// </summary>

			public String PathEntryId
			{
				get
				{
					// Path identifier string for the row. Like the other string ids, it reads as
					// null when unset.
					return (String)PathEntryIdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(PathEntryIdProperty, "FPathEntryId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty PathEntryIdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("PathEntryId", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FPATHENTRYID"});


			/// <summary>
			/// 序号
			/// </summary>

			public String RowId
			{
				get
				{
					// Sequence identifier held as a string, so sorting by it is textual rather
					// than numeric.
					return (String)RowIdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(RowIdProperty, "FRowId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty RowIdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("RowId", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FROWID"});


			/// <summary>
			/// 变动损耗率
			/// </summary>

			public Decimal ScrapRate
			{
				get
				{
					// Variable scrap rate as a Decimal, independent of FixScrapQty.
					return (Decimal)ScrapRateProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(ScrapRateProperty, "FScrapRate", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty ScrapRateProperty = BomExpandBackwardResultType.RegisterSimpleProperty("ScrapRate", typeof(Decimal), null, false, new SimplePropertyAttribute { Alias = "FSCRAPRATE"});


			/// <summary>
			/// 顶层父项物料内码
			/// </summary>

			public String TopEntryId
			{
				get
				{
					// Top-level parent identifier, kept as a string like ParentEntryId.
					return (String)TopEntryIdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(TopEntryIdProperty, "FTopEntryId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty TopEntryIdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("TopEntryId", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FTOPENTRYID"});


			/// <summary>
			/// 物料单位
			/// </summary>

			public BomExpandBackView.UNIT UnitId
			{
					get
					{
						// Material unit, converted through UNIT's implicit operator.
						return (BomExpandBackView.UNIT)(DynamicObject)UnitIdProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty UnitIdProperty = BomExpandBackwardResultType.RegisterComplexProperty("UnitId", BomExpandBackView.UNITType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 物料单位（UnitIdProperty的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行物料单位的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 UnitId_Id
			{
				get
				{
					return (Int64)UnitId_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					// FUnitId is the form field key. The stored alias is FUNITID.
					SetValue(UnitId_IdProperty, "FUnitId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty UnitId_IdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("UnitId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FUNITID"});


			/// <summary>
			/// 父项单位
			/// </summary>

			public BomExpandBackView.UNIT UpperChildUnitId
			{
					get
					{
						// Parent unit, read through the same UNIT reference type as the child
						// units.
						return (BomExpandBackView.UNIT)(DynamicObject)UpperChildUnitIdProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty UpperChildUnitIdProperty = BomExpandBackwardResultType.RegisterComplexProperty("UpperChildUnitId", BomExpandBackView.UNITType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 父项单位（UpperChildUnitIdProperty的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行父项单位的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 UpperChildUnitId_Id
			{
				get
				{
					return (Int64)UpperChildUnitId_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(UpperChildUnitId_IdProperty, "FUpperChildUnitId", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty UpperChildUnitId_IdProperty = BomExpandBackwardResultType.RegisterSimpleProperty("UpperChildUnitId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FUPPERCHILDUNITID"});

		}

		/// <summary>
		/// 反向BOM展开源表
		/// </summary>

		public class BomExpandSource : IdView
		{
			/// <summary>
			/// Constructor without a model, used by the implicit conversion below.
			/// </summary>
			public BomExpandSource(DynamicObject obj) : base(obj) { }
			/// <summary>
			/// Binds a source row to a form model as well as its data object.
			/// </summary>
			public BomExpandSource(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity){}
			public static implicit operator BomExpandBackView.BomExpandSource(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.BomExpandSource (obj); }

			/// <summary>
			/// 辅助属性ID
			/// </summary>

			public Int64 AuxPropId
			{
				get
				{
					return (Int64)AuxPropIdProperty.GetValue(base.DataEntity);
				}
				set
				{
					// This setter's form field key FAUXPROPID matches the column alias exactly.
					SetValue(AuxPropIdProperty, "FAUXPROPID", base.DataEntity, value);
				}
			}

			public static readonly DynamicProperty AuxPropIdProperty = BomExpandSourceType.RegisterSimpleProperty("AuxPropId", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FAUXPROPID"});


			/// <summary>
			/// 物料编码
			/// </summary>

			public BomExpandBackView.MATERIAL MaterialId
			{
					get
					{
						// Source material, converted through MATERIAL's implicit operator. It is
						// null when no material is referenced.
						return (BomExpandBackView.MATERIAL)(DynamicObject)MaterialIdProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty MaterialIdProperty = BomExpandSourceType.RegisterComplexProperty("MaterialId", BomExpandBackView.MATERIALType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 物料编码（MaterialIdProperty的值是一个复杂类型，使用下面对应的这个int64数据类型的属性才能进行物料编码的写操作）
            /// <remarks>仅仅使用在插入与修改时</remarks>
			/// </summary>

			public Int64 MaterialId_Id
			{
				get
				{
					return (Int64)MaterialId_IdProperty.GetValue(base.DataEntity);
				}
				set
				{
					SetValue(MaterialId_IdProperty, "FMaterialId", base.DataEntity, value);
				}
			}

			/// <summary>
			/// Column FMATERIALID holds the source material key written through the setter above.
			/// </summary>
			public static readonly DynamicProperty MaterialId_IdProperty = BomExpandSourceType.RegisterSimpleProperty("MaterialId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FMATERIALID"});

		}


		/// <summary>
		/// BOM version reference view exposing only a read-only Id.
		/// </summary>
		public class ENG_BOM : NameNumberMasterIdView
		{
			public ENG_BOM(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.ENG_BOM(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.ENG_BOM (obj); }

			/// <summary>
			/// BOM版本ID
			/// </summary>

			public Int64 Id
			{
				get
				{
					return (Int64)IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Id maps to FID, the same alias used by BD_AuxPty_Select.Id on a different table.
			/// </summary>
			public static readonly DynamicProperty IdProperty = ENG_BOMType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});

		}


		/// <summary>
		/// Material reference view with an Id, a using organization and two nested collections. All
		/// of its members are read-only.
		/// </summary>
		public class MATERIAL : NameNumberMasterIdView
		{
			public MATERIAL(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.MATERIAL(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.MATERIAL (obj); }

			/// <summary>
			/// 物料ID
			/// </summary>

			public Int64 Id
			{
				get
				{
					return (Int64)IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Id maps to FMATERIALID and is one of the primary-flagged Id registrations.
			/// </summary>
			public static readonly DynamicProperty IdProperty = MATERIALType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FMATERIALID"});


			/// <summary>
			/// 辅助属性详细信息
			/// </summary>

			public DynamicObjectViewCollection<BomExpandBackView.MaterialAuxPty> MaterialAuxPtyList
			{
				get
				{
					// Uses a plain DynamicObjectViewCollection with no Model or entry key, because
					// MATERIAL has only the single-object constructor. The wrapper is cached after
					// the first read, like the head's lists.
					_MaterialAuxPtyList = _MaterialAuxPtyList ?? new DynamicObjectViewCollection<BomExpandBackView.MaterialAuxPty>((DynamicObjectCollection)MaterialAuxPtyListProperty.GetValue(base.DataEntity));
					return _MaterialAuxPtyList;
				}
			}

			/// <summary>
			/// Unlike the head's collection registrations, this one is called without the trailing
			/// null argument.
			/// </summary>
			public static readonly DynamicProperty MaterialAuxPtyListProperty = MATERIALType.RegisterCollectionProperty("MaterialAuxPty", MaterialAuxPtyType);
			private DynamicObjectViewCollection<BomExpandBackView.MaterialAuxPty> _MaterialAuxPtyList;

			/// <summary>
			/// 库存
			/// </summary>

			public DynamicObjectViewCollection<BomExpandBackView.MaterialStock> MaterialStockList
			{
				get
				{
					// Same lazy, cached wrapping for the stock rows.
					_MaterialStockList = _MaterialStockList ?? new DynamicObjectViewCollection<BomExpandBackView.MaterialStock>((DynamicObjectCollection)MaterialStockListProperty.GetValue(base.DataEntity));
					return _MaterialStockList;
				}
			}

			public static readonly DynamicProperty MaterialStockListProperty = MATERIALType.RegisterCollectionProperty("MaterialStock", MaterialStockType);
			private DynamicObjectViewCollection<BomExpandBackView.MaterialStock> _MaterialStockList;

			/// <summary>
			/// 使用组织
			/// </summary>

			public BomExpandBackView.ORG_Organizations UseOrgId
			{
					get
					{
						// Using organization, converted through ORG_Organizations' implicit
						// operator.
						return (BomExpandBackView.ORG_Organizations)(DynamicObject)UseOrgIdProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty UseOrgIdProperty = MATERIALType.RegisterComplexProperty("UseOrgId", BomExpandBackView.ORG_OrganizationsType,false,new DbIgnoreAttribute());

			/// <summary>
			/// 使用组织ID
			/// </summary>

			public Int64 UseOrgId_Id
			{
				get
				{
					return (Int64)UseOrgId_IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Read-only key of the using organization, stored as FUSEORGID.
			/// </summary>
			public static readonly DynamicProperty UseOrgId_IdProperty = MATERIALType.RegisterSimpleProperty("UseOrgId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FUSEORGID"});

		}


		/// <summary>
		/// Row view for the material's auxiliary-property settings. All of its members are
		/// read-only.
		/// </summary>
		public class MaterialAuxPty : IdView
		{
			public MaterialAuxPty(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.MaterialAuxPty(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.MaterialAuxPty (obj); }

			/// <summary>
			/// 辅助属性
			/// </summary>

			public BomExpandBackView.BD_AuxPty_Select AuxPropertyId
			{
					get
					{
						// Converted through BD_AuxPty_Select's implicit operator. It is null when
						// unset.
						return (BomExpandBackView.BD_AuxPty_Select)(DynamicObject)AuxPropertyIdProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty AuxPropertyIdProperty = MaterialAuxPtyType.RegisterComplexProperty("AuxPropertyId", BomExpandBackView.BD_AuxPty_SelectType,false,new DbIgnoreAttribute());


			/// <summary>
			/// 辅助属性ID
			/// </summary>

			public Int64 AuxPropertyId_Id
			{
				get
				{
					return (Int64)AuxPropertyId_IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Read-only key of the auxiliary property, aliased FAUXPROPERTYID.
			/// </summary>
			public static readonly DynamicProperty AuxPropertyId_IdProperty = MaterialAuxPtyType.RegisterSimpleProperty("AuxPropertyId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FAUXPROPERTYID"});


			/// <summary>
			/// 辅助属性控制
			/// </summary>

			public Boolean IsComControl
			{
				get
				{
					return (Boolean)IsComControlProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// A Boolean with a fixed-length string DbType, like every other Boolean registered in
			/// this file.
			/// </summary>
			public static readonly DynamicProperty IsComControlProperty = MaterialAuxPtyType.RegisterSimpleProperty("IsComControl", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FISCOMCONTROL", DbType = System.Data.DbType.StringFixedLength});


			/// <summary>
			/// 辅助属性启用
			/// </summary>

			public Boolean IsEnable1
			{
				get
				{
					return (Boolean)IsEnable1Property.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// The property is named IsEnable1 but is registered under the alias FISENABLE.
			/// </summary>
			public static readonly DynamicProperty IsEnable1Property = MaterialAuxPtyType.RegisterSimpleProperty("IsEnable1", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FISENABLE", DbType = System.Data.DbType.StringFixedLength});

		}


		/// <summary>
		/// Row view for the material's stock settings, with read-only members.
		/// </summary>
		public class MaterialStock : IdView
		{
			public MaterialStock(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.MaterialStock(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.MaterialStock (obj); }

			/// <summary>
			/// 允许分批
			/// </summary>

			public Boolean IsExpParToFlot
			{
				get
				{
					return (Boolean)IsExpParToFlotProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Another Boolean stored with a fixed-length string DbType, under alias
			/// FISEXPPARTOFLOT.
			/// </summary>
			public static readonly DynamicProperty IsExpParToFlotProperty = MaterialStockType.RegisterSimpleProperty("IsExpParToFlot", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FISEXPPARTOFLOT", DbType = System.Data.DbType.StringFixedLength});


			/// <summary>
			/// 库存单位
			/// </summary>

			public BomExpandBackView.BD_UNIT StoreUnitID
			{
					get
					{
						// Stock unit, converted through BD_UNIT's implicit operator rather than
						// UNIT's.
						return (BomExpandBackView.BD_UNIT)(DynamicObject)StoreUnitIDProperty.GetValue(base.DataEntity);
					}
			}

			public static readonly DynamicProperty StoreUnitIDProperty = MaterialStockType.RegisterComplexProperty("StoreUnitID", BomExpandBackView.BD_UNITType,false,new DbIgnoreAttribute());


			/// <summary>
			/// 库存单位ID
			/// </summary>

			public Int64 StoreUnitID_Id
			{
				get
				{
					return (Int64)StoreUnitID_IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Read-only key of the stock unit, aliased FSTOREUNITID.
			/// </summary>
			public static readonly DynamicProperty StoreUnitID_IdProperty = MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FSTOREUNITID"});

		}


		/// <summary>
		/// Organization reference view with only a read-only Id.
		/// </summary>
		public class ORG_Organizations : NameNumberView
		{
			public ORG_Organizations(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.ORG_Organizations(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.ORG_Organizations (obj); }

			/// <summary>
			/// 组织ID
			/// </summary>

			public Int64 Id
			{
				get
				{
					return (Int64)IdProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// Id maps to the mixed-case alias FOrgID.
			/// </summary>
			public static readonly DynamicProperty IdProperty = ORG_OrganizationsType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FOrgID"});

		}


		/// <summary>
		/// Unit reference view carrying precision, rounding and a conversion-rate collection.
		/// </summary>
		public class UNIT : NameNumberMasterIdView
		{
			public UNIT(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.UNIT(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.UNIT (obj); }

			/// <summary>
			/// 单位ID
			/// </summary>

			public Int64 Id
			{
				get
				{
					return (Int64)IdProperty.GetValue(base.DataEntity);
				}
			}

			public static readonly DynamicProperty IdProperty = UNITType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FUNITID"});


			/// <summary>
			/// 小数点精度
			/// </summary>

			public Int64 Precision
			{
				get
				{
					// Decimal precision held as an Int64. The view applies no rounding itself.
					return (Int64)PrecisionProperty.GetValue(base.DataEntity);
				}
			}

			public static readonly DynamicProperty PrecisionProperty = UNITType.RegisterSimpleProperty("Precision", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FPRECISION"});


			/// <summary>
			/// 数量舍入
			/// </summary>

			public String RoundType
			{
				get
				{
					// Rounding mode kept as a string and only read back here. Nothing in this view
					// acts on it.
					return (String)RoundTypeProperty.GetValue(base.DataEntity);
				}
			}

			public static readonly DynamicProperty RoundTypeProperty = UNITType.RegisterSimpleProperty("RoundType", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FROUNDTYPE"});


			/// <summary>
			/// 单位换算率
			/// </summary>

			public DynamicObjectViewCollection<BomExpandBackView.UNITCONVERTRATE> UNITCONVERTRATEList
			{
				get
				{
					// Conversion-rate rows wrapped on the first read and cached, with no Model,
					// like MATERIAL's collections.
					_UNITCONVERTRATEList = _UNITCONVERTRATEList ?? new DynamicObjectViewCollection<BomExpandBackView.UNITCONVERTRATE>((DynamicObjectCollection)UNITCONVERTRATEListProperty.GetValue(base.DataEntity));
					return _UNITCONVERTRATEList;
				}
			}

			public static readonly DynamicProperty UNITCONVERTRATEListProperty = UNITType.RegisterCollectionProperty("UNITCONVERTRATE", UNITCONVERTRATEType);
			private DynamicObjectViewCollection<BomExpandBackView.UNITCONVERTRATE> _UNITCONVERTRATEList;

		}


		/// <summary>
		/// Conversion-rate row that exposes only ConvertType. No rate values are registered on it
		/// here.
		/// </summary>
		public class UNITCONVERTRATE : IdView
		{
			public UNITCONVERTRATE(DynamicObject obj) : base(obj) { }
			public static implicit operator BomExpandBackView.UNITCONVERTRATE(DynamicObject obj) { return (obj==null) ? null : new BomExpandBackView.UNITCONVERTRATE (obj); }

			/// <summary>
			/// 换算类型
			/// </summary>

			public String ConvertType
			{
				get
				{
					return (String)ConvertTypeProperty.GetValue(base.DataEntity);
				}
			}

			/// <summary>
			/// ConvertType string registered under alias FCONVERTTYPE and read back as null when
			/// unset.
			/// </summary>
			public static readonly DynamicProperty ConvertTypeProperty = UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FCONVERTTYPE"});

		}

		#endregion
	}
}
