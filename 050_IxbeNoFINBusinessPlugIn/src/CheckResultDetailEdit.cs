/*
 * Fills the FEntity grid of a check-result detail form from data passed in by the opener.
 * AfterBindData reads the ItemType and CheckResult custom parameters into fields. LoadData then
 * copies the detail entries selected by that item type into new grid rows.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Business.PlugIn
{
    [Description("检查结果明细")]
    public class CheckResultDetailEdit : AbstractDynamicFormPlugIn
    {
        private Core.Object.ARAP.CheckResult _checkResult;
        private int _itemType;
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            _itemType = Convert.ToInt32(this.View.OpenParameter.GetCustomParameter("ItemType"));
            _checkResult = this.View.OpenParameter.GetCustomParameter("CheckResult") as Core.Object.ARAP.CheckResult;

            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectType entityType = entity.DynamicObjectType;

            DynamicObjectCollection entityData = this.View.Model.GetEntityDataObject(entity);
            // Existing rows are cleared first so that binding again does not append duplicates;
            // Seq numbers the rows from 1.
            entityData.Clear();
            var list = _checkResult.CheckResultDetail[_itemType];
            var i = 0;
            foreach (var item in list)
            {
                DynamicObject viewEntryData = entityType.CreateInstance() as DynamicObject;
                viewEntryData["Seq"] = ++i;
                viewEntryData["BillType"] = item.BillType;
                viewEntryData["BillNo"] = item.BillNo;
                viewEntryData["BillId"] = item.BillId;
                viewEntryData["BillFormId"] = item.BillFormId;
                viewEntryData["Remark"] = item.Remark;
                entityData.Add(viewEntryData);
            }
            // The rows were added to the data collection directly, so the FEntity control is
            // refreshed to show them.
            this.View.UpdateView(entity.Key);
        }
    }
}
