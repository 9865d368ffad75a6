/*
 * Finds stock whose re-inspection is due and turns it into stock inspection request bills, as a
 * scheduled task. Run sets the context's organization and picks organizations whose function list
 * includes "103". It loads QC control codes for those organizations. For each organization with
 * the quality parameter switched on, it asks GetNeedAppInspectInfos for rows not yet requested.
 * That method reads the organization's saved filter scheme through GetDefaultcheme and
 * InitQueryOption, then queries stock data. BuildStkAppInspects saves the rows as transfer bills,
 * converts them to request bills, deletes the transfer bills, and then drafts, saves, submits and
 * audits the requests, stopping at the first failed save or submit.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.QM.ParamOption;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.QM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 库存物料复检到期查询自动请检执行计划
    /// </summary>
    [Description("库存物料复检到期查询自动请检执行计划")]
    public class StkMtlReQcQueryImpPlanService : IScheduleService
    {
        private ITimeService timeService = ServiceHelper.GetService<ITimeService>();

        /// <summary>
        /// Stock organizations are handled one at a time. An organization is skipped when its
        /// IsStkMtrlReInspectQuery profile is false, when it has no QC control code, or when no
        /// rows come back. The whole run ends early when there is no stock organization or no
        /// control code at all.
        /// </summary>
        public void Run(Context ctx, Schedule schedule)
        {
            // The context's current organization is replaced by one built from organization 1. Its
            // function ids come from GetFunctions, so a non-numeric entry in that organization's
            // function string makes Convert.ToInt64 throw and stops the run here.
            Organization org = AppServiceContext.OrganizationService.ReadOrgInfoByOrgId(ctx, 1);
            ctx.CurrentOrganizationInfo = new OrganizationInfo()
            {
                ID = org.Id,
                Name = (string)org.Name,
                FunctionIds = GetFunctions(org.OrgFunctions),
                AcctOrgType = org.AcctOrgType
            };

            List<long> stockOrgIds = GetStockOrgIds(ctx);
            if (ListUtils.IsEmpty<long>(stockOrgIds))
            {
                return;
            }

            // Control codes are fetched once for all stock organizations and then grouped by
            // StockOrgId_Id. The loop therefore does one dictionary lookup per organization
            // instead of one service call.
            IEnumerable<DynamicObject> programQcCtrlCodes = AppServiceContext.
                GetService<IStkQcCtrlCodeService>().
                GetQcCtrlCodeByStkOrgIds2(ctx, stockOrgIds);
            if (ListUtils.IsEmpty<DynamicObject>(programQcCtrlCodes))
            {
                return;
            }
            // 分组处理
            Dictionary<long, IGrouping<long, DynamicObject>> dicQcCtrlCodes = programQcCtrlCodes.GroupBy(o => o.GetDynamicValue<long>("StockOrgId_Id", 0)).ToDictionary(d => d.Key);

            foreach (long stockOrgId in stockOrgIds)
            {
                // Read per organization from the MFG_QualityParamater profile; an unset value
                // defaults to false and skips the organization.
                bool isQuery = AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<bool>(ctx,
                    stockOrgId, "MFG_QualityParamater", "IsStkMtrlReInspectQuery", false);
                if (isQuery == false)
                {
                    // 未启用，不继续处理
                    continue;
                }

                IGrouping<long, DynamicObject> qcCtrlCodeGrouping = null;
                if (!dicQcCtrlCodes.TryGetValue(stockOrgId, out qcCtrlCodeGrouping))
                {
                    continue;
                }

                // Only the first control code in the organization's group is used; any further
                // codes for the same organization are ignored.
                List<DynamicObject> needAppInspectInfos = GetNeedAppInspectInfos(ctx, stockOrgId, qcCtrlCodeGrouping.FirstOrDefault());
                if (ListUtils.IsEmpty<DynamicObject>(needAppInspectInfos))
                {
                    continue;
                }

                //创建库存物料复检到期请检单
                BuildStkAppInspects(ctx, needAppInspectInfos);

            }

        }

        /// <summary>
        /// Returns the stock rows that still need a request. The list is empty when the control
        /// code has no stock status types, when the organization's FilterSheme profile names a
        /// scheme missing from the QM_StkMtlReinspExpirQueryFilter list, or when the query fails or
        /// returns nothing.
        /// </summary>
        private List<DynamicObject> GetNeedAppInspectInfos(Context ctx,long stockOrgId ,DynamicObject qcCtrlCode)
        {
            List<DynamicObject> needAppInspectInfos = new List<DynamicObject>();
            string stockStatusTypes = qcCtrlCode.GetDynamicObjectItemValue<string>("StockStatusType", null);
            bool isInspectEndTime = qcCtrlCode.GetDynamicObjectItemValue<bool>("IsInspectEndTime", false);

            if (!string.IsNullOrWhiteSpace(stockStatusTypes))
            {
                // Turns the comma list into a quoted list, so "A,B" becomes "'A','B'", which is
                // then passed on as stockStatusTypes.
                stockStatusTypes = "'" + stockStatusTypes.Replace(",", "','") + "'";
            }

            // Also reached when StockStatusType is null or blank, because the quoting above is
            // skipped; the method then returns the empty list without querying.
            if (stockStatusTypes.IsNullOrEmptyOrWhiteSpace())
            {
                return needAppInspectInfos;
            }

            //质量参数-方案列表
            Dictionary<string, Tuple<string, string>> filterSchemeList = AppServiceContext.
                GetService<IQMSystemParaService>().
                GetFilterSchemeList(ctx, "QM_StkMtlReinspExpirQueryFilter");

            string schemeId = AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<string>(ctx,
                stockOrgId, "MFG_QualityParamater", "FilterSheme", "");

            Tuple<string, string> schemeTuple = null;
            // The profile's scheme id must be a key of the scheme list; otherwise nothing is
            // queried for this organization.
            if (!filterSchemeList.TryGetValue(schemeId, out schemeTuple))
            {
                return needAppInspectInfos;
            }

            string schemeName = schemeTuple.Item2;
            // The saved scheme id is what is passed on as the scheme to load.
            FilterParameter filterParam = this.GetDefaultcheme(ctx, "QM_StkMtlReinspExpirQueryFilter", schemeId);
            // Only the material, stock and lot lists and the eight flags below come from the
            // scheme; StockOrgId comes from the loop, and stockStatusTypes and isInspectEndTime
            // come from the control code.
            StkMtlReinspExpirQueryOption queryOption = this.InitQueryOption(filterParam);

            InventoryQueryOption operOption = new InventoryQueryOption();
            operOption.StockOrgId = stockOrgId;
            operOption.mtrlIds = queryOption.MaterialIds; // 物料
            operOption.stockIds = queryOption.StockIds; // 仓库
            operOption.lotIds = queryOption.LotIds; // 批号
            operOption.CallSource = "StkMtrlReCheck";//调用来源
            operOption.stockStatusTypes = stockStatusTypes;
            //是否可用时间使用盘点结束时间
            operOption.isInspectEndTime = isInspectEndTime;
            operOption.isKeeper = queryOption.isKeeper;//保管者
            operOption.isKeeperType = queryOption.isKeeperType;//保管者类型
            operOption.isOrg = queryOption.isOrg;//库存组织
            operOption.isOwner = queryOption.isOwner;//货主
            operOption.isOwnerType = queryOption.isOwnerType;//货主类型
            operOption.isStock = queryOption.isStock;//仓库
            operOption.isStockLoc = queryOption.isStockLoc;//仓位
            operOption.isStockStatus = queryOption.isStockStatus;//库存状态

            IOperationResult result = AppServiceContext.GetService<IStockInspectService>().GetStkReinspExpirMtlData(ctx, operOption);
            // The hard cast throws InvalidCastException if FuncResult holds another type; a null
            // FuncResult passes the cast as null.
            List<DynamicObject> queryObjs = (List<DynamicObject>)result.FuncResult;

            // 查询成功且有数据
            if (result.IsSuccess && !ListUtils.IsEmpty<DynamicObject>(queryObjs))
            {

                // Keeps only rows whose IsAppInsp is exactly the string "0"; rows with any other
                // value or with null are dropped.
                needAppInspectInfos = queryObjs.Where(o => o.GetDynamicValue<string>("IsAppInsp", null) == "0").ToList();
            }

            return needAppInspectInfos;
        }

        /// <summary>
        /// Splits on commas and converts each part, so "101,103" gives [101, 103], and null or
        /// blank gives an empty list. An empty or non-numeric part, as in "101,,103", makes
        /// Convert.ToInt64 throw FormatException.
        /// </summary>
        private static List<long> GetFunctions(string functionStr)
        {
            List<long> functions = new List<long>();
            if (!functionStr.IsNullOrEmptyOrWhiteSpace())
            {
                var functionStrArr = functionStr.Split(new char[1] { ',' });
                functions = Array.ConvertAll(functionStrArr, a => Convert.ToInt64(a)).ToList();
            }
            return functions;
        }
        /// <summary>
        /// Reads every organization and keeps the ids whose comma-separated FORGFUNCTIONS has an
        /// element equal to "103".
        /// </summary>
        private List<long> GetStockOrgIds(Context ctx)
        {
            List<long> stockOrgIds = new List<long>();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendLine(" SELECT ORG.FORGID, ORG.FORGFUNCTIONS ");
            sbQuery.AppendLine(" FROM T_ORG_ORGANIZATIONS ORG ");

            DynamicObjectCollection dyOrgs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbQuery.ToString());
            if (ListUtils.IsEmpty<DynamicObject>(dyOrgs))
            {

                return stockOrgIds;
            }

            foreach (DynamicObject dy in dyOrgs)
            {
                var funcStr = dy.GetDynamicValue<string>("FORGFUNCTIONS", null);
                var funcArr = funcStr.Split(new char[1] { ',' });
                // Contains here is LINQ over the split array, so it compares whole elements:
                // "101,103" matches, while "1030" does not.
                if (funcArr.Contains("103"))
                {

                    stockOrgIds.Add(dy.GetDynamicValue<long>("FORGID", 0));
                }
            }

            return stockOrgIds;
        }

        /// <summary>
        /// Returns an empty FilterParameter when no scheme record has the given id or when its name
        /// equals "Default Scheme" ignoring case. Otherwise it fills CustomFilter from the scheme's
        /// XML and adds one column for each column entry whose V is 1.
        /// </summary>
        public FilterParameter GetDefaultcheme(Context ctx, string FormFilterId, string filterSchemeId)
        {
            FilterParameter filterParam = new FilterParameter();

            // schemeMeta supplies the type used to load the saved scheme record; queryMeta
            // supplies the form whose fields the custom filter is deserialized into.
            FormMetadata schemeMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BOS_FilterScheme", true);
            FormMetadata queryMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, FormFilterId, true);

            DynamicObject filterGlobal = Enumerable.OfType<DynamicObject>(MFGDataManagerUtil.LoadData(ctx, new object[]
            {
                filterSchemeId
            }, schemeMeta.BusinessInfo.GetDynamicObjectType())).FirstOrDefault<DynamicObject>();
            if (!ObjectUtils.IsNullOrEmpty(filterGlobal))
            {
                if (StringUtils.EqualsIgnoreCase(Convert.ToString(filterGlobal["FSchemeName"]), "Default Scheme"))
                {
                    return filterParam;
                }
                FilterScheme filterScheme = new FilterScheme(filterGlobal);
                // The scheme text is deserialized in two stages: first into a SchemeEntity, then
                // its CustomFilterSetting into a DynamicObject of the query form's type.
                SchemeEntity schemeInfo = (SchemeEntity)new DcxmlSerializer(new Kingdee.BOS.Core.Metadata.PreInsertData.PreInsertDataDcxmlBinder()).DeserializeFromString(filterScheme.Scheme, null);
                DcxmlBinder binder = new DynamicObjectDcxmlBinder(queryMeta.BusinessInfo);
                binder.OnlyDbProperty = false;
                // The binder's culture is taken from the user's locale LCID.
                CultureInfo cultureInfo = new CultureInfo(ctx.UserLocale.LCID);
                binder.Culture = cultureInfo;
                DcxmlSerializer serializer = new DcxmlSerializer(binder);

                DynamicObject globalFilter = (DynamicObject)serializer.DeserializeFromString(schemeInfo.CustomFilterSetting, null);
                // Columns are read only when the custom filter deserializes; otherwise
                // CustomFilter and ColumnInfo stay as created.
                if (!ObjectUtils.IsNullOrEmpty(globalFilter))
                {
                    // 过滤条件
                    filterParam.CustomFilter = globalFilter;

                    JSONArray columnSetting = new JSONArray(schemeInfo.ColumnSetting);
                    for (int i = 0; i < columnSetting.Count; i++)
                    {
                        var field = (Dictionary<string, object>)columnSetting[i];
                        // Each column entry is a dictionary; "V" decides whether the entry is
                        // taken, and "F" becomes both Key and FieldName.
                        int visible = DictionaryUtils.GetInt(field, "V");
                        if (visible == 1)
                        {
                            ColumnField col = new ColumnField();
                            col.Key = DictionaryUtils.GetString(field, "F");
                            col.FieldName = DictionaryUtils.GetString(field, "F");
                            filterParam.ColumnInfo.Add(col);
                        }
                    }
                }
            }
            return filterParam;
        }

        /// <summary>
        /// For the stock, material and lot filters, the ids are the MsterID of each referenced
        /// object. For example, two selected materials with MsterID 100 and 200 give MaterialIds
        /// [100, 200]. The eight flags are copied with false as the default. Filter, sort and
        /// visible column keys go to BaseQueryOption.
        /// </summary>
        private StkMtlReinspExpirQueryOption InitQueryOption(FilterParameter filterParam)
        {
            StkMtlReinspExpirQueryOption queryOption = new StkMtlReinspExpirQueryOption();

            // 仓库
            DynamicObjectCollection stocks = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("StockId", null);
            if (!ListUtils.IsEmpty<DynamicObject>(stocks))
            {
                List<long> stockIds = stocks.GetDynamicObjectColumnValues<DynamicObject>("StockId").Select(o => o.GetDynamicValue<long>("MsterID", 0)).ToList();
                queryOption.StockIds = stockIds;
            }
            else
            {
                // With no stocks in the filter, any list already present is cleared so StockIds
                // carries no ids; the clear is skipped when the list is empty.
                if (!ListUtils.IsEmpty<long>(queryOption.StockIds))
                {
                    queryOption.StockIds.Clear();
                }
            }

            // 物料
            DynamicObjectCollection materials = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("MaterialId", null);
            if (!ListUtils.IsEmpty<DynamicObject>(materials))
            {
                List<long> materialIds = materials.GetDynamicObjectColumnValues<DynamicObject>("MaterialId").Select(o => o.GetDynamicValue<long>("MsterID", 0)).ToList();
                queryOption.MaterialIds = materialIds;
            }
            else
            {
                if (!ListUtils.IsEmpty<long>(queryOption.MaterialIds))
                {
                    queryOption.MaterialIds.Clear();
                }
            }

            // 批号
            DynamicObjectCollection lots = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("LotId", null);
            if (!ListUtils.IsEmpty<DynamicObject>(lots))
            {
                List<long> lotIds = lots.GetDynamicObjectColumnValues<DynamicObject>("LotId").Select(o => o.GetDynamicValue<long>("MsterID", 0)).ToList();
                queryOption.LotIds = lotIds;
            }
            else
            {
                if (!ListUtils.IsEmpty<long>(queryOption.LotIds))
                {
                    queryOption.LotIds.Clear();
                }
            }

            queryOption.isKeeper = filterParam.CustomFilter.GetDynamicValue<bool>("IsKeeper", false);
            queryOption.isKeeperType = filterParam.CustomFilter.GetDynamicValue<bool>("IsKeeperType", false);
            queryOption.isOrg = filterParam.CustomFilter.GetDynamicValue<bool>("IsOrg", false);
            queryOption.isOwner = filterParam.CustomFilter.GetDynamicValue<bool>("IsOwner", false);
            queryOption.isOwnerType = filterParam.CustomFilter.GetDynamicValue<bool>("IsOwnerType", false);
            queryOption.isStock = filterParam.CustomFilter.GetDynamicValue<bool>("IsStock", false);
            queryOption.isStockLoc = filterParam.CustomFilter.GetDynamicValue<bool>("IsStockLoc", false);
            queryOption.isStockStatus = filterParam.CustomFilter.GetDynamicValue<bool>("IsStockStatus", false);

            queryOption.BaseQueryOption.FilterString = filterParam.FilterString;
            queryOption.BaseQueryOption.SortString = filterParam.SortString;
            // ShowFields is cleared first, so it holds only this filter's columns. Here
            // col.Visible is checked, separately from the V check done in GetDefaultcheme.
            queryOption.BaseQueryOption.ShowFields.Clear();
            foreach (ColumnField col in filterParam.ColumnInfo)
            {
                if (col.Visible)
                {
                    queryOption.BaseQueryOption.ShowFields.Add(col.Key);
                }
            }

            return queryOption;
        }

        /// <summary>
        /// Runs a strict sequence. Saving the rows as QM_StkAppTransBill bills comes first, then
        /// converting them, then deleting them, then draft, save, submit and audit of
        /// QM_STKAPPInspect bills. A failed transfer save, request save or submit ends the method.
        /// </summary>
        private void BuildStkAppInspects(Context ctx, List<DynamicObject> queryObjs)
        {

            //获取form表单元数据
            FormMetadata meta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "QM_StkAppTransBill", true);

            //通过查询对象构建待删除的转换单
            IOperationResult result = AppServiceContext
                .GetService<IStockInspectService>()
                .SaveQueryToTrans(ctx, queryObjs, meta.BusinessInfo);

            // When the transfer bills fail to save, nothing is converted and no request bill is
            // created.
            if (!result.IsSuccess)
            {
                return;
            }

            //通过转换单生成请检单
            List<object> billIds = new List<object>();
            List<ListSelectedRow> selectedRows = new List<ListSelectedRow>();
            // Each saved transfer bill gives its Id for the later delete and a ListSelectedRow on
            // QM_StkAppTransBill for the conversion; both lists keep the same order.
            foreach (DynamicObject dy in result.SuccessDataEnity)
            {
                // The long Id is boxed as object; ToString then gives its decimal text for the
                // selected row.
                object BillId = dy.GetDynamicValue<long>("Id", 0);
                billIds.Add(BillId);
                ListSelectedRow profileSelect = new ListSelectedRow(BillId.ToString(), "", 0, "QM_StkAppTransBill");
                selectedRows.Add(profileSelect);
            }

            // The conversion reads the transfer bills, so the delete has to come after it.
            List<DynamicObject> transBillObjs = AppServiceContext
             .GetService<IStockInspectService>()
             .TransConvertToStkApp(ctx, selectedRows);

            /*删除转换单*/
            AppServiceContext.DeleteService.Delete(ctx, billIds.ToArray(), meta.BusinessInfo.GetDynamicObjectType());

            /*保存请检单|提交请检单|审核请检单*/
            #region //保存  提交  审核请检单
            //清空单据编号。让新单据自动编号
            int count = transBillObjs.Count();
            for (int i = 0; i < count; i++)
            {
                transBillObjs[i]["BillNo"] = "";
            }

            //获取form表单元数据
            FormMetadata stkAppMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "QM_STKAPPInspect", true);


            //保存前暂存
            IDraftService tempSaveService = ServiceFactory.GetService<IDraftService>(ctx);
            // The draft runs on the same objects as the save; its result is not checked, so the
            // save runs either way.
            tempSaveService.Draft(ctx, stkAppMeta.BusinessInfo, transBillObjs.ToArray(), null, "");

            //保存
            result = AppServiceContext
               .SaveService
               .Save(ctx, stkAppMeta.BusinessInfo, transBillObjs.ToArray(), null, "");

            //保存失败直接退出
            if (result.IsSuccess == false)
            {
                // By this point the transfer bills are already deleted, and no later step runs.
                return;
            }
            //请检单保存成功后直接提交
            List<object> nbilllIds = new List<object>();
            // Submit and audit use only the ids of entities the save reports as successful.
            foreach (DynamicObject dy in result.SuccessDataEnity)
            {
                nbilllIds.Add(dy["Id"]);
            }

            // Submits with the operation number "Submit"; a failed submit skips the audit.
            result = AppServiceContext.
                SubmitService.Submit(ctx, stkAppMeta.BusinessInfo, nbilllIds.ToArray(), "Submit", null);


            //当提交失败，直接退出
            if (result.IsSuccess == false)
            {
                return;
            }

            //提交成功后直接审核
            OperateOption option = OperateOption.Create();
            // The audit runs with a default OperateOption, and its result is not checked; the
            // method ends either way.
            AppServiceContext.AuditService
                 .Audit(ctx, stkAppMeta.BusinessInfo, nbilllIds.ToArray(), option);

            #endregion
        }
    }
}
