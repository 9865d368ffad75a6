/*
 * Maps one pass-round route to the t_WF_PassRoundEntry table and forms the middle level of the
 * pass-round record. It is the element type of PassRound.Routes and owns a Messages collection of
 * PassRoundMessage entries. The static fields build the type and register its columns, and the
 * instance properties read and write through those registrations on the wrapped DynamicObject.
 * Each route holds a sender id, a receiver id, a creation time and a source route id.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
	[DataEntityType]
	[Serializable]
	public class PassRoundRoute : DynamicObjectView
	{
		/// <summary>
		/// Has to come before the property fields below, because they register against it in
		/// declaration order.
		/// </summary>
		public static readonly DynamicObjectType PassRoundRouteType = new DynamicObjectType("PassRoundRoute", null, null, DataEntityTypeFlag.None, new object[]
		{
			new DataEntityTypeAttribute
			{
				Alias = "t_WF_PassRoundEntry"
			}
		});

		/// <summary>
		/// FRouteId is the primary-key column, marked by SimplePropertyAttribute(true) together
		/// with PrimaryKey.
		/// </summary>
		public static readonly DynamicProperty IdProperty = PassRoundRoute.PassRoundRouteType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute(true)
			{
				Alias = "FRouteId",
				PrimaryKey = true
			}
		});

		public static readonly DynamicProperty SrcRouteIdProperty = PassRoundRoute.PassRoundRouteType.RegisterSimpleProperty("SrcRouteId", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FSrcRouteId"
			}
		});

		/// <summary>
		/// SenderId and ReceiverId are registered as long. Their getters unbox directly, so a null
		/// read from either column throws instead of giving zero.
		/// </summary>
		public static readonly DynamicProperty SenderIdProperty = PassRoundRoute.PassRoundRouteType.RegisterSimpleProperty("SenderId", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FSenderId"
			}
		});

		public static readonly DynamicProperty ReceiverIdProperty = PassRoundRoute.PassRoundRouteType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FReceiverId"
			}
		});

		public static readonly DynamicProperty CreateTimeProperty = PassRoundRoute.PassRoundRouteType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FCreateTime"
			}
		});

		/// <summary>
		/// Referencing PassRoundMessage.PassRoundMessageType runs that class's static setup before
		/// this collection is registered.
		/// </summary>
		public static readonly DynamicProperty MessagesProperty = PassRoundRoute.PassRoundRouteType.RegisterCollectionProperty("Messages", PassRoundMessage.PassRoundMessageType, null, new object[0]);

		[SimpleProperty]
		public string Id
		{
			get
			{
				return (string)PassRoundRoute.IdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundRoute.IdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string SrcRouteId
		{
			get
			{
				return (string)PassRoundRoute.SrcRouteIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundRoute.SrcRouteIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long SenderId
		{
			get
			{
				return (long)PassRoundRoute.SenderIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundRoute.SenderIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long ReceiverId
		{
			get
			{
				return (long)PassRoundRoute.ReceiverIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundRoute.ReceiverIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public DateTime CreateTime
		{
			get
			{
				return (DateTime)PassRoundRoute.CreateTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundRoute.CreateTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Has no setter, so callers add or remove messages in the returned collection. The as-cast
		/// gives null if the stored value has another type.
		/// </summary>
		public DynamicObjectCollection Messages
		{
			get
			{
				return PassRoundRoute.MessagesProperty.GetValue(base.DataEntity) as DynamicObjectCollection;
			}
		}

		/// <summary>
		/// Creates an empty entity of PassRoundRouteType for the view to wrap.
		/// </summary>
		public PassRoundRoute() : this(new DynamicObject(PassRoundRoute.PassRoundRouteType))
		{
		}

		public PassRoundRoute(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// Wraps a DynamicObject as a route; each conversion makes a new wrapper.
		/// </summary>
		public static implicit operator PassRoundRoute(DynamicObject obj)
		{
			return new PassRoundRoute(obj);
		}
	}
}
