/*
 * Bill form plug-in for a workbench settings form whose entry grid "FEntity" lists check
 * conditions. After data binding it copies each row's stored condition into a display-text field
 * and redraws the grid. Pressing F7 on that text field opens a floating configuration form,
 * passing the row's condition and the header's system-preset flag, and writes any returned string
 * back into both fields of that row. Two entry toolbar buttons reorder rows by deleting the
 * current row and reinserting the same data object one position up or down.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using System;
using System.ComponentModel;
using System.Data;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    /// <summary>
    /// 工作台设置
    /// </summary>
    [Description("工作台设置表单插件")]
    public class WorkbenchSettingEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 绑定数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            this.ShowCheckconditionText();
        }

        /// <summary>
        /// 显示触发条件文本
        /// </summary>
        private void ShowCheckconditionText()
        {
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection collection = this.Model.GetEntityDataObject(entryEntity);
            // An empty grid gets no copying and no view refresh.
            if (collection.IsEmpty()) return;

            foreach (var item in collection)
            {
                // These keys are data-entity property names, not the field keys used with GetValue
                // and SetValue elsewhere in this class.
                item["CHECKCONDITIONTEXT"] = item["CHECKCONDITION"];
            }

            // Values were written straight onto the data objects rather than through SetValue, so
            // the entry is redrawn explicitly for the copied text to show.
            this.View.UpdateView("FEntity");  
        }

        /// <summary>
        /// F7打开前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Uppercased so the match does not depend on how the key is cased.
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FCHECKCONDITIONTEXT":
                    this.ShowPlugConfigForm(e.Row);
                    break;
            }
        }

        /// <summary>
        /// 点击工具栏事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            if (e.BarItemKey == "tbMoveUp")
            {
                int currRowIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                // The first row cannot move up, and an index of -1 is skipped too.
                if (currRowIndex > 0)
                {
                    Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
                    this.Model.GetEntityDataObject(entryEntity);
                    // The row object is captured before deletion so the same data is reinserted;
                    // for example, the row at index 3 is removed and recreated at index 2.
                    DynamicObject curRow = this.View.Model.GetEntityDataObject(entryEntity, currRowIndex); //当前行
                    this.View.Model.DeleteEntryRow("FEntity", currRowIndex);//移除当前行
                    this.View.Model.CreateNewEntryRow(entryEntity, currRowIndex - 1, curRow);//在上一行位置插入当前行
                }
            }
            else if (e.BarItemKey == "tbMoveDown")
            {
                int currRowIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
                DynamicObjectCollection entryRows = this.Model.GetEntityDataObject(entryEntity);
                // The last row cannot move down: with 5 rows, index 4 fails 4 < 4.
                if (currRowIndex < entryRows.Count - 1)
                {
                    DynamicObject currRow = this.View.Model.GetEntityDataObject(entryEntity, currRowIndex); // 当前行
                    this.View.Model.DeleteEntryRow("FEntity", currRowIndex);
                    // After removing index i, the old row i+1 shifts to i, so inserting at i+1
                    // places the moved row just below it.
                    this.View.Model.CreateNewEntryRow(entryEntity, currRowIndex + 1, currRow);
                }
            }
  
        }

        /// <summary>
        /// 显示函数配置页面
        /// </summary>
        /// <param name="row"></param>
        private void ShowPlugConfigForm(int row)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_WorkbenchCheckPlug";
            showParameter.ParentPageId = this.View.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            string checkCondition = Convert.ToString(this.View.Model.GetValue("FCheckCondition", row));
            // Read without a row index, so this is the header value, not a per-row one.
            bool systemPreset = Convert.ToBoolean(this.Model.GetValue("FSYSTEMPRESET"));
            showParameter.CustomParams.Add("CHECKCONDITION", checkCondition);
            showParameter.CustomParams.Add("SYSTEMPRESET", systemPreset.ToString());

            this.View.ShowForm(showParameter, result =>
           {
               // A null result, such as closing without returning data, leaves the row unchanged.
               if (result.ReturnData != null)
               {
                   string returnData = Convert.ToString(result.ReturnData);
                   this.View.Model.SetValue("FCheckCondition", returnData, row);
                   // Both fields get the same value, keeping the display text equal to the stored
                   // condition as the copy after binding does.
                   this.View.Model.SetValue("FCheckConditionText", returnData, row);
               }
           });

        }
        /// <summary>
        /// 打开表单前
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license check runs before the base open logic.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }
    }
}
