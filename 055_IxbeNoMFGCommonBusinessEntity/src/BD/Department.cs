/*
 * Declares a department view on NameNumberMasterIdView with a long Id and a bool IsStock. Both are
 * read from DataEntity through static DynamicProperty fields. Unlike the other views here, the
 * class is partial and its two property fields carry no initializer in this declaration.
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
        /// 部门
        /// </summary>
        public partial class Department: NameNumberMasterIdView
        {
            #region 属性
            public static implicit operator Department(DynamicObject obj)
            {
                if (obj != null) return new Department(obj);
                else return null;
            }

            public Department(DynamicObject obj): base(obj){}

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty;
                    
            /// <summary>
            /// 主键
            /// </summary>
            public long Id
            {
                get
                {
                    // Depends on IdProperty having been assigned before Id is read, since its
                    // field declaration sets no value.
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 仓库
            /// </summary>
            public static readonly DynamicProperty IsStockProperty;
                
            /// <summary>
            /// 仓库
            /// </summary>
            public bool IsStock
            {
                get
                {
                    // Likewise needs IsStockProperty assigned first; the cast then requires a
                    // boxed bool.
                    return (bool)IsStockProperty.GetValue(this.DataEntity);
                }
            }

            #endregion
        }
    }
}
