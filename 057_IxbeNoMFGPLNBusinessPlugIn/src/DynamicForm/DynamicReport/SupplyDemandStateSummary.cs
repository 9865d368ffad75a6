/*
 * Builds a client-side supply and demand summary report. While the view is created, it reads the
 * filter and user option objects from the open parameters, turns them into a query parameter, and
 * generates metadata with one quantity column per time period. Before data binding, it fills
 * header fields and runs the query, either synchronously or as a background task behind a loading
 * form. Both paths end in BindEntitys, which sets detail lamps, filters the period rows into the
 * FSummary grid, derives one FSSummary row per row identifier, formats quantities and colors
 * cells. The detail dictionary keyed by row identifier is replaced on each bind and shared by the
 * summary builder, the detail page opener and the detail export. Grid events then handle material
 * search, focus that follows tab switches, selected-row totals and a custom Excel export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport
{
    /// <summary>
    /// Keeps its query and display state in instance fields, so the event methods below depend on
    /// the order in which the platform calls them: OnSetBusinessInfo, OnSetLayoutInfo,
    /// BeforeBindData, then BindEntitys after the query returns.
    /// </summary>
    [Description("供需状态表汇总客户端插件")]
    public class SupplyDemandStateSummary : BaseControlRpt
    {
        /// <summary>
        /// InitQueryParam fills this, and OnSetBusinessInfo adds TimeZoneField; the binding,
        /// formatting and coloring steps later read its flags and period list.
        /// </summary>
        protected DemandSupplyStateQueryParam _queryParam = new DemandSupplyStateQueryParam();
        /// <summary>
        /// Material ids chosen in the filter or in the FQueryMaterialIds field. SetQueryMaterialIds
        /// writes them back to that field after each successful bind. An empty list leaves the
        /// field alone.
        /// </summary>
        protected List<long> QueryMaterialIds { get; set; }
        /// <summary>
        /// Generated in OnSetBusinessInfo with the dynamic period columns. It stays null when no
        /// filter parameter was passed, and OnSetLayoutInfo checks for that.
        /// </summary>
        protected LayoutInfo _layoutInfo;
        protected BusinessInfo _businessInfo;
        /// <summary>
        /// User display options: zero formatting, frozen column, lamp texts and the export of
        /// material info. It is assigned only when the open parameter carries it; SetNRYGLamp and
        /// SetQtyFormat check it for null before reading.
        /// </summary>
        protected DynamicObject _userOption;
        /// <summary>
        /// 所有满足过滤条件的业务单据信息
        /// key 行标识
        /// </summary>
        protected Dictionary<string, List<DynamicObject>> allDetailData = new Dictionary<string, List<DynamicObject>>();
        /// <summary>
        /// Result of the supply-demand query. SetNRYGLamp and DisplayByInvStatus cast its
        /// FuncResult to a tuple of the summary row list and the detail dictionary keyed by row
        /// identifier.
        /// </summary>
        protected IOperationResult DataResult;
        /// <summary>
        /// Runs before the view is built, so it must supply metadata whose period columns match the
        /// query. The same period list is stored on _queryParam and passed to GetNewBusinessInfo,
        /// which keeps the grid columns in step with the PropertyKey values read later. Without
        /// filterParam it returns at once, leaving the default metadata and _layoutInfo null.
        /// </summary>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            object customFilterObject1 = this.View.OpenParameter.GetCustomParameter("filterParam", true);
            object userSeting = this.View.OpenParameter.GetCustomParameter("userOption", true);
            if (null == customFilterObject1) { return; }
            FilterParameter filterParam = (FilterParameter)customFilterObject1;
            if (null != userSeting)
            {
                _userOption = userSeting as DynamicObject;
            }
            // _queryParam is filled here before GetTimeZoneField receives it.
            InitQueryParam(filterParam);
            // Period settings come from the filter's TimeUnitSet rows. Rows with the same unit and
            // length are merged as described at GetTimeZoneSetting.
            List<PLNTimeZoneSetting> timeSettingList = GetTimeZoneSetting(filterParam);
            List<PLNTimeZoneField> list = SupplyDemandStateRptServiceHelper.GetTimeZoneField(base.Context, this._queryParam, timeSettingList);
            this._queryParam.TimeZoneField = list;
            FormMetadata summaryMetadata = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(base.Context, "PLN_SuppluDemandStateSummary");
            // Builds the business and layout info from the summary form metadata, the FSummary
            // entity key, the period list and the FTemplateQty field. The returned business info
            // is used both as business info and as bill business info.
            Tuple<BusinessInfo, LayoutInfo> newBusinessInfo = SupplyDemandStateRptServiceHelper.GetNewBusinessInfo(base.Context, summaryMetadata, "FSummary", list, "FTemplateQty");
            this._businessInfo = newBusinessInfo.Item1;
            this._layoutInfo = newBusinessInfo.Item2;
            e.BillBusinessInfo = this._businessInfo;
            e.BusinessInfo = this._businessInfo;
        }

        /// <summary>
        /// Swaps in the generated layout and makes the FSummary grid recreate its columns from the
        /// new entity appearance, so the dynamic period columns appear. Skipped when
        /// OnSetBusinessInfo returned early.
        /// </summary>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            base.OnSetLayoutInfo(e);
            if (this._layoutInfo == null) { return; }
            e.LayoutInfo = this._layoutInfo;
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FSummary");
            entryGrid.CreateDyanmicList(_layoutInfo.GetEntityAppearance("FSummary"));
        }

        /// <summary>处理自定义事件</summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // Handles toolbar events raised through the host form. If the event key does not
            // resolve to a view, nothing happens. Each toolbar key maps to a form operation,
            // except tbExportDetail, which hands detail data to the parent through its session.
            base.CustomEvents(e);
            var subView = this.View.GetView(e.Key);
            if (ObjectUtils.IsNullOrEmpty(subView)) return;
            switch (e.EventName)
            {
                case "tbPrint":
                    {
                        View.InvokeFormOperation(FormOperationEnum.Print);
                        break;
                    }
                case "tbPreview":
                    {
                        View.InvokeFormOperation(FormOperationEnum.Preview);
                        break;
                    }
                case "tbSExport":
                    {
                        View.InvokeFormOperation("SEntityExport");
                        break;
                    }
                case "tbExport":
                    {
                        // EntityExport does not run its standard path: BeforeDoOperation cancels
                        // it and writes its own workbook instead.
                        View.InvokeFormOperation("EntityExport");
                        break;
                    }
                case "tbRefresh":
                    {
                        View.InvokeFormOperation(FormOperationEnum.Refresh);
                        break;
                    }
                case "tbPrintSet":
                    {
                        View.InvokeFormOperation("NoteTemplateSetting");
                        break;
                    }
                case "tbExportDetail":
                    {
                        // Flattens every detail list in allDetailData, in dictionary enumeration
                        // order, into one list stored under AllDetailInfos in the parent view's
                        // session. An empty dictionary still stores an empty list.
                        List<DynamicObject> exportData = new List<DynamicObject>();
                        foreach (KeyValuePair<string, List<DynamicObject>> infoKV in allDetailData)
                        {
                            foreach (DynamicObject info in infoKV.Value)
                            {
                                exportData.Add(info);
                            }
                        }
                        View.ParentFormView.Session.Add("AllDetailInfos", exportData);
                        break;
                    }
            }
        }

        /// <summary>
        /// 操作执行前事件，拦截表格引出并按汇总分录导出Excel
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Only EntityExport is intercepted; every other operation passes through unchanged.
            // The export writes an xlsx file from the FSummary grid and then opens the download
            // form with the file's server URL.
            base.BeforeDoOperation(e);
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, "EntityExport"))
            {
                e.Cancel = true;
                // The FSummary grid rows live in the data object's Summary collection. With no
                // rows, an error is shown and no file is written.
                DynamicObjectCollection summary = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(View.Model.DataObject, "Summary", null);
                if (ListUtils.IsEmpty(summary))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("当前没有需要引出的数据!", "005023000003841", SubSystemType.BOS, new object[0]));
                    return;
                }
                string lanText = Kingdee.BOS.Resource.ResManager.LoadKDString("物料供需状态时段", "0151515153522000026062", SubSystemType.MFG);
                // The yyyyMMddHHmmssff format gives a 16-digit suffix taken from the server system
                // date. Two exports get the same file name only within the same hundredth of a
                // second.
                string date = (MFGServiceHelper.GetSysDate(View.Context)).ToString("yyyyMMddHHmmssff");
                string fileName = string.Format("{0}_{1}.xlsx", lanText, date);
                // The physical path is where the workbook is saved; the server path is the URL
                // handed to the download form.
                string path = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
                string serverFileUrl = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, fileName);
                // Exports a single data object. Depending on the user option, this is the model's
                // own data or a clone with material columns filled down each row group (see
                // GetExportData).
                DynamicObject[] exportData = new DynamicObject[1];
                exportData[0] = GetExportData();
                List<Field> exportFields = new List<Field>();
                // Collects FSummary fields other than the row identifier, the template quantity
                // column and the sequence. Only these become workbook columns.
                foreach (Element ele in _businessInfo.Elements)
                {
                    if (ele is Field)
                    {
                        Field field = ele as Field;
                        if (StringUtils.EqualsIgnoreCase(field.EntityKey, "FSummary")
                            && !StringUtils.EqualsIgnoreCase(field.Key, "FRowId")
                            && !StringUtils.EqualsIgnoreCase(field.Key, "FTemplateQty")
                            && !StringUtils.EqualsIgnoreCase(field.Key, "FSeq"))
                        {
                            exportFields.Add(field);
                        }
                    }
                }

                // Columns are ordered by tab index, and a sub business info limited to these keys
                // drives the export service. The resulting DataSet is then scanned by table name.
                List<string> orderFieldKeys = exportFields.OrderBy(o => o.Tabindex).Select(s => s.Key).ToList();
                BusinessInfo subBusinessInfo = this.View.BusinessInfo.GetSubBusinessInfo(orderFieldKeys);
                DataSet exportDataSet = InOutDataServiceHelper.GetExportDataByMutSheetImportTemplate(this.View.Context, subBusinessInfo, exportData, true);
                //找出附属信息表DataTable对应的Index
                int billHeadSheetIndex = -1;
                // Both indices stay -1 when no table name matches. In that case no file is written
                // and no download form is shown.
                int summarySheetIndex = -1;
                int tbIndext = 0;
                foreach (DataTable tb in exportDataSet.Tables)
                {
                    // The header sheet is recognized by a name ending in (FBillHead), the summary
                    // sheet by a name containing (FSummary. If several tables match, the last one
                    // wins.
                    if (tb.TableName.EndsWith("(FBillHead)")) { billHeadSheetIndex = tbIndext; }
                    if (tb.TableName.Contains("(FSummary")) { summarySheetIndex = tbIndext; }
                    tbIndext++;
                }
                if (billHeadSheetIndex > -1 && summarySheetIndex > -1)
                {
                    //移除DataSet中附属信息表
                    if (exportDataSet.Tables[summarySheetIndex].Columns.Count > 2)//移除默认的两行
                    {
                        // Removes the first two columns and the first row of the summary table,
                        // only when it has more than two columns. This happens before the header
                        // table is removed, because removing a table can shift the position that
                        // summarySheetIndex points to.
                        exportDataSet.Tables[summarySheetIndex].Columns.RemoveAt(0);
                        exportDataSet.Tables[summarySheetIndex].Columns.RemoveAt(0);
                        exportDataSet.Tables[summarySheetIndex].Rows.RemoveAt(0);
                    }
                    // Dropping the header table leaves the summary sheet as the workbook content
                    // written below.
                    exportDataSet.Tables.Remove(exportDataSet.Tables[billHeadSheetIndex]);
                    // BeginExport, ExportToFile and EndExport are called in that order. EndExport
                    // saves the workbook as XLSX at the physical path.
                    ExcelOperation excelOpration = new ExcelOperation(subBusinessInfo);
                    excelOpration.BeginExport();
                    excelOpration.ExportToFile(exportDataSet, string.Empty);
                    excelOpration.EndExport(path, SaveFileType.XLSX);
                    // Opens the platform file download form with the server URL of the file just
                    // written.
                    DynamicFormShowParameter downLoadParam = new DynamicFormShowParameter();
                    downLoadParam.FormId = "BOS_FileDownLoad";
                    downLoadParam.OpenStyle.ShowType = ShowType.Direct;
                    downLoadParam.CustomParams.Add("url", serverFileUrl);
                    this.View.ShowForm(downLoadParam);
                }
            }
        }
        /// <summary>
        /// 获取导出数据包
        /// </summary>
        /// <returns></returns>
        private DynamicObject GetExportData()
        {
            // With the ExportSummaryMtrlInfo option off, the live model data object is returned
            // unchanged. Otherwise a clone is made, so the copied material values never touch the
            // grid's own rows.
            bool exportMaterialInfo = DataEntityExtend.GetDynamicObjectItemValue(_userOption, "ExportSummaryMtrlInfo", false);
            if (!exportMaterialInfo)
            {
                return View.Model.DataObject;
            }
            DynamicObject exportData = (DynamicObject)OrmUtils.Clone(View.Model.DataObject, false, true);
            DynamicObjectCollection summary = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(exportData, "Summary", null);
            // Rows that share a RowId form one block. In each block, the last row with a positive
            // MaterialId_Id supplies the material columns; if no row has one, the first row does.
            // Example: in a block of three rows where only the first has MaterialId_Id 100, the
            // other two receive material 100's number, name, unit, inventory and safety stock.
            List<IGrouping<string, DynamicObject>> summaryGroupByRow = summary.GroupBy(g => DataEntityExtend.GetDynamicValue<string>(g, "RowId", null)).ToList();
            foreach (IGrouping<string, DynamicObject> group in summaryGroupByRow)
            {
                List<DynamicObject> clearDatas = new List<DynamicObject>();
                DynamicObject hasMaterailDo = group.First();
                foreach (DynamicObject d in group)
                {
                    long materialId = DataEntityExtend.GetDynamicValue<long>(d, "MaterialId_Id", 0);
                    if (materialId > 0)
                    {
                        hasMaterailDo = d;
                        continue;
                    }
                    clearDatas.Add(d);
                }
                // Copies twelve material-related properties by assignment from the source row.
                // Rows that already had a material keep their own values.
                foreach (DynamicObject d in clearDatas)
                {
                    d["MaterialId_Id"] = hasMaterailDo["MaterialId_Id"];
                    d["MaterialId"] = hasMaterailDo["MaterialId"];
                    d["MaterialName"] = hasMaterailDo["MaterialName"];
                    d["Specification"] = hasMaterailDo["Specification"];
                    d["AuxPropId"] = hasMaterailDo["AuxPropId"];
                    d["MaterialType"] = hasMaterailDo["MaterialType"];
                    d["BOM"] = hasMaterailDo["BOM"];
                    d["MtoNo"] = hasMaterailDo["MtoNo"];
                    d["BaseUnitId_Id"] = hasMaterailDo["BaseUnitId_Id"];
                    d["BaseUnitId"] = hasMaterailDo["BaseUnitId"];
                    d["Inventory"] = hasMaterailDo["Inventory"];
                    d["SafetyStock"] = hasMaterailDo["SafetyStock"];
                }
            }
            return exportData;
        }

        /// <summary>
        /// Turns off organization isolation for the FQueryMaterialIds lookup, so the material
        /// picker is not limited by organization. All other fields keep the base behavior.
        /// </summary>
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FQUERYMATERIALIDS":
                    e.IsIsolationOrg = false;
                    break;
            }
        }

        public override void BeforeBindData(EventArgs e)
        {
            // Runs on each data bind, in a fixed order: grid columns and visibility are prepared,
            // header fields are filled, and only then FillEntry starts the query whose result
            // fills the grids.
            base.BeforeBindData(e);

            // 设置分录分页时，逐个表切换
            View.GetControl<TabControl>("FTab_MDSS").SetFireSelChanged(true);

            // An empty period list means OnSetBusinessInfo produced no periods. The error lists
            // possible causes, and the query is never started, so both grids stay empty.
            if (ListUtils.IsEmpty(_queryParam.TimeZoneField))
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendLine(ResManager.LoadKDString("时段设置为空", "015098000012696", SubSystemType.MFG));
                msg.AppendLine(ResManager.LoadKDString("请检查过滤方案是否过期！", "015098000012697", SubSystemType.MFG));
                msg.AppendLine(ResManager.LoadKDString("请检查在当前查询组织下是否设置了工作日历!", "015098000033573", SubSystemType.MFG));
                View.ShowErrMessage(msg.ToString());
                return;
            }
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FSummary");
            // Simplification and the QualityStandard cell template are applied to all FSummary
            // columns before any data arrives.
            entryGrid.SimplizationAllColumns();
            entryGrid.SetCustomPropertyValue("CellTemplateKey", "QualityStandard");
            // The frozen column comes from the user option; blank means no column is frozen.
            string frozenField = DataEntityExtend.GetDynamicValue<string>(_userOption, "FrozenField", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(frozenField))
            {
                entryGrid.SetFrozen(frozenField, string.Empty);
            }
            // Column keys passed as the auto-obscure list to ShowOrHideField, together with the
            // visibility map that InitQueryParam builds from the filter's column info.
            var autoObscureFields = new List<string>{"FMaterialId","FMaterialName","FSpecification","FBaseUnitId","FAuxPropId",
                "FBOM","FMtoNo","FInventory","FSafetyStock","FType","FSumQty"};
            ShowOrHideField(this._queryParam.ShowFields, autoObscureFields);
            ShowOrHideSField(_queryParam.ShowFields);
            BuildTitle();
            // Called last because its result callback fills grids whose columns and visibility
            // were set above.
            FillEntry();
        }

        /// <summary>
        /// 页签切换
        /// </summary>
        /// <param name="e"></param>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // Tab P0 focuses the FSSummary row that matches the current FSummary row; tab P1 does
            // the reverse. Switching tabs therefore keeps the same row identifier in focus.
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_MDSS_P0"))
            {
                LocationSSummays();
            }
            else if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_MDSS_P1"))
            {
                LocationSummays();
            }
        }

        /// <summary>
        /// 分录行点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);

            // Both tip methods check the entity key themselves, so only the one for the clicked
            // grid acts.
            SSummarySelectRowsTips(e.Key, e.Row);
            SummarySelectRowsTips(e.Key, e.Row);
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Double-clicking any cell sends that row's details and the clicked column's field id
            // to the parent form.
            OpenDetailPage(e.Key, e.ColKey, e.Row);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // FOnlyDisNegInv reruns BindEntitys on the DataResult already fetched, so the status
            // filter changes without a new query. FMaterialSearch searches from the current row.
            // FQueryMaterialIds replaces the material list and triggers a refresh.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FONLYDISNEGINV":
                    BindEntitys();
                    break;
                case "FMATERIALSEARCH":
                    LocationRow();
                    break;
                case "FQUERYMATERIALIDS":
                    ReQueryMaterialIds();
                    break;
                default:
                    break;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpperInvariant())
            {
                case "FMATERIALLOCATION":
                    // The location button searches from the row after the current one, so repeated
                    // clicks step through the matches.
                    LocationRow(true);
                    break;
            }
        }

        private void BuildTitle()
        {
            // Fills header fields from _queryParam. Organization names come from a service lookup,
            // and they and the material numbers are joined with commas. The date range is passed
            // to GetTitleScope formatted as yyyy/MM/dd.
            Dictionary<long, string> orgDic = MFGServiceHelper.GetOrgName(this.Context, this._queryParam.OrgIds);
            View.Model.SetValue("FOrgId", string.Join(",", orgDic.Values));
            View.Model.SetValue("FMaterialScope", string.Join(",", this._queryParam.MaterialNumbers));
            View.Model.SetValue("FDateScope", GetTitleScope(_queryParam.BeginDate.ToString("yyyy/MM/dd"), _queryParam.EndDate.ToString("yyyy/MM/dd")));
            View.Model.SetValue("FPlanerId", _queryParam.PlanerId);
            View.Model.SetValue("FBuyerId", _queryParam.BuyerId);
            View.Model.SetValue("FIsConsiderReserve", _queryParam.IsConsiderReserve);
            // Seeded from the filter here. DisplayByInvStatus later reads this model value, so a
            // user's change to it takes effect on the next bind.
            View.Model.SetValue("FOnlyDisNegInv", _queryParam.OnlyDisNegInv);
            View.Model.SetValue("FIsExpandMtrl", _queryParam.IsExpandMaterial);
        }

        private void FillEntry()
        {
            // Created in both modes because its TaskId is passed to the service either way.
            TaskProxyItem task = new TaskProxyItem();
            Entity entryEntity = View.BusinessInfo.GetEntity("FSummary");
            // The detail form's FDetail object type is passed to the service next to the FSummary
            // type.
            FormMetadata detailMetadata = (FormMetadata)MetaDataServiceHelper.Load(Context, "PLN_SupplyDemandStateDetail", true);
            Entity detailEntity = detailMetadata.BusinessInfo.GetEntity("FDetail");
            if (_queryParam.SynQuery)//如果是同步调用
            {
                // Synchronous mode calls the service helper directly and binds at once on the same
                // call.
                DataResult = SupplyDemandStateRptServiceHelper.GetMtrlSupplyDemandState(this.Context, _queryParam, entryEntity.DynamicObjectType, detailEntity.DynamicObjectType, task.TaskId);
                //如果是同步调用,直接刷新报表
                BindEntitys();
            }
            else
            {
                // Argument order must match the server method named below: context, query
                // parameter, summary type, detail type, task id.
                List<object> parameters = new List<object>();
                parameters.Add(Context);
                parameters.Add(_queryParam);
                parameters.Add(entryEntity.DynamicObjectType);
                parameters.Add(detailEntity.DynamicObjectType);
                parameters.Add(task.TaskId);
                task.Parameters = parameters.ToArray();
                task.ClassName = "IxbeNo.MFG.PLN.App.Core.SupplyDemandStateRptService,IxbeNo.MFG.PLN.App.Core";
                task.MethodName = "GetMtrlSupplyDemandState";
                // The loading form runs the named server method and, when it completes, stores the
                // result and binds, just as the synchronous branch does.
                FormUtils.ShowLoadingForm(View, task, null, true, (IOperationResult result) =>
                {
                    DataResult = result;
                    BindEntitys();
                });
            }
        }

        protected virtual void BindEntitys()
        {
            // Without a result nothing is bound. On failure, the synchronous path shows the
            // operation result, while the asynchronous path returns without a message.
            if (ObjectUtils.IsNullOrEmpty(DataResult)) { return; }
            if (this._queryParam.SynQuery)
            {
                if (!DataResult.IsSuccess)
                {
                    FormUtils.ShowOperationResult(View, DataResult);
                    return;
                }
            }
            else
            {
                if (!DataResult.IsSuccess)
                {
                    return;
                }
            }
            // Every later step casts or reads FuncResult, so an empty one stops here. The steps
            // then run in a fixed order: lamps on the details, FSummary filtered, FSSummary
            // derived from FSummary, quantities formatted, cells colored, material ids written
            // back.
            if (ObjectUtils.IsNullOrEmpty(DataResult.FuncResult)) { return; }
            SetNRYGLamp();
            DisplayByInvStatus();
            BuildSEntrys();
            SetQtyFormat();
            SetInvGridBGColor();
            SetQueryMaterialIds();
            // Opens details for FSummary row 0 in the FInventory column, so the parent's detail
            // pane is filled after each bind. When the grid is empty, the row id is blank, and the
            // random Guid fallback yields an empty detail list.
            OpenDetailPage("FSummary", "FInventory", 0);
        }

        private void SetNRYGLamp()
        {
            var data = (Tuple<List<DynamicObject>, Dictionary<string, List<DynamicObject>>>)DataResult.FuncResult;
            // Replaced before any check, so allDetailData always matches the latest result even
            // when lamps are skipped for missing details or user options.
            allDetailData = data.Item2;
            if (!ListUtils.IsEmpty(allDetailData) && !ObjectUtils.IsNullOrEmpty(_userOption))
            {
                Dictionary<string, string> signalDefine = GetSignalDefine(_userOption);
                foreach (string key in allDetailData.Keys)
                {
                    foreach (DynamicObject d in this.allDetailData[key])
                    {
                        // Each detail's Lamp comes from GetSignalDefine by ExceptionType. Example:
                        // type 15 takes the AllDelay option value, while a type outside the ten
                        // keys, including an empty one, gets N.
                        string exceptionType = DataEntityExtend.GetDynamicValue(d, "ExceptionType", string.Empty);
                        string colourText = string.Empty;
                        if (signalDefine.TryGetValue(exceptionType, out colourText))
                        {
                            d.SetDynamicObjectItemValue("Lamp", colourText);
                        }
                        else
                        {
                            d.SetDynamicObjectItemValue("Lamp", "N");
                        }
                    }
                }
            }
        }

        private void DisplayByInvStatus()
        {
            var data = (Tuple<List<DynamicObject>, Dictionary<string, List<DynamicObject>>>)DataResult.FuncResult;

            // Digit codes from the model's FOnlyDisNegInv value; each digit present enables one
            // test below.
            string befilter = DataEntityExtend.GetDynamicValue<string>(View.Model.DataObject, "OnlyDisNegInv", null);
            Entity summaryEntity = View.BusinessInfo.GetEntity("FSummary");
            DynamicObjectCollection entrys = View.Model.GetEntityDataObject(summaryEntity);
            // Cleared before BeginIniti, so earlier rows disappear even when no group passes. This
            // BeginIniti is closed by the EndIniti in SetQtyFormat, and BuildSEntrys opens and
            // closes its own block in between only when FSummary has rows.
            entrys.Clear();
            Model.BeginIniti();
            if (!ListUtils.IsEmpty(data.Item1))
            {
                // Rows are grouped by RowId, and each group is judged only by its row of Type I.
                // Groups without such a row are dropped entirely.
                var summaryGroupByRow = data.Item1.GroupBy(g => DataEntityExtend.GetDynamicValue<string>(g, "RowId", null)).ToList();
                foreach (IGrouping<string, DynamicObject> group in summaryGroupByRow)
                {
                    DynamicObject baseRow = group.Where(w => StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(w, "Type", null), "I")).FirstOrDefault();
                    if (ObjectUtils.IsNullOrEmpty(baseRow)) { continue; }
                    bool filter = false;
                    bool isNeg = false;
                    bool hasNeg = false;
                    bool hasPos = false;
                    bool isMaxstock = false;
                    bool hasNeg2 = false;
                    bool hasPos2 = false;
                    bool isMaxstock2 = false;
                    decimal maxstock = DataEntityExtend.GetDynamicValue<decimal>(baseRow, "BaseMaxStockQty", 0);
                    // All periods set hasNeg, hasPos and isMaxstock; the last period alone sets
                    // the flags ending in 2.
                    for (int i = 0; i < _queryParam.TimeZoneField.Count; i++)
                    {
                        PLNTimeZoneField timezone = _queryParam.TimeZoneField[i];
                        // Period values are stored as strings under each period's PropertyKey; a
                        // null string converts to 0.
                        decimal timeFieldValue = Convert.ToDecimal(DataEntityExtend.GetDynamicValue<string>(baseRow, timezone.PropertyKey, null));
                        if (timeFieldValue < 0) { hasNeg = true; }
                        else if (timeFieldValue > 0) { hasPos = true; }
                        if (timeFieldValue > maxstock) { isMaxstock = true; }

                        if (i == _queryParam.TimeZoneField.Count - 1)
                        {
                            if (timeFieldValue < 0) { hasNeg2 = true; }
                            else if (timeFieldValue > 0) { hasPos2 = true; }
                            if (timeFieldValue > maxstock) { isMaxstock2 = true; }
                        }
                    }
                    // isNeg is true only when every period value is exactly zero.
                    isNeg = (!hasPos) && !hasNeg;
                    // A group is kept if any enabled test passes. Example: with befilter "14" and
                    // periods -5, 3, 8 the group is kept because a period is negative (digit 1).
                    // With "4" alone it is dropped, because the last period, 8, is not negative.
                    if (isNeg && befilter.IndexOf("0") >= 0) { filter = true; }
                    if (hasNeg && befilter.IndexOf("1") >= 0) { filter = true; }
                    if (hasPos && befilter.IndexOf("3") >= 0) { filter = true; }
                    if (isMaxstock && befilter.IndexOf("2") >= 0) { filter = true; }
                    if (hasNeg2 && befilter.IndexOf("4") >= 0) { filter = true; }
                    if (hasPos2 && befilter.IndexOf("5") >= 0) { filter = true; }
                    if (isMaxstock2 && befilter.IndexOf("6") >= 0) { filter = true; }
                    if (filter)
                    {
                        foreach (DynamicObject d in group)
                        {
                            // Clones are added so grid rows stay separate from the result's
                            // objects, which must remain unchanged for the next BindEntitys run
                            // when the filter changes.
                            entrys.Add((DynamicObject)OrmUtils.Clone(d, false, true));
                        }
                    }
                }
            }
        }

        private void BuildSEntrys()
        {
            Entity summaryEntity = View.BusinessInfo.GetEntity("FSummary");
            DynamicObjectCollection railsEntrys = View.Model.GetEntityDataObject(summaryEntity);

            Entity sSummaryEntity = View.BusinessInfo.GetEntity("FSSummary");
            DynamicObjectCollection sSummaryEntrys = View.Model.GetEntityDataObject(sSummaryEntity);
            sSummaryEntrys.Clear();

            // With no FSummary rows, the cleared FSSummary is refreshed and no init block is
            // opened here.
            if (ListUtils.IsEmpty(railsEntrys))
            {
                View.UpdateView("FSSummary");
                return;
            }
            var summaryGroupByRow = railsEntrys.GroupBy(g => DataEntityExtend.GetDynamicValue<string>(g, "RowId", null)).ToList();
            List<DynamicObject> details;
            // Sequence numbers count only the groups that produce a summary row.
            int seq = 1;
            View.Model.BeginIniti();
            foreach (IGrouping<string, DynamicObject> group in summaryGroupByRow)
            {
                DynamicObject demand = null;
                DynamicObject stock = null;
                DynamicObject baseRow = null;
                foreach (DynamicObject d in group)
                {
                    string dataType = DataEntityExtend.GetDynamicValue<string>(d, "Type", null);
                    // If a group holds several rows of one type, the last one is used. Groups
                    // missing any of the three types produce no FSSummary row.
                    if (StringUtils.EqualsIgnoreCase(dataType, "D")) { demand = d; }
                    else if (StringUtils.EqualsIgnoreCase(dataType, "S")) { stock = d; }
                    else if (StringUtils.EqualsIgnoreCase(dataType, "I")) { baseRow = d; }
                }
                if (!ObjectUtils.IsNullOrEmpty(demand) && !ObjectUtils.IsNullOrEmpty(stock) && !ObjectUtils.IsNullOrEmpty(baseRow))
                {
                    DynamicObject newSum = new DynamicObject(sSummaryEntity.DynamicObjectType);
                    newSum.SetDynamicObjectItemValue("Seq", seq++);
                    string rowId = DataEntityExtend.GetDynamicValue<string>(demand, "RowId", null);
                    newSum.SetDynamicObjectItemValue("SRowId", rowId);
                    newSum.SetDynamicObjectItemValue("SMaterialId_Id", DataEntityExtend.GetDynamicValue<long>(demand, "MaterialId_Id", 0));
                    newSum.SetDynamicObjectItemValue("SAuxPropId", DataEntityExtend.GetDynamicValue<string>(demand, "AuxPropId", null));
                    newSum.SetDynamicObjectItemValue("SBOM", DataEntityExtend.GetDynamicValue<string>(demand, "BOM", null));
                    newSum.SetDynamicObjectItemValue("SMtoNo", DataEntityExtend.GetDynamicValue<string>(demand, "MtoNo", null));
                    newSum.SetDynamicObjectItemValue("SBaseUnitId_Id", DataEntityExtend.GetDynamicValue<long>(demand, "BaseUnitId_Id", 0));
                    DynamicObject baseUnit = DataEntityExtend.GetDynamicValue<DynamicObject>(demand, "BaseUnitId", null);
                    // Without a base unit, precision 0 and round type "1" are used for every
                    // rounding in this row.
                    int precision = 0;
                    string roundType = "1";
                    if (!ObjectUtils.IsNullOrEmpty(baseUnit))
                    {
                        precision = DataEntityExtend.GetDynamicValue<int>(baseUnit, "Precision", 0);
                        roundType = DataEntityExtend.GetDynamicValue<string>(baseUnit, "RoundType", null);
                    }
                    //基本库存
                    string inv = DataEntityExtend.GetDynamicValue<string>(demand, "Inventory", null);
                    decimal invQty = 0;
                    // Inventory that fails to parse leaves SInventoryQty unset rather than zero;
                    // safety stock and closing stock below behave the same way.
                    if (decimal.TryParse(inv, out invQty))
                    {
                        invQty = UnitConvert.RoundQty(invQty, precision, roundType);
                        newSum.SetDynamicObjectItemValue("SInventoryQty", invQty);
                    }
                    //安全库存
                    string safeSto = DataEntityExtend.GetDynamicValue<string>(demand, "SafetyStock", null);
                    decimal safetyStockQty = 0;
                    if (decimal.TryParse(safeSto, out safetyStockQty))
                    {
                        safetyStockQty = UnitConvert.RoundQty(safetyStockQty, precision, roundType);
                        newSum.SetDynamicObjectItemValue("SSafetyStockQty", safetyStockQty);
                    }
                    //订货策略
                    string orderPolicy = "0";
                    DynamicObject material = DataEntityExtend.GetDynamicValue<DynamicObject>(demand, "MaterialId", null);
                    if (!ObjectUtils.IsNullOrEmpty(material))
                    {
                        DynamicObject materialPlan = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(material, "MaterialPlan", null).FirstOrDefault();
                        if (!ObjectUtils.IsNullOrEmpty(materialPlan))
                        {
                            orderPolicy = DataEntityExtend.GetDynamicValue<string>(materialPlan, "OrderPolicy", null);
                        }
                    }
                    //需求量之和
                    string sumDemand = DataEntityExtend.GetDynamicValue<string>(demand, "SumQty", null);
                    decimal sumDemandQty = 0;
                    decimal demandQty = 0;
                    // Under order policy "3", or when SumQty does not parse, both demand values
                    // stay 0. Otherwise the D row's SumQty becomes SSumDemandQty, and SDemandQty
                    // starts from it minus safety stock and then minus allocations below. Example:
                    // SumQty 100, safety stock 10 and one PRD_PPBOM detail with 30 not executed
                    // give SSumDemandQty 100, SDemandQty 60 and SAllocatedQty 30.
                    if (!"3".Equals(orderPolicy) && decimal.TryParse(sumDemand, out demandQty))
                    {
                        demandQty = UnitConvert.RoundQty(demandQty, precision, roundType);
                        sumDemandQty = demandQty;
                        string demandSafeSto = DataEntityExtend.GetDynamicValue<string>(demand, "SafetyStock", null);
                        decimal demandSafetyStockQty = 0;
                        if (decimal.TryParse(demandSafeSto, out demandSafetyStockQty))
                        {
                            demandSafetyStockQty = UnitConvert.RoundQty(demandSafetyStockQty, precision, roundType);
                            demandQty -= demandSafetyStockQty;
                        }
                    }
                    //供应量之和
                    string sumSupply = DataEntityExtend.GetDynamicValue<string>(stock, "SumQty", null);
                    decimal sumSupplyQty = 0;
                    if (decimal.TryParse(sumSupply, out sumSupplyQty))
                    {
                        sumSupplyQty = UnitConvert.RoundQty(sumSupplyQty, precision, roundType);
                    }
                    //可用库存
                    decimal allowStockQty = 0;
                    //已分配量
                    decimal allocatedQty = 0;
                    // Details for this row are deduplicated by form id, header id and entry id, so
                    // an entry listed twice counts once. Demand details from PRD_PPBOM or
                    // SUB_PPBOM add their not-executed quantity to allocations. Supply details
                    // from any form other than STK_Inventory add theirs to available stock.
                    if (this.allDetailData.TryGetValue(rowId, out details))
                    {
                        HashSet<string> searchedKey = new HashSet<string>();
                        foreach (DynamicObject d in details)
                        {
                            string detailType = DataEntityExtend.GetDynamicValue<string>(d, "SupplyDemand", null);
                            string parentEntity = DataEntityExtend.GetDynamicValue<string>(d, "BillFormId_Id", null);
                            string interId = DataEntityExtend.GetDynamicValue<string>(d, "InterId", null);
                            string entryId = DataEntityExtend.GetDynamicValue<string>(d, "EntryId", null);
                            string searchKey = $"{parentEntity}|{interId}|{entryId}";
                            if (searchedKey.Contains(searchKey)) { continue; }
                            searchedKey.Add(searchKey);
                            if (StringUtils.EqualsIgnoreCase(detailType, "D"))
                            {
                                if (StringUtils.EqualsIgnoreCase(parentEntity, "PRD_PPBOM") || StringUtils.EqualsIgnoreCase(parentEntity, "SUB_PPBOM"))
                                {
                                    decimal allocationQty = DataEntityExtend.GetDynamicValue<decimal>(d, "NoExcutedQty", 0);
                                    allocatedQty += allocationQty;
                                    demandQty -= allocationQty;
                                }
                            }
                            else if (StringUtils.EqualsIgnoreCase(detailType, "S"))
                            {
                                if (!StringUtils.EqualsIgnoreCase(parentEntity, "STK_Inventory"))
                                {
                                    decimal allowStockValue = DataEntityExtend.GetDynamicValue<decimal>(d, "SNoExcutedQty", 0);
                                    allowStockQty += allowStockValue;
                                }
                            }
                        }
                    }
                    // Allocated and available totals are rounded once after summing, not per
                    // detail.
                    allocatedQty = UnitConvert.RoundQty(allocatedQty, precision, roundType);
                    allowStockQty = UnitConvert.RoundQty(allowStockQty, precision, roundType);
                    newSum.SetDynamicObjectItemValue("SSumDemandQty", sumDemandQty);
                    newSum.SetDynamicObjectItemValue("SSumSupplyQty", sumSupplyQty);
                    newSum.SetDynamicObjectItemValue("SDemandQty", demandQty);
                    newSum.SetDynamicObjectItemValue("SAllocatedQty", allocatedQty);
                    newSum.SetDynamicObjectItemValue("SAllowStockQty", allowStockQty);

                    string closeStock = DataEntityExtend.GetDynamicValue<string>(baseRow, "SumQty", null);
                    decimal closeStockValue = 0;
                    if (decimal.TryParse(closeStock, out closeStockValue))
                    {
                        closeStockValue = UnitConvert.RoundQty(closeStockValue, precision, roundType);
                        newSum.SetDynamicObjectItemValue("SCloseStockQty", closeStockValue);
                    }
                    sSummaryEntrys.Add(newSum);
                }
            }
            // Field map processing runs over the whole data object and the detail dictionary once
            // all rows are added. EndIniti then closes the block opened above. Reference objects
            // are loaded for the new rows because they were given only ids.
            SupplyDemandStateRptServiceHelper.ProcessDToSExtFieldMaps(this.Context, View.Model.DataObject, this.allDetailData, OperateOption.Create());
            View.Model.EndIniti();
            DBServiceHelper.LoadReferenceObject(Context, sSummaryEntrys.ToArray(), sSummaryEntity.DynamicObjectType, false);
            View.UpdateView("FSSummary");
        }

        private void SetQtyFormat()
        {
            // Renumbers the FSummary rows, replaces the type codes with localized captions and
            // applies the zero display options. The EndIniti below closes the block that
            // DisplayByInvStatus opened.
            int seq = 1;
            bool fZeroDispNull = false;
            bool fZeroNotDisp = false;
            if (!ObjectUtils.IsNullOrEmpty(_userOption))
            {
                fZeroDispNull = DataEntityExtend.GetDynamicObjectItemValue(_userOption, "FZeroDispNull", false);
                fZeroNotDisp = DataEntityExtend.GetDynamicObjectItemValue(_userOption, "FZeroNotDisp", false);
            }

            Entity entryEntity = View.BusinessInfo.GetEntity("FSummary");
            DynamicObjectCollection entrys = View.Model.GetEntityDataObject(entryEntity);
            foreach (DynamicObject d in entrys)
            {
                int row = entrys.IndexOf(d);
                string type = DataEntityExtend.GetDynamicValue<string>(d, "Type", null);
                d.SetDynamicObjectItemValue("Seq", seq++);
                //关于数据类型均不取值于基础资料表. DataType 显示的是 ComboField 的标签值，不是存储的值！
                if (StringUtils.EqualsIgnoreCase(type, "D"))
                {
                    d.SetDynamicObjectItemValue("Type", ResManager.LoadKDString("需求", "015098000037246", SubSystemType.MFG));
                }
                else if (StringUtils.EqualsIgnoreCase(type, "S"))
                {
                    d.SetDynamicObjectItemValue("Type", ResManager.LoadKDString("供应", "015098000037247", SubSystemType.MFG));
                }
                else if (StringUtils.EqualsIgnoreCase(type, "I"))
                {
                    d.SetDynamicObjectItemValue("Type", ResManager.LoadKDString("结存", "015098000013427", SubSystemType.MFG));
                }
                //显示为0转换为空字符串
                if (fZeroDispNull || fZeroNotDisp)
                {
                    // Covers inventory, safety stock, sum and every period column. A value may
                    // hold several quantities joined by slashes, and each part is formatted
                    // separately.
                    List<string> fields = new List<string>() { "Inventory", "SafetyStock", "SumQty" };
                    if (!ObjectUtils.IsNullOrEmpty(_queryParam) && !ListUtils.IsEmpty(_queryParam.TimeZoneField)) { fields.AddRange(_queryParam.TimeZoneField.Select(s => s.PropertyKey).ToList()); }
                    foreach (string key in fields)
                    {
                        string qty = DataEntityExtend.GetDynamicValue<string>(d, key, null);
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(qty)) { continue; }
                        string[] qtyArr = qty.Split('/');
                        for (int i = 0; i < qtyArr.Length; i++)
                        {
                            string show = qtyArr[i];
                            // Example: with FZeroNotDisp, "12.50/0.000" becomes "12.5/0"; with
                            // FZeroDispNull also set, it becomes "12.5/". FZeroDispNull alone
                            // blanks only a part that is exactly "0", so "0.000" stays.
                            if (fZeroNotDisp) { show = Convert.ToDecimal(show).ToString("0.##########"); }
                            if (fZeroDispNull && show == "0") { show = string.Empty; }
                            qtyArr[i] = show;
                        }
                        d.SetDynamicObjectItemValue(key, string.Join("/", qtyArr));
                    }
                }
            }
            View.Model.EndIniti();

            this.View.UpdateView("FSummary");

            // Invokes the field update service for every base data field on every row, so the
            // number of calls grows with rows times fields.
            for (int row = 0; row < entrys.Count; row++)
            {
                foreach (Field field in entryEntity.Fields)
                {
                    if (field is BaseDataField)
                    {
                        this.View.InvokeFieldUpdateService(field.Key, row);
                    }
                }
            }
        }

        private void SetInvGridBGColor()
        {
            Control control = View.GetControl("FSummary");
            var appearance = control.ControlAppearance as EntityAppearance;
            // Coloring is applied only when the FSummary grid is not split into pages.
            if (appearance != null && !appearance.IsSplitPage)
            {
                EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FSummary");
                Entity railEntity = View.BusinessInfo.GetEntity("FSummary");
                DynamicObjectCollection entrys = View.Model.GetEntityDataObject(railEntity);
                foreach (DynamicObject d in entrys)
                {
                    int row = entrys.IndexOf(d);
                    //取得物料类型的ValueCode而不是Caption "3"表示外购件
                    //处理物料号的颜色
                    string materialType = DataEntityExtend.GetDynamicValue<string>(d, "MaterialType", null);
                    if (materialType == "3")
                    {
                        entryGrid.SetForecolor("FMaterialId", "#0066CC", row);
                    }
                    //处理库存的颜色
                    //黄色#FFFF33, 红色#FF0000
                    if (row % 3 == 2)
                    {
                        decimal maxstockQty = DataEntityExtend.GetDynamicValue<decimal>(d, "BaseMaxStockQty", 0);
                        //判断负库存的颜色
                        foreach (PLNTimeZoneField time in _queryParam.TimeZoneField)
                        {
                            decimal timeFieldValue = DataEntityExtend.GetDynamicObjectItemValue<decimal>(d, time.PropertyKey, 0);
                            if (timeFieldValue < 0)
                            {
                                //默认控件的列标识和模型的属性标识一致,即FKey=FKey
                                //如果属性标识区分大小写,需要获取对应控件的列XXXField.Key
                                entryGrid.SetForecolor(time.Key, "#FF0000", row);
                            }
                        }
                        //判断超最大值库存的颜色
                        if (maxstockQty > 0 && _queryParam.TimeZoneField.Count > 0)
                        {
                            PLNTimeZoneField lastTimeZone = _queryParam.TimeZoneField[_queryParam.TimeZoneField.Count - 1];
                            decimal timeFieldValue = DataEntityExtend.GetDynamicObjectItemValue<decimal>(d, lastTimeZone.PropertyKey, 0);
                            if (timeFieldValue > maxstockQty)
                            {
                                entryGrid.SetForecolor(lastTimeZone.Key, "#FFFF33", row);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the filter's TimeUnitSet rows into period settings, merging rows with the same
        /// unit and length by adding their counts. Example: rows (unit A, length 1, number 7), (B,
        /// 1, 4), (A, 1, 3) give A/1 with number 10 and Seq 1, and B/1 with number 4 and Seq 2. A
        /// merged setting keeps its first row's IsKeepNatural, and an empty collection yields an
        /// empty list.
        /// </summary>
        private List<PLNTimeZoneSetting> GetTimeZoneSetting(FilterParameter filterParam)
        {
            List<PLNTimeZoneSetting> list = new List<PLNTimeZoneSetting>();
            DynamicObjectCollection dynamicObjectCollection = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("TimeUnitSet", null);
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                return list;
            }
            int zoneSeq = 1;
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                int zoneLength = item.GetDynamicValue<int>("Length");
                int zoneNumber = item.GetDynamicValue<int>("Number");
                string zoneUnit = item.GetDynamicValue<string>("Unit");
                bool keepNatural = item.GetDynamicValue<bool>("IsKeepNatural");
                bool mergedIntoExisting = false;
                if (!ListUtils.IsEmpty(list))
                {
                    foreach (PLNTimeZoneSetting zoneSetting in list)
                    {
                        if (zoneSetting.Unit == zoneUnit && zoneSetting.Length == zoneLength)
                        {
                            zoneSetting.Number += zoneNumber;
                            mergedIntoExisting = true;
                            break;
                        }
                    }
                }
                if (!mergedIntoExisting)
                {
                    PLNTimeZoneSetting pLNTimeZoneSetting = new PLNTimeZoneSetting();
                    pLNTimeZoneSetting.IsKeepNatural = keepNatural;
                    pLNTimeZoneSetting.Unit = zoneUnit;
                    pLNTimeZoneSetting.Number = zoneNumber;
                    pLNTimeZoneSetting.Length = zoneLength;
                    pLNTimeZoneSetting.Seq = zoneSeq;
                    list.Add(pLNTimeZoneSetting);
                    zoneSeq++;
                }
            }
            return list;
        }

        private void InitQueryParam(FilterParameter filterParam)
        {
            // Collections are cleared first. Plan strategies, MTO numbers, material groups, the
            // begin and end material numbers and the workshop days are assigned only when the
            // filter or service supplies a value, so otherwise they keep what _queryParam already
            // held.
            _queryParam.ShowFields.Clear();
            _queryParam.DemandBill.Clear();
            _queryParam.DemandBillInfos.Clear();
            _queryParam.SupplyBill.Clear();
            _queryParam.SupplyBillInfos.Clear();
            _queryParam.StockId.Clear();
            // OrgId is a comma-separated id string, and each part must parse as long; for example
            // "1,100" gives [1, 100].
            _queryParam.OrgIds = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "OrgId", null)
                                        .Split(',').Select(s => Convert.ToInt64(s)).ToList();
            _queryParam.BeginDate = DataEntityExtend.GetDynamicValue<DateTime>(filterParam.CustomFilter, "BeginDate", default(DateTime));
            _queryParam.EndDate = DataEntityExtend.GetDynamicValue<DateTime>(filterParam.CustomFilter, "EndDate", default(DateTime));
            _queryParam.BuyerId = DataEntityExtend.GetDynamicValue<long>(filterParam.CustomFilter, "BuyerId_Id", 0);
            _queryParam.PlanerId = DataEntityExtend.GetDynamicValue<long>(filterParam.CustomFilter, "PlanerId_Id", 0);
            _queryParam.MoStatus.Clear();
            _queryParam.SubStatus.Clear();
            DynamicObjectCollection demandBill = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(filterParam.CustomFilter, "DemandOption", null);
            DynamicObjectCollection supplyBill = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(filterParam.CustomFilter, "SupplyOption", null);
            DynamicObjectCollection stockBill = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(filterParam.CustomFilter, "StockOption", null);
            // Selected demand rows are grouped by form id: DemandBill collects bill type ids and
            // DemandBillInfos collects the rows, in the same order. Example: two selected rows of
            // one form with types A and B give one key mapping to [A, B].
            if (!ListUtils.IsEmpty(demandBill))
            {
                foreach (DynamicObject row in demandBill)
                {
                    bool isSelect = DataEntityExtend.GetDynamicValue<bool>(row, "IsSelect", false);
                    if (!isSelect) { continue; }
                    string formId = DataEntityExtend.GetDynamicValue<string>(row, "FormId_Id", null);
                    string billTypeId = DataEntityExtend.GetDynamicValue<string>(row, "BillTypeId_Id", null);
                    if (_queryParam.DemandBill.Keys.Contains(formId))
                    {
                        _queryParam.DemandBill[formId].Add(billTypeId);
                        _queryParam.DemandBillInfos[formId].Add(row);
                    }
                    else
                    {
                        _queryParam.DemandBill.Add(formId, new List<string>() { billTypeId });
                        _queryParam.DemandBillInfos.Add(formId, new List<DynamicObject>() { row });
                    }
                }
            }
            // Supply options are grouped the same way as demand options.
            if (!ListUtils.IsEmpty(supplyBill))
            {
                foreach (DynamicObject row in supplyBill)
                {
                    bool isSelect = DataEntityExtend.GetDynamicValue<bool>(row, "IsSelect", false);
                    if (!isSelect) { continue; }
                    string formId = DataEntityExtend.GetDynamicValue<string>(row, "FormId_Id", null);
                    string billTypeId = DataEntityExtend.GetDynamicValue<string>(row, "BillTypeId_Id", null);
                    if (_queryParam.SupplyBill.Keys.Contains(formId))
                    {
                        _queryParam.SupplyBill[formId].Add(billTypeId);
                        _queryParam.SupplyBillInfos[formId].Add(row);
                    }
                    else
                    {
                        _queryParam.SupplyBill.Add(formId, new List<string>() { billTypeId });
                        _queryParam.SupplyBillInfos.Add(formId, new List<DynamicObject>() { row });
                    }
                }
            }
            if (!ListUtils.IsEmpty(stockBill))
            {
                // Only stock rows flagged IsUsedStock contribute their stock ids.
                _queryParam.StockId = stockBill.Where(w => DataEntityExtend.GetDynamicValue<bool>(w, "IsUsedStock", false))
                    .Select(s => DataEntityExtend.GetDynamicValue<long>(s, "StockId_Id", 0)).ToList();
            }
            // This also applies when stock rows exist but none is flagged, so StockId always holds
            // at least one id after this point.
            if (ListUtils.IsEmpty(_queryParam.StockId))
            {//仓库为空则默认添加虚拟仓,id=0
                _queryParam.StockId = new List<long>() { 0 };
            }
            DynamicObjectCollection privdedMaterial = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(filterParam.CustomFilter, "MaterialIds", null);
            if (!ListUtils.IsEmpty(privdedMaterial))
            {
                // Numbers feed the title field, and ids later fill FQueryMaterialIds; each list is
                // deduplicated on its own.
                _queryParam.MaterialNumbers = privdedMaterial.Select(s => DataEntityExtend.GetDynamicValue<DynamicObject>(s, "MaterialIds", null)
                                                .GetDynamicValue<string>("Number")).Distinct().ToList();
                this.QueryMaterialIds = privdedMaterial.Select(s => DataEntityExtend.GetDynamicValue<DynamicObject>(s, "MaterialIds", null)
                                                .GetDynamicValue<long>("Id")).Distinct().ToList();
            }
            else
            {
                // With no materials, the numbers are cleared and the ids emptied, so
                // SetQueryMaterialIds leaves the field untouched.
                _queryParam.MaterialNumbers.Clear();
                this.QueryMaterialIds = new List<long>();
            }
            _queryParam.IsConsiderReserve = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "IsConsiderReserve", false);
            _queryParam.SynQuery = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "SynQuery", false);
            _queryParam.IncludeScrap = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "IncludeScrap", false);
            _queryParam.NoIncludeSS = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "NoIncludeSS", false);
            _queryParam.DisBusUnitQty = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "DisBusUnitQty", false);
            _queryParam.LoadExpMsg = DataEntityExtend.GetDynamicObjectItemValue<bool>(filterParam.CustomFilter, "LoadExpMsg", false);
            _queryParam.ShowNoDemandMtrl = DataEntityExtend.GetDynamicObjectItemValue<bool>(filterParam.CustomFilter, "ShowNoDemandMtrl", false);
            _queryParam.IsExpandMaterial = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "IsExpandMtrl", false);
            _queryParam.IsExpandKeyItem = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "IsExpandKeyItem", false);
            _queryParam.OnlyDisNegInv = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "OnlyDisNegInv", null);
            _queryParam.ProSchedule = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "ProSchedule", null);
            // A blank ErpClsID still yields a one-element list holding an empty string.
            _queryParam.ClsIds = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "ErpClsID", null).Split(',').ToList();
            // Production and subcontract statuses are replaced only when non-blank; otherwise they
            // stay as cleared above.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "PrdStatus", null)))
            {
                _queryParam.MoStatus = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "PrdStatus", null).Split(',').ToList();
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "SubStatus", null)))
            {
                _queryParam.SubStatus = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "SubStatus", null).Split(',').ToList();
            }
            string planStrategys = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "PlanStrategy", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(planStrategys))
            {
                _queryParam.PlanStrategys = planStrategys.Split(',').ToList();
            }
            string mtoNos = DataEntityExtend.GetDynamicValue<string>(filterParam.CustomFilter, "MtoNos", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNos))
            {
                // Full-width semicolons are turned into ASCII ones before splitting, and blank
                // pieces are dropped; for example "A；B;;C" gives A, B, C.
                _queryParam.MtoNos = mtoNos.Replace("；", ";").Split(';')
                    .Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w)).ToList();
            }
            _queryParam.DisEmptyMtoNo = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "DisEmptyMtoNo", false);
            // Column visibility comes from the filter's column info, and the first entry for a key
            // wins.
            filterParam.ColumnInfo.ForEach(i =>
            {
                if (!_queryParam.ShowFields.Keys.Contains(i.Key))
                {
                    _queryParam.ShowFields.Add(i.Key, i.Visible);
                }
            });
            _queryParam.IncludeReserve = DataEntityExtend.GetDynamicValue<bool>(filterParam.CustomFilter, "IncludeReserve", false);
            DynamicObject materialBegin = DataEntityExtend.GetDynamicValue<DynamicObject>(filterParam.CustomFilter, "MaterialBegin", null);
            if (!ObjectUtils.IsNullOrEmpty(materialBegin))
            {
                _queryParam.BeginMaterialNumber = DataEntityExtend.GetDynamicValue<string>(materialBegin, "Number", null);
            }
            DynamicObject materialEnd = DataEntityExtend.GetDynamicValue<DynamicObject>(filterParam.CustomFilter, "MaterialEnd", null);
            if (!ObjectUtils.IsNullOrEmpty(materialEnd))
            {
                _queryParam.EndMaterialNumber = DataEntityExtend.GetDynamicValue<string>(materialEnd, "Number", null);
            }
            DynamicObjectCollection materialGroups = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(filterParam.CustomFilter, "MaterialGroups", null);
            if (!ListUtils.IsEmpty(materialGroups))
            {
                // Selected groups are expanded into subgroup ids by the service. When it returns
                // none, MaterialGroupIds is left as it was.
                List<long> groupIds = materialGroups.Select(s => DataEntityExtend.GetDynamicValue<long>(s, "MaterialGroups_Id", 0)).Distinct().ToList();
                List<long> subGroupIds = SupplyDemandStateRptServiceHelper.GetMtrlSubGroupIds(base.Context, groupIds);
                if (!ListUtils.IsEmpty(subGroupIds)) { _queryParam.MaterialGroupIds = subGroupIds; }
            }
            var timeFileds = SupplyDemandStateRptServiceHelper.GetWorkShopDays(this.Context, _queryParam.OrgIds, _queryParam.BeginDate, _queryParam.EndDate);
            // Working days of the organizations within the date range are stored as dates without
            // a time part.
            if (!ListUtils.IsEmpty(timeFileds)) { _queryParam.WorkShopDays = new HashSet<DateTime>(timeFileds.Select(s => DataEntityExtend.GetDynamicValue<DateTime>(s, "FDAY", default(DateTime)).Date)); }
        }

        private Dictionary<string, string> GetSignalDefine(DynamicObject param)
        {
            // Maps ten exception type codes to lamp texts stored in the user option under the
            // matching property names. A code whose option value is null still matches in
            // SetNRYGLamp and writes null as the lamp.
            var dic = new Dictionary<string, string>() {
                {"10", param.GetDynamicValue<string>("PartAhead") },
                {"11", param.GetDynamicValue<string>("AllAhead") },
                {"16", param.GetDynamicValue<string>("PartDelay") },
                {"15", param.GetDynamicValue<string>("AllDelay") },
                {"21", param.GetDynamicValue<string>("PartCancel") },
                {"20", param.GetDynamicValue<string>("AllCancel") },
                {"06", param.GetDynamicValue<string>("LastBeginDate") },
                {"07", param.GetDynamicValue<string>("LastFinishDate") },
                {"08", param.GetDynamicValue<string>("SugDelayFinishDate") },
                {"50", param.GetDynamicValue<string>("NoBom") }
            };
            return dic;
        }

        private void LocationSummays()
        {
            // Focuses the first FSummary row whose RowId matches, ignoring case, the SRowId of the
            // current FSSummary row. Nothing happens without a current row or a match.
            int fRow = 0;
            if (!View.Model.TryGetEntryCurrentRow("FSSummary", out DynamicObject selectS, out fRow))
            {
                return;
            }
            string rowId = selectS.GetDynamicValue<string>("SRowId");
            Entity railsEntity = View.BusinessInfo.GetEntity("FSummary");
            DynamicObjectCollection entrys = View.Model.GetEntityDataObject(railsEntity);
            foreach (DynamicObject d in entrys)
            {
                string id = d.GetDynamicValue<string>("RowId");
                if (StringUtils.EqualsIgnoreCase(rowId, id))
                {
                    int row = entrys.IndexOf(d);
                    View.SetEntityFocusRow("FSummary", row);
                    break;
                }
            }
        }

        private void LocationSSummays()
        {
            // Works in the opposite direction: from the current FSummary row to the first
            // FSSummary row with the same row identifier.
            int fRow = 0;
            if (!View.Model.TryGetEntryCurrentRow("FSummary", out DynamicObject scr, out fRow))
            {
                return;
            }
            string rowId = scr.GetDynamicValue<string>("RowId");
            Entity sSummaryEntity = View.BusinessInfo.GetEntity("FSSummary");
            DynamicObjectCollection entrys = View.Model.GetEntityDataObject(sSummaryEntity);
            foreach (DynamicObject d in entrys)
            {
                string id = d.GetDynamicValue<string>("SRowId");
                if (StringUtils.EqualsIgnoreCase(rowId, id))
                {
                    int row = entrys.IndexOf(d);
                    View.SetEntityFocusRow("FSSummary", row);
                    break;
                }
            }
        }

        private bool LocationRow(bool isNext = false)
        {
            // Searches FSummary for the FMaterialSearch text, starting at the current row, or at
            // the next one when isNext is set, then wraps around from the top. A match also moves
            // FSSummary through LocationSRow with the same isNext. Returns false for blank search
            // text or a grid with at most one row.
            bool location = false;
            string search = MFGBillUtil.GetValue<string>(View.Model, "FMaterialSearch", -1);
            int count = View.Model.GetEntryRowCount("FSummary");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(search) || count <= 1) { return location; }
            int fRow = View.Model.GetEntryCurrentRowIndex("FSummary");
            if (isNext)
            {
                fRow = fRow + 1;
            }
            DynamicObjectCollection entrys = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Summary");
            // The start is capped at count, so stepping past the last row goes straight to the
            // wrap-around loop. Example: count 9, current row 8, isNext: start 9, the first loop
            // is skipped and the second scans rows 0 to 8.
            fRow = fRow > count ? count : fRow;
            for (int i = fRow; i < count; i++)
            {
                string entryText = GetMatchText(entrys[i]);
                // Matching is a case-insensitive substring test against number, name and
                // specification joined by "||".
                if (entryText.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    View.SetEntityFocusRow("FSummary", i);
                    location = true;
                    break;
                }
            }
            // The wrap-around pass runs only when the start row is above 1 and no match was found
            // from the start onward.
            if (!location && fRow > 1)
            {
                for (int i = 0; i < fRow; i++)
                {
                    string entryText = GetMatchText(entrys[i]);
                    if (entryText.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        View.SetEntityFocusRow("FSummary", i);
                        location = true;
                        break;
                    }
                }
            }
            if (location)
            {
                LocationSRow(isNext);
            }
            return location;
        }

        private bool LocationSRow(bool isNext = false)
        {
            // Runs the same search on FSSummary, starting from that grid's own current row and
            // using GetSMatchText; LocationRow calls it only after a match in FSummary.
            bool location = false;
            string search = MFGBillUtil.GetValue<string>(View.Model, "FMaterialSearch", -1);
            int count = View.Model.GetEntryRowCount("FSSummary");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(search) || count <= 1) { return location; }
            int fRow = View.Model.GetEntryCurrentRowIndex("FSSummary");
            if (isNext)
            {
                fRow = fRow + 1;
            }
            DynamicObjectCollection sEntrys = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SSummary");
            fRow = fRow > count ? count : fRow;
            for (int i = fRow; i < count; i++)
            {
                string entryText = GetSMatchText(sEntrys[i]);
                if (entryText.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    View.SetEntityFocusRow("FSSummary", i);
                    location = true;
                    break;
                }
            }
            if (!location && fRow > 1)
            {
                for (int i = 0; i < fRow; i++)
                {
                    string entryText = GetSMatchText(sEntrys[i]);
                    if (entryText.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        View.SetEntityFocusRow("FSSummary", i);
                        location = true;
                        break;
                    }
                }
            }
            return location;
        }

        /// <summary>
        /// 若报表层级顺序、显示字段有修改则必须修改此处
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        private string GetMatchText(DynamicObject entry)
        {
            // The number comes from the material reference object, while name and specification
            // come from FSummary's own string columns. A missing material gives an empty number,
            // e.g. "||Bolt||M6".
            DynamicObject material = entry.GetDynamicValue<DynamicObject>("MaterialId");
            string number = material == null ? string.Empty : material.GetDynamicValue<string>("Number");
            return $"{number}||{entry.GetDynamicValue<string>("MaterialName")}||{entry.GetDynamicValue<string>("Specification")}";
        }

        /// <summary>
        /// 若报表层级顺序、显示字段有修改则必须修改此处
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        private string GetSMatchText(DynamicObject entry)
        {
            // FSSummary rows carry only the material reference, so number, name and specification
            // all come from the loaded material, with name and specification in the user's locale.
            // Without a material the text is empty, and since the search text is never blank, the
            // row never matches.
            DynamicObject material = entry.GetDynamicValue<DynamicObject>("SMaterialId");
            string text = string.Empty;
            if (!ObjectUtils.IsNullOrEmpty(material))
            {
                text = $"{material.GetDynamicValue<string>("Number")}||{material.GetDynamicValue<LocaleValue>("Name")[base.Context.UserLocale.LCID]}||{material.GetDynamicValue<LocaleValue>("Specification")[base.Context.UserLocale.LCID]}";
            }
            return text;
        }

        private void OpenDetailPage(string entiryKey, string colKey, int rowIndex)
        {
            // Reads the row identifier from FSRowId or FRowId depending on the clicked grid.
            // Unknown entity keys or blank ids fall back to a fresh Guid, which matches no key, so
            // the parent receives an empty list.
            string rowId = string.Empty;
            if (StringUtils.EqualsIgnoreCase(entiryKey, "FSSummary"))
            {
                rowId = MFGBillUtil.GetValue<string>(base.View.Model, "FSRowId", rowIndex);
            }
            else if (StringUtils.EqualsIgnoreCase(entiryKey, "FSummary"))
            {
                rowId = MFGBillUtil.GetValue<string>(base.View.Model, "FRowId", rowIndex);
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowId))
            {
                rowId = Guid.NewGuid().ToString();
            }
            List<DynamicObject> details;
            allDetailData.TryGetValue(rowId, out details);
            if (details == null) { details = new List<DynamicObject>(); }
            Field field = View.BillBusinessInfo.GetField(colKey);
            // The parent form reads these session values when its OpenDetail custom event is
            // raised. The RowId key carries the clicked column field's Id, not the row identifier.
            base.View.ParentFormView.Session.Add("DetailInfo", details);
            base.View.ParentFormView.Session.Add("RowId", field.Id);
            ((IDynamicFormViewService)base.View.ParentFormView).CustomEvents(base.View.PageId, "OpenDetail", string.Empty);
            // Sends the actions queued on the parent view, so the parent's reaction to OpenDetail
            // reaches the client.
            base.View.SendDynamicFormAction(base.View.ParentFormView);
        }

        private void SSummarySelectRowsTips(string entityKey, int row)
        {
            // Sums SSumDemandQty and SSumSupplyQty over the rows selected in FSSummary and shows
            // the totals as grid tips. Any selected index outside the rows cancels the tips, and a
            // total of zero or less is left out.
            if (!StringUtils.EqualsIgnoreCase(entityKey, "FSSummary"))
            {
                return;
            }
            Entity sSummaryEntity = View.BusinessInfo.GetEntity("FSSummary");
            DynamicObjectCollection entrys = View.Model.GetEntityDataObject(sSummaryEntity);
            EntryGrid entryGrid = View.GetControl<EntryGrid>("FSSummary");
            int[] selectrows = entryGrid.GetSelectedRows();
            if (ListUtils.IsEmpty(selectrows) || selectrows.Any(w => w < 0 || w >= entrys.Count))
            {
                return;
            }
            JSONArray array = new JSONArray();
            decimal sumDemandQty = 0;
            decimal sumSuppyQty = 0;
            foreach (int i in selectrows)
            {
                decimal demandQty = entrys[i].GetDynamicValue<decimal>("SSumDemandQty", 0);
                sumDemandQty += demandQty;
                decimal supplyQty = entrys[i].GetDynamicValue<decimal>("SSumSupplyQty", 0);
                sumSuppyQty += supplyQty;
            }
            if (sumDemandQty > 0)
            {
                Field demandField = View.BusinessInfo.GetField("FSSumDemandQty");
                JSONObject valuePair = new JSONObject();
                valuePair.Put("Caption", string.Format("{0}: ", demandField.Name[base.Context.UserLocale.LCID]));
                // The format drops trailing zeros, so 150.50 is shown as 150.5.
                valuePair.Put("Value", sumDemandQty.ToString("0.##########"));
                array.Add(valuePair);
            }
            if (sumSuppyQty > 0)
            {
                Field supplyField = View.BusinessInfo.GetField("FSSumSupplyQty");
                JSONObject valuePair2 = new JSONObject();
                valuePair2.Put("Caption", string.Format("{0}: ", supplyField.Name[base.Context.UserLocale.LCID]));
                valuePair2.Put("Value", sumSuppyQty.ToString("0.##########"));
                array.Add(valuePair2);
            }
            if (!ListUtils.IsEmpty(array))
            {
                View.GetControl<EntryGrid>("FSSummary").SetSelectRowsTips(array);
            }
        }

        private void SummarySelectRowsTips(string entityKey, int row)
        {
            // Does the same for FSummary by summing SumQty strings. Parts that do not parse, such
            // as slash-joined or blanked values from SetQtyFormat, add nothing. Example: selected
            // values "10", "" and "5.5" sum to 15.5.
            if (!StringUtils.EqualsIgnoreCase(entityKey, "FSummary"))
            {
                return;
            }
            Entity summaryEntity = View.BusinessInfo.GetEntity("FSummary");
            DynamicObjectCollection entrys = View.Model.GetEntityDataObject(summaryEntity);
            EntryGrid entryGrid = View.GetControl<EntryGrid>("FSummary");
            int[] selectrows = entryGrid.GetSelectedRows();
            if (ListUtils.IsEmpty(selectrows) || selectrows.Any(w => w < 0 || w >= entrys.Count))
            {
                return;
            }
            JSONArray array = new JSONArray();
            decimal sumQty = 0;
            foreach (int i in selectrows)
            {
                string qty = entrys[i].GetDynamicValue<string>("SumQty", null);
                decimal qtyValue = 0;
                if (Decimal.TryParse(qty, out qtyValue)) sumQty += qtyValue;
            }
            if (sumQty > 0)
            {
                Field field = View.BusinessInfo.GetField("FSumQty");
                JSONObject valuePair2 = new JSONObject();
                valuePair2.Put("Caption", string.Format("{0}: ", field.Name[base.Context.UserLocale.LCID]));
                valuePair2.Put("Value", sumQty.ToString("0.##########"));
                array.Add(valuePair2);
            }

            if (!ListUtils.IsEmpty(array))
            {
                View.GetControl<EntryGrid>("FSummary").SetSelectRowsTips(array);
            }
        }

        private void ReQueryMaterialIds()
        {
            // Takes material numbers and ids from the FQueryMaterialIds field and invokes a
            // refresh. An empty field returns early, so the previous selection stays in effect.
            DynamicObjectCollection privdedMaterial = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(View.Model.DataObject, "QueryMaterialIds", null);
            if (ListUtils.IsEmpty(privdedMaterial))
            {
                return;
            }
            _queryParam.MaterialNumbers = privdedMaterial.Select(s => DataEntityExtend.GetDynamicValue<DynamicObject>(s, "QueryMaterialIds", null)
                                                                      .GetDynamicValue<string>("Number")).Distinct().ToList();
            this.QueryMaterialIds = privdedMaterial.Select(s => DataEntityExtend.GetDynamicValue<DynamicObject>(s, "QueryMaterialIds", null)
                                                                      .GetDynamicValue<long>("Id")).Distinct().ToList();
            this.View.InvokeFormOperation(FormOperationEnum.Refresh);//重新刷新报表
        }
        private void SetQueryMaterialIds()
        {
            // Called at the end of every successful bind. It sets FQueryMaterialIds between
            // BeginIniti and EndIniti and then redraws that field; an empty id list leaves the
            // field as is.
            if (ListUtils.IsEmpty(this.QueryMaterialIds)) { return; }
            View.Model.BeginIniti();
            View.Model.SetValue("FQueryMaterialIds", this.QueryMaterialIds);
            View.Model.EndIniti();
            View.UpdateView("FQueryMaterialIds");
        }
    }
}
