/*
 * Shows a grid of check results passed in by the calling form and opens a detail form for the row
 * the user clicks. AfterBindData reads the "CheckResult" open parameter into _checkResult, whether
 * it arrives as a list or as a single result. It then sets whether the settle-org column is
 * visible and calls LoadData, which adds one grid row per detail key of each result, with a
 * running Seq. EntryButtonCellClick records the clicked row's ItemType and uses the row's Seq to
 * find the result that produced the row. ShowCheckResultDetail then opens the detail form with
 * that result and the recorded item type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Object.ARAP;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 检查结果分析
    /// </summary>
    [Description("检查结果分析")]
    public class CheckResultEdit : AbstractDynamicFormPlugIn
    {
        private const string FLINK = "FLink";
        /// <summary>
        /// Item type of the last clicked row. EntryButtonCellClick sets it just before
        /// ShowCheckResultDetail reads it.
        /// </summary>
        private int _itemType;
        /// <summary>
        /// Results behind the grid, kept in the order LoadData turned them into rows.
        /// EntryButtonCellClick relies on that same order to map a Seq back to its result.
        /// </summary>
        private List<CheckResult> _checkResult;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            LoggerWithContext.Info(Context, "APCLOSE", ResManager.LoadKDString("开始进入加载界面", "003192000038790", SubSystemType.FIN));


            // The caller may pass a whole list or one result. A single result is wrapped below, so
            // the rest of the form only handles a list.
            if (View.OpenParameter.GetCustomParameter("CheckResult") is List<CheckResult>)//如果是多条结束卡数据
            {
                _checkResult = View.OpenParameter.GetCustomParameter("CheckResult") as List<CheckResult>;

                LoggerWithContext.Info(Context, "APCLOSE", ResManager.LoadKDString("界面传过来的数据不为空", "003192000038788", SubSystemType.FIN));
            }
            else//如果是单条结束卡数据
            {
                _checkResult = new List<CheckResult>() { View.OpenParameter.GetCustomParameter("CheckResult") as CheckResult };

                LoggerWithContext.Info(Context, "APCLOSE", ResManager.LoadKDString("界面传过来的数据为空", "003192000038789", SubSystemType.FIN));
            }

            //获取组织核算选项并根据勾选情况设置列可见
            {
                bool settleOrgIsVisible = false;
                // If the parameter is missing, the column stays hidden. Otherwise
                // Convert.ToBoolean accepts either a bool or a string such as "true".
                if (View.OpenParameter.GetCustomParameter("settleOrgIsVisible") != null)
                {
                    settleOrgIsVisible = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("settleOrgIsVisible"));
                }

                View.GetControl("FSettleOrgName").Visible = settleOrgIsVisible;
                // This must run after _checkResult is assigned above, because LoadData builds the
                // rows from it.
                LoadData();
            }
        }

        /// <summary>
        /// 点击列表查看的事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, FLINK))
            {
                var entity = View.BusinessInfo.GetEntity("FEntity");
                var entityObj = View.Model.GetEntityDataObject(entity, e.Row);
                if (entityObj == null) return;
                // Stored in the field so ShowCheckResultDetail can pass it on to the detail form.
                _itemType = Convert.ToInt32(entityObj["ItemType"]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_checkResult) && _checkResult.Count > 0)
                {
                    // Seq is numbered from 1 across all rows and each result adds one row per
                    // detail key, so the rows of each result are skipped until Seq falls inside one.
                    var rowSeq = Convert.ToInt32(entityObj["Seq"]);
                    foreach (var item in _checkResult)
                    {
                        // Example: results with 3 and 2 detail keys give rows 1–3 and 4–5. For Seq
                        // 5, the first result fails (5 > 3) and Seq drops to 2. The second result
                        // then matches (2 <= 2).
                        var rowCount = item.CheckResultDetail.Keys.Count;
                        if (rowSeq <= rowCount)
                        {
                            ShowCheckResultDetail(item);
                            break;
                        }
                        rowSeq -= rowCount;
                    }
                }
            }
        }

        /// <summary>
        /// 加载检查类型和点击列表查看的检查结果详情
        /// </summary>
        private void LoadData()
        {
            var entity = View.BusinessInfo.GetEntity("FEntity");
            var dynamicObjectType = entity.DynamicObjectType;
            var entryActualDateCol = View.Model.GetEntityDataObject(entity);
            // Clears any existing rows first, so binding again does not add duplicate rows.
            entryActualDateCol.Clear();
            // The counter runs across all results, not per result, which matches the subtraction
            // walk in EntryButtonCellClick.
            var seq = 0;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_checkResult))
            {
                return;
            }

            foreach (var item in _checkResult)//显示检查项目
            {
                foreach (var key in item.CheckResultDetail.Keys)
                {
                    var entityObj = dynamicObjectType.CreateInstance() as DynamicObject;

                    entityObj["Seq"] = ++seq;//序号
                    entityObj["ItemName"] = item._itemTypeNames[key];//项目名
                    entityObj["ItemType"] = key;
                    entityObj["Link"] = ResManager.LoadKDString("查看明细", "003173000015087", SubSystemType.FIN);
                    entityObj["SettleOrgName"] = item.settleOrgName;
                    entryActualDateCol.Add(entityObj);
                }
            }
            // Rows were added straight to the data collection, so the grid has to be refreshed to
            // show them.
            View.UpdateView(entity.Key);
        }


        /// <summary>
        /// 打开详情页
        /// </summary> 
        private void ShowCheckResultDetail(CheckResult checkResult)
        {
            var commonHeadFormShowParameter = new DynamicFormShowParameter
            {
                FormId = "CheckResultDetail",
                ParentPageId = View.PageId,
            };
            // The detail form receives both the whole result and the clicked item type.
            commonHeadFormShowParameter.CustomComplexParams.Add("ItemType", _itemType);
            commonHeadFormShowParameter.CustomComplexParams.Add("CheckResult", checkResult);
            View.ShowForm(commonHeadFormShowParameter);
        }
    }
}
