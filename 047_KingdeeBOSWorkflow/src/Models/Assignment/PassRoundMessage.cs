/*
 * Maps one pass-round message link to the t_WF_PassRoundMsg table. It uses the same pattern as
 * PassRound: a static entity type, with properties registered against it under column aliases and
 * read or written on the wrapped DynamicObject. PassRoundRoute registers this type as the element
 * type of its Messages collection, so these records sit under a route. This view carries one value
 * outside the ORM mapping, ContentClob, which is held on the wrapper object itself.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
	[DataEntityType]
	[Serializable]
	public class PassRoundMessage : DynamicObjectView
	{
		/// <summary>
		/// Must be declared before the property fields, since each of them registers against this
		/// type while the static initialisers run in order.
		/// </summary>
		public static readonly DynamicObjectType PassRoundMessageType = new DynamicObjectType("PassRoundMessage", null, null, DataEntityTypeFlag.None, new object[]
		{
			new DataEntityTypeAttribute
			{
				Alias = "t_WF_PassRoundMsg"
			}
		});

		/// <summary>
		/// The key column is FLinkId. MessageId maps to the separate FMessageId column, so the two
		/// ids are distinct values.
		/// </summary>
		public static readonly DynamicProperty IdProperty = PassRoundMessage.PassRoundMessageType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute(true)
			{
				Alias = "FLinkId",
				PrimaryKey = true
			}
		});

		public static readonly DynamicProperty MessageIdProperty = PassRoundMessage.PassRoundMessageType.RegisterSimpleProperty("MessageId", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FMessageId"
			}
		});

		/// <summary>
		/// MsgType is stored as a plain string, and nothing in this view limits which values it may
		/// take.
		/// </summary>
		public static readonly DynamicProperty MsgTypeProperty = PassRoundMessage.PassRoundMessageType.RegisterSimpleProperty("MsgType", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FMsgType"
			}
		});

		public static readonly DynamicProperty CreateTimeProperty = PassRoundMessage.PassRoundMessageType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FCreateTime"
			}
		});

		public static readonly DynamicProperty TitleProperty = PassRoundMessage.PassRoundMessageType.RegisterSimpleProperty("Title", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FTitle"
			}
		});

		/// <summary>
		/// Content maps to the FContent column; ContentClob below is not connected to it.
		/// </summary>
		public static readonly DynamicProperty ContentProperty = PassRoundMessage.PassRoundMessageType.RegisterSimpleProperty("Content", typeof(string), null, false, new object[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FContent"
			}
		});

		/// <summary>
		/// An ordinary auto-property that is not registered on PassRoundMessageType, so its value
		/// lives only on this wrapper and is not part of the DynamicObject's data. A wrapper
		/// created by the implicit conversion starts with it null.
		/// </summary>
		public string ContentClob
		{
			get;
			set;
		}

		[SimpleProperty]
		public string Id
		{
			get
			{
				return (string)PassRoundMessage.IdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundMessage.IdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string MessageId
		{
			get
			{
				return (string)PassRoundMessage.MessageIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundMessage.MessageIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string MsgType
		{
			get
			{
				return (string)PassRoundMessage.MsgTypeProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundMessage.MsgTypeProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public DateTime CreateTime
		{
			get
			{
				// Unboxes directly, so a null in FCreateTime throws on read.
				return (DateTime)PassRoundMessage.CreateTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundMessage.CreateTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string Title
		{
			get
			{
				return (string)PassRoundMessage.TitleProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundMessage.TitleProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string Content
		{
			get
			{
				return (string)PassRoundMessage.ContentProperty.GetValue(base.DataEntity);
			}
			set
			{
				PassRoundMessage.ContentProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Creates a new entity of PassRoundMessageType for the view to wrap.
		/// </summary>
		public PassRoundMessage() : this(new DynamicObject(PassRoundMessage.PassRoundMessageType))
		{
		}

		public PassRoundMessage(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// Each conversion returns a new wrapper, so a ContentClob value set on one wrapper is not
		/// seen through another wrapper of the same object.
		/// </summary>
		public static implicit operator PassRoundMessage(DynamicObject obj)
		{
			return new PassRoundMessage(obj);
		}
	}
}
