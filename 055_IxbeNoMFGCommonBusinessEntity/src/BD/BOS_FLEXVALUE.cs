/*
 * Wraps a flexible-property value record as a typed view that derives from NameNumberView rather
 * than NameNumberMasterIdView. It adds a long Id bound to FID through
 * MaterialView.BOS_FLEXVALUEType.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Util;
using System.Data;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    /// <summary>
    /// 属性类
    /// </summary>
    public partial class MaterialView
    {
        /// <summary>
        /// 辅助属性值
        /// </summary>
        public class BOS_FLEXVALUE: NameNumberView
        {
            #region 属性
            /// <summary>
            /// Null maps to null; any other DynamicObject is wrapped in a fresh BOS_FLEXVALUE.
            /// </summary>
            public static implicit operator BOS_FLEXVALUE(DynamicObject obj)
            {
                if (obj != null) return new BOS_FLEXVALUE(obj);
                else return null;
            }

            public BOS_FLEXVALUE(DynamicObject obj): base(obj){}

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.BOS_FLEXVALUEType.RegisterSimpleProperty( "Id", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute(
                             true
                         ) {
                            Alias = "FID"
                        }
                    }
                );
                    
            /// <summary>
            /// 主键
            /// </summary>
            public long Id
            {
                get
                {
                    // The unboxing cast needs a boxed long; a null or a value of another numeric
                    // type throws.
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
            }

            #endregion
        }
    }
}
