/*
 * Wraps a user row from the material view and exposes its name and account as typed, read-only
 * strings. Two static descriptors are registered once on MaterialView.UserType with the aliases
 * FNAME and FUSERACCOUNT, and each getter reads its value from the wrapped DynamicObject through
 * the matching descriptor.
 */
using System;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Data;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    public partial class MaterialView
    {
        public class User : IdView
        {
            #region DynamicProperty Static Accessor
            
            /// <summary>
			/// 名称
			/// </summary>
			public static readonly DynamicProperty NameProperty = MaterialView.UserType.RegisterSimpleProperty("Name", typeof(String), null, false, new SimplePropertyAttribute{Alias = "FNAME"});
            
            /// <summary>
			/// 用户账号
			/// </summary>
			public static readonly DynamicProperty UserAccountProperty = MaterialView.UserType.RegisterSimpleProperty("UserAccount", typeof(String), null, false, new SimplePropertyAttribute{Alias = "FUSERACCOUNT"});
            
            #endregion
            #region Constructor
            
            public User(DynamicObject obj)
            : base(obj)
            {
            }
            /// <summary>
            /// Lets a DynamicObject be assigned wherever a User is expected; null converts to null,
            /// not to an empty wrapper.
            /// </summary>
            public static implicit operator MaterialView.User(DynamicObject obj)
            {
                return (obj == null) ? null : new MaterialView.User(obj);
            }
            #endregion
            #region Property
            
            /// <summary>
			/// 名称
			/// </summary>
			public string Name
			{
				get
				{
					// A null stored value comes back as null, because the cast does not default to
					// an empty string.
					return (String)NameProperty.GetValue(this.DataEntity);
				}
			}
            
            /// <summary>
			/// 用户账号
			/// </summary>
			public string UserAccount
			{
				get
				{
					return (String)UserAccountProperty.GetValue(this.DataEntity);
				}
			}
            #endregion
        }
	}
}
