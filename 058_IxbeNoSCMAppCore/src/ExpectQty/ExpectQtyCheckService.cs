/*
 * Checks whether a bill's rows would push the expected available quantity of their materials below
 * zero, as a Kingdee BOS business service run during a form operation. PreparePropertys asks for
 * the fields this check reads. DoActionBeforeTransaction uses CanCheck and GetNeedCheckedRows to
 * pick the rows to check. It builds a DataTable of row demand while the expected-quantity query
 * runs, bulk-inserts that table into a session temp table, sums demand per matching key, merges in
 * the expected in, out, stock and lock figures, and selects rows whose available quantity is
 * negative. Any such rows go into a KDInteractionException, thrown outside the transaction, that
 * either stops the operation or asks the user to continue. Instance fields such as
 * _billControlSetting, _mainOrgId, _needCheckedRows, _billNoList and the temp table names are set
 * early in DoActionBeforeTransaction and read by the later steps, so those steps must run in that
 * order.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.ExpectQty;
using IxbeNo.SCM.App.Core.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace IxbeNo.SCM.App.Core.ExpectQty
{
        /// <summary>
        /// 提交时预计可发量检查
        /// </summary>
        [Description("预计可发量检查服务")]
        public class ExpectQtyCheckService : AbstractAppBusinessService
        {

            #region properties 
            /// <summary>
            /// 预计可发量系统参数帮助类
            /// </summary>
            private ExpectQtySystemParameter ExpectParameter => ExpectQtySystemParameter.GetInstance(Context, false);

            /// <summary>
            /// 当前单据预计可发量量控制设置参数
            /// </summary>
            private ExpectQtySystemParameter.ExpectControlSetting _billControlSetting;

            /// <summary>
            /// 当前单据的主业务组织
            /// </summary>
            private long _mainOrgId;

            /// <summary>
            /// 变更订单标识
            /// </summary>
            private bool _isOrderChange;

            /// <summary>
            /// 当前需要进行预计可发量检查的行集合
            /// </summary>
            private List<DynamicObject> _needCheckedRows = new List<DynamicObject>();

            /// <summary>
            /// 当前需要进行检查的本次单据的编号列表
            /// </summary>
            private List<string> _billNoList = new List<string>();

            /// <summary>
            /// 是否忽略检查的标识
            /// </summary>
            private bool _ignoreCheck;

            /// <summary>
            /// 是否已抛出交互异常
            /// </summary>
            private bool _hasThrowException;

            /// <summary>
            /// 提交时预计可发量检查明细表的FORMID名称
            /// </summary>
            private string _checkDetailFormId = "Sal_ExpectQtyCheckDetail";

            /// <summary>
            /// 检查临时表名称
            /// </summary>
            private string _tempTableForCheck;

            /// <summary>
            /// 预计可发量明细临时表名称
            /// </summary>
            private string _tempTableForExpectDetail;

            /// <summary>
            /// 预计可发量检查明细BusinessInfo
            /// </summary>
            private BusinessInfo _expectQtyDetailBizInfo;

            /// <summary>
            /// 预计可发量明细BusinessInfo
            /// </summary>
            public BusinessInfo ExpectQtyDetailBizInfo
            {
                get
                {
                    // Loaded at most once per service instance; the same BusinessInfo is then used
                    // to type the rows read from the expected-detail temp table and to clone and
                    // save them.
                    if (_expectQtyDetailBizInfo == null)
                    {
                        var mataService = ServiceHelper.GetService<Kingdee.BOS.Contracts.IMetaDataService>();
                        // The SAL_ExpectQtyDetail metadata provides the DynamicObjectType that
                        // SaveExpQtyDetailToDb passes to ExecuteDynamicObject and OrmUtils.Clone,
                        // so its fields must match the columns of the temp table filled by the
                        // query service.
                        FormMetadata expectQtyDetailSchema = (FormMetadata)mataService.Load(this.Context, "SAL_ExpectQtyDetail", true);
                        _expectQtyDetailBizInfo = expectQtyDetailSchema.BusinessInfo;
                    }

                    return _expectQtyDetailBizInfo;
                }
            }
            /// <summary>
            /// 预计可发量检查结果集
            /// </summary>
            private ConcurrentBag<DynamicObject> _expectQtyDetails = new ConcurrentBag<DynamicObject>();

            /// <summary>
            /// 预计可发量服务
            /// </summary>
            private IExpectQtyQueryService _queryService;

            /// <summary>
            /// 预计可发量服务
            /// </summary>
            public IExpectQtyQueryService QueryService
            {
                get
                {
                    // Resolved lazily from the SCM ServiceFactory with this service's Context and
                    // then reused for both BuildDefaultQueryParameter and GetExpectQtyForCheck.
                    if (_queryService == null)
                    {
                        _queryService = IxbeNo.SCM.Contracts.ServiceFactory.GetService<IExpectQtyQueryService>(base.Context);
                    }
                    return _queryService;
                }
            }
            #endregion
            #region overrides
            /// <summary>
            /// 预处理进行表单服务，一般用于将关键字段准备到fieldKeys中
            /// </summary>
            /// <param name="fieldKeys">字段属性名</param>
            public override void PreparePropertys(List<string> fieldKeys)
            {
                // With no system parameter the method returns before base.PreparePropertys, so no
                // extra fields are requested at all; CanCheck then also returns false, so nothing
                // needs them.
                if (this.ExpectParameter == null)
                {
                    return;
                }

                base.PreparePropertys(fieldKeys);

                //当前订单的预计可发量控制参数
                var currentBillControlSetting = this.ExpectParameter.GetExpectControlSettingByFormId(this.FullBusinessInfo.GetForm().Id);

                if (currentBillControlSetting == null) { return; }

                // Every public property of the setting whose name ends with "KeyFieldProp" is
                // treated as a field descriptor with a Key, so a new descriptor added to the
                // setting is loaded without changing this code.
                var billControlSettingType = currentBillControlSetting.GetType();
                var fieldPropInfos = billControlSettingType.GetProperties();
                foreach (var propInfo in fieldPropInfos)
                {
                    if (propInfo.Name.EndsWith("KeyFieldProp"))
                    {
                        // Read through dynamic so any descriptor type exposing Key works; a null
                        // Key is skipped, which leaves that field unloaded and makes
                        // GetValueFromDynamicObjectByPropName return the default value for it.
                        dynamic fieldProp = propInfo.GetValue(currentBillControlSetting, null);
                        if (fieldProp.Key != null)
                        {
                            fieldKeys.Add(fieldProp.Key);
                        }
                    }
                }

                var formId = this.FullBusinessInfo.GetForm().Id;
                // Forms other than sales order and delivery notice load the direction fields that
                // CanCheck reads as TransferDirect or StockDirect and compares with
                // ControlStockDirection.
                if (!StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder") && !StringUtils.EqualsIgnoreCase(formId, "SAL_DELIVERYNOTICE"))
                {
                    fieldKeys.Add("FTransferDirect");
                    fieldKeys.Add("FStockDirect");
                }
                if (StringUtils.EqualsIgnoreCase(formId, "SAL_OUTSTOCK"))
                {
                    fieldKeys.Add("FReserveEntryId");
                }
                if (StringUtils.EqualsIgnoreCase(formId, "SAL_DELIVERYNOTICE"))
                {
                    //备货单发货下推发货通知的场景，单据类型按照来源单据备货单的类型去检查
                    fieldKeys.Add("FBackupStockId");
                    // RetrieveBillDateForCheck reads BackupStockId, BackupStockId_Id and
                    // BackupStockLocId only for the special delivery-notice bill type, where they
                    // replace the row's own stock and location.
                    fieldKeys.Add("FBackupStockLocId");
                }
                // RetrieveBillDateForCheck reads the loaded value as ConvertType and skips
                // lot-adjust rows whose value is "B".
                if (StringUtils.EqualsIgnoreCase(formId, "STK_LOTADJUST"))
                {
                    //批次调整的判断转换类型是直接换批时，不控制预计可发量
                    fieldKeys.Add("FConvertType");

                }

                var billTypeField = this.FullBusinessInfo.GetBillTypeField();
                // The bill type is needed by CanCheck for the BillTypeIds filter and by
                // RetrieveBillDateForCheck for the special delivery-notice branch.
                fieldKeys.Add(billTypeField.Key);

                try
                {
                    // GetNeedCheckedRows reads the link rows under this key to find each entry's
                    // upstream source; forms with no LinkSet or no link entity throw here, and the
                    // catch just leaves the key out.
                    var entryKey = this.FullBusinessInfo.GetForm().LinkSet.LinkEntitys[0].Key;
                    fieldKeys.Add(entryKey);
                }
                catch (Exception)
                {
                }
                // CanCheck reads the main organization from the first data entity to choose the
                // control setting by organization.
                fieldKeys.Add(this.FullBusinessInfo.MainOrgField.Key);
                string FSOByEntryId = "FSOEntryId";
                fieldKeys.Add(FSOByEntryId);
            }

            /// <summary>
            /// 是否支持移动端，默认不支持如果支持则自动添加表单中的其他关键字段到fieldKeys，自动开启批量处理能力
            /// </summary>
            public override bool SupportActionPoint => true;

            /// <summary>
            /// 是否开启批量处理能力，默认关闭
            /// </summary>
            public override bool RequestBatchProcess => true;

            /// <summary>
            /// 事务外方法
            /// </summary>
            /// <param name="e">数据交互参数</param>
            public override void DoActionBeforeTransaction(AppServiceNoTransArgs e)
            {
                //条件检查项配置为否时，不控制
                if (!this.IsPreconditionSatisfied(e)) { return; }
                //单体查询批单的列表界面进行生成下游单据的时候判断当前单据是否变更单
                Option.TryGetVariableValue("IsOrderChange", ref _isOrderChange);
                //清除交互标志避免第二次保存报错
                Option.SetIgnoreInteractionFlag(false);
                // Must be read before CanCheck, whose first test is _ignoreCheck; the variable
                // lets a caller skip the whole check for this operation.
                Option.TryGetVariableValue("IgnoreCheckSalAvailableQty", ref _ignoreCheck);
                //判断允许检查并且尚未进行可发量检查的时候才进行检查
                if (!this.CanCheck(e.DataEntities) || Option.HasInteractionFlag(_checkDetailFormId))
                {
                    // The option carries the interaction flag for the detail form id once that
                    // interaction has been answered, so a repeated run of the same operation does
                    // not check again.
                    return;
                }
                // Declared outside the session scope so the exception can be thrown after the
                // scope ends and after both temp tables are dropped.
                KDInteractionException interactionException = null;
                ExpectQtyQueryParameter queryParameter = null;
                DataTable checkDataTable = null;
                using (var sess = new SessionScope())
                {
                    // Must be created before RetrieveBillDateForCheck starts, because
                    // CreateDataTableForCheck names its DataTable after _tempTableForCheck and
                    // BulkInserts writes into the table with that name.
                    this._tempTableForCheck = this.CreateTempTableForCheck();
                    // Reading the bill rows runs on its own task while this thread builds the
                    // query parameter and runs the expected-quantity query; WaitAll joins them
                    // before checkDataTable is used and rethrows any task failure wrapped in an
                    // AggregateException.
                    var retrieveMainTask = Task.Factory.StartNew(() =>
                    {
                        checkDataTable = this.RetrieveBillDateForCheck(e.DataEntities);
                    });
                    // The parameter is narrowed to the material master ids and, if configured, the
                    // stock organizations found on the entries, so the expected query covers only
                    // what can match.
                    queryParameter = this.BuildExpectQtyQueryParameter(e.DataEntities);
                    // Returns the name of a temp table whose rows carry FQUERYID;
                    // MatchCheckDataWithExpectData filters on queryParameter.QueryId to read only
                    // this run's rows.
                    this._tempTableForExpectDetail = this.QueryService.GetExpectQtyForCheck(Context, queryParameter);
                    Task.WaitAll(new[] { retrieveMainTask });

                    // Every candidate row may have been dropped (no material, suite or service,
                    // NotExpQty stock, ignored negative stock), in which case both temp tables are
                    // dropped and the operation goes on without any interaction.
                    if (checkDataTable.Rows.Count == 0)
                    {
                        this.LogForIssueTracking("CheckDataTable", 0);

                        if (!this._tempTableForCheck.IsNullOrEmptyOrWhiteSpace())
                        {
                            DBUtils.DropSessionTemplateTable(Context, this._tempTableForCheck);
                        }
                        if (!this._tempTableForExpectDetail.IsNullOrEmptyOrWhiteSpace())
                        {
                            DBUtils.DropSessionTemplateTable(Context, this._tempTableForExpectDetail);
                        }
                        return;
                    }

                    // Runs before BulkInserts, so any change it makes to checkDataTable reaches
                    // the temp table.
                    ExpectQtyCheckHelper.SetLockQtyForCurrentBill(Context, this._billControlSetting, e.DataEntities, checkDataTable);

                    // BulkInserts uses the DataTable's TableName, which is _tempTableForCheck, so
                    // the column names from CreateDataTableForCheck must match the temp table's
                    // columns.
                    DBUtils.BulkInserts(this.Context, checkDataTable);

                    // Summing comes before matching because the match subtracts FBASEUNITQTY from
                    // the availability; after summing, each row holds the total demand of its key
                    // group rather than its own quantity.
                    this.MergeAndSumBillQty();
                    this.MatchCheckDataWithExpectData(queryParameter.QueryId);

                    // Only rows whose FAVBBASEQTY ended below zero come back; an empty collection
                    // makes BuildInteractionException return null.
                    var outOfStockData = this.GetOutOfStockData();
                    this.LogForIssueTracking("OutOfStockData", outOfStockData.Any());
                    interactionException = this.BuildInteractionException(outOfStockData, queryParameter.QueryId);
                    // Details are saved for later viewing when a shortage was found or when issue
                    // logging is on, even if no interaction is raised.
                    if (interactionException != null || this.ExpectParameter.EnableLogForIssueTracking)
                    {
                        this.LogForIssueTracking("QueryId", queryParameter.QueryId);
                        this.SaveExpQtyDetailToDb();
                    }
                    // Both temp tables are dropped before any exception is thrown, so they do not
                    // remain in the session when the operation stops.
                    if (!this._tempTableForCheck.IsNullOrEmptyOrWhiteSpace())
                    {
                        DBUtils.DropSessionTemplateTable(Context, this._tempTableForCheck);
                    }
                    if (!this._tempTableForExpectDetail.IsNullOrEmptyOrWhiteSpace())
                    {
                        DBUtils.DropSessionTemplateTable(Context, this._tempTableForExpectDetail);
                    }
                }
                // 事务外抛出异常，弹出交互 
                if (interactionException != null)
                {
                    // DoActionAfterTransaction reads this flag to save the collected check details
                    // a second time.
                    _hasThrowException = true;
                    throw interactionException;
                }
            }

            /// <summary>
            /// 校验该服务触发的条件,如果返回false则不会触发该服务
            /// 是否符合设置的条件（setting）
            /// </summary>
            /// <param name="e"></param>
            /// <returns></returns>
            private bool IsPreconditionSatisfied(AppServiceNoTransArgs e)
            {
                // An empty precondition means the service runs for every data entity.
                if (this.FormBusinessService.PreCondition.IsNullOrEmptyOrWhiteSpace())
                {
                    return true;
                }

                // The results are combined with AND across the batch, so a single data entity that
                // fails the condition turns the check off for all of them.
                bool verifyResult = true;
                foreach (var dataEntity in e.DataEntities)
                {
                    // A fresh model proxy is built for each data entity so the expression is
                    // evaluated against that entity alone.
                    using (var modelProxy = DynamicFormModelHelper.CreateModelProxy(Context, BusinessInfo))
                    {
                        // The row model is bound to the first entity of BusinessInfo, so
                        // entry-level parts of the expression are evaluated in that entity's
                        // context.
                        var activeRow = new DynamicRowModel(BusinessInfo.Entrys[0].Key, modelProxy);
                        VerifyExpressionParameter paramter = new VerifyExpressionParameter(activeRow, ConditionParser.PrepareExpression(FormBusinessService.PreCondition), ServiceHelper.GetService<IFunctionService>().GetFunctionLib(Context))
                        {
                            RowModel = activeRow,
                            ActiveRow = dataEntity,
                        };
                        //为计算属性赋值
                        modelProxy.DataObject = dataEntity;
                        //当各个数据实体满足条件时，召回服务生效，否则忽略
                        verifyResult = verifyResult && ConditionParser.VerifyExpression(paramter);
                    }
                }
                // Once one entity fails, the short-circuit AND skips evaluation for the rest, but
                // a proxy is still created for each.
                return verifyResult;
            }


            /// <summary>
            /// 将预计可发量检查明细表数据保存到预计可发量检查明细表
            /// </summary>
            private void SaveExpQtyDetailToDb()
            {
                // Mobile clients get no saved detail, so there is nothing for them to open from
                // the interaction.
                if (Context.ClientType == ClientType.Mobile)
                {
                    return;
                }

                //存入检查明细库中，后续报错弹窗可打开表单进行查看
                var querySql = $"SELECT * FROM {this._tempTableForExpectDetail}";
                // Reads every row of the expected-detail temp table as SAL_ExpectQtyDetail
                // objects; this must happen before the temp table is dropped in
                // DoActionBeforeTransaction.
                var resultDataObject = DBUtils.ExecuteDynamicObject(this.Context, querySql, this.ExpectQtyDetailBizInfo.GetDynamicObjectType());

                var resultDatas = resultDataObject;
                // Each row is cloned on up to five threads into the ConcurrentBag, so the saved
                // order need not follow the query order.
                Parallel.ForEach(resultDatas, new ParallelOptions { MaxDegreeOfParallelism = 5 }, (doResult) =>
                {
                    var doDetail = OrmUtils.Clone(doResult, this.ExpectQtyDetailBizInfo.GetDynamicObjectType(), false, true) as DynamicObject;
                    _expectQtyDetails.Add(doDetail);
                });

                if (_expectQtyDetails.Any())
                {
                    // The save runs on a task that is not awaited, so this method returns before
                    // the save finishes and any failure of the save is not seen by the operation.
                    Task.Factory.StartNew(() =>
                    {
                        ISaveService saveService = ServiceHelper.GetService<Kingdee.BOS.Contracts.ISaveService>();
                        saveService.Save(this.Context, this.ExpectQtyDetailBizInfo, _expectQtyDetails.ToArray());
                    });
                }
            }

            /// <summary>
            /// 记录检查与问题追踪日志
            /// </summary>
            /// <param name="key">日志关键字</param>
            /// <param name="message">日志信息</param>
            private void LogForIssueTracking(string key, object message)
            {
                // Any exception while building or writing the message is caught, so logging never
                // interrupts the check; this includes calls made before RetrieveBillDateForCheck
                // has added a bill number to _billNoList.
                try
                {
                    if (this.ExpectParameter.EnableLogForIssueTracking)
                    {
                        // For a user u1 on SAL_SaleOrder with first bill SO001,
                        // LogForIssueTracking("CanCheck", true) writes
                        // "[u1-SAL_SaleOrder-SO001]:CanCheck-True" under the "ExpQty" category.
                        Logger.Info("ExpQty", $"[{this.Context.UserName}-{this.FullBusinessInfo.GetForm().Id}-{this._billNoList[0]}]:{key}-{message.ToString()}");
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// 构造可发量查询参数
            /// </summary>
            /// <param name="dataEntities"></param>
            /// <returns></returns>
            private ExpectQtyQueryParameter BuildExpectQtyQueryParameter(DynamicObject[] dataEntities)
            {
                // Starts from the service's default parameter, which also supplies the
                // ExpectQtySystemParameter read below for CheckFStockOrgId.
                IxbeNo.Core.ExpectQty.ExpectQtyQueryParameter paramter = this.QueryService.BuildDefaultQueryParameter(Context);
                // Concurrent bags because the entries of each data entity are walked in parallel
                // below; duplicates are removed only when the lists are copied into the parameter.
                ConcurrentBag<long> maserIds = new ConcurrentBag<long>();
                ConcurrentBag<long> stockOrgIds = new ConcurrentBag<long>();
                foreach (var item in dataEntities)
                {
                    var rowEntity = item;
                    // Entries come from the collection named by ControlEntryKeyFieldProp, the same
                    // one GetNeedCheckedRows and RetrieveBillDateForCheck walk, but here every
                    // entry is used, not just the rows chosen for checking.
                    Parallel.ForEach(item[this._billControlSetting.ControlEntryKeyFieldProp.PropName] as DynamicObjectCollection, new ParallelOptions { MaxDegreeOfParallelism = 5 }, (doItem) =>
                    {
                        DynamicObject stockOrg = null;
                        // The same header-first lookup is repeated in RetrieveBillDateForCheck;
                        // the two must stay in step or the filter may miss stock organizations
                        // that appear in the check table.
                        if (!this._billControlSetting.StockOrgKeyFieldProp.PropName.Trim().IsNullOrEmptyOrWhiteSpace())
                        {
                            bool billHeaderHasStockOrgProp = rowEntity.DynamicObjectType.Properties.Contains(this._billControlSetting.StockOrgKeyFieldProp.PropName);
                            bool entryHasStockOrgProp = doItem.DynamicObjectType.Properties.Contains(this._billControlSetting.StockOrgKeyFieldProp.PropName);
                            //单据头有库存组织字段则优先取单据头的值，没有时再取单据体里的
                            stockOrg = billHeaderHasStockOrgProp ? rowEntity[this._billControlSetting.StockOrgKeyFieldProp.PropName] as DynamicObject :
                                (entryHasStockOrgProp ? doItem[this._billControlSetting.StockOrgKeyFieldProp.PropName] as DynamicObject : null);
                        }
                        var material = this.GetValueFromDynamicObjectByPropName<DynamicObject>(doItem, this._billControlSetting.MaterialKeyFieldProp.PropName);
                        // An entry without a material adds master id 0 to the filter instead of
                        // being skipped.
                        long masterId = material == null ? 0 : Convert.ToInt64(material["msterID"]);
                        maserIds.Add(masterId);

                        // Stock organization ids are collected only when the match compares
                        // FSTOCKORGID, otherwise the filter list stays as the default supplied it.
                        if (paramter.ExpectQtySystemParameter.AvaSysArgs.CheckFStockOrgId)
                        {
                            long stockOrgId = stockOrg == null ? 0 : Convert.ToInt64(stockOrg["Id"]);
                            stockOrgIds.Add(stockOrgId);
                        }
                    });
                }
                // Distinct removes the repeats collected across entries; for example master ids 5,
                // 5, 7 become 5, 7.
                paramter.MasterIdFilterList.AddRange(maserIds.Distinct());
                paramter.StockOrgIdFilterList.AddRange(stockOrgIds.Distinct());
                // 检测服务需要扣减订单锁库数
                paramter.IsConsiderLockQty = true;
                // IsConsiderLockQty is set to true on every parameter built here, so the expected
                // query is asked to account for order lock quantities.
                return paramter;
            }

            /// <summary>
            /// Returns null when there is no shortage; otherwise builds an exception whose option
            /// carries everything the detail form needs to show the shortage.
            /// </summary>
            private KDInteractionException BuildInteractionException(DynamicObjectCollection outOfStockData, string queryId)
            {
                KDInteractionException interactionException = null;
                if (outOfStockData.Any())
                {
                    // ControlLevel "FORBID" gives a non-interactive dialog with the stop message;
                    // any other level lets the user choose to continue.
                    bool isForbid = StringUtils.EqualsIgnoreCase(this._billControlSetting.ControlLevel, "FORBID");
                    interactionException = new KDInteractionException(this.Option, this._checkDetailFormId);
                    interactionException.InteractionContext.Context = this.Context;
                    // 表示当前交互支持移动端（如果移动端交互不支持时，会被当做错误处理，支持附加帮助信息）
                    interactionException.InteractionContext.SupportMobile = true;
                    interactionException.InteractionContext.IsInteractive = !isForbid; // 表示交互对话框不允许用户终止。
                    interactionException.InteractionContext.InteractionFormId = this._checkDetailFormId; // 显示交互的动态表单类型
                    interactionException.InteractionContext.Option = this.Option; //指定OperateOption。
                    // The shortage rows are passed under the detail form id as the variable name,
                    // the same key DoActionBeforeTransaction tests with HasInteractionFlag.
                    interactionException.InteractionContext.Option.SetVariableValue(this._checkDetailFormId, outOfStockData);
                    var forbidMsg = ResManager.LoadKDString("预计可发量不足，操作终止！（双击行可查看异常明细）", "004001000039048", SubSystemType.SCM);
                    var interactionMsg = ResManager.LoadKDString("预计可发量不足，是否继续？（双击行可查看异常明细）", "004001000039049", SubSystemType.SCM);
                    interactionException.InteractionContext.Option.SetVariableValue("Forbid", isForbid);
                    interactionException.InteractionContext.Option.SetVariableValue("FMessage", isForbid ? forbidMsg : interactionMsg);
                    interactionException.InteractionContext.Option.SetVariableValue("FQueryId", queryId);
                    interactionException.InteractionContext.Option.SetVariableValue("FBillFormId", this.BusinessInfo.GetForm().Id);
                    // Bill numbers are joined with "','"; for A and B this gives A','B, which
                    // becomes 'A','B' once wrapped in single quotes.
                    interactionException.InteractionContext.Option.SetVariableValue("FBillNoList", string.Join("','", this._billNoList));
                    interactionException.InteractionContext.SimpleMessage = ResManager.LoadKDString("预计可发量不足", "004001000039050", SubSystemType.SCM);
                }

                return interactionException;
            }

            /// <summary>
            /// 事务后处理：抛出交互异常时保存检查明细
            /// </summary>
            /// <param name="e">数据交互参数</param>
            public override void DoActionAfterTransaction(AppServiceNoTransArgs e)
            {
                // Saving happens only when DoActionBeforeTransaction threw the interaction and
                // details were collected; the same details may already have been saved by
                // SaveExpQtyDetailToDb.
                base.DoActionAfterTransaction(e);
                if (this._hasThrowException && _expectQtyDetails.Any())
                {
                    // Runs on a task that is not awaited; the details are cloned again on up to
                    // five threads before the save.
                    Task.Factory.StartNew(() =>
                    {
                        ISaveService saveService = ServiceHelper.GetService<Kingdee.BOS.Contracts.ISaveService>();
                        ConcurrentBag<DynamicObject> doDetails = new ConcurrentBag<DynamicObject>();
                        Parallel.ForEach(_expectQtyDetails, new ParallelOptions { MaxDegreeOfParallelism = 5 }, (doResult) =>
                        {
                            var doDetail = OrmUtils.Clone(doResult, this.ExpectQtyDetailBizInfo.GetDynamicObjectType(), false, true) as DynamicObject;
                            doDetails.Add(doDetail);
                        });
                        saveService.Save(this.Context, this.ExpectQtyDetailBizInfo, doDetails.ToArray());
                    });
                }
            }

            #endregion

            #region private methods

            /// <summary>
            /// 将检查集合与预计检查结果集进行匹配，产生检查结果集
            /// </summary>
            /// <param name="queryId">预计可发量查询ID</param>
            private void MatchCheckDataWithExpectData(string queryId)
            {
                //两边条件的唯一性需一致，因为两边需按该条件进行匹配
                //因为T3是会话级临时表，不会与并发的请求交叉影响，也不会遇到死锁。匹配时使用MERGE INTO，性能快很多

                string mergeIntoTargetTable = $@"MERGE INTO {this._tempTableForCheck} T3 USING(";
                // On SQL Server the CTE comes first and MERGE INTO follows it; on other databases
                // MERGE INTO ... USING wraps the CTE. Each optional join line starts with "--"
                // when its CheckF* flag is off, which turns that single AND clause into a SQL
                // comment. NOT EXISTS drops expected rows whose FBILLNO belongs to any bill in
                // this batch, so a bill's own demand is not counted twice. Per check row the sums
                // split by FTYPE: OUT gives negated FROWBASESUM, IN gives FROWBASESUM, INV gives
                // stock, left and lock, and LOCK gives FSTOCKBASEQTY.
                var sql = $@"/*dialect*/
{(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "" : mergeIntoTargetTable)}
WITH TEMP_MATCH
AS (
SELECT {SCMCommonUtil.GetCardinalityString(this.Context, "T1", SCMCommonUtil.GetTempTableDataCount(this.Context, this._tempTableForCheck))} T1.FBILLNO AS FCHECKBILLNO, T1.FBILLSEQ AS FCHECKBILLSEQ, T2.FBILLNO AS FSUMBILLNO,T2.FBILLSEQ AS FSUMBILLSEQ,
T2.FMASTERID,T2.FSTOCKORGID,T2.FSTOCKID,T2.FSTOCKLOCID,T2.FAUXPROPID,T2.FMTONO,T2.FBOMID,T2.FLOT_TEXT,FTYPE,
T2.FPRODUCEDATE,T2.FEXPIRYDATE,T2.FSTOCKSTATUSID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FKEEPERTYPEID,T2.FKEEPERID, T2.FROWBASESUM,T2.FLOCKBASEQTY,T2.FLOCKBASEQTY as FINVLOCKBASEQTY,
T2.FBASEUNITID,T2.FSTOCKBASEQTY,--T2.FWRITEBACKQTY1,T2.FWRITEBACKQTY2,T2.FWRITEBACKQTY3,T2.FWRITEBACKQTY4,T2.FWRITEBACKQTY5,T2.FWRITEBACKQTY6,
T2.FSTOCKUNITID
	FROM  {this._tempTableForCheck} T1
INNER JOIN {this._tempTableForExpectDetail} T2 ON (
            T1.FMASTERID = T2.FMASTERID
			{(this.ExpectParameter.AvaSysArgs.CheckFStockOrgId ? "" : "--")} AND T1.FSTOCKORGID = T2.FSTOCKORGID
			{(this.ExpectParameter.AvaSysArgs.CheckFStockId ? "" : "--")} AND T1.FSTOCKID = T2.FSTOCKID
			{(this.ExpectParameter.AvaSysArgs.CheckFStockLocId ? "" : "--")} AND T1.FSTOCKLOCID = T2.FSTOCKLOCID
			{(this.ExpectParameter.AvaSysArgs.CheckFAuxPropId ? "" : "--")} AND T1.FAUXPROPID = T2.FAUXPROPID
			{(this.ExpectParameter.AvaSysArgs.CheckFMtoNo ? "" : "--")} AND T1.FMTONO = T2.FMTONO
			{(this.ExpectParameter.AvaSysArgs.CheckFBomId ? "" : "--")} AND T1.FBOMID = T2.FBOMID
			{(this.ExpectParameter.AvaSysArgs.CheckFLot ? "" : "--")} AND T1.FLOT_TEXT= T2.FLOT_TEXT
			{(this.ExpectParameter.AvaSysArgs.CheckFProduceDate ? "" : "--")} AND T1.FPRODUCEDATE = T2.FPRODUCEDATE
			{(this.ExpectParameter.AvaSysArgs.CheckFExpiryDate ? "" : "--")} AND T1.FEXPIRYDATE = T2.FEXPIRYDATE
			{(this.ExpectParameter.AvaSysArgs.CheckFStockStatusId ? "" : "--")} AND T1.FSTOCKSTATUSID = T2.FSTOCKSTATUSID
			{(this.ExpectParameter.AvaSysArgs.CheckFOwnerTypeId ? "" : "--")} AND T1.FOWNERTYPEID = T2.FOWNERTYPEID
			{(this.ExpectParameter.AvaSysArgs.CheckFOwnerId ? "" : "--")} AND T1.FOWNERID = T2.FOWNERID
			{(this.ExpectParameter.AvaSysArgs.CheckFKeeperTypeId ? "" : "--")} AND T1.FKEEPERTYPEID = T2.FKEEPERTYPEID
			{(this.ExpectParameter.AvaSysArgs.CheckFKeeperId ? "" : "--")} AND T1.FKEEPERID = T2.FKEEPERID
		)
WHERE NOT EXISTS(
    SELECT 1 FROM {this._tempTableForCheck} T0 WHERE T0.FBILLNO = T2.FBILLNO
) --排除自身单据 （批量提交时的同批次单据）
AND T2.FQUERYID = '{queryId}'
)
{(Context.DatabaseType == DatabaseType.MS_SQL_Server ? mergeIntoTargetTable : "")}
SELECT FCHECKBILLNO,FCHECKBILLSEQ,FMASTERID,FBASEUNITID,FSTOCKUNITID,
SUM(CASE FTYPE WHEN 'OUT' THEN (0-FROWBASESUM) ELSE 0 END) AS FAWAITOUTBASEQTY, --预计出（基本） = 预计出数量 - 下游反写数量1 - 下游反写数量2 + 下游反写数量3 + 下游反写数量4
SUM(CASE FTYPE WHEN 'IN' THEN FROWBASESUM ELSE 0 END) AS FAWAITINBASEQTY, --预计入（基本） = 预计入数量 - 下游反写数量1 - 下游反写数量2 + 下游反写数量3 + 下游反写数量4
SUM(CASE FTYPE WHEN 'INV' THEN FSTOCKBASEQTY ELSE 0 END) AS FINVBASEQTY, -- 即时库存（基本）
SUM(CASE FTYPE WHEN 'INV' THEN FROWBASESUM ELSE 0 END) AS FINVLEFTBASEQTY, -- 即时库存可用量（基本）
SUM(CASE FTYPE WHEN 'INV' THEN FINVLOCKBASEQTY ELSE 0 END) AS FINVLOCKBASEQTY, -- 即时库存锁库数量（基本）
SUM(CASE FTYPE WHEN 'LOCK' THEN FSTOCKBASEQTY ELSE 0 END) AS FLOCKBASEQTY --占用锁库预留（基本）
FROM TEMP_MATCH
GROUP BY FCHECKBILLNO,FCHECKBILLSEQ,FMASTERID,FBASEUNITID,FSTOCKUNITID
) T4
ON( T3.FBILLNO = T4.FCHECKBILLNO AND T3.FBILLSEQ = T4.FCHECKBILLSEQ AND T3.FMASTERID = T4.FMASTERID)
WHEN MATCHED THEN
UPDATE SET
T3.FSTOCKUNITID = T4.FSTOCKUNITID,
T3.FAWAITOUTBASEQTY = {(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FAWAITOUTBASEQTY,0),
T3.FAWAITINBASEQTY = {(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FAWAITINBASEQTY,0),
T3.FINVBASEQTY = {(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FINVBASEQTY,0),
T3.FINVLOCKBASEQTY = {(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FINVLOCKBASEQTY,0),
T3.FINVLEFTBASEQTY = {(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FINVLEFTBASEQTY,0),
T3.FAVBBASEQTY = ({(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FINVLEFTBASEQTY,0)+{(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FLOCKBASEQTY,0)+{(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FAWAITINBASEQTY,0)-{(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T4.FAWAITOUTBASEQTY,0)-{(Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL")}(T3.FBASEUNITQTY,0)){(Context.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "")}
";
                // Matched rows get FAVBBASEQTY = left + lock + awaiting in - awaiting out -
                // FBASEUNITQTY; for example 100 + 5 + 20 - 40 - 90 = -5, which GetOutOfStockData
                // reports. Check rows with no expected match are left as inserted, with
                // FAVBBASEQTY equal to minus their own quantity, so any positive demand there
                // counts as a shortage.
                DBUtils.Execute(this.Context, sql);
            }

            /// <summary>
            /// 获取库存不足的检查明细
            /// </summary>
            /// <returns></returns>
            private DynamicObjectCollection GetOutOfStockData()
            {
                // Only rows with FAVBBASEQTY below zero are returned. Base quantities are
                // converted to the material's store unit as qty * FSTOREURNOM / FSTOREURNUM,
                // rounded to the precision of the row's FSTOCKUNITID unit, or 0 places when that
                // unit is not found; for example 24 * 1 / 12 = 2. A null or zero FSTOREURNUM
                // leaves the base quantity unchanged. FINVLEFTQTY is computed as stock minus lock
                // rather than from FINVLEFTBASEQTY. The inner join on T_BD_MATERIALSTOCK drops
                // check rows whose material has no such record.
                string sql = $@"
SELECT {SCMCommonUtil.GetCardinalityString(this.Context, "TE", SCMCommonUtil.GetTempTableDataCount(this.Context, this._tempTableForCheck))} TE.FROWNO AS FSEQ,TE.FBILLNO,TE.FBILLSEQ,TE.FMASTERID,
TE.FSTOCKORGID,TE.FSTOCKID,TE.FSTOCKLOCID,TE.FAUXPROPID,TE.FMTONO,TE.FBOMID,TE.FLOT,TE.FLOT_TEXT,
TE.FBASEUNITID,TE.FINVBASEQTY,TE.FINVLOCKBASEQTY,TE.FINVLEFTBASEQTY,TE.FAWAITINBASEQTY,TE.FLOCKBASEQTY,TE.FAWAITOUTBASEQTY,TE.FBASEUNITQTY AS FBILLBASEQTY,TE.FAVBBASEQTY,--基本单位及数量
TMS.FSTOREUNITID AS FSTOCKUNITID,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FINVBASEQTY ELSE  TE.FINVBASEQTY*ISNULL(TMS.FSTOREURNOM,1)/TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FINVQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FINVLOCKBASEQTY ELSE  TE.FINVLOCKBASEQTY*ISNULL(TMS.FSTOREURNOM,1)/TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FINVLOCKQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FINVBASEQTY-TE.FINVLOCKBASEQTY ELSE (TE.FINVBASEQTY-TE.FINVLOCKBASEQTY)*ISNULL(TMS.FSTOREURNOM,1)/TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FINVLEFTQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FAWAITINBASEQTY ELSE TE.FAWAITINBASEQTY*ISNULL(TMS.FSTOREURNOM,1) / TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FAWAITINQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FLOCKBASEQTY ELSE TE.FLOCKBASEQTY*ISNULL(TMS.FSTOREURNOM,1) / TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FLOCKQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FAWAITOUTBASEQTY ELSE TE.FAWAITOUTBASEQTY*ISNULL(TMS.FSTOREURNOM,1) / TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FAWAITOUTQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FBASEUNITQTY ELSE TE.FBASEUNITQTY*ISNULL(TMS.FSTOREURNOM,1) / TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FBILLSTOCKQTY,
ROUND(CASE WHEN TMS.FSTOREURNUM IS NULL OR TMS.FSTOREURNUM = 0 THEN TE.FAVBBASEQTY ELSE TE.FAVBBASEQTY*ISNULL(TMS.FSTOREURNOM,1) / TMS.FSTOREURNUM END, TO_INTEGER(ISNULL(TUS.FPRECISION,0))) FAVBQTY,
FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID
FROM {this._tempTableForCheck} TE
INNER JOIN T_BD_MATERIALSTOCK TMS ON TE.FMASTERID = TMS.FMATERIALID
LEFT JOIN T_BD_UNIT TUS ON TE.FSTOCKUNITID = TUS.FUNITID
WHERE TE.FAVBBASEQTY< 0
";
                // FROWNO is returned as FSEQ, so the detail form numbers the rows in the order
                // RetrieveBillDateForCheck assigned them.
                return DBUtils.ExecuteDynamicObject(this.Context, sql);
            }


            /// <summary>
            /// Decides once for the whole batch, reading the organization, bill type, business
            /// type, direction and status from the first data entity only; as a side effect it sets
            /// _mainOrgId, _billControlSetting and _needCheckedRows for the later steps.
            /// </summary>
            private bool CanCheck(DynamicObject[] dataEntities)
            {
                if (this._ignoreCheck)
                {
                    return false;
                }

                ExpectQtySystemParameter.ExpectControlSetting currentBillControlSetting = null;
                //判断当前单据是否需要检查
                try
                {
                    // Any exception while getting the system parameter or the form's setting means
                    // no check.
                    if (this.ExpectParameter == null)
                    {
                        return false;
                    }
                    // The per-form setting only proves that one exists; the setting actually used
                    // is chosen below by organization and enablement.
                    currentBillControlSetting = this.ExpectParameter.GetExpectControlSettingByFormId(this.FullBusinessInfo.GetForm().Id);

                    if (currentBillControlSetting == null) { return false; }
                }
                catch (Exception)
                {
                    return false;
                }


                string formId = this.FullBusinessInfo.GetForm().Id;
                var orgField = this.FullBusinessInfo.MainOrgField;
                // Only the first data entity's main organization is used for the batch; a missing
                // org field or value gives 0, which matches only settings with an empty OrgIds.
                DynamicObject mainOrg = orgField != null ? dataEntities[0][orgField.PropertyName] as DynamicObject : null;
                this._mainOrgId = (mainOrg == null ? 0 : Convert.ToInt64(mainOrg["Id"]));

                // The predicate returns ControlEnable for settings whose form and organization
                // match, so a matching but disabled setting does not stop the search and a later
                // enabled one can still be picked. ControlBill is compared case-sensitively here,
                // unlike most form id tests in this class.
                this._billControlSetting = this.ExpectParameter.ExpectControlSettings
                        .FirstOrDefault(ci =>
                        {
                            //当前订单的预计可发量控制参数
                            if (!ci.OrgIds.Any() || ci.OrgIds.Contains(this._mainOrgId))
                            {
                                if (ci.ControlBill.Equals(formId))
                                    return ci.ControlEnable;
                            }

                            return false;
                        });

                // No enabled setting for this form and organization means no check.
                if (this._billControlSetting == null) { return false; }

                //获取所有需要检查的行
                this._needCheckedRows = this.GetNeedCheckedRows(dataEntities);
                // Logs true when no row needs checking.
                this.LogForIssueTracking("IsCheckedBefore", !this._needCheckedRows.Any());
                if (!this._needCheckedRows.Any())
                {
                    //如果没有发现需要检查的行，则不进入后续的检查处理，提升性能
                    return false;
                }


                var billTypeField = this.FullBusinessInfo.GetBillTypeField();

                // The bill type comes from the first data entity and is reused below for the
                // BillTypeIds filter.
                var billType = this.GetValueFromDynamicObjectByPropName<DynamicObject>(dataEntities[0], billTypeField.PropertyName);
                var billTypeId = billType == null ? "" : Convert.ToString(billType["Id"]);
                // An empty BillTypeIds list means every bill type is checked; otherwise the bill
                // type id must be listed.
                if (this._billControlSetting.BillTypeIds.Any())
                {
                    //有配置单据类型时，需要单据类型是在配置里
                    if (!this._billControlSetting.BillTypeIds.Contains(billTypeId))
                    {
                        return false;
                    }
                    
                }

                //如果业务类型为“直运业务”则不检查
                if (dataEntities.Any() && StringUtils.EqualsIgnoreCase(formId, "SAL_SALEORDER"))
                {
                    // The business type is read only when the form has an FBusinessType field; the
                    // value "STRAIGHT" turns the check off.
                    if (this.FullBusinessInfo.GetFieldList().Any(f => StringUtils.EqualsIgnoreCase(f.FieldName, "FBusinessType")))
                    {
                        var fBusinessType = this.FullBusinessInfo.GetField("FBusinessType");
                        var fBusinessTypeValue = fBusinessType != null ? this.GetValueFromDynamicObjectByPropName<string>(dataEntities[0], fBusinessType.PropertyName) : "";
                        if (StringUtils.EqualsIgnoreCase(fBusinessTypeValue, "STRAIGHT"))
                        {
                            return false;
                        }
                    }
                }
                //工序委外订单的单据类型不检查
                if (billTypeId == "a300e2620037435492aed9842875b451")
                {
                    // This test on the bill type id applies to every form, not only sales orders.
                    return false;
                }

                // Direction defaults to matching, so forms without direction fields, or with an
                // empty direction value, pass this test.
                var direction = true;
                if (!this._billControlSetting.ControlStockDirection.IsNullOrEmptyOrWhiteSpace())
                {
                    var fStockDirect = string.Empty;
                    // When both fields exist, TransferDirect is read instead of StockDirect.
                    var hasTransferDirectField = dataEntities[0].DynamicObjectType.Properties.Contains("TransferDirect");
                    var hasStockDirectField = dataEntities[0].DynamicObjectType.Properties.Contains("StockDirect");
                    if (hasTransferDirectField || hasStockDirectField)
                    {
                        fStockDirect = hasTransferDirectField ? Convert.ToString(dataEntities[0]["TransferDirect"]) : Convert.ToString(dataEntities[0]["StockDirect"]);
                    }

                    if (!fStockDirect.IsNullOrEmptyOrWhiteSpace())
                    {
                        direction = this._billControlSetting.ControlStockDirection == fStockDirect;
                    }
                }
                // On a mobile client with control time "NEW", a bill not loaded from the database
                // is treated as operation "NEW"; in every other case the real operation name is
                // used.
                var operation = StringUtils.EqualsIgnoreCase(this._billControlSetting.ControlTime, "NEW") && Context.ClientType == ClientType.Mobile
                                && !dataEntities[0].DataEntityState.FromDatabase ? "NEW" : this.FormOperation.Operation;
                //判断控制时机
                var timeMatch = StringUtils.EqualsIgnoreCase(this._billControlSetting.ControlTime, operation) || this._isOrderChange;

                // A Save with double checking enabled and any control time set counts as a time
                // match, even when the control time names another operation.
                if (StringUtils.EqualsIgnoreCase(operation, "SAVE") && this._billControlSetting.ControlEnableDoubleCheck
                   && !this._billControlSetting.ControlTime.IsNullOrEmptyOrWhiteSpace())
                {
                    //如果时保存操作，且存在控制时机，开启双重审批检查参数，则需要再次检查
                    timeMatch = true;
                }

                // 如果控制时间为新进提交模式，且当前为PC端保存单据时，我们也得检查（用于库存检查时调用）
                if (StringUtils.EqualsIgnoreCase(this._billControlSetting.ControlTime, "NEW") && Context.ClientType != ClientType.Mobile && StringUtils.EqualsIgnoreCase(operation, "SAVE"))
                {
                    // On PC, a Save counts as a time match when the control time is "NEW"; mobile
                    // "NEW" bills are handled by the operation substitution above.
                    timeMatch = true;
                }
                var reserseControl = false;
                // The service's Setting text is parsed as a bool; text that does not parse leaves
                // it false. RetrieveBillDateForCheck parses the same text for its own switch.
                bool.TryParse(FormBusinessService.Setting, out reserseControl);

                // A direction mismatch always stops the check; otherwise either a time match or
                // the Setting flag is enough, for example a Submit against control time Audit is
                // still checked when Setting is "true".
                var canCheck = direction && (timeMatch || reserseControl);

                var billStatusField = this.FullBusinessInfo.GetBillStatusField();
                var billStatus = this.GetValueFromDynamicObjectByPropName<string>(dataEntities[0], billStatusField.PropertyName);
                // On a Save of a bill in status "C" for a stock bill form, the organization's
                // stock parameter UpdateStockPoint is read, and the value "2" turns the check off.
                if (StringUtils.EqualsIgnoreCase(billStatus, "C") && StringUtils.EqualsIgnoreCase(operation, "SAVE") && CommonService.IsStockBill(this.Context, formId))
                {
                    IxbeNo.SCM.Contracts.ICommonService commonService = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.Context);
                    object FPROCESSSTOCK = commonService.GetSystemProfile(this.Context, this._mainOrgId, "STK_StockParameter", "UpdateStockPoint", false);
                    var UpdateStockPoint = Convert.ToString(FPROCESSSTOCK);
                    if (UpdateStockPoint == "2")
                        canCheck = false;
                }
                // These four values are logged only when issue logging is on.
                this.LogForIssueTracking("IsDirectionMatch", direction);
                this.LogForIssueTracking("IsControlTimeMatch", timeMatch);
                this.LogForIssueTracking("ReverseControl", reserseControl);
                this.LogForIssueTracking("CanCheck", canCheck);

                return canCheck;
            }


            /// <summary>
            /// 获取需要检查的行
            /// </summary>
            /// <param name="dataEntities"></param>
            /// <returns></returns>
            private List<DynamicObject> GetNeedCheckedRows(DynamicObject[] dataEntities)
            {
                // Rows without an upstream link are always chosen; for the linked rows of a data
                // entity, only the first linked row is examined, and the decision made for it adds
                // all or none of that entity's linked rows.
                List<DynamicObject> resultRows = new List<DynamicObject>();

                //获取单据体行的第一条关联行
                Func<DynamicObject, DynamicObject> getLinkEntry = (rowEntry) =>
                {
                    // Returns the first link row of an entry, or null when the form has no link
                    // entity or the entry has no link collection.
                    if (this.FullBusinessInfo.GetForm().LinkSet != null && this.FullBusinessInfo.GetForm().LinkSet.LinkEntitys.Any())
                    {
                        var entryKey = this.FullBusinessInfo.GetForm().LinkSet.LinkEntitys[0].Key;
                        if (rowEntry[entryKey] is DynamicObjectCollection linkRows)
                        {
                            return linkRows.FirstOrDefault();
                        }
                        return null;
                    }
                    return null;
                };

                // Used only to know this form's entry table name when locating the starting flow
                // node below.
                var currentBillControlSetting = this.ExpectParameter.GetExpectControlSettingByFormId(this.FullBusinessInfo.GetForm().Id);

                foreach (var dataEntity in dataEntities)
                {
                    var doEntity = dataEntity;
                    var allEntrys = doEntity[this._billControlSetting.ControlEntryKeyFieldProp.PropName] as DynamicObjectCollection;

                    if (allEntrys != null)
                    {
                        //没有上游关联的行，直接加入检查列表
                        var hasLinkRows = allEntrys.Where(rowEntry => getLinkEntry(rowEntry) == null).ToList();
                        // Entries for which getLinkEntry returns null have no upstream source and
                        // are added directly.
                        if (hasLinkRows.Any())
                        {
                            resultRows.AddRange(hasLinkRows);
                        }

                        //是否向上游已检查过的标志，如采购订单转销售订单的场景
                        var noLinkRows = allEntrys.Except(hasLinkRows).ToList();
                        // Every path through the loop below ends with break, so only the first
                        // linked entry is examined and its outcome applies to all linked entries
                        // of this data entity.
                        if (noLinkRows.Any())
                        {
                            bool canNotCheck = false;
                            foreach (var rowItem in noLinkRows)
                            {
                                // The entry id is used to find this entry's own node among the
                                // business flow rows.
                                Int64 entryid = Convert.ToInt64(rowItem["Id"]);

                                DynamicObject linkRowEntry = getLinkEntry(rowItem);
                                // SId and STableName identify the direct source entry and its
                                // table; the table name is matched against each setting's
                                // ControlEntryKeyFieldProp.DbField.
                                Int64 sId = Convert.ToInt64(linkRowEntry["SId"]);
                                string sTableName = Convert.ToString(linkRowEntry["STableName"]);
                                //来源单据的控制设置
                                var workControlSetting = this.ExpectParameter.ExpectControlSettings.Where(ecs => ecs.ControlEnable).
                                       FirstOrDefault(cb => StringUtils.EqualsIgnoreCase(cb.ControlEntryKeyFieldProp.DbField, sTableName));
                                //来源单据设置不属于当前组织时，继续按业务流程向上查找
                                if (workControlSetting != null
                                    && !(workControlSetting.OrgIds.Any() && !workControlSetting.OrgIds.Any(orgId => orgId == this._mainOrgId)))
                                {
                                    // Reached when the direct source table has an enabled setting
                                    // whose OrgIds is empty or contains this bill's main
                                    // organization; return-direction transfers and miscellaneous
                                    // deliveries are still checked, every other case leaves the
                                    // linked rows unchecked.
                                    if (StringUtils.EqualsIgnoreCase(this.FullBusinessInfo.GetForm().Id, "STK_TransferDirect") && StringUtils.EqualsIgnoreCase(Convert.ToString(dataEntity["TransferDirect"]), "RETURN")
                                        || StringUtils.EqualsIgnoreCase(this.FullBusinessInfo.GetForm().Id, "STK_MisDelivery") && StringUtils.EqualsIgnoreCase(Convert.ToString(dataEntity["StockDirect"]), "RETURN"))
                                    {
                                        //退货方向的单据，将行加入检查列表中
                                        resultRows.AddRange(noLinkRows);
                                        break;
                                    }
                                    else
                                    {
                                        this.LogForIssueTracking("IsUpflowChecked", true.ToString());
                                        //上游单据已检查，不将行加入检查列表中
                                        break;
                                    }
                                }

                                // When the direct source has no applicable setting, the business
                                // flow history is read to look for a checked bill further
                                // upstream.
                                ReadInstDatasWithHisArgs args = new ReadInstDatasWithHisArgs(sTableName, new long[] { sId });

                                IBusinessFlowDataService businessflowService = ServiceHelper.GetService<IBusinessFlowDataService>();
                                LinkedList<Tuple<Int64, string>> InstInfos = new LinkedList<Tuple<Int64, string>>();
                                using (var sess = new SessionScope())
                                {

                                    // LoadInstDatasWithHis fills several session temp tables whose
                                    // names come back in the result; all four are dropped below.
                                    ReadInstDatasWithHisResult result = businessflowService.LoadInstDatasWithHis(this.Context, args);

                                    string sqlflow = string.Format("SELECT INS.FSID,INS.FSTABLENAME,INS.FTID,INS.FTTABLENAME,INS.FFIRSTNODE FROM {0} INS", result.TmpTableEntry);

                                    var flowResults = DBUtils.ExecuteEnumerable(this.Context, sqlflow).Select(p => new { SourceTableName = DBReaderUtils.GetValue<string>(p, "FSTABLENAME"), SourceFId = DBReaderUtils.GetValue<Int64>(p, "FSID"), TargetTableName = DBReaderUtils.GetValue<string>(p, "FTTABLENAME"), TargetFId = DBReaderUtils.GetValue<Int64>(p, "FTID"), FirstNode = DBReaderUtils.GetValue<bool>(p, "FFIRSTNODE") }).ToList();

                                    if (flowResults.Any())
                                    {
                                        // The walk starts from the flow row that targets this
                                        // entry in this form's table, or, failing that, from the
                                        // row that targets the direct source entry.
                                        var flowNode = flowResults.FirstOrDefault(fr => fr.TargetFId == entryid && fr.TargetTableName == currentBillControlSetting.ControlEntryKeyFieldProp.DbField) ?? flowResults.FirstOrDefault(fr => fr.TargetFId == sId && fr.TargetTableName == sTableName);
                                        InstInfos.AddLast(new Tuple<Int64, string>(flowNode.TargetFId, flowNode.TargetTableName));
                                        Func<LinkedListNode<Tuple<Int64, string>>, LinkedListNode<Tuple<Int64, string>>> LookPreviousNodeFun = null;
                                        // Each step finds the flow row whose target is the current
                                        // node and inserts its source before it; repeated until
                                        // none is found, the list holds the chain from the
                                        // earliest bill to this one, for example A, B, C.
                                        LookPreviousNodeFun = (pnode) =>
                                        {
                                            var upNode = flowResults.FirstOrDefault(fr => fr.TargetFId == pnode.Value.Item1 && fr.TargetTableName == pnode.Value.Item2);

                                            if (upNode != null)
                                            {
                                                LinkedListNode<Tuple<Int64, string>> previousNode = new LinkedListNode<Tuple<long, string>>(new Tuple<Int64, string>(upNode.SourceFId, upNode.SourceTableName));
                                                InstInfos.AddBefore(pnode, previousNode);
                                                return previousNode;
                                            }

                                            return null;
                                        };
                                        var startNode = InstInfos.Last;
                                        do
                                        {
                                            startNode = LookPreviousNodeFun(startNode);
                                        } while (startNode != null);
                                    }

                                    // The four temp tables are dropped inside the session scope
                                    // once the flow rows have been read into memory.
                                    DBUtils.DropSessionTemplateTable(this.Context, result.TmpTableMasterIds);
                                    DBUtils.DropSessionTemplateTable(this.Context, result.TmpTableInst);
                                    DBUtils.DropSessionTemplateTable(this.Context, result.TmpTableEntry);
                                    DBUtils.DropSessionTemplateTable(this.Context, result.TmpTableAmount);
                                }
                                // Each tuple prints as (id, table), so the log reads like (1,
                                // T_A)->(2, T_B).
                                this.LogForIssueTracking("IsUpflowChecked--Flow", string.Join<Tuple<Int64, string>>("->", InstInfos));
                                // With no chain, such as when the upstream bills are not visible
                                // from this organization, all linked rows are checked.
                                if (!InstInfos.Any())
                                {
                                    //如果向上流链路不存在（如跨组织销售订单检查时，其上游链路在采购组织下无法查询得到），将当前行上未下推的行，都加入待检查列表
                                    resultRows.AddRange(noLinkRows);
                                    break;
                                }



                                // Walks from the node just before this bill toward the earliest
                                // one; the bill's own node is not tested.
                                var currentNode = InstInfos.Last;

                                do
                                {
                                    currentNode = currentNode.Previous;
                                    if (currentNode != null)
                                    {
                                        //先判断上游链路节点是否设置，未设置时，继续向上查找
                                        var upflowSetting = this.ExpectParameter.ExpectControlSettings.Where(ecs => ecs.ControlEnable).
                                                     FirstOrDefault(cb => StringUtils.EqualsIgnoreCase(cb.ControlEntryKeyFieldProp.DbField, currentNode.Value.Item2));
                                        //上游链路节点有配置时
                                        if (upflowSetting != null)
                                        {
                                            //跨组织检查是否都设置进去了
                                            if (upflowSetting.OrgIds.Any() && !upflowSetting.OrgIds.Any(orgId => orgId == this._mainOrgId))
                                            {
                                                // A setting limited to other organizations does not
                                                // count, so the walk keeps moving upstream.
                                                continue;
                                            }
                                            else
                                            {
                                                // The nearest upstream bill with an enabled setting
                                                // for this organization is taken as already checked,
                                                // so the linked rows are left out.
                                                this.LogForIssueTracking("IsUpflowChecked", true.ToString());
                                                this.LogForIssueTracking("IsUpflowCheckedBill", upflowSetting.ControlBill);
                                                canNotCheck = true;
                                                break;

                                            }
                                        }
                                    }
                                } while (currentNode != null);
                                if (canNotCheck)
                                {
                                    break;
                                }
                                //如果上游所有链路节点都未启用检查，则该节点可进行检查
                                resultRows.AddRange(noLinkRows);
                                break;
                            }
                        }
                    }

                }

                return resultRows;
            }

            /// <summary>
            /// 通过dataEntity获取数据，并构造生成检查集合（表体字段需与DataTable中的字段名一致）
            /// </summary>
            /// <param name="dataEntities"></param>
            /// <returns></returns>
            private DataTable RetrieveBillDateForCheck(DynamicObject[] dataEntities)
            {
                // The DataTable takes its name from _tempTableForCheck, which
                // DoActionBeforeTransaction creates before starting this method on its task.
                var checkDataTable = this.CreateDataTableForCheck();
                var rowNo = 0;
                bool checkMinusForPickByBackupStock = false;
                bool notExpQty = false;
                // The service Setting text doubles as the switch for skipping rows not touched by
                // a row un-terminate on the delivery notice; CanCheck reads the same text as the
                // reverse-control flag.
                bool.TryParse(this.FormBusinessService.Setting, out checkMinusForPickByBackupStock);
                List<long> operationRows = new List<long>();

                // OperationRows is compared against Seq minus one; for example an entry with Seq 3
                // is kept only when the list holds 2.
                this.Option.TryGetVariableValue<List<long>>("OperationRows", ref operationRows);

                foreach (DynamicObject dataEntity in dataEntities)
                {
                    DynamicObject doEntity = dataEntity;
                    var allEntrys = doEntity[this._billControlSetting.ControlEntryKeyFieldProp.PropName] as DynamicObjectCollection;
                    if (allEntrys != null)
                    {
                        // The bill number is added to _billNoList even if none of its rows ends up
                        // in the table, so it still appears in FBillNoList and in log prefixes.
                        var billNo = this.GetValueFromDynamicObjectByPropName<string>(doEntity, this._billControlSetting.BillNoKeyFieldProp.PropName);
                        // 单据编号如果为空时，生成GUID，用于唯一标识数据，进行数据匹配
                        if (billNo.IsNullOrEmptyOrWhiteSpace())
                        {
                            billNo = $"EXP-{Guid.NewGuid().ToString("N")}";
                        }
                        this._billNoList.Add(billNo);

                        var billStatusField = this.FullBusinessInfo.GetBillStatusField();
                        var billStatus = this.GetValueFromDynamicObjectByPropName<string>(doEntity, billStatusField.PropertyName);

                        //单据类型判断-专用发货通知单
                        var billTypeField = this.FullBusinessInfo.GetBillTypeField();
                        var billType = this.GetValueFromDynamicObjectByPropName<DynamicObject>(doEntity, billTypeField.PropertyName);
                        var billTypeId = billType == null ? "" : Convert.ToString(billType["Id"]);

                        foreach (DynamicObject rowEntry in allEntrys)
                        {
                            // Only rows chosen by GetNeedCheckedRows are turned into check rows.
                            if (!this._needCheckedRows.Contains(rowEntry)) continue;

                            var seq = Convert.ToInt32(rowEntry["Seq"]);

                            var workStatus = this.GetValueFromDynamicObjectByPropName<string>(rowEntry, "TerminationStatus");
                            // Skips rows outside OperationRows only when the switch is on, the
                            // setting controls SAL_DELIVERYNOTICE and the operation is
                            // RowUnTerminate.
                            if (checkMinusForPickByBackupStock
                            && StringUtils.EqualsIgnoreCase(this._billControlSetting.ControlBill, "SAL_DELIVERYNOTICE")
                            && StringUtils.EqualsIgnoreCase(this.FormOperation.Operation, "RowUnTerminate")
                            && !operationRows.Contains(seq - 1))
                            {
                                continue;
                            }

                            if (StringUtils.EqualsIgnoreCase(this._billControlSetting.ControlBill, "STK_LOTADJUST"))
                            {
                                //直接换批不检查
                                var convertType = this.GetValueFromDynamicObjectByPropName<string>(rowEntry, "ConvertType");
                                if (StringUtils.EqualsIgnoreCase(convertType, "B"))
                                {
                                    continue;
                                }
                            }

                            //组装数据
                            //因为是向检查表结构依次赋值，为了防止遗漏，将同样属性的一起赋值
                            DataRow newRow;
                            // NewRow and Rows.Add are wrapped in locks on the table and its row
                            // collection.
                            lock (checkDataTable)
                            {
                                newRow = checkDataTable.NewRow();
                            }
                            var material = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.MaterialKeyFieldProp.PropName);

                            // A row created by NewRow but skipped here is never added to the
                            // table.
                            if (material == null || this.IsSuiteOrServcie(material)) { continue; }

                            newRow.BeginEdit();
                            // FROWNO counts rows that pass the material test, so rows dropped
                            // later by the NotExpQty or negative-stock test leave gaps in the
                            // numbering.
                            rowNo += 1;
                            newRow["FROWNO"] = rowNo;
                            newRow["FBILLNO"] = billNo;
                            newRow["FBILLSEQ"] = seq;
                            newRow["FENTRYID"] = Convert.ToInt64(rowEntry["Id"]);

                            DynamicObject stockOrg = null;
                            if (!this._billControlSetting.StockOrgKeyFieldProp.PropName.Trim().IsNullOrEmptyOrWhiteSpace())
                            {
                                bool billHeaderHasStockOrgProp = doEntity.DynamicObjectType.Properties.Contains(this._billControlSetting.StockOrgKeyFieldProp.PropName);
                                bool entryHasStockOrgProp = rowEntry.DynamicObjectType.Properties.Contains(this._billControlSetting.StockOrgKeyFieldProp.PropName);
                                //单据头有库存组织字段则优先取单据头的值，没有时再取单据体里的
                                stockOrg = billHeaderHasStockOrgProp ? doEntity[this._billControlSetting.StockOrgKeyFieldProp.PropName] as DynamicObject :
                                    (entryHasStockOrgProp ? rowEntry[this._billControlSetting.StockOrgKeyFieldProp.PropName] as DynamicObject : null);
                            }
                            // Stock organization is taken from the header first and then from the
                            // entry, the same order BuildExpectQtyQueryParameter uses.
                            newRow["FSTOCKORGID"] = stockOrg == null ? 0 : Convert.ToInt64(stockOrg["Id"]);

                            var stockStatus = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.StockStatusKeyFieldProp.PropName);
                            newRow["FSTOCKSTATUSID"] = stockStatus == null ? 0 : Convert.ToInt64(stockStatus["Id"]);

                            newRow["FMASTERID"] = Convert.ToInt64(material["msterId"]);
                            var unit = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.BaseUnitIdKeyFieldProp.PropName);
                            newRow["FBASEUNITID"] = unit == null ? 0 : Convert.ToInt64(unit["Id"]);

                            var baseQty = this.GetValueFromDynamicObjectByPropName<decimal>(rowEntry, this._billControlSetting.BaseQtyKeyFieldProp.PropName);
                            newRow["FBASEUNITQTY"] = baseQty;
                            // Lock, left and lock-left start at zero; MatchCheckDataWithExpectData
                            // overwrites them only for rows that find expected data.
                            newRow["FLOCKBASEQTY"] = 0;
                            newRow["FINVLEFTBASEQTY"] = 0;
                            newRow["FINVLOCKBASEQTY"] = 0;
                            // Availability starts as minus the row's own quantity, for example -10
                            // for 10 units, and stays so if no expected row matches, which makes
                            // the row a shortage.
                            newRow["FAVBBASEQTY"] = -baseQty;

                            var stock = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.StockKeyFieldProp.PropName);
                            long stockId = stock != null ? Convert.ToInt64(stock["Id"]) : 0;
                            notExpQty = false;
                            newRow["FSTOCKID"] = stockId;

                            //重新加载仓库信息，根据库存最新信息处理

                            if (stockId > 0 && !stock.DynamicObjectType.Properties.ContainsKey("NotExpQty"))
                            {
                                // The stock object loaded with the bill may lack NotExpQty, so the
                                // full BD_STOCK record is loaded by id to read NotExpQty and
                                // ALLOWMINUSQTY.
                                var mataService = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.IMetaDataService>(this.Context);
                                var viewService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.IViewService>();
                                FormMetadata schema = (FormMetadata)mataService.Load(this.Context, "BD_STOCK", true);
                                stock = viewService.Load(this.Context, new object[] { stockId }, schema.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                            }
                            if (stock != null && stock.DynamicObjectType.Properties.ContainsKey("NotExpQty"))
                            {
                                // A stock with NotExpQty set keeps the row out of the check table
                                // at the end of this loop.
                                notExpQty = Convert.ToBoolean(stock["NotExpQty"]);
                            }
                            // With no stock, allowMinusQty is false, because the helper returns
                            // default(bool) for a null object.
                            var allowMinusQty = this.GetValueFromDynamicObjectByPropName<bool>(stock, "ALLOWMINUSQTY");



                            var stockLoc = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.StockLocKeyFieldProp.PropName);
                            // A new dictionary is created for each row, so GetStockLocId's lookup
                            // cache only lives for that one call.
                            Dictionary<string, long> stockLocs = new Dictionary<string, long>();
                            newRow["FSTOCKLOCID"] = GetStockLocId(this.Context, stock, stockLoc, stockLocs);

                            var lot = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.LotKeyFieldProp.PropName);
                            newRow["FLOT"] = lot == null ? 0 : Convert.ToInt64(lot["Id"]);
                            // With a lot object its Number is used; otherwise the free-text field
                            // PropName + "_Text" is read.
                            var tempLotTextVale = lot != null ? Convert.ToString(lot["Number"]) : this.GetValueFromDynamicObjectByPropName<string>(rowEntry, this._billControlSetting.LotKeyFieldProp.PropName + "_Text");
                            // Blank lot text and MTO numbers become a single space so the merge
                            // joins compare a real value; Oracle stores an empty string as NULL,
                            // and NULL never equals NULL in those joins.
                            newRow["FLOT_TEXT"] = tempLotTextVale.IsNullOrEmptyOrWhiteSpace() ? " " : tempLotTextVale;
                            // Missing or invalid dates come back as 1970-01-01 from the helper, so
                            // dates on both sides of the match are never null from this code.
                            newRow["FPRODUCEDATE"] = this.GetValueFromDynamicObjectByPropName<DateTime>(rowEntry, this._billControlSetting.ProduceDateKeyFieldProp.PropName);
                            newRow["FEXPIRYDATE"] = this.GetValueFromDynamicObjectByPropName<DateTime>(rowEntry, this._billControlSetting.ExpiryDateKeyFieldProp.PropName);

                            newRow["FOWNERTYPEID"] = this.GetValueFromDynamicObjectByPropName<string>(rowEntry, this._billControlSetting.OwnerTypeKeyFieldProp.PropName);
                            var owner = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.OwnerKeyFieldProp.PropName);
                            // Owner and keeper use the master id when their object has msterId and
                            // the Id otherwise.
                            newRow["FOWNERID"] = owner == null ? 0 : (owner.DynamicObjectType.Properties.ContainsKey("msterId") ? Convert.ToInt64(owner["msterId"]) : Convert.ToInt64(owner["Id"]));
                            newRow["FKEEPERTYPEID"] = this.GetValueFromDynamicObjectByPropName<string>(rowEntry, this._billControlSetting.KeeperTypeKeyFieldProp.PropName);
                            var keeper = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.KeeperKeyFieldProp.PropName);
                            newRow["FKEEPERID"] = keeper == null ? 0 : (keeper.DynamicObjectType.Properties.ContainsKey("msterId") ? Convert.ToInt64(keeper["msterId"]) : Convert.ToInt64(keeper["Id"]));
                            Dictionary<string, long> auxProps = new Dictionary<string, long>();
                            var auxProp = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.AuxPropKeyFieldProp.PropName);
                            // Yields 0 for no or blank auxiliary property, -1 when the flex lookup
                            // finds no id, otherwise the flex data id.
                            newRow["FAUXPROPID"] = GetAuxpropId(this.Context, material, auxProp, auxProps);
                            var tempMtoNoVal = this.GetValueFromDynamicObjectByPropName<string>(rowEntry, this._billControlSetting.MtoNoKeyFieldProp.PropName);
                            newRow["FMTONO"] = tempMtoNoVal.IsNullOrEmptyOrWhiteSpace() ? " " : tempMtoNoVal;
                            var bom = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, this._billControlSetting.BomKeyFieldProp.PropName);
                            newRow["FBOMID"] = bom == null ? 0 : Convert.ToInt64(bom["msterID"]);

                            //专发通知
                            if (billTypeId == "6a0f0eed3859428d901bdc3441384835")
                            {
                                //备货单发货通知单单，以备货单上的为准进行检查

                                Dictionary<string, long> stockLocStocks = new Dictionary<string, long>();
                                // For this bill type the backup stock and location replace the
                                // row's own stock and location, and NotExpQty and negative-stock
                                // are re-read from the backup stock.
                                var backstock = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, "BackupStockId");
                                // The id is read from BackupStockId_Id, so a missing value gives 0
                                // and the stock reload below is skipped.
                                stockId = this.GetValueFromDynamicObjectByPropName<Int64>(rowEntry, "BackupStockId_Id");
                                newRow["FSTOCKID"] = stockId;
                                var backstockLoc = this.GetValueFromDynamicObjectByPropName<DynamicObject>(rowEntry, "BackupStockLocId");
                                newRow["FSTOCKLOCID"] = GetStockLocId(this.Context, backstock, backstockLoc, stockLocStocks);
                                if (stockId > 0 && !backstock.DynamicObjectType.Properties.ContainsKey("NotExpQty"))
                                {
                                    var mataService = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.IMetaDataService>(this.Context);
                                    var viewService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.IViewService>();
                                    FormMetadata schema = (FormMetadata)mataService.Load(this.Context, "BD_STOCK", true);
                                    backstock = viewService.Load(this.Context, new object[] { stockId }, schema.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                                }
                                if (backstock != null && backstock.DynamicObjectType.Properties.ContainsKey("NotExpQty"))
                                {
                                    notExpQty = Convert.ToBoolean(backstock["NotExpQty"]);
                                }
                                // Overwrites the value taken from the row's own stock, so the
                                // final filter uses the backup stock's setting.
                                allowMinusQty = this.GetValueFromDynamicObjectByPropName<bool>(backstock, "ALLOWMINUSQTY");
                            }

                            newRow.EndEdit();
                            // A row is added unless the setting ignores negative stock and the
                            // stock allows it, or the stock is flagged NotExpQty; for example
                            // ControlIgnoreMinusStock true with ALLOWMINUSQTY true drops the row.
                            if (!(this._billControlSetting.ControlIgnoreMinusStock && allowMinusQty))
                            {
                                if (!notExpQty)
                                {
                                    // The lock serializes adds to the row collection.
                                    lock (checkDataTable.Rows.SyncRoot)
                                        checkDataTable.Rows.Add(newRow);
                                }
                            }
                        }
                    }
                }

                return checkDataTable;
            }

            /// <summary>
            /// 构造检查时需要用到的临时表结构
            /// </summary>
            /// <returns></returns>
            private DataTable CreateDataTableForCheck()
            {
                // Column names must match the temp table from CreateTempTableForCheck for
                // BulkInserts; the two date columns allow DBNull, matching their nullable DATETIME
                // columns.
                var checkDataTable = new System.Data.DataTable(this._tempTableForCheck)
                {
                    Columns = {
                        new DataColumn(){ ColumnName ="FROWNO", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FENTRYID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FBILLNO", DataType = typeof(string)},
                        new DataColumn(){ ColumnName ="FSTOCKORGID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FMASTERID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FBILLSEQ", DataType = typeof(Int32)},
                        new DataColumn(){ ColumnName ="FSTOCKUNITID", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FBASEUNITID", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FBASEUNITQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FAWAITOUTBASEQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FAWAITINBASEQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FINVBASEQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FINVLEFTBASEQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FINVLOCKBASEQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FAVBBASEQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FLOCKBASEQTY", DataType = typeof(decimal)},
                        new DataColumn(){ ColumnName ="FSTOCKID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FSTOCKLOCID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FSTOCKSTATUSID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FLOT_TEXT", DataType = typeof(string)},
                        new DataColumn(){ ColumnName ="FLOT", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FPRODUCEDATE", DataType = typeof(DateTime),AllowDBNull = true},
                        new DataColumn(){ ColumnName ="FEXPIRYDATE", DataType = typeof(DateTime),AllowDBNull = true},
                        new DataColumn(){ ColumnName ="FAUXPROPID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FBOMID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FMTONO", DataType = typeof(string)},
                        new DataColumn(){ ColumnName ="FOWNERTYPEID", DataType = typeof(string)},
                        new DataColumn(){ ColumnName ="FOWNERID", DataType = typeof(Int64)},
                        new DataColumn(){ ColumnName ="FKEEPERTYPEID", DataType = typeof(string)},
                        new DataColumn(){ ColumnName ="FKEEPERID", DataType = typeof(Int64)}
                    }
                };
                return checkDataTable;
            }


            /// <summary>
            /// 创建检查用到的临时表
            /// </summary>
            private string CreateTempTableForCheck()
            {
                // Default values cover columns the DataTable leaves unset, and FPRODUCEDATE and
                // FEXPIRYDATE are the only columns without a default.
                string sqlTempSource = @" (
                                    FROWNO INT DEFAULT 0, --自增行号
                                    FENTRYID INT DEFAULT 0, --分录主键
                                    FBILLNO NVARCHAR(255) DEFAULT '',--单据编号
                                    FSTOCKORGID INT DEFAULT 0,--库存组织
                                    FMASTERID INT DEFAULT 0,--物料编码
                                    FBILLSEQ INT DEFAULT 0,--单据行号
                                    FSTOCKUNITID INT DEFAULT 0,--库存单位
                                    FBASEUNITID INT DEFAULT 0,--基本计量单位
                                    FBASEUNITQTY DECIMAL(23,10) DEFAULT 0,--单据基本单位数量
                                    FAWAITOUTBASEQTY DECIMAL(23,10) DEFAULT 0,--预计出基本单位数量
                                    FAWAITINBASEQTY DECIMAL(23,10) DEFAULT 0,--预计入基本单位数量
                                    FINVBASEQTY DECIMAL(23,10) DEFAULT 0,--即时库存基本单位数量
                                    FINVLEFTBASEQTY DECIMAL(23,10) DEFAULT 0,--即时库存可用基本单位数量（库存-锁库）
                                    FINVLOCKBASEQTY DECIMAL(23,10) DEFAULT 0,--即时库存锁库基本单位数量
                                    FAVBBASEQTY DECIMAL(23,10) DEFAULT 0,--可发量基本单位数量
                                    FLOCKBASEQTY DECIMAL(23,10) DEFAULT 0, --锁库基本单位数量
	                                FSTOCKID INT DEFAULT 0,--仓库
	                                FSTOCKLOCID INT DEFAULT 0,--仓位
	                                FSTOCKSTATUSID INT DEFAULT 0,--库存状态
	                                FLOT_TEXT NVARCHAR (255) DEFAULT '',--批号文本
                                    FLOT INT DEFAULT 0,--批号
                                    FPRODUCEDATE DATETIME,--生产日期
                                    FEXPIRYDATE DATETIME,--有效期至
	                                FAUXPROPID INT DEFAULT 0,--辅助属性
	                                FBOMID INT DEFAULT 0,--BOM版本
                                    FMTONO NVARCHAR (255) DEFAULT '',--计划跟踪号
	                                FOWNERTYPEID VARCHAR (36) DEFAULT '',--货主类型
	                                FOWNERID INT DEFAULT 0,--货主
                                    FKEEPERTYPEID VARCHAR (36) DEFAULT '',--保管者类型
                                    FKEEPERID INT DEFAULT 0--保管者
                                )";
                // Returns the created table's name, which becomes _tempTableForCheck and is used
                // by every later SQL statement and as the DataTable name.
                return DBUtils.CreateSessionTemplateTable(this.Context, "TM_SAL_EXPQTYFORCHECK", sqlTempSource);
            }

            /// <summary>
            /// 按检查匹配字段进行合并单据的数据,主要是针对有多行时按检查的关键字段进行相同行需求量合并后，再计算可发量
            /// </summary>
            private void MergeAndSumBillQty()
            {
                // The row count feeds the cardinality hint placed on both references to the temp
                // table.
                long rowCount = SCMCommonUtil.GetTempTableDataCount(this.Context, this._tempTableForCheck);
                // Groups rows by master id plus each key whose CheckF* flag is on, and writes the
                // group's total back into every member row; two rows for the same material and
                // stock with 30 and 50 both get 80. SELECT columns end with a comma and GROUP BY
                // columns start with one, so the "--" prefix removes exactly one column per
                // disabled flag. Lots are matched by FLOT_TEXT, not FLOT.
                string sql = $@"
MERGE {SCMCommonUtil.GetCardinalityString(this.Context, "T1", rowCount)} INTO {this._tempTableForCheck} T1
USING (SELECT {SCMCommonUtil.GetCardinalityString(this.Context, "T3", rowCount)} 
                 FMASTERID,
{(this.ExpectParameter.AvaSysArgs.CheckFStockOrgId ? "" : "--")}              FSTOCKORGID,
{(this.ExpectParameter.AvaSysArgs.CheckFStockId ? "" : "--")}              FSTOCKID,
{(this.ExpectParameter.AvaSysArgs.CheckFStockLocId ? "" : "--")}              FSTOCKLOCID,                 
{(this.ExpectParameter.AvaSysArgs.CheckFLot ? "" : "--")}              FLOT_TEXT,
{(this.ExpectParameter.AvaSysArgs.CheckFProduceDate ? "" : "--")}              FPRODUCEDATE,
{(this.ExpectParameter.AvaSysArgs.CheckFExpiryDate ? "" : "--")}              FEXPIRYDATE,
{(this.ExpectParameter.AvaSysArgs.CheckFStockStatusId ? "" : "--")}              FSTOCKSTATUSID,
{(this.ExpectParameter.AvaSysArgs.CheckFAuxPropId ? "" : "--")}              FAUXPROPID,
{(this.ExpectParameter.AvaSysArgs.CheckFOwnerId ? "" : "--")}              FOWNERID,
{(this.ExpectParameter.AvaSysArgs.CheckFOwnerTypeId ? "" : "--")}             FOWNERTYPEID,
{(this.ExpectParameter.AvaSysArgs.CheckFKeeperId ? "" : "--")}             FKEEPERID,
{(this.ExpectParameter.AvaSysArgs.CheckFKeeperTypeId ? "" : "--")}             FKEEPERTYPEID,
{(this.ExpectParameter.AvaSysArgs.CheckFMtoNo ? "" : "--")}             FMTONO,
{(this.ExpectParameter.AvaSysArgs.CheckFBomId ? "" : "--")}             FBOMID,
              SUM(FBASEUNITQTY) AS FSUMBASEUNITQTY
         FROM {this._tempTableForCheck} T3
        GROUP BY 
                 FMASTERID
{(this.ExpectParameter.AvaSysArgs.CheckFStockOrgId ? "" : "--")}              ,FSTOCKORGID
{(this.ExpectParameter.AvaSysArgs.CheckFStockId ? "" : "--")}              ,FSTOCKID
{(this.ExpectParameter.AvaSysArgs.CheckFStockLocId ? "" : "--")}              ,FSTOCKLOCID               
{(this.ExpectParameter.AvaSysArgs.CheckFLot ? "" : "--")}              ,FLOT_TEXT
{(this.ExpectParameter.AvaSysArgs.CheckFProduceDate ? "" : "--")}              ,FPRODUCEDATE
{(this.ExpectParameter.AvaSysArgs.CheckFExpiryDate ? "" : "--")}              ,FEXPIRYDATE
{(this.ExpectParameter.AvaSysArgs.CheckFStockStatusId ? "" : "--")}              ,FSTOCKSTATUSID
{(this.ExpectParameter.AvaSysArgs.CheckFAuxPropId ? "" : "--")}              ,FAUXPROPID
{(this.ExpectParameter.AvaSysArgs.CheckFOwnerId ? "" : "--")}              ,FOWNERID
{(this.ExpectParameter.AvaSysArgs.CheckFOwnerTypeId ? "" : "--")}             ,FOWNERTYPEID
{(this.ExpectParameter.AvaSysArgs.CheckFKeeperId ? "" : "--")}             ,FKEEPERID
{(this.ExpectParameter.AvaSysArgs.CheckFKeeperTypeId ? "" : "--")}             ,FKEEPERTYPEID
{(this.ExpectParameter.AvaSysArgs.CheckFMtoNo ? "" : "--")}             ,FMTONO
{(this.ExpectParameter.AvaSysArgs.CheckFBomId ? "" : "--")}             ,FBOMID
) T2 
ON (T1.FMASTERID = T2.FMASTERID 
{(this.ExpectParameter.AvaSysArgs.CheckFStockOrgId ? "" : "--")} And T1.FSTOCKORGID = T2.FSTOCKORGID
{(this.ExpectParameter.AvaSysArgs.CheckFStockId ? "" : "--")} And T1.FSTOCKID = T2.FSTOCKID 
{(this.ExpectParameter.AvaSysArgs.CheckFStockLocId ? "" : "--")} And T1.FSTOCKLOCID = T2.FSTOCKLOCID
{(this.ExpectParameter.AvaSysArgs.CheckFLot ? "" : "--")} And T1.FLOT_TEXT = T2.FLOT_TEXT --And T1.FLOT= T2.FLOT
{(this.ExpectParameter.AvaSysArgs.CheckFProduceDate ? "" : "--")} And T1.FPRODUCEDATE = T2.FPRODUCEDATE 
{(this.ExpectParameter.AvaSysArgs.CheckFExpiryDate ? "" : "--")} And T1.FEXPIRYDATE = T2.FEXPIRYDATE
{(this.ExpectParameter.AvaSysArgs.CheckFStockStatusId ? "" : "--")} And T1.FSTOCKSTATUSID = T2.FSTOCKSTATUSID 
{(this.ExpectParameter.AvaSysArgs.CheckFAuxPropId ? "" : "--")} And T1.FAUXPROPID = T2.FAUXPROPID
{(this.ExpectParameter.AvaSysArgs.CheckFOwnerId ? "" : "--")} And T1.FOWNERID = T2.FOWNERID 
{(this.ExpectParameter.AvaSysArgs.CheckFOwnerTypeId ? "" : "--")} And T1.FOWNERTYPEID = T2.FOWNERTYPEID
{(this.ExpectParameter.AvaSysArgs.CheckFKeeperId ? "" : "--")} And T1.FKEEPERID = T2.FKEEPERID
{(this.ExpectParameter.AvaSysArgs.CheckFKeeperTypeId ? "" : "--")} And T1.FKEEPERTYPEID = T2.FKEEPERTYPEID
{(this.ExpectParameter.AvaSysArgs.CheckFMtoNo ? "" : "--")} And T1.FMTONO = T2.FMTONO 
{(this.ExpectParameter.AvaSysArgs.CheckFBomId ? "" : "--")} And T1.FBOMID = T2.FBOMID
)
WHEN MATCHED THEN
  UPDATE SET T1.FBASEUNITQTY = T2.FSUMBASEUNITQTY
";
                // After this update FBASEUNITQTY holds group demand, which
                // MatchCheckDataWithExpectData subtracts for each row of the group.
                DBUtils.Execute(this.Context, sql);

            }

            /// <summary>
            /// Returns default(T) when the object is null, the name is blank or the property is
            /// missing, so callers get 0, false, null or 1970-01-01 instead of an exception.
            /// </summary>
            private T GetValueFromDynamicObjectByPropName<T>(DynamicObject doObj, string fieldPropName)
            {
                object value = doObj != null && !fieldPropName.IsNullOrEmptyOrWhiteSpace() && doObj.DynamicObjectType.Properties.Contains(fieldPropName)
                    ? doObj[fieldPropName] : null;
                // 如果是取时间，则判断时间赋值
                if (typeof(T) == typeof(DateTime))
                {
                    // Null and invalid dates both become 1970-01-01, so date columns are filled on
                    // every row.
                    var defaultDt = new DateTime(1970, 1, 1);
                    if (value != null)
                    {
                        if (DateTime.TryParse(value.ToString(), out DateTime dt))
                        {
                            value = DateTimeFormatUtils.IsValidDate(dt) ? dt : defaultDt;
                        }
                    }
                    else
                    {
                        value = defaultDt;
                    }
                }
                // The cast unboxes, so the stored value must be exactly T; for example an Int32
                // value read as Int64 throws here.
                return (value != null ? (T)value : default(T));
            }

            /// <summary>
            /// 是否服务或者组合件
            /// </summary>
            /// <param name="material"></param>
            /// <returns></returns>
            private bool IsSuiteOrServcie(DynamicObject material)
            {
                // Only the first MaterialBase row is inspected; a material without MaterialBase
                // counts as neither, so its rows are checked.
                bool isSuite = false, isService = false;

                if (material.DynamicObjectType.Properties.Contains("MaterialBase"))
                {
                    var materialBaseInfos = material["MaterialBase"] as DynamicObjectCollection;
                    if (materialBaseInfos != null && materialBaseInfos.Any())
                    {
                        var baseInfo = materialBaseInfos.FirstOrDefault();
                        if (baseInfo == null) { return false; }

                        // ErpClsID "6" marks the material as a service and Suite "1" marks it as a
                        // suite; the values are compared as strings.
                        isService = baseInfo.DynamicObjectType.Properties.Contains("ErpClsID") && Convert.ToString(baseInfo["ErpClsID"]) == "6";
                        isSuite = baseInfo.DynamicObjectType.Properties.Contains("Suite") && Convert.ToString(baseInfo["Suite"]) == "1";
                    }
                }

                return isSuite || isService;
            }

            /// <summary>
            /// Returns 0 when the material or the auxiliary value is missing, the material has no
            /// MaterialAuxPty, no auxiliary property is enabled, or the value is blank.
            /// </summary>
            private long GetAuxpropId(Context ctx, DynamicObject dyMaterial, DynamicObject dyAuxpropId, Dictionary<string, long> auxProps)
            {
                long nAuxPropId = 0;

                if (dyMaterial != null && dyAuxpropId != null)
                {
                    var auxSpec = dyMaterial["MaterialAuxPty"] as DynamicObjectCollection;
                    if (auxSpec != null)
                    {
                        //允许物料使用辅助属性
                        if (auxSpec.Count(p => Convert.ToBoolean(p["IsEnable1"])) > 0)
                        {
                            //物料当前辅助属性 处理不存在辅助属性处理

                            string sBuffer = FlexValToString("BD_FLEXSITEMDETAILV", dyAuxpropId);

                            long nAuxPropTmp = 0;
                            // Non-blank values are cached by their FlexValToString key; a cache
                            // hit skips the flex service call.
                            if (!IsBlankFlexItem(dyAuxpropId) && (!auxProps.TryGetValue(sBuffer, out nAuxPropTmp)))
                            {
                                var auxPropServ = ServiceHelper.GetService<IFlexService>();
                                nAuxPropTmp = auxPropServ.GetFlexDataId(ctx, dyAuxpropId, "BD_FLEXSITEMDETAILV");
                                // A zero from GetFlexDataId is stored as -1, keeping an unknown
                                // combination apart from 0, the value for having no auxiliary
                                // property.
                                nAuxPropTmp = nAuxPropTmp == 0 ? -1 : nAuxPropTmp;
                                auxProps[sBuffer] = nAuxPropTmp;
                            }

                            //物料当前辅助属性
                            nAuxPropId = nAuxPropTmp;
                        }
                    }
                }

                return nAuxPropId;
            }

            private long GetStockLocId(Context ctx, DynamicObject dyStock, DynamicObject dyStockLoc, Dictionary<string, long> stockLocs)
            {
                // A location counts only when the stock is present and has IsOpenLocation true;
                // otherwise the location id is 0.
                if (dyStock == null || dyStockLoc == null || !dyStock.DynamicObjectType.Properties.Contains("IsOpenLocation") || !Convert.ToBoolean(dyStock["IsOpenLocation"]))
                {
                    return 0;
                }

                string sBuffer = FlexValToString("BD_FLEXVALUESDETAIL", dyStockLoc);

                long nStockLocTmp = 0;
                // Same caching as GetAuxpropId; a blank location leaves the result at 0.
                if (!IsBlankFlexItem(dyStockLoc) && (!stockLocs.TryGetValue(sBuffer, out nStockLocTmp)))
                {
                    var stockLocServ = ServiceHelper.GetService<IFlexService>();
                    nStockLocTmp = stockLocServ.GetFlexDataId(ctx, dyStockLoc, "BD_FLEXVALUESDETAIL");
                    // A zero lookup result becomes -1, so an unresolved location never matches
                    // location 0.
                    nStockLocTmp = nStockLocTmp == 0 ? -1 : nStockLocTmp;
                    stockLocs[sBuffer] = nStockLocTmp;
                }

                return nStockLocTmp;
            }

            /// <summary>
            /// A flex value is blank when every property except Id is empty: blank strings,
            /// DynamicObjects with a blank Id, and integers at or below zero; properties of other
            /// types are ignored.
            /// </summary>
            private static bool IsBlankFlexItem(DynamicObject dyFlexItem)
            {
                bool result = true;

                if (dyFlexItem == null)
                {
                    return true;
                }

                DynamicObjectType metadata = dyFlexItem.DynamicObjectType;
                foreach (DynamicProperty property in metadata.Properties)
                {
                    if (property.Name == "Id") continue;

                    string sProperty;
                    object data = property.GetValue(dyFlexItem);

                    if (property.PropertyType == typeof(string))
                    {
                        sProperty = ((data == null) ? "" : data.ToString().Trim());
                        if (string.IsNullOrWhiteSpace(sProperty)) continue;
                        // The first non-empty property ends the scan with false.
                        result = false; break;
                    }
                    if (property.PropertyType == typeof(DynamicObject))
                    {
                        sProperty = ((data == null) ? "" : ((DynamicObject)data)["Id"].ToString().Trim());
                        if (string.IsNullOrWhiteSpace(sProperty)) continue;
                        result = false; break;
                    }
                    if (property.PropertyType == typeof(Int32) || property.PropertyType == typeof(Int64))
                    {
                        long nID = (data == null) ? 0 : Convert.ToInt64(data);
                        if (nID <= 0) continue;
                        result = false; break;
                    }
                }

                return result;
            }

            /// <summary>
            /// 辅助属性字段取值换成字符串
            /// </summary>
            /// <param name="formId"></param>
            /// <param name="obj"></param>
            /// <returns></returns>
            private static string FlexValToString(string formId, DynamicObject obj)
            {
                // Builds a cache key from the form id followed by "||" and each non-blank non-Id
                // value, with references given by their primary key; for example values 100 and
                // 200 give "BD_FLEXVALUESDETAIL||100||200".
                StringBuilder builder = new StringBuilder();
                builder.Append(formId);

                foreach (DynamicProperty property in obj.DynamicObjectType.Properties)
                {
                    if (property.Name == "Id") continue;

                    string sProperty;
                    if (property.GetValue(obj) is DynamicObject)
                    {
                        object priKeyValue = OrmUtils.GetPrimaryKeyValue((DynamicObject)property.GetValue(obj), true);
                        sProperty = priKeyValue == null ? "" : Convert.ToString(priKeyValue);
                    }
                    else
                    {
                        sProperty = obj[property.Name] == null ? "" : Convert.ToString(obj[property.Name]);
                    }
                    // Blank values are left out of the key, so items whose only differences are
                    // blank values share one key.
                    if (!string.IsNullOrWhiteSpace(sProperty))
                    {
                        builder.Append("||").Append(sProperty);
                    }
                }

                return builder.ToString();
            }
            #endregion
        }
    
}
