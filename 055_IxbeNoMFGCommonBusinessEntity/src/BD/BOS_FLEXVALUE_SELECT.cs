/*
 * Gives a typed view, based on NameNumberView, over a selectable flexible-property value row,
 * adding a long Id read from FEntryID instead of FID.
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
        public class BOS_FLEXVALUE_SELECT: NameNumberView
        {
            #region 属性
            /// <summary>
            /// Converts a DynamicObject into this view and returns null for null.
            /// </summary>
            public static implicit operator BOS_FLEXVALUE_SELECT(DynamicObject obj)
            {
                if (obj != null) return new BOS_FLEXVALUE_SELECT(obj);
                else return null;
            }

            public BOS_FLEXVALUE_SELECT(DynamicObject obj): base(obj){}

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.BOS_FLEXVALUE_SELECTType.RegisterSimpleProperty( "Id", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute(
                             true
                         ) {
                            // The key comes from FEntryID, registered on
                            // MaterialView.BOS_FLEXVALUE_SELECTType, whereas BOS_FLEXVALUE binds
                            // its Id to FID.
                            Alias = "FEntryID"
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
                    // Requires a boxed long from GetValue; anything else throws.
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
            }

            #endregion
        }
    }
}
