/*
 * Wraps a buyer record held in a DynamicObject as a typed view on NameNumberMasterIdView. Its only
 * added member is a long Id read from the FID field. The static IdProperty registers that field on
 * MaterialView.BD_BUYERType once, when the class is first initialized, and the getter reads its
 * value through it.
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
        /// 采购员
        /// </summary>
        public class BD_BUYER: NameNumberMasterIdView
        {
            #region 属性
            /// <summary>
            /// Lets a DynamicObject be assigned straight to a BD_BUYER; a null object yields null
            /// instead of a view wrapping nothing.
            /// </summary>
            public static implicit operator BD_BUYER(DynamicObject obj)
            {
                if (obj != null) return new BD_BUYER(obj);
                else return null;
            }

            public BD_BUYER(DynamicObject obj): base(obj){}

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.BD_BUYERType.RegisterSimpleProperty( "Id", typeof(long), null, false,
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
                    // The unboxing cast needs GetValue to return a boxed long; a null or a boxed
                    // int throws instead of giving 0.
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
            }

            #endregion
        }
    }
}
