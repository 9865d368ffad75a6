/*
 * Wraps an operator-group row and exposes its Id as a read-only Int64. The Id descriptor is
 * registered on MaterialView.V_BD_OPERATORGROUPType with the alias FEntryId, and the getter reads
 * the value through that descriptor.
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
        public class V_BD_OPERATORGROUP : NameNumberMasterIdView
        {
            #region DynamicProperty Static Accessor
            
            /// <summary>
			/// Id
			/// </summary>
			public static readonly DynamicProperty IdProperty = MaterialView.V_BD_OPERATORGROUPType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true){Alias = "FEntryId"});
            
            #endregion
            #region Constructor
            
            public V_BD_OPERATORGROUP(DynamicObject obj)
            : base(obj)
            {
            }
            /// <summary>
            /// A null DynamicObject converts to null.
            /// </summary>
            public static implicit operator MaterialView.V_BD_OPERATORGROUP(DynamicObject obj)
            {
                return (obj == null) ? null : new MaterialView.V_BD_OPERATORGROUP(obj);
            }
            #endregion
            #region Property
            
            /// <summary>
			/// Id
			/// </summary>
			public Int64 Id
			{
				get
				{
					// The value is unboxed straight to Int64 with no conversion, so the stored
					// value must already be a boxed long.
					return (Int64)IdProperty.GetValue(this.DataEntity);
				}
			}
            #endregion
        }
	}
}
