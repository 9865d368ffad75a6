/*
 * Updates stock for a batch of bills in an operation (save, delete, audit, unaudit, cancel,
 * uncancel) and keeps each row's stock-update flag in line with it. DoActionBatch first stores the
 * arguments in fields and picks an operation controller by operation name. It may reload the bills
 * from the database, for the controller's reload or for charge-off. It then walks every bill and
 * row, applies the service pre-condition, the row filter and the organisation's update point, and
 * adds rows to three DataTables: stock change, dimension and flag. These are bulk inserted and
 * applied through SQL built by UpdateStockByTmpSqlBuilder and a MERGE on a session temp table.
 * Per-organisation settings, filter models and the function library are cached on the instance,
 * and the flags recorded on save are used by RollbackData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Metadata.Database;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core.AppBusinessService.UpdateStock;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Orm;
using IxbeNo.Core.BD;
using Kingdee.BOS.App.Core.PlugInProxy;
using System.Data.SqlClient;
using System.Data.Common;
using Kingdee.BOS.App.Data;
using System.Data;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    #region 更新UpdateStockService类
    /// <summary>
    /// 更新库存服务
    /// </summary>
    public class UpdateStockService : AbstractAppBusinessService
    {
        #region Field
        /// <summary>
        /// Set from the arguments in ReceiveAndCheckInParam, like most fields below; every later
        /// method assumes that call has run first in DoActionBatch.
        /// </summary>
        private Context _context;
        /// <summary>
        /// 更新库存服务配置
        /// </summary>
        private UpdateStockBusinessServiceMeta _serviceConfig;
        /// <summary>
        /// 单据信息
        /// </summary>
        private BusinessInfo _billBusinessInfo;
        /// <summary>
        /// 重新加载数据的单据信息
        /// </summary>
        private BusinessInfo _billReloadInfo;
        /// <summary>
        /// 重新加载数据标识
        /// </summary>
        private bool _useReLoadInfo;
        /// <summary>
        /// 更新库存服务参数
        /// </summary>
        private AppBusinessServiceArgs _appBusinessServiceArgs;

        /// <summary>
        /// 此面单据支持的操作
        /// </summary>
        private List<OperationController> _supportOperationList;
        /// <summary>
        /// 库存更新临时数据构建器
        /// </summary>
        private UpdateStockToTmpDataBuilder _tmpDataBuilder;
        /// <summary>
        /// Field named by the service config's UpdateFlagField. Its entity decides which rows are
        /// processed and which readers are built, and its table and column are the target of the
        /// flag MERGE. ReceiveAndCheckInParam fails when the bill has no such field.
        /// </summary>
        private Field _updateFlagField;
        /// <summary>
        /// 标识临时表名称
        /// </summary>
        private String _flagTmpTableName = "";
        /// <summary>
        /// 创建会话临时表脚本
        /// </summary>
        private String _flagTmpTableSql = "";

        /// <summary>
        /// 是否批量处理
        /// </summary>
        public override bool RequestBatchProcess { get { return true; } }
        /// <summary>
        /// 交易号
        /// </summary>
        private string _transId;
        /// <summary>
        /// 是否为操作中第一个库存更新服务
        /// </summary>
        private bool _isFirstSaveUpdateService = true;

        /// <summary>
        /// 预匹配交易号
        /// </summary>
        private string _preInvTransId;

        /// <summary>
        /// 更新库存操作接口对象
        /// </summary>
        private OperationController _operateController;

        /// <summary>
        /// 按组织缓存的更新库存时点设置信息
        /// </summary>
        private Dictionary<long, string> _upstockSetting = new Dictionary<long, string>();

        /// <summary>
        /// 表达式相关参数
        /// </summary>
        private Dictionary<string, VerifyExpressionParameter> _expressParas = new Dictionary<string, VerifyExpressionParameter>();
        /// <summary>
        /// 行对象集合
        /// </summary>
        private Dictionary<string, DynamicRowModel> _dyRowModels = new Dictionary<string, DynamicRowModel>();
        /// <summary>
        /// 函数管理引用
        /// </summary>
        private FunctionManage _funcLib;

        /// <summary>
        /// 存储发生了变化的单据相关表的信息，
        /// 更新库存时，根据此信息决定是否需要更新重新加载后的单据行数据
        /// </summary>
        private List<KeyValuePair<string, long>> _modifyInfo;

        /// <summary>
        /// 是否输出日志标识
        /// </summary>
        private bool _needLog;

        /// <summary>
        /// 涉及单据表的集合
        /// </summary>
        private Dictionary<string, string> _tableNames = new Dictionary<string, string>();

        /// <summary>
        /// 单据标识
        /// </summary>
        private string _formId = "";
        /// <summary>
        /// 保存时记录的原库存更新标识，用于回滚
        /// </summary>
        private Dictionary<long, bool> _oldFlags;

        /// <summary>
        /// 各服务需要加载的字段
        /// </summary>
        private Dictionary<string, List<string>> _usedFieldInfos = new Dictionary<string, List<string>>();

        #endregion Field

        /// <summary>
        /// 准备服务所需加载的字段
        /// </summary>
        /// <param name="fieldKeys"></param>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            base.PreparePropertys(fieldKeys);
            UpdateStockBusinessServiceMeta service = (UpdateStockBusinessServiceMeta)base.FormBusinessService;
            // Keys are computed against the full business info so the framework loads every field
            // the service needs, not just what the form displays.
            List<string> reloadInfoKeys = GetReloadKeys(base.Context, base.FullBusinessInfo, service);

            // Stored under this service's Id so that non-save operations in DoActionBatch can
            // reuse the same key list without recomputing it.
            this._usedFieldInfos[service.Id] = new List<string>();
            this._usedFieldInfos[service.Id].AddRange(reloadInfoKeys);
            fieldKeys.AddRange(reloadInfoKeys);
        }

        /// <summary>
        /// 批量执行服务
        ///     检查参数并创建操作控制器；
        ///     必要时重新加载单据数据，需要反核销时加载反核销数据；
        ///     逐单生成库存更新数据、维度数据和标识数据；
        ///     批量写入临时表并更新单据的库存更新标识
        /// </summary>
        /// <param name="e"></param>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            #region 检查入参和初始化操作控制器
            ///检查参数是否完整
            if (!ReceiveAndCheckInParam(e))
            {
                // Reached when the data entity or business info is missing or the configured flag
                // field cannot be resolved; nothing is processed.
                throw new KDException("", ResManager.LoadKDString("库存更新服务参数接受失败，请检查库存更新服务配置！", "004001030006050", SubSystemType.SCM));
            }
            ///创建或加载操作控制器
            CreateOperateController();
            //不需要更新库存
            if (!this._operateController.SupportUpdateStock) return;
            ///正式开始数据处理：
            this._formId = e.BusinessInfo.GetForm().Id;
            // Every Logger.Info call in this class is gated by this flag, which is looked up per
            // operation name and form id.
            _needLog = CommonService.GetUpStockDebugLogConfig(base.Context, "UpdateStockDbgLog", _operateController.Name, this._formId);
            // Ids of all bills in the batch; used for reloading and in log text.
            List<long> billIds = e.DataEntities.Select(p => { return Convert.ToInt64(p["Id"]); }).ToList();
            if (_needLog)
            {
                Logger.Info("STK", string.Format("UpdateInv：{0} Input BillFormId:{1} BillIds = {2} ", this._operateController.Name, this._formId, string.Join(",", billIds)));
            }
            #endregion
            List<string> seelectionKeys;
            // Save recomputes the keys against the current business info and fills _tableNames and
            // _modifyInfo; these are only populated on this path.
            if (_operateController is SaveOperationController)
            {
                seelectionKeys = GetReloadKeys(base.Context, _billBusinessInfo, _serviceConfig);
                GetBillTableNames();
                _modifyInfo = GetBillDataModifyInfo(seelectionKeys, e.DataEntities);
            }
            else
            {
                // Other operations take the keys saved by PreparePropertys; the Dictionary indexer
                // throws KeyNotFoundException if that method did not run for this service Id.
                seelectionKeys = this._usedFieldInfos[this._serviceConfig.Id];
            }

            #region 每次调用需要重新加载数据的情形
            ///每次调用需要重新加载数据重新加载数据
            DynamicObject[] reloadDataEntities = null;
            // The main loop iterates this array: reloaded packages when the controller needs fresh
            // data, otherwise the packages passed in.
            DynamicObject[] beforeReloadDataEntities = null;
            if (this._operateController.NeedReLoadData)
            {
                // ReLoadData also replaces _billReloadInfo with a sub business info limited to the
                // selection keys, which the reload reader and filters then use.
                reloadDataEntities = ReLoadData(seelectionKeys, billIds);
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} ReloadBillCnt = {1} BillFormId:{2} ", this._operateController.Name, reloadDataEntities.Length, this._formId));
                }
                beforeReloadDataEntities = reloadDataEntities;
                // From here on rows are read and filters evaluated against the reloaded structure
                // instead of the incoming one.
                this._useReLoadInfo = true;
            }
            else
            {
                beforeReloadDataEntities = _appBusinessServiceArgs.DataEntities.Select(p => p.DataEntity).ToArray();
            }

            #endregion
            #region 需要扣减库存情形
            /// 需要反核销时，加载符合更新时点的单据数据

            Dictionary<object, DynamicObject> chargeOffDynamics = null;
            // For charge-off, an existing reload is reused; otherwise only bills that pass the
            // non-charge-off update point are loaded. A null or empty result leaves
            // chargeOffDynamics null, so no charge-off rows are built.
            if (_operateController.NeedChargeOff)
            {
                if (reloadDataEntities == null)
                {
                    reloadDataEntities = ReLoadChargeOffData(seelectionKeys);
                }
                if (reloadDataEntities != null && reloadDataEntities.Length > 0)
                {
                    chargeOffDynamics = new Dictionary<object, DynamicObject>();
                    foreach (DynamicObject reloadbillData in reloadDataEntities)
                    {
                        // Keyed by bill Id so each bill in the main loop can find its database
                        // version.
                        chargeOffDynamics[reloadbillData["Id"]] = reloadbillData;
                    }
                }
            }
            #endregion
            #region 开始数据处理
            EntityFieldValueReader dataReader_ReLoad = null;
            // The reload reader is needed both for the reload path and for charge-off rows, since
            // both use _billReloadInfo. Initilize and GetReadValueFuncs prepare field readers for
            // the selection keys on the flag field's entity.
            if (this._useReLoadInfo || chargeOffDynamics != null)
            {
                dataReader_ReLoad = new EntityFieldValueReader();
                dataReader_ReLoad.BillInfo = this._billReloadInfo;
                dataReader_ReLoad.Context = this._context;
                dataReader_ReLoad.Initilize();
                dataReader_ReLoad.GetReadValueFuncs(seelectionKeys, this._updateFlagField.Entity);
            }
            EntityFieldValueReader dataReader_Cur = null;
            // The reader over the incoming business info is only built when the data was not
            // reloaded, matching the reader choice in the loop below.
            if (!this._useReLoadInfo)
            {
                dataReader_Cur = new EntityFieldValueReader();
                dataReader_Cur.BillInfo = this._billBusinessInfo;
                dataReader_Cur.Context = this._context;
                dataReader_Cur.Initilize();
                dataReader_Cur.GetReadValueFuncs(seelectionKeys, this._updateFlagField.Entity);
            }

            //逐单生成数据，之后批量写入临时表
            DataTable dataTable = UpdateStockToTmpDataBuilder.GetTmpDataTable(base.Context.DatabaseType);
            DataTable dimensionTable = UpdateStockToTmpDataBuilder.GetDimensionTmpDataTable(base.Context.DatabaseType);
            DataTable flagTable = GetFlagUpdateTable();
            string servicePreCondition = this._serviceConfig.PreCondition;
            // Shared across bills of this batch so the stock-check status of an organisation is
            // only queried once it is known to be running.
            Dictionary<long, bool> dOrgChecking = new Dictionary<long, bool>();
            // Reset per call so RollbackData restores only rows recorded in the latest batch.
            _oldFlags = new Dictionary<long, bool>();
            foreach (DynamicObject billData in beforeReloadDataEntities)
            {
                // The charge-off pass over a bill's database version runs before the normal pass
                // over the same bill, so its rows precede the new rows in every table.
                if (_operateController.NeedChargeOff && chargeOffDynamics !=null && chargeOffDynamics.TryGetValue(billData["Id"], out DynamicObject chargeOffbillData))
                {
                    GetBillEntityData(true, _billReloadInfo, servicePreCondition, true, chargeOffbillData, dataReader_ReLoad, ref dataTable, ref flagTable, ref dimensionTable, ref dOrgChecking);
                }
                // Normal pass: reloaded info and reader when data was reloaded, otherwise the
                // incoming info with the current reader.
                GetBillEntityData(this._useReLoadInfo, this._useReLoadInfo?_billReloadInfo:this._billBusinessInfo, servicePreCondition, false, billData, this._useReLoadInfo ? dataReader_ReLoad: dataReader_Cur, ref dataTable, ref flagTable, ref dimensionTable, ref dOrgChecking);
            }
            if (_needLog)
            {
                Logger.Info("STK", string.Format("UpdateInv：{0} AfterBuildData BillFormId:{1} BillIds:{2}, dataCnt:{3} flagCnt:{4} ",
                    this._operateController.Name, _formId, string.Join(",", billIds), dataTable.Rows.Count, flagTable.Rows.Count));
            }
            //记录维度数据
            if (dimensionTable.Rows.Count > 0)
            {
                // Dimension rows are inserted first and then applied by the SQL built for
                // _preInvTransId, before any stock change rows are written.
                DBUtils.BulkInserts(this._context, dimensionTable);
                List<SqlObject> sqlDimensionList = new List<SqlObject>();
                //按照PK更新阶段性负库存数据标识
                sqlDimensionList = UpdateStockByTmpSqlBuilder.GetRecordPreInvSql(e.Context, this._preInvTransId);
                // Unique-key violations from the database are turned into a KDException whose
                // message is GetInvUniqueErrInfo, with the original kept as the inner exception;
                // every other error is rethrown as is.
                try
                {
                    DBUtils.ExecuteBatch(e.Context, sqlDimensionList);
                }
                catch (KDExceptionDatabase sqlex)
                {
                    // Built before the provider check so both database branches can use it.
                    string errMsg = GetInvUniqueErrInfo(e.Context);
                    // KDExceptionDatabase wraps the provider error, so the provider exception is
                    // examined through InnerException.
                    if (sqlex.InnerException is DbException)
                    {
                        // SQL Server的处理
                        if (e.Context.DatabaseType == DatabaseType.MS_SQL_Server)
                        {
                            // The cast yields null when the inner exception is not a SqlException,
                            // in which case the original is rethrown.
                            SqlException sqlextmp = sqlex.InnerException as SqlException;
                            //  2601表示唯一索引冲突
                            if (sqlextmp != null && sqlextmp.Number == 2601)
                            {
                                throw new KDException("", errMsg, sqlex);
                            }
                            throw sqlex;
                        }
                        else if (e.Context.DatabaseType != DatabaseType.MS_SQL_Server) // Oracle的处理
                        {
                            //// ORA-00001，表示唯一键冲突
                            if (sqlex.InnerException.Message != null && sqlex.InnerException.Message.StartsWith("ORA-00001"))
                            {
                                throw new KDException("", errMsg, sqlex);
                            }
                            throw sqlex;
                        }
                    }
                    throw sqlex;
                }
                catch (DbException sqlex)
                {
                    // Handles provider exceptions that arrive unwrapped; the SQL Server test reads
                    // the inner exception's number while the other test reads this exception's own
                    // message.
                    string errMsg = GetInvUniqueErrInfo(e.Context);
                    if (e.Context.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        SqlException sqlextmp = sqlex.InnerException as SqlException;
                        //  2601表示唯一索引冲突
                        if (sqlextmp != null && sqlextmp.Number == 2601)
                        {
                            throw new KDException("", errMsg, sqlex);
                        }
                        throw sqlex;
                    }
                    else if (e.Context.DatabaseType != DatabaseType.MS_SQL_Server) // Oracle的处理
                    {
                        //// ORA-00001，表示唯一键冲突
                        if (sqlex.Message != null && sqlex.Message.StartsWith("ORA-00001"))
                        {
                            throw new KDException("", errMsg, sqlex);
                        }
                        throw sqlex;
                    }
                    throw sqlex;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                sqlDimensionList.Clear();
            }

            //批量更新进计算表
            if (dataTable.Rows.Count > 0)
            {
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} InsertDataToMinusCheck Input BillFormId:{1}; TranId:{2}; UpFlag:{3} BillIds = {4} ", _operateController.Name, this._formId, _transId, _updateFlagField, string.Join(",", billIds)));
                }
                // Stock change rows are bulk inserted, then the inventory-id sync SQL is built for
                // _transId and executed before flags are touched, as the existing comment
                // requires.
                DBUtils.BulkInserts(this._context, dataTable);
                //扣/补库存校验，必须先按照PK更新主数据记录的标识
                List<SqlObject> sqlList = new List<SqlObject>();
                sqlList = UpdateStockByTmpSqlBuilder.GetSyncInventoryIdSql(e.Context, this._transId);
                DBUtils.ExecuteBatch(e.Context, sqlList);
                sqlList.Clear();
                // Flags are only written when at least one stock change row exists.
                if (flagTable.Rows.Count > 0)
                {
                    if (_needLog)
                    {
                        Logger.Info("STK", string.Format("UpdateInv：{0} UpdateBillsFlag Input BillFormId:{1}; TranId:{2}; UpFlag:{3} BillIds = {4} ", _operateController.Name, this._formId, _transId, _updateFlagField, string.Join(",", billIds)));
                    }
                    // 使用会话临时表提升批量更新速度
                    var sessionScope = new SessionScope();
                    try
                    {
                        // CreateSessionTemplateTable returns the actual table name; assigning it
                        // to flagTable.TableName makes the bulk insert in UpdateBillFlag target
                        // that table.
                        this._flagTmpTableName = DBUtils.CreateSessionTemplateTable(this._context, "TM_STK_UpdateStockFlag", this._flagTmpTableSql);
                        flagTable.TableName = this._flagTmpTableName;
                        sqlList.Clear();
                        // UpdateBillFlag inserts and indexes the flag rows and appends the MERGE,
                        // which ExecuteBatch then runs.
                        this.UpdateBillFlag(this._flagTmpTableName, flagTable, ref sqlList);
                        DBUtils.ExecuteBatch(this._context, sqlList);
                        DBUtils.DropSessionTemplateTable(this._context, this._flagTmpTableName);
                    }
                    finally
                    {
                        if (sessionScope != null)
                        {
                            sessionScope.Dispose();
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 操作回滚时还原库存更新标识
        /// </summary>
        /// <param name="e"></param>
        public override void RollbackData(OperationRollbackDataArgs e)
        {
            // Only effective after a save that recorded original flags; see RollbackUpstockFlag.
            RollbackUpstockFlag(e);
        }

        /// <summary>
        /// 根据操作号创建相应的操作控制器的实例
        /// </summary>
        private void CreateOperateController()
        {
            // The operation number is matched case-insensitively against each controller's Name.
            String operationNumber = this._appBusinessServiceArgs.FormOperation.Operation;
            this.InitOperateController();
            this._operateController = this._supportOperationList
                .FirstOrDefault(item => item.Name.EqualsIgnoreCase(operationNumber));
            // Unknown operations get an unsupported controller, and DoActionBatch returns early
            // when its SupportUpdateStock is false.
            if (this._operateController == null)
            {
                this._operateController = new UnSupportOperationController(operationNumber);
            }

            // Only save works out whether this service is the operation's first stock-update
            // service.
            if (this._operateController is SaveOperationController)
            {
                this.IsFirstUpdateService();
            }
        }

        /// <summary>
        /// 创建更新库存发生数据处理器
        /// </summary>
        /// <param name="billInfo"></param>
        private void CreateTmpDataBuilder(BusinessInfo billInfo)
        {
            // The builder is created once per instance from the first business info passed; later
            // calls with a different info keep the existing builder.
            if (this._tmpDataBuilder == null)
            {
                this._tmpDataBuilder = new UpdateStockToTmpDataBuilder(billInfo, this._serviceConfig);
            }
        }

        /// <summary>
        /// 生成单据的保存信息
        /// </summary>
        /// <param name="isReloadInfo"></param>
        /// <param name="billInfo"></param>
        /// <param name="servicePreCondition"></param>
        /// <param name="chargeOff"></param>
        /// <param name="entity"></param>
        /// <param name="dataReader"></param>
        /// <param name="dataTable"></param>
        /// <param name="flagTable"></param>
        /// <param name="dataPreTable"></param>
        /// <param name="dOrgChecking"></param>
        private void GetBillEntityData(bool isReloadInfo, BusinessInfo billInfo, string servicePreCondition, bool chargeOff, DynamicObject entity, EntityFieldValueReader dataReader, ref DataTable dataTable, ref DataTable flagTable, ref DataTable dataPreTable, ref Dictionary<long, bool> dOrgChecking)
        {
            if (_needLog)
            {
                Logger.Info("STK", string.Format("UpdateInv：{0} GetBillEntityData BeforePreCondition, BillFormId:{1} BillId:{2} ", this._operateController.Name, this._formId, entity["Id"]));
            }
            // The pre-condition is evaluated against the bill head ("FBillHead"); a failing bill
            // is skipped without error. A blank condition passes inside ValidateFilterExpression.
            if(servicePreCondition != null && !ValidateFilterExpression(isReloadInfo, billInfo, entity, servicePreCondition, "FBillHead"))
            {
                return;
            }
            bool recordDimension = false;
            // Two outcomes: doUpdate means stock change rows are built; recordDimension alone
            // (save whose update point is not met) builds only dimension rows.
            bool doUpdate = CheckUpstockPoint(this._serviceConfig, this._operateController, entity, ref recordDimension, chargeOff);
            if (!doUpdate && !recordDimension)
            {
                ///作为不需要保存的对象
                return;
            }

            if (doUpdate)
            {
                // The organisation is only checked when stock will change. A cached true
                // short-circuits; otherwise IsCheckOperating queries and caches. A running stock
                // check aborts the whole batch.
                long orgId = GetChecKStockOrgId(entity);
                if (dOrgChecking.Keys.Contains(orgId) && dOrgChecking[orgId] || IsCheckOperating(_context, "STKCHECKING", orgId, ref dOrgChecking))
                {
                    throw new KDException("", ResManager.LoadKDString("当前组织正在进行即时库存校对，请稍后操作！", "004001000024551", SubSystemType.SCM));
                }
            }

            if (_needLog)
            {
                Logger.Info("STK", string.Format("UpdateInv：{0} GetBillEntityData BeforeBuildUpdateStockTmpData, BillFormId:{1} BillId:{2} ", this._operateController.Name, this._formId, entity["Id"]));
            }

            // Row errors are collected for the whole bill and any non-blank result aborts the
            // batch with them appended to the message.
            string errMsg = BuildUpdateStockTmpData(isReloadInfo, billInfo, entity, chargeOff, dataReader, doUpdate, ref dataTable, ref flagTable, ref dataPreTable);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new KDException("", ResManager.LoadKDString("更新库存失败！\n\r", "004001030001792", SubSystemType.SCM) + errMsg);
            }
        }


        /// <summary>
        /// 针对单据创建库存更新临时表
        /// </summary>
        /// <param name="isReloadInfo"></param>
        /// <param name="billInfo"></param>
        /// <param name="billData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="dataReader"></param>
        /// <param name="isDoUpdate"></param>
        private string BuildUpdateStockTmpData(bool isReloadInfo, BusinessInfo billInfo, DynamicObject billData, bool chargeOff, EntityFieldValueReader dataReader, bool isDoUpdate, ref DataTable dtTmpTable, ref DataTable flagTmpTable, ref DataTable dataPreTable)
        {
            // Rows of the flag field's entity; a bill without such rows yields no data and no
            // error.
            ExtendedDataEntity[] dataEntitys = this.GetFieldDataEntities(billInfo, billData, this._updateFlagField);
            if (dataEntitys == null || dataEntitys.Length == 0)
            {
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockTmpData NoEntry, BillFormId:{1} BillId:{2} ", this._operateController.Name, this._formId, billData["Id"]));
                }
                return "";
            }
            this.CreateTmpDataBuilder(billInfo);
            // Per-bill state on the shared builder: the row sequence property name, bill id from
            // the primary key, and bill number; each row built afterwards carries these values.
            this._tmpDataBuilder.BillEntrySeqPtyName = billInfo.GetEntity(this._updateFlagField.Entity.Key)
                .SeqDynamicProperty.Name;
            this._tmpDataBuilder.SourBillId = Convert.ToInt64(billData.DynamicObjectType.PrimaryKey.GetValue(billData));
            this._tmpDataBuilder.SourBillNo = Convert.ToString(billInfo.GetBillNoField().DynamicProperty.GetValue(billData));

            bool useModifyInfo = false;
            if (_needLog)
            {
                Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockTmpData BeforeCycEntry, BillFormId:{1} BillId:{2} ", this._operateController.Name, this._formId, billData["Id"]));
            }
            StringBuilder sb = new StringBuilder();
            string rowErrMsg = string.Empty;
            bool headChanged = false;//标识单据是否更新了头或者表头子单据体   
            foreach (ExtendedDataEntity row in dataEntitys)
            {
                // Each failing row contributes one line, so the bill's message lists all failing
                // rows.
                rowErrMsg = BuildUpdateStockRowData(isReloadInfo, billInfo, row.DataEntity, chargeOff, useModifyInfo, billData, dataReader, isDoUpdate, ref dtTmpTable, ref flagTmpTable, ref dataPreTable, ref headChanged);
                if (!string.IsNullOrWhiteSpace(rowErrMsg))
                {
                    sb.AppendLine(rowErrMsg);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 针对单行部分创建库存更新临时表数据
        /// </summary>
        /// <param name="isReloadInfo"></param>
        /// <param name="billInfo"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="useModifyInfo"></param>
        /// <param name="billData"></param>
        /// <param name="dataReader"></param>
        /// <param name="isDoUpdate"></param>
        private string BuildUpdateStockRowData(bool isReloadInfo, BusinessInfo billInfo, DynamicObject rowData, bool chargeOff, bool useModifyInfo, DynamicObject billData, EntityFieldValueReader dataReader, bool isDoUpdate, ref DataTable dtTmpTable, ref DataTable flagTmpTable, ref DataTable dataPreTable, ref bool headChanged)
        {
            //当库存更新服务有普通过滤的情况下，只取符合过滤条件的分录进行更新
            if (!ValidateFilterExpression(isReloadInfo, billInfo, rowData, this._serviceConfig.Filter, this._updateFlagField.Entity.Key))
            {
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockRowData NoMatchFilter, BillFormId:{1} BillId:{2} Ety:{3} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"]));
                }
                return "";
            }
            if (useModifyInfo && headChanged == false && RowDataIsNoChange(billInfo, rowData, billData, ref headChanged))
            {
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockRowData NoChange, BillFormId:{1} BillId:{2} Ety:{3} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"]));
                }
                return "";
            }
            ///1.0、读取数据
            this._tmpDataBuilder.ReadRowData(dataReader, rowData, this._updateFlagField.Entity, this._context.DatabaseType);
            String errMsg = this._tmpDataBuilder.CheckRowData();
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockRowData ReadRowDataCheckErr, BillFormId:{1} BillId:{2} Ety:{3} errmsg:{4} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"], errMsg));
                }
                // A row error only counts when the bill will update stock; for dimension-only
                // bills the row is just skipped.
                return isDoUpdate?errMsg:"";
            }
            // Charge-off is set only after the row passes the check, so the builder carries it
            // into BuildTmpData.
            this._tmpDataBuilder.ChargeOff = chargeOff;

            ///2.0、动态库存相应数量
            bool updateflag = (bool)this._updateFlagField.DynamicProperty.GetValue(rowData);
            // The stored value is kept for rollback even when updateflag is overridden below.
            bool currentFlag = updateflag;
            //保存操作（非反核销）不按原标识计算
            if (this._operateController is SaveOperationController&& !chargeOff)
            {
                // Save (outside charge-off) computes the multiplier as if the row had not yet
                // updated stock, whatever the stored flag says.
                updateflag = false;
            }
            // The multiplier depends on the service's AddQty, the effective flag and charge-off.
            int qtyMultiplicator = this._operateController.QtyMultiplicator(this._serviceConfig.AddQty, updateflag, chargeOff);
            if (_needLog)
            {
                Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockRowData  BillFormId:{1} BillId:{2} Ety:{3} qtyMultiplicator:{4} AddQty:{5} updateFlag:{6} chargeOff:{7} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"], qtyMultiplicator, this._serviceConfig.AddQty, updateflag, chargeOff));
            }
            // Both quantities are scaled; for example a multiplier of -1 turns a base quantity of
            // 5 into -5, and a multiplier of 0 leads to the zero-quantity exit below.
            this._tmpDataBuilder.BaseQty.FieldValue = (Decimal)this._tmpDataBuilder.BaseQty.FieldValue * qtyMultiplicator;
            this._tmpDataBuilder.SecQty.FieldValue = (Decimal)this._tmpDataBuilder.SecQty.FieldValue * qtyMultiplicator;
            //数量为0的情况下不更新影响库存的标识，也不更新库存
            if (Convert.ToDecimal(this._tmpDataBuilder.BaseQty.FieldValue) == 0 && Convert.ToDecimal(this._tmpDataBuilder.SecQty.FieldValue) == 0)
            {
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockRowData Qty=0, BillFormId:{1} BillId:{2} Ety:{3} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"]));
                }
                return "";
            }

            ///3.0、创建临时更新库存数据
            this._transId = "";
            string preInvBillEntryID = "";
            if (isDoUpdate) {
                base.Option.TryGetVariableValue("OperationId", ref this._transId);
                if (string.IsNullOrWhiteSpace(this._transId))
                {
                    this._transId = SequentialGuid.NewGuid().ToString();
                    base.Option.SetVariableValue("OperationId", this._transId);
                }
                // BuildTmpData appends the row to dtTmpTable and returns the entry id that the
                // dimension row below refers to.
                this._tmpDataBuilder.BuildTmpData(this._context, this._operateController.GetOperationNumber(chargeOff), this._transId, this._updateFlagField.Key, ref preInvBillEntryID, ref dtTmpTable);
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockRowData DataBuilded, BillFormId:{1} BillId:{2} Ety:{3} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"]));
                }
                ///4.0、创建单据更新库存标识数据
                DataRow flagRowData = flagTmpTable.NewRow();
                // The controller decides whether a flag row is needed and fills it; only then is
                // it added.
                if (this._operateController.BuildUpdateFlagSQL(this._updateFlagField, rowData, chargeOff, ref flagRowData))
                {
                    flagTmpTable.Rows.Add(flagRowData);
                    if (_needLog)
                    {
                        Logger.Info("STK", string.Format("UpdateInv：{0} BuildUpdateStockRowData FlagDataAdded, BillFormId:{1} BillId:{2} Ety:{3} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"]));
                    }
                }

                ///保存时记录原标识，用于回滚
                if (this._operateController is SaveOperationController && !chargeOff)
                {
                    // Keyed by row Id; a second entry for the same row overwrites the first.
                    this._oldFlags[Convert.ToInt64(rowData["Id"])] = currentFlag;
                }
            }

            ///4.1、产生负库存场景增加预料库存已匹配的维度数据
            if (this._operateController is SaveOperationController && !chargeOff)
            {
                // Created once per service instance and reused for every dimension row, matching
                // the single GetRecordPreInvSql call in DoActionBatch.
                if (string.IsNullOrWhiteSpace(this._preInvTransId))
                {
                    this._preInvTransId = SequentialGuid.NewGuid().ToString();
                }
                // Quantities are zeroed so the dimension data is built without quantities; this
                // runs after the stock row was built from the scaled values.
                this._tmpDataBuilder.BaseQty.FieldValue = 0;
                this._tmpDataBuilder.SecQty.FieldValue = 0;
                //维度数据记录变化阶段
                this._tmpDataBuilder.BuildPreInvData(this._context, this._operateController.GetOperationNumber(chargeOff), this._preInvTransId, this._updateFlagField.Key, preInvBillEntryID, ref dataPreTable);
                if (_needLog)
                {
                    Logger.Info("STK", string.Format("UpdateInv： {0} onlyDumension BuildPreInvDimensionRowData DataBuilded, BillFormId:{1} BillId:{2} Ety:{3} ", this._operateController.Name, this._formId, billData["Id"], rowData["Id"]));
                }
            }
            return "";
        }

        /// <summary>
        /// 检查单据行数据是否在发生变化相应表中，若无变化可直接返回
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="rowData"></param>
        /// <param name="billData"></param>
        /// <param name="headChanged"></param>
        /// <returns></returns>
        private bool RowDataIsNoChange(BusinessInfo billInfo, DynamicObject rowData, DynamicObject billData, ref bool headChanged)
        {
            // Without change information the row is treated as unchanged.
            if (_modifyInfo == null || _modifyInfo.Count < 1)
            { 
                return true; 
            }

            //首先检查单据头，若单据头发现变化，则认为整张单据全部发生变化，因为单据头的变化会影响所有的行，不需要继续往下比较
            long billId = Convert.ToInt64(billData["Id"]);                      
            // Any change to the root table for this bill marks the whole bill as changed, and
            // headChanged tells later rows to skip this check.
            if (_modifyInfo.Count(p => p.Key.EqualsIgnoreCase(this._tableNames["Root"]) 
                    && p.Value == billId) > 0)
            {
                headChanged = true;
                return false;
            }

            bool bBreak = false;
            //然后检查当前行所在的单据体子单据体行
            string[] tables = this._tableNames["Cur"].Split('.');
            int index = tables.Length - 1;
            //dataObject 初始化为当前行
            DynamicObject data = rowData;
            ///获取表名信息；
            while (index >= 0 || bBreak)
            {
                if (_modifyInfo.Count(p => p.Key.EqualsIgnoreCase(tables[index]) && p.Value == Convert.ToInt64(data["Id"])) < 0)
                {
                    data = (DynamicObject)data.Parent;
                }
                else
                {
                    bBreak = true;
                    break;
                }
                index--;
            }
            if (bBreak) { return false; }

            //最后检查单据所有子单据头
            IEnumerable<string> keys = _tableNames.Keys.Where(p => p.ToString().Contains("SubHead_")).Select(p => p.ToString());
            foreach (string key in keys)
            {              
                DynamicObjectCollection subHeadEntrys = billData[key.Substring(8)] as DynamicObjectCollection;
                long subHeadRowId = 0;
                if (subHeadEntrys != null && subHeadEntrys.Count > 0)
                {
                   subHeadRowId= Convert.ToInt64(((DynamicObjectCollection)billData[key.Substring(8)])[0]["Id"]);
                }
                // A sub-head counts as changed only when the bill has a sub-head row and its table
                // has a change recorded under the bill id.
                if (subHeadRowId > 0 && _modifyInfo.Count(p => p.Key.EqualsIgnoreCase(this._tableNames[key]) 
                            && p.Value == billId) > 0)
                {
                    headChanged = true;
                    bBreak = true;
                    break;
                }
                                      
            }
            if (bBreak) { return false; }
            return true;
        }

        /// <summary>
        /// 初始化操作控制器支持的检查操作
        /// </summary>
        private void InitOperateController()
        {
            // Built once per instance; CreateOperateController picks the first one whose Name
            // matches.
            if (this._supportOperationList == null)
            {
                this._supportOperationList = new List<OperationController>();
                this._supportOperationList.Add(new SaveOperationController());
                this._supportOperationList.Add(new DeleteOperationController());
                this._supportOperationList.Add(new AuditOperationController());
                this._supportOperationList.Add(new UnAuditOperationController());
                this._supportOperationList.Add(new CancelOperationController());
                this._supportOperationList.Add(new UnCancelOperationController());
            }
        }

        /// <summary>
        /// 接收并检查入参
        /// </summary>
        /// <param name="e">调用接口参数</param>
        /// <returns>是或者否</returns>
        private Boolean ReceiveAndCheckInParam(AppBusinessServiceArgs e)
        {
            // Fields are only assigned when both inputs are present; a false return stops
            // DoActionBatch with an exception.
            if (e.DataEntity == null || e.BusinessInfo == null)
            {
                return false;
            }
            this._appBusinessServiceArgs = e;
            this._context = e.Context;
            this._serviceConfig = (UpdateStockBusinessServiceMeta)e.FormBusinessService;
            this._billBusinessInfo = e.BusinessInfo;
            // Looked up by the configured key; null means the config does not match the bill.
            this._updateFlagField = _billBusinessInfo.GetField(_serviceConfig.UpdateFlagField);
            if (this._updateFlagField == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取需要反核销的数据
        /// </summary>
        /// <param name="seelectionKeys"></param>
        /// <returns></returns>
        private DynamicObject[] ReLoadChargeOffData(List<string> seelectionKeys)
        {
            // Only incoming bills passing the non-charge-off update point are reloaded; when none
            // pass, null is returned and charge-off is skipped.
            List<long> billIds = new List<long>();
            bool recordDimension = false;
            foreach (ExtendedDataEntity row in this._appBusinessServiceArgs.DataEntities)
            {
                if (CheckUpstockPoint(_serviceConfig, this._operateController, row.DataEntity, ref recordDimension, false))
                {
                    // The unboxing cast requires row["Id"] to hold a long.
                    billIds.Add((Int64)row["Id"]);
                }
            }
            if (billIds.Count > 0)
            {
                return this.ReLoadData(seelectionKeys, billIds);
            }
            return null;
        }

        /// <summary>
        /// 重新加载数据
        /// </summary>
        /// <param name="seelectionKeys"></param>
        /// <param name="billIds"></param>
        /// <returns></returns>
        private DynamicObject[] ReLoadData(List<string> seelectionKeys, List<long> billIds)
        {
            // Replaces _billReloadInfo on every call with a structure containing only the selected
            // fields.
            this._billReloadInfo = _billBusinessInfo.GetSubBusinessInfo(seelectionKeys);
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            return viewService.Load(this._context, billIds.Cast<object>().ToArray(), this._billReloadInfo.GetDynamicObjectType());
        }

        /// <summary>
        /// 获得需要缓存的单据字段信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo"></param>
        /// <param name="upService"></param>
        /// <returns></returns>
        private List<string> GetReloadKeys(Context ctx, BusinessInfo billInfo, UpdateStockBusinessServiceMeta upService)
        {
            // Keys are appended without deduplication except for FieldList values, so a key may
            // appear more than once.
            string precondition = upService.PreCondition;
            List<string> keys = new List<string>();
            string formId = billInfo.GetForm().Id;

            /// 调拨单存在转入组织条件，但库存更新的组织为调出组织，调拨单单独处理
            if (formId.EqualsIgnoreCase("STK_TRANSFEROUT") || formId.EqualsIgnoreCase("STK_TRANSFERIN")) {
                keys.Add("FStockOrgID"); 
            }
            if (formId.EqualsIgnoreCase("STK_TransferDirect") || formId.EqualsIgnoreCase("REM_TransferDirect")) {
                keys.Add("FStockOutOrgId");
            }
            keys.Add(billInfo.GetBillNoField().Key);
            // The sequence field of the flag entity is needed for BillEntrySeqPtyName in
            // BuildUpdateStockTmpData.
            keys.Add(billInfo.GetField(upService.UpdateFlagField).Entity.SeqFieldKey);
            if (!string.IsNullOrWhiteSpace(upService.CancelStatusField))
            {
                keys.Add(upService.CancelStatusField);
            }
            if (!string.IsNullOrWhiteSpace(upService.DocumentStatusField))
            {
                keys.Add(upService.DocumentStatusField);
            }
            if (!string.IsNullOrWhiteSpace(upService.BizDateField))
            {
                keys.Add(upService.BizDateField);
            }
            if (!string.IsNullOrWhiteSpace(upService.UpdateFlagField))
            {
                keys.Add(upService.UpdateFlagField);
            }

            // Mapped fields from the service config; blank and already-added values are skipped.
            foreach (KeyValue item in upService.FieldList)
            {
                if (!string.IsNullOrWhiteSpace(item.Value) && !keys.Contains(item.Value))
                {
                    keys.Add(item.Value);
                }
            }

            // Fields referenced by the pre-condition expression are added so it can be evaluated
            // on reloaded data.
            if (!string.IsNullOrWhiteSpace(precondition))
            {
                List<string> result = new List<string>();
                IFunctionService functionService = ServiceHelper.GetService<IFunctionService>();
                functionService.GetReferenceFields(ctx, billInfo, precondition, ref result);
                if (result != null && result.Count > 0)
                {
                    foreach (string key in result)
                    {
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            keys.Add(key);
                        }
                    }
                }
            }

            // Same for the row filter expression, which BuildUpdateStockRowData evaluates per row.
            if (!string.IsNullOrWhiteSpace(upService.Filter))
            {
                List<string> filterResult = new List<string>();
                IFunctionService functionService = ServiceHelper.GetService<IFunctionService>();
                functionService.GetReferenceFields(ctx, billInfo, upService.Filter, ref filterResult);
                if (filterResult != null && filterResult.Count > 0)
                {
                    foreach (string key in filterResult)
                    {
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            keys.Add(key);
                        }
                    }
                }
            }

            Field upstockBillField = billInfo.GetField(upService.UpdateFlagField);


            // For a sub-entry flag, one field of the parent entry is added so the parent rows are
            // loaded too. Plain fields are preferred over base data, flex, combo and assistant
            // fields, then any field with a column name; none at all throws.
            if (upstockBillField.Entity is SubEntryEntity)
            {
                Field upstockBillSubField = ((SubEntryEntity)upstockBillField.Entity).ParentEntity.Fields
                    .FirstOrDefault(p => !String.IsNullOrWhiteSpace(p.FieldName)
                    && !(p is BaseDataField) && !(p is RelatedFlexGroupField) && !(p is ComboField) && !(p is AssistantField));
                if (upstockBillSubField == null)
                {
                    upstockBillSubField = ((SubEntryEntity)upstockBillField.Entity).ParentEntity.Fields
                    .FirstOrDefault(p => !String.IsNullOrWhiteSpace(p.FieldName));
                }
                if (upstockBillSubField == null)
                {
                    throw new KDException("UpdateStockSubEntity", ResManager.LoadKDString("更新库存失败，加载单据子单据体数据失败，请检查单据结构！", "004001030001795", SubSystemType.SCM));
                }
                if (!string.IsNullOrWhiteSpace(upstockBillSubField.Key))
                {
                    keys.Add(upstockBillSubField.Key);
                }
            }

            return keys;
        }

        /// <summary>
        /// 获取单据相关表名信息
        /// </summary>
        public void GetBillTableNames()
        {
            //查询单据相关表
            List<Entity> billEntitys = _billBusinessInfo.Entrys.Where(p => p is HeadEntity).ToList<Entity>();
            //单据头表
            String rootName = billEntitys[0].TableName;
            //当前列表显示的表对象即单据行所在的表对象
            String curTableName = "";
            // "Cur" records the dotted table path from the outermost entry down to the flag
            // field's table, for example "T_ENTRY.T_SUBENTRY" for a sub-entry under an entry.
            Entity curEntity = _updateFlagField.Entity;
            if (curEntity is SubEntryEntity)
            {
                Entity parentEty = ((SubEntryEntity)_updateFlagField.Entity).ParentEntity;
                if (parentEty is SubEntryEntity)
                {
                    // Three levels when the parent is itself a sub-entry: grandparent, parent and
                    // current table.
                    curTableName = $"{((SubEntryEntity)parentEty).ParentEntity.TableName}.{parentEty.TableName}.{curEntity.TableName}";
                }
                else if (parentEty is EntryEntity)
                {
                    curTableName = $"{parentEty.TableName}.{curEntity.TableName}";
                }
            }
            else
            {
                if (curEntity is EntryEntity)
                {
                    curTableName = curEntity.TableName;
                }
                else
                {
                    // A flag on the bill head maps to the root table.
                    curTableName = rootName;
                }
            }
            //缓存这两个最重要的表名称
            this._tableNames["Root"] = rootName;
            // RowDataIsNoChange reads these two keys, so GetBillTableNames must run before it.
            this._tableNames["Cur"] = curTableName;

            IEnumerable<Entity> subHeads = _billBusinessInfo.Entrys.Where(p => p is SubHeadEntity).ToList<Entity>();
            foreach (Entity subHead in subHeads)
            {
                // Sub-head tables are stored under "SubHead_" plus their entry name, the form
                // RowDataIsNoChange strips again.
                this._tableNames[String.Format("SubHead_{0}", subHead.EntryName)] = subHead.TableName;
            }
        }

        /// <summary>
        /// 获取单据数据内容发生变化信息
        /// </summary>
        /// <param name="selectionKeys"></param>
        /// <param name="extendedDataEntitys"></param>
        /// <returns></returns>
        private List<KeyValuePair<string, long>> GetBillDataModifyInfo(List<string> selectionKeys, ExtendedDataEntity[] extendedDataEntitys)
        {
            List<KeyValuePair<string, long>> ret = new List<KeyValuePair<string, long>>();
            List<object> objs = new List<object>();
            bool r = false;
            foreach (ExtendedDataEntity item in extendedDataEntitys)
            {
                // Only bills already in the database and passing the normal or the charge-off
                // update point are compared.
                if (item.DataEntity.DataEntityState.FromDatabase)
                {
                    if (CheckUpstockPoint(_serviceConfig, this._operateController, item.DataEntity, ref r)
                        || CheckUpstockPoint(_serviceConfig, this._operateController, item.DataEntity, ref r, true))
                    {
                        //以下功能只判断新操作数据，且这部分数据来自数据库，直接用.DataEntity
                        objs.Add(item.DataEntity);
                    }
                }
            }
            if (objs.Count < 1)
            {
                return ret;
            }

            // The ORM data manager builds the save data set for these packages; its delete rows
            // and dirty column values are compared below.
            IDbDriver dbDriver = new OLEDbDriver(base.Context);
            IDataManager dataManager = DataManagerUtils.GetDataManager((IDataEntityType)this._billBusinessInfo.GetDynamicObjectType(), dbDriver);
            ISaveDataSet saveDataSet = dataManager.GetSaveDataSet(objs.ToArray(), false);
            if (saveDataSet == null || saveDataSet.Tables == null || saveDataSet.Tables.Count < 1)
            {
                return ret;
            }
            // Table and column names of every service field, used to ignore changes that cannot
            // affect the service.
            List<Dictionary<string, string>> tableFields = GetTableInfoByFieldKeys(selectionKeys);

            for (int i = 0; i < saveDataSet.Tables.Count; i++)
            {
                //只处理服务所用字段涉及的表

                string tableName = saveDataSet.Tables[i].Schema.Name;
                // Tables holding none of the service's fields are skipped.
                List<Dictionary<string, string>> row = tableFields.Where(p => p["TableName"].EqualsIgnoreCase(tableName)).ToList<Dictionary<string, string>>();
                if (row == null || row.Count < 1)
                {
                    continue;
                }
                if (saveDataSet.Tables[i].DeleteRows != null && saveDataSet.Tables[i].DeleteRows.Length > 0)
                {
                    foreach (IDeleteMetaRow dataRow in saveDataSet.Tables[i].DeleteRows)
                    {
                        // Every deleted row of a relevant table counts as a change.
                        ret.Add(new KeyValuePair<string, long>(tableName, Convert.ToInt64(dataRow.Oid)));
                    }
                }

                if (saveDataSet.Tables[i].SaveRows != null && saveDataSet.Tables[i].SaveRows.Length > 0)
                {
                    foreach (ISaveMetaRow metaRow in saveDataSet.Tables[i].SaveRows)
                    {
                        r = false;
                        long rowId = Convert.ToInt64(metaRow.Oid.Value);
                        // A row already recorded as changed is not examined again.
                        if (ret.Count(p => p.Key.EqualsIgnoreCase(tableName) && p.Value == rowId) > 0)
                        {
                            continue;
                        }
                        // A saved row counts as changed as soon as one dirty column is a service
                        // field; names are compared case-insensitively.
                        foreach (IColumnValuePair dataRow in metaRow.DirtyValues)
                        {
                            String fieldName = saveDataSet.Tables[i].Schema.Columns[dataRow.Column.ColumnIndex].Name;
                            //字段在返回的列表中说明可能会影响过滤方案
                            if (row.Count(p => p["TableName"].EqualsIgnoreCase(tableName) && p["FieldName"].EqualsIgnoreCase(fieldName)) > 0)
                            {
                                r = true;
                                break;
                            }
                        }
                        //首先判断这行是否变化
                        if (r)
                        {
                            ret.Add(new KeyValuePair<string, long>(tableName, rowId));
                        }
                    }
                }

            }
            return ret;
        }

        /// <summary>
        /// 根据字段集合解析表名信息存储
        /// </summary>
        /// <param name="selectionKeys"></param>
        private List<Dictionary<string, string>> GetTableInfoByFieldKeys(List<string> selectionKeys)
        {
            // One entry per key that resolves to a field; unknown keys are skipped. FieldName is
            // upper-cased.
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();
            Field curFeild;
            foreach (string key in selectionKeys)
            {
                curFeild = _billBusinessInfo.GetField(key);
                if (curFeild == null) { continue; }
                Dictionary<string, string> one = new Dictionary<string, string>();
                one["TableName"] = curFeild.Entity.TableName;
                one["FieldName"] = curFeild.FieldName.ToUpper();
                one["EntityKey"] = curFeild.Entity.Key;
                one["EntityPropName"] = curFeild.Entity.EntryName;
                one["TableKeyFieldName"] = curFeild.Entity.EntryPkFieldName.ToString();
                ret.Add(one);
            }
            return ret;
        }

        /// <summary>
        /// 检查是否应该更新
        /// </summary>
        /// <param name="upStockService">当前服务</param>
        /// <param name="controller"></param>
        /// <param name="billData">单据信息</param>
        /// <param name="recordDimension">是否只记录维度数据</param>
        /// <param name="isChargeOff"></param>
        /// <returns></returns>
        private Boolean CheckUpstockPoint(UpdateStockBusinessServiceMeta upStockService,
            OperationController controller, DynamicObject billData, ref bool recordDimension, bool isChargeOff = false)
        {
            // Reset first so every return path leaves a defined value.
            recordDimension = false;
            ///初始库存单据只在审核/反审核时更新
            if (StringUtils.EqualsIgnoreCase(this._formId, "STK_InvInit")
                && !(controller is AuditOperationController) && !(controller is UnAuditOperationController))
            {
                // The initial stock bill only updates on audit and unaudit; its save outside
                // charge-off records dimension data only.
                if (controller is SaveOperationController && !isChargeOff)
                {                  
                    //单据保存时记录维度数据
                    recordDimension = true;
                }
                return false;
            }

            // A null status becomes "" before the controller sees it.
            Field documentStatusField = _billBusinessInfo.GetField(upStockService.DocumentStatusField);
            object objDocumentStatus = documentStatusField.DynamicProperty.GetValue(billData);
            String documentStatus = objDocumentStatus == null ? "" : objDocumentStatus.ToString();

            // With update point "1" only the controller's status check applies; the organisation
            // setting is not read and recordDimension stays false.
            if (!string.IsNullOrWhiteSpace(upStockService.UpdatePoint) && StringUtils.EqualsIgnoreCase(upStockService.UpdatePoint, "1"))
            {
                //服务指定更新时点时，只按操作控制器判断
                if (!controller.IsUpdatePoint(documentStatus, isChargeOff))
                {
                    return false;
                }
                //不需要判断返回记录维度数据
                return true;
            }

            // A bill with no stock organisation never updates stock.
            long stockOrgId = GetStockOrgId(billData);
            if (stockOrgId < 1)
            {
                return false;
            }

            //若调用操作控制器的检查成功，则继续查询组织的库存更新时点，按组织缓存查询出来的时点
            //若调用操作控制器的检查返回失败，则确定业务不需要执行

            if (!controller.IsUpdatePoint(documentStatus, isChargeOff))
            {
                return false;
            }

            string upStockPoint = "2";

            // The organisation's "UpdateStockPoint" from "STK_StockParameter" is cached per
            // organisation id; "2" is used when the profile returns null or blank.
            if (!this._upstockSetting.TryGetValue(stockOrgId, out upStockPoint))
            {
                upStockPoint = "2";
                CommonService cogaldeRo = new CommonService();

                object flagValue = cogaldeRo.GetSystemProfile(this._context, stockOrgId, "STK_StockParameter", "UpdateStockPoint", "2");
                if (flagValue != null && !string.IsNullOrWhiteSpace(flagValue.ToString()))
                {
                    upStockPoint = flagValue.ToString();
                }
                this._upstockSetting[stockOrgId] = upStockPoint;
            }

            // On save, an unmet organisation point sets recordDimension, so the caller still
            // builds dimension rows while skipping stock changes.
            bool r = controller.ConformUpdatePoint(upStockPoint);
            recordDimension = (controller is SaveOperationController && !r);

            return r;
        }

        /// <summary>
        /// 从单据数据包中提取库存组织信息
        /// </summary>
        /// <param name="billData"></param>
        /// <returns></returns>
        private Int64 GetStockOrgId(DynamicObject billData)
        {
            // Transfer out/in use FStockOrgID and direct transfers FStockOutOrgId, matching the
            // keys added in GetReloadKeys; an unknown field gives 0.
            string stockOrgField = this._serviceConfig.StockOrgField;
            //调拨单存在转入组织条件，但库存更新的组织为调出组织
            string formId = _billBusinessInfo.GetForm().Id;
            if (formId.EqualsIgnoreCase("STK_TRANSFEROUT") || formId.EqualsIgnoreCase("STK_TRANSFERIN"))
            {
                stockOrgField = "FStockOrgID";
            }
            if (formId.EqualsIgnoreCase("STK_TransferDirect") 
                || formId.EqualsIgnoreCase("REM_TransferDirect"))
            {
                stockOrgField = "FStockOutOrgId";
            }

            Field field = _billBusinessInfo.GetField(stockOrgField);
            if (field == null)
            {
                return 0;
            }
            // The cast requires the organisation field to be a base data field; its reference id
            // property holds the organisation id.
            return Convert.ToInt64(((BaseDataField)field).RefIDDynamicProperty.GetValue(billData));
        }

        /// <summary>
        /// 获取单据字段当前数据包
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="billData"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private ExtendedDataEntity[] GetFieldDataEntities(BusinessInfo billInfo, DynamicObject billData, Field field)
        {
            // Parses the single bill into extended entities and returns the rows of the given
            // field's entity, for any nesting level.
            ExtendedDataEntitySet extendedDataEntitySet = new ExtendedDataEntitySet();
            DynamicObject[] data = new DynamicObject[] { billData };
            extendedDataEntitySet.Parse(data, billInfo);
            return extendedDataEntitySet.FindByEntityKey(field.Entity.Key);
        }

        /// <summary>
        /// 获取函数管理实例
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>返回函数管理实例</returns>
        private FunctionManage GetFunctionLib(Context context)
        {
            // Loaded on first use and reused for every expression built later.
            if (this._funcLib == null)
            {
                IFunctionService service = ServiceHelper.GetService<IFunctionService>();
                this._funcLib = service.GetFunctionLib(context);
            }
            return this._funcLib;
        }

        /// <summary>
        /// 判断当前服务是否为操作中第一个库存更新服务
        /// </summary>
        private void IsFirstUpdateService()
        {
            // Compares this service's Id with the first stock-update service configured on the
            // operation.
            FormBusinessService firstUpdate = this._appBusinessServiceArgs.FormOperation.AppBusinessService
                .FirstOrDefault(p => p is UpdateStockBusinessServiceMeta);
            this._isFirstSaveUpdateService = firstUpdate.Id.EqualsIgnoreCase(this._serviceConfig.Id);
        }

        /// <summary>
        /// 生成按临时表批量更新单据库存更新标识的语句
        /// </summary>
        /// <param name="flagTmpTableName"></param>
        /// <param name="flagTable"></param>
        /// <param name="sqlList"></param>
        private void UpdateBillFlag(string flagTmpTableName, DataTable flagTable, ref List<SqlObject> sqlList)
        {
            // An empty flag table adds no statement.
            if (flagTable.Rows.Count < 1)
            {
                return;
            }
            // Rows go into the session table named by flagTable.TableName, set by the caller; the
            // FENTRYID index supports the join below.
            DBUtils.BulkInserts(this._context, flagTable);
            string sql = string.Format("CREATE INDEX IDX_TM_STK_UpdateStockFlagID ON {0} (FENTRYID) ", flagTmpTableName);
            DBUtils.CreateSessionTemplateTableIndex(this._context, sql);
            //按临时表更新单据的库存更新标识
           sql = String.Format("MERGE INTO {0} IT\r\nUSING (SELECT /*+ cardinality(T1 {1})*/ T1.* FROM {2} T1 ) IT2\r\nON (IT.{3} = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE\r\nSET IT.{4} = IT2.FFLAG", this._updateFlagField.Entity.TableName, flagTable.Rows.Count, flagTmpTableName, this._updateFlagField.Entity.EntryPkFieldName, this._updateFlagField.FieldName);
            // The MERGE above matches the flag entity's table on its entry primary key against
            // FENTRYID and sets the flag column to FFLAG, passing the row count as a cardinality
            // hint; it takes no parameters.
            List<SqlParam> paramList = new List<SqlParam>();
            sqlList.Add(new SqlObject(sql,paramList));
        }

        /// <summary>
        /// 获取更新库存标识DataTable
        /// </summary>
        /// <returns></returns>
        private DataTable GetFlagUpdateTable()
        {
            // Column definition for the session table; the names FENTRYID and FFLAG match the
            // DataTable columns built below, which the bulk insert and MERGE rely on.
            this._flagTmpTableSql = " (FENTRYID INT NOT NULL DEFAULT 0, FFLAG CHAR(1) NOT NULL DEFAULT('0') ) ";
            this._flagTmpTableName = "TM_STK_UpdateStockFlag";
            DataTable dataTable = new DataTable(this._flagTmpTableName);
            DataColumn column = new DataColumn("FENTRYID", typeof(Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dataTable.Columns.Add(column);

            column = new DataColumn("FFLAG", typeof(String));
            column.AllowDBNull = false;
            column.DefaultValue = '0';
            dataTable.Columns.Add(column);

            return dataTable;
        }

        /// <summary>
        /// 校验过滤公式
        /// </summary>
        /// <param name="isReloadInfo">是否为重新加载的数据</param>
        /// <param name="billInfo">单据信息</param>
        /// <param name="activeRowData">当前行数据</param>
        /// <param name="sFormula">过滤条件表达式</param>
        /// <param name="entityKey">过滤条件表达式对应的实体标识</param>
        /// <returns></returns>
        private bool ValidateFilterExpression(bool isReloadInfo, BusinessInfo billInfo, DynamicObject activeRowData, String sFormula, String entityKey)
        {
            //默认为行有效，不被过滤
            bool ret = true;
            // A null or blank formula passes every row.
            if (sFormula == null || string.IsNullOrWhiteSpace(sFormula))
            {
                return true;
            }
            // Separate prefixes keep models for reloaded and incoming data apart, since they are
            // built from different business infos.
            string prefix = "New_";
            if (isReloadInfo == true)
            {
                prefix = "ReLoad_";
            }
            VerifyExpressionParameter verifyParameter = null;
            // Cache key per formula, entity and data source; for example formula F on entity E
            // with reloaded data gives "F_->E_->ReLoad_".
            string key = $"{sFormula}_->{entityKey}_->{prefix}";          
            if (!this._expressParas.TryGetValue(key, out verifyParameter))
            {
                DynamicRowModel rowModel = null;
                // Row models are cached per prefix and entity, so several formulas on one entity
                // share a model.
                if (!this._dyRowModels.TryGetValue(prefix + entityKey, out rowModel))
                {
                    DynamicFormModelProxy model = DynamicFormModelHelper.CreateModelProxy(this.Context, billInfo, (IDefaultValueCalculator)null);
                    rowModel = new DynamicRowModel(entityKey, (IDynamicFormModel)model);
                    this._dyRowModels[prefix + entityKey] = rowModel;
                }
                // The function library is loaded through GetFunctionLib on first use and then
                // reused.
                verifyParameter = new VerifyExpressionParameter(rowModel, ConditionParser.PrepareExpression(sFormula), this.GetFunctionLib(this.Context));
                verifyParameter.RowModel = rowModel;
                this._expressParas[key] = verifyParameter;
            }     
            // The cached parameter is shared, so the active row and head data object must be set
            // on every call before evaluation.
            verifyParameter.ActiveRow = activeRowData;

            verifyParameter.RowModel.Model.DataObject = DynamicFormModelHelper
                .GetHeadDataObject(activeRowData);
            ret = ConditionParser.VerifyExpression(verifyParameter);
            return ret;
        }

        /// <summary>
        /// 库存检查的库存组织ID
        /// </summary>
        /// <param name="billData"></param>
        /// <returns></returns>
        private Int64 GetChecKStockOrgId(DynamicObject billData)
        {
            // Only STK_TRANSFEROUT switches to FStockOrgID here; STK_TRANSFERIN and the direct
            // transfers keep the configured field, unlike GetStockOrgId.
            string stockOrgField = this._serviceConfig.StockOrgField;
            //调拨单存在转入组织条件，但库存更新的组织为调出组织
            string formId = _billBusinessInfo.GetForm().Id;
            if (formId.EqualsIgnoreCase("STK_TRANSFEROUT"))
            {
                stockOrgField = "FStockOrgID";
            }

            Field field = _billBusinessInfo.GetField(stockOrgField);
            if (field == null)
            {
                return 0;
            }
            return Convert.ToInt64(((BaseDataField)field).RefIDDynamicProperty.GetValue(billData));
        }
        /// <summary>
        /// 是否正在进行库存校对
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="category"></param>
        /// <param name="orgId"></param>
        /// <param name="dOrgChecking"></param>
        /// <returns></returns>
        public bool IsCheckOperating(Context ctx, string category, long orgId, ref Dictionary<long, bool> dOrgChecking)
        {
            // Blank or "ALL" categories and negative ids return false without a query.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(category) || category.Equals("ALL") || orgId < 0)
            {
                return false;
            }

            ///[组织库存操作互斥]
            String OperatingSql = @"SELECT OP.FORGID
                            FROM T_STK_ORGOPERTATINGINFO OP 
                            WHERE OP.FORGID = @FID  AND FCATEGORY = @Category";
            var paramOp = new List<SqlParam>();
            paramOp.Add(new SqlParam("@FID", KDDbType.Int64, orgId));
            paramOp.Add(new SqlParam("@Category", KDDbType.String, category));
            // A matching row in the organisation operating-info table for this category means a
            // check is running; ExecuteScalar returns the default 0 when no row exists.
            if (DBUtils.ExecuteScalar<long>(ctx, OperatingSql, 0, paramOp.ToArray()) > 0)
            {
                // The first result is added to the cache; an existing entry is left as it is.
                if (!dOrgChecking.Keys.Contains(orgId))
                {
                    dOrgChecking.Add(orgId, true);
                }
                return true;
            }
            if (!dOrgChecking.Keys.Contains(orgId))
            {
                dOrgChecking.Add(orgId, false);
            }
            return false;
        }

        /// <summary>
        /// 回滚时还原单据行的库存更新标识
        /// </summary>
        /// <param name="e"></param>
        private void RollbackUpstockFlag(OperationRollbackDataArgs e)
        {
            // Only a save that recorded original flags has anything to restore.
            if (!(this._operateController is SaveOperationController) || _oldFlags == null || ListUtils.IsEmpty(_oldFlags))
            {
                return;
            }
            //还原为原标识值
            foreach (DynamicObject billData in e.DataEntitys)
            {
                // For each row whose id was recorded, the stored flag is written back into the
                // data package, not the database.
                ExtendedDataEntity[] dataEntitys = this.GetFieldDataEntities(_billBusinessInfo, billData, this._updateFlagField);
                if (dataEntitys == null || dataEntitys.Length == 0)
                {
                    continue;
                }
                foreach (ExtendedDataEntity row in dataEntitys)
                {
                    long rowId = Convert.ToInt64(row.DataEntity["Id"]);
                    if (_oldFlags.ContainsKey(rowId))
                    {
                        _updateFlagField.DynamicProperty.SetValue(row.DataEntity, _oldFlags[rowId]);
                    }
                }
            }
        }

        /// <summary>
        /// 获取即时库存表唯一索引冲突的错误信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetInvUniqueErrInfo(Context ctx)
        {
            // Localised lines listing causes for a unique-index violation on the inventory table,
            // used by both exception branches of DoActionBatch.
            StringBuilder errInfo = new StringBuilder();
            errInfo.AppendLine(ResManager.LoadKDString("更新库存失败，即时库存表唯一索引冲突，可能原因：", "004001030028180", SubSystemType.SCM));
            errInfo.AppendLine("");
            errInfo.AppendLine(ResManager.LoadKDString("1、存在历史库存单据的基本单位或库存辅单位与物料的基本单位或辅助单位不一致，建议修复方式：", "004001000039523", SubSystemType.SCM));
            errInfo.AppendLine(ResManager.LoadKDString("（1）更改历史库存单据的基本单位或库存辅单位等于物料的基本单位或辅助单位；", "004001000039524", SubSystemType.SCM));
            errInfo.AppendLine(ResManager.LoadKDString("（2）更改库存余额表的基本单位或库存辅单位等于物料的基本单位或辅助单位；", "004001000039525", SubSystemType.SCM));
            errInfo.AppendLine(ResManager.LoadKDString("（3）更改即时库存表的基本单位或库存辅单位或库存单位等于物料的基本单位或辅助单位或库存单位；", "004001000039526", SubSystemType.SCM));
            errInfo.AppendLine(ResManager.LoadKDString("（4）检查单据转换路线是否存在映射错误，建议配置为物料.基本单位->基本单位，物料.辅助单位->库存辅单位。", "004001000039527", SubSystemType.SCM));

            errInfo.AppendLine("");
            errInfo.AppendLine(ResManager.LoadKDString("2、存在并发冲突，请稍后重试；", "004001000039528", SubSystemType.SCM));
            errInfo.AppendLine("");
            errInfo.AppendLine(ResManager.LoadKDString("3、其他原因，请提数据处理提单进行分析。", "004001000039529", SubSystemType.SCM));
            return errInfo.ToString();
            }
    }
    #endregion
}
