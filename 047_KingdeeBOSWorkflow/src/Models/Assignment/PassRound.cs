/*
 * Maps a pass-round record to the t_WF_PassRound table through the dynamic-object ORM. The static
 * fields create the entity type and register each property on it with its column alias. The
 * instance properties read and write through those registrations on the wrapped DynamicObject.
 * Routes holds PassRoundRoute children, and each route in turn holds PassRoundMessage entries,
 * which gives a three-level record.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
	[DataEntityType]
	[Serializable]
	public class PassRound : DynamicObjectView
	{
		/// <summary>
		/// Must stay above the property fields, because static initialisers run in textual order
		/// and every registration below targets this type.
		/// </summary>
		public static readonly DynamicObjectType PassRoundType = new DynamicObjectType("PassRound", null, null, DataEntityTypeFlag.None, new object[]
		{
			new DataEntityTypeAttribute
			{
				Alias = "t_WF_PassRound"
			}
		});

		/// <summary>
		/// SimplePropertyAttribute(true) together with PrimaryKey marks FPassRoundId as the key
		/// column. The other simple properties use the default constructor.
		/// </summary>
		public static readonly DynamicProperty IdProperty = PassRound.PassRoundType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute(true)
			{
				Alias = "FPassRoundId",
				PrimaryKey = true
			}
		});

		public static readonly DynamicProperty ApprovalItemIdProperty = PassRound.PassRoundType.RegisterSimpleProperty("ApprovalItemId", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FApprovalItemId"
			}
		});

		public static readonly DynamicProperty OriginatorIdProperty = PassRound.PassRoundType.RegisterSimpleProperty("OriginatorId", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FOriginatorId"
			}
		});

		public static readonly DynamicProperty CreateTimeProperty = PassRound.PassRoundType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FCreateTime"
			}
		});

		/// <summary>
		/// Referencing PassRoundRoute.PassRoundRouteType here runs that class's static setup first,
		/// so the child type already exists when the collection is registered.
		/// </summary>
		public static readonly DynamicProperty RoutesProperty = PassRound.PassRoundType.RegisterCollectionProperty("Routes", PassRoundRoute.PassRoundRouteType, null, new object[0]);

		[SimpleProperty]
		public string Id
		{
			get
			{
				return (string)PassRound.IdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRound.IdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string ApprovalItemId
		{
			get
			{
				return (string)PassRound.ApprovalItemIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRound.ApprovalItemIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long OriginatorId
		{
			get
			{
				// Unboxes straight to long, so a null value read from FOriginatorId throws rather
				// than yielding zero.
				return (long)PassRound.OriginatorIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRound.OriginatorIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public DateTime CreateTime
		{
			get
			{
				return (DateTime)PassRound.CreateTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRound.CreateTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Has no setter, so callers change the routes inside the returned collection. The as-cast
		/// yields null if the stored value is not a DynamicObjectCollection.
		/// </summary>
		public DynamicObjectCollection Routes
		{
			get
			{
				return PassRound.RoutesProperty.GetValue(base.DataEntity) as DynamicObjectCollection;
			}
		}

		/// <summary>
		/// Creates a fresh entity of PassRoundType for the view to wrap.
		/// </summary>
		public PassRound() : this(new DynamicObject(PassRound.PassRoundType))
		{
		}

		public PassRound(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// Lets a DynamicObject be used where a PassRound is expected. Each conversion makes a new
		/// wrapper around the given object.
		/// </summary>
		public static implicit operator PassRound(DynamicObject obj)
		{
			return new PassRound(obj);
		}
	}
}
