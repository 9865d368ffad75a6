/*
 * Sets up the book, organization, policy, currency and period filter for cost reports that can be
 * opened directly, from a cost calculation sheet link, or from a parent report's current row. It
 * also builds a by-product cost report on a separate base class. On a build,
 * BuilderReportSqlAndTempTable asks CheckFilterConditionIsValid where the book id came from. Then
 * it either passes straight to the base build, or first wipes the custom filter with
 * ClearParentCustomFilter and refills it from the open parameters or the parent report's filter.
 * IsFirstLoad is the shared state that limits this refill to one build; later refreshes use the
 * filter as the user left it. ByProductCostRpt turns its filter into SQL conditions and, after the
 * base build, blanks repeated columns so each cost entry shows its values once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App.Core;

using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 报表服务插件（报表的后台逻辑）语句模板
    /// </summary>
    public abstract class AbstractCBReportService : AbstratCostReport
    {
        #region 属性
        /// <summary>
        /// 是否首次加载
        /// </summary>
        protected bool IsFirstLoad { get; set; }


        /// <summary>
        /// Lists the cost tables for split-table handling; each of the five table names is added
        /// twice, once with true and once with false, so both values of the flag are registered for
        /// every table.
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            List<Tuple<string, bool?>> list = new List<Tuple<string, bool?>>();
            list.Add(new Tuple<string, bool?>("T_CB_PROORDERINFO", true));
            list.Add(new Tuple<string, bool?>("T_CB_PROORDERINFO", false));
            list.Add(new Tuple<string, bool?>("T_CB_CostMatterial", true));
            list.Add(new Tuple<string, bool?>("T_CB_CostMatterial", false));
            list.Add(new Tuple<string, bool?>("T_CB_CostMatterialDetail", true));
            list.Add(new Tuple<string, bool?>("T_CB_CostMatterialDetail", false));
            list.Add(new Tuple<string, bool?>("T_CB_CostCalExpense", true));
            list.Add(new Tuple<string, bool?>("T_CB_CostCalExpense", false));
            list.Add(new Tuple<string, bool?>("T_CB_CostCalExpenseDetail", true));
            list.Add(new Tuple<string, bool?>("T_CB_CostCalExpenseDetail", false));
            return list;
        }
        /// <summary>
        /// 是否发布给客户
        /// </summary>
        protected bool IsDevelopByCustomer { get; set; }

        /// <summary>
        /// 当前登录语言
        /// </summary>
        public int LCID { get { return this.Context.UserLocale.LCID; } }

        /// <summary>
        /// Created on the first read of CBInternationalConst and then reused for the life of this
        /// service instance.
        /// </summary>
        private CBInternationalConst _CBInternationalConst;
        /// <summary>
        /// 国际化常量
        /// </summary>
        public CBInternationalConst CBInternationalConst
        {
            get
            {
                if (null == _CBInternationalConst)
                {
                    _CBInternationalConst = new CBInternationalConst();
                }

                return _CBInternationalConst;
            }
        }
        /// <summary>
        /// Zero means the timeout has not been fetched yet; see the CommandTimeOut getter.
        /// </summary>
        int _CommandTimeOut;
        /// <summary>
        /// 获取数据库的命令超时时间，避免在执行复杂计算的SQL时出现【执行超时】的问题
        /// </summary>
        public int CommandTimeOut
        {
            get
            {
                // Zero is the only "not loaded" marker, so if GetCommandTimeOut itself returns 0
                // the lookup runs again on every read; 1000 is the value handed to that helper.
                if (_CommandTimeOut == 0)
                {
                    _CommandTimeOut = IxbeNo.FIN.App.Core.CommonFunction.GetCommandTimeOut(1000);
                }
                return _CommandTimeOut;
            }
        }
        #endregion

        /// <summary>
        /// 初始化事件
        /// </summary>
        public override void Initialize()
        {
            IxbeNo.FIN.App.Core.CommonFunction.SetReportPropertyDisableQueryContext(this.Context, this.ReportProperty);

            base.Initialize();
            // Set after base.Initialize so that the first BuilderReportSqlAndTempTable call may
            // apply the external parameters; that method clears the flag once it has applied them.
            this.IsFirstLoad = true;
            IsDevelopByCustomer = false;

        }

        /// <summary>
        /// 把某个业务类中和单据类型相关的查询条件整理成公共的条件，如把库存业务中的“入库类型”整理成公共的“单据类型”
        /// </summary>
        public virtual void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
        }
        /// <summary>
        /// 选择成本计算单关联报表时把需要的参数传递到报表上
        /// </summary>
        /// <param name="openParam"></param>
        /// <param name="customFilter"></param>
        protected virtual void ConvertCostCalLinkParamToCustomFilterParam(Dictionary<string, Object> openParam, DynamicObject customFilter)
        {
            // 赋值账簿相关参数
            this.AcctgSystemId = Convert.ToInt32(openParam["FAcctgSysId"]);
            // Every openParam key read here must exist, because a missing key makes the dictionary
            // indexer throw; a key that is present but holds null becomes 0 through
            // Convert.ToInt32.
            customFilter["ACCTGSYSTEMID_Id"] = this.AcctgSystemId;
            IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(this.Context);
            // The Org_AccountSystem form metadata supplies the DynamicObjectType used for every
            // reference object below (book, organization, policy and currency), and each object
            // carries only Id, Name and Number.
            FormMetadata formMeta = (FormMetadata)metaDataService.Load(this.Context, "Org_AccountSystem", true); // 获取账簿的元数据
            DynamicObjectType formObjectType = formMeta.BusinessInfo.GetDynamicObjectType();
            DynamicObject obingVo = new DynamicObject(formObjectType);  // 使用元数据创建对象
            obingVo["Id"] = this.AcctgSystemId;  // 设置账簿Id
            obingVo["Name"] = openParam["FAcctgSysName"]; // 设置账簿名称
            obingVo["Number"] = openParam["FAcctgSysNumber"]; // 设置账簿编码
            customFilter["ACCTGSYSTEMID"] = obingVo;

            //初始化组织字段属性值
            this.AcctgOrgId = Convert.ToInt32(openParam["FAcctgOrgId"]);
            customFilter["ACCTGORGID_Id"] = this.AcctgOrgId;
            obingVo = new DynamicObject(formObjectType);  // 使用元数据创建对象
            obingVo["Id"] = this.AcctgOrgId;  // 设置组织Id
            obingVo["Name"] = openParam["FAcctgOrgName"]; // 设置组织名称
            obingVo["Number"] = openParam["FAcctgOrgNumber"]; // 设置组织编码
            customFilter["ACCTGORGID"] = obingVo;

            //初始化政策字段属性值
            this.AcctPolicyId = Convert.ToInt32(openParam["FAcctPolicyId"]);
            customFilter["ACCTPOLICYID_Id"] = this.AcctPolicyId;
            obingVo = new DynamicObject(formObjectType);  // 使用元数据创建对象
            obingVo["Id"] = this.AcctPolicyId;  // 设置政策Id
            obingVo["Name"] = openParam["FAcctPolicyName"]; // 设置政策名称
            obingVo["Number"] = openParam["FAcctPolicyNumber"]; // 设置政策编码
            customFilter["ACCTPOLICYID"] = obingVo;

            // The currency id is stored as it arrived, the name is looked up in the user's
            // language, and the number is left blank because openParam carries no currency number.
            customFilter["CurrencyID_Id"] = openParam["LocalCurrId"];
            obingVo = new DynamicObject(formObjectType); //使用元数据创建对象
            obingVo["Id"] = openParam["LocalCurrId"];
            long currentCurrId = Convert.ToInt64(openParam["LocalCurrId"]);
            string currentCurrencyName = GetCurrencyNameById(currentCurrId);
            obingVo["Name"] = currentCurrencyName;
            obingVo["Number"] = "";
            customFilter["CurrencyID"] = obingVo;

            // Year and period are narrowed to Int16; when the filter has end fields they receive
            // the same values, so the report covers that single period, e.g. year Y period 5 gives
            // start and end both at Y/5.
            this.Year = Convert.ToInt16(openParam["FYear"]);
            this.Period = Convert.ToInt16(openParam["FPeriod"]);
            customFilter["Year"] = this.Year;
            customFilter["Period"] = this.Period;
            //处理报表中存在结束期间等属性的报表
            if (customFilter.DynamicObjectType.Properties.ContainsKey("FEndYear"))
            {
                customFilter["FEndYear"] = this.Year;
                customFilter["FEndPeriod"] = this.Period;
                this.EndYear = this.Year;
                this.EndPeriod = this.Period;
            }
            //过滤明细界面是否显示材料明细
            if (customFilter.DynamicObjectType.Properties.ContainsKey("ISSHOWDETAIL"))
            {
                // Only filters that define ISSHOWDETAIL read it, but then openParam must contain
                // that key; a null value converts to false.
                customFilter["ISSHOWDETAIL"] = Convert.ToBoolean(openParam["ISSHOWDETAIL"]);
            }
        }

        /// <summary>
        /// 从业务类中生成给用户提供精度设置的字段，具体的转换参考成品入库报表实现。
        /// </summary>
        public virtual void GenerateDecimalControlField()
        {
        }

        /// <summary>
        /// 清空 Filter.CustomParams，子类可重写以添加个性化参数
        /// </summary>
        protected virtual void AddCustomParams(IRptParams filter)
        {
            // Removes every entry, including OpenParameter and the parent-report entries, so an
            // override that calls this first starts from an empty dictionary.
            filter.CustomParams.Clear();
        }

        /// <summary>
        /// 根据外部传入参数（成本计算单关联或上级报表）初始化过滤条件后生成报表数据临时表
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // 解析传入过滤参数
            long parentAcctgSystemId = 0;
            long filterAcctgSystemId = 0;
            // The out values decide the route: parentAcctgSystemId comes from OpenParameter or the
            // parent report's filter, and filterAcctgSystemId is read only when neither of those
            // returned early, so at most one of them is non-zero.
            bool flag = this.CheckFilterConditionIsValid(filter, out parentAcctgSystemId, out filterAcctgSystemId);
            // Example: a linked report refreshed a second time has parentAcctgSystemId > 0 and
            // IsFirstLoad false, so it is built from whatever filter the user has now set.
            if (parentAcctgSystemId > 0 && !IsFirstLoad)
            {
                // 非首次加载时，仍需原生方式处理报表数据
                base.BuilderReportSqlAndTempTable(filter, tableName);
                return;
            }
            else if (parentAcctgSystemId == 0 || filterAcctgSystemId > 0)
            {
                //非外部传参条件
                base.BuilderReportSqlAndTempTable(filter, tableName);
                return;
            }

            // Reached only when an external source supplied a book and this is the first load;
            // each path below clears the filter, refills it and builds the temp table itself, so
            // nothing is built here when neither path matches.
            if (flag && IsFirstLoad)
            {
                Dictionary<string, object> openParam = new Dictionary<string, object>();
                if (filter.CustomParams.ContainsKey("OpenParameter"))
                {
                    openParam = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
                    if (openParam != null && openParam.ContainsKey("FAcctgSysId"))
                    {
                        // Cleared before refilling so that a later refresh takes the ordinary
                        // build instead of reapplying the link values.
                        this.IsFirstLoad = false;
                        // Wipes the filter before refilling so no value left from the calling form
                        // mixes with the linked book, organization, policy and period.
                        this.ClearParentCustomFilter(filter);
                        this.ConvertCostCalLinkParamToCustomFilterParam(openParam, filter.FilterParameter.CustomFilter);
                        base.BuilderReportSqlAndTempTable(filter, tableName);
                    }
                }
                if (filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
                {
                    openParam = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;
                    if (openParam != null)
                    {
                        // Without the parent filter there is nothing to copy, so no temp table is
                        // built on this call.
                        if (!filter.CustomParams.ContainsKey("ParentReportFilter"))
                        {
                            return;
                        }
                        DynamicObject parentReportFilter = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter;
                        if (parentReportFilter["AcctgSystemId_Id"] != null)
                        {
                            // Same order as the link path: mark the load as done, wipe the filter,
                            // refill it, then build.
                            this.IsFirstLoad = false;
                            this.ClearParentCustomFilter(filter);
                            // The build runs with the book, organization, policy, currency and
                            // period refilled from the parent report's filter.
                            if (filter.FilterParameter.CustomFilter != null)
                            {
                                foreach (string name in new[] { "ACCTGSYSTEMID", "ACCTGSYSTEMID_Id", "ACCTGORGID", "ACCTGORGID_Id", "ACCTPOLICYID", "ACCTPOLICYID_Id", "CurrencyID", "CurrencyID_Id", "Year", "Period" })
                                {
                                    // Only properties present on both filter types are copied; a
                                    // name missing from either side stays cleared on this report's
                                    // filter.
                                    if (filter.FilterParameter.CustomFilter.DynamicObjectType.Properties.ContainsKey(name) && parentReportFilter.DynamicObjectType.Properties.ContainsKey(name))
                                    {
                                        filter.FilterParameter.CustomFilter[name] = parentReportFilter[name];
                                    }
                                }
                            }
                            base.BuilderReportSqlAndTempTable(filter, tableName);
                        }
                    }
                }
            }
        }

        protected virtual bool CheckFilterConditionIsValid(IRptParams filter, out long parentAcctgSystemId, out long filterAcctgSystemId)
        {
            // Returns true with parentAcctgSystemId set when OpenParameter carries FAcctgSysId or
            // the parent report's filter carries a book id, and false when that id is 0 or less.
            // Otherwise it reads the book from the current filter and throws a business exception
            // if no source gave one. Example: OpenParameter with FAcctgSysId 15 gives true and 15
            // at once; with FAcctgSysId 0 it gives false, both ids 0 and no exception.
            parentAcctgSystemId = 0;
            filterAcctgSystemId = 0;
            Dictionary<string, object> openParam = new Dictionary<string, object>();
            if (filter != null && filter.CustomParams != null && filter.CustomParams.ContainsKey("OpenParameter"))
            {
                openParam = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
                if (openParam != null && openParam.ContainsKey("FAcctgSysId"))  // 成本计算单关联过滤
                {
                    parentAcctgSystemId = Convert.ToInt64(openParam["FAcctgSysId"]);
                    return parentAcctgSystemId > 0;
                }
            }
            if (filter != null && filter.CustomParams != null && filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                openParam = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;
                // An empty parent row is ignored and the check falls through to the current
                // filter.
                if (openParam != null && openParam.Count > 0)  // 上级报表的当前行
                {
                    if (filter.CustomParams.ContainsKey("ParentReportFilter"))
                    {
                        DynamicObject parentReportFilter = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter;
                        if (parentReportFilter["AcctgSystemId_Id"] != null)
                        {
                            parentAcctgSystemId = Convert.ToInt64(parentReportFilter["AcctgSystemId_Id"]);
                            return parentAcctgSystemId > 0;
                        }
                    }
                }
            }
            if (filter != null && filter.FilterParameter.CustomFilter != null && filter.FilterParameter.CustomFilter["AcctgSystemId_Id"] != null)
            {
                filterAcctgSystemId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]);
            }

            // Both zero here means no source named a book, as when a report is opened plainly with
            // an empty book field.
            if (parentAcctgSystemId == 0 && filterAcctgSystemId == 0)
            {
                throw new KDBusinessException("CBReport", ResManager.LoadKDString("缺少必要参数，请先在过滤界面中设置参数！", "003217000022320", SubSystemType.FIN));
            }

            return true;

        }
        #region 私有函数

        /// <summary>
        /// 根据成本中心的过滤界面生成需要的账簿、期间等信息
        /// </summary>
        public string GetAcctFilterForBizOrg(AbstractFilterCondition condition)
        {
            // The returned fragment starts with AND and keeps a literal {0} after WHERE, which the
            // caller must fill, for example with string.Format, while the book id and main
            // organization id from condition are already written in.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" AND EXISTS (select 1 from T_ORG_ACCOUNTSYSTEM acctSys ");
            sb.AppendLine(" INNER JOIN T_ORG_ACCTSYSENTRY acctOrg on acctOrg.FACCTSYSTEMID=acctSys.FACCTSYSTEMID");
            sb.AppendLine(" INNER JOIN T_ORG_ACCTSYSDETAIL acctSubOrg on acctSubOrg.FEntryID=acctOrg.FEntryID");
            sb.AppendLine(" WHERE {0} ");
            sb.AppendFormat(" AND acctSys.FACCTSYSTEMID={0} AND acctOrg.FMAINORGID={1})", condition.AcntSystemId, condition.AcntOrgId);
            return sb.ToString();
        }


        /// <summary>
        /// 根据币别Id，使用当前登录语言获取到币别名称
        /// </summary>
        /// <param name="currencyId"></param>
        /// <returns></returns>
        private string GetCurrencyNameById(long currencyId)
        {
            // Reads the currency's FName for the user's locale through the query service with
            // bound parameters; when no row comes back the empty string becomes the filter's
            // currency name.
            QueryBuilderParemeter qBuilder = new QueryBuilderParemeter();
            qBuilder.FormId = "BD_Currency";
            qBuilder.SelectItems = new List<SelectorItemInfo>() { new SelectorItemInfo("FName") };
            qBuilder.FilterClauseWihtKey = "FCURRENCYID =@FCURRENCYID and FLOCALEID=@FLOCALEID ";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FCURRENCYID", DbType.Int64, currencyId));
            parameters.Add(new SqlParam("@FLOCALEID", DbType.Int64, this.Context.UserLocale.LCID));
            IQueryService queryService = ServiceHelper.GetService<IQueryService>();
            DynamicObjectCollection dynamicObjectCollection = queryService.GetDynamicObjectCollection(this.Context, qBuilder, parameters);
            if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
                return string.Empty;
            else
                return dynamicObjectCollection[0]["FName"].ToString();
        }

        private void ClearParentCustomFilter(IRptParams filter)
        {
            // A filter without type or property information is left untouched; otherwise every
            // writable property is set to null, read-only ones keep their values, and the filter
            // string and rows are cleared.
            if (filter.FilterParameter.CustomFilter == null ||
                filter.FilterParameter.CustomFilter.DynamicObjectType == null ||
                filter.FilterParameter.CustomFilter.DynamicObjectType.Properties == null)
            {
                return;
            }
            foreach (DynamicProperty dynamicProperty in filter.FilterParameter.CustomFilter.DynamicObjectType.Properties)
            {
                if (!dynamicProperty.IsReadOnly)
                {
                    filter.FilterParameter.CustomFilter[dynamicProperty] = null;
                }
            }
            filter.FilterParameter.FilterString = string.Empty;
            filter.FilterParameter.FilterRows.Clear();
        }
        #endregion
        #region 成员变量
        /// <summary>
        /// Localized total label, loaded once per instance when the field is initialized.
        /// </summary>
        protected string Summation = ResManager.LoadKDString("合计", "003218000008803", SubSystemType.FIN);
        #endregion
    }

    /// <summary>
    /// Derives from AbstractCBBillReportService rather than the class above; its build runs that
    /// base and then ClearUnDetailData on the filled table.
    /// </summary>
    [Description("副产品定额成本维护 报表服务插件")]
    public class ByProductCostRpt : AbstractCBBillReportService
    {
        /// <summary>
        /// Replaced on every GetCustomerFilter call with the condition read from the current
        /// filter.
        /// </summary>
        private CommonBillRptCondition FilterCondition { get; set; }
        protected override void InitCBParams()
        {
            base.InitCBParams();
            List<DecimalControlField> DecimalControlFieldList = new List<DecimalControlField>();
            // FPLANAMOUNT is shown with the precision held in FCURRENCYID_FPRICEDIGITS, the
            // currency's price digits.
            DecimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FPLANAMOUNT", DecimalControlFieldName = "FCURRENCYID_FPRICEDIGITS" });//总金额
            this.ReportProperty.DecimalControlFieldList = DecimalControlFieldList;

            this.FilterCondition = new CommonBillRptCondition();
        }

        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // FPLANAMOUNT is the single column totalled.
            return new List<SummaryField>() { new SummaryField("FPLANAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM) };
        }
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The order matters: the update in ClearUnDetailData works on the rows the base build
            // has just written to the temp table.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            ClearUnDetailData(tableName);
        }
        protected override string GetCustomerFilter(IRptParams filter)
        {
            StringBuilder filterSqlBuilder = new StringBuilder();
            this.FilterCondition = ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;
            // The organization list used for permissions is narrowed to the single accounting
            // organization from the filter.
            this.AuthorOrgIds = new List<long> { this.FilterCondition.AcntOrgId };
            // Ids are longs and go straight into the SQL text; product numbers are text and have
            // each single quote doubled, so A'1 becomes 'A''1'. A blank bound adds no condition,
            // leaving that end of the range open.
            filterSqlBuilder.AppendFormat(" {0}={1} ", "FACCTGSYSTEMID", this.FilterCondition.AcntSystemId);
            filterSqlBuilder.AppendFormat(" AND {0}={1} ", "FACCTGORGID", this.FilterCondition.AcntOrgId);
            filterSqlBuilder.AppendFormat(" AND {0}={1} ", "FACCTPOLICYID", this.FilterCondition.AcntPolicyId);
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartProduct.Number))
                filterSqlBuilder.AppendFormat(" AND FPRODUCTID.FNumber >= '{0}'", this.FilterCondition.StartProduct.Number.Replace("'", "''"));
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndProduct.Number))
                filterSqlBuilder.AppendFormat(" AND FPRODUCTID.FNumber <= '{0}'", this.FilterCondition.EndProduct.Number.Replace("'", "''"));
            return filterSqlBuilder.ToString();
        }
        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            CommonBillRptCondition condition = new CommonBillRptCondition();
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                // With no filter the new condition is returned as created, without reading any id
                // or product bound.
                return condition;
            }
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // The *_Id companion properties hold the plain ids of book, organization and policy.
            condition.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            condition.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            condition.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            condition.StartProduct = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTMATERIALID"));
            condition.EndProduct = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDMATERIALID"));
            return condition;
        }
        protected override string GetExtendSelectedFields(string defaultSelectedFields)
        {
            string selectFiled = base.GetExtendSelectedFields(defaultSelectedFields);
            // Appends the entry id so ClearUnDetailData can group by it; "FID" becomes
            // "FID,FBYPROCOSTENTRY_FEntryID", and a blank base result gives just
            // "FBYPROCOSTENTRY_FEntryID".
            return string.Format("{0}{1}{2}", selectFiled, string.IsNullOrWhiteSpace(selectFiled) ? "" : ",", "FBYPROCOSTENTRY_FEntryID");
        }
        private void ClearUnDetailData(string tableName)
        {
            // Keeps product number, name, specification, currency name and FALLPLANAMOUNT only on
            // the first row, by lowest FIDENTITYID, of each group of FID, FPRODUCTID and
            // FBYPROCOSTENTRY_FEntryID. Example: three rows of one group with identities 5, 6 and
            // 7 leave 5 intact, while 6 and 7 get blanks and 0.
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(" UPDATE {0} AS T0 SET ", tableName);
            sql.AppendFormat(" FPRODUCTID_FNumber=' ',");
            sql.AppendFormat(" FCURRENCYID_FName=' ',");
            //这些字段的清空是为了在SQLSERVER环境下必须在EXPORT的SELECT语句中包括GROUP BY中的字段
            sql.AppendFormat(" FPRODUCTID_FName=' ',");
            sql.AppendFormat(" FPRODUCTID_FSpecification=' ',");
            sql.AppendFormat(" FALLPLANAMOUNT=0");
            sql.AppendFormat(" WHERE NOT EXISTS(SELECT 1 FROM (");
            // FBYPROCOSTENTRY_FEntryID is present in the table because GetExtendSelectedFields
            // adds it to the selected fields.
            sql.AppendFormat(" SELECT MIN(FIDENTITYID) AS FIDENTITYID FROM {0} GROUP BY FID,FPRODUCTID,{1}_{2}) T1 ", tableName, "FBYPROCOSTENTRY", "FEntryID");
            sql.AppendFormat(" WHERE T0.FIDENTITYID=T1.FIDENTITYID)");
            DBUtils.Execute(this.Context, sql.ToString());
        }
    }
}
