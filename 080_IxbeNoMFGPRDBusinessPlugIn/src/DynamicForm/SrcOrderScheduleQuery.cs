/*
 * Builds a read-only grid showing how much production is scheduled per day for chosen sales orders
 * or forecasts, over a window of days that starts today. The form works on a copy of its metadata
 * (OnSetBusinessInfo, OnSetLayoutInfo), so ReBuildFields can drop and re-add one text column per
 * day (FDate1..FDateN) and record in fieldNameOfDate which date maps to which column. Refresh runs
 * FillEntity, which validates the header, fetches schedule rows, expands the BOMs they use and
 * rewrites material, BOM and unit data on the rows. UpdateResult and SetEntryObjects then sum
 * quantities per date into the day columns. Changing the column count, source type or bill numbers
 * clears the grid until the next refresh, and double-clicking a positive day cell opens a detail
 * form for that row and date.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 订单排产界面
    /// </summary>
    [Description("销售订单或预测单对应生产订单排产明细")]
    public class SrcOrderScheduleQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 业务对象模型
        /// </summary>
        private BusinessInfo _currInfo;

        /// <summary>
        /// BOM expansion options, rebuilt by BuildQueryOptionForBomExpand right before each
        /// expansion call in FillEntity, with a fresh expansion id every time.
        /// </summary>
        private MemBomExpandOption memBomExpandOption;

        /// <summary>
        /// 布局信息
        /// </summary>
        private LayoutInfo _currLayout;

        /// <summary>
        /// Number of day columns and so the query window: with the default 30 the grid covers
        /// currentDate through currentDate + 29 days. FDisplayDays overwrites it in DataChanged.
        /// </summary>
        private int colCount = 30;
        //当前日期
        private DateTime currentDate = DateTimeFormatUtils.BeginDateTimeOfDay(System.DateTime.Now);
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // License check run with the opening context before the form is shown.
            MFGLicenseVerifier.CheckDailyProduction(e.Context, 300);
        }

        /// <summary>
        /// 数据绑定完成
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Creates the day columns once data is bound, using colCount, and fills
            // fieldNameOfDate, which SetEntryObjects needs to place quantities.
            this.ReBuildFields(this.colCount);

        }

        /// <summary>
        /// 设置动态窗体的业务对象模型
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            //为当前设置动态建立的临时的模型
            FormMetadata metadata = (FormMetadata)ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData);
            // ReBuildFields later adds and removes fields on _currInfo and _currLayout, which come
            // from this copy rather than from OpenParameter.FormMetaData itself.
            this._currInfo = metadata.BusinessInfo;
            this._currLayout = metadata.GetLayoutInfo();

            // Both properties get the same object, so View.BusinessInfo and View.BillBusinessInfo
            // both see the day columns added later.
            e.BusinessInfo = this._currInfo;
            e.BillBusinessInfo = this._currInfo;
        }

        /// <summary>
        /// 设置布局信息
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            //当前布局信息为动态模型的布局信息，为了满足读取元数据流程
            e.LayoutInfo = this._currLayout;
            // _currLayout is only assigned in OnSetBusinessInfo, so this handler depends on that
            // one having run first; otherwise it would hand back null.
            e.BillLayoutInfo = this._currLayout;
        }

        /// <summary>
        /// 工具栏按钮
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            //导出、打印权限
            if (e.Operation.FormOperation.IsEqualOperation("EntityExport") || e.Operation.FormOperation.IsEqualOperation("Print"))
            {
                // Export and print are checked against the operation's own permission item for
                // this form; on failure the error names the operation in the user's locale and the
                // operation is cancelled.
                bool permission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id, e.Operation.FormOperation.PermissionItemId);
                if (!permission)
                {
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("没有销售订单排产查询的{0}权限", "0151515153530000017903", SubSystemType.MFG), e.Operation.FormOperation.OperationName[base.Context.UserLocale.LCID]));
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// 当某个字段的数据发生改变后触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Every branch below ignores an empty new value and a value equal to the old one, so
            // clearing a field does not wipe the grid.
            switch (e.Field.Key)
            {
                case "FDisplayDays"://列数
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) || e.NewValue == e.OldValue) break;

                    // Rows already in the grid were built for the old set of day columns, so after
                    // rebuilding the columns they are dropped; data comes back only on Refresh.
                    this.colCount = Convert.ToInt32(e.NewValue);
                    this.ReBuildFields(this.colCount);
                    //清空列表数据
                    Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                    DynamicObjectCollection _entrys = this.View.Model.GetEntityDataObject(entity);
                    _entrys.Clear();
                    break;
                case "FSourceCob"://需求来源处理
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) || e.NewValue == e.OldValue) break;

                    // Bill numbers of one source type do not apply to the other, so they are
                    // cleared. That nested change sets FBillNo to an empty value, which the
                    // FBillNo branch skips because of its empty check.
                    this.Model.SetValue("FBillNo", "");
                    //清空列表数据
                    Kingdee.BOS.Core.Metadata.EntityElement.Entity entity2 = this.View.BusinessInfo.GetEntity("FEntity");
                    DynamicObjectCollection _entrys2 = this.View.Model.GetEntityDataObject(entity2);
                    _entrys2.Clear();
                    break;
                case "FBillNo":
                    // A new bill selection clears the rows shown for the previous one; FillEntity
                    // reloads only on Refresh.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) || e.NewValue == e.OldValue) break;

                    //清空列表数据
                    Kingdee.BOS.Core.Metadata.EntityElement.Entity entity3 = this.View.BusinessInfo.GetEntity("FEntity");
                    DynamicObjectCollection _entrys3 = this.View.Model.GetEntityDataObject(entity3);
                    _entrys3.Clear();
                    break;
            }
        }


        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Only the FBillNo field opens the custom bill selection list; other F7 fields keep
            // their default behaviour.
            switch (e.FieldKey)
            {
                case "FBillNo"://需求单据编码，弹出列表框，可多选
                    ShowSrcBillListForm();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // Refresh is the only path that loads grid data.
                case "tbRefresh"://刷新
                    this.FillEntity();
                    break;
                case "tbExit":// 退出
                    this.View.Close();
                    break;
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Day column keys are FDate plus a 1-based index, so the first five characters tell a
            // day column apart from the fixed columns. Row -1 is a header click and is ignored.
            string colKeyPerfix = e.ColKey.Substring(0, 5);
            if (e.Row == -1 || !StringUtils.EqualsIgnoreCase(colKeyPerfix, "FDate"))
            {
                return;
            }
            //生产订单查看权限校验
            if (!ValidatePermission("PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有生产订单的查看权限！", "0151515153530000017220", SubSystemType.MFG));
                return;
            }
            //单据体行对象
            EntryEntity entrys = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObject currentRow = this.View.Model.GetEntityDataObject(entrys, e.Row);

            // Empty cells read as zero, so only cells with a positive scheduled quantity open the
            // detail form.
            decimal num = DataEntityExtend.GetDynamicObjectItemValue<decimal>(currentRow, e.ColKey, decimal.Zero);
            if (num <= decimal.Zero)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择数量>0的单元格！", "0151515153530000017221", SubSystemType.MFG));
                return;
            }
            // The date comes from the column index: FDate1 is currentDate, so a click in FDate5
            // gives currentDate + 4 days. SrcBillType falls back to "1" when SourceCob is empty.
            // IsCanModify comes from a second permission item on production orders.
            DailyScheduleDetailOption dailyOption = new DailyScheduleDetailOption
            {
                SrcBillType = DataEntityExtend.GetDynamicObjectItemValue<string>(this.View.Model.DataObject, "SourceCob", "1"),
                SrcBillId = DataEntityExtend.GetDynamicObjectItemValue<long>(currentRow, "SrcBiillId", 0),
                SrcEntryId = DataEntityExtend.GetDynamicObjectItemValue<long>(currentRow, "SrcBillEntryId", 0),
                SrcBillNoAndSeq = DataEntityExtend.GetDynamicObjectItemValue<string>(currentRow, "SrcBillNoAndSeq", ""),
                MaterialMasterId = DataEntityExtend.GetDynamicObjectItemValue<long>(currentRow, "MaterialId_Id", 0),
                BomMasterId = DataEntityExtend.GetDynamicObjectItemValue<long>(currentRow, "BomId_Id", 0),
                AuxId = DataEntityExtend.GetDynamicObjectItemValue<long>(currentRow, "AuxpropId_Id", 0),
                IsCanModify = ValidatePermission("PRD_MO", "f323992d896745fbaab4a2717c79ce2e"),
                CurrentScheduleDate = currentDate.AddDays(Convert.ToInt32(e.ColKey.Substring(5, e.ColKey.Count() - 5)) - 1)
            };
            // 生产订单
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            // The detail form opens floating and gets the option object under the key
            // dailyScheDetailOpt.
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.FormId = "PRD_DailyScheduleDetail";
            showParameter.CustomComplexParams.Add("dailyScheDetailOpt", dailyOption);
            this.View.ShowForm(showParameter);
        }

        public override void OnPrepareNotePrintData(PreparePrintDataEventArgs e)
        {
            base.OnPrepareNotePrintData(e);
            // The header source prints the single model data object and FEntity prints all current
            // grid rows. For any other data source id the list stays null when it is handed to
            // ReflushDynamicObjectTypeSource.
            List<DynamicObject> lstDynamicObjects = null;
            if (e.DataSourceId.Equals("FBillHead", StringComparison.OrdinalIgnoreCase))
            {
                lstDynamicObjects = new DynamicObject[] { this.View.Model.DataObject }.ToList();
            }
            if (e.DataSourceId.Equals("FEntity", StringComparison.OrdinalIgnoreCase))
            {
                lstDynamicObjects = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FEntity")).ToList();
            }
            e.DataObjects = (DynamicObject[])MFGCommonUtil.ReflushDynamicObjectTypeSource(this.View, this.View.BusinessInfo, e.DataSourceId, e.DynamicObjectType, lstDynamicObjects);
        }

        #region private method
        private bool VarifyBillHeadData()
        {
            var srcBillType = MFGBillUtil.GetValue<string>(this.View.Model, "FSourceCob");
            // FBillNo holds bill numbers joined by ';' (see ShowSrcBillListForm), so "SO001;SO002"
            // yields two numbers, and an empty field yields null.
            var srcBillNos = ObjectUtils.IsNullOrEmptyOrWhiteSpace(MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo")) ? null : MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo").Split(';').ToList();
            var displayDays = MFGBillUtil.GetValue<int>(this.View.Model, "FDisplayDays");
            // Source type "1" and "2" are the only accepted values; ShowSrcBillListForm treats "2"
            // as forecast and the rest as sales order.
            if (!StringUtils.EqualsIgnoreCase(srcBillType, "1") && !StringUtils.EqualsIgnoreCase(srcBillType, "2"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择正确的需求来源！", "0151515153530000017222", SubSystemType.MFG));
                return false;
            }
            if (ListUtils.IsEmpty(srcBillNos))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择响应的需求单据！", "0151515153530000017223", SubSystemType.MFG));
                return false;
            }
            // Zero or negative day counts are rejected here because they would give no day columns
            // and an end date before the start date.
            if (displayDays <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("显示日期需大于0小于等于100！", "0151515153530000017224", SubSystemType.MFG));
                return false;
            }
            return true;
        }
        private void FillEntity()
        {
            // Stops with a message shown when the source type, bill numbers or day count are
            // invalid, leaving the grid untouched.
            if (!VarifyBillHeadData()) return;
            // The window ends at currentDate + colCount - 1, the date of the last day column. With
            // 30 columns the query covers exactly the dates stored in fieldNameOfDate.
            SrcOScheQueryOption option = new SrcOScheQueryOption
            {
                currentStartDate = currentDate,
                currentEndDate = currentDate.AddDays(colCount - 1),
                srcBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo").Split(';').ToList(),
                srcBillType = MFGBillUtil.GetValue<string>(this.View.Model, "FSourceCob")
            };
            //获取需求单据对应的生产订单
            List<DynamicObject> resultTmp = SrcOrderScheduleServiceHelper.GetSalesOrderScheduleDetail(this.Context, option).ToList();
            // With no schedule rows the grid is emptied and redrawn, so stale rows from an earlier
            // query are never left on screen.
            if (ListUtils.IsEmpty(resultTmp))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("对应的需求单据未查询到存在生产订单排产数据，请重新选单！", "0151515153530000017225", SubSystemType.MFG));
                //清空列表数据
                Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                DynamicObjectCollection _entrys = this.View.Model.GetEntityDataObject(entity);
                _entrys.Clear();
                this.View.UpdateView("FEntity");
                return;
            }
            //源单物料内码
            List<DynamicObject> lstOrderMtlMaster = SrcOrderScheduleServiceHelper.GetSrcOrderMaterialMasterId(this.Context, option.srcBillNo).ToList();
            // Master ids of the materials on the source bills; UpdateResult gives these materials
            // display level 0 so they sort above their components.
            List<long> srcOrderMtlMasterIds = lstOrderMtlMaster.Select(x => DataEntityExtend.GetDynamicObjectItemValue<long>(x, "FMASTERID", 0)).ToList();
            // 获取需求单据明细行中物料和BOM的ID，将待展开的BOM数据传入，执行展开，将展开结果更新至单据体
            List<object> usedBomIds = resultTmp.Where(x => DataEntityExtend.GetDynamicObjectItemValue<long>(x, "FBomId", 0) > 0).Select(x => DataEntityExtend.GetDynamicValue<object>(x, "FBomId", null)).ToList();
            List<DynamicObject> lstBomExpandResult = new List<DynamicObject>();
            // Without any BOM the expansion is skipped and the dictionary stays empty. Rows still
            // appear, with DisplaySeq taken from the level map or set to 1.
            if (!ListUtils.IsEmpty(usedBomIds))
            {
                //构建投料展开，未传投料展开参数成本暗默认展开
                BuildQueryOptionForBomExpand();
                // 构造参数，生产展开
                var source = BuildBomExpandSourceData(usedBomIds.Distinct().ToList());
                // Distinct() keeps a BOM used by several schedule rows from being expanded more
                // than once.
                lstBomExpandResult = SrcOrderScheduleServiceHelper.GetBomQueryForwardResult(this.Context, source, memBomExpandOption);
            }
            Dictionary<long, List<DynamicObject>> dicBomExpandResult = BomExpandResultToDic(lstBomExpandResult);
            // 替换原BOM选项时，需要重新按照新的分录构造单据体数据
            resultTmp = AlterUseOrgMtrlAndBom(resultTmp);

            // Each group holds the schedule rows of one source bill entry; UpdateResult turns each
            // group into one or more grid rows.
            var resultGroups = resultTmp.GroupBy(x => DataEntityExtend.GetDynamicValue<long>(x, "FSrcBillEntryId", 0));

            UpdateResult(resultGroups, dicBomExpandResult, srcOrderMtlMasterIds);
        }

        /// <summary>
        /// 源产品和关联替代料处理
        /// </summary>
        /// <param name="result"></param>
        private List<DynamicObject> AlterUseOrgMtrlAndBom(List<DynamicObject> result)
        {
            // Material metadata is needed only to build a narrow object type for loading the
            // materials.
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_MATERIAL");
            // Ids are the master material ids of the rows; zero ids are skipped and duplicates
            // removed before loading.
            var materialIds = result.Where(x => DataEntityExtend.GetDynamicObjectItemValue<long>(x, "FMaterialMasterId", 0) > 0)
                    .Select(s => DataEntityExtend.GetDynamicObjectItemValue<object>(s, "FMaterialMasterId", null)).Distinct().ToArray();
            var materialProps = new List<string>() { "FMATERIALID", "FPRODUCEUNITID", "FMASTERID", "FBASEUNITID" };
            // The object type covers just the four listed fields, so only material id, master id,
            // base unit and production unit are loaded.
            DynamicObjectType dynamicObjectType = metadata.BusinessInfo.GetSubBusinessInfo(materialProps).GetDynamicObjectType();

            //获取物料信息
            Dictionary<long, DynamicObject> materialDatas = MFGServiceHelper.LoadWithCache(this.Context, materialIds.ToArray(), dynamicObjectType).ToDictionary(o => DataEntityExtend.GetDynamicObjectItemValue<long>(o, "Id", 0));

            //单位换算系数
            List<GetUnitConvertRateArgs> lstUnitConvertArgs = new List<GetUnitConvertRateArgs>();
            foreach (KeyValuePair<long, DynamicObject> kv in materialDatas)
            {
                // One conversion request per material, from its base unit to its production unit,
                // keyed by the material's Id so the result can be found again from the row's
                // FMaterialId.
                GetUnitConvertRateArgs item = new GetUnitConvertRateArgs()
                {
                   PrimaryKey = kv.Key,
                   MasterId = DataEntityExtend.GetDynamicObjectItemValue<long>(kv.Value, "MsterId", 0),
                   SourceUnitId = DataEntityExtend.GetDynamicObjectItemValue<long>(DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(kv.Value, "MaterialBase").FirstOrDefault(), "BaseUnitId_Id", 0),
                   DestUnitId = DataEntityExtend.GetDynamicObjectItemValue<long>(DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(kv.Value, "MaterialProduce").FirstOrDefault(), "ProduceUnitId_Id", 0)
                };
                lstUnitConvertArgs.Add(item);
            }

            // Rates come back in one batch call, keyed by each request's PrimaryKey.
            Dictionary<long, UnitConvert> convertRateDic = UnitConvertServiceHelper.GetUnitConvertRateList(this.Context, lstUnitConvertArgs);

            //替换物料
            UnitConvert convertRate = null;
            foreach (var item in result)
            {
                // A row's material is replaced by its master material, so rows for different use
                // organizations of one material show and group as one.
                if (DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FMaterialId", 0) != DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FMaterialMasterId", 0))
                {
                    DataEntityExtend.SetDynamicObjectItemValue(item, "FMaterialId", DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FMaterialMasterId", 0));
                }
                // Likewise the row's BOM becomes the master BOM, matching the FBomMasterId used as
                // grouping key in SetEntryObjects.
                if (DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FBomId", 0) != DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FBomMasterId", 0))
                {
                    DataEntityExtend.SetDynamicObjectItemValue(item, "FBomId", DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FBomMasterId", 0));
                }

                long preUnitId = DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FPrdUnitID", 0);
                // The production unit is taken from the master material's production data; the
                // row's unit is overwritten only when it differs.
                long prdUnitId = DataEntityExtend.GetDynamicObjectItemValue<long>(DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(materialDatas[DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FMaterialMasterId", 0)],
                                    "MaterialProduce").FirstOrDefault(), "ProduceUnitId_Id", 0);
                if (preUnitId != prdUnitId)
                {
                    DataEntityExtend.SetDynamicObjectItemValue(item, "FPrdUnitID", prdUnitId);
                }
                // FMaterialId now equals the master id, the key used for the conversion requests.
                // Without a rate, FPrdUnitQty keeps the value returned by the service.
                if (convertRateDic.TryGetValue(DataEntityExtend.GetDynamicObjectItemValue<long>(item, "FMaterialId", 0), out convertRate))
                {
                    //生产数 = 基本单位数 / 换算系数
                    DataEntityExtend.SetDynamicObjectItemValue(item, "FPrdUnitQty", convertRate.ConvertQty(DataEntityExtend.GetDynamicObjectItemValue<decimal>(item, "FBaseUnitQty", decimal.Zero), string.Empty));
                }
            }
            return result;
        }

        private void UpdateResult(IEnumerable<IGrouping<long, DynamicObject>> resultGroups,
            Dictionary<long, List<DynamicObject>> dicBomExpandResult, List<long> srcOrderMtlMasterIds)
        {
            //单据体对象
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity("FEntity");

            // Header values are read before CreateNewData replaces the data object, then written
            // back onto the new one.
            var srcBillType = MFGBillUtil.GetValue<string>(this.View.Model, "FSourceCob");
            var srcBillNos = ObjectUtils.IsNullOrEmptyOrWhiteSpace(MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo")) ? null : MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
            // 创建单据对象
            this.View.Model.BeginIniti();
            this._currInfo.GetDynamicObjectType(true);
            //需先重新创建，防止出现清空单据体后tmpData对象被清空
            //生成的数据行不会有行ID，所以需要清空单据体生成一个新的对象，防止之前缓存的对象中行ID影响后续界面操作
            this.View.Model.CreateNewData();
            // Restores the three header values on the new data object, so a later refresh or
            // double-click reads the same source type, bills and day count.
            this.Model.SetValue("FDisplayDays", colCount);
            this.Model.SetValue("FBillNo", srcBillNos);
            this.Model.SetValue("FSourceCob", srcBillType);
            DynamicObjectCollection entries = this.View.Model.GetEntityDataObject(entity);
            //按单据体中的明细行的元素对象进行循环处理
            entries.Clear();
            foreach (IGrouping<long, DynamicObject> resultOneGroup in resultGroups) //按源单分录内码分组
            {
                // BOM master ids of this entry's rows; a row without a BOM has id 0 and is skipped
                // below.
                List<long> BomMasters = resultOneGroup.Select(x => DataEntityExtend.GetDynamicObjectItemValue<long>(x, "FBomMasterId", 0)).ToList();//明细行对应到的物料BOM的ID
                //记录单据中的物料和它对应的层次,单据中的物料都是顶层
                Dictionary<long, int> oneEntryMarlMaster_DisplayLevel = new Dictionary<long, int>();
                List<DynamicObject> dicResultsOfSrcBill = new List<DynamicObject>(); //暂时存储源单内码相同分录的BOM展开结果
                foreach (long masterId in BomMasters)
                {
                    List<DynamicObject> bomExpandResultLitTmp = null;
                    if (masterId <= 0) //存在空BOM时，id传递为0，这里展开结果为空，不做处理
                        continue;
                    // If several rows of one entry share a BOM, its expansion is added once per
                    // row; that is harmless because only the smallest level per material is kept.
                    if (dicBomExpandResult.TryGetValue(masterId, out bomExpandResultLitTmp))
                    {
                        dicResultsOfSrcBill.AddRange(bomExpandResultLitTmp);
                    }
                }
                // The result maps each material master id of this entry to a display level, which
                // SetEntryObjects writes as DisplaySeq for sorting.
                foreach (DynamicObject bomResult in dicResultsOfSrcBill)
                {
                    long materialMasterId = DataEntityExtend.GetDynamicObjectItemValue<long>(DataEntityExtend.GetDynamicObjectItemValue<DynamicObject>(bomResult, "MaterialId", null), "MsterId", 0);
                    // Materials that appear on the source bills are pinned to level 0, whatever
                    // BOM level they turn up at.
                    if (srcOrderMtlMasterIds.Contains(materialMasterId))
                    {
                        //源单物料的显示层次为0
                        if (!oneEntryMarlMaster_DisplayLevel.Keys.Contains(materialMasterId))
                        {
                            oneEntryMarlMaster_DisplayLevel.Add(materialMasterId, 0);
                        }
                    }
                    else
                    {
                        //非源单物料取最小的BOM层次
                        int bomLevel = DataEntityExtend.GetDynamicObjectItemValue<int>(bomResult, "BomLevel", 0);
                        // Level-0 rows of other materials are ignored. For example, a component
                        // met at levels 2 and 1 ends at level 1, the shallowest place it occurs.
                        if (bomLevel != 0)
                        {
                            if (!oneEntryMarlMaster_DisplayLevel.Keys.Contains(materialMasterId))
                            {
                                oneEntryMarlMaster_DisplayLevel.Add(materialMasterId, bomLevel);
                            }
                            else if (oneEntryMarlMaster_DisplayLevel.Keys.Contains(materialMasterId) && oneEntryMarlMaster_DisplayLevel[materialMasterId] > bomLevel)
                            {
                                oneEntryMarlMaster_DisplayLevel[materialMasterId] = bomLevel;
                            }
                        }
                    }
                }
                // Appends this entry's grid rows to entries; ordering happens afterwards for all
                // entries together.
                SetEntryObjects(entries, oneEntryMarlMaster_DisplayLevel, resultOneGroup, entity);
            }
            //重新组织所有分录数据的升序排序：来源行，BOM展开的层次顺序号
            var orderEntries = entries.OrderBy(x => DataEntityExtend.GetDynamicObjectItemValue<long>(x, "SrcBiillId", 0))
                .ThenBy(o => DataEntityExtend.GetDynamicObjectItemValue<long>(o, "SrcBillEntryId", 0))
                .ThenBy(x => DataEntityExtend.GetDynamicObjectItemValue<int>(x, "DisplaySeq", 0))
                .ThenBy(n => DataEntityExtend.GetDynamicObjectItemValue<long>(n, "MaterialId_Id", 0))
                .ThenBy(x => DataEntityExtend.GetDynamicObjectItemValue<long>(x, "BomId_Id", 0))
                .ThenBy(m => DataEntityExtend.GetDynamicObjectItemValue<long>(m, "AuxpropId_Id", 0)
                ).ToList();
            // The collection is emptied and refilled so that the sorted order becomes the order on
            // screen.
            entries.Clear();
            //分录顺序赋值给原集合
            foreach (DynamicObject oneDynObjOredered in orderEntries)
            {
                entries.Add(oneDynObjOredered);
            }
            // Model对象的批量赋值已结束
            this.View.Model.EndIniti();
            //加载单据体的引用属性对象
            DBServiceHelper.LoadReferenceObject(this.View.Context, entries.ToArray(), entity.DynamicObjectType, false);
            //界面处理
            this.View.UpdateView();
        }

        /// <summary>
        /// 按BOM、辅助属性、物料分组创建分录行
        /// </summary>
        private void SetEntryObjects(DynamicObjectCollection entrys, Dictionary<long, int> oneEntryMarlMaster_DisplayLevel,
            IGrouping<long, DynamicObject> resultOneGroup, Kingdee.BOS.Core.Metadata.EntityElement.Entity entity)
        {
            // One grid row per distinct BOM master, aux property and material master within a
            // source entry; groupKey compares its three ids by value.
            IEnumerable<IGrouping<groupKey, DynamicObject>> groupedResultOrderbyMtrl = resultOneGroup.GroupBy(x => new groupKey
            {
                bomMasterId = DataEntityExtend.GetDynamicObjectItemValue<long>(x, "FBomMasterId", 0),
                auxId = DataEntityExtend.GetDynamicObjectItemValue<long>(x, "FAuxpropId", 0),
                materialMasterId = DataEntityExtend.GetDynamicObjectItemValue<long>(x, "FMaterialMasterId", 0)
            });
            foreach (IGrouping<groupKey, DynamicObject> resultGroupBymasterId in groupedResultOrderbyMtrl)
            {
                // 创建对象
                DynamicObject tmpEntryObject = new DynamicObject(entity.DynamicObjectType);
                // 子ID计数
                int index = 1;
                //物料对应日期生产数量
                Dictionary<DateTime, decimal> dicScheduleQty = new Dictionary<DateTime, decimal>();
                foreach (DynamicObject resultOrderByMtrl in resultGroupBymasterId)
                {
                    if (index == 1)
                    {
                        //填充表头
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "SrcBillNoAndSeq",
                            DataEntityExtend.GetDynamicObjectItemValue<string>(resultOrderByMtrl, "FSrcBillNo") + "_" + DataEntityExtend.GetDynamicObjectItemValue<string>(resultOrderByMtrl, "FSrcBillSeq"));
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "SrcBiillId", DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FSrcBiillId", 0));
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "SrcBillEntryId", DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FSrcBillEntryId", 0));
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "MaterialId_Id", DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FMaterialId", 0));
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "BaseUnitID_Id", DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FBaseUnitID", 0));
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "PrdUnitID_Id", DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FPrdUnitID", 0));
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "BomId_Id", DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FBomId", 0));
                        DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "AuxpropId_Id", DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FAuxpropId", 0));
                        int orderMtrlLevel = 0;
                        // For a material missing from the level map, DisplaySeq becomes index,
                        // which is always 1 at this point because this branch runs only for the
                        // first row.
                        if (oneEntryMarlMaster_DisplayLevel.TryGetValue(DataEntityExtend.GetDynamicObjectItemValue<long>(resultOrderByMtrl, "FMaterialMasterId", 0), out orderMtrlLevel))
                        {
                            DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "DisplaySeq", orderMtrlLevel);
                        }
                        else
                        {
                            DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, "DisplaySeq", index); //非源单物料，设置为子ID的顺序号
                        }
                    }
                    // Quantities of the same date are summed. Rows of 5 and 3 on today and 4 on
                    // tomorrow give FDate1 = 8 and FDate2 = 4.
                    DateTime scheduleDate = DataEntityExtend.GetDynamicObjectItemValue<DateTime>(resultOrderByMtrl, "FScheduleDate");
                    decimal dayMtrlScheduleIntQtyQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(resultOrderByMtrl, "FPrdUnitQty", decimal.Zero); //明细行上的物料需求数量,还原为生产单位数量
                    if (dicScheduleQty.Keys.Contains(scheduleDate))
                    {
                        dicScheduleQty[scheduleDate] = dicScheduleQty[scheduleDate] + dayMtrlScheduleIntQtyQty;
                    }
                    else
                    {
                        dicScheduleQty.Add(scheduleDate, dayMtrlScheduleIntQtyQty);
                    }

                    // Each summed date must be one of the dates ReBuildFields registered (midnight
                    // of a day in the window), because the dictionary indexer below has no
                    // fallback.
                    if (index == resultGroupBymasterId.Count())
                    {
                        foreach (KeyValuePair<DateTime, decimal> dtQty in dicScheduleQty)
                        {
                            string fieldName = this.fieldNameOfDate[dtQty.Key];
                            DataEntityExtend.SetDynamicObjectItemValue(tmpEntryObject, fieldName, dtQty.Value);
                        }
                    }
                    index++;
                }
                // The row is added even if it has no quantities, so it keeps its identity columns
                // and empty day cells.
                entrys.Add(tmpEntryObject);
            }
        }

        /// <summary>
        /// 将BOM展开结果按BOM主ID分组
        /// </summary>
        /// <param name="lstExpandResult"></param>
        /// <returns></returns>
        private Dictionary<long, List<DynamicObject>> BomExpandResultToDic(List<DynamicObject> lstExpandResult)
        {
            // Expansion output is a flat list in which each level-0 row starts a block and deeper
            // rows follow it. Blocks are keyed by the master id of the row's BOM.
            Dictionary<long, List<DynamicObject>> dicExpandResult = new Dictionary<long, List<DynamicObject>>();
            List<DynamicObject> resultLst = null;
            long bomId = 0;
            foreach (DynamicObject result in lstExpandResult)
            {
                bomId = DataEntityExtend.GetDynamicObjectItemValue<long>(DataEntityExtend.GetDynamicObjectItemValue<DynamicObject>(result, "BomId", null), "MsterId", 0);
                // A level-0 row with a new BOM master id starts a new list; every deeper row is
                // appended to the list in use. The code therefore relies on each BOM's child rows
                // directly following its level-0 row.
                if (DataEntityExtend.GetDynamicObjectItemValue<int>(result, "BomLevel", 0) == 0)
                {
                    if (!dicExpandResult.Keys.Contains(bomId))
                    {
                        resultLst = new List<DynamicObject>();
                        resultLst.Add(result);
                        dicExpandResult.Add(bomId, resultLst);
                    }
                    else
                    {
                        //展开结果有重复
                        resultLst.Add(result);
                        continue;
                    }
                }
                else
                {
                    resultLst.Add(result);
                }
            }
            return dicExpandResult;
        }

        /// <summary>
        /// 封装代展开的数据
        /// </summary>
        /// <param name="bomIds">需要展开的BOMID集合</param>
        /// <returns></returns>
        protected virtual List<DynamicObject> BuildBomExpandSourceData(List<object> bomIds)
        {
            // Returns null for an empty list; FillEntity only calls this with at least one id.
            if (ListUtils.IsEmpty(bomIds))
            {
                return null;
            }
            List<DynamicObject> source = new List<DynamicObject>();
            // 获取BOM元数据
            FormMetadata bomMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "ENG_BOM");
            // 批量加载BOM对象
            List<DynamicObject> bomObjs = MFGServiceHelper.LoadWithCache(this.Context, bomIds.ToArray(), bomMetadata.BusinessInfo.GetDynamicObjectType()).ToList();

            //查询BOM对应的物料信息
            var columns = new string[]
            {
                "FID",
                "FMaterialId.FMASTERID as MaterialMasterId",
                "FMATERIALID",
                "FUseOrgId",
                "FUNITID",
                "FBaseUnitId",
                "FParentAuxPropId"
            };

            var builderParemeter = new QueryBuilderParemeter()
            {
                FormId = "ENG_BOM",
                SelectItems = SelectorItemInfo.CreateItems(columns)
            };

            // The join against a table built from @ids limits the query to the requested BOMs.
            builderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                FieldName = "FID",
                TableName = "table(fn_StrSplit(@ids,',',1))",
                TableNameAs = "ts",
                ScourceKey = "FID"
            });
            var sqlParams = new List<SqlParam>(){
                      new SqlParam("@ids", KDDbType.udt_inttable, bomIds.Distinct().ToArray())
                };

            var bomInfos = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builderParemeter, sqlParams);
            // Keyed by FID, so each loaded BOM finds its query row by its Id.
            var bomInfoDic = bomInfos.ToDictionary(x => x["FID"].ConvertTo<long>(0));

            //构建单位换算参数类
            var args = new List<GetUnitConvertRateArgs>();
            foreach (var bomObj in bomObjs)
            {
                var bomId = Convert.ToInt64(bomObj["Id"]);
                DynamicObject bomInfo = null;
                if (bomInfoDic.TryGetValue(bomId, out bomInfo))
                {
                    var materialId = bomInfo["FMATERIALID"].ConvertTo<long>(0);
                    var materialMasterId = bomInfo["MaterialMasterId"].ConvertTo<long>(0);
                    var unitId = Convert.ToInt64(bomInfo["FUNITID"]);
                    var baseUnitId = Convert.ToInt64(bomInfo["FBaseUnitId"]);

                    //组织换算参数
                    args.Add(new GetUnitConvertRateArgs
                    {
                        PrimaryKey = bomObjs.IndexOf(bomObj),
                        MaterialId = materialId,
                        MasterId = materialMasterId,
                        SourceUnitId = unitId,
                        DestUnitId = baseUnitId
                    });
                }
            }
            //调用批量算法获取换算率
            var convertRates = UnitConvertServiceHelper.GetUnitConvertRateList(this.Context, args);

            //通过主键获取子件相关数据
            foreach (var bomObj in bomObjs)
            {
                var bomId = Convert.ToInt64(bomObj["Id"]);
                DynamicObject bomInfo = null;
                // BOMs missing from the query result produce no source row and so are not
                // expanded.
                if (bomInfoDic.TryGetValue(bomId, out bomInfo))
                {
                    var materialId = bomInfo["FMATERIALID"].ConvertTo<long>(0);

                    var unitId = Convert.ToInt64(bomInfo["FUNITID"]);
                    var baseUnitId = Convert.ToInt64(bomInfo["FBaseUnitId"]);
                    var userOgId = Convert.ToInt64(bomInfo["FUseOrgId"]);
                    var parentAuxPropId = Convert.ToInt64(bomInfo["FParentAuxPropId"]);

                    //构造记录
                    BomForwardSourceDynamicRow record = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                    record.MaterialId_Id = materialId;
                    record.BomId_Id = bomId;
                    // Each BOM is expanded for a need of 1 on currentDate. UpdateResult reads only
                    // levels and materials from the result, not quantities.
                    record.NeedQty = decimal.One;
                    record.NeedDate = currentDate;
                    record.UnitId_Id = unitId;
                    record.BaseUnitId_Id = baseUnitId;
                    // The BOM's use organization is passed as supply organization, and the parent
                    // aux property as the row's aux property.
                    record.SupplyOrgId_Id = userOgId;
                    record.AuxPropId = parentAuxPropId;
                    record.TimeUnit = "1";
                    source.Add(record.DataEntity);//构造记录
                }
            }
            return source;
        }
        /// <summary>
        /// 构建单ID展开参数
        /// </summary>
        private void BuildQueryOptionForBomExpand()
        {
            memBomExpandOption = new MemBomExpandOption();
            // Expansion goes down at most 30 levels. Virtual materials and skip rows are neither
            // expanded nor deleted.
            memBomExpandOption.ExpandLevelTo = 30;
            memBomExpandOption.ExpandVirtualMaterial = false;
            memBomExpandOption.DeleteVirtualMaterial = false;
            memBomExpandOption.DeleteSkipRow = false;
            memBomExpandOption.ExpandSkipRow = false;
            // A new id for every expansion run, since the option object is rebuilt on each
            // refresh.
            memBomExpandOption.BomExpandId = SequentialGuid.NewGuid().ToString();
            memBomExpandOption.ParentCsdYieldRate = false;
            memBomExpandOption.ChildCsdYieldRate = false;
            // Substitution is considered and substitute materials are expanded too, so they can
            // appear as components in the grid.
            memBomExpandOption.CsdSubstitution = true;
            memBomExpandOption.IsExpandSubMtrl = true;
            // Asks the expansion to apply data permissions.
            memBomExpandOption.Option.SetVariableValue("requireDataPermission", true);
        }

        /// <summary>
        /// 需求单据选择后回调处理
        /// </summary>
        private void ShowSrcBillListForm()
        {
            // Source type "2" opens forecasts; any other value, including empty, opens sales
            // orders.
            string srcBillType = DataEntityExtend.GetDynamicObjectItemValue<string>(this.View.Model.DataObject, "SourceCob", null);//需求来源单据类型
            string formId = (StringUtils.EqualsIgnoreCase(srcBillType, "2") ? "PLN_FORECAST" : "SAL_SaleOrder");//预测单/销售订单FORMID
            // 销售订单或预测单查看权限校验
            if (!ValidatePermission(formId, "6e44119a58cb4a8e86f6c385e14a17ad"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有对应需求单据的查看权限！", "0151515153530000017226", SubSystemType.MFG));
                return;
            }
            //销售订单或预测单
            ListSelBillShowParameter listShowParameter = new ListSelBillShowParameter()
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                IsShowApproved = true,
                IsLookUp = true,
                IsIsolationOrg = false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = "",
                    OrderBy = "FBILLNO DESC ",
                }
            };
            // Runs once the list closes; a cancelled or empty selection leaves FBillNo unchanged.
            this.View.ShowForm(listShowParameter, result =>
            {
                object objBills = result.ReturnData;
                if (objBills is ListSelectedRowCollection rows)
                {
                    if (rows.Count > 0)
                    {
                        // 选择了销售订单或预测单
                        object billNos = null;
                        // Several selected lines of one bill collapse to one number, so two lines
                        // of SO1 and one of SO2 give "SO1;SO2". Setting FBillNo clears the grid
                        // through DataChanged, as a manual change does.
                        billNos = string.Join(";", rows.Select(w => w.BillNo).Distinct());
                        this.View.Model.SetValue("FBillNo", billNos);
                    }
                }
            });
        }



        /// <summary>
        /// 验证用户是否有权限对单据进行某项操作
        /// </summary>
        /// <param name="formId">表单编码</param>
        /// <param name="permission">权限</param>
        /// <returns></returns>
        private bool ValidatePermission(string formId, string permission)
        {
            // Builds a business object from the form id and this model's subsystem id and asks the
            // platform whether the current user holds the given function permission; Passed is the
            // answer.
            Context currContext = this.Context;
            PermissionAuthResult result;
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = formId;
            businessObject.SubSystemId = this.View.Model.SubSytemId;
            result = PermissionServiceHelper.FuncPermissionAuth(currContext, businessObject, permission);
            return result.Passed;
        }

        /// <summary>
        /// 动态生成日期列表
        /// </summary>
        private void ReBuildFields(int fieldCount)
        {
            // 实体对象
            var entity = this._currInfo.GetEntity("FEntity");

            EntityAppearance entityAppearance = this._currLayout.GetEntityAppearance("FEntity");

            // Field count before removal; after removal it is read again and used as the starting
            // tab index for the new columns.
            int entityCount = (entity.Fields).Count;

            //先移除
            if (entityCount > 10)
            {
                // Walking from the end means that, if removal shortens entity.Fields, the indices
                // still to be visited stay valid.
                for (int i = entityCount - 1; i >= 0; i--)
                {
                    var tmpField = entity.Fields[i];
                    //日期字段 FDate
                    if (StringUtils.EqualsIgnoreCase(tmpField.Key.Substring(0, 5), "FDate"))
                    {
                        // Each day column is removed from both the model and the layout, so
                        // neither keeps a column for a date that is no longer shown.
                        _currInfo.Remove(tmpField);
                        Appearance appearance = _currLayout.GetAppearance(tmpField.Key);
                        _currLayout.Remove(appearance);
                    }
                }
                //重新获取字段数
                entityCount = (entity.Fields).Count;
            }

            DateTime begTime = currentDate; //分录第1列的日期
            // The map is rebuilt together with the columns, so it always matches the columns
            // currently defined.
            fieldNameOfDate.Clear();
            for (int i = 1; i <= fieldCount; i++)
            {
                //create model
                TextField newTextField = new TextField();
                // Columns are numbered from 1, and EntityRowDoubleClick turns that number back
                // into a date by adding number - 1 days.
                newTextField.Key = $"FDate{i}";
                // Caption is month/day without the year, so today at the 7th of March shows 3/7.
                newTextField.Name = new LocaleValue($"{begTime.Month}/{begTime.Day}");
                newTextField.PropertyName = newTextField.Key;
                newTextField.EntityKey = "FEntity";
                newTextField.Entity = entity;
                _currInfo.Add(newTextField);

                //create layout
                TextFieldAppearance newTextFieldLayout = new TextFieldAppearance();
                newTextFieldLayout.Key = newTextField.Key;
                newTextFieldLayout.Caption = newTextField.Name;
                newTextFieldLayout.EntityKey = newTextField.EntityKey;
                newTextFieldLayout.Width = new LocaleValue("80");
                newTextFieldLayout.LabelWidth = new LocaleValue("80");
                // Tab order continues after the remaining fields, so the new columns come after
                // them.
                newTextFieldLayout.Tabindex = entityCount + i;
                newTextFieldLayout.Field = newTextField;
                newTextFieldLayout.Locked = 3;
                _currLayout.Add(newTextFieldLayout);
                // Each day of the window gets its own key, so Add never meets a duplicate date
                // here.
                fieldNameOfDate.Add(begTime, $"FDate{i}");
                begTime = begTime.AddDays(1);
            }


            // 设置单据体不可编辑
            var f7EntityControl = View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FEntity");
            //禁用列设置
            f7EntityControl.SetAllowLayoutSetting(false);

            //界面动态日期列
            EntityAppearance entityLayout = this._currLayout.GetEntityAppearance("FEntity");
            // Pushes the updated entity layout to the grid control so the new day columns appear
            // on screen.
            f7EntityControl.CreateDyanmicList(entityLayout);
        }

        /// <summary>
        /// 储存界面填充的字段名和日期的关系
        /// Key:日期  Value:对应的字段名
        /// </summary>
        Dictionary<DateTime, string> fieldNameOfDate = new Dictionary<DateTime, string>();

        /// <summary>
        /// 分录行分组键
        /// </summary>
        private struct groupKey
        {
            /// <summary>
            /// groupKey is a struct, so its default equality compares all three ids; rows with
            /// equal BOM master, material master and aux property fall into one group.
            /// </summary>
            public long bomMasterId { get; set; }
            public long materialMasterId { get; set; }
            public long auxId { get; set; }
        }

        #endregion
    }
}
