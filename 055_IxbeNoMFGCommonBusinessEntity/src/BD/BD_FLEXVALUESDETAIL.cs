/*
 * Gives typed access to one flexible-property value record through IdView. Its OPCODE member is
 * the only one in these views that has a setter. The view can be built from a bare DynamicObject
 * or together with an IDynamicFormModel. OPCODE reads and writes FOPCODE on DataEntity directly.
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
        public class BD_FLEXVALUESDETAIL: IdView
        {
            #region 属性
            public static implicit operator BD_FLEXVALUESDETAIL(DynamicObject obj)
            {
                if (obj != null) return new BD_FLEXVALUESDETAIL(obj);
                else return null;
            }

            public BD_FLEXVALUESDETAIL(DynamicObject obj): base(obj){}

            /// <summary>
            /// Passes the form model to IdView along with the entity; the implicit conversion above
            /// uses only the one-argument constructor.
            /// </summary>
            public BD_FLEXVALUESDETAIL(IDynamicFormModel model, DynamicObject dataEntity): base(model, dataEntity){}

            /// <summary>
            /// 编码    
            /// </summary>
            public static readonly DynamicProperty OPCODEProperty = MaterialView.BD_FLEXVALUESDETAILType.RegisterSimpleProperty( "OPCODE", typeof(string), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            Alias = "FOPCODE"
                        }
                    }
                );
                    
            /// <summary>
            /// 编码
            /// </summary>
            public string OPCODE
            {
                get
                {
                    return (string)OPCODEProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes straight into DataEntity, so the new value is seen by any other view
                    // wrapping the same DynamicObject.
                    OPCODEProperty.SetValue(this.DataEntity, value);
                }
            }

            #endregion
        }
    }
}
