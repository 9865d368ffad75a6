/*
 * Backs the image-software selection dialog. A new data object is seeded with three image vendors,
 * each pairing a localized display name with the type name of its interaction plug-in. Choosing a
 * row, by the return button or by a double click, reads that row's FImageClass, hands it to the
 * parent window and closes the dialog.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心，系统参数，表单插件"), HotUpdate]
    public class SysParameterSelectImageClassEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // The rows go into the "Entity" collection of the new data object; if that property is
            // missing or is not a collection, no rows are added.
            var dyEntity = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            if (dyEntity == null)
            {
                return;
            }

            //初始化影像软件，第一次进入，load form，才触发
            var classList = new List<Tuple<string, string>>
            {
                new Tuple<string, string>(ResManager.LoadKDString("发票云", "00215573030032077",   Kingdee.BOS.Resource.SubSystemType.WF),
                      "Kingdee.BOS.Workflow.ImageCenter.FPY.ImageInteractPlugIn,Kingdee.BOS.Workflow.ImageCenter.FPY"),
                new Tuple<string, string>(ResManager.LoadKDString("国信", "00215573030032078",  Kingdee.BOS.Resource.SubSystemType.WF),
                      "Kingdee.BOS.Workflow.ImageCenter.GuoXin.ImageInteractPlugIn,Kingdee.BOS.Workflow.ImageCenter.GuoXin"),
                new Tuple<string, string>(ResManager.LoadKDString("道可维斯", "00215573030032079",   Kingdee.BOS.Resource.SubSystemType.WF),
                      "Kingdee.BOS.Workflow.ImageCenter.Docuvix.ImageInteractPlugIn,Kingdee.BOS.Workflow.ImageCenter.Docuvix")
            };
            // Rows are added in list order, so the first row shown is the first entry here.
            foreach (var item in classList)
            {
                // Each row is created from the collection's own item type, so it carries that
                // entity's properties before FName and FImageClass are set.
                var dr = dyEntity.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject;
                dr["FName"] = item.Item1;
                dr["FImageClass"] = item.Item2;
                dyEntity.Add(dr);
            }
        }

        private void ReturnData(int rowIndex)
        {
            // 替换界面会话中的数据实体
            Entity entity = Model.BusinessInfo.GetEntity("FEntity");//获取普通单据体
            Model.GetEntityDataObject(entity);
            // A null class value becomes an empty string, so the parent always receives a string.
            var fImageClass = ((Model.GetValue("FImageClass", rowIndex) ?? "").ToString());

            // The value is handed back before the dialog closes, so the parent's callback gets the
            // chosen type name.
            View.ReturnToParentWindow(fImageClass);
            View.Close();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbReturn"))
            {
                // 获取当前的最后一行焦点
                var treeGrid = View.GetControl<TreeEntryGrid>("FEntity");
                // With no selected row, FirstOrDefault yields 0, so the first row's value is
                // returned.
                var rowIndex = treeGrid.GetSelectedRows().FirstOrDefault();

                ReturnData(rowIndex);
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // Double-clicking a row returns it directly, without going through the toolbar button.
            ReturnData(e.Row);
        }
    }
}
