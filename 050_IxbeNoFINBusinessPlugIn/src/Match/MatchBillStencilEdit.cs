/*
 * After a bill's data is bound, this walks each row of the FEntity entry and fills any row whose
 * FOTHERCONTACTUNIT is null or blank with the Name of that row's FCONTACTUNIT object. Rows with a
 * non-blank value, or with no contact unit, stay as they are.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// 核销单据模版
    /// </summary>
    [Description("核销单据模版")]
    public class MatchBillStencilEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 数据绑定后执行
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            //获取分录实体对象
            var entity = Model.BillBusinessInfo.GetEntity("FEntity");
            //获取分录
            DynamicObjectCollection entitys = Model.GetEntityDataObject(entity);
            // Model.GetValue and SetValue address entry rows by position, so this counter pairs
            // each row with its index.
            int index = 0;

            foreach (DynamicObject dynamicObject in entitys)
            {
                // 获取 FOTHERCONTACTUNIT 的值
                var oc = Model.GetValue("FOTHERCONTACTUNIT", index);
                // 如果值为空或者是空白字符串
                if (oc == null || string.IsNullOrWhiteSpace(oc.ToString()))
                {
                    // 将 FCONTACTUNIT 的值赋给 FOTHERCONTACTUNIT
                    var cu = Model.GetValue("FCONTACTUNIT", index) as DynamicObject;
                    if (cu != null)
                    {
                        // The contact unit's name text is stored, not the unit object itself.
                        Model.SetValue("FOTHERCONTACTUNIT", cu["Name"].ToString(), index);
                    }

                }

                // The counter advances on every row, including skipped rows, so it stays in step
                // with the collection order.
                index++;
            }

        }
    }
}
