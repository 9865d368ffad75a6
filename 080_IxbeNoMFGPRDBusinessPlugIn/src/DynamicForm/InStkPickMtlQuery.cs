/*
 * Backs a query form that lists production order entries with their picked-material detail, and
 * exports that data. OnLoad presets the production organization and the begin date; the Refresh
 * button checks the filters, fills the main grid from PRDInStkPickMtlServiceHelper, selects the
 * first row and loads its child rows. Clicking a main row loads that entry's child rows through
 * FillPPbomEntitys, which caches each result in moentryChildDatas by entry id until the next
 * refresh. BeforeDoOperation records the operation id and checks export permission.
 * BeforeEntityExport reads that id to export either the main and child grids or rows merged from
 * both.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产入库领料查询插件
    /// </summary>
    [Description("生产入库领料查询插件")]
    public class InStkPickMtlQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 生产订单分录实体标识
        /// </summary>
        private const string fmoEntryEntityKey = "FMOEntryList";

        /// <summary>
        /// 生产订单子项实体标识
        /// </summary>
        private const string fmoEntryMChildEntityKey = "FMoEntryChildList";

        /// <summary>
        /// 合并分录实体标识
        /// </summary>
        private const string fmergeEntryEntityKey = "FMergeEntryList";

        /// <summary>
        /// 生产订单分录的领料信息
        /// </summary>
        private Dictionary<long, IOperationResult> moentryChildDatas = new Dictionary<long, IOperationResult>();

        /// <summary>
        /// 当前点击的功能按钮标识
        /// </summary>
        private string currentFormOperation = string.Empty;

        #region 重载基类方法

        /// <summary>
        /// 基类重写
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // The key is upper-cased only for matching. The mixed-case field key is then passed
            // on, so ShowMoBill reads the cell of the column that was clicked.
            switch (e.FieldKey.ToUpperInvariant())
            {

                case "FMOBILLNO": //生产订单
                    ShowMoBill(e, "FMOBILLNO");
                    break;
                case "FMOBILLNOCHILD": //生产订单子项
                    ShowMoBill(e, "FMOBILLNOChild");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 基类重写
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so the defaults are written into a model that is already
            // loaded.
            InitPrdOrgId("FPrdOrgId");
            InitBeginInStkDate();
        }

        /// <summary>
        /// 基类重写
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Unlike EntryButtonCellClick, this switch compares the exact-case field key.
            switch (e.FieldKey)
            {
                case "FMONumber": //生产订单编号
                    SelectMoBillNo(e, "FMONumber");
                    break;

                case "FPrdOrgId":
                    // When the service reports the organization-query restriction as enabled,
                    // IsShowUsed is cleared on the organization selector before it opens.
                    bool isEnabledForbidOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
                    if (isEnabledForbidOrgQuery)
                    {
                        e.IsShowUsed = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// 基类重写
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbRefresh":
                    string errMsg = string.Empty;
                    // RefreashVerify gathers every failed check into one message. Cancelling stops
                    // the refresh, so the grids keep their previous rows.
                    if (!RefreashVerify(out errMsg))
                    {
                        View.ShowErrMessage(errMsg);
                        e.Cancel = true;
                        return ;
                    }
                    // Also clears the per-entry child cache and reloads the child grid for the
                    // first row.
                    FillPrdEntitys();  //填充数据
                    break;
                case "tbExit":
                    View.Close();  //退出
                    break;
            }
        }

        /// <summary>
        /// 点击行
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // Only clicks on the main order grid reload the child grid. Clicks on the child or
            // merge grids are ignored.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMOEntryList"))
            {
                // The entry id is read from the clicked row, e.Row. The data object passed with it
                // is taken from the grid's current row index.
                long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMainMoEntryID", e.Row);
                DynamicObjectCollection moEntryCollection = View.Model.DataObject["PRD_MOEntry"] as DynamicObjectCollection;
                int rowCount = View.Model.GetEntryCurrentRowIndex("FMOEntryList");
                var moEntryData = moEntryCollection[rowCount];
                FillPPbomEntitys(moEntryId, moEntryData);
            }
        }

        /// <summary>
        /// 基类重写
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Stored upper-cased because BeforeEntityExport compares it with "ENTITYEXPORTMERGE"
            // to choose the export layout.
            currentFormOperation = e.Operation.FormOperation.Id.ToUpperInvariant();
            switch (e.Operation.FormOperation.Id.ToUpperInvariant())
            {
                case "ENTITYEXPORT": 
                    if (this.ValidatePermission(e)==false)
                    {
                        e.Cancel = true;
                    }
                    break;
                case "ENTITYEXPORTMERGE":
                    // The merged export is checked against the permission item of the plain
                    // ENTITYEXPORT operation, so both exports need the same right.
                    if (this.ValidatePermission(View.GetFormOperation("ENTITYEXPORT"))==false)
                    {
                        e.Cancel = true;
                    }
                    break;
            }
        }


        /// <summary>
        /// 做单据操作时，对标题做扩展
        /// 例如：执行导出操作时，添加动态导出标题provider进行扩展
        /// </summary>
        /// <param name="e"></param>
        public override void FireBeforeExportTitle(BeforeExportTitleArg e)
        {
            // Adds nothing beyond the base behaviour; export titles come unchanged from the form
            // metadata.
            base.FireBeforeExportTitle(e);
        }

        /// <summary>
        /// 导出前替换数据
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            // 重写BeforeEntityExport方法实现动态实体导出数据
            // e.DataSource要导出的动态对象集合
            // e ExportEntityKeyList需要导出的实体列表，也可以在此动态修改需要导出的实体分录
            var allMoEntrys = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PRD_MOEntry", null).ToList();//生产订单基本信息列表
            // A row without an entry id contributes 0 to this list.
            List<long> moEntryIds = allMoEntrys.Select(s => s.GetDynamicValue<long>("MainMoEntryID", 0)).ToList();//生产订单ID集合
            // With no rows in the main grid, e.DataSource is left unset, and the export proceeds
            // with whatever the platform supplies by default.
            if (ListUtils.IsEmpty(moEntryIds))
            {
                return;
            }
            InStkPickMtlOption param = new InStkPickMtlOption();
            param.IsExport = true;//是否导出先设置为True
            param.ExportMoEntryIds = moEntryIds;
            param.ExportMoEntryDatas = allMoEntrys;
            param.BeginInstockDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FBeginInStkDate");
            // The end date is moved to 23:59:59 of the same day, so inbound records stamped at any
            // time on the last day still fall inside the range.
            param.EndInstockDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FEndInStkDate").Date.AddHours(23.0).AddMinutes(59.0).AddSeconds(59.0);
            param.MustQtyContainsScrap = MFGBillUtil.GetValue<bool>(this.View.Model, "FMustQtyContainsScrap");
            string exps = MFGBillUtil.GetValue<string>(this.View.Model, "FMulPickMtlExp");
            // The multi-select picking flags arrive as one comma-separated string. This is the
            // same split FillPrdEntitys applies.
            param.MulPickMtlFlag = exps.Split(',').ToList();
            // A single service call fetches child rows for all listed entries. FillPPbomEntitys,
            // by contrast, requests one entry at a time and caches the result.
            IOperationResult result = PRDInStkPickMtlServiceHelper.GetInstkPickMtlPPBomData(base.Context, param);  //根据选出来的Id取BOM相关信息
            List<DynamicObject> allMoChildEntityDatas = (List<DynamicObject>)result.FuncResult;

            Dictionary<string, List<DynamicObject>> datas = new Dictionary<string, List<DynamicObject>>();

            List<DynamicObject> moEntrys;
            // The value set in BeforeDoOperation decides the layout: merged rows only, or the main
            // and child grids as separate entities.
            if (currentFormOperation == "ENTITYEXPORTMERGE")
            {
                //合并领料报表的数据
                moEntrys = MergeEntityDataBeforeExport(allMoChildEntityDatas);
                // Merged export supplies data only for the merge entity. The main and child
                // entities get no rows.
                datas.Add(fmergeEntryEntityKey, moEntrys);
            }
            else
            {
                datas.Add(fmoEntryEntityKey, allMoEntrys);
                datas.Add(fmoEntryMChildEntityKey, allMoChildEntityDatas);
                // The merge entity is dropped from the export list because the normal export
                // supplies no rows for it.
                if (!ListUtils.IsEmpty(e.ExportEntityKeyList) &&
                    (e.ExportEntityKeyList.Contains(fmergeEntryEntityKey)))
                {
                    e.ExportEntityKeyList.Remove(fmergeEntryEntityKey);
                }
            }
            // The dictionary keys are entity keys, so each list is exported under the grid with
            // that key.
            e.DataSource = datas;
        }

        /// <summary>
        /// 合并领料报表的数据（仅用于导出）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private List<DynamicObject> MergeEntityDataBeforeExport(List<DynamicObject> moChildEntityDatas)
        {
            //获取生产订单实体分录
            Entity mainEntity = Model.BusinessInfo.GetEntity("FMOEntryList");
            //获取生产订单相关子项实体分录
            Entity childEntity = Model.BusinessInfo.GetEntity("FMoEntryChildList");
            //获取合并分录实体分录
            Entity mergeEntity = Model.BusinessInfo.GetEntity("FMergeEntryList");
            // Created from the merge entity's own dynamic type, so the new rows carry exactly the
            // merge grid's properties.
            DynamicObjectCollection mergeCollection = new DynamicObjectCollection(mergeEntity.DynamicObjectType);
            mergeCollection.Clear();
            //获取生产订单分录数据集合
            DynamicObjectCollection mainEntitys = Model.GetEntityDataObject(mainEntity);
            //将生产订单数据进行分组，因为查询时存在相同的生产订单主键对应多个生产订单子项的情况导致出现重复的数据
            /*
             生产订单主键     物料编码        仓库   需求数量 已领数量
             1             试验13-001         原材料仓   180     0
             1             试验11-001         原材料仓   500     0
             则生产订单分组后变成：生产订单： 子项物料编码：   仓库 需求数量 已领数量
                                  1           试验13-001     原材料仓   180     0
                                              试验11-001    原材料仓  500    0
             保持一一对应
             */
            Dictionary<string, DynamicObject> moEntryNeedPickMtlDatas = mainEntitys.GroupBy(o => o.GetDynamicValue<string>("MOBILLNO") + "_*|*_"
            + o.GetDynamicValue<string>("MOENTRYSEQ")).ToDictionary(key => key.Key, val => val.FirstOrDefault());
            //将生产订单子项实体中列名称在生产订单实体中已经存在的列名称统一的列名称添加进去，主要是为了导出时合并到同一个列名称
            List<Field> fields = new List<Field>();
            // fields1 collects main-grid fields that have a merge counterpart. fields collects
            // child-grid fields that have one.
            List<Field> fields1 = new List<Field>();
            // Merge fields are indexed by key so that each source field's suffixed key can be
            // looked up directly.
            Dictionary<string, Field> fieldDatas = mergeEntity.Fields.ToDictionary(key => key.Key);
            // A main field pairs with the merge field whose key is its own key plus "MMerge", for
            // example FQty to FQtyMMerge.
            foreach (var v in mainEntity.Fields)
            {
                // Fields of type BasePropertyField are left out of the pairing for both source
                // entities.
                if (!(v is BasePropertyField))
                {
                    string columNameKey = v.Key + "MMerge";
                    if (fieldDatas.ContainsKey(columNameKey))
                    {
                        fields1.Add(v);
                    }
                }
            }
            // Child-grid fields use the suffix "MCMerge" instead, so a main field and a child
            // field with the same key map to different merge columns.
            foreach (var v in childEntity.Fields)
            {
                if (!(v is BasePropertyField))
                {
                    string columNameKey = v.Key + "MCMerge";
                    if (fieldDatas.ContainsKey(columNameKey))
                    {
                        fields.Add(v);
                    }
                }
            }
           
            // Each child row produces exactly one merge row. The main-order columns are filled
            // only on the first child row whose bill number and sequence match. Example: two child
            // rows for order 1 seq 1 give two merge rows, and only the first carries the order
            // columns.
            foreach (DynamicObject v in moChildEntityDatas)
            {
                DynamicObject newebt = new DynamicObject(mergeEntity.DynamicObjectType);
                string srcBillNo = v.GetDynamicValue<string>("MOBILLNOChild");//生产订单编号  
                string srcEntrySeq = v.GetDynamicValue<string>("MOENTRYSEQChild");//生产订单分录行号
                // Built in the same "bill_*|*_seq" shape as the grouping key above. Any change to
                // one must be made to both, or no order columns are copied.
                string srcEntryKeyData = string.Format("{0}_*|*_{1}", srcBillNo, srcEntrySeq);
                if (moEntryNeedPickMtlDatas.ContainsKey(srcEntryKeyData))
                {
                    DynamicObject t = moEntryNeedPickMtlDatas[srcEntryKeyData];
                    foreach (Field fd in fields1)
                    {
                        // The value is written under the source field's PropertyName, not the
                        // suffixed key, so the merge type must expose a property with that same
                        // name.
                        newebt[fd.PropertyName] = t[fd.PropertyName];
                    }
                    // Removing the key is what stops the order columns from repeating on later
                    // child rows of the same order.
                    moEntryNeedPickMtlDatas.Remove(srcEntryKeyData);
                }
                foreach (Field fd in fields)
                {
                    newebt[fd.PropertyName] = v[fd.PropertyName];
                }
                mergeCollection.Add(newebt);
            }
            // Returned as a plain list because BeforeEntityExport's data source dictionary holds
            // List<DynamicObject> values.
            return mergeCollection.ToList();
        }

        /// <summary>
        /// 点击按钮显示相关单据
        /// </summary>
        /// <param name="key"></param>
        private void ShowMoBill(EntryButtonCellClickEventArgs e, string fieldKey)
        {
            // Reads the bill number from the clicked row of the given column. A null value becomes
            // an empty string in the filter below.
            string billNo = this.Model.GetValue(fieldKey, e.Row) as string;
            //1,构造参数
            QueryBuilderParemeter param = new QueryBuilderParemeter();
            param.FormId = "PRD_MO"; //生产订单
            param.SelectItems.Add(new SelectorItemInfo("FID"));
            //分组过滤条件
            param.FilterClauseWihtKey = string.Format(" FBillNo = '{0}' ", (billNo ?? string.Empty).Replace("'", "''"));
            //2，调用API查询
            DynamicObjectCollection result = QueryServiceHelper.GetDynamicObjectCollection(this.Context, param);
            // If no order has that bill number, nothing is opened and no message is shown.
            if (result != null && result.Count > 0)
            {
                // The first selected column is FID, the order's primary key, used as PKey for the
                // form.
                long moId = Convert.ToInt64(result[0][0]);
                //3,显示页面
                BillShowParameter showParameter = new BillShowParameter();
                showParameter.FormId = "PRD_MO";
                // The order opens read-only.
                showParameter.Status = OperationStatus.VIEW;
                showParameter.PKey = moId.ToString();
                View.ShowForm(showParameter);
            }
        }

        /// <summary>
        /// 初始化生产组织
        /// </summary>
        /// <param name="e"></param>
        private void InitPrdOrgId(string fieldKey)
        {
            // The organization is preset only when the current organization's function id list
            // contains 104. Otherwise the field stays empty, and RefreashVerify will demand a
            // choice.
            if (this.Context.CurrentOrganizationInfo.FunctionIds.Contains(104L))
            {
                View.Model.SetValue(fieldKey, this.Context.CurrentOrganizationInfo.ID);
            }
        }

        /// <summary>
        /// 初始化投料起始日期
        /// </summary>
        /// <param name="fieldKey"></param>
        private void InitBeginInStkDate()
        {
            // The date comes from the system service rather than the client clock.
            DateTime dateNew = MFGServiceHelper.GetSysDate(this.Context);
            int year = dateNew.Year, month = dateNew.Month;

            // Sets the first day of that date's month. For example, a system date on the 17th
            // yields the 1st of the same month. The end date is not set here.
            View.Model.SetValue("FBeginInStkDate", new DateTime(year, month, 1));
        }

        /// <summary>
        /// 选择生产订单编号
        /// </summary>
        /// <param name="e"></param>
        private void SelectMoBillNo(BeforeF7SelectEventArgs e, string curField)
        {
            // A result of 0 means no organization has been chosen, so the lookup is blocked until
            // one is selected.
            long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0);
            if (prdOrgId == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先选择生产组织!", "015078000015047", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            // This fixed status, document-status and product-type filter is combined in
            // GetBillNoByF7 with its own cancel and suspend conditions.
            string filter = string.Format(" FStatus IN('4','5','6') AND FDocumentStatus='{0}' AND FProductType='1'", 'C');

            // The production organization is passed as UseOrgId, which scopes the list to orders
            // of that organization.
            GetBillNoByF7(e, "PRD_MO", curField, prdOrgId, filter);

        }

        /// <summary>
        /// 通用按F7进去后通过指定表单フ标识得到单号
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId">指定表单フ标识</param>
        /// <param name="prdOrgId"></param>
        /// <param name="filter"></param>
        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, long prdOrgId, string filter = "")
        {
            // An empty form id opens nothing, so the field keeps its value.
            if (formId.Length == 0) return;
            //显示自定义审核列表
            ListSelBillShowParameter lparam = new ListSelBillShowParameter()
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = this.View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                UseOrgId = prdOrgId,
                ListFilterParameter = new ListRegularFilterParameter()
                {
                    Filter = string.Format(" FCancelStatus != '{0}' AND FIsSuspend='0' AND {1} ", 'B', filter),
                    OrderBy = " FBILLNO ASC "
                }
            };
            // The callback runs when the list closes. Closing with no selection leaves the field
            // unchanged.
            this.View.ShowForm(lparam, (Action<FormResult>)delegate (FormResult result)
            {
                // Acts only when at least one row was selected.
                if (result != null && result.ReturnData != null
                && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectedRowCollection =
                   (ListSelectedRowCollection)result.ReturnData;
                    //生产订单编号，多个以;分割
                    long entryID = 0;
                    // Only the first selected row's entry key is checked. If it parses to zero or
                    // less, the user is asked to pick an order entry and nothing is written. A key
                    // that does not parse skips this check.
                    if (long.TryParse(selectedRowCollection[0].EntryPrimaryKeyValue, out  entryID))
                    {
                        if (entryID <= 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015104000002514", Kingdee.BOS.Resource.SubSystemType.MFG));
                            return;
                        }

                    }
                    string strbillNo = string.Empty;

                    // Bill numbers are joined with ';'. Selecting MO001 and MO002 gives
                    // "MO001;MO002". If several entries of one order are selected, its number
                    // repeats.
                    foreach (ListSelectedRow row in selectedRowCollection)
                    {
                        strbillNo += row.BillNo + ";";

                    }
                    // The trailing ';' is trimmed because SplitMoFilter later splits this value on
                    // ';'.
                    this.View.Model.SetValue(selectColumn, strbillNo.TrimEnd(';'));


                }
            });
        }

        /// <summary>
        /// 刷新按钮检查条件
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool RefreashVerify(out string errMsg)
        {
            // Every check runs even after one fails, so the user sees all problems at once, one
            // message per line.
            bool success = true;
            StringBuilder sb = new StringBuilder();
            if (MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0) == 0)
            {
                sb.AppendLine(ResManager.LoadKDString("请至少选择一个生产组织来进行报表查询。", "015104000002516", Kingdee.BOS.Resource.SubSystemType.MFG));
                success = false;
            }
            DateTime beginInStkDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FBeginInStkDate");
            DateTime endInStkDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FEndInStkDate");
            // Equal begin and end dates pass; only a begin date later than the end date fails.
            if (DateTime.Compare(beginInStkDate, endInStkDate) > 0)
            {
                sb.AppendLine(ResManager.LoadKDString("入库截止日期必须大于等于起始日期", "015078000015049", Kingdee.BOS.Resource.SubSystemType.MFG));
                success = false;
            }
            string milstExps = MFGBillUtil.GetValue<string>(this.View.Model, "FMulPickMtlExp");
            // The multi-select picking flags are required because FillPrdEntitys and the export
            // both split this value without a null check.
            if (string.IsNullOrWhiteSpace(milstExps))
            {
                sb.AppendLine(ResManager.LoadKDString("请选择领料标记！", "015078030050479", Kingdee.BOS.Resource.SubSystemType.MFG));
                success = false;
            }
            errMsg = sb.ToString();
            return success;
        }

        /// <summary>
        /// 查询并填充数据至对应实体１
        /// </summary>
        private void FillPrdEntitys()
        {
            //点击刷新
            //清空数据缓存
            moentryChildDatas.Clear();
            // The same option type is reused by FillPPbomEntitys and the export, each filling only
            // the members its service call needs.
            InStkPickMtlOption param = new InStkPickMtlOption();
            param.PrdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0);
            // Null when no workshop is chosen, and likewise for material and bill number below.
            // This is how "no filter" is passed to the service.
            param.WorkShopId = SplitBaseFilter("FWorkShopID");
            param.PickMtlFlag = MFGBillUtil.GetValue<string>(this.View.Model, "FPickMtlExp");
            string milstExps = MFGBillUtil.GetValue<string>(this.View.Model, "FMulPickMtlExp");
            // Both the single picking flag and the multi-select flag list are sent.
            param.MulPickMtlFlag = milstExps.Split(',').ToList();
            param.MoBillNo = SplitMoFilter("FMONumber");
            param.MaterialId = SplitBaseFilter("FMaterialIdSCop");
            param.BeginInstockDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FBeginInStkDate");
            //结束日期加上这天的23:59:59时间
            param.EndInstockDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FEndInStkDate").Date.AddHours(23.0).AddMinutes(59.0).AddSeconds(59.0);
            param.IsMoBillClosed = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsShowClosed");
            // The control-item field is read as long and cast through int to the enum, so the
            // field's stored values must match the enum's numbers.
            param.MOPMCtrlItem = (IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOPMCtrlItem)(int)MFGBillUtil.GetValue<long>(this.View.Model, "FCtrlItem");
            param.GetUnAuditBill = MFGBillUtil.GetValue<bool>(this.View.Model, "FGetUnAuditBill");
            param.MustQtyContainsScrap= MFGBillUtil.GetValue<bool>(this.View.Model, "FMustQtyContainsScrap");
            IOperationResult result = PRDInStkPickMtlServiceHelper.GetInstkPickMtlData(base.Context, param);
            // Read before the success check. The result is only used once IsSuccess is confirmed.
            List<DynamicObject> allMoEntryDatas = (List<DynamicObject>)result.FuncResult;  //取基本信息
            Entity moEntryEntity = this.View.BusinessInfo.GetEntity(fmoEntryEntityKey);
            DynamicObjectCollection moEntryDatas = View.Model.GetEntityDataObject(moEntryEntity);
            // The main grid is cleared before checking the result, so a failed or empty query
            // leaves both grids empty instead of showing stale rows.
            moEntryDatas.Clear();
            if (!result.IsSuccess || ListUtils.IsEmpty(allMoEntryDatas))
            {
                Entity moOrgChildEntity = this.View.BusinessInfo.GetEntity(fmoEntryMChildEntityKey);
                DynamicObjectCollection moOrgChildDatas = View.Model.GetEntityDataObject(moOrgChildEntity);
                // The child grid is cleared as well, because its rows belong to main rows that are
                // now gone.
                moOrgChildDatas.Clear();

                //清空父和子
                View.UpdateView(fmoEntryEntityKey);
                View.UpdateView(fmoEntryMChildEntityKey);
                return;
            }

            // 通过BeginIniti和EndIniti所包裹的代码块中的赋值表明为数据初始赋值，不会触发插件事件和值更新等动作，提高效率，
            // 例如 ：List<DynamicObject> a=new List<DynamicObject>();Model.BeginIniti();a.add(...);……；Model.EndInt();
            this.Model.BeginIniti();
            foreach (DynamicObject data in allMoEntryDatas)
            {
                moEntryDatas.Add(data);//将基本信息填充至原材料实体里面
            }
            this.Model.EndIniti();
            // Without UpdateView, the rows added during initialization would not appear on screen.
            View.UpdateView(fmoEntryEntityKey);//刷新视图

            if (!ListUtils.IsEmpty(allMoEntryDatas))
            {
                // Makes the first row current, so the child grid shown matches the highlighted
                // main row.
                View.Model.SetEntryCurrentRowIndex(fmoEntryEntityKey, 0);
                var locFirstMoData = allMoEntryDatas.FirstOrDefault();//取基本信息
                long moentryId = locFirstMoData.GetDynamicValue<long>("MainMoEntryID", 0);
                // Loads the first entry's child rows right away, so the child grid is never left
                // showing another entry's data after a refresh.
                FillPPbomEntitys(moentryId, locFirstMoData);
            }
        }

        /// <summary>
        /// 查询并填充生产订单子项数据至对应实体
        /// </summary>
        /// <param name="moEntryId">生产订单主键</param>
        /// <param name="entryData">生产订单单头基本信息</param>
        private void FillPPbomEntitys(long moEntryId, DynamicObject entryData)
        {
            // Unlike the export, one entry is queried at a time, with the date and scrap options
            // read from the form when this runs.
            InStkPickMtlOption param = new InStkPickMtlOption();
            param.MoEntyId = moEntryId;
            param.MoEntryData = entryData;
            param.BeginInstockDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FBeginInStkDate");
            param.EndInstockDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FEndInStkDate").Date.AddHours(23.0).AddMinutes(59.0).AddSeconds(59.0);
            param.GetUnAuditBill = MFGBillUtil.GetValue<bool>(this.View.Model, "FGetUnAuditBill");
            param.MustQtyContainsScrap = MFGBillUtil.GetValue<bool>(this.View.Model, "FMustQtyContainsScrap");

            IOperationResult result = null;
            // The first request for an entry id calls the service; later clicks on the same entry
            // reuse the stored result. It reflects the filters at the time of that first load
            // until Refresh clears the cache. Failed results are stored too.
            if (!this.moentryChildDatas.TryGetValue(moEntryId, out result))
            {
                result = PRDInStkPickMtlServiceHelper.GetInstkPickMtlPPBomData(base.Context, param);
                moentryChildDatas.Add(moEntryId, result);
            }
           
            // The cast assumes the service returns a List<DynamicObject> in FuncResult.
            List<DynamicObject> allMoChildEntityDatas = (List<DynamicObject>)result.FuncResult;
            Entity moChildEntity = this.View.BusinessInfo.GetEntity(fmoEntryMChildEntityKey);
            DynamicObjectCollection moChildEntityDatas = View.Model.GetEntityDataObject(moChildEntity);
            // Clearing before the check leaves the child grid empty when the entry has no rows or
            // the call failed.
            moChildEntityDatas.Clear();
            if (!result.IsSuccess || ListUtils.IsEmpty(allMoChildEntityDatas))
            {
                View.UpdateView(fmoEntryMChildEntityKey);//刷新视图
                return;
            }
            this.Model.BeginIniti();
            foreach (DynamicObject data in allMoChildEntityDatas)
            {
                moChildEntityDatas.Add(data);//将基本信息填充至原材料实体里面"PPBomMat"
            }
            this.Model.EndIniti();
            View.UpdateView(fmoEntryMChildEntityKey);//刷新视图
        }

        /// <summary>
        /// 切割字符串为集合
        /// </summary>
        /// <param name="filterKey"></param>
        /// <returns></returns>
        private List<string> SplitMoFilter(string filterKey)
        {
            // Bill numbers are taken from the text field set by GetBillNoByF7.
            List<string> result = new List<string>();
            string filter = MFGBillUtil.GetValue<string>(this.View.Model, filterKey);
            // An empty or blank field returns null rather than an empty list, matching how
            // SplitBaseFilter signals "no filter".
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
            {
                return null;
            }

            // "A;B" yields ["A","B"]. Empty segments are kept, so "A;;B" yields three entries, one
            // of them empty.
            string[] splitFilters = filter.Split(';');
            if (splitFilters.Length == 0)
            {
                result.Add(filter);
            }
            for (int i = 0; i < splitFilters.Length; i++)
            {
                result.Add(splitFilters[i]);
            }

            return result;
        }

        /// <summary>
        /// 切割字符串为基本资料Id集合
        /// </summary>
        /// <param name="filterKey">界面的filterKey</param>
        /// <returns></returns>
        private List<long> SplitBaseFilter(string filterKey)
        {
            List<long> result = new List<long>();
            // The field is a multi-select base-data field, so its value is a collection of
            // selected items.
            DynamicObjectCollection filter = MFGBillUtil.GetValue<DynamicObjectCollection>(this.View.Model, filterKey);
            if (ListUtils.IsEmpty(filter))
            {
                return null;
            }
            // The id property depends on the field. Any key other than FMaterialIdSCop is read as
            // a workshop item, and items without an id contribute 0.
            if (filterKey == "FMaterialIdSCop")
            {
                 result.AddRange(filter.Select(s => s.GetDynamicObjectItemValue<long>("MaterialIdScop_Id", 0)));
            }
            else
            {
                 result.AddRange(filter.Select(s => s.GetDynamicObjectItemValue<long>("WorkShopId_Id", 0)));
            }
            return result;
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool ValidatePermission(BeforeDoOperationEventArgs e)
        {
            // Delegates to the overload that takes the operation itself, so the merged export can
            // pass the ENTITYEXPORT operation it looks up.
            return ValidatePermission(e.Operation);
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool ValidatePermission(IFormOperation formOperation)
        {
            bool check = true;
            // The check uses this form's id and the operation's permission item. The initial true
            // is always overwritten.
            check = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, View.BillBusinessInfo.GetForm().Id, formOperation.FormOperation.PermissionItemId);
            if (!check)
            {
                // Names the missing right using the operation name in the user's locale, looked up
                // by LCID.
                View.ShowMessage(string.Format(ResManager.LoadKDString("没有生产入库领料查询报表的{0}权限！", "015078000019413", SubSystemType.MFG), 
                    formOperation.FormOperation.OperationName[View.Context.UserLocale.LCID]));
                check = false;
            }
            return check;
        }
        #endregion
    }
}
