/*
 * When the current bill has a red/blue field, this operation replaces the open record with a fresh
 * new one. It first finds that field and stores its key in the shared key field, then offers to
 * save unsaved edits, and finally rebuilds the model as a new record. On the new record the
 * red/blue field is set to "0", quantity and amount editors stop showing red/blue colouring, and
 * every entry grid column is painted black. The view is then refreshed, retitled and marked
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 红、蓝字转换
	/// 单据详细页面上的红、蓝字转换
	/// </summary>
	public class BlueFont : AbstractDynamicFormOperation
	{
        /// <summary>
        /// Key of the first red/blue field found by ExecuteOperation; NewAction writes "0" into it,
        /// and it stays empty until a red/blue field is found.
        /// </summary>
        public string key = "";
        /// <summary>
        /// 获取新实例
        /// </summary>
        /// <returns>FormOperation</returns>
        public override IFormOperation GetNewInstance()
        {
            return new BlueFont();
        }

        /// <summary>
        /// 执行按钮功能
        /// </summary>
        /// <returns>功能执行结果</returns>
        protected override IOperationResult ExecuteOperation()
        {
            if (this.View is IBillView)
            {
                // Only the first RedBlueField in the field list is used; without one, nothing
                // happens at all.
                bool flag = false;
                List<Field> fieldList = this.View.BusinessInfo.GetFieldList();
                foreach (Field field in fieldList)
                {
                    if (field is RedBlueField)
                    {
                        flag = true;
                        key = field.Key;
                        break;
                    }
                }
                if (flag)
                {
                    Do2Bill();
                }
            }
            // Returns null on every path; all effects go through the view.
            return null;
        }
        /// <summary>
        /// 执行操作
        /// </summary>
        private void Do2Bill()
        {
            IFormOperation iFormOperation;
            iFormOperation = null;
            // If the form has no Save operation, iFormOperation stays null and the save prompt is
            // skipped even when data changed.
            this.View.TryGetFormOperation(FormOperationEnum.Save, out iFormOperation);
            // The message box answers through a callback, so this branch returns right away and
            // the new record is created later inside the callback.
            if (base.BillView.Model.DataChanged && iFormOperation != null)
            {
                //当前修改了单据内容,未保存,弹出提示框，用户选择，是否保存！
                this.View.ShowMessage(ResManager.LoadKDString("内容已经修改，是否先保存？", "002012030003265", SubSystemType.CrossApp, new object[0]), Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        // When the save fails, the callback falls through and the current bill
                        // stays open unchanged.
                        bool num = this.View.InvokeFormOperation(FormOperationEnum.Save);
                        if (num)
                        {
                            this.NewToBill();
                            return;
                        }
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        // Choosing No discards the edits and opens a new record with no primary
                        // key, skipping the FSaveAndNew check in NewToBill.
                        this.NewAction();
                        return;
                    }
                });
                return;
            }
            this.NewToBill();
        }
        /// <summary>
        /// 取消数量、金额字段的红蓝字显示，字段全部黑字
        /// </summary>
        private void SetColorByRedBlueField()
        {
            bool isRedBlueShow = false;
            JSONArray aryFont = new JSONArray();
            JSONObject jsonBackStyle = new JSONObject();

            List<Field> fieldList = this.View.BusinessInfo.GetFieldList();
            foreach (Field field in fieldList)
            {

                if (field is QtyField || field is AmountField)
                {
                    // Each quantity or amount field's decimal editor has red/blue display switched
                    // off.
                    DecimalFieldEditor control = this.View.GetFieldEditor<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.DecimalFieldEditor>(field.Key, -1);
                    control.IsRedBlue = isRedBlueShow;
                }
            }
            //字体颜色处理
            IEnumerable<EntryEntityAppearance> enumerable2 = (        
            from p in this.View.LayoutInfo.Appearances       
            where p is EntryEntityAppearance
            select p).Select((Appearance p) => (EntryEntityAppearance)p);
            foreach (EntryEntityAppearance controlAppearance in enumerable2)
            {
                // For each entry grid, red/blue colouring is turned off and each control in its
                // layout gets a black fore colour.
                EntryGrid control = this.View.GetControl(controlAppearance.Key) as EntryGrid;
                control.SetRedBlue(false);
                foreach (ControlAppearance cap in controlAppearance.Layoutinfo.Appearances)
                {
                    control.SetForecolor(cap.Key, "#000000", -1);
                }
            }

        }

        /// <summary>
        /// 执行新建
        /// </summary>
        private void NewToBill()
        {
            bool saveAndNew = false;
            if (this.View.Model.ParameterData != null)
            {
                // When FSaveAndNew is true, the current record's primary key becomes the pkValue
                // for the new record; otherwise null is passed.
                saveAndNew = Convert.ToBoolean(this.View.Model.ParameterData["FSaveAndNew"]);
            }
            if (saveAndNew)
            {
                this.NewAction(base.BillView.Model.GetPKValue());
                return;
            }
            this.NewAction(null);
        }
        /// <summary>
        /// 执行新建动作
        /// </summary>
        private void NewAction(object pkValue = null)
        {
            // Status and primary key are placed on the open parameter before the model data is
            // rebuilt.
            base.BillView.OpenParameter.Status = OperationStatus.ADDNEW;
            // 设置主键
            base.BillView.OpenParameter.PkValue = pkValue;
            // 加载新的模型数据
            base.BillView.CreateNewModelData();
            // This runs after CreateNewModelData so the fresh data does not replace the "0".
            // DataChanged is cleared last so that this value and the refresh do not leave the bill
            // flagged as modified.
            this.View.Model.SetValue(key, "0");
            //取消数量、金额字段的红蓝字显示，字段全部黑字
            SetColorByRedBlueField();
            // 界面刷新
            base.BillView.UpdateView();
            // 设置标题
            this.SetFormTitle(base.FormOperation.OperationName);
            // 设置界面数据为未修改状态
            base.BillView.Model.DataChanged = false;
        }
    }
}
