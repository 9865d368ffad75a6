/*
 * Wraps a record as a BillHead view on NameNumberMasterIdView, adding a long Id registered on
 * MaterialView.BillHeadType and bound to FID.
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
        /// 供应商、客户、部门共用基类
        /// </summary>
        public class BillHead: NameNumberMasterIdView
        {
            #region 属性
            /// <summary>
            /// Lets any DynamicObject convert implicitly to BillHead; null converts to null without
            /// creating a view.
            /// </summary>
            public static implicit operator BillHead(DynamicObject obj)
            {
                if (obj != null) return new BillHead(obj);
                else return null;
            }

            public BillHead(DynamicObject obj): base(obj){}

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.BillHeadType.RegisterSimpleProperty( "Id", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute(
                             true
                         ) {
                            // The true argument and FID alias match the key registrations of the
                            // buyer, planner and tax-rate views, but this one sits on
                            // MaterialView.BillHeadType.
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
                    // Unboxes the stored key; a null or non-long value throws.
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
            }

            #endregion
        }
    }
}
