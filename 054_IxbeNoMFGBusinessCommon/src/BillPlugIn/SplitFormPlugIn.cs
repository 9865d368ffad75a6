/*
 * Keeps the rows of FEntity adding up to FTotalQty. A value-change rule on FSplitQty, registered
 * at initialization, sums every row's SplitQty and, when the sum falls short of the total, appends
 * a row holding the remainder.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using System.Linq;
using System;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    /// <summary>
    /// 拆分表单的显示界面客户端插件
    /// </summary>
    [Description("拆分表单的显示界面客户端插件")]
    public class SplitFormPlugIn : Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The rule fires whenever FSplitQty changes in an FEntity row. The callback ignores
            // its arguments and rereads the whole entry.
            View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged, SplitQtyChange, "FSplitQty");

        }

        private void SplitQtyChange(DynamicObject dynamicObject, object rowObject)
        {
            #region 拆分数量合计小于总数量时，自动生成新的一行
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var totalQty = Convert.ToDecimal(View.Model.GetValue("FTotalQty"));
            var entityData = this.View.Model.GetEntityDataObject(entity);
            var sumSplitQty = entityData.Sum(o => Convert.ToDecimal(o["SplitQty"]));
            // For example, with a total of 100 and rows of 60 and 30, the sum is 90, so a new row
            // gets 10 and Seq 3. A sum equal to or above the total adds nothing.
            if (sumSplitQty < totalQty)
            {
                DynamicObject addRow = new DynamicObject(entity.DynamicObjectType);
                addRow["SplitQty"] = totalQty - sumSplitQty;
                addRow["Seq"] = entityData.Count + 1;
                View.Model.CreateNewEntryRow(entity, -1, addRow);
                View.UpdateView("FEntity");
            }
            #endregion
        }
    }
}
