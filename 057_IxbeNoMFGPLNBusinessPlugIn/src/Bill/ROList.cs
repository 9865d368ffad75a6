/*
 * Adds behaviour to a manufacturing list: it hides rows whose FIsClosed is 'D', and it answers
 * several toolbar buttons using the rows currently selected. BarItemClick sends each button key to
 * a helper. Batch edit opens a modal form. The two supply-demand report buttons share one method
 * and differ only by a detail flag. Another button opens a write-down record form. The plan
 * calculation button must pass a license check and a permission check before ShowMrpCalGuid builds
 * the wizard input. Each helper reads ListView.SelectedRowsInfo and stops with a message when
 * nothing usable is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;


using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;




using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;




using IxbeNo.Core.BD;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// RO列表插件
    /// </summary>
    [Description("RO列表插件")]
    public class ROList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// 查询和单据参数
        /// </summary>
        public const string CONST_PARM_TARGETEDITFORMID = "TargetFormId";

        /// <summary>
        /// The batch edit key is matched case-sensitively, while the other keys ignore case. Batch
        /// edit with no selection falls into the else branch, matches nothing there, and so does
        /// nothing.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.Equals("tbBatchEdit") && !ListUtils.IsEmpty(this.ListView.SelectedRowsInfo))
            {
                DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
                dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
                dynamicFormShowParameter.FormId = "PLN_BATCHROEDIT";
                // Hands the selection collection, the current sort string and the scheme's column
                // settings to PLN_BATCHROEDIT, so the form can work in the same order and layout
                // as the list.
                dynamicFormShowParameter.CustomComplexParams.Add("SelectedItems", this.ListView.SelectedRowsInfo);
                dynamicFormShowParameter.CustomComplexParams.Add("TargetFormId", this.ListView.BillBusinessInfo.GetForm().Id);
                dynamicFormShowParameter.CustomComplexParams.Add("StrSort", this.ListModel.FilterParameter.SortString);
                dynamicFormShowParameter.CustomComplexParams.Add("ListColumnSetting", this.ListModel.FilterParameter.SchemeEntity.ColumnSetting);
                // The callback refreshes the list whatever result the modal form returns, so edits
                // made there become visible.
                this.View.ShowForm(dynamicFormShowParameter, delegate (FormResult result) { this.ListView.Refresh(); });

            }
            else
            {
                if (e.BarItemKey.EqualsIgnoreCase("tbnMtrlSupplyDemandRpt"))
                {
                    ShowMtrlSupplyDemandRpt(false);
                }
                else if (e.BarItemKey.EqualsIgnoreCase("tbnMtrlSupplyDemandDetailRpt"))
                {
                    ShowMtrlSupplyDemandRpt(true);
                }
                else if (e.BarItemKey.EqualsIgnoreCase("tbWDRecord"))
                {
                    ShowROWriteDownRecord();
                }
            }

            #region MRP性能优化P3
            // Sits outside the if/else chain above, so this key is checked on every click. The
            // checks run in order: the query-only license first, then function permission. Either
            // failure cancels the click before any query runs.
            if (e.BarItemKey.EqualsIgnoreCase("tbMrpCalculate"))
            {
                if (MFGCommonUtil.IsOnlyQueryUser(Context))
                {
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “计划运算” 操作，请联系系统管理员！",
        "015098000016611", SubSystemType.MFG), Context.UserName));
                    e.Cancel = true;
                    return;
                }

                // Checks the given permission item on the PLN_MRPCALCWIZARD business object for
                // the current user.
                if (!PermissionServiceHelper.FuncPermissionAuth(Context, new BusinessObject() { Id = "PLN_MRPCALCWIZARD" }, "6e44119a58cb4a8e86f6c385e14a17ad").Passed)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("没有计划运算向导查询权限！", "015098000013207", Kingdee.BOS.Resource.SubSystemType.MFG));
                    return;
                }
                ShowMrpCalGuid(e);
            }
            #endregion
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            //未关闭
            string filter = string.Format($" FIsClosed<>'D' ");
            // The clause is joined with AND onto whatever filter the base class built, so no
            // search scheme can show rows whose FIsClosed is 'D' in this list.
            e.FilterString = StringUtils.JoinFilterString(e.FilterString, filter, "AND");
        }



        /// <summary>
        /// 显示运算向导
        /// </summary>
        /// <param name="e"></param>
        private void ShowMrpCalGuid(BarItemClickEventArgs e)
        {

            //检查是否选择行
            if (this.ListView.SelectedRowsInfo.Count == 0)
            {
                e.Cancel = true;
                this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一条数据进行计划运算操作！", "015098000013208", SubSystemType.MFG));
                return;
            }
            // Keys are converted to long and deduplicated. A key that is not numeric makes
            // Convert.ToInt64 throw.
            long[] fids = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => Convert.ToInt64(s)).Distinct().ToArray();
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter();
            paramenter.FormId = "PLN_REQUIREMENTORDER";
            paramenter.SelectItems = SelectorItemInfo.CreateItems("FId");
            // Keeps only the selected orders that meet the two conditions named in the error
            // message further down. Rows that fail are dropped without a word, unless none remain.
            paramenter.FilterClauseWihtKey = "FDocumentStatus='C' AND FIsClosed='A' ";
            // Fewer than 10 ids go inline in the SQL, for example ids 5, 7 and 9 give "AND FID IN
            // (5,7,9)". Ten or more are passed as a structured table parameter and joined on FID,
            // which keeps the SQL text short.
            if (fids.Count() < 10)
            {
                paramenter.FilterClauseWihtKey += $" AND FID IN ({string.Join(",", fids)}) ";
            }
            else
            {
                ExtJoinTableDescription join = new ExtJoinTableDescription();
                join.TableName = StringUtils.GetSqlWithCardinality(fids.Count(), "@PkIds");
                join.TableNameAs = "sp";
                join.FieldName = "FID";
                join.ScourceKey = "FID";
                paramenter.ExtJoinTables.Add(join);
                paramenter.SqlParams.Add(new SqlParam("@PkIds", KDDbType.Structured, fids));
            }
            DynamicObjectCollection queryRet = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramenter);
            // An empty result means no selected row qualified, so the click is cancelled and the
            // wizard does not open.
            if (ListUtils.IsEmpty(queryRet))
            {
                e.Cancel = true;
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择满足以下条件的组织间需求单进行计划运算：" +
                    "\r\n1、单据是审核状态。" +
                    "\r\n2、单据未关闭。",
                         "015098000016612", SubSystemType.MFG));
                return;
            }
            ShowMRPWizardOption option = new ShowMRPWizardOption();
            option.BillInfos = new List<OriBillInfo>();
            foreach (var item in queryRet)
            {
                OriBillInfo billInfo = new OriBillInfo();
                billInfo.FormID = "PLN_REQUIREMENTORDER";
                billInfo.InterID = Convert.ToString(item["FId"]);
                // EntryID "0" passes each order as a whole bill rather than as a single entry row.
                billInfo.EntryID = "0";
                option.BillInfos.Add(billInfo);
            }
            option.SceneKey = "PLN_REQUIREMENTORDER";


            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.ParentPageId = this.View.PageId;
            showParameter.FormId = "PLN_MRPCALCWIZARD";
            // The wizard reads its input from the session key FormInputParam, not from the show
            // parameter. The key must be set before ShowForm.
            this.View.Session["FormInputParam"] = option;
            this.View.ShowForm(showParameter);
        }


        /// <summary>
        /// 显示物料短缺查询报表
        /// </summary>
        private void ShowMtrlSupplyDemandRpt(bool isDetailRpt)
        {
            ListSelectedRowCollection listSelected = this.ListView.SelectedRowsInfo;
            if (ListUtils.IsEmpty(listSelected))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据进行查询！", "015098000012775", SubSystemType.MFG));
                return;
            }
            Dictionary<string, List<string>> computeIdAndMtrlIdDict = new Dictionary<string, List<string>>();
            Dictionary<string, string> computeIdAndComputerNoDict = new Dictionary<string, string>();

            // Duplicate primary keys are removed so that each bill is loaded once.
            IEnumerable<object> roIds = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => s).Distinct();
            // Loads full bill objects with the list's own model type, because the grouping reads
            // ComputeId, ComputerNo and MaterialId_Id from each one.
            List<DynamicObject> roList = MFGServiceHelper.LoadWithCache(this.Context, roIds.ToArray(), this.View.Model.BillBusinessInfo.GetDynamicObjectType(), false).ToList();
            foreach (DynamicObject item in roList)
            {
                string computeId = item.GetDynamicValue("ComputeId", (string)null);
                string computerNo = item.GetDynamicValue("ComputerNo", (string)null);
                // Rows with no compute id are skipped and so produce no report.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
                {
                    string mtrlId = item.GetDynamicValue("MaterialId_Id", (string)null);
                    // Groups material ids by compute id and keeps duplicate materials. For
                    // example, rows (C1,M1), (C1,M2) and (C2,M1) give C1:[M1,M2] and C2:[M1].
                    if (computeIdAndMtrlIdDict.Keys.Contains(computeId))
                    {
                        computeIdAndMtrlIdDict[computeId].Add(mtrlId);
                    }
                    else
                    {
                        List<string> mtrlIds = new List<string>();
                        mtrlIds.Add(mtrlId);
                        computeIdAndMtrlIdDict.Add(computeId, mtrlIds);
                    }
                    // Keeps the computer number from the first row seen for each compute id.
                    if (!computeIdAndComputerNoDict.Keys.Contains(computeId))
                    {
                        computeIdAndComputerNoDict.Add(computeId, computerNo);
                    }
                }
            }
            List<string> queryComputeIds = new List<string>();
            foreach (var kvp in computeIdAndMtrlIdDict)
            {
                queryComputeIds.Add(kvp.Key);
            }
            // Keeps only the compute ids that the log service still reports as valid. If none
            // remain, no report opens.
            List<string> validComputeIds = MRPLogServiceHelper.GetValidComputeIds(this.Context, queryComputeIds);
            if (ListUtils.IsEmpty(validComputeIds))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG));
                return;
            }
            int count = 0;
            // Dictionary order decides which compute ids get a tab.
            foreach (var kvp in computeIdAndMtrlIdDict)
            {
                //总共只打开15张报表
                if (count < 15)
                {
                    // count grows only when a report actually opens, so invalid ids do not use up
                    // slots. With 20 valid ids, the first 15 open and the loop then breaks.
                    if (validComputeIds.Contains(kvp.Key))
                    {
                        SysReportShowParameter param = new SysReportShowParameter();
                        if (isDetailRpt)
                        {
                            param.FormId = "PLN_MtrlSupplyDemandDetailRpt";
                        }
                        else
                        {
                            param.FormId = "PLN_MtrlSupplyDemandRpt";
                        }
                        param.ParentPageId = View.PageId;
                        // A fresh page id for each report makes every compute id open in its own
                        // tab instead of reusing one page.
                        param.PageId = SequentialGuid.NewGuid().ToString();
                        param.OpenStyle.ShowType = ShowType.NewTabPage;
                        param.IsShowFilter = false;
                        param.CustomParams.Add("ParentFormId", ViewUtils.GetFormId(this.View));
                        // Each report gets its compute id, number and material list through
                        // parameters, and the filter panel is hidden, so the report opens already
                        // scoped.
                        param.CustomParams.Add("ComputeId", kvp.Key);
                        param.CustomParams.Add("ComputerNo", computeIdAndComputerNoDict[kvp.Key]);
                        param.CustomComplexParams.Add("LstMaterialId", kvp.Value);
                        this.View.ShowForm(param);
                        count++;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 显示RO核销记录
        /// </summary>
        private void ShowROWriteDownRecord()
        {
            if (ListUtils.IsEmpty(this.ListView.SelectedRowsInfo))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据进行查询！", "015098000012775", SubSystemType.MFG));
                return;
            }
            // Unlike the other helpers, this passes the raw string keys unchanged, without
            // converting or deduplicating them.
            string[] roIds = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues();
            DynamicFormShowParameter formShow = new DynamicFormShowParameter { FormId = "PLN_ROWriteDownRecord" };
            // The record form receives the selected keys under RoIdsForQueryWDRecord and opens
            // with the default show type.
            formShow.CustomComplexParams.Add("RoIdsForQueryWDRecord", roIds);
            this.View.ShowForm(formShow);
        }
    }
}
