/*
 * Loads and displays MRP order supply-and-demand chains for the MRP order supply-and-demand query
 * form. The user picks an MRP calculation bill, and AutoSelBizEntrys can fill the FSelEntity grid
 * with the sales-order and forecast rows behind it; BindSelBizEntrys adds each new row once and
 * enriches it. RefreshClick checks the selected rows, runs the server query in a loading form, and
 * hands the result to BindEntitys. BindEntitys renumbers the rows with RefreshInfoSeq, builds
 * dotted tree levels with RefreshInfoLevel, and writes them into FTreeEntity. Both FMrpBillNos and
 * FComputeIds are shared header fields that these methods read and write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.List;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.Core.Permission;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// MRP订单供需查询 - 基类
    /// </summary>
    [Description("MRP订单供需查询 - 基类")]
    public class MRPOrderDSQueryBase : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 设置MRP运算单编号
        /// </summary>
        protected void SetMrpBillNo()
        {
            // Only fills the header when FMrpBillNos is blank, so a bill the user already chose is
            // kept.
            var mrpBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FMrpBillNos");

            // 默认订单运算对应的最新运算结果
            if (string.IsNullOrWhiteSpace(mrpBillNo))
            {
                var mrpBillNoVals = MrpComputeServiceHelper.GetLatestMrpResultId(this.View.Context);

                if (!ListUtils.IsEmpty(mrpBillNoVals))
                {
                    // 默认取第一个MRP运算单
                    var mrpBillNoVal = mrpBillNoVals.FirstOrDefault();
                    // Value is the displayed bill number and Key the compute id; both are set
                    // together so that FComputeIds, which AutoSelBizEntrys reads, matches
                    // FMrpBillNos.
                    this.View.Model.SetValue("FMrpBillNos", mrpBillNoVal.Value);
                    this.View.Model.SetValue("FComputeIds", mrpBillNoVal.Key);
                }
            }
        }

        /// <summary>
        /// 刷新MRP运算单
        /// </summary>
        protected void ShowMrpBilllist(string computeNoKey, string computeIdKey)
        {
            // The list shows only calculation bills with FStatus '3', a positive FPlanSchemaId and
            // FIsSimCal '0'.
            string isSimCalCon = " AND FIsSimCal='0' ";

            // "PLN_MRPCALCBILL"
            string filterSql = string.Format(" FStatus='3' AND FPlanSchemaId>0 {0} ", isSimCalCon);
            // 列表显示参数
            ListShowParameter listShowParameter = new ListShowParameter();

            // 设置单据标识
            listShowParameter.FormId = "PLN_MRPCALCBILL";

            // 设置过滤条件
            if (!string.IsNullOrWhiteSpace(filterSql))
            {
                listShowParameter.ListFilterParameter.Filter = filterSql;
            }

            // 列表类型
            listShowParameter.ListType = 3;

            // 设置是否显示已审核数据
            listShowParameter.IsShowApproved = false;

            // 设置是否显示已使用数据
            listShowParameter.IsShowUsed = false;

            // 设置是否多选
            listShowParameter.MultiSelect = false;

            // 启用辅助使用条件，此时给这些字段赋值：IsLookUp 以及主单据的：PageId
            listShowParameter.IsLookUp = true;

            // 设置是否需控制使用组织
            listShowParameter.IsIsolationOrg = false;

            // 设置是否显示快速过滤
            listShowParameter.IsShowQuickFilter = true;

            // 设置是否显示过滤
            listShowParameter.IsShowFilter = false;

            // 设置父页面标识
            listShowParameter.ParentPageId = this.View.PageId;

            // 打开单据动态表单
            this.View.ShowForm(listShowParameter, formResult =>
            {
                var returnData = formResult.ReturnData;

                // If the lookup is closed without a selection, ReturnData is not a
                // ListSelectedRowCollection and neither field changes.
                if (returnData is ListSelectedRowCollection)
                {
                    var rowCollections = returnData as ListSelectedRowCollection;

                    var rowCollection = rowCollections.FirstOrDefault();

                    if (rowCollection != null)
                    {
                        // MultiSelect is false, so only the first selected row is used; its bill
                        // number and primary key go into the two field keys the caller passes in.
                        this.View.Model.SetValue(computeNoKey, rowCollection.BillNo);
                        this.View.Model.SetValue(computeIdKey, rowCollection.PrimaryKeyValue);
                    }
                }
            });
        }

        /// <summary>
        /// 刷新按钮
        /// </summary>
        protected void RefreshClick()
        {
            // 构建参数
            string errMsg = string.Empty;
            // The option starts empty, and ValidateFilterData fills SelOrderEntrys before it is
            // sent to the server.
            MRPOrderDSQueryOption mrpOdsqOption = new MRPOrderDSQueryOption();
            // 验证过滤条件
            var isTrue = ValidateFilterData(mrpOdsqOption, ref errMsg);

            if (!isTrue)
            {
                this.View.ShowMessage(errMsg, MessageBoxType.Error);
                // On failure the first filter tab is brought forward so the user sees the
                // FSelEntity order grid that needs rows.
                this.View.GetControl<TabControl>("FTab_HeadFilter").SelectedTabItemKey = "FTab_HeadFilter_P1";
                return;
            }

            // 获取MRP订单供需链表单后台实现类
            var taskItem = new TaskProxyItem();
            // The array order is the argument order the named server method receives: context,
            // query option, then the task id.
            var tmpParam = new List<object>();
            tmpParam.Add(this.Context);
            tmpParam.Add(mrpOdsqOption);
            tmpParam.Add(taskItem.TaskId);
            taskItem.Parameters = tmpParam.ToArray();
            // The service is found by its assembly-qualified type name string, so renaming that
            // class or its assembly breaks this call.
            taskItem.ClassName = "IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.MRPOrderDSQueryService,IxbeNo.MFG.PLN.App.Core";
            taskItem.MethodName = "GetMRPOrderDSQuery";

            FormUtils.ShowLoadingForm(this.View, taskItem, null, true, result =>
            {
                var bizInfos = result.FuncResult as List<DynamicObject>;

                // A null or empty result becomes an empty list so BindEntitys still runs and
                // clears the old tree rows.
                if (ListUtils.IsEmpty(bizInfos))
                {
                    bizInfos = new List<DynamicObject>();
                }

                BindEntitys(bizInfos);
            });
        }

        /// <summary>
        /// 验证过滤条件
        /// </summary>
        /// <param name="mrpOdsqOption"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        protected virtual bool ValidateFilterData(MRPOrderDSQueryOption mrpOdsqOption, ref string errMsg)
        {
            bool result = true;
            var errMsgs = new StringBuilder();

            // Reads the rows currently in the FSelEntity order-selection grid.
            var entryParam = this.View.BusinessInfo.GetEntryEntity("FSelEntity");
            var selEntitys = this.View.Model.GetEntityDataObject(entryParam);

            if (ListUtils.IsEmpty(selEntitys))
            {
                errMsgs.AppendLine(ResManager.LoadKDString("请先选单再查询！", "0151515153521000020934", SubSystemType.PLN));
                result = false;
            }
            else
            {
                // Rows with a blank ComputeId are dropped, so only rows tied to an MRP run reach
                // the server query.
                mrpOdsqOption.SelOrderEntrys = selEntitys.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("ComputeId"))).ToList();

                if (ListUtils.IsEmpty(mrpOdsqOption.SelOrderEntrys))
                {
                    errMsgs.AppendLine(ResManager.LoadKDString("所选订单均未找到运算编号！", "0151515153521030041079", SubSystemType.PLN));
                    result = false;
                }
            }

            // The two failure messages exclude each other, so errMsg holds at most one line (with
            // a trailing newline from AppendLine).
            errMsg = errMsgs.ToString();
            return result;
        }

        /// <summary>
        /// 绑定单据体
        /// </summary>
        protected virtual void BindEntitys(List<DynamicObject> infos)
        {
            // 设置序列号
            infos = RefreshInfoSeq(infos);

            // 递归层级
            infos = RefreshInfoLevel(infos);

            // FTreeEntity holds the supply-demand tree rows; FDetail is refreshed too so it does
            // not keep showing data of the cleared rows.
            var entityParam = this.View.BusinessInfo.GetEntity("FTreeEntity");
            var delEntityParam = this.View.BusinessInfo.GetEntity("FDetail");

            // 组织明细数据
            var targetDatas = this.View.Model.GetEntityDataObject(entityParam);
            // Existing tree rows are removed first, so every refresh replaces the grid instead of
            // appending to it.
            targetDatas.Clear();

            this.Model.BeginIniti();

            // The list is already ordered by Seq and contains only rows reachable from a Level 0
            // root, because RefreshInfoLevel drops the others.
            foreach (var info in infos)
            {
                targetDatas.Add(info);
            }

            this.Model.EndIniti();

            // 加载单据体里面所有数据包
            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.View.Context, targetDatas.ToArray(), entityParam.DynamicObjectType, false);

            // After the bulk add, reference fields are loaded and both grids are redrawn so the
            // new rows appear.
            this.View.UpdateView("FTreeEntity");
            this.View.UpdateView("FDetail");

            // Focus goes to the first row only when there is one; an empty result leaves no focus
            // row.
            if (ListUtils.IsEmpty(targetDatas))
            {
                return;
            }

            this.View.SetEntityFocusRow("FTreeEntity", 0);
        }

        /// <summary>
        /// 自动选单
        /// </summary>
        protected virtual void AutoSelBizEntrys()
        {
            // Auto-selection needs a compute id, normally set by SetMrpBillNo or by the bill
            // lookup.
            var computeId = MFGBillUtil.GetValue<string>(this.View.Model, "FComputeIds");

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                return;
            }

            // 已选单据的单据体
            var entityParam = this.View.BusinessInfo.GetEntryEntity("FSelEntity");
            var selectedEntitys = this.View.Model.GetEntityDataObject(entityParam);

            // If the user already has selected orders, nothing is added automatically.
            if (!ListUtils.IsEmpty(selectedEntitys))
            {
                return;
            }

            // Reads the source-document references stored on the MRP calculation bill rows of this
            // compute id, limited to sales orders and forecasts.
            var queryBuilderParameter = new QueryBuilderParemeter
            {
                FormId = "PLN_MRPCALCBILL",
                SelectItems = SelectorItemInfo.CreateItems(new string[] { "FDRelationFormId", "FDRelationInterId", "FDRelationEntryId" }),
            };

            queryBuilderParameter.FilterClauseWihtKey = string.Format(" FDComputeId=@FDComputeId AND FDRelationFormId IN('{0}','{1}') ", "SAL_SaleOrder", "PLN_FORECAST");

            var sqlParams = new List<SqlParam>();
            // The compute id goes in as a bound parameter rather than being formatted into the
            // filter text.
            sqlParams.Add(new SqlParam("@FDComputeId", KDDbType.String, computeId));

            // 获取运算单据来源数据
            var result = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParameter, sqlParams);

            if (ListUtils.IsEmpty(result))
            {
                return;
            }

            // 获取来源单据所有分录标识
            var billInfos = new Dictionary<string, List<Tuple<long, long>>>();

            // Groups the source rows by form id into (header id, entry id) pairs, so
            // BindSelBizEntrys runs once per source form type.
            foreach (var obj in result)
            {
                var formId = obj.GetDynamicValue<string>("FDRelationFormId");
                var pkId = obj.GetDynamicValue<string>("FDRelationInterId");
                var entryId = obj.GetDynamicValue<string>("FDRelationEntryId");

                long longPkId = 0;
                long longEntryId = 0;

                // Ids that do not parse as long, or that are zero, are skipped, so only real
                // source entries are bound.
                if (!long.TryParse(pkId, out longPkId))
                {
                    continue;
                }

                if (!long.TryParse(entryId, out longEntryId))
                {
                    continue;
                }

                if (longPkId == 0 || longEntryId == 0)
                {
                    continue;
                }

                // The first pair of a form id creates its list; later pairs are appended.
                if (billInfos.ContainsKey(formId))
                {
                    billInfos[formId].Add(new Tuple<long, long>(longPkId, longEntryId));
                }
                else
                {
                    var bizIds = new Tuple<long, long>(longPkId, longEntryId);
                    billInfos[formId] = new List<Tuple<long, long>>() { bizIds };
                }
            }

            if (ListUtils.IsEmpty(billInfos))
            {
                return;
            }

            // 选择单据体
            this.View.GetControl<TabControl>("FTab_HeadFilter").SelectedTabItemKey = "FTab_HeadFilter_P1";

            // 获取MRP运算单
            var mrpBillInfo = new Dictionary<string, string>();

            // The current bill number is paired with the compute id so that every auto-added row
            // shows both.
            var mrpBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FMrpBillNos");
            mrpBillInfo.Add(computeId, mrpBillNo);

            // 绑定所有来源数据
            foreach (var kv in billInfos)
            {
                // Each form type adds its rows to FSelEntity in turn; the rows already present are
                // gathered again on each call.
                BindSelBizEntrys(kv.Key, kv.Value, mrpBillInfo);
            }
        }

        /// <summary>
        /// 绑定选择单据体
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="bizIds"></param>
        /// <param name="mrpBillInfo"></param>
        protected virtual void BindSelBizEntrys(string formId, List<Tuple<long, long>> bizIds, Dictionary<string, string> mrpBillInfo = null)
        {
            // A blank form id or an empty id list adds nothing.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ListUtils.IsEmpty(bizIds))
            {
                return;
            }

            var entityParam = this.View.BusinessInfo.GetEntryEntity("FSelEntity");

            // 已选订单
            var targetDatas = this.View.Model.GetEntityDataObject(entityParam);

            // 检查当前存在订单构建存在字符串包
            var hasBills = new HashSet<string>(targetDatas.Select(s => string.Format("{0}|{1}|{2}|{3}",
                                                    s.GetDynamicValue<string>("RelationFormId_Id"),
                                                    (s.GetDynamicValue<string>("RelationInterId") ?? string.Empty).Trim(),
                                                    (s.GetDynamicValue<string>("RelationEntryId") ?? string.Empty).Trim(),
                                                    (s.GetDynamicValue<string>("ComputeId") ?? string.Empty).Trim())));

            // Rows already in the grid are keyed as formId|interId|entryId|computeId (ids trimmed,
            // nulls as empty text) in hasBills, built once before adding.
            string mrpBillNo = string.Empty;
            string computeId = string.Empty;

            // Only the first entry of mrpBillInfo is used; without it, new rows get an empty
            // compute id and bill number.
            if (!ListUtils.IsEmpty(mrpBillInfo))
            {
                var info = mrpBillInfo.First();
                computeId = info.Key;
                mrpBillNo = info.Value;
            }

            // New rows are numbered after the existing ones; for example, with 3 rows present, the
            // next row gets Seq 4.
            int nextSeq = targetDatas.Count + 1;
            var rowIndexs = new List<int>();

            foreach (var bizId in bizIds)
            {
                // Ids are passed as long.ToString() text, so a stored id matches only if its
                // trimmed text is the same decimal form; IsContainBill returns true when the key
                // is not yet present.
                var isAdd = this.IsContainBill(formId, bizId.Item1.ToString(), bizId.Item2.ToString(), computeId, hasBills);

                if (isAdd)
                {
                    var targetInfo = new DynamicObject(entityParam.DynamicObjectType);

                    // Seq is set only when the entry has a sequence property.
                    if (entityParam.SeqDynamicProperty != null)
                    {
                        entityParam.SeqDynamicProperty.SetValue(targetInfo, nextSeq++);
                    }

                    DataEntityExtend.SetDynamicObjectItemValue(targetInfo, "RelationFormId_Id", formId);
                    DataEntityExtend.SetDynamicObjectItemValue(targetInfo, "RelationInterId", bizId.Item1);
                    DataEntityExtend.SetDynamicObjectItemValue(targetInfo, "RelationEntryId", bizId.Item2);
                    DataEntityExtend.SetDynamicObjectItemValue(targetInfo, "ComputeId", computeId);
                    DataEntityExtend.SetDynamicObjectItemValue(targetInfo, "MrpBillNo", mrpBillNo);

                    targetDatas.Add(targetInfo);

                    // The index of each new row is kept so the later steps work only on the rows
                    // added in this call.
                    var rowIndex = targetDatas.IndexOf(targetInfo);
                    rowIndexs.Add(rowIndex);
                }
            }

            // If nothing new was added, extra-field mapping and compute id lookup are skipped;
            // otherwise mapping runs first, and the compute id lookup then sees the rows as the
            // mapping left them.
            if (ListUtils.IsEmpty(rowIndexs))
            {
                return;
            }

            // 加载额外字段
            this.LoadOrderSelByEFM(rowIndexs);

            // 不存在MRP运算编号的，从原始需求更新
            this.GetComputeIdByDemandInfo(rowIndexs);

            // 刷新订单选择列表
            this.View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 来源单据是否尚未存在
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="pkId"></param>
        /// <param name="entryId"></param>
        /// <param name="computeId"></param>
        /// <param name="hasBills"></param>
        /// <returns></returns>
        private bool IsContainBill(string formId, string pkId, string entryId, string computeId, HashSet<string> hasBills)
        {
            // Builds the key in the same four-part form as hasBills, so a row counts as present
            // only when form, header id, entry id and compute id all match.
            string sourceBill = string.Format("{0}|{1}|{2}|{3}", formId, pkId, entryId, computeId);

            return hasBills.Contains(sourceBill) ? false : true;
        }

        /// <summary>
        /// 加载额外字段
        /// </summary>
        /// <param name="rowIndexs"></param>
        private void LoadOrderSelByEFM(List<int> rowIndexs)
        {
            // Mapping runs only when the form defines an operation named ExtOrderSelFieldMaps
            // (case-insensitive); without it, the method returns at once.
            var operations = this.View.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "ExtOrderSelFieldMaps"));
            var targetOpParam = operations.FirstOrDefault();

            if (ObjectUtils.IsNullOrEmpty(targetOpParam))
            {
                return;
            }

            /* 加载额外字段 begin*/

            // 配置参数
            var options = new ExtFieldMapOption();

            // 动态表单标识
            options.FormId = "PLN_MRPOrderDSQuery";

            // 单据体键
            options.EntryKey = "FSelEntity";

            // 单据体标识
            options.EntryProp = "SelEntity";

            // 映射单据操作标识
            options.OperationNumber = "ExtOrderSelFieldMaps";

            // 单据体来源单据类型键
            options.BillFormIdKey = "FRelationFormId";

            // 单据体来源单据内码键-主表
            options.BillInterIdKey = "FRelationInterId";

            // 单据体来源单据内码键-子表
            options.BillEntryIdKey = "FRelationEntryId";

            // 索引行
            options.rowIndexs = rowIndexs;

            // The whole model data object is passed together with rowIndexs and the FRelation* key
            // names, so the helper can find the source document of each listed FSelEntity row.
            options.Data = this.View.Model.DataObject;

            // 加载额外属性
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, options);

            /* 加载额外字段 end*/
        }

        /// <summary>
        /// 从原始需求获取MRP运算编号
        /// </summary>
        /// <param name="rowIndexs"></param>
        private void GetComputeIdByDemandInfo(List<int> rowIndexs)
        {
            // Candidates are rows added in this call whose MrpBillNo is still blank.
            var entityParam = this.View.BusinessInfo.GetEntryEntity("FSelEntity");
            var targetDatas = this.View.Model.GetEntityDataObject(entityParam);

            // MRP运算编号为空
            var emptyMrpBillNoBillEntys = new List<DynamicObject>();

            foreach (var info in targetDatas)
            {
                var mrpBillNo = info.GetDynamicValue<string>("MrpBillNo");

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpBillNo))
                {
                    continue;
                }

                // IndexOf yields the position of each row, which is checked against the indexes of
                // the newly added rows.
                var rowIndex = targetDatas.IndexOf(info);

                if (!rowIndexs.Contains(rowIndex))
                {
                    continue;
                }

                emptyMrpBillNoBillEntys.Add(info);
            }

            // The server helper is called only when at least one such row exists, and all of them
            // are sent in one call.
            if (!ListUtils.IsEmpty(emptyMrpBillNoBillEntys))
            {
                // 获取MRP运算编号
                MRPOrderDSQueryServiceHelper.GetComputeIdByDemandInfo(this.Context, emptyMrpBillNoBillEntys);
            }
        }

        /// <summary>
        /// 刷新序列号
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        protected List<DynamicObject> RefreshInfoSeq(List<DynamicObject> infos)
        {
            // A null or empty input returns a new empty list.
            var result = new List<DynamicObject>();

            if (ListUtils.IsEmpty(infos))
            {
                return result;
            }

            // 构建依赖项
            var parentRowIdInfos = infos.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("PARENTROWID")))
                                        .GroupBy(g => g.GetDynamicValue<string>("PARENTROWID"))
                                        .ToDictionary(d => d.Key, v => v.ToList());

            // Numbers rows depth-first from each root. For example, with root R, children A and B,
            // and A's child C: R=1, A=2, C=3, B=4.
            int seq = 1;

            foreach (var info in infos)
            {
                var level = info.GetDynamicValue<int>("Level");

                // Rows with Level 0 or below are treated as roots; other rows are numbered only
                // when reached through PARENTROWID.
                if (level <= 0)
                {
                    info.SetDynamicObjectItemValue("Seq", seq++);

                    if (!ListUtils.IsEmpty(parentRowIdInfos))
                    {
                        RefreshChInfoSeq(info, parentRowIdInfos, ref seq);
                    }
                }
            }

            // Rows that are never reached keep their existing Seq value and are sorted by it
            // alongside the renumbered rows.
            result = infos.OrderBy(o => o.GetDynamicValue<int>("Seq")).ToList();

            return result;
        }

        /// <summary>
        /// 刷新序列号
        /// </summary>
        /// <param name="info"></param>
        /// <param name="parentRowIdInfos"></param>
        /// <param name="seq"></param>
        private void RefreshChInfoSeq(DynamicObject info, Dictionary<string, List<DynamicObject>> parentRowIdInfos, ref int seq, int level = 0)
        {
            // 防止死循环
            if (level > 29)
            {
                // The depth counter stops the recursion after 30 nested levels, so a cycle in the
                // row ids cannot loop forever.
                return;
            }

            level++;

            // The children of a row are those whose PARENTROWID equals this row's ROWID.
            var rowId = info.GetDynamicValue<string>("ROWID");

            if (!parentRowIdInfos.TryGetValue(rowId, out List<DynamicObject> findInfos))
            {
                return;
            }

            foreach (var findInfo in findInfos)
            {
                // seq is passed by reference, so each child's whole subtree is numbered before its
                // next sibling.
                findInfo.SetDynamicObjectItemValue("Seq", seq++);

                RefreshChInfoSeq(findInfo, parentRowIdInfos, ref seq, level);
            }
        }

        /// <summary>
        /// 刷新递归层级
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        public List<DynamicObject> RefreshInfoLevel(List<DynamicObject> infos)
        {
            // Returns a new list holding Level 0 roots, each followed depth-first by its
            // descendants.
            var result = new List<DynamicObject>();

            if (ListUtils.IsEmpty(infos))
            {
                return result;
            }

            // 字符串类型的父标识
            var chInfos = new List<DynamicObject>();

            // Children are grouped under their ParentRowId text so each recursive step looks up
            // its children directly.
            var parentRowIdInfos = infos.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("ParentRowId")))
                                        .GroupBy(g => g.GetDynamicValue<string>("ParentRowId"))
                                        .ToDictionary(d => d.Key, v => v.ToList());

            // Rows are grouped by Level only to find the roots (Level 0); rows that no root
            // reaches are left out of the result.
            var rowIdInfos = infos.GroupBy(g => g.GetDynamicValue<long>("Level"))
                                        .ToDictionary(d => d.Key, v => v.ToList());

            if (rowIdInfos.TryGetValue(0, out chInfos))
            {
                foreach (var firstChInfo in chInfos)
                {
                    // A root's own ExportLevel is "0".
                    firstChInfo["ExportLevel"] = "0";

                    result.Add(firstChInfo);

                    // Each root starts with a prevLevel of 0 and its own BOM group map, so group
                    // numbering never carries over from one root to another.
                    long prevLevel = 0;

                    // BOM编号冗余组
                    var bomRpMpas = new Dictionary<string, long>();

                    this.RefreshChInfoLevel(parentRowIdInfos,
                        firstChInfo,
                        ref result,
                        ref prevLevel,
                        ref bomRpMpas);
                }
            }

            return result;
        }

        /// <summary>
        /// 刷新递归层级
        /// </summary>
        /// <param name="orderEntryParentGroups">key:parentRowId、value:所有下级明细</param>
        /// <param name="orderEntryLevelPrev">父明细</param>
        /// <param name="exportDatas">导出数据结果</param>
        /// <param name="prevLevel">父层级</param>
        /// <param name="bomRpMpas">key:父层级+'.'+当前编号组、value:层级序号</param>
        private void RefreshChInfoLevel(Dictionary<string, List<DynamicObject>> orderEntryParentGroups, DynamicObject orderEntryLevelPrev, ref List<DynamicObject> exportDatas, ref long prevLevel, ref Dictionary<string, long> bomRpMpas)
        {
            // The children of the current row are those whose ParentRowId equals its RowId; a row
            // with no children ends that branch.
            var rowId = Convert.ToString(orderEntryLevelPrev["RowId"]);

            if (!orderEntryParentGroups.TryGetValue(rowId, out List<DynamicObject> orderEntrys))
            {
                return;
            }

            // The Level of the first child is checked; a value above 30 stops descending at that
            // point.
            var orderEntryLevel = orderEntrys.FirstOrDefault().GetDynamicValue<long>("Level");

            // 如果层级大于指定层级
            if (orderEntryLevel > 30)
            {
                return;
            }

            // grLevel is the next sibling number, starting at 1 for each parent.
            long eqLevel = prevLevel + 1;
            long grLevel = 1;

            foreach (var orderEntry in orderEntrys)
            {
                // By default each child takes the next sibling number.
                var currLevel = grLevel;

                bool isAddPrevLevel = true;
                var exportLevelPrev = orderEntryLevelPrev.GetDynamicValue<string>("ExportLevel");

                // 添加BOM编号组
                // 由于BOM编号可能为空，需检验下有效性
                var bomIdGroup = orderEntry.GetDynamicValue<string>("BomIdReplaceGroup");

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomIdGroup))
                {
                    // Siblings sharing a BomIdReplaceGroup under the same parent ExportLevel share
                    // one number. For example, under parent "1.1", two children in group G both
                    // become "1.1.1", and grLevel is advanced only once.
                    var bomIdKey = string.Format("{0}.{1}", exportLevelPrev, bomIdGroup);

                    long groupLevel = 0;

                    // A group already seen reuses its stored number and does not advance grLevel.
                    if (bomRpMpas.TryGetValue(bomIdKey, out groupLevel))
                    {
                        isAddPrevLevel = false;
                        currLevel = groupLevel;
                    }
                    else
                    {
                        bomRpMpas.Add(bomIdKey, currLevel);
                    }
                }

                if (isAddPrevLevel)
                {
                    grLevel++;
                }

                // Direct children of a root are named eqLevel.n, such as "1.1" and "1.2"; deeper
                // rows append .n to the parent's ExportLevel, such as "1.1.1".
                var exportLevel = prevLevel == 0 ? string.Format("{0}.{1}", eqLevel, currLevel) :
                                    string.Format("{0}.{1}", exportLevelPrev, currLevel);

                orderEntry["ExportLevel"] = exportLevel;

                exportDatas.Add(orderEntry);

                // eqLevel is passed by reference as the child's prevLevel, and the call adds one
                // to it to make its own base.
                this.RefreshChInfoLevel(orderEntryParentGroups, orderEntry, ref exportDatas, ref eqLevel, ref bomRpMpas);
            }
        }
    }


}
