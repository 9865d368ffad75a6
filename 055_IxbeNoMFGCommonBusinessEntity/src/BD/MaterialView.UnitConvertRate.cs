/*
 * Wraps a unit-conversion-rate row held in a DynamicObject so callers can read its ConvertType as
 * a typed string. The static descriptor is registered once on MaterialView.UNITCONVERTRATEType
 * with the column alias FCONVERTTYPE, and the getter reads the value from the wrapped entity
 * through that descriptor.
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
        public class UNITCONVERTRATE : IdView
        {
            #region DynamicProperty Static Accessor
            
            /// <summary>
			/// ConvertType
			/// </summary>
			public static readonly DynamicProperty ConvertTypeProperty = MaterialView.UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(String), null, false, new SimplePropertyAttribute{Alias = "FCONVERTTYPE"});
            
            #endregion
            #region Constructor
            
            public UNITCONVERTRATE(DynamicObject obj)
            : base(obj)
            {
            }
            /// <summary>
            /// Converting a null DynamicObject gives null rather than a wrapper around null.
            /// </summary>
            public static implicit operator MaterialView.UNITCONVERTRATE(DynamicObject obj)
            {
                return (obj == null) ? null : new MaterialView.UNITCONVERTRATE(obj);
            }
            #endregion
            #region Property
            
            /// <summary>
			/// ConvertType
			/// </summary>
			public string ConvertType
			{
				get
				{
					// The stored value is cast straight to string, so a null value stays null.
					return (String)ConvertTypeProperty.GetValue(this.DataEntity);
				}
			}
            #endregion
        }
	}
}
