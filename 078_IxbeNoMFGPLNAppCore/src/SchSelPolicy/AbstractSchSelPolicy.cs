/*
 * Finds demand rows in one bill form and appends each as a new row of the MRP parameter object's
 * ComputeData collection. Initialize must run first: it stores the context, the MRP data and the
 * three-string tuple, and loads the plan scheme when the MRP data names one. Execute selects the
 * columns named by the overridable key properties. It builds the where clause from a filter scheme
 * (GetFilterObject2) joined with a custom filter (GetCustFilterStr), which adds the data-map
 * filter, the cancel-status rule, a date window, selected bill types and the unapproved-CSD rule.
 * Subclasses supply form-specific field keys and may replace the date or custom filter.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 计划批次选择策略，提供计划需求批次选择功能；
    /// 该类主要负责筛选条件的处理，其他非自定义逻辑由UI层实现；
    /// 该类作为抽象类，具体的业务需要实现该，并建立对应的需求数据方案；
    /// </summary>
    public abstract class AbstractSchSelPolicy
    {
        /// <summary>
        /// MRP参数表单标识(数据映射用)；
        /// 只适于数据来源和计划需求单据是同一张表；
        /// </summary>
        protected abstract string MrpMdlNumber { get; }

        /// <summary>
        /// 日期筛选主键，用于将计划方案中起止日期转换为表达式；
        /// </summary>
        protected virtual string DateFilterKey { get => "FDate"; }

        /// <summary>
        /// 单据类型筛选键；
        /// </summary>
        protected virtual string BillTypeFilterKey { get => "FBillTypeId"; }

        /// <summary>
        /// 主键；
        /// </summary>
        protected virtual string PkKey { get => "FID AS FID"; }

        /// <summary>
        /// 单据编号键；
        /// </summary>
        protected virtual string BillNoKey { get => "FBillNo AS FBillNo"; }

        /// <summary>
        /// 分录主键；
        /// </summary>
        protected virtual string EPkKey { get => "FEntity_FEntryID AS FEntryId"; }

        /// <summary>
        /// 序号键；
        /// </summary>
        protected virtual string SeqKey { get => "FEntity_FSEQ AS FSeq"; }

        /// <summary>
        /// 物料键；
        /// </summary>
        protected virtual string MaterialKey { get => "FMaterialId AS FMaterialId"; }

        /// <summary>
        /// BOM键；
        /// </summary>
        protected virtual string BomKey { get => "FBOMID AS FBOMID";}

        /// <summary>
        /// 辅助属性键；
        /// </summary>
        protected virtual string AuxPropKey { get => "FAuxPropID AS FAuxPropID"; }

        /// <summary>
        /// Abstract organization column for the query; overrides must keep the alias FORGID,
        /// because Execute reads each row by that alias. The other keys follow the same rule with
        /// their own aliases (FID, FBillNo, FEntryId, FSeq, FMaterialId, FBOMID, FAuxPropID).
        /// </summary>
        protected abstract string OrgKey { get; }
        
        /// <summary>
        /// 计划批次选择上下文；
        /// </summary>
        protected Context Ctx { get; set; }

        /// <summary>
        /// MRP运算参数；
        /// </summary>
        protected DynamicObject MrpData { get; set; }

        /// <summary>
        /// 计划方案对象；
        /// </summary>
        protected DynamicObject PlanSchemeData { get; set; }

        /// <summary>
        /// 计划批次单据信息：单据标识，主键；数据来源标识；
        /// </summary>
        protected Tuple<string, string, string> SchSelInfo { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpData"></param>
        /// <returns></returns>
        public void Initialize(Context ctx, DynamicObject mrpData, Tuple<string, string, string> schSelInfo)
        {
            // Everything later in Execute reads this shared state, so Initialize must be called
            // before Execute. Item1 is used as the bill form id, Item2 as the filter scheme id and
            // Item3 as a base where clause.
            this.Ctx = ctx;
            this.MrpData = mrpData;
            this.SchSelInfo = schSelInfo;
            // The plan scheme is loaded only for an id above zero; otherwise PlanSchemeData is not
            // assigned. While it is null, the date, bill type and CSD filters are skipped, and the
            // start and end dates fall back to today.
            var schId = mrpData.GetDynamicValue<long>("PlanSchemaId_Id");
            if (schId > 0)
            {
                var PlanSchemeMeta = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME") as FormMetadata;
                PlanSchemeData = AppServiceContext.ViewService.LoadSingle(ctx, schId, PlanSchemeMeta.BusinessInfo.GetDynamicObjectType());
            }
        }

        /// <summary>
        /// Needs Initialize first; it changes nothing when the filter comes out empty or the query
        /// returns no rows.
        /// </summary>
        public void Execute()
        {
            //1-按照规则查询表单；
            //2-使用查询出来的数据填充ComputeData分录；
            var schSelBillNumber = this.SchSelInfo.Item1;
            var schSelDataSrc = this.SchSelInfo.Item2;

            #region 构建查询参数

            // The query runs against the bill form from Item1, so every selected key must be a
            // field of that form.
            var qbPara = new QueryBuilderParemeter()
            {
                FormId = schSelBillNumber
            };
            //所需字段；
            this.UpdateQbParaSelectItems(qbPara);       
            //通用过滤对象；
            var filterObject = this.GetFilterObject2(this.Ctx, this.SchSelInfo.Item1, this.SchSelInfo.Item2);
            // Turns the filter scheme settings into SQL text, passing the current time.
            var filterStr = filterObject.GetFilterSQLString(this.Ctx, DateTime.Now).StringNullTrim();
            //自定义过滤条件；
            var custFilterStr = this.GetCustFilterStr();

            //拼接
            qbPara.FilterClauseWihtKey = StringUtils.JoinFilterString(filterStr, custFilterStr);

            #endregion 构建查询参数

            //无过滤条件不查询；
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(qbPara.FilterClauseWihtKey))
            {
                // Stops without touching ComputeData, so the bill form is never queried with no
                // where clause at all.
                return;
            }

            //查询数据；
            var schSelData = AppServiceContext.QueryService.GetDynamicObjectCollection(this.Ctx, qbPara);

            // With no rows found, ComputeData is left as it was.
            if (!schSelData.IsEmpty())
            {
                //用结果数据填充NRM得出的计划需求单据单据；
                //1-通过标识获取类，实例化可需求对象；
                var mrpCalcBillMeta = AppServiceContext.MetadataService.Load(this.Ctx, "PLN_MRPCALCBILL") as FormMetadata;
                // New rows take the dynamic type of the FComputeEntity entity in PLN_MRPCALCBILL,
                // so they fit the ComputeData collection read from MrpData; appending changes the
                // caller's MRP data object directly.
                var enComputeData = mrpCalcBillMeta.BusinessInfo.GetEntity("FComputeEntity");
                var cmputeData = this.MrpData.GetDynamicValue<DynamicObjectCollection>("ComputeData");
                //2-赋值对应数据；
                foreach (var schSelItem in schSelData)
                {
                    //3-将数据对象填充；
                    var data = new DynamicObject(enComputeData.DynamicObjectType);
                    // Row values are read by the aliases given in the key properties, not by field
                    // names.
                    data["DemandOrgId_Id"] = schSelItem["FORGID"];
                    data["RelationBillNo"] = schSelItem["FBillNo"];
                    // Entry id and sequence are copied only when their keys are non-blank,
                    // matching UpdateQbParaSelectItems, which selects them only then; otherwise
                    // these relation fields stay unset.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(EPkKey))
                    {
                        data["RelationEntryId"] = schSelItem["FEntryId"];
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(SeqKey))
                    {
                        data["RelationEntrySeq"] = schSelItem["FSeq"];
                    }
                    // The relation form id comes from the bill form id in Item1, not from the
                    // query row.
                    data["RelationFormId_Id"] = schSelBillNumber;
                    data["RelationInterId"] = schSelItem["FID"];
                    data["RelationMaterialId_Id"] = schSelItem["FMaterialId"];
                    data["BomId_Id"] = schSelItem["FBOMID"];
                    data["AuxPropID"] = schSelItem["FAuxPropID"];

                    cmputeData.Add(data);
                }
            }
        }

        /// <summary>
        /// 更新筛选参数的获取数据字段；
        /// </summary>
        /// <param name="qbPara"></param>
        protected virtual void UpdateQbParaSelectItems(QueryBuilderParemeter qbPara)
        {
            // Each key string is a "field AS alias" pair handed to the selector as is; the aliases
            // are what Execute reads back.
            qbPara.SelectItems.Add(new SelectorItemInfo(this.OrgKey));
            qbPara.SelectItems.Add(new SelectorItemInfo(this.PkKey));
            qbPara.SelectItems.Add(new SelectorItemInfo(this.BillNoKey));
            // A blank entry key or sequence key adds no column, so forms without entry data can
            // turn them off.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(EPkKey))
            {
                qbPara.SelectItems.Add(new SelectorItemInfo(this.EPkKey));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(SeqKey))
            {
                qbPara.SelectItems.Add(new SelectorItemInfo(this.SeqKey));
            }
            qbPara.SelectItems.Add(new SelectorItemInfo(this.MaterialKey));
            qbPara.SelectItems.Add(new SelectorItemInfo(this.BomKey));
            qbPara.SelectItems.Add(new SelectorItemInfo(this.AuxPropKey));
        }

        /// <summary>
        /// 取得外部构建的过滤条件；
        /// </summary>
        /// <returns></returns>
        protected virtual string GetCustFilterStr()
        {
            // Item3 is the starting where clause; every later condition is joined onto it.
            var sqlWhere = this.SchSelInfo.Item3; //过滤条件排重
            //查询数据映射的额外筛选条件
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.MrpMdlNumber))
            {
                // Loads the MRP_DATAPOLICY map keyed by MrpMdlNumber; its DstFilter text, when
                // present, is added as a raw condition.
                var dataMapObj = MFGBillFieldLinkUtil.LoadDataMapObject(this.Ctx, "MRP_DATAPOLICY", this.MrpMdlNumber);
                if (dataMapObj != null)
                {
                    string strFilterMap = dataMapObj.GetDynamicValue<string>("DstFilter");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strFilterMap))
                    {
                        sqlWhere = StringUtils.JoinFilterString(sqlWhere, strFilterMap);
                    }
                }
            }

            //作废状态不查询；
            var billMetadata = AppServiceContext.MetadataService.Load(this.Ctx, this.SchSelInfo.Item1) as FormMetadata;
            // The cancel-status condition is added only when the bill form has a FCancelStatus
            // field of BillStatusField type; it keeps rows whose status column equals 'A', using
            // the field's key as the column name.
            if (billMetadata != null)
            {
                var billStatusField = billMetadata.BusinessInfo.GetField("FCancelStatus") as BillStatusField;
                if (billStatusField != null)
                {
                    var filterCancelStatus = string.Format(" {0}='A' ", billStatusField.Key);
                    sqlWhere = StringUtils.JoinFilterString(sqlWhere, filterCancelStatus);
                }
            }

            //日期过滤
            var startDate = this.GetStartDate();
            var endDate = this.GetEndDate();
            // The window is computed even when there is no plan scheme. GetDateFilter then returns
            // empty, and GetStartDate and GetEndDate fall back to today.
            var dateFilter = this.GetDateFilter(DateFilterKey, startDate, endDate);
            // GetStartDate returns a day at midnight and GetEndDate returns a day at 23:59:59, so
            // the window covers whole days at both ends.
            sqlWhere = StringUtils.JoinFilterString(sqlWhere, dateFilter);

            //单据类型过滤
            if (!ObjectUtils.IsNullOrEmpty(this.PlanSchemeData) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BillTypeFilterKey))
            {
                //若计划策略的计划需求单据只出现一条，但是只有FIsSelect=false 此处需要增加限定条件
                var billTypeLs = this.PlanSchemeData.GetDynamicValue<DynamicObjectCollection>("DSOption");
                // Only DSOption rows for this bill form (case-insensitive FormId_Id match) that
                // are marked IsSelect count; rows left unselected add no bill type.
                var billTypeData = billTypeLs.Where(w => w.GetDynamicValue<string>("FormId_Id").EqualsIgnoreCase(this.SchSelInfo.Item1) && w.GetDynamicValue<Boolean>("IsSelect", false)).ToList();
                // When no bill type is selected, no bill type condition is added and rows of every
                // bill type pass.
                if (!billTypeData.IsEmpty())
                {
                    var billTypeIds = billTypeData.Select(s => s.GetDynamicValue<string>("BillTypeId_Id")).ToList();
                    // Builds an IN list of the selected ids; for example, ids a and b give "
                    // FBillTypeId IN('a','b') ".
                    var filterBillType = string.Format(" {0} IN('{1}') ", this.BillTypeFilterKey, string.Join("','", billTypeIds));
                    sqlWhere = StringUtils.JoinFilterString(sqlWhere, filterBillType);
                }
            }

            //CSD未审核数据过滤
            sqlWhere = StringUtils.JoinFilterString(sqlWhere, this.GetCsdNoApproveFilter());

            // The result holds only the conditions that applied; each step adds its condition, or
            // nothing when the step does not apply.
            return sqlWhere;
        }

        /// <summary>
        /// 生成通用过滤对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        protected FilterObject GetFilterObject2(Context ctx, string formId, string schemeId)
        {
            // Creates one filter field for each select field of the form's query info that has an
            // appearance in the form's first layout. It then attaches the saved filter setting
            // when a scheme id is given.
            FilterObject filterObject = new FilterObject();

            ICommonFilterService commonFilterService = Kingdee.BOS.App.ServiceHelper.GetService<ICommonFilterService>();
            FormMetadata metaData = AppServiceContext.MetadataService.Load(ctx, formId) as FormMetadata;
            FilterMetaData filterMetaData = commonFilterService.GetFilterMetaData(ctx, "");
            filterObject.FilterMetaData = filterMetaData;

            // Assumes the form metadata loads and has at least one layout; fields are matched
            // against LayoutInfos[0] only.
            QueryInfo queryInfo = metaData.BusinessInfo.GetQueryInfo();
            LayoutInfo layoutInfo = metaData.LayoutInfos[0];
            foreach (SelectField selectField in queryInfo.SelectFields)
            {
                string key = selectField.RealKey;
                FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(key);

                // Select fields with no appearance in that layout are left out of the filter
                // object.
                if (fieldAppearance != null)
                {
                    FilterField filterField = CreateFilterField2(ctx, selectField, fieldAppearance);
                    filterObject.AddField(filterField);
                }
            }
            //补充过滤条件
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId))
            {
                // The scheme is loaded from BOS_FilterScheme by id. Its serialized Scheme text is
                // deserialized into a SchemeEntity, whose FilterSetting becomes the filter
                // object's setting.
                var filterFormMeta = AppServiceContext.MetadataService.Load(ctx, "BOS_FilterScheme") as FormMetadata;
                var filterFormDyObjType = filterFormMeta.BusinessInfo.GetDynamicObjectType();
                var schemeData = AppServiceContext.ViewService.LoadSingle(ctx, schemeId, filterFormDyObjType);
                if (!ObjectUtils.IsNullOrEmpty(schemeData))
                {
                    FilterScheme scheme = new FilterScheme(schemeData);
                    // An empty scheme text leaves Setting unassigned, so only the field list is
                    // set up.
                    if (!StringUtils.IsEmpty(scheme.Scheme))
                    {
                        DcxmlSerializer serializer = new DcxmlSerializer(new PreInsertDataDcxmlBinder());
                        SchemeEntity schemeObject = (SchemeEntity)serializer.DeserializeFromString(scheme.Scheme);
                        filterObject.Setting = schemeObject.FilterSetting;
                    }
                }
            }
            return filterObject;
        }

        /// <summary>
        /// 将查询字段转换为过滤对象字段；
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="selectField"></param>
        /// <param name="fieldAppearance"></param>
        /// <param name="refFieldAppearance"></param>
        /// <returns></returns>
        protected FilterField CreateFilterField2(Context ctx, SelectField selectField, FieldAppearance fieldAppearance, FieldAppearance refFieldAppearance = null)
        {
            // When refFieldAppearance is given, it supplies the compare group, default compare,
            // editors, sub-field sequence and date mask. Key, sequence, entity and element types
            // always come from fieldAppearance.
            FieldAppearance realFieldAppearance = fieldAppearance;

            if (refFieldAppearance != null)
            {
                realFieldAppearance = refFieldAppearance;
            }

            FilterField filterField = null;

            // Each of the three lookup select kinds becomes a FilterLookUpField, copying the
            // lookup field and display name from its own property pair; any other select field
            // becomes a plain FilterField.
            if (selectField is SelectComplexLookUpField)
            {
                filterField = new FilterLookUpField();
                ((FilterLookUpField)filterField).LookUpField = ((SelectComplexLookUpField)selectField).LookUpField;
                ((FilterLookUpField)filterField).SrcFieldName = ((SelectComplexLookUpField)selectField).DispalyFieldName2;
            }
            else if (selectField is SelectLookUpField)
            {
                filterField = new FilterLookUpField();
                ((FilterLookUpField)filterField).LookUpField = ((SelectLookUpField)selectField).LookUpField;
                ((FilterLookUpField)filterField).SrcFieldName = ((SelectLookUpField)selectField).DispalyFieldName;
            }
            else if (selectField is SelectFlexLookUpField)
            {
                filterField = new FilterLookUpField();
                ((FilterLookUpField)filterField).LookUpField = ((SelectFlexLookUpField)selectField).LookUpField2;
                ((FilterLookUpField)filterField).SrcFieldName = ((SelectFlexLookUpField)selectField).DispalyFieldName2;
            }
            else
            {
                filterField = new FilterField();

            }

            // The key comes from the appearance, while the field name and caption come from the
            // select field.
            filterField.Key = fieldAppearance.Key;
            filterField.Caption = selectField.Caption;
            filterField.FieldName = selectField.Key;
            filterField.Seq = fieldAppearance.Field.ListTabIndex;
            filterField.EntityKey = fieldAppearance.Field.EntityKey;
            filterField.FieldType = selectField.FieldType;
            filterField.CompareGroupID = realFieldAppearance.Field.ConditionType;
            filterField.DefaultCompareID = realFieldAppearance.Field.DefaultCondition;
            if (refFieldAppearance != null)
            {
                filterField.SubFieldSeq = refFieldAppearance.Tabindex;
            }
            filterField.Editor = realFieldAppearance.CreateFilterEditorControl();
            filterField.QuickFilterEditor = realFieldAppearance.CreateQuickFilterEditorControl();
            filterField.EntityCaption = fieldAppearance.Field.Entity.Name;
            filterField.ElementTypeID = fieldAppearance.ElementType;
            filterField.QuickFilterElementTypeID = fieldAppearance.GetQuickFilterElementType();
            // Without a region on the context, the field is returned without a date mask.
            if (ctx.Region == null)
            {
                return filterField;
            }
            //设置时间mask
            if (realFieldAppearance.Field is DateTimeField)
            {
                String mask = "";
                // A date field that does not use regional formatting keeps the appearance's own
                // mask (empty when it has none); a regional date or date-time field gets
                // "yyyy-MM-dd".
                if (!(realFieldAppearance.Field as DateTimeField).IsUseRegion)
                {
                    if (fieldAppearance.Mask != null)
                    {
                        mask = fieldAppearance.Mask;
                    }
                }
                else if (realFieldAppearance.Field is DateField)
                {
                    mask = "yyyy-MM-dd";
                }
                else
                {
                    mask = "yyyy-MM-dd";
                }

                // The mask is stored on the filter editor control.
                filterField.Editor.Put("mask", mask);
            }

            return filterField;
        }

        /// <summary>
        /// 取得日期过滤；
        /// </summary>
        /// <param name="dateFilterKey"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        protected virtual string GetDateFilter(string dateFilterKey, DateTime startDate, DateTime endDate)
        {
            // Returns empty when there is no plan scheme or when the DateFilterKey property is
            // blank; the check reads the property, not the dateFilterKey parameter.
            var dateFilter = string.Empty;

            if (ObjectUtils.IsNullOrEmpty(this.PlanSchemeData) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DateFilterKey))
            {
                return dateFilter;
            }

            // The start bound carries only the date part and the end bound carries the time too.
            // For example, key FDate gives " (FDate BETWEEN {ts'<start day>'} AND {ts'<end day>
            // 23:59:59'}) ".
            var dateStr1 = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";
            var dateStr2 = "{ts'" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            dateFilter = string.Format(" ({0} BETWEEN {1} AND {2}) ", dateFilterKey, dateStr1, dateStr2);

            return dateFilter;
        }

        /// <summary>
        /// 取得起始日期；
        /// </summary>
        /// <returns></returns>
        protected DateTime GetStartDate()
        {
            // Starts from the system date and moves back by CsdWillDays: by months when DateUnit
            // is "M" (any case), by days otherwise. A value of zero or below leaves today. For
            // example, 3 with unit M gives three months back, and 3 with any other unit gives
            // three days back.
            var startDate = AppServiceContext.GetSysDate(Ctx);
            if (this.PlanSchemeData == null)
            {
                return startDate.Date;
            }

            // Only the first CalcOption row of the plan scheme is read.
            var calcOption = this.PlanSchemeData.GetDynamicValue<DynamicObjectCollection>("CalcOption").FirstOrDefault();
            var csdWillDays = calcOption.GetDynamicValue<long>("CsdWillDays");

            if (csdWillDays > 0)
            {
                var dateType = calcOption.GetDynamicValue<string>("DateUnit");
                if (StringUtils.EqualsIgnoreCase(dateType, "M"))     //月
                {
                    startDate = startDate.AddMonths(-Convert.ToInt32(csdWillDays));
                }
                else
                {
                    startDate = startDate.AddDays(-Convert.ToInt32(csdWillDays));
                }
            }

            return startDate.Date;
        }

        /// <summary>
        /// 取得截至日期；
        /// </summary>
        /// <returns></returns>
        protected DateTime GetEndDate()
        {
            // Moves the system date forward by PlanHorizon in PHTimeUnit units: D adds days, W
            // adds 7 days each, M adds months and Y adds years. Any other unit code leaves today.
            // For example, horizon 2 with unit W ends fourteen days from today.
            var endDate = AppServiceContext.GetSysDate(Ctx);

            var planHorizon = this.PlanSchemeData == null ? 0 : this.PlanSchemeData.GetDynamicValue<long>("PlanHorizon");  
            // A nonzero horizon of any sign is applied, so a negative value moves the end date
            // earlier.
            if (planHorizon != 0)
            {
                var planType = this.PlanSchemeData.GetDynamicValue<string>("PHTimeUnit");
                switch (planType)
                {
                    case "D"://按天，默认当前日期的23；
                        endDate = endDate.AddDays(planHorizon);
                        break;
                    case "W":
                        endDate = endDate.AddDays(7 * planHorizon);
                        break;
                    case "M"://按月
                        endDate = endDate.AddMonths(Convert.ToInt32(planHorizon));
                        break;
                    case "Y"://按年
                        endDate = endDate.AddYears(Convert.ToInt32(planHorizon));
                        break;
                }
            }

            // The end is pushed to 23:59:59 of the resulting day, so the whole last day falls
            // inside the window.
            endDate = endDate.Date;
            endDate = endDate.AddHours(23).AddMinutes(59).AddSeconds(59);

            return endDate;           
        }

        /// <summary>
        /// 取得CSD未审核数据过滤；
        /// </summary>
        /// <returns></returns>
        /// <remarks>在计划策略的计划需求单据分录中，根据FCsdNoApprove和单据类型过滤数据；</remarks>
        protected string GetCsdNoApproveFilter()
        {
            // For each selected bill type of this form whose CsdNoApprove is false, adds "
            // ((FDocumentStatus='C' AND <key>='<id>') OR (<key><>'<id>')) ". Rows of that bill
            // type must then have document status C, while other bill types are not affected.
            // Returns empty without a plan scheme or a bill type key.
            var noCsdNoApproveFilter = string.Empty;

            if (ObjectUtils.IsNullOrEmpty(this.PlanSchemeData) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BillTypeFilterKey))
            {
                return noCsdNoApproveFilter;
            }

            var billTypeLs = this.PlanSchemeData.GetDynamicValue<DynamicObjectCollection>("DSOption");
            var billTypeData = billTypeLs.Where(w => w.GetDynamicValue<string>("FormId_Id").EqualsIgnoreCase(this.SchSelInfo.Item1) && w.GetDynamicValue<Boolean>("IsSelect", false)).ToList();

            if (!billTypeData.IsEmpty())
            {
                foreach (var billType in billTypeData)
                {
                    // When CsdNoApprove is true for a bill type, its rows are taken whatever their
                    // document status.
                    var csdNoApprove = billType.GetDynamicValue<Boolean>("CsdNoApprove");
                    if (!csdNoApprove) //不允许CSD未审核数据拉单时添加过滤条件；
                    {
                        var billTypeId = billType.GetDynamicValue<string>("BillTypeId_Id");
                        //CSD状态只有C和Z两种（Z是暂存态）
                        var filterCsdNoApprove = string.Format(" ((FDocumentStatus='C' AND {0}='{1}') OR ({0}<>'{1}')) ", 
                                                               this.BillTypeFilterKey, billTypeId);
                        // One condition is added per restricted bill type, so several restricted
                        // types all apply together.
                        noCsdNoApproveFilter = StringUtils.JoinFilterString(noCsdNoApproveFilter, filterCsdNoApprove);
                    }
                }
            }

            return noCsdNoApproveFilter;
        }
    }
}
