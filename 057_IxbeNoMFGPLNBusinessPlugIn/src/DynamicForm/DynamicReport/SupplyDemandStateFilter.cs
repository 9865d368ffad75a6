/*
 * Drives the filter dialog of a supply-demand state report. It seeds default values, limits
 * base-data lookups to the chosen organizations, and keeps dependent entries in step when fields
 * change. A parent form can preset materials and organizations through open parameters. A parent
 * form can also pass a scheme id through its session; the form then selects that scheme, returns
 * the resulting filter parameter through the parent session and closes. The pending scheme id is
 * state shared by scheme selection, tree clicks and data binding, and it is cleared once the
 * filter has been returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport
{
    /// <summary>
    /// 供需状态表过滤客户端插件
    /// </summary>
    [Description("供需状态表过滤客户端插件")]
    public class SupplyDemandStateFilter : BaseControlFilter
    {
        /// <summary>
        /// 方案管理需要展开到的方案
        /// </summary>
        protected string OpenSelectSechemeId { get; set; }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            // Sets up the FOrgId organization field through the base helper. FOrgId holds the
            // comma-separated id list that the lookup filters and stock loading below read.
            base.OnLoad(e);
            InitOrgId("FOrgId", true);
        }

        /// <summary>
        /// 选择方案前
        /// </summary>
        /// <param name="e"></param>
        public override void FireBeforeSelectTreeNodeScheme(TreeNodeArgs e)
        {
            base.FireBeforeSelectTreeNodeScheme(e);
            // 动态报表列管理请求传参过来需要打开的方案
            object formParam;
            // A scheme id passed in a parent form's session under "FormInputParam" replaces any
            // earlier value. With no parent or no such entry, the id already stored, if any, is
            // kept.
            if (!ObjectUtils.IsNullOrEmpty(View.ParentFormView) && View.ParentFormView.Session.TryGetValue("FormInputParam", out formParam)
                && !ObjectUtils.IsNullOrEmpty(formParam))
            {
                OpenSelectSechemeId = Convert.ToString(formParam);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                // Setting both the focused node and the selection list makes the tree open on the
                // requested scheme instead of its usual one.
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string>() { OpenSelectSechemeId };
            }
        }

        /// <summary>
        /// 树节点点击
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // 动态报表列管理请求传参过来需要打开的方案
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                // While a requested scheme is pending, each tree click is sent back to it and
                // FChkScheme is ticked. The per-user logic below is then skipped.
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string>() { OpenSelectSechemeId };
                View.Model.SetValue("FChkScheme", true);
                return;
            }

            // 客户端缓存的方案
            string nextSchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_SupplyDemandStateRpt");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(nextSchemeId) && e.NodeId == nextSchemeId)
            {
                View.Model.SetValue("FChkScheme", true);
            }
            else
            {
                View.Model.SetValue("FChkScheme", false);
            }
        }

        /// <summary>
        /// 数据变化后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Changing organizations rebuilds the stock list in replace mode, so rows that
            // belonged to the old organizations are dropped.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FOrgId"))
            {
                GetMrpStockInfo();
            }
            // A new period unit can change which row is the first week or month row, so the
            // natural-period locks are recomputed.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FUnit"))
            {
                ControlField();
            }
        }

        /// <summary>
        /// 权限控制的F7选择之前
        /// </summary>
        /// <param name="e"></param>
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FMaterialIds":
                case "FPlanerId":
                case "FBuyerId":
                {
                    // Material, planner and buyer lookups skip the usual organization isolation
                    // here. Instead, organization limits come from the explicit filters in
                    // BeforeF7Select and BeforeSetItemValueByNumber.
                    e.IsIsolationOrg = false;
                    break;
                }
            }
        }

        /// <summary>
        /// 通过编码设置字段值之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            // Typing numbers directly needs the same organization limit as the lookup dialog. With
            // no organization chosen, the entry is refused with a message.
            string orgId = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgId");
            string filter = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请至少选择一个查询组织！", "015098000026982", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            switch (e.BaseDataFieldKey)
            {
                case "FMaterialIds":
                {
                    // Entered text longer than 1000 characters is cancelled without a message,
                    // before any filter is built.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.CurrentSetNumber)
                        && e.CurrentSetNumber.Length > 1000)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Materials are matched by use organization, planners and buyers by business
                    // organization. GetSafeIdString keeps only numeric ids, e.g. "100, x,200"
                    // becomes "100,200". AppendFilter joins this with any filter already on the
                    // event.
                    filter = string.Format("FUSEORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", GetSafeIdString(orgId));
                    e.Filter = AppendFilter(filter, e.Filter);
                    break;
                }
                case "FPlanerId":
                case "FBuyerId":
                {
                    filter = string.Format("FBIZORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", GetSafeIdString(orgId));
                    e.Filter = AppendFilter(filter, e.Filter);
                    break;
                }
            }
        }

        /// <summary>
        /// F7选择之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Same rule as typed entry: the lookup dialog does not open until at least one
            // organization is chosen.
            string orgId = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgId");
            string filter = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请至少选择一个查询组织！", "015098000026982", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            switch (e.FieldKey)
            {
                case "FMaterialIds":
                {
                    // Same conditions as typed entry, but applied to the list filter of the lookup
                    // dialog.
                    filter = string.Format("FUSEORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", GetSafeIdString(orgId));
                    e.ListFilterParameter.Filter = AppendFilter(filter, e.ListFilterParameter.Filter);
                    break;
                }
                case "FPlanerId":
                case "FBuyerId":
                {
                    filter = string.Format("FBIZORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", GetSafeIdString(orgId));
                    e.ListFilterParameter.Filter = AppendFilter(filter, e.ListFilterParameter.Filter);
                    break;
                }
            }
        }

        /// <summary>
        /// 删除行后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Removing a period row can change which rows are the first week and first month rows,
            // so the locks are recomputed.
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
            {
                ControlField();
            }
        }

        /// <summary>
        /// 绑定参数至界面控件之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Append mode keeps stock rows that are already bound, e.g. from a saved scheme. It
            // only adds stocks of the current organizations that are not yet listed.
            GetMrpStockInfo(true);

            // 打开参数传入物料内码
            if (this.View.ParentFormView != null)
            {
                // A parent form may pass "materials" and "orgIds" as lists of long. A missing,
                // empty or differently typed parameter leaves the field untouched, because the
                // as-cast then yields null.
                List<long> materialIdList = this.View.ParentFormView.OpenParameter.GetCustomParameter("materials") as List<long>;
                if (!ListUtils.IsEmpty(materialIdList))
                {
                    this.Model.SetValue("FMaterialIds", materialIdList);
                }

                List<long> orgIdList = this.View.ParentFormView.OpenParameter.GetCustomParameter("orgIds") as List<long>;
                if (!ListUtils.IsEmpty(orgIdList))
                {
                    // FOrgId stores organizations as one comma-separated string, e.g. ids 1 and 2
                    // become "1,2".
                    this.Model.SetValue("FOrgId", string.Join(",", orgIdList));
                }
            }
        }

        /// <summary>
        /// 绑定参数至界面控件之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // When the form is opened only to resolve a scheme, it builds the filter parameter of
            // the selected scheme, stores it in the parent session under "returnData" and closes.
            // Clearing the id stops TreeNodeClick from forcing that scheme again.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                FilterParameter filterParameter = ((ICommonFilterModelService)this.Model).GetFilterParameter();
                if (this.View.ParentFormView != null)
                {
                    this.View.ParentFormView.Session["returnData"] = filterParameter;
                }
                OpenSelectSechemeId = string.Empty;
                this.View.Close();
            }
            
            // 组织控制
            if (this.Context.IsStandardEdition())
            {
                // In the standard edition the organization field is locked through a shared
                // helper.
                FormUtils.StdLockField(this.View, "FOrgId");
            }

            // 上下移按钮隐藏
            this.View.GetControl<FieldShowHide>("FFieldShowHideSet").SetUpDownButtonVisible(false);

            // 当使用的是方案，过滤条件赋值不用设置
            if (((ICommonFilterModelService)this.View.Model).SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME")
            {
                // Any scheme other than the default one keeps its saved conditions. Only
                // FOnlyDisNegInv is filled in if it is empty, and the default dates and entries
                // below are skipped.
                InitOnlyDisNegInv();
                return;
            }
            // The begin date set below moves three months back, then back by today's day minus
            // one. E.g. on 15 May this gives 15 February minus 14 days, which is 1 February; the
            // current time of day is kept.
            MFGBillUtil.GetValue<DateTime>(this.View.Model, "FBeginDate");
            // 设置默认值
            this.View.Model.SetValue("FBeginDate", DateTime.Now.AddMonths(-3).AddDays(1 - DateTime.Now.Day));
            // The end date takes the first of this month, moves three months ahead and adds that
            // month's day count minus one. E.g. on 15 May: 1 May, then 1 August, plus 30 days
            // gives 31 August.
            this.View.Model.SetValue("FEndDate", DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(3).AddDays(DateTime.DaysInMonth(DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(3).Year,
                DateTime.Now.AddDays(1 - DateTime.Now.Day).AddMonths(3).Month) - 1));
            // 需求来源
            InitDemandSourceData();
            // 供应来源
            InitSupplySourceData();
            // 时间周期
            InitTimeZone();
            // 锁定字段处理
            LockBussFields();
        }

        /// <summary>
        /// Only the OK button is checked. When the inherited DateValidate fails on the begin and
        /// end dates, its message is shown and the click is cancelled, so OK processing stops
        /// there.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            // Keys are compared upper-cased, so the OK button matches whatever casing its key has.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    {
                        string errorMsg = string.Empty;
                        // 合格性验证
                        if (!DateValidate("FBeginDate", "FEndDate", out errorMsg))
                        {
                            // errorMsg is filled by DateValidate through its out parameter.
                            this.View.ShowErrMessage(errorMsg);
                            e.Cancel = true;
                            return;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// 根据选择物料分组带出对应物料
        /// </summary>
        private void GetMaterialByGroups()
        {
            // Expands the selected material groups to their sub-groups through the report service
            // helper, then replaces FMaterialIds with the materials in those groups. An empty
            // selection, no sub-groups or no materials leaves the field as it is.
            DynamicObjectCollection entries = MFGBillUtil.GetValue<DynamicObjectCollection>(this.View.Model, "FMaterialGroups");
            if (ListUtils.IsEmpty(entries))
            {
                return;
            }
            List<long> groupIds = entries.Select(s =>
            {
                return s.GetDynamicValue<long>("MaterialGroups_Id");
            }).Distinct().ToList();
            List<long> subGroupIds = SupplyDemandStateRptServiceHelper.GetMtrlSubGroupIds(Context, groupIds);
            if (ListUtils.IsEmpty(subGroupIds))
            {
                return;
            }
            // Sub-group ids go in as a table-valued parameter joined to the material's
            // FMATERIALGROUP column. This way any number of groups fits in one query without a
            // long IN list.
            long[] materialGroup = subGroupIds.Distinct().ToArray();

            //物料分组绑定数据的时候，物料来源取值范围只可以选择自己
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "BD_MATERIAL",
                SelectItems = SelectorItemInfo.CreateItems("FMATERIALID")
            };
            //拼接表名
            string inStrvalue = StringUtils.GetSqlWithCardinality(materialGroup.Length, "@FMATERIALGROUP");
            queryParam.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = inStrvalue,
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FMATERIALGROUP"
            });
            queryParam.SqlParams.Add(new SqlParam("@FMATERIALGROUP", KDDbType.udt_inttable, materialGroup));
            //查询过滤物料
            DynamicObjectCollection entities = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam);
            if (ListUtils.IsEmpty(entities))
            {
                return;
            }
            List<long> materialIds = new List<long>();
            int count = 0;
            int maxCount = 10000;
            foreach (var item in entities)
            {
                materialIds.Add(item.GetDynamicValue<long>("FMATERIALID"));
                // At most 10000 ids are kept. The message appears when the 10000th id is added and
                // the loop stops there, so the field gets the first 10000 rows in query order.
                if (++count >= maxCount)
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("所选物料分组查到物料数目大于{0}，将取前{0}物料！", "015098000019751", SubSystemType.MFG), maxCount));
                    break;
                }
            }
            // Replaces the current material selection rather than merging with it.
            this.View.Model.SetValue("FMaterialIds", materialIds);
        }

        /// <summary>
        /// 获取编码段物料
        /// </summary>
        private void GetMaterialByBENumbers()
        {
            // Finds materials whose number lies between the begin and end materials and merges
            // them into those already selected. With neither bound set, nothing happens.
            DynamicObject data = this.View.Model.DataObject;
            DynamicObject numberBegin = data.GetDynamicValue<DynamicObject>("MaterialBegin", null);
            DynamicObject numberEnd = data.GetDynamicValue<DynamicObject>("MaterialEnd", null);
            if (ObjectUtils.IsNullOrEmpty(numberBegin) && ObjectUtils.IsNullOrEmpty(numberEnd))
            {
                return;
            }

            //区间查询物料
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "BD_MATERIAL",
                IsDistincted = true,
                SelectItems = SelectorItemInfo.CreateItems("FMASTERID")
            };
            // Each bound is optional, so a single bound gives an open range. E.g. a begin number
            // alone selects every number at or above it; the comparison is on the number text.
            if (!ObjectUtils.IsNullOrEmpty(numberBegin))
            {
                queryParam.FilterClauseWihtKey = StringUtils.JoinFilterString(queryParam.FilterClauseWihtKey,
                    "FNumber>=@BeginNumber", "AND");
                queryParam.SqlParams.Add(new SqlParam("@BeginNumber", KDDbType.String, numberBegin.GetDynamicValue<string>("Number")));
            }
            if (!ObjectUtils.IsNullOrEmpty(numberEnd))
            {
                queryParam.FilterClauseWihtKey = StringUtils.JoinFilterString(queryParam.FilterClauseWihtKey,
                    "FNumber<=@EndNumber", "AND");
                queryParam.SqlParams.Add(new SqlParam("@EndNumber", KDDbType.String, numberEnd.GetDynamicValue<string>("Number")));
            }
            DynamicObjectCollection entities = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam);
            if (ListUtils.IsEmpty(entities))
            {
                return;
            }

            DynamicObjectCollection materialCol = data.GetDynamicValue<DynamicObjectCollection>("MaterialIds");
            // The materials already selected seed the set, so duplicates from the query are
            // dropped and existing selections count toward the limit.
            HashSet<long> materialIds = new HashSet<long>(materialCol.Select(s =>
            {
                return s.GetDynamicValue<long>("MaterialIds_Id");
            }));

            // 添加数据放在前面，状态条才可以足量获取
            int maxCount = 10000;
            foreach (var item in entities)
            {
                materialIds.Add(item.GetDynamicValue<long>("FMASTERID"));
                // The limit counts the merged set. E.g. 9990 already selected leaves room for 10
                // more from the range.
                if (materialIds.Count >= maxCount)
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("查询物料数目大于{0}，将取前{0}物料！", "015098000021368", SubSystemType.MFG), maxCount));
                    break;
                }
            }
            this.View.Model.SetValue("FMaterialIds", materialIds);
        }

        /// <summary>
        /// 获取默认的需求来源
        /// </summary>
        private void InitDemandSourceData()
        {
            // Demand source rows come from the report service only when the entry is empty, so
            // rows already present stay as they are.
            Entity entity = this.View.BusinessInfo.GetEntity("FDemandEntity");
            DynamicObjectCollection data = this.Model.GetEntityDataObject(entity);
            if (data.Count > 0)
            {
                return;
            }
            var billTypeInfoTypes = SupplyDemandStateRptServiceHelper.GetDemandSourceBillTypeInfo(Context);
            if (!ListUtils.IsEmpty(billTypeInfoTypes))
            {
                foreach (var info in billTypeInfoTypes)
                {
                    data.Add(info);
                }
            }
            // The view is refreshed because rows were added to the data object directly, not
            // through SetValue.
            this.View.UpdateView("FDemandEntity");
        }

        /// <summary>
        /// 获取默认的供应来源
        /// </summary>
        private void InitSupplySourceData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FSupplyEntity");
            DynamicObjectCollection data = this.Model.GetEntityDataObject(entity);
            if (data.Count > 0)
            {
                return;
            }
            // Same pattern as the demand source: fill from the service only when the entry is
            // empty, then refresh.
            var billTypeInfoTypes = SupplyDemandStateRptServiceHelper.GetSupplySourceBillTypeInfo(Context);
            if (!ListUtils.IsEmpty(billTypeInfoTypes))
            {
                foreach (var info in billTypeInfoTypes)
                {
                    data.Add(info);
                }
            }
            this.View.UpdateView("FSupplyEntity");
        }

        /// <summary>
        /// 获取默认供需仓列表
        /// </summary>
        private void GetMrpStockInfo(bool isAppend = false)
        {
            // FOrgId is expected as comma-separated numeric ids. Nothing is done when it is empty.
            string orgIds = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgId");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgIds))
            {
                return;
            }

            var array = orgIds.Split(',');
            List<long> orgIdList = array.Select(s => Convert.ToInt64(s)).ToList();
            Entity entity = this.View.BusinessInfo.GetEntity("FStockEntity");
            DynamicObjectCollection data = this.Model.GetEntityDataObject(entity);
            var mrpStockInfoTypes = PlanSchemaServiceHelper.GetMrpStockInfo(Context, orgIdList);
            if (!isAppend)
            {
                // Replace mode drops all existing rows, including their IsUsedStock choices, and
                // takes the service rows as returned.
                data.Clear();
                foreach (var info in mrpStockInfoTypes)
                {
                    data.Add(info);
                }
            }
            else
            {
                // Append mode keys rows by StockId_Id, so a stock already listed is never added
                // twice. Newly added stocks start with IsUsedStock false.
                HashSet<long> datas = new HashSet<long>(
                    data.Select(s =>
                    {
                        return s.GetDynamicValue<long>("StockId_Id");
                    }));
                foreach (var info in mrpStockInfoTypes)
                {
                    var value = info.GetDynamicValue<long>("StockId_Id");
                    if (!datas.Contains(value))
                    {
                        datas.Add(value);
                        info.SetDynamicObjectItemValue("IsUsedStock", false);
                        data.Add(info);
                    }
                }
            }

            this.View.UpdateView("FStockEntity");
        }

        /// <summary>
        /// 获取默认的时间段
        /// </summary>
        private void InitTimeZone()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection data = this.Model.GetEntityDataObject(entity);
            if (data.Count > 0)
            {
                return;
            }

            // Each tuple is (Length, Unit, Number, IsKeepNatural). The five default period rows
            // get Seq 1 to 5 in list order, and this happens only when the period entry is empty.
            List<Tuple<int, string, int, bool>> datas = new List<Tuple<int, string, int, bool>>();
            datas.Add(new Tuple<int, string, int, bool>(1, "D", 3, false));
            datas.Add(new Tuple<int, string, int, bool>(4, "D", 1, false));
            datas.Add(new Tuple<int, string, int, bool>(1, "W", 3, false));
            datas.Add(new Tuple<int, string, int, bool>(1, "M", 2, false));
            datas.Add(new Tuple<int, string, int, bool>(3, "M", 1, false));
            int index = 1;
            foreach (Tuple<int, string, int, bool> tuple in datas)
            {
                DynamicObject dy = new DynamicObject(data.DynamicCollectionItemPropertyType);
                dy.SetDynamicObjectItemValue("Seq", index);
                dy.SetDynamicObjectItemValue("Length", tuple.Item1);
                dy.SetDynamicObjectItemValue("Unit", tuple.Item2);
                dy.SetDynamicObjectItemValue("Number", tuple.Item3);
                dy.SetDynamicObjectItemValue("IsKeepNatural", tuple.Item4);
                data.Add(dy);
                ++index;
            }
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 控制选择周对应的是否自然周是否可以调整
        /// </summary>
        public void ControlField()
        {
            // Enables the FIsKeepNatural editor only on the first "W" row and the first "M" row,
            // judged by the smallest Seq. Every other row is locked under the "LockIsKeepNatural"
            // key.
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection data = this.Model.GetEntityDataObject(entity);
            if (data.Count < 0)
            {
                return;
            }

            int minWIndex = 0;
            List<DynamicObject> ws = data.Where(w => w.GetDynamicValue<string>("Unit") == "W").ToList();
            if (!ListUtils.IsEmpty(ws))
            {
                minWIndex = ws.Min(m => m.GetDynamicValue<int>("Seq"));
            }
            int minMIndex = 0;
            List<DynamicObject> ms = data.Where(w => w.GetDynamicValue<string>("Unit") == "M").ToList();
            if (!ListUtils.IsEmpty(ms))
            {
                minMIndex = ms.Min(m => m.GetDynamicValue<int>("Seq"));
            }

            // The smallest Seq is compared with row position plus one. With the default rows, the
            // "W" row has Seq 3 at index 2 and the first "M" row has Seq 4 at index 3, so only
            // those two are enabled. A unit with no rows keeps minimum 0, which never equals
            // position plus one.
            for (int i = 0; i < data.Count; ++i)
            {
                bool enabled = false;
                string unit = data[i].GetDynamicValue<string>("Unit");
                if (unit == "W" && minWIndex == (i + 1))
                {
                    enabled = true;
                }
                if (unit == "M" && minMIndex == (i + 1))
                {
                    enabled = true;
                }

                // 单据体
                (View.GetFieldEditor("FIsKeepNatural", i) as Control).SetEnabled("LockIsKeepNatural", enabled);
            }
        }

        private void InitOnlyDisNegInv()
        {
            string onlyDisNegInv = MFGBillUtil.GetValue<string>(this.View.Model, "FOnlyDisNegInv");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(onlyDisNegInv))
            {
                // A fixed default is written only when the field is empty, so a value already set
                // is kept.
                this.View.Model.SetValue("FOnlyDisNegInv", "0,3,1,2");
            }
        }

        /// <summary>
        /// 其它不依赖字段的数据验证规则,错误时返回false
        /// </summary>
        /// <param name="errorMsg"></param>
        private bool ValidateOther(ref string errorMsg)
        {
            // At least one of material, planner or buyer must be set, otherwise false is returned.
            // The message is appended to errorMsg, so texts from other checks accumulate.
            bool isValid = true;
            StringBuilder stringBuilder = new StringBuilder();

            DynamicObjectCollection materials = MFGBillUtil.GetValue<DynamicObjectCollection>(this.View.Model, "FMaterialIds");
            object planer = this.View.Model.GetValue("FPlanerId");
            object buyer = this.View.Model.GetValue("FBuyerId");
            if (ListUtils.IsEmpty(materials) && planer == null && buyer == null)
            {
                stringBuilder.AppendLine(ResManager.LoadKDString("物料，计划员，采购员至少一项须参与过滤！", "015098000037245", SubSystemType.MFG));
                isValid = false;
            }

            errorMsg += stringBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// 锁定字段处理
        /// </summary>
        private void LockBussFields()
        {
            // 是否启用预留计算
            bool enableReserve = MFGServiceHelper.GetSystemProfile<bool>(this.Context, this.Context.CurrentOrganizationInfo.ID, "MFG_PLNParam", "IsEnableReserve", false);
            // The reserve setting is read for the context's current organization, not the filter
            // organizations, and defaults to false. When it is off, FIsConsiderReserve is disabled
            // on the form.
            if (!enableReserve)
            {
                MFGBillUtil.SetEnabled(this.View, "FIsConsiderReserve", this.View.Model.DataObject, false);
            }
        }

        /// <summary>
        /// 仅保留数字内码，用于拼接过滤条件
        /// </summary>
        private static string GetSafeIdString(string ids)
        {
            // Splits on commas, trims each part and keeps only parts that parse as long, then
            // re-joins them with commas. Input with no numeric part yields an empty string.
            long id;
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out id)));
        }
    }
}
