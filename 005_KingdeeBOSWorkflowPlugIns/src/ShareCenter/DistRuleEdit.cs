/*
 * Drives the edit form of a distribution rule bill whose condition entry grid stores each row's
 * condition in several fields (description, grid JSON, grid Python, extension, full text) and
 * shows a derived display text in the condition-edit field. That display text is rebuilt by
 * BuildConditionEditValue when data is bound and again after the condition dialog returns.
 * Selecting the condition-edit field opens that dialog, and its callback writes the results back
 * to the row index carried in the parameter. Entry toolbar buttons move the current condition row
 * up or down, and the receiver lookup is limited by the chosen share center.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ShareCenter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    /// <summary>
    /// 分配规则编辑
    /// </summary>
    public class DistRuleEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Replaced in OnInitialize by the localized text. It is shown for new rows and for rows
        /// whose full condition is blank.
        /// </summary>
        private string _noConditionDesc = "(none)";

        /// <summary>
        /// FObjectTypeId and FShareCenterId are read without a row index, so they are header
        /// fields. The condition keys are read and written per row of FEntityCondition.
        /// </summary>
        private const string Key_ConditionEntity = "FEntityCondition";
        private const string Key_ObjectType = "FObjectTypeId";
        private const string Key_ConditionEdit = "FConditionEdit";
        private const string Key_ConditionDesc = "FConditionDesc";
        private const string Key_ConditionGridJSON = "FConditionGridJSON";
        private const string Key_ConditionGridPython = "FConditionGridPython";
        private const string Key_ConditionExt = "FConditionExt";
        private const string Key_ConditionFull = "FConditionFull";
        private const string Key_ShareCenterId = "FShareCenterId";
        private const string Key_UserId = "FUserId";

        public override void OnInitialize(InitializeEventArgs e)
        {
            this._noConditionDesc = ResManager.LoadKDString("(无条件)", "002406000004042", Kingdee.BOS.Resource.SubSystemType.WF, new object[0]);
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Entity.Key, Key_ConditionEntity))
            {
                // A new row has no full condition yet, so this is the same text
                // BuildConditionEditValue would give it.
                this.Model.SetValue(Key_ConditionEdit, this._noConditionDesc, e.Row);
            }
        }

        public override void BeforeBindData(EventArgs e)
        {
            // The display text is derived from the stored description and full condition for every
            // row each time data is bound, not read back directly.
            int rowCount = this.Model.GetEntryRowCount(Key_ConditionEntity);
            for (int row = 0; row < rowCount; row++)
            {
                LocaleValue conditionDesc = this.Model.GetValue(Key_ConditionDesc, row) as LocaleValue;
                string conditionFull = this.Model.GetValue(Key_ConditionFull, row) as string;
                string conditionEdit = BuildConditionEditValue(conditionFull, conditionDesc);
                this.Model.SetValue(Key_ConditionEdit, conditionEdit, row);
            }

            // The tooltip says that rules with a smaller priority number run first.
            string toolTip = ResManager.LoadKDString("数字小的优先执行", "002406000004057", Kingdee.BOS.Resource.SubSystemType.WF, new object[0]);
            this.View.GetControl("FPriority").SetToolTip(toolTip);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            if (StringUtils.EqualsIgnoreCase(e.FieldKey, Key_ConditionEdit))
            {
                ShowConditionEditForm(e.Row);
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, Key_UserId))
            {
                // “接收人”添加过滤，只能看到共享中心参与组织对应的人员
                e.ListFilterParameter.Filter = BuildUserFilter();
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbUpCondition"))
            {
                MoveCondition(true);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbDownCondition"))
            {
                MoveCondition(false);
            }
        }

        #region 类内部方法

        private void ShowConditionEditForm(int row)
        {
            // The condition editor needs the related bill type, so editing stops with an error
            // until one is chosen. Index 0 of that object is passed as its id.
            DynamicObject objectTypeId = this.View.Model.GetValue(Key_ObjectType) as DynamicObject;
            if (objectTypeId == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("请先选择关联单据!", "002406030017578", Kingdee.BOS.Resource.SubSystemType.WF, new object[0]));
            }

            var param = new ConditionEditParameter();
            // The row index travels with the parameter so GetReturnConditon writes to the row that
            // was edited, not to the current row.
            param.RowIndex = row;
            param.SetInputParameter(
                Convert.ToString(objectTypeId[0]),
                false,
                this.View.Model.GetValue(Key_ConditionDesc, row) as LocaleValue,
                Convert.ToString(this.Model.GetValue(Key_ConditionGridJSON, row)),
                Convert.ToString(this.Model.GetValue(Key_ConditionExt, row)));

            // 分配规则不加入当前执行者
            param.AddCurrUserToVars = false;
            WorkflowPlugInHelper.ShowConditionEditForm(this.View, param, this.GetReturnConditon);
        }

        private void GetReturnConditon(ConditionEditParameter conditionReturn)
        {
            // All five stored condition fields are written before the display text is rebuilt from
            // the returned full condition and description.
            int row = conditionReturn.RowIndex;
            this.Model.SetValue(Key_ConditionDesc, conditionReturn.Description, row);
            this.Model.SetValue(Key_ConditionGridJSON, conditionReturn.GridToJson, row);
            this.Model.SetValue(Key_ConditionGridPython, conditionReturn.GridToPython, row);
            this.Model.SetValue(Key_ConditionExt, conditionReturn.ConditionExt, row);
            this.Model.SetValue(Key_ConditionFull, conditionReturn.ConditonFull, row);
            string conditionEdit = BuildConditionEditValue(conditionReturn.ConditonFull, conditionReturn.Description);
            this.Model.SetValue(Key_ConditionEdit, conditionEdit, row);
        }

        /// <summary>
        /// Swaps the current row with its neighbour and renumbers both. For example, with four rows
        /// and row 2 current, moving up gives changeIndex 1. The entry is removed and reinserted at
        /// 1, the row now at 2 gets seq 3 and the moved row gets seq 2. Moving up from the first
        /// row or down from the last returns without changes.
        /// </summary>
        private void MoveCondition(bool up)
        {
            Entity entity = this.View.BillBusinessInfo.GetEntity(Key_ConditionEntity);
            int entryIndex = this.Model.GetEntryCurrentRowIndex(Key_ConditionEntity);
            int changeIndex = entryIndex;
            DynamicObjectCollection collection = this.Model.GetEntityDataObject(entity);
            DynamicObject entry = collection[entryIndex];

            if (up)
            {
                if (entryIndex == 0)
                {
                    return;
                }

                changeIndex = entryIndex - 1;
            }
            else if (!up)
            {
                if (entryIndex == collection.Count - 1)
                {
                    return;
                }

                changeIndex = entryIndex + 1;
            }

            collection.Remove(entry);
            collection.Insert(changeIndex, entry);
            // The sequence is 1-based while indices are 0-based. Only the two swapped rows change
            // position, so only they are renumbered.
            entity.SeqDynamicProperty.SetValue(collection[entryIndex], entryIndex + 1);
            entity.SeqDynamicProperty.SetValue(collection[changeIndex], changeIndex + 1);

            // The grid is refreshed, and focus and the current row follow the moved entry, so a
            // second click keeps moving the same row.
            this.View.UpdateView(Key_ConditionEntity);
            var grid = this.View.GetControl<EntryGrid>(Key_ConditionEntity);
            grid.SetFocusRowIndex(changeIndex);
            this.Model.SetEntryCurrentRowIndex(Key_ConditionEntity, changeIndex);
        }

        /// <summary>
        /// A blank full condition always shows the no-condition text. Otherwise the description is
        /// used, or, when that is blank, the first 30 characters of the full condition. For
        /// example, a 50-character condition shows characters 0–29, and a 12-character one shows
        /// whole.
        /// </summary>
        private string BuildConditionEditValue(string conditionFull, LocaleValue conditionDesc)
        {
            string conditionEdit = string.Empty;
            if (string.IsNullOrWhiteSpace(conditionFull))
            {
                conditionEdit = this._noConditionDesc;
            }
            else
            {
                conditionEdit = conditionDesc.ToString();
                if (string.IsNullOrWhiteSpace(conditionEdit))
                {
                    conditionEdit = conditionFull.Substring(0, Math.Min(30, conditionFull.Length));
                }
            }

            return conditionEdit;
        }

        private string BuildUserFilter()
        {
            // Stays 0 when no share center is selected, so only the exclusion below applies.
            long orgId = 0;
            var obj = this.Model.GetValue(Key_ShareCenterId) as DynamicObject;
            if (obj != null)
            {
                orgId = Convert.ToInt64(obj[0]);
            }

            if (orgId == 0)
            {
                return "FUserId <> 16394";
            }

            // Limits receivers to users linked to the share center organization in t_sec_userorg
            // with FUSERTYPE 1, keeping the same user-id exclusion.
            return string.Format("FUserId in (select distinct fuserid from t_sec_userorg where forgid = {0} ) and FUserId <> 16394 and FUSERTYPE = 1", orgId);
        }
        #endregion
    }
}
