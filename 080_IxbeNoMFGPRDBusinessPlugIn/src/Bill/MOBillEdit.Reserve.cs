/*
 * Handles part of the production order entry grid: opening the reserve-creation form for chosen
 * rows, setting a requirement source value on rows, checking for audited operation planning
 * records, and deciding whether selected rows may be deleted. All entry work goes through the view
 * model's TreeEntity collection and the FTreeEntity grid selection. CreateReserve builds a list of
 * entry ids and hands it to the PRD_REQORDERRESERVE form. CheckEntryRowUsed blocks deletion when
 * another row in the same order references a selected row through SrcBillEntryId with CreateType
 * "7".
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单编辑插件维护
    /// </summary>
    public partial class MOBillEdit : BaseControlEdit
    {
        #region 创建预留

        #region 创建预留
        /// <summary>
        /// 创建预留
        /// </summary>
        /// <param name="e"></param>
        private void CreateReserve(BarItemClickEventArgs e)
        {
            // Reads the boolean IsEnableReserve from the MFG_PLNParam system profile for
            // organization 0, defaulting to false. When it is off, the click is cancelled before
            // the selection is examined.
            var isEnableReserve = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsEnableReserve", false);
            if (!isEnableReserve)
            {
                View.ShowErrMessage(ResManager.LoadKDString("计划管理参数未启用预留，无法使用预留创建", "015078000016467", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }

            var entityInfo = View.BusinessInfo.GetEntryEntity("FTreeEntity");

            var selRowIndeies = this.View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
            // A negative first index means no row is selected; this returns without a message and
            // without cancelling the click.
            if(selRowIndeies[0]<0)
            {
                return;
            }
            var selData = this.View.GetSelectedRowDatas(entityInfo.Key).ToList();
            // Rows with Id 0 have never been saved and are dropped. For example, selecting three
            // rows where one is newly added leaves two.
            var moEntryIds = selData.Where(w => w.GetDynamicValue<long>("Id") != 0).ToList();
            if (ListUtils.IsEmpty(moEntryIds))
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选的生产订单分录未保存过，请先保存", "015078000017203",SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            // Drops rows whose Status is "1", "6" or "7", and keeps only rows whose IsSuspend is
            // "0". If nothing is left, the error is shown and the click is cancelled.
            var moStatusEntryRows = moEntryIds.Where(w => w.GetDynamicValue<string>("Status") != "6" && w.GetDynamicValue<string>("Status") != "7" && w.GetDynamicValue<string>("Status") != "1" && w.GetDynamicValue<string>("IsSuspend") == "0").ToList();
            if (ListUtils.IsEmpty(moStatusEntryRows))
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选的生产订单分录是计划、结案、结算或挂起状态，不允许进行创建预留操作", "015078000016469",SubSystemType.PRD));
                e.Cancel = true;
                return;
            }

            List<long> moEntryIdList = new List<long>();
            // ProductType "1" rows contribute their own ids. ProductType "2" and "3" rows
            // contribute only their Group number, so their own ids are never passed on.
            var mainEntryRow = moStatusEntryRows.Where(w => w.GetDynamicValue<string>("ProductType") == "1").ToList();
            var subEntryRows = moStatusEntryRows.Where(w => w.GetDynamicValue<string>("ProductType") == "2" || w.GetDynamicValue<string>("ProductType") == "3").ToList();

            var groups = subEntryRows.Select(s => s.GetDynamicValue<int>("Group")).Distinct().ToList();
            var allMainEntryData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeEntity");
            // Searches the whole entry collection, not just the selection, for ProductType "1"
            // rows in those groups. These rows are not re-checked for status or saved Id. For
            // example, a selected type-2 row in group 3 brings in group 3's type-1 row even if
            // that row is unselected.
            var allMainRow = allMainEntryData.Where(w => w.GetDynamicValue<string>("ProductType") == "1" && groups.Contains(w.GetDynamicValue<int>("Group"))).ToList();

            var mainMoEntryIds = mainEntryRow.Select(s => s.GetDynamicValue<long>("Id")).ToList();
            moEntryIdList.AddRange(mainMoEntryIds);

            var allChilMoEntryIds = allMainRow.Select(s => s.GetDynamicValue<long>("Id")).ToList();
            moEntryIdList.AddRange(allChilMoEntryIds);

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showParameter.FormId = "PRD_REQORDERRESERVE";
            // Distinct removes an id that appears twice, as when a selected type-1 row is also
            // found through its group.
            showParameter.CustomComplexParams.Add("MOENTRYIDS", moEntryIdList.Distinct().ToList());
            showParameter.ParentPageId = View.PageId;

            this.View.ShowForm(showParameter);
        }
        #endregion

        #endregion

        #region 设置需求来源
        /// <summary>
        /// 设置需求来源
        /// </summary>
        private void SetReqSrc(List<DynamicObject> entryDatas)
        {
            foreach(var entryData in entryDatas)
            {
                var reqType = entryData.GetDynamicValue<string>("ReqType");
                if(reqType=="2")
                {
                    // The row's position in the passed list is used as the grid row index. The
                    // caller must therefore pass the entry collection in grid order.
                    var index = entryDatas.IndexOf(entryData);
                    // Sets FReqSrc to "5" only on rows whose ReqType is "2". Other rows keep their
                    // value.
                    this.View.Model.SetValue("FReqSrc", "5", index);
                }
            }
        }
        #endregion

        /// <summary>
        /// 根据生产订单id检查作业计划
        /// </summary>
        /// <param name="MoEntryId"></param>
        /// <returns></returns>
        private bool ValidateLowerOperPlaning(long MoEntryId)
        {
            bool result = true;
            string tableName = "SFC_OperationPlanning";
           
            // Looks for SFC_OperationPlanning records for this entry id whose FDOCUMENTSTATUS is
            // 'C'. The id is bound as an Int64 parameter rather than written into the filter text.
            var builderParam = new QueryBuilderParemeter
                                {
                                    FormId = tableName,
                                    SelectItems = SelectorItemInfo.CreateItems("FMOENTRYID"),
                                    FilterClauseWihtKey = $"FMOENTRYID = @FMOENTRYID and FDOCUMENTSTATUS = 'C'"
                                };
            List<SqlParam> paramList = new List<SqlParam>()
            {
                new SqlParam("@FMOENTRYID", KDDbType.Int64, MoEntryId)
            };
            var planingCol = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builderParam,paramList);
            // The method returns true when at least one matching record exists and false when none
            // do.
            if (ListUtils.IsEmpty(planingCol))
            {
                result = false;
            }

            return result;
        }

        #region 检测是否可删除的行
        /// <summary>
        /// 检查是否可以删除分录
        /// </summary>
        /// <returns></returns>
        public bool CheckEntryRowUsed()
        {
            List<long> entryIds = new List<long>();
            var selRowIndeies = this.View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
            // -1 in the first slot means nothing is selected. The user is told and deletion is
            // refused.
            if (selRowIndeies[0] == -1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("未选择任何子项明细分录！", "015078000018902", SubSystemType.PRD));
                return false;
            }
            DynamicObjectCollection entryData = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;

            if (!ListUtils.IsEmpty(selRowIndeies) && !ListUtils.IsEmpty(entryData))
            {
                // Sorts the index array in place. The filter below uses Contains, so the order
                // does not change which rows match.
                Array.Sort(selRowIndeies);

                // Keeps only selected rows that have been saved (Id > 0). Unsaved rows cannot be
                // referenced by other rows, so a selection made only of them may be deleted.
                entryIds = entryData
                    .Where(x => selRowIndeies.Contains(entryData.IndexOf(x)) && x.GetDynamicValue<long>("Id") > 0)
                    .Select(e => e.GetDynamicValue<long>("Id")).ToList();

                if (ListUtils.IsEmpty(entryIds))
                {
                    return true;
                }

                StringBuilder currrentRow = new StringBuilder();
                StringBuilder bySrcRow = new StringBuilder();
                foreach (var Id in entryIds)
                {
                    // Collects the Seq of every row that points back to this selected row through
                    // SrcBillEntryId with CreateType "7".
                    var useRows = entryData.Where(i => i.GetDynamicValue<long>("SrcBillEntryId") == Id
                    && i.GetDynamicValue<string>("CreateType") == "7")
                        .Select(i => i.GetDynamicValue<long>("Seq")).ToList();
                    if (!ListUtils.IsEmpty(useRows))
                    {
                        // The same " | " separator goes into both builders, so their groups stay
                        // aligned. For example, if seq 2 is referenced by seqs 5 and 6, and seq 3
                        // by seq 8, currrentRow becomes "2 | 3" and bySrcRow "5,6 | 8".
                        if (bySrcRow.Length != 0)
                        {
                            bySrcRow.Append(" | ");
                            currrentRow.Append(" | ");
                        }
                        bySrcRow.Append(string.Join<long>(",", useRows));
                        var currrentRows = entryData.Where(i => i.GetDynamicValue<long>("Id") == Id)
                                        .Select(i => i.GetDynamicValue<long>("Seq")).FirstOrDefault();
                        currrentRow.Append(currrentRows);
                    }
                }
                if (bySrcRow.Length != 0)
                {
                    // Shows the selected row numbers next to the rows that reference them, and
                    // refuses deletion.
                    this.View.ShowErrMessage(String.Format(ResManager.LoadKDString("当前选中第{0} 行是第{1} 行的源单数据，不允许删除", "015078000013072", SubSystemType.PRD), currrentRow.ToString(), bySrcRow));
                    return false;
                }

            }

            // Also returns true when the selection or the entry collection is empty, or when no
            // selected saved row is referenced.
            return true;
        }
        #endregion
    }
}
