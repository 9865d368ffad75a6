/*
 * Handles the production-control platform form's entry events. It checks edits to planned dates,
 * flags order or material-list rows as changed when key fields change, and sends each toolbar
 * click on the order entry to a save, refresh, trace, release or approval, split or match-log
 * routine. The dirty flags isOrderModify and isPPBOMModify are set in DataChanged, cleared by the
 * save buttons and checked before refresh or split, so the user must confirm before unsaved edits
 * are dropped. Double-clicking an order row loads that row's material list. Query helpers collect
 * supply organizations or finished materials from production or subcontract material lists by
 * order entry id. The filter code loads a saved scheme and passes the chosen FilterParameter to
 * one of four loaders.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端插件
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {

        #region 私有方法

        /// <summary>
        /// 获取生产用料清单分录供应组织字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntryIds"></param>
        /// <returns></returns>
        List<long> GetPPBomEntrySupplyOrgs(Context ctx, List<long> moEntryIds)
        {
            // Accumulator for the result; with a null or empty id list no query runs and an empty
            // list is returned.
            List<long> supplys = new List<long>();
            if (!ListUtils.IsEmpty(moEntryIds))
            {
                // Reads the three organization columns from each production material-list
                // (PRD_PPBOM) row.
                QueryBuilderParemeter parmeter = new QueryBuilderParemeter()
                {
                    FormId = "PRD_PPBOM",
                    SelectItems = SelectorItemInfo.CreateItems("FSupplyOrg","FSrcTransOrgId","FChildSupplyOrgId")
                };
                // Duplicate ids are removed so each order entry appears once in the table
                // parameter; for example [5, 5, 7] becomes [5, 7] with cardinality 2.
                long[] moIds = moEntryIds.Distinct().ToArray();
                // Restricts the query by joining the material list's FMOEntryID to the FID column
                // of the table built from @moids, so only lists of the given production order
                // entries come back.
                parmeter.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    TableName = StringUtils.GetSqlWithCardinality(moIds.Length, "@moids", 1),
                    ScourceKey = "FMOEntryID",
                    TableNameAs = "tms"
                });

                // The ids travel as an integer table type under the same name used in the join
                // SQL; the two names must match.
                List<SqlParam> pars = new List<SqlParam>
                {
                    new SqlParam("@moids", KDDbType.udt_inttable, moIds),
                };
                DynamicObjectCollection ppbomLst = QueryServiceHelper.GetDynamicObjectCollection(ctx, parmeter, pars);
                if (!ListUtils.IsEmpty(ppbomLst))
                {
                    // Each row is flattened into its three organization ids; rows (101, 0, 102)
                    // and (101, 0, 0) give 101, 0, 102, 101, 0, 0.
                    supplys.AddRange(ppbomLst.SelectMany(x =>
                    {
                        return new List<long>() { x.GetDynamicValue("FSupplyOrg", 0L), x.GetDynamicValue("FSrcTransOrgId", 0L), x.GetDynamicValue("FChildSupplyOrgId", 0L) };
                    }));
                }
            }
            // Zero means an empty organization field and is dropped, so the example above returns
            // [101, 102, 101]; duplicates are kept.
            return supplys.Where(x => x > 0).ToList();
        }

        /// <summary>
        /// 获取委外用料清单分录成品物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntryIds"></param>
        /// <returns></returns>
        List<long> GetSUBPPBomMtrls(Context ctx, List<long> moEntryIds)
        {
            // Same query pattern as the production version, but against the subcontract material
            // list (SUB_PPBOM).
            List<long> supplys = new List<long>();
            if (!ListUtils.IsEmpty(moEntryIds))
            {
                QueryBuilderParemeter parmeter = new QueryBuilderParemeter()
                {
                    FormId = "SUB_PPBOM",
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialID2")
                };
                long[] moIds = moEntryIds.Distinct().ToArray();
                // Subcontract material lists are linked through FSUBREQENTRYID, so the ids here
                // are subcontract order entry ids.
                parmeter.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    TableName = StringUtils.GetSqlWithCardinality(moIds.Length, "@moids", 1),
                    ScourceKey = "FSUBREQENTRYID",
                    TableNameAs = "tms"
                });

                List<SqlParam> pars = new List<SqlParam>
                {
                    new SqlParam("@moids", KDDbType.udt_inttable, moIds),
                };
                DynamicObjectCollection ppbomLst = QueryServiceHelper.GetDynamicObjectCollection(ctx, parmeter, pars);
                if (!ListUtils.IsEmpty(ppbomLst))
                {
                    // One material per row. No filter on positive values is applied here, so a row
                    // with an empty material contributes 0, and repeated materials are kept.
                    supplys.AddRange(ppbomLst.Select(x =>
                    {
                        return x.GetDynamicValue("FMaterialID2", 0L);
                    }));
                }
            }
            return supplys;
        }


        /// <summary>
        /// 获取委外用料清单分录供应组织字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subEntryIds"></param>
        /// <returns></returns>
        List<long> GetSUBPPBomEntrySupplyOrgs(Context ctx, List<long> subEntryIds)
        {
            // Subcontract counterpart of GetPPBomEntrySupplyOrgs; an empty id list skips the query
            // and returns an empty list.
            List<long> supplys = new List<long>();
            if (!ListUtils.IsEmpty(subEntryIds))
            {
                QueryBuilderParemeter parmeter = new QueryBuilderParemeter()
                {
                    FormId = "SUB_PPBOM",
                    SelectItems = SelectorItemInfo.CreateItems("FSupplyOrg", "FSrcTransOrgId", "FChildSupplyOrgId")
                };
                long[] moIds = subEntryIds.Distinct().ToArray();
                // Joins on FSUBREQENTRYID, matching subcontract order entries rather than
                // production order entries.
                parmeter.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    TableName = StringUtils.GetSqlWithCardinality(moIds.Length, "@moids", 1),
                    ScourceKey = "FSUBREQENTRYID",
                    TableNameAs = "tms"
                });

                List<SqlParam> pars = new List<SqlParam>
                {
                    new SqlParam("@moids", KDDbType.udt_inttable, moIds),
                };
                DynamicObjectCollection ppbomLst = QueryServiceHelper.GetDynamicObjectCollection(ctx, parmeter, pars);
                if (!ListUtils.IsEmpty(ppbomLst))
                {
                    supplys.AddRange(ppbomLst.SelectMany(x =>
                    {
                        return new List<long>() { x.GetDynamicValue("FSupplyOrg", 0L), x.GetDynamicValue("FSrcTransOrgId", 0L), x.GetDynamicValue("FChildSupplyOrgId", 0L) };
                    }));
                }
            }
            // Zero ids from empty organization fields are removed; duplicates remain.
            return supplys.Where(x => x > 0).ToList();
        }

        #endregion

        #region 公有方法


        /// <summary>
        /// Rejects invalid date edits before they reach the model; setting e.Cancel keeps the
        /// cell's previous value.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FPlanStartDate":
                    // A cleared or whitespace start date is refused outright.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        View.ShowMessage(ResManager.LoadKDString("计划开工日期不能为空", "0151515153521000022715", SubSystemType.MFG), MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FPlanFinishDate":
                    // A cleared finish date is refused before any comparison, so
                    // Convert.ToDateTime below never receives an empty value.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        View.ShowMessage(ResManager.LoadKDString("计划完工日期不能为空", "0151515153521000022716", SubSystemType.MFG), MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }

                    //若开工日期大于完工日期不允许修改
                    var PlanFinishDate = Convert.ToDateTime(e.Value);
                    // The start date is read from the same row of the model, so the new finish
                    // date is compared with the value currently stored there.
                    var PlanStartDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FPlanStartDate", e.Row);
                    // Only a strictly earlier finish date is refused. A finish date one day before
                    // the start is cancelled, and a finish date equal to the start is accepted.
                    if (PlanFinishDate < PlanStartDate)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("计划完工日期不能小于计划开工日期", "0151515153521030042741", SubSystemType.MFG),MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Runs after a value is committed and records which entry now has unsaved changes.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {

                // Quantity, start date and workshop changes mark the order as changed and
                // recompute that row's planned finish date through CalPlanFinishDate.
                case "FORDERQTY":
                case "FPlanStartDate":
                case "FORDERWORKSHOPID":
                    isOrderModify = true;
                    CalPlanFinishDate(e.Row);
                    break;
                // Purchase organization and supplier changes only mark the order as changed; no
                // recalculation follows.
                case "FPURORGID":
                case "FORDERSUPPLIER":
                    isOrderModify = true;
                    break;
                // A change to the material-list use rate marks the material entry as changed and
                // lets UseRateChange update the dependent values on that row.
                case "FPPUseRate":
                    isPPBOMModify = true;
                    UseRateChange(e.Row);
                    break;
                case "FConfirmUseRate":
                    // The confirmed use rate is passed as a string to
                    // SetOrderConfirmUseRateByPPBOM. This case sets neither dirty flag.
                    SetOrderConfirmUseRateByPPBOM(e.Row, Convert.ToString(e.NewValue));
                    break;
                default:
                    break;
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Before the switch, the ticked order rows whose form is a production order or a
            // subcontract order are collected. Refresh, release or approval, split and match-log
            // clearing use only those rows; rows of other forms are ignored.
            base.EntryBarItemClick(e);

            //订单信息
            DynamicObjectCollection orderEntryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity");
            //选中的订单分录数据
            var selectEntryDatas = orderEntryDatas.Where(w => w.GetDynamicValue<bool>("IsSelect") && (w.GetDynamicValue<string>("ORDERFORMID_Id") == FormIdConst.PRD_MO || w.GetDynamicValue<string>("ORDERFORMID_Id") == FormIdConst.SUB_SUBREQORDER)).ToList();

            //保存订单分录数据
            switch (e.BarItemKey)
            {
                case "tbSaveOrder":
                    // The flag is cleared before SaveOrderDatas runs.
                    this.isOrderModify = false;
                    this.SaveOrderDatas();
                    break;
                case "tbSavePPBOM":
                    //可查看不可操作
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    // View-only users return above before this line, so for them the material-list
                    // flag stays set and nothing is saved.
                    this.isPPBOMModify = false;
                    this.SaveTdPPBOMDatas();
                    break;

                case "tbRefresh":
                    //参数检查
                    if (ListUtils.IsEmpty(selectEntryDatas))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("未勾选任何生产、委外订单分录", "0151515153521030042742", SubSystemType.MFG),MessageBoxType.Notice);
                        return;
                    }
                    if (this.isOrderModify || this.isPPBOMModify)
                    {
                        // The prompt is asynchronous. The flags are cleared and RefreshDatas runs
                        // only in the Yes callback, so answering No leaves both the data and the
                        // flags as they were.
                        this.View.ShowMessage(ResManager.LoadKDString("订单信息或材料信息存在数据改变未保存,是否继续刷新操作?", "0151515153521000022719", SubSystemType.MFG),
                            MessageBoxOptions.YesNo, result =>
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    this.isOrderModify = false;
                                    this.isPPBOMModify = false;
                                    this.RefreshDatas(selectEntryDatas, e.BarItemKey);
                                }
                            });
                    }
                    else
                    {
                        // With nothing unsaved, refresh runs at once after the flags are reset.
                        this.isOrderModify = false;
                        this.isPPBOMModify = false;
                        this.RefreshDatas(selectEntryDatas, e.BarItemKey);
                    }
                    break;
                case "tbTracyMtrlQuery":
                    //权限验证
                    bool isPer = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PLN_TraceMtrlReport", "6e44119a58cb4a8e86f6c385e14a17ad");
                    // Opening the trace report needs view permission on the report form; without
                    // it a message is shown and nothing opens.
                    if (!isPer)
                    {
                        this.View.ShowMessage("没有生管平台的追料报告的查看权限!");
                        return;
                    }
                    var orgChangeData = Model.DataObject["INCOMEntity"] as DynamicObjectCollection;
                    // Only requirement rows whose source form is a purchase order are passed on.
                    // With none of them, or with an empty material-list or order entity, the
                    // method returns without any message.
                    var poDatas = orgChangeData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicValue<string>("INCOMFORMID_Id"), FormIdConst.PUR_PurchaseOrder)).ToList();
                    if (ListUtils.IsEmpty(poDatas))
                    {
                        return;
                    }
                    var ppbomDatas = Model.DataObject["PPBOMEntity"] as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(ppbomDatas))
                    {
                        return;
                    }
                    var orderDatas = Model.DataObject["OrderEntity"] as DynamicObjectCollection;
                    if (ListUtils.IsEmpty(orderDatas))
                    {
                        return;
                    }
                    // A new page id is used on each click, so every click opens a separate
                    // floating report window.
                    DynamicFormShowParameter parameter = new DynamicFormShowParameter()
                    {
                        PageId = Guid.NewGuid().ToString(),
                        FormId = "PLN_TraceMtrlReport"
                    };
                    parameter.OpenStyle.ShowType = ShowType.Floating;
                    //传递需求采购订单
                    parameter.CustomComplexParams.Add("incomeDatas", poDatas);
                    //传递用料清单
                    parameter.CustomComplexParams.Add("ppbomDatas", ppbomDatas);
                    //传递订单信息
                    parameter.CustomComplexParams.Add("orderDatas", orderDatas);
                    this.View.ShowForm(parameter);
                    break;
                case "tbSplitSubmit"://拆分下达
                case "tbSubmit"://下达
                case "tbCancelAssign"://取消下达
                case "tbReject"://反审核
                case "tbSplitApprove"://拆分审核
                case "tbApprove"://审核
                    // All six release and approval operations share one routine. The bar item key
                    // selects the operation, and the event args are passed along with the selected
                    // rows.
                    this.MoOrSubDoOperation(selectEntryDatas, e.BarItemKey, e);
                    break;
                case "tbOrderSplit"://行拆分
                    // Row split is refused for view-only users and then needs at least one
                    // qualifying ticked row; either failure also cancels the click.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    //参数检查
                    if (ListUtils.IsEmpty(selectEntryDatas))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("未勾选任何生产、委外订单分录", "0151515153521030042742", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // Either dirty flag triggers the prompt. Unlike refresh, answering Yes here
                    // runs OrderSplit without clearing the flags.
                    if (this.isOrderModify || this.isPPBOMModify)
                    {
                        this.View.ShowMessage("订单信息存在数据改变未保存,是否继续进行行拆分操作?",
                           MessageBoxOptions.YesNo, result =>
                           {
                               if (result == MessageBoxResult.Yes)
                               {
                                   this.OrderSplit(selectEntryDatas, e);
                               }
                           });
                    }
                    else
                    {
                        this.OrderSplit(selectEntryDatas, e);
                    }
                    break;
                case "tbCleanMatchLog":
                    //唯一码权限检查
                    if (this.ValidateCleanMatchInfoPermission())
                    {
                        this.CleanMatchLog(selectEntryDatas);
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Double-clicking an order row loads that order's material list into the material entry.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            //订单分录双击事件
            if (StringUtils.EqualsIgnoreCase(e.Key, "FOrderEntity"))
            {
                Entity entity = this.View.Model.BusinessInfo.GetEntity("FOrderEntity");
                DynamicObjectCollection orderEntryDatas = this.Model.GetEntityDataObject(entity);
                // e.Row indexes the order entity's data collection directly, so it is the row that
                // was double-clicked.
                var orderData = orderEntryDatas[e.Row];
                var billFormId = orderData.GetDynamicValue<string>("ORDERFORMID_Id");
                //检查订单类型
                if (billFormId != FormIdConst.PRD_MO && billFormId != FormIdConst.SUB_SUBREQORDER)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("双击行不是生产订单或委外订单", "0151515153521000022720", SubSystemType.MFG));
                    return;
                }
                var orderEntryId = orderData.GetDynamicValue<long>("ORDERENTRYID");
                List<long> entryIds = new List<long>();
                entryIds.Add(orderEntryId);
                // A fresh query option is created on each double-click, so ids from an earlier
                // click are not carried over. Only one of moEntryIds or subEntryIds is filled,
                // depending on the form.
                this.queryPPBOMOption = new PCPlatQueryPPBOMOption();
                if (billFormId == FormIdConst.PRD_MO)
                {
                    this.queryPPBOMOption.moEntryIds = entryIds;
                    this.FillPPBOMEntrys(billFormId);
                }
                if (billFormId == FormIdConst.SUB_SUBREQORDER)
                {
                    this.queryPPBOMOption.subEntryIds = entryIds;
                    this.FillPPBOMEntrys(billFormId);
                }
                //设置目标行聚焦
                this.View.SetEntityFocusRow("FOrderEntity", e.Row);
            }
        }

        #endregion

        #region 过滤条件

        /// <summary>
        /// 获取取默认方案
        /// </summary>
        /// <returns></returns>
        private bool GetDefaultcheme(string FormId, string FormFilterId, out FilterParameter FilterParam, out string defSchemeId)
        {
            // FilterParam is always given a new, empty instance, even when the method returns
            // false.
            FilterParam = new FilterParameter();
            // An empty next-entry scheme id means there is no scheme to apply, and the method
            // returns false.
            defSchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(Context, FormId);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(defSchemeId))
            {
                var dataO = MetaDataServiceHelper.GetFormMetaData(Context, "BOS_FilterScheme");
                var dataFilter = MetaDataServiceHelper.GetFormMetaData(Context, FormFilterId);
                // Loads the saved filter-scheme record by its id using the BOS_FilterScheme
                // metadata.
                var dy = BusinessDataServiceHelper.Load(Context, new object[] { defSchemeId }, dataO.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

                if (!ObjectUtils.IsNullOrEmpty(dy))
                {
                    // A scheme named "Default Scheme" is treated as if no default scheme existed.
                    if (StringUtils.EqualsIgnoreCase(Convert.ToString(dy["FSchemeName"]),
                        "Default Scheme"))
                    {
                        //没有默认的过滤方案
                        return false;
                    }
                    var filterScheme = new FilterScheme(dy);
                    // Deserialization runs in two stages. The scheme text becomes a SchemeEntity
                    // first; then its CustomFilterSetting is read with a binder built on the
                    // filter form's metadata and the user's locale.
                    var fs = ((Kingdee.BOS.Core.CommonFilter.SchemeEntity)new DcxmlSerializer(new
                        PreInsertDataDcxmlBinder()).DeserializeFromString(filterScheme.Scheme));
                    DcxmlBinder bind = new DynamicObjectDcxmlBinder(dataFilter.BusinessInfo)
                    {
                        OnlyDbProperty = false
                    };
                    CultureInfo culture = new CultureInfo(Context.UserLocale.LCID);
                    bind.Culture = culture;
                    DcxmlSerializer ser = new DcxmlSerializer(bind);
                    DynamicObject FilterElement = (DynamicObject)ser.DeserializeFromString(fs.CustomFilterSetting);//自定义条件
                    if (!ObjectUtils.IsNullOrEmpty(FilterElement))
                    {
                        //条件存在赋值
                        FilterParam.CustomFilter = FilterElement;
                        // ColumnSetting is a JSON array of objects with keys F (field) and V. Only
                        // entries with V equal to 1 become columns, with F used as both key and
                        // field name. For example, [{F: FBillNo, V: 1}, {F: FQty, V: 0}] adds only
                        // FBillNo.
                        JSONArray array = new JSONArray(fs.ColumnSetting);//列表列过滤设置
                        for (int i = 0; i < array.Count; i++)
                        {
                            Dictionary<string, object> col = (Dictionary<string, object>)array[i];
                            if (1 == DictionaryUtils.GetInt(col, "V"))
                            {
                                ColumnField column = new ColumnField();
                                column.Key = DictionaryUtils.GetString(col, "F");
                                column.FieldName = DictionaryUtils.GetString(col, "F");
                                FilterParam.ColumnInfo.Add(column);
                            }
                        }
                        // True is returned only when the custom filter deserialized to a non-null
                        // object; columns alone are not enough.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 显示过滤界面
        /// </summary>
        /// <param name="defaultSchemeId"></param>
        private void ShowFilter(string defaultSchemeId = "")
        {
            // Opens the platform's filter form modally; the callback runs after the form closes.
            MFGBillUtil.ShowFilterForm(this.View, "PLN_PCPLATFORM", defaultSchemeId, (filterResult) =>
            {
                // The platform view may already be gone when the callback fires, and in that case
                // nothing is loaded.
                if (this.View == null)
                {
                    return;
                }
                // Only a FilterParameter result is used; any other return value leaves the stored
                // filterParam and the loaded data unchanged.
                if (filterResult.ReturnData is FilterParameter)
                {
                    // The chosen filter is kept in the filterParam field before the platform data
                    // is loaded with it.
                    filterParam = filterResult.ReturnData as FilterParameter;
                    this.GetPlatDatas(filterParam);
                }
            }, "PLN_PCPLATFORMFILTER", ShowType.Modal);
        }

        /// <summary>
        /// 获取平台数据
        /// </summary>
        /// <param name="filterParam"></param>
        private void GetPlatDatas(FilterParameter filterParam)
        {
            // The query option is initialised from the filter, and field visibility is set, before
            // any loader runs.
            this.InitQueryOption(filterParam);
            ShowOrHideField(View, filterParam);
            //按预留单跟踪号加载订单数据
            if (this.FilterDimenSion == "1" && this.OrderLoadData == "1")
            {
                // The four conditions cannot hold at the same time, so at most one loader runs.
                // Other combinations, such as FilterDimenSion "1" with an OrderLoadData value
                // other than "1" or "2", load nothing.
                this.FillEntrysFromReserve();
            }
            //按订单编号加载订单数据
            if (this.FilterDimenSion == "1" && this.OrderLoadData == "2")
            {
                this.FillEntrysFromSrcBillNo();
            }
            //按生产、委外订单加载
            if (this.FilterDimenSion == "2")
            {
                // Dimension "2" loads production and subcontract orders directly, whatever
                // OrderLoadData is.
                this.FillEntrysFromMoOrSubDatas();
            }
            //通过物料查询加载生产订单，委外订单
            if (this.FilterDimenSion == "3")
            {
                // Dimension "3" finds production and subcontract orders through the filtered
                // materials.
                this.FillEntrysFromMtrlDatas();
            }
        }

        #endregion
    }
}
