/*
 * Runs forecast write-off for a scheme and reads back its results. The public GetBillScope,
 * DoWriteOff and AutoWriteOff overloads share one pattern: they mark the scheme as running in a
 * process-wide dictionary, turn the scheme object into a WriteOffArg through BuildArgs and its
 * helpers, hand that to a new WriteOffEngine, and clear the mark in a finally block.
 * GetAtoWriteOffResutl merges two SQL reads over one compute id into ATO write-off result rows.
 * AssembleRelationResult joins the scheme's relation and result tables, converts write-off
 * quantities between units, and saves the rows in batches into a named result table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using IxbeNo.MFG.PLN.App.Core.WriteOff;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.TableManager;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 预测计划单冲销算法
    /// </summary>
    public class NewWriteOffService : INewWriteOffService
    {
        #region INewWriteOffService 成员

        /// <summary>
        /// 正式算法，获取预测冲销范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema">冲销方案实体</param>
        /// <param name="autoSplit">是否自动拆分</param>
        /// <param name="dateDay">算法日期，日期范围剔除超出算法日期的日期取值</param>
        public IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay)
        {
            // The local is typed as WriteOffFilterOption so the call below binds to the
            // seven-argument overload; no customer or entry filter is applied on this path.
            WriteOffFilterOption writeOffFilterOption = null;
            // The overload run here is the one that takes and clears the running mark, so this
            // wrapper adds no locking of its own.
            return GetBillScope(ctx, schema, startDate, endDate, autoSplit, dateDay, writeOffFilterOption);
        }

        /// <summary>
        /// 正式算法，获取预测冲销范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="autoSplit"></param>
        /// <param name="dateDay"></param>
        /// <returns></returns>
        public IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay, WriteOffFilterOption writeOffFilterOption)
        {
            // A fresh result object starts with the platform's default success state; only the
            // busy branch below sets IsSuccess to false.
            IOperationResult writeOffResult = new OperationResult();
            // The scheme id, together with the database id, forms the running-mark key; it is read
            // before the try so the finally block can use it.
            long schemeId = Convert.ToInt64(schema["Id"]);
            // Stays false until this call has placed its own mark, so a call turned away as busy
            // never removes the mark held by the run in progress.
            bool isBegin = false;
            try
            {
                // Fails when the same scheme in the same database is already running anywhere in
                // this process; the caller gets a failed result instead of waiting.
                if (!BeginRunTime(ctx, schemeId, schema))
                {
                    // The busy message is loaded through the resource manager so it appears in the
                    // user's language; the same resource id is reused by every entry point here.
                    string errMsg = ResManager.LoadKDString("当前方案正在执行预测冲销操作，请稍后再试！", "015094000018766", SubSystemType.MFG);
                    writeOffResult.IsSuccess = false;
                    writeOffResult.FuncResult = errMsg;
                    return writeOffResult;
                }
                // Set only after the mark is placed, so every later exit, including an exception
                // from BuildArgs or the engine, reaches CommitRunTime.
                isBegin = true;
                // Dates are passed boxed, so the date fields on the argument object are always set
                // on this path, even when dateDay is default(DateTime).
                WriteOffArg writeOffArgs = BuildArgs(schema, startDate, endDate, autoSplit, dateDay, writeOffFilterOption);
                WriteOffEngine engine = new WriteOffEngine(ctx);
                // The engine's scope result is returned to the caller as-is in FuncResult; this
                // method does not inspect or reshape it.
                writeOffResult.FuncResult = engine.OnGetBillScope(writeOffArgs);
                return writeOffResult;
            }
            finally
            {
                if (isBegin)
                {
                    // Removes only this scheme's key, releasing the scheme for the next caller
                    // whether the engine returned or threw.
                    CommitRunTime(ctx, schemeId);
                }
            }
        }

        /// <summary>
        /// 获取预测冲销范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="autoSplit"></param>
        /// <returns></returns>
        public IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit)
        {
            // Passes default(DateTime) instead of leaving dateDay out, so BuildArgs still receives
            // a non-null value and sets DateDay to DateTime.MinValue.
            return GetBillScope(ctx, schema, startDate, endDate, autoSplit, default(DateTime));
        }

        /// <summary>
        /// 手动冲销
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        public IOperationResult DoWriteOff(Context ctx, DynamicObject schema, DynamicObjectCollection writeOffDatas)
        {
            // Same running-mark pattern as GetBillScope; a busy scheme yields a failed result with
            // the message, not an exception.
            IOperationResult writeOffResult = new OperationResult();
            long schemeId = Convert.ToInt64(schema["Id"]);
            bool isBegin = false;
            try
            {
                if (!BeginRunTime(ctx, schemeId, schema))
                {
                    string errMsg = ResManager.LoadKDString("当前方案正在执行预测冲销操作，请稍后再试！", "015094000018766", SubSystemType.MFG);
                    writeOffResult.IsSuccess = false;
                    writeOffResult.FuncResult = errMsg;
                    return writeOffResult;
                }
                isBegin = true;
                // Manual write-off passes null dates and no splitting, so StartDate, EndData and
                // DateDay keep whatever defaults WriteOffArg has; the rows to write off come from
                // writeOffDatas instead.
                WriteOffArg writeOffArgs = BuildArgs(schema, null, null, false);
                WriteOffEngine engine = new WriteOffEngine(ctx);
                // The engine's own outcome is not captured, so the returned result reports success
                // unless the busy branch was taken or an exception escapes.
                engine.OnDoWriteOff(writeOffArgs, writeOffDatas);
                return writeOffResult;
            }
            finally
            {
                if (isBegin)
                {
                    CommitRunTime(ctx, schemeId);
                }
            }
        }

        /// <summary>
        /// 正式算法，预测冲销自动执行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="autoSplit"></param>
        public IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay)
        {
            // As in GetBillScope, the typed null selects the overload that accepts a filter option
            // while applying no filter.
            WriteOffFilterOption writeOffFilterOption = null;
            return AutoWriteOff(ctx, schema, startDate, endDate, autoSplit, dateDay, writeOffFilterOption);
        }

        /// <summary>
        /// 正式算法，预测冲销自动执行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="autoSplit"></param>
        /// <param name="dateDay"></param>
        /// <param name="writeOffFilterOption"></param>
        /// <returns></returns>
        public IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay, WriteOffFilterOption writeOffFilterOption)
        {
            // Shares the running-mark handling of the other entry points; the write-off itself
            // runs inside the guarded block.
            IOperationResult writeOffResult = new OperationResult();
            long schemeId = Convert.ToInt64(schema["Id"]);
            bool isBegin = false;
            try
            {
                if (!BeginRunTime(ctx, schemeId, schema))
                {
                    string errMsg = ResManager.LoadKDString("当前方案正在执行预测冲销操作，请稍后再试！", "015094000018766", SubSystemType.MFG);
                    writeOffResult.IsSuccess = false;
                    writeOffResult.FuncResult = errMsg;
                    return writeOffResult;
                }
                isBegin = true;
                // Any filter option supplied here narrows the run by customer, forecast entries
                // and order entries through BuildArgs.
                WriteOffArg writeOffArgs = BuildArgs(schema, startDate, endDate, autoSplit, dateDay, writeOffFilterOption);
                WriteOffEngine engine = new WriteOffEngine(ctx);
                // Automatic write-off returns nothing from the engine, so the caller's result only
                // tells whether the scheme was free to run.
                engine.OnAutoWriteOff(writeOffArgs);
                return writeOffResult;
            }
            finally
            {
                if (isBegin)
                {
                    CommitRunTime(ctx, schemeId);
                }
            }
        }

        /// <summary>
        /// 正式算法，预测冲销自动执行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="autoSplit"></param>
        public IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit)
        {
            // default(DateTime) reaches BuildArgs boxed, so DateDay becomes DateTime.MinValue, not
            // unset.
            return AutoWriteOff(ctx, schema, startDate, endDate, autoSplit, default(DateTime));
        }

        /// <summary>
        /// 正式算法，预测冲销自动执行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="dateDay"></param>
        public void AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, DateTime dateDay)
        {
            // This result object is never returned; this void overload reports a busy scheme by
            // throwing instead.
            IOperationResult writeOffResult = new OperationResult();
            long schemeId = Convert.ToInt64(schema["Id"]);
            bool isBegin = false;
            try
            {
                if (!BeginRunTime(ctx, schemeId, schema))
                {
                    // Thrown inside the try before isBegin is set, so the finally block leaves the
                    // other run's mark in place.
                    throw new KDException(string.Empty, ResManager.LoadKDString("当前方案正在执行预测冲销操作，请稍后再试！", "015094000018766", SubSystemType.MFG));
                }
                isBegin = true;
                // This overload never splits bills, and it passes no filter option.
                WriteOffArg writeOffArgs = BuildArgs(schema, startDate, endDate, false, dateDay);
                WriteOffEngine engine = new WriteOffEngine(ctx);
                engine.OnAutoWriteOff(writeOffArgs);
            }
            catch (KDSyntaxErrorException ex)
            {
                // Only syntax errors are rewrapped, keeping just their message; every other
                // exception type leaves this method unchanged.
                throw new KDException(string.Empty, ex.Message);
            }
            finally
            {
                // This clears this run's own running mark after a success, a thrown KDException or
                // any other exception.
                if (isBegin)
                {
                    CommitRunTime(ctx, schemeId);
                }
            }
        }

        /// <summary>
        /// 正式算法，预测冲销自动执行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate)
        {
            // Forwards with default(DateTime), which BuildArgs stores as DateDay because the boxed
            // value is not null.
            AutoWriteOff(ctx, schema, startDate, endDate, default(DateTime));
        }

        /// <summary>
        /// 后台任务，已废弃
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemaId"></param>
        /// <returns></returns>
        public IOperationResult AutoWriteOff(Context ctx, long schemaId)
        {
            WriteOffArg writeOffArgs = new WriteOffArg();
            //加载冲销方案
            FormMetadata schemaFormMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "WriteOffSchema", true);
            AppServiceContext.ViewService.LoadSingle(ctx, schemaId, schemaFormMeta.BusinessInfo.GetDynamicObjectType());
            return null;
        }

        public IOperationResult GetWriteOffResult(Context ctx, DynamicObject schema)
        {
            WriteOffArg writeOffArgs = new WriteOffArg();
            return null;
        }

        /// <summary>
        /// 获取自动冲销的结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeId">并发号</param>
        /// <param name="lstMaterialMasterId">物料ID</param>
        /// <returns></returns>
        public IOperationResult GetAtoWriteOffResutl(Context ctx, string computeId, List<long> lstMaterialMasterId, OperateOption option)
        {
            // Returned as-is when no compute id is given, so the caller then gets a result whose
            // FuncResult was never set.
            IOperationResult result = new OperationResult();
            if (string.IsNullOrWhiteSpace(computeId))
            {
                return result;
            }
            // All four @FCOMP parameters carry the same compute id; each placeholder in the query
            // needs its own bound parameter.
            List<SqlParam> pars = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            // 已冲销的预测产生的需求
            sqlBuilder.AppendLine(" SELECT ");
            sqlBuilder.AppendFormat("  A.FRELATIONINTERID AS {0},", "ForecastBillId").AppendLine();//预测单ID
            sqlBuilder.AppendFormat("  A.FRELATIONENTRYID AS {0},", "ForecastEntryId").AppendLine();//预测单分录ID
            sqlBuilder.AppendFormat("  A.FRELATIONBILLNO  AS {0},", "ForecastBillNo").AppendLine();//预测单号
            sqlBuilder.AppendFormat("  A.FRELATIONENTRYSEQ AS {0},", "ForecastEntrySeq").AppendLine();//预测单序号
            sqlBuilder.AppendFormat("  W.FFORWARDDATE AS {0},", "ForecastStartDate").AppendLine();//预测单 起始日期
            sqlBuilder.AppendFormat("  W.FBACKWARDDATE AS {0},", "ForecastEndDate").AppendLine();//预测单 结束日期
            sqlBuilder.AppendFormat("  A.FBASEGROSSQTY AS {0},", "ForecastBaseQty").AppendLine();//预测单 预测数量
            sqlBuilder.AppendFormat("  WO.FWRITEOFFFORMID AS {0},", "WriteOffFormIds_Id").AppendLine();//与预测单对应的销售预测ID
            sqlBuilder.AppendFormat("  WO.FWRITEOFFINTERID AS {0},", "WriteOffBillId").AppendLine();//与预测单对应的销售单ID
            sqlBuilder.AppendFormat("  WO.FWRITEOFFENTRYID AS {0},", "WriteOffEntryId").AppendLine();//与预测单对应的销售单分录ID
            sqlBuilder.AppendFormat("  WO.FWRITEOFFBILLNO AS {0},", "WriteOffBillNo").AppendLine();//与预测单对应的销售单号（肉可能也是 预测单编号，因为销售预测单来源反写预测单编号如 PO1S001-000001|F-4 ）
            sqlBuilder.AppendFormat("  WO.FWRITEOFFENTRYSEQ AS {0},", "WriteOffBillSeq").AppendLine();//与预测单对应的销售单分录序号
            sqlBuilder.AppendFormat("  WW.FFORWARDDATE  AS {0},", "ForwardDate").AppendLine();//与预测单对应的销售单 起始日期
            sqlBuilder.AppendFormat("  WW.FBACKWARDDATE AS {0},", "BackwardDate").AppendLine();//与预测单对应的销售单 结束日期
            sqlBuilder.AppendFormat("  A.FMATERIALID AS {0},", "MaterialId_Id").AppendLine();//与预测单序物料
            sqlBuilder.AppendFormat("  A.FBASEUNITID AS {0},", "BaseUnitID_Id").AppendLine();//预测单基本单位
            sqlBuilder.AppendFormat("  F.FDEMANDORGID AS {0},", "ForecastOrgId_Id").AppendLine();//预测单需求组织
            sqlBuilder.AppendFormat("  FF.FDEMANDORGID AS {0},", "WriteOffOrgId_Id").AppendLine();//与预测单对应的销售单需求组织,由于互为母子，所以取需求组织
            sqlBuilder.AppendFormat("  WO.FBASEWRITEOFFQTY AS {0},", "BaseWriteOffQty").AppendLine();//预测单与销售单的已冲销基本数量
            // For ATO materials flagged to count shipped quantity, demand from production or
            // subcontract pick lists adds executed quantity to order quantity; other demand counts
            // order quantity only. Example: order 10 and executed 4 give 14 when the flag is '1',
            // otherwise 10.
            sqlBuilder.AppendFormat("  CASE WHEN  MC.FISATOSHIPPEDQTY = '1' AND (A.FRELATIONFORMID ='PRD_PPBOM' OR A.FRELATIONFORMID ='SUB_PPBOM') THEN AA.FBASEORDERQTY + AA.FBASEEXECQTY ELSE AA.FBASEORDERQTY  END  AS {0},", "WriteOffDemandQty").AppendLine();//冲销出来的需求
            sqlBuilder.AppendFormat("  MC.FATOSCHEMEID AS {0} ", "AtoSchemeId_Id").AppendLine();//ATO方案ID
            sqlBuilder.AppendLine(" FROM T_MRP_DEMANDDATA A ");//需求表
            // The forecast source filter and compute id sit in this join condition, so only
            // forecast-sourced demand rows of this run reach the later joins.
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_DEMANDDATA_W W ON A.FENTRYID=W.FENTRYID AND A.FRELATIONFORMID='PLN_FORECAST' AND A.FCOMPUTEID=@FCOMP1 ");//需求表之业务时间  FRELATIONFORMID：来源单据表单标识
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_MATERIALDATA MA ON A.FMATERIALID=MA.FMATERIALID AND MA.FCOMPUTEID=@FCOMP2 ");//物料表
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_DEMANDDATA_F F ON A.FENTRYID=F.FENTRYID ");//需求表之业务组织信息
            // The inner join with FISATO='1' keeps only materials marked as ATO in this compute
            // run's material data.
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_MATERIALDATA_C MC ON MA.FENTRYID=MC.FENTRYID AND MC.FISATO='1'");//物料表之ATO拓展

            // Left joins keep a forecast row even when it has no write-off relation; its write-off
            // columns, the offsetting demand quantity and the order-side dates and org then come
            // back null.
            sqlBuilder.AppendLine(" LEFT JOIN T_MRP_WRITEOFFRELATION WO ON A.FRELATIONENTRYID =WO.FFORECASTENTRYID AND WO.FCOMPUTEID=@FCOMP3 ");//预测冲销关系表
            sqlBuilder.AppendLine(" LEFT JOIN  T_MRP_DEMANDDATA AA  ON WO.FWRITEOFFFORMID  = AA.FRELATIONFORMID ");
            sqlBuilder.AppendLine(" AND WO.FWRITEOFFINTERID = AA.FRELATIONINTERID");
            sqlBuilder.AppendLine(" AND WO.FWRITEOFFENTRYID= AA.FRELATIONENTRYID");
            // The offsetting demand row must match the relation on form, bill, entry and FID and
            // belong to the same compute run.
            sqlBuilder.AppendLine(" AND WO.FID  = AA.FID AND   AA.FCOMPUTEID=@FCOMP4");//冲销关系表带出来的需求表
            sqlBuilder.AppendLine(" LEFT JOIN T_MRP_DEMANDDATA_W WW ON AA.FENTRYID=WW.FENTRYID");
            sqlBuilder.AppendLine(" LEFT JOIN T_MRP_DEMANDDATA_F FF ON AA.FENTRYID=FF.FENTRYID");
            #region

            pars.Add(new SqlParam("@FCOMP1", KDDbType.String, computeId));
            pars.Add(new SqlParam("@FCOMP2", KDDbType.String, computeId));
            pars.Add(new SqlParam("@FCOMP3", KDDbType.String, computeId));
            pars.Add(new SqlParam("@FCOMP4", KDDbType.String, computeId));
            #endregion
            #region

            // An empty or null material list adds no join, so every ATO material of the compute
            // run is returned.
            if (!ListUtils.IsEmpty(lstMaterialMasterId))
            {
                // Duplicates are dropped before the ids are bound, so the joined id set holds each
                // master id once.
                var materialIds = lstMaterialMasterId.Distinct().ToArray();
                // Builds the table-valued source sized to the id count under the @FID name; the
                // inner join below then keeps only materials whose master id is in that set.
                var materialParamName = StringUtils.GetSqlWithCardinality(materialIds.Length, "@FID");
                pars.Add(new SqlParam("@FID", KDDbType.Int64_3, materialIds));
                // Appended after the left joins; as an inner join it still removes every row whose
                // material master id is not in the list.
                sqlBuilder.AppendFormat(" INNER JOIN  {0} MTLID  ON MA.FMASTERID  = MTLID.FID ", materialParamName).AppendLine();
            }
            #endregion
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_AtoWriteOffResult", true) as FormMetadata;
            // Result rows are shaped as entries of the FWriteOffEntity entry on the
            // PLN_AtoWriteOffResult form.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FWriteOffEntity");
            List<DynamicObject> resultsRelatedForecast = new List<DynamicObject>();//冲销结果
            // Runs the forecast-side query built above; its rows go first in the combined list.
            DynamicObjectCollection writeOffRelationCollection = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), null, null, System.Data.CommandType.Text, pars.ToArray());
            if (!ListUtils.IsEmpty(writeOffRelationCollection))
            {
                resultsRelatedForecast.AddRange(writeOffRelationCollection);
            }
            //未冲销的预测单
            DynamicObjectCollection resultsNotRelatedForecast = GetAtoNotWriteOffResutl(ctx, computeId, lstMaterialMasterId, option);
            if (!ListUtils.IsEmpty(resultsNotRelatedForecast))
            {
                resultsRelatedForecast.AddRange(resultsNotRelatedForecast);
            }
            // Created even when both queries return nothing, so the caller always receives a
            // collection, possibly empty.
            DynamicObjectCollection resultDynamicObjectColelction = new DynamicObjectCollection(entryEntity.DynamicObjectType);

            if (!ListUtils.IsEmpty(resultsRelatedForecast))
            {
                OperateOption opt = OperateOption.Create();
                // The form metadata is passed through an option variable for the mapping call
                // below.
                opt.SetVariableValue("FormMetadata", formMetadata);

                // Copies the raw query rows into entries of the result entry type; both queries
                // use the same column aliases, so rows from either one fill the same properties.
                DataEntityExtend.FromDataSource(resultDynamicObjectColelction, resultsRelatedForecast, true, null, null, opt);
                // Loads the objects referenced by id fields on the new entries in one call over
                // the whole array.
                AppServiceContext.DBService.LoadReferenceObject(ctx, resultDynamicObjectColelction.ToArray(),
                    entryEntity.DynamicObjectType, false);
            }

            result.FuncResult = resultDynamicObjectColelction;
            return result;
        }
        /// <summary>
        /// 获取未冲销的ATO需求
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeId">并发号</param>
        /// <param name="lstMaterialMasterId">物料ID</param>
        /// <returns></returns>
        private DynamicObjectCollection GetAtoNotWriteOffResutl(Context ctx, string computeId, List<long> lstMaterialMasterId, OperateOption option)
        {

            // Builds the second half of the ATO result: demand not sourced from a forecast and
            // with zero written-off quantity.
            List<SqlParam> pars = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            //预测来源未冲销的需求
            sqlBuilder.AppendLine(" SELECT ");
            // Forecast-side columns are filled with empty strings and zeros so the columns line up
            // with the forecast query and both map to the same entry.
            sqlBuilder.AppendFormat("  '' AS {0},", "ForecastBillId").AppendLine();//预测单ID
            sqlBuilder.AppendFormat("  '' AS {0},", "ForecastEntryId").AppendLine();//预测单分录ID
            sqlBuilder.AppendFormat("  '' AS {0},", "ForecastBillNo").AppendLine();//预测单号
            sqlBuilder.AppendFormat("  0  AS {0},", "ForecastEntrySeq").AppendLine();//预测单序号
            sqlBuilder.AppendFormat("  W.FFORWARDDATE AS {0},", "ForecastStartDate").AppendLine(); //需求单起始日期为预测起始日
            sqlBuilder.AppendFormat("  W.FBACKWARDDATE AS {0},", "ForecastEndDate").AppendLine();//需求单结束日期为预测结束日
            sqlBuilder.AppendFormat("  0  AS {0},", "ForecastBaseQty").AppendLine();//预测单 预测数量
            // Here the demand row itself plays the write-off side, so its own source form, bill,
            // entry and number fill the WriteOff columns.
            sqlBuilder.AppendFormat("  A.FRELATIONFORMID AS {0},", "WriteOffFormIds_Id").AppendLine();//与预测单对应的销售预测ID
            sqlBuilder.AppendFormat("  A.FRELATIONINTERID AS {0},", "WriteOffBillId").AppendLine();//与预测单对应的销售单ID
            sqlBuilder.AppendFormat("  A.FRELATIONENTRYID AS {0},", "WriteOffEntryId").AppendLine();//与预测单对应的销售单分录ID
            sqlBuilder.AppendFormat("  A.FRELATIONBILLNO AS {0},", "WriteOffBillNo").AppendLine();//与预测单对应的销售单号（肉可能也是 预测单编号，因为销售预测单来源反写预测单编号如 PO1S001-000001|F-4 ）
            sqlBuilder.AppendFormat("  A.FRELATIONENTRYSEQ AS {0},", "WriteOffBillSeq").AppendLine();//与预测单对应的销售单分录序号
            sqlBuilder.AppendFormat("  W.FFORWARDDATE  AS {0},", "ForwardDate").AppendLine();//与预测单对应的销售单 起始日期
            sqlBuilder.AppendFormat("  W.FBACKWARDDATE AS {0},", "BackwardDate").AppendLine();//与预测单对应的销售单 结束日期
            sqlBuilder.AppendFormat("  A.FMATERIALID AS {0},", "MaterialId_Id").AppendLine();//与预测单序物料
            sqlBuilder.AppendFormat("  A.FBASEUNITID AS {0},", "BaseUnitID_Id").AppendLine();//预测单基本单位
            // Forecast org is given as zero because these rows have no forecast bill behind them.
            sqlBuilder.AppendFormat("  0 AS {0},", "ForecastOrgId_Id").AppendLine();//预测单需求组织 需求来源是SO是，需求组织就是预测组织
            sqlBuilder.AppendFormat("  F.FDEMANDORGID AS {0},", "WriteOffOrgId_Id").AppendLine();//与预测单对应的销售单需求组织,由于互为母子，所以取需求组织
            sqlBuilder.AppendFormat("  W.FBASEWRITEOFFQTY AS {0},", "BaseWriteOffQty").AppendLine();//预测单与销售单的已冲销基本数量
            // Unlike the forecast query, sales orders are also included in the shipped-quantity
            // rule, so an ATO sales order with the flag set counts order plus executed quantity.
            sqlBuilder.AppendFormat("   CASE WHEN  MC.FISATOSHIPPEDQTY = '1' AND (A.FRELATIONFORMID ='PRD_PPBOM' OR A.FRELATIONFORMID ='SUB_PPBOM' OR A.FRELATIONFORMID = 'SAL_SaleOrder') THEN  A.FBASEORDERQTY + A.FBASEEXECQTY ELSE  A.FBASEORDERQTY  END  AS {0},", "WriteOffDemandQty").AppendLine();//冲销出来的需求
            sqlBuilder.AppendFormat("  MC.FATOSCHEMEID AS {0} ", "AtoSchemeId_Id").AppendLine();//ATO方案ID
            sqlBuilder.AppendLine(" FROM T_MRP_DEMANDDATA A ");//需求表
            // Excludes forecast-sourced demand and keeps only rows whose written-off quantity is
            // exactly zero, for this compute id.
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_DEMANDDATA_W W ON A.FENTRYID=W.FENTRYID AND A.FRELATIONFORMID <> 'PLN_FORECAST' AND W.FBASEWRITEOFFQTY=0 AND A.FCOMPUTEID=@FCOMP1 ");//需求表之业务时间  FRELATIONFORMID：来源单据表单标识
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_MATERIALDATA MA ON A.FMATERIALID=MA.FMATERIALID AND MA.FCOMPUTEID=@FCOMP2 ");//物料表
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_DEMANDDATA_F F ON A.FENTRYID=F.FENTRYID ");//需求表之业务组织信息
            sqlBuilder.AppendLine(" INNER JOIN T_MRP_MATERIALDATA_C MC ON MA.FENTRYID=MC.FENTRYID AND MC.FISATO='1'");//物料表之ATO拓展

            #region

            // Only two placeholders appear in this query, so only two compute id parameters are
            // bound.
            pars.Add(new SqlParam("@FCOMP1", KDDbType.String, computeId));
            pars.Add(new SqlParam("@FCOMP2", KDDbType.String, computeId));
            #endregion
            #region

            // Same optional material filter as the forecast query; an empty list leaves all ATO
            // materials in.
            if (!ListUtils.IsEmpty(lstMaterialMasterId))
            {
                var materialIds = lstMaterialMasterId.Distinct().ToArray();
                var materialParamName = StringUtils.GetSqlWithCardinality(materialIds.Length, "@FID");
                pars.Add(new SqlParam("@FID", KDDbType.Int64_3, materialIds));
                sqlBuilder.AppendFormat(" INNER JOIN  {0} MTLID  ON MA.FMASTERID  = MTLID.FID ", materialParamName).AppendLine();
            }
            #endregion
            // Returned unchanged to GetAtoWriteOffResutl, which appends these rows after the
            // forecast rows.
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), null, null, System.Data.CommandType.Text, pars.ToArray());
        }

        /// <summary>
        /// 单据接口调用，构建冲销算法参数
        /// </summary>
        public WriteOffArg BuildWriteOffArg(DynamicObject schema, object startDate, object endDate, bool autoSplit)
        {
            // Builds arguments without taking the running mark, so callers get the same argument
            // shape as the engine runs with but no protection against a concurrent run.
            return BuildArgs(schema, startDate, endDate, autoSplit);
        }

        #endregion

        #region " =私有方法= "

        /// <summary>
        /// Static, so one dictionary is shared by every instance in the process; the value stored
        /// is the scheme object, while only the key's presence matters to the mark.
        /// </summary>
        private static ConcurrentDictionary<string, DynamicObject> runTimeCache = new ConcurrentDictionary<string, DynamicObject>();

        /// <summary>
        /// 判断当前方案是否正在执行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemaId"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        private bool BeginRunTime(Context ctx, long schemaId, DynamicObject schema)
        {
            // The key combines database id and scheme id, so the same scheme id in two databases
            // runs independently.
            string cacheKey = GetCahceKey(ctx, schemaId);
            // An existing entry for the key means another run of this scheme is in progress, and
            // the caller is told to wait. Otherwise the scheme is marked as running in one atomic
            // step.
            return runTimeCache.TryAdd(cacheKey, schema);
        }

        /// <summary>
        /// 提交当前方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemaId"></param>
        /// <returns></returns>
        private void CommitRunTime(Context ctx, long schemaId)
        {
            // The removed scheme object is not used; removing a key that is absent does nothing.
            DynamicObject refModel;
            string cacheKey = GetCahceKey(ctx, schemaId);
            runTimeCache.TryRemove(cacheKey, out refModel);
        }

        /// <summary>
        /// 获取当前缓存Key
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        private string GetCahceKey(Context ctx, long schemeId)
        {
            // Example: database id D and scheme 1001 give the key D_1001, so both BeginRunTime and
            // CommitRunTime for that pair touch the same entry.
            return string.Format("{0}_{1}", ctx.DBId, Convert.ToString(schemeId));
        }

        /// <summary>
        /// 将方案转计划单冲销参数
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="autoSplit"></param>
        /// <returns></returns>
        private WriteOffArg BuildArgs(DynamicObject schema, object startDate, object endDate, bool autoSplit, object dateDay = null, WriteOffFilterOption writeOffFilterOption = null)
        {
            //冲销参数
            WriteOffArg writeOffArgs = new WriteOffArg();
            //方案ID
            writeOffArgs.SchemeId = OrmUtils.GetPrimaryKeyValue<long>(schema, true);
            //冲销方案：冲销参数页签
            DynamicObject writeOffParam = (schema["WriteOffParam"] as DynamicObjectCollection).FirstOrDefault();
            // Null leaves StartDate at its default; any boxed DateTime, including
            // DateTime.MinValue, overwrites it.
            if (startDate != null)
            {
                // Unboxing requires a DateTime; a value of another type would throw here.
                writeOffArgs.StartDate = (DateTime)startDate;
            }
            if (endDate != null)
            {
                // The end date is stored on the property named EndData.
                writeOffArgs.EndData = (DateTime)endDate;
            }
            // A null dateDay, as from DoWriteOff and BuildWriteOffArg, leaves DateDay unset; the
            // public DateTime overloads always pass a value.
            if (dateDay != null)
            {
                writeOffArgs.DateDay = (DateTime)dateDay;
            }
            //将方案转计划单冲销参数
            SetWriteOffPolicy(writeOffParam, ref writeOffArgs);
            // Each flag defaults to false when the scheme row holds no value for it.
            writeOffArgs.IsCalcUnApprove = writeOffParam.GetDynamicValue<bool>("IsCalcUnApprove", false);//是否参与未审核单据计算
            writeOffArgs.IsCloseCalc = writeOffParam.GetDynamicValue<bool>("FIsCloseCalc", false);//是否参与关闭单据计算
            writeOffArgs.IsCloseRoCalc = writeOffParam.GetDynamicValue<bool>("IsCloseRoCalc", false);//关闭SO、PO进行预测冲销
            writeOffArgs.UnshippedQtyOnly = writeOffParam.GetDynamicValue<bool>("UnshippedQtyOnly", false);//是否未发货数量
            // One autoSplit flag drives both forecast-bill splitting and write-off-demand
            // splitting; they cannot be set apart here.
            writeOffArgs.IsSplitForecastBill = autoSplit;//是否自动拆分 预测单据
            writeOffArgs.IsSplitWriteOffBill = autoSplit;//是否自动拆分 冲销需求单据

            //冲销方案：冲销关系页签，填充预测组织、销售组织
            SetWriteOffOrgs(schema, ref writeOffArgs);
            SetRelationKeys(schema, ref writeOffArgs);
            //表头字段
            writeOffArgs.SrcBillType = writeOffParam["FSrcBillType"].ToString().Split(',');
            writeOffArgs.ForecastBillType = writeOffParam["ForecastBillType"].ToString().Split(',');
            // Without a filter option, the three filter lists keep their defaults and the run is
            // not narrowed.
            if (writeOffFilterOption != null)
            {
                writeOffArgs.CustomerIds = writeOffFilterOption.CustomerIds;
                writeOffArgs.FoEntryids = writeOffFilterOption.FoEntryids;
                writeOffArgs.SoEntryids = writeOffFilterOption.SoEntryids;
            }
            return writeOffArgs;
        }

        /// <summary>
        /// 将方案转计划单冲销参数
        /// </summary>
        /// <param name="writeOffParam"></param>
        /// <param name="writeOffArgs"></param>
        private void SetWriteOffPolicy(DynamicObject writeOffParam, ref WriteOffArg writeOffArgs)
        {
            //冲销方式取值
            writeOffArgs.WriteOffPolicy = (int)Convert.ToInt16(writeOffParam["WriteOffPolicy"]);
            // The policy value picks which day fields apply; any value not listed leaves both day
            // counts at their defaults.
            switch (writeOffArgs.WriteOffPolicy)
            {
                case (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_WriteOffPolicy.KdFoward:
                    {
                        // Forward-only policy sets ForwardDays from FDayF and leaves BackwardDays
                        // untouched.
                        writeOffArgs.ForwardDays = Convert.ToInt16(writeOffParam["FDayF"]);
                        break;
                    }
                case (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_WriteOffPolicy.KdBackward:
                    {
                        // Backward-only policy sets BackwardDays from BDayB.
                        writeOffArgs.BackwardDays = Convert.ToInt16(writeOffParam["BDayB"]);
                        break;
                    }
                case (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_WriteOffPolicy.KdForwardFirst:
                    {
                        // Forward-first policy uses its own pair of fields, FDayFB and BDayFB,
                        // setting both windows.
                        writeOffArgs.ForwardDays = Convert.ToInt16(writeOffParam["FDayFB"]);
                        writeOffArgs.BackwardDays = Convert.ToInt16(writeOffParam["BDayFB"]);
                        break;
                    }
                case (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_WriteOffPolicy.KdBackWardFirst:
                    {
                        // Backward-first policy reads the FDayBF and BDayBF pair; these are
                        // separate fields from the forward-first pair.
                        writeOffArgs.ForwardDays = Convert.ToInt16(writeOffParam["FDayBF"]);
                        writeOffArgs.BackwardDays = Convert.ToInt16(writeOffParam["BDayBF"]);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 冲销方案：冲销关系页签，设置预测组织、销售组织
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="writeOffArgs"></param>
        /// <returns></returns>
        private void SetWriteOffOrgs(DynamicObject schema, ref WriteOffArg writeOffArgs)
        {
            // Each relation row contributes one forecast org and one write-off org, so a scheme
            // with several rows passes several orgs of each kind.
            DynamicObjectCollection writeOffRelations = schema["WriteOffRelation"] as DynamicObjectCollection;
            //多个冲销关系时，存在多个预测组织\销售组织
            foreach (var item in writeOffRelations)
            {
                // The id is read from the reference's _Id property; a missing value would fail in
                // Convert.ToInt64.
                writeOffArgs.AddForecastOrg(Convert.ToInt64(item["ForecastSrcOrgId_Id"]));
                writeOffArgs.AddWriteOffOrg(Convert.ToInt64(item["OrderSrcOrgId_Id"]));
            }
        }


        private void SetRelationKeys(DynamicObject schema, ref WriteOffArg writeOffArgs)
        {
            // Walks the same WriteOffRelation rows as SetWriteOffOrgs, one key per row.
            DynamicObjectCollection writeOffRelations = schema["WriteOffRelation"] as DynamicObjectCollection;
            //多个冲销关系时，存在多个预测组织\销售组织
            foreach (var item in writeOffRelations)
            {
                // Keys pair forecast org and order org with an underscore; forecast org 100 and
                // order org 200 give "100_200".
                writeOffArgs.RelationKeys.Add(string.Format("{0}_{1}", item["ForecastSrcOrgId_Id"].ToString(), item["OrderSrcOrgId_Id"].ToString()));
            }
        }

        /// <summary>
        /// 获取相应冲销关系表名
        /// </summary>
        /// <returns></returns>
        public string GetRelationTableName(Context ctx, long schemeId)
        {
            // A new table manager is built per call from the context and scheme id; only its
            // relation table name is read.
            WriteOffTableManager writeOffResultTable = new WriteOffTableManager(ctx, schemeId, false);
            return writeOffResultTable.NewRelationTableName;
        }

        /// <summary>
        /// 获取相应冲销结果表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        public string GetResultTableName(Context ctx, long schemeId)
        {
            // Same construction as the relation table getter; only the result table name is read.
            WriteOffTableManager writeOffResultTable = new WriteOffTableManager(ctx, schemeId, false);
            return writeOffResultTable.NewResultTableName;
        }

        /// <summary>
        /// 获取冲销结果FormMetadata
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        public FormMetadata GetResultTableMetadata(Context ctx, long schemeId)
        {
            // Returns the result metadata exposed by the manager for this scheme.
            WriteOffTableManager writeOffResultTable = new WriteOffTableManager(ctx, schemeId, false);
            return writeOffResultTable.NewReslutMetadata;
        }

        /// <summary>
        /// 获取相应冲销关系结果表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        public string GetRelationResultTableName(Context ctx, long schemeId)
        {
            // Returns the table that AssembleRelationResult writes into when given this name.
            WriteOffTableManager writeOffResultTable = new WriteOffTableManager(ctx, schemeId, false);
            return writeOffResultTable.NewRelationResultTableName;
        }


        public DynamicObjectCollection GetWriteOffPersonAndDate(Context ctx, string tableName)
        {
            // Reads from the companion table named with an _A suffix, which holds the write-off
            // person and time columns.
            tableName = tableName + "_A";
            // DISTINCT collapses rows with the same person and time, so one write-off session
            // appears once.
            string sql = string.Format(@" SELECT DISTINCT FWRITEOFFPERSON,FWRITEOFFTIME
FROM {0}
", tableName);
            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }


        /// <summary>
        /// 组装需求及冲销关系结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newResultTableName"></param>
        /// <param name="newRelationTableName"></param>
        /// <returns></returns>
        public void AssembleRelationResult(Context ctx, string newResultTableName, string newRelationTableName, string newRelationResultTableName)
        {
            // First half: pairs each forecast demand row R with the sales order demand row RS
            // named by a relation row with non-zero quantity, matching on both bill id and entry
            // id.
            string sql = string.Format(@" 
SELECT R.FBILLNO,R.FDOCUMENTSTATUS,RS.FMATERIALID,R.FDEMANDDATE, RS.FDEMANDDATE AS SODMDDATE,R.FBASEQTY,R.FBASEEXECQTY,R.FBASENUMERATOR,R.FBASEDENOMINATOR,R.FDATE,R.FORGID, 
R.FRELATIONFORMID,R.FRELATIONINTERID,R.FRELATIONENTRYID,R.FRELATIONENTRYSEQ,R.FRELATIONBILLNO,R.FRESERVETYPE,R.FPRIORITY,R.FPLANSTARTDATE,R.FPLANFINISHDATE, 
R.FDEMANDORGID,R.FSUPPLYORGID,R.FINSTOCKORGID,R.FOWNERTYPEID,R.FOWNERID,R.FUNITID,R.FQTY AS FQTY,0 AS FWRITEOFFRESULTQTY,R.FEXECQTY,RL.FWRITEOFFQTY AS FWRITEOFFQTY,RL.FWRITEOFFUNITID,
R.FBOMID,R.FLOT,R.FLOT_Text,R.FMTONO,R.FPROJECTNO,R.FAUXPROPID,R.FBASEUNITID,R.FSALEORDERID,RL.FWRITEOFFBILLNO AS FSALEORDERNO,RL.FWRITEOFFBILLSEQ AS FSALEORDERENTRYSEQ,RL.FWRITEOFFFORMID,
R.FSALEORDERENTRYID,R.FCUSTID AS FOCUSTID, RS.FCUSTID AS SOCUSTID,R.FBILLSTATUS,R.FMATERIALMASTERID,R.FBASEWRITEOFFQTY,R.FBASEWRITEOFFRESULTQTY, 
RL.FFORECASTBILLNO,RL.FFORECASTBILLSEQ,R_A.FFORECASTSTARTDATE,R_A.FFORECASTENDDATE,RL.FWRITEOFFBILLID,RL.FWRITEOFFENTRYID,R_B.FRptOrderBy,R_A.FWRITEOFFPERSON,R_A.FWRITEOFFTIME
FROM {0} RL 
INNER JOIN {1} R ON RL.FFORECASTBILLID=R.FRELATIONINTERID AND RL.FFORECASTENTRYID=R.FRELATIONENTRYID AND R.FRELATIONFORMID='PLN_FORECAST' AND RL.FWRITEOFFQTY<>0
INNER JOIN {1} RS ON RL.FWRITEOFFBILLID=RS.FRELATIONINTERID AND RL.FWRITEOFFENTRYID=RS.FRELATIONENTRYID AND RS.FRELATIONFORMID='SAL_SaleOrder' AND RL.FWRITEOFFQTY<>0
INNER JOIN {1}_A R_A ON R.FID=R_A.FID AND R_A.FFORECASTSTARTDATE IS NOT NULL
INNER JOIN {1}_A R_B ON RS.FID=R_B.FID AND R_B.FFORECASTSTARTDATE IS NULL
", newRelationTableName, newResultTableName);

            // The first query is placed in front through {2} and joined by UNION ALL; this second
            // half matches requirement orders on bill id only, without the entry id.
            string sqlwithoutForecast = string.Format(
                @"{2} 
UNION ALL 
SELECT R.FBILLNO,R.FDOCUMENTSTATUS,RS.FMATERIALID,R.FDEMANDDATE, RS.FDEMANDDATE AS SODMDDATE,R.FBASEQTY,R.FBASEEXECQTY,R.FBASENUMERATOR,R.FBASEDENOMINATOR,R.FDATE,R.FORGID, 
R.FRELATIONFORMID,R.FRELATIONINTERID,R.FRELATIONENTRYID,R.FRELATIONENTRYSEQ,R.FRELATIONBILLNO,R.FRESERVETYPE,R.FPRIORITY,R.FPLANSTARTDATE,R.FPLANFINISHDATE, 
R.FDEMANDORGID,R.FSUPPLYORGID,R.FINSTOCKORGID,R.FOWNERTYPEID,R.FOWNERID,R.FUNITID,R.FQTY AS FQTY,0 AS FWRITEOFFRESULTQTY,R.FEXECQTY,RL.FWRITEOFFQTY AS FWRITEOFFQTY,RL.FWRITEOFFUNITID,
R.FBOMID,R.FLOT,R.FLOT_Text,R.FMTONO,R.FPROJECTNO,R.FAUXPROPID,R.FBASEUNITID,R.FSALEORDERID,RL.FWRITEOFFBILLNO AS FSALEORDERNO,RL.FWRITEOFFBILLSEQ AS FSALEORDERENTRYSEQ,RL.FWRITEOFFFORMID,
R.FSALEORDERENTRYID,R.FCUSTID AS FOCUSTID, RS.FCUSTID AS SOCUSTID,R.FBILLSTATUS,R.FMATERIALMASTERID,R.FBASEWRITEOFFQTY,R.FBASEWRITEOFFRESULTQTY, 
RL.FFORECASTBILLNO,RL.FFORECASTBILLSEQ,R_A.FFORECASTSTARTDATE,R_A.FFORECASTENDDATE,RL.FWRITEOFFBILLID,RL.FWRITEOFFENTRYID,R_B.FRptOrderBy,R_A.FWRITEOFFPERSON,R_A.FWRITEOFFTIME
FROM {0} RL 
INNER JOIN {1} R ON RL.FFORECASTBILLID=R.FRELATIONINTERID AND RL.FFORECASTENTRYID=R.FRELATIONENTRYID AND R.FRELATIONFORMID='PLN_FORECAST' AND RL.FWRITEOFFQTY<>0
INNER JOIN {1} RS ON RL.FWRITEOFFBILLID=RS.FRELATIONINTERID AND RS.FRELATIONFORMID='PLN_REQUIREMENTORDER' AND RL.FWRITEOFFQTY<>0
INNER JOIN {1}_A R_A ON R.FID=R_A.FID AND R_A.FFORECASTSTARTDATE IS NOT NULL
INNER JOIN {1}_A R_B ON RS.FID=R_B.FID AND R_B.FFORECASTSTARTDATE IS NULL", newRelationTableName, newResultTableName, sql);

            // Both halves are run in one statement; UNION ALL keeps duplicate rows.
            DynamicObjectCollection writeOffRelations = DBUtils.ExecuteDynamicObject(ctx, sqlwithoutForecast);
            // No matched relation rows means nothing to save, so the target table is left
            // untouched.
            if (ListUtils.IsEmpty(writeOffRelations))
            {
                //如果没有预测单被冲销，就直接返回

                return;
            }
            #region 冲销单位单位转换
            // Stays empty when every row has matching unit ids, and the later lookups then find
            // nothing and keep the raw quantity.
            Dictionary<string, UnitConvert> unitConvertRates = new Dictionary<string, UnitConvert>();
            // Keys are built only for rows whose demand unit and write-off unit differ, in the
            // order material, write-off unit, demand unit; for example material 7, units 2 and 3
            // give "7_2_3".
            List<string> unitKeys = writeOffRelations.Where(w => DataEntityExtend.GetDynamicValue<long>(w, "FUNITID") != DataEntityExtend.GetDynamicValue<long>(w, "FWRITEOFFUNITID")).Select(s =>
            {
                return string.Format("{0}_{1}_{2}",
                   DataEntityExtend.GetDynamicValue<long>(s, "FMATERIALMASTERID"),
                   DataEntityExtend.GetDynamicValue<long>(s, "FWRITEOFFUNITID"),
                   DataEntityExtend.GetDynamicValue<long>(s, "FUNITID"));
            }).ToList();
            if (!ListUtils.IsEmpty(unitKeys))
            {
                // One call fetches all needed rates at once instead of one lookup per row.
                unitConvertRates = AppServiceContext.CommonService.GetUnitConvertRates(ctx, unitKeys);
            }
            #endregion

            // Rows are built as objects of this form, and its id is also stored on each row.
            string formId = "REQ_WriteOffRelationResult";
            //批量提交
            int batchSize = AppServiceContext.Utils.GetMfgCommonParamByMeta<int>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "MRPCOMMITCOUNT", 10000);
            //目标表单模型
            FormMetadata sourceMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formId);
            // The head entity's table is renamed on the object returned by CreateCopy rather than
            // on the loaded metadata; rows built from it are saved into
            // newRelationResultTableName.
            FormMetadata formMetadata = (FormMetadata)ObjectUtils.CreateCopy(sourceMetadata);
            formMetadata.BusinessInfo.GetEntity("FBillHead").TableName = newRelationResultTableName;
            DynamicObjectCollection listDataModels = new DynamicObjectCollection(formMetadata.BusinessInfo.GetDynamicObjectType());

            DynamicObject dataModel = null;
            foreach (var item in writeOffRelations)
            {
                // Ids are compared as strings, so both empty values and the text "0" count as
                // missing.
                string relationInterId = Convert.ToString(item["FRELATIONINTERID"]);
                string relationEntryId = Convert.ToString(item["FRELATIONENTRYID"]);
                // Rows with no source bill or entry are skipped and produce no saved row.
                if (relationInterId.IsNullOrEmptyOrWhiteSpace() || relationInterId.Equals("0") || relationEntryId.IsNullOrEmptyOrWhiteSpace() || relationEntryId.Equals("0"))
                {
                    continue;
                }
                // Each saved row gets a new sequential GUID as its ID, so rerunning adds new rows
                // rather than matching earlier ones.
                string relationEntryKey = SequentialGuid.NewGuid().ToString();
                string writeOffBillId = Convert.ToString(item["FWRITEOFFBILLID"]);
                string writeOffEntryId = Convert.ToString(item["FWRITEOFFENTRYID"]);

                dataModel = new DynamicObject(listDataModels.DynamicCollectionItemPropertyType);
                dataModel["ID"] = relationEntryKey;
                dataModel["FFORMID"] = formId;
                dataModel["BILLNO"] = Convert.ToString(item["FBILLNO"]);
                dataModel["DOCUMENTSTATUS"] = Convert.ToString(item["FDOCUMENTSTATUS"]);
                dataModel["MATERIALID_ID"] = item["FMATERIALID"];

                var demandDate = item["FDEMANDDATE"];
                // Database nulls are skipped so the model keeps its own default date instead of
                // receiving DBNull.
                if (demandDate != DBNull.Value && demandDate != null)
                {
                    dataModel["DEMANDDATE"] = demandDate;
                }

                // Base quantities and the base unit ratio are copied as read, without conversion.
                dataModel["BASEQTY"] = item["FBASEQTY"];

                dataModel["BASEEXECQTY"] = item["FBASEEXECQTY"];
                dataModel["BASENUMERATOR"] = item["FBASENUMERATOR"];
                dataModel["BASEDENOMINATOR"] = item["FBASEDENOMINATOR"];
                var billDate = item["FDATE"];
                if (billDate != DBNull.Value && billDate != null)
                {
                    dataModel["BillDate"] = billDate;
                }
                dataModel["ORGID_ID"] = item["FORGID"];
                // Source form, bill and entry ids go in as strings, matching the string ids
                // checked above.
                dataModel["RELATIONFORMID_ID"] = Convert.ToString(item["FRELATIONFORMID"]);
                dataModel["RELATIONINTERID"] = relationInterId;
                dataModel["RELATIONENTRYID"] = relationEntryId;
                dataModel["RELATIONENTRYSEQ"] = item["FRELATIONENTRYSEQ"];
                dataModel["RELATIONBILLNO"] = Convert.ToString(item["FRELATIONBILLNO"]);
                dataModel["RESERVETYPE"] = Convert.ToString(item["FRESERVETYPE"]);
                dataModel["PRIORITY"] = item["FPRIORITY"];

                var planStartDate = item["FPLANSTARTDATE"];
                if (planStartDate != DBNull.Value && planStartDate != null)
                {
                    dataModel["PLANSTARTDATE"] = planStartDate;
                }

                var planFinishDate = item["FPLANFINISHDATE"];
                if (planFinishDate != DBNull.Value && planFinishDate != null)
                {
                    dataModel["PLANFINISHDATE"] = planFinishDate;
                }
                dataModel["DEMANDORGID_ID"] = item["FDEMANDORGID"];
                dataModel["SUPPLYORGID_ID"] = item["FSUPPLYORGID"];
                dataModel["INSTOCKORGID_ID"] = item["FINSTOCKORGID"];
                dataModel["OWNERTYPEID"] = Convert.ToString(item["FOWNERTYPEID"]);
                dataModel["OWNERID_ID"] = item["FOWNERID"];
                dataModel["UNITID_ID"] = item["FUNITID"];
                // Quantity is taken in the demand unit; only the write-off quantity is converted
                // below.
                dataModel["QTY"] = item["FQTY"];

                dataModel["WRITEOFFRESULTQTY"] = item["FWRITEOFFRESULTQTY"];
                dataModel["EXECQTY"] = item["FEXECQTY"];
                dataModel["WRITEOFFQTY"] = item["FWRITEOFFQTY"];
                //由于在预测清理，产用在写入结果表时使用了需求表单位
                //而当预测的计划单位和最小生产包装单位不一致时，如果不转换，存在跨单位冲销情况时，就会出现冲销数量大于需求数量情况
                //所以此处只将FWRITEOFFQTY进行转换 ，输出用
                if (item["FUNITID"] != item["FWRITEOFFUNITID"])
                {
                    //单位转换比例
                    UnitConvert unitConvert = null;
                    // Builds the same key shape used in the earlier unit-key list so the lookup
                    // matches a fetched rate.
                    long materialMasterId = Convert.ToInt64(item["FMATERIALMASTERID"]);
                    //物料、源单位、目标单位
                    string unitKey = string.Format("{0}_{1}_{2}", materialMasterId, item["FWRITEOFFUNITID"], item["FUNITID"]);
                    if (unitConvertRates.TryGetValue(unitKey, out unitConvert))
                    {
                        // When a rate is found, the write-off quantity is converted from the
                        // write-off unit into the demand unit; otherwise the raw value set above
                        // stays.
                        dataModel["WRITEOFFQTY"] = unitConvert.ConvertQty(Convert.ToDecimal(item["FWRITEOFFQTY"]), "");
                    }
                }

                dataModel["BOMID_ID"] = item["FBOMID"];
                dataModel["LOT_ID"] = item["FLOT"];
                dataModel["LOT_Text"] = Convert.ToString(item["FLOT_Text"]);
                dataModel["MTONO"] = Convert.ToString(item["FMTONO"]);
                dataModel["PROJECTNO"] = Convert.ToString(item["FPROJECTNO"]);
                dataModel["AUXPROPID_ID"] = item["FAUXPROPID"];
                dataModel["BASEUNITID_ID"] = item["FBASEUNITID"];
                dataModel["SALEORDERID"] = item["FSALEORDERID"];
                dataModel["SALEORDERNO"] = Convert.ToString(item["FSALEORDERNO"]);
                dataModel["SALEORDERENTRYSEQ"] = item["FSALEORDERENTRYSEQ"];
                dataModel["SALEORDERENTRYID"] = item["FSALEORDERENTRYID"];
                // The sales-side customer is preferred; the forecast customer is used only when
                // the sales-side value is null or empty.
                if (!ObjectUtils.IsNullOrEmpty(item["SOCUSTID"]))
                {
                    dataModel["CUSTID_ID"] = item["SOCUSTID"];
                }
                else
                {
                    dataModel["CUSTID_ID"] = item["FOCUSTID"];
                }
                dataModel["BILLSTATUS"] = Convert.ToString(item["FBILLSTATUS"]);
                dataModel["MATERIALMASTERID_ID"] = item["FMATERIALMASTERID"];
                dataModel["BASEWRITEOFFQTY"] = item["FBASEWRITEOFFQTY"];
                dataModel["BASEWRITEOFFRESULTQTY"] = item["FBASEWRITEOFFRESULTQTY"];
                // The write-off form id read from the relation row is stored as the write-off bill
                // type.
                dataModel["WriteOffBillType_Id"] = item["FWRITEOFFFORMID"];
                // Taken from the order side's _A row, which the join required to have no forecast
                // start date.
                dataModel["RptOrderBy"] = item["FRptOrderBy"];

                dataModel["FORECASTBILLNO"] = Convert.ToString(item["FFORECASTBILLNO"]);
                dataModel["FORECASTENTRYSEQ"] = item["FFORECASTBILLSEQ"];

                var forecastStartDate = item["FFORECASTSTARTDATE"];
                // Forecast dates come from the forecast side's _A row; null values leave the
                // model's defaults.
                if (forecastStartDate != DBNull.Value && forecastStartDate != null)
                {
                    dataModel["FORECASTSTARTDATE"] = forecastStartDate;
                }

                var forecastEndDate = item["FFORECASTENDDATE"];
                if (forecastEndDate != DBNull.Value && forecastEndDate != null)
                {
                    dataModel["FORECASTENDDATE"] = forecastEndDate;
                }
                // Sales execution quantities are set only when a write-off bill id is present and
                // not "0"; otherwise the fields keep their defaults.
                if (!writeOffBillId.IsNullOrEmptyOrWhiteSpace() && !writeOffBillId.Equals("0"))
                {
                    string raTionKey = string.Format("{0}|{1}", relationInterId, relationEntryId);
                    string orderKey = string.Format("{0}|{1}", writeOffBillId, writeOffEntryId);
                    // Executed quantity is copied only when the demand row's own bill and entry
                    // equal the write-off bill and entry, for example "501|9001" on both sides;
                    // otherwise zero is stored.
                    if (raTionKey.Equals(orderKey))
                    {
                        dataModel["BASESOEXECQTY"] = item["FBASEEXECQTY"];
                        dataModel["SOEXECQTY"] = item["FEXECQTY"];
                    }
                    else
                    {
                        dataModel["BASESOEXECQTY"] = 0M;
                        dataModel["SOEXECQTY"] = 0M;
                    }
                }
                var writeOffTime = item["FWRITEOFFTIME"];
                if (writeOffTime != DBNull.Value && writeOffTime != null)
                {
                    dataModel["WRITEOFFTIME"] = writeOffTime;
                }
                dataModel["WRITEOFFPERSON_ID"] = item["FWRITEOFFPERSON"];
                listDataModels.Add(dataModel);
                // Saves each full batch and clears the list so memory stays bounded; with batch
                // size 10000 and 25000 rows, saves happen at 10000 and 20000 and the rest below.
                if (listDataModels.Count > 0 && listDataModels.Count % batchSize == 0)
                {
                    AppServiceContext.SaveService.Save(ctx, listDataModels.ToArray());
                    listDataModels.Clear();
                }
            }
            // Saves the remainder that did not fill a batch, such as the last 5000 rows in the
            // example above.
            if (!ListUtils.IsEmpty(listDataModels))
            {
                AppServiceContext.SaveService.Save(ctx, listDataModels.ToArray());
            }
        }

        #endregion
    }
}
