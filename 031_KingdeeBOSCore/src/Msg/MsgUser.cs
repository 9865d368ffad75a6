/*
 * Presents a user entity as a message member, exposing its name plus the id inherited from IdView.
 * Its entity type extends the IdView base type with one Name field.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Msg
{
	[Serializable]
	public class MsgUser : IdView, IMsgUser, IMsgMember
	{
		public static readonly DynamicObjectType UserType;

		public static readonly DynamicProperty NameProperty;

		public string Name => (string)(object)NameProperty.GetValue((object)base.DataEntity);

		/// <summary>
		/// Explicit interface members give IMsgMember the id as a string and the same name the
		/// class exposes.
		/// </summary>
		string IMsgMember.Id => Id.ToString();

		string IMsgMember.Name => Name;

		public MsgUser(DynamicObject obj)
			: base(obj)
		{
		}

		public static implicit operator MsgUser(DynamicObject obj)
		{
			// A null entity converts to a null user rather than to a wrapper around nothing.
			if (obj == null)
			{
				return null;
			}
			return new MsgUser(obj);
		}

		static MsgUser()
		{
			// Built on IdView.IdViewType, so the inherited id properties stay part of the user
			// type.
			UserType = new DynamicObjectType("User", IdView.IdViewType, (Type)null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[1]
			{
				new DataEntityTypeAttribute
				{
					Alias = "T_SEC_user"
				}
			});
			NameProperty = UserType.RegisterSimpleProperty("Name", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FNAME"
			});
		}
	}
}
