/*
 * Wraps a DynamicObject as a typed row aliased to T_WF_MapStateMqStore. The row is keyed by a long
 * Id and holds a creation date, a sender user id, a raw byte payload, a status and an ActInstId
 * string. The static constructor registers the shared type and property handles once, and the
 * accessors read and write the wrapped DataEntity through them. Status is kept as text in the
 * entity and converted to and from MapStateMqStatus on each access.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Assignment
{
	public class MapStateMqStore : DynamicObjectView
	{
		public static readonly DynamicObjectType MapStateMqStoreType;

		public static readonly DynamicProperty IdProperty;

		public static readonly DynamicProperty CREATEDATEProperty;

		public static readonly DynamicProperty SendUserIdProperty;

		public static readonly DynamicProperty MsgDataProperty;

		public static readonly DynamicProperty StatusProperty;

		public static readonly DynamicProperty ActInstIdProperty;

		public long Id
		{
			get
			{
				return (long)IdProperty.GetValue(base.DataEntity);
			}
			set
			{
				IdProperty.SetValue(base.DataEntity, value);
			}
		}

		public DateTime CREATEDATE
		{
			get
			{
				return (DateTime)CREATEDATEProperty.GetValue(base.DataEntity);
			}
			set
			{
				CREATEDATEProperty.SetValue(base.DataEntity, value);
			}
		}

		public long SendUserId
		{
			get
			{
				return (long)SendUserIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				SendUserIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// The reference cast passes a null payload through as null, unlike the value-type getters,
		/// which throw on null.
		/// </summary>
		public byte[] MsgData
		{
			get
			{
				return (byte[])MsgDataProperty.GetValue(base.DataEntity);
			}
			set
			{
				MsgDataProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// The setter writes the enum's integer value as text; for example, a member with value 2
		/// is stored as "2". The getter parses that text back with int.Parse, so non-integer text
		/// throws FormatException and a null value throws NullReferenceException. An integer with
		/// no matching enum member is still cast without error.
		/// </summary>
		public MapStateMqStatus Status
		{
			get
			{
				return (MapStateMqStatus)int.Parse(StatusProperty.GetValueFast(base.DataEntity).ToString());
			}
			set
			{
				StatusProperty.SetValueFast(base.DataEntity, ((int)value).ToString());
			}
		}

		public string ActInstId
		{
			get
			{
				return (string)ActInstIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ActInstIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Creates an empty entity of the shared type for a new row.
		/// </summary>
		public MapStateMqStore() : this(new DynamicObject(MapStateMqStoreType))
		{
		}

		public MapStateMqStore(DynamicObject obj) : base(obj)
		{
		}

		public static implicit operator MapStateMqStore(DynamicObject obj)
		{
			return new MapStateMqStore(obj);
		}

		static MapStateMqStore()
		{
			MapStateMqStoreType = new DynamicObjectType("MapStateMqStore", null, null, default(DataEntityTypeFlag), new object[]
			{
				new DataEntityTypeAttribute
				{
					Alias = "T_WF_MapStateMqStore"
				}
			});
			IdProperty = MapStateMqStoreType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute(true)
				{
					Alias = "FId",
					PrimaryKey = true
				}
			});
			CREATEDATEProperty = MapStateMqStoreType.RegisterSimpleProperty("CREATEDATE", typeof(DateTime), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCREATEDATE"
				}
			});
			SendUserIdProperty = MapStateMqStoreType.RegisterSimpleProperty("SendUserId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FSendUserId"
				}
			});
			MsgDataProperty = MapStateMqStoreType.RegisterSimpleProperty("MsgData", typeof(byte[]), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FMsgData"
				}
			});
			// Registered as string to match the text round trip done by the Status property.
			StatusProperty = MapStateMqStoreType.RegisterSimpleProperty("Status", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FStatus"
				}
			});
			ActInstIdProperty = MapStateMqStoreType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FActInstId"
				}
			});
		}
	}
}
