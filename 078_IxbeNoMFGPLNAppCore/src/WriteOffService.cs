/*
 * Nets sales order demand against forecast demand for the current organisation and saves the
 * netting results. DoWriteOff runs a netting pass. It loads open sales order lines and forecast
 * lines, or takes lists from the caller. Each order line then consumes forecast quantity forward
 * and/or backward in time according to the chosen policy. Afterwards the run reverses and deletes
 * the organisation's earlier results, adds rows for leftover forecast and for order lines already
 * linked to forecasts, saves the rows, and adds this run's netted quantity to the forecast
 * entries. Netting changes the SoWriteOffQty and FoWriteOffQty fields of the loaded objects in
 * place, so later steps in the same run see the updated remainders. Progress is reported through a
 * task progress item keyed by TmpProgressComputeId, which GetProgressRate reads back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.DataEntity;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.Common;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.TableManager;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 冲销相关操作service
    /// </summary>
    public class WriteOffService : IWriteOffService
    {
        /// <summary>
        /// 获取销售订单（未完全冲销）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        public virtual IOperationResult GetSoScope(Context ctx, WriteOffOption writeOffOption)
        {
            // Loads the sales order lines in scope with GetSoOrFoData and always reports success;
            // an empty scope gives an empty list, not a failure.
            IOperationResult result = new OperationResult();
            result.FuncResult = this.GetSoOrFoData(ctx, writeOffOption, true);
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 获取预测单（未完全冲销）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        public virtual IOperationResult GetFoScope(Context ctx, WriteOffOption writeOffOption)
        {
            // Same as GetSoScope but for forecast lines; the list comes back already mapped onto
            // the wizard's forecast entry type, with reference objects loaded.
            IOperationResult result = new OperationResult();
            result.FuncResult = this.GetSoOrFoData(ctx, writeOffOption, false);
            result.IsSuccess = true;
            return result;
        }
        /// <summary>
        /// 执行冲销
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        public virtual IOperationResult DoWriteOff(Context ctx, WriteOffOption writeOffOption, List<DynamicObject> soData = null, List<DynamicObject> foData = null)
        {
            // Registers a progress item under TmpProgressComputeId; GetProgressRate polls the same
            // id, so both calls need the same option value.
            ITaskProgressService service = AppServiceContext.GetService<ITaskProgressService>();
            TaskProgressItem taskProgress = service.RegisterTaskProgress(ctx, writeOffOption.TmpProgressComputeId);
            taskProgress.ProgressValue = 5;
            taskProgress.Message = ResManager.LoadKDString("正在准备数据……请稍候", "015094000003157", SubSystemType.MFG,
                                                             new object[0]);
            IOperationResult result = new OperationResult();
            // A caller-supplied list replaces the query, for example rows picked in the wizard.
            // Only null triggers a database load, so an empty list means no order lines are
            // netted.
            List<DynamicObject> dycSoScope = soData == null? this.GetSoOrFoData(ctx, writeOffOption, true): soData;
            // The forecast list is shared by every order line in the loop below. Each allocation
            // raises FoWriteOffQty on these objects, so later order lines only see what earlier
            // ones left.
            List<DynamicObject> foEntityData = foData == null ? this.GetSoOrFoData(ctx, writeOffOption, false) : foData;
            FormMetadata writeOffResultMetadata = writeOffOption.WriteOffResultMetadata;
            List<WriteOffResultView> lstResultData = new List<WriteOffResultView>();  //结果集合
            int num = 1;
            // When loaded by the query, order lines are sorted by delivery date, so earlier demand
            // consumes forecast first.
            foreach (DynamicObject item in dycSoScope)
            {
                List<WriteOffResultView> lstView = new List<WriteOffResultView>();
                // Fills lstView with one result row per forecast entry consumed and updates the
                // order line's SoWriteOffQty in place.
                this.WriteOffByPolicy(ctx, item, foEntityData, writeOffOption, lstView);
                if (lstView.Count> 0)
                {
                    lstResultData.AddRange(lstView);
                }
                //如果销售订单的需求数量大于累计冲销数量
                if (Convert.ToDecimal(item["SoQty"]) - Convert.ToDecimal(item["SoWriteOffQty"]) > 0)
                {
                    // Demand left uncovered after all policies is recorded as a row with zero
                    // write-off quantity and only the sales order side filled. For example, SoQty
                    // 100 with 70 netted leaves a row showing 30 unwritten.
                    var wResult = new WriteOffResultView(new DynamicObject(writeOffOption.WriteOffResultMetadata.BusinessInfo.GetDynamicObjectType()));
                    this.GenerateWriteOffResult(ctx,0, wResult,item);
                    lstResultData.Add(wResult);
                }
                // Integer arithmetic spreads the loop over 10 to 90 percent: with 4 order lines,
                // the second one gives 10 + 160 / 4 = 50. The body never runs for an empty list,
                // so the division never meets a zero count.
                taskProgress.ProgressValue = 10 + 80 * num / dycSoScope.Count;
                taskProgress.Message = string.Format(ResManager.LoadKDString("已冲销{0}条记录……请稍候", "015094000003158", SubSystemType.MFG,
                                                             new object[0]), num);
                num++;
            }
            taskProgress.ProgressValue = 90;
            taskProgress.Message = ResManager.LoadKDString("正在生成冲销结果……请稍候", "015094000003159", SubSystemType.MFG,
                                                             new object[0]);
            #region 清理预测单的预处理
            // Reverses the forecast quantities recorded by this organisation's earlier results,
            // then deletes those results. It runs after netting, which used in-memory values, and
            // before the new rows are saved.
            this.ClearPreResultAndRefreshFo(ctx, dycSoScope);
            #endregion
            #region 增加销售订单未冲销，预测单已经完成冲销的结果

            // Adds rows for forecast entries that still have quantity left after all order lines
            // were processed.
            this.AddUnWriteOffOverFo(ctx, writeOffOption, lstResultData, foEntityData);
            #endregion
            #region 增加销售-预测合并界面再“预测单冲减销售订单需求”中勾选的选项
            // Adds rows for sales order lines already linked to forecast entries that carry an
            // executed quantity, placed ahead of that entry's other rows.
            this.AddFo2SoItems(ctx,writeOffOption, lstResultData, foEntityData);
            #endregion
            // Keys are assigned before saving because rows built in memory carry none; the save
            // then writes every row through the result form's object type.
            AppServiceContext.DBService.AutoSetPrimaryKey(ctx, lstResultData.Select(c => (DynamicObject)c).ToArray(), writeOffResultMetadata.BusinessInfo.GetDynamicObjectType());
            MFGDataManagerUtil.SaveData(ctx, lstResultData.Select(c => (DynamicObject)c), writeOffResultMetadata.BusinessInfo.GetDynamicObjectType(), true, true);
            // Called with the full forecast list, including entries that netted nothing in this
            // run.
            this.UpateFoWriteOffQty(ctx, foEntityData);

            taskProgress.ProgressValue = 100;
            taskProgress.Message = ResManager.LoadKDString("冲销完成，点击下一步查看本次冲销结果！", "015094000003160", SubSystemType.MFG,
                                                             new object[0]);
            // Returns the wizard display rows, or null when no result rows were produced.
            result.FuncResult = this.ChangeDataForSendBack(ctx, lstResultData, writeOffOption);
            return result;
        }

        /// <summary>
        /// 获取当前进度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        public virtual IOperationResult GetProgressRate(Context ctx, WriteOffOption writeOffOption)
        {
            // No success flag is set here; the caller reads the progress item from FuncResult.
            IOperationResult result = new OperationResult();
            ITaskProgressService service = AppServiceContext.GetService<ITaskProgressService>();
            // Looks up the item DoWriteOff registered, so both calls must use the same
            // TmpProgressComputeId.
            TaskProgressItem taskProgress = service.GetTaskProgress(ctx, writeOffOption.TmpProgressComputeId);
            result.FuncResult = taskProgress;
            return result;
        }

        /// <summary>
        /// 获取冲销结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [Obsolete("该方法已废弃，请使用另一个同名方法")]
        public virtual IOperationResult GetWriteOffResult(Context ctx)
        {
            // Delegates to the single-organisation branch, with the scheme id 0.
            return GetWriteOffResult(ctx, false, 0);
        }

        /// <summary>
        /// 获取冲销结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isEnableMultiOrgWriteOff">是否走多冲销组织冲销</param>
        /// <param name="writeOffSchemeId">冲销条件Id</param>
        /// <returns></returns>
        public virtual IOperationResult GetWriteOffResult(Context ctx, bool isEnableMultiOrgWriteOff, long writeOffSchemeId)
        {
            IOperationResult operationResult = new OperationResult();
            // With multi-organisation write-off, the result table and metadata come from the
            // scheme's table manager; otherwise the fixed PLN_WriteOffResult form and the
            // t_pln_writeoff table are used.
            if (isEnableMultiOrgWriteOff)
            {
                WriteOffTableManager writeOffTableManager = new WriteOffTableManager(ctx, writeOffSchemeId, false);
                FormMetadata formMetadata = writeOffTableManager.NewReslutMetadata;
                
                string querySql = String.Format(" select fid from {0} ", writeOffTableManager.NewResultTableName);

                // Only the three relation fields are loaded. The sub business info narrows the
                // object type, and the query supplies every row's fid from the scheme's result
                // table.
                var datas = MFGDataManagerUtil.LoadDataWithCache(ctx, formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>
                {
                    "FRelationFormId","FRelationInterId","FRelationEntryId"
                }).GetDynamicObjectType(), querySql, false, null).ToList();

                operationResult.FuncResult = datas;
            }
            else
            {
                FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_WriteOffResult", true) as FormMetadata;
                string querySql = " select fid from t_pln_writeoff ";
                // Loads every stored result, with no organisation filter, limited to the order and
                // forecast key fields.
                var dycPlaForcast = MFGDataManagerUtil.LoadDataWithCache(ctx, formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>
                {
                    "FSoId","FSoEntryId","FFoId","FFoEntryId"
                }).GetDynamicObjectType(), querySql, false, null).ToList();

                operationResult.FuncResult = dycPlaForcast;
            }
            return operationResult;
        }

        /// <summary>
        /// 清理预处理结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="soEntityData"></param>
        private void ClearPreResultAndRefreshFo(Context ctx, List<DynamicObject> soEntityData)
        {
            // Nothing in scope means no earlier results are reversed or deleted, so the
            // organisation's stored results stay as they are.
            if (ListUtils.IsEmpty(soEntityData))
            {
                return;
            }

            //退减预测单
            #region
            StringBuilder sql = new StringBuilder();
            // Reads each stored result of this organisation whose order entry is in scope. It
            // joins the forecast entry's base and transaction units and the material master id
            // that the unit conversion needs.
            sql.AppendLine("SELECT t1.FENTRYID, t2.FWRITEOFFQTY,t1.FBASEUNITID,t1.FUNITID,t3.fmasterid");
            sql.AppendLine(" from t_pln_forecastentry t1");
            sql.AppendLine(" inner join t_pln_writeoff t2 on t1.fid=t2.ffoid and t1.fentryid=t2.ffoentryid");
            sql.AppendLine(" inner join t_bd_material t3 on t1.FMATERIALID =t3.fmaterialid ");
            sql.AppendLine(" inner join table(fn_StrSplit(@FID, ',', 1)) t4 on t2.fsoentryid=t4.FID");
            sql.AppendLine(" where  t2.fwriteofforgid=@ORGID;");
            List<SqlParam> pc = new List<SqlParam>();
            // Distinct order entry ids go in as an integer table parameter, which fn_StrSplit
            // expands for the join.
            pc.Add(new SqlParam("@FID", KDDbType.udt_inttable, soEntityData.Select(p=>Convert.ToInt64(p["SoEntryId"])).Distinct().ToArray()));
            pc.Add(new SqlParam("@ORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            //构建单位换算服务参数
            List<GetUnitConvertRateArgs> getUnitConvertRateArgs = new List<GetUnitConvertRateArgs>();
            List<KeyValuePair<long, decimal>> fentryIdWriteOffQty = new List<KeyValuePair<long, decimal>>();
            // index numbers the reader rows from 1. The same number becomes the PrimaryKey of the
            // conversion request and is used below to find that row's conversion, so both lists
            // must stay in step.
            int index = 1;
            using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(ctx, sql.ToString(), pc))
            {
                while (dr.Read())
                {
                    getUnitConvertRateArgs.Add(new GetUnitConvertRateArgs()
                    {
                        MasterId = Convert.ToInt64(dr["fmasterid"])
                        ,
                        PrimaryKey = index++
                        ,
                        SourceUnitId = Convert.ToInt64(dr["FBASEUNITID"])
                        ,
                        DestUnitId = Convert.ToInt64(dr["FUNITID"])
                    });
                    // Pairs are kept in a list rather than a dictionary because one forecast entry
                    // can appear in several stored results.
                    fentryIdWriteOffQty.Add(new KeyValuePair<long, decimal>(Convert.ToInt64(dr["FENTRYID"]), Convert.ToDecimal(dr["FWRITEOFFQTY"])));
                }
            }
            #endregion
            if (!ListUtils.IsEmpty(fentryIdWriteOffQty))
            {
                // One batched conversion call returns results keyed by the PrimaryKey values
                // assigned above.
                Dictionary<long, UnitConvert> unitConvertDatas = AppServiceContext.BDService.GetUnitConvertRateList(ctx, getUnitConvertRateArgs);
                DataTable dt = new DataTable();
                dt.Columns.Add("fwriteoffqty");
                dt.Columns.Add("fbasewriteoffqty");
                dt.Columns.Add("fentryid");
                // Restarting at 1 walks the pairs in the same order as the reader rows, so the
                // third pair looks up key 3.
                index = 1;
                foreach (var item in fentryIdWriteOffQty)
                {
                    var fentryId = item.Key;
                    UnitConvert unitConvertData;
                    // A pair without a conversion result is skipped, so its forecast entry keeps
                    // its earlier quantities.
                    if (unitConvertDatas.TryGetValue(index++, out unitConvertData))
                    {
                        var qty = item.Value;
                        // Converts the stored base quantity from the base unit to the entry's
                        // unit. Column 0 receives this converted value and column 1 the base
                        // value.
                        var baseQty = unitConvertData.ConvertQty(qty, "");
                        DataRow dr = dt.NewRow();
                        dr[0] = baseQty;
                        dr[1] = qty;
                        dr[2] = fentryId;
                        dt.Rows.Add(dr);
                    }
                }
                BatchSqlParam batchSqlParam = new BatchSqlParam("T_PLN_FORECASTENTRY", dt, "");
                // The set expressions subtract each row's values from forderqty and fbaseorderqty
                // of the matching forecast entry, reversing what UpateFoWriteOffQty added in an
                // earlier run.
                batchSqlParam.AddSetExpression("fwriteoffqty", KDDbType.Decimal, "forderqty", "forderqty-{0}");
                batchSqlParam.AddSetExpression("fbasewriteoffqty", KDDbType.Decimal, "fbaseorderqty", "fbaseorderqty-{0}");
                // Rows are matched to forecast entries by fentryid only.
                batchSqlParam.AddWhereExpression("fentryid", KDDbType.Int32, "fentryid", "");
                DBUtils.BatchUpdate(ctx, batchSqlParam, "");
            }
            #region
            sql.Clear();
            // Deletes every stored result of the current organisation, not only those matched to
            // the order entries above.
            sql.AppendLine("delete from T_PLN_WRITEOFF where fwriteofforgid=@ORGID; ");
            pc = new List<SqlParam>();
            pc.Add(new SqlParam("@ORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            AppServiceContext.DBService.Execute(ctx, sql.ToString(), pc);
            #endregion
        }


        /// <summary>
        /// 更新预测单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="foEntityData"></param>
        private void UpateFoWriteOffQty(Context ctx, List<DynamicObject> foEntityData)
        {
            // Null or empty input produces no updates.
            if (foEntityData == null || foEntityData.Count < 1)
            {
                return;
            }

            string sql = string.Empty;
            List<string> sqlList = new List<string>();
            foreach (var item in foEntityData)
            {
                // The conversion runs from the base unit to the entry's unit, so FORDERQTY
                // receives the converted amount and FBASEORDERQTY the base amount.
                UnitConvert unitConvert = AppServiceContext.BDService.GetUnitConvertRate(ctx, new GetUnitConvertRateArgs()
                {
                    MaterialId = Convert.ToInt64(item["FoMaterialId_Id"]),
                    SourceUnitId = Convert.ToInt64(item["FoBaseUnitId_Id"]),
                    DestUnitId = Convert.ToInt64(item["FoUnitID_Id"])
                });
                // FoWriteOffQty holds the base quantity netted in this run. It is added to the
                // executed quantity, because the amount from the old results was already
                // subtracted when they were cleared.
                decimal baseWriteOffQty = Convert.ToDecimal(item["FoWriteOffQty"]);
                // Entries that netted nothing still get a statement that adds zero. Example: base
                // 12 with a conversion that divides by 12 adds 1 to FORDERQTY and 12 to
                // FBASEORDERQTY.
                sql = string.Format(" UPDATE T_PLN_FORECASTENTRY SET FORDERQTY = FORDERQTY + {0}, FBASEORDERQTY = FBASEORDERQTY + {1} WHERE FID = {2} AND FENTRYID = {3}; ", unitConvert.ConvertQty(baseWriteOffQty, ""), baseWriteOffQty, Convert.ToInt64(item["FoId"]), Convert.ToInt64(item["FoEntryId"]));
                sqlList.Add(sql);
            }
            if (!ListUtils.IsEmpty(sqlList))
            {
                // All statements run as one batch sized to the list.
                AppServiceContext.DbUtils.ExecuteBatch(ctx, sqlList, sqlList.Count);
            }

        }
        /// <summary>
        /// 根据分策略进行冲销
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="soItem"></param>
        /// <param name="foEntityData"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        private void WriteOffByPolicy(Context ctx, DynamicObject soItem, List<DynamicObject> foEntityData, WriteOffOption writeOffOption, List<WriteOffResultView> lstData)
        {
            // Policy 1 nets forward only, 2 backward only, 3 forward then backward, and 4 backward
            // then forward; any other value nets nothing. The second pass of policies 3 and 4
            // starts from the SoWriteOffQty left by the first, since both passes read and update
            // the same order line.
            switch (writeOffOption.WriteOffPolicy)
            {
                case 1:
                    this.WriteOffForward(ctx, soItem, foEntityData, writeOffOption,lstData);
                    break;
                case 2:
                    this.WriteOffBackWard(ctx, soItem, foEntityData, writeOffOption, lstData);
                    break;
                case 3:
                    this.WriteOffForward(ctx, soItem, foEntityData, writeOffOption, lstData);
                    this.WriteOffBackWard(ctx, soItem, foEntityData, writeOffOption, lstData);
                    break;
                case 4:
                    this.WriteOffBackWard(ctx, soItem, foEntityData, writeOffOption, lstData);
                    this.WriteOffForward(ctx, soItem, foEntityData, writeOffOption, lstData);
                    break;
            }
        }
        /// <summary>
        /// 正向冲销
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="soItem"></param>
        /// <param name="foEntityData"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        private void WriteOffForward(Context ctx, DynamicObject soItem, List<DynamicObject> foEntityData, WriteOffOption writeOffOption,List<WriteOffResultView> lstData)
        {
            var dateToday = Convert.ToDateTime(AppServiceContext.GetSysDate(ctx).ToShortDateString()); //去掉时分秒
            decimal writeOffedQty = Convert.ToDecimal(soItem["SoWriteOffQty"]); //销售已冲销
            if (Convert.ToDecimal(soItem["SoQty"])-writeOffedQty <= 0) //冲销完了就结束
            {
                return;
            }

            // Overdue lines are netted as if due today. The changed PlanDate stays on the object
            // and later appears as the demand date in its result rows.
            if (Convert.ToDateTime(soItem["PlanDate"]) < dateToday)
            {
                soItem["PlanDate"] = dateToday;//计划交期小于系统时间的处理
            }
            // Candidates share the order's material master, start on or before the plan date, and
            // still have quantity left (FoQty - FoWriteOffQty - OrderQty > 0). The latest start
            // comes first, so the nearest earlier period is consumed first. OrderByDescending
            // buffers and filters the list once when the loop starts, so the loop's own updates do
            // not remove entries from it.
            var frs = foEntityData.Where(c => Convert.ToInt64((c["FoMaterialId"]as DynamicObject)["msterID"]) == Convert.ToInt64((soItem["SoMaterialId"]as DynamicObject)["msterID"]) && Convert.ToDateTime(c["StartDate"]) <= Convert.ToDateTime(soItem["PlanDate"]) && Convert.ToDecimal(c["FoQty"]) - Convert.ToDecimal(c["FoWriteOffQty"]) - Convert.ToDecimal(c["OrderQty"]) > 0).OrderByDescending(c => Convert.ToDateTime(c["StartDate"]));
            IMrpDSDataService mrpDSDataService = AppServiceContext.GetService<IMrpDSDataService>();
            DSMatchOption matchOption = new DSMatchOption();
            // Auxiliary properties are compared across all flex items; both metadata loads below
            // feed the match service.
            matchOption.MatchType = Enu_AuxPropIdMatchType.KdAllFlexItem;
            matchOption.AuxPropertyDefMetadata = AppServiceContext.MetadataService.Load(ctx, "BD_FLEXAUXPROPERTY") as FormMetadata;
            matchOption.AuxPropertyValueMetadata = AppServiceContext.MetadataService.Load(ctx, FormIdConst.BD_FLEXSITEMDETAILV) as FormMetadata;
            List<ReserveChangeRow> changeRows = new List<ReserveChangeRow>();
            List<ReleaseRowInfo> releaseRows = new List<ReleaseRowInfo>();
            foreach (var item in frs)
            {
                // A customer id of 0 on either side matches any customer. The forecast end date
                // plus ForwardDays must not fall before the plan date: an end on the 10th with 5
                // days reaches the 15th, so an order due on the 16th is skipped. MTO numbers must
                // be equal, and the auxiliary property and BOM must match.
                if ((Convert.ToInt64(item["FoCustId_Id"]) == 0 || Convert.ToInt64(soItem["SoCustId_Id"]) == 0 || Convert.ToInt64(item["FoCustId_Id"]) == Convert.ToInt64(soItem["SoCustId_Id"])) //客户匹配
                 && !(Convert.ToDateTime(item["EndDate"]).AddDays(writeOffOption.ForwardDays) < Convert.ToDateTime(soItem["PlanDate"])) //允许跨周期
                 && !(Convert.ToString(item["FoMtoNo"])!=Convert.ToString(soItem["SoMtoNo"]))
                 && mrpDSDataService.IsAuxPropIdMatch(ctx, Convert.ToInt64(soItem["SoMaterialId_Id"]), Convert.ToInt64(soItem["SoAuxPropId_Id"]), Convert.ToInt64(item["FoAuxPropId_Id"]), matchOption) //辅助属性满足条件
                 && mrpDSDataService.IsBomIdMatch(ctx, Convert.ToInt64(soItem["SoMaterialId_Id"]), Convert.ToInt64(soItem["SoBomId"]), Convert.ToInt64(item["FoBomId"]), Enu_InvPtyMatchType.PartMatch)  //BOM满足条件
                    )
                {
                    // Takes the smaller of the order's remainder and the forecast's remainder.
                    // Example: SoQty 100 with 30 netted leaves 70, and FoQty 50, FoWriteOffQty 0,
                    // OrderQty 10 leaves 40. So 40 is netted and the order reaches 70 netted.
                    var writeQty = (Convert.ToDecimal(soItem["SoQty"]) - writeOffedQty) >= (Convert.ToDecimal(item["FoQty"]) - Convert.ToDecimal(item["FoWriteOffQty"]) - Convert.ToDecimal(item["OrderQty"])) ? (Convert.ToDecimal(item["FoQty"]) - Convert.ToDecimal(item["FoWriteOffQty"]) - Convert.ToDecimal(item["OrderQty"])) : (Convert.ToDecimal(soItem["SoQty"]) - writeOffedQty);
                    writeOffedQty += writeQty;
                    soItem["SoWriteOffQty"] = writeOffedQty;
                    item["FoWriteOffQty"] = Convert.ToDecimal(item["FoWriteOffQty"]) + writeQty;
                    //记录冲销结果
                    var wResult = new WriteOffResultView(new DynamicObject(writeOffOption.WriteOffResultMetadata.BusinessInfo.GetDynamicObjectType()));
                    // Built after both quantities were updated, so the row shows the remainders
                    // after this allocation.
                    this.GenerateWriteOffResult(ctx,writeQty, wResult, soItem, item);
                    lstData.Add(wResult);
                    //判断预测单是否存在预留量大于可执行数量
                    decimal reservedQty = 0;
                    List<SqlParam> prams = new List<SqlParam>();
                    // Reads one reservation demand quantity for the forecast entry; with no link
                    // row, reservedQty stays 0 and nothing is changed.
                    string sql = "select TOP 1 FBASEDEMANDQTY from T_PLN_RESERVELINK where FDEMANDFORMID='" + FormIdConst.PLN_FORECAST + "' and FDEMANDENTRYID=@ENTRYID";
                    prams.Add(new SqlParam("@ENTRYID", KDDbType.String, Convert.ToString(item["FoEntryId"])));
                    using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, prams))
                    {
                        while (dr.Read())
                        {
                            reservedQty = Convert.ToDecimal(dr[0]);
                        }
                    }
                    // Forecast remainder after this allocation; in the example above it is 0.
                    decimal leftExc = Convert.ToDecimal(item["FoQty"]) - Convert.ToDecimal(item["FoWriteOffQty"]) - Convert.ToDecimal(item["OrderQty"]);
                    // Only reservations larger than what is left are touched. With 0 left, the
                    // link is released; otherwise it is reduced to the remainder, so 30 reserved
                    // with 10 left becomes 10.
                    if (reservedQty > leftExc)
                    {
                        var materialId = Convert.ToInt64(item["FoMaterialId_Id"]);
                        if (leftExc == 0)
                        {
                            releaseRows.Add(new ReleaseRowInfo()
                            {
                                FormID = FormIdConst.PLN_FORECAST,
                                InterID = Convert.ToString(item["FoId"]),
                                EntryID = Convert.ToString(item["FoEntryId"])
                            });
                        }
                        else
                        {
                            changeRows.Add(new ReserveChangeRow()
                            {
                                BillInfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo()
                                {
                                    FormID = FormIdConst.PLN_FORECAST,
                                    InterID = Convert.ToString(item["FoId"]),
                                    EntryID = Convert.ToString(item["FoEntryId"])
                                },
                                OldBillFieldInfo = new DimensionField() { MaterialId = materialId, BaseQty = reservedQty },
                                NewBillFieldInfo = new DimensionField() { MaterialId = materialId, BaseQty = leftExc },

                            });
                        }
                    }
                }

                // Checked after every candidate, matched or not. Once the order is fully covered,
                // the collected reservation changes are applied and the remaining candidates are
                // left alone.
                if (writeOffedQty == Convert.ToDecimal(soItem["SoQty"]))
                {
                    this.ReleaseReserveLink(ctx, changeRows, releaseRows);
                    return;
                }
            }
            // Applies the reservation changes when the candidates run out before the order is
            // covered.
            this.ReleaseReserveLink(ctx, changeRows, releaseRows);
        }

        /// <summary>
        /// Sends reduced reservations to OnBizBillChange and fully consumed ones to
        /// ReleaseReserveLink; an empty list causes no service call. It is called once per netting
        /// pass, with the rows gathered for one order line.
        /// </summary>
        private void ReleaseReserveLink(Context ctx,List<ReserveChangeRow> changeRows, List<ReleaseRowInfo> releaseRows)
        {
            //发生冲销，需要释放预留关系
            if (changeRows.Count > 0)
            {
                ReserveArgs<ReserveChangeRow> reserveLinkOpt = new ReserveArgs<ReserveChangeRow>();
                reserveLinkOpt.SelectRows = changeRows;
                AppServiceContext.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>().OnBizBillChange(ctx, reserveLinkOpt, null);
            }
            if (releaseRows.Count > 0)
            {
                ReserveArgs<ReleaseRowInfo> reserveLinkOpt = new ReserveArgs<ReleaseRowInfo>();
                reserveLinkOpt.SelectRows = releaseRows;
                AppServiceContext.GetService<IxbeNo.MFG.Contracts.PLN.Reserve.IReserveLinkService>().ReleaseReserveLink(ctx, reserveLinkOpt, null);
            }
        }
        /// <summary>
        /// 逆向冲销
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="soItem"></param>
        /// <param name="foEntityData"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        private void WriteOffBackWard(Context ctx, DynamicObject soItem, List<DynamicObject> foEntityData, WriteOffOption writeOffOption, List<WriteOffResultView> lstData)
        {
            var dateToday = Convert.ToDateTime(AppServiceContext.GetSysDate(ctx).ToShortDateString()); //去掉时分秒
            decimal writeOffedQty = Convert.ToDecimal(soItem["SoWriteOffQty"]); //销售已冲销
            if (Convert.ToDecimal(soItem["SoQty"]) - writeOffedQty <= 0) //冲销完了就结束
            {
                return;
            }

            if (Convert.ToDateTime(soItem["PlanDate"]) < dateToday)
            {
                soItem["PlanDate"] = dateToday;//计划交期小于系统时间的处理
            }
            // Mirror of forward netting: candidates must end on or after the plan date and are
            // taken earliest start first, so the nearest later period is consumed first.
            var frs = foEntityData.Where(c => Convert.ToInt64((c["FoMaterialId"]as DynamicObject)["msterID"]) == Convert.ToInt64((soItem["SoMaterialId"]as DynamicObject)["msterID"]) && Convert.ToDateTime(c["EndDate"]) >= Convert.ToDateTime(soItem["PlanDate"]) && Convert.ToDecimal(c["FoQty"]) - Convert.ToDecimal(c["FoWriteOffQty"]) - Convert.ToDecimal(c["OrderQty"]) > 0).OrderBy(c => Convert.ToDateTime(c["StartDate"]));
            IMrpDSDataService mrpDSDataService = AppServiceContext.GetService<IMrpDSDataService>();
            DSMatchOption matchOption = new DSMatchOption();
            matchOption.MatchType = Enu_AuxPropIdMatchType.KdAllFlexItem;
            matchOption.AuxPropertyDefMetadata = AppServiceContext.MetadataService.Load(ctx, "BD_FLEXAUXPROPERTY") as FormMetadata;
            matchOption.AuxPropertyValueMetadata = AppServiceContext.MetadataService.Load(ctx, FormIdConst.BD_FLEXSITEMDETAILV) as FormMetadata;

            List<ReserveChangeRow> changeRows = new List<ReserveChangeRow>();
            List<ReleaseRowInfo> releaseRows = new List<ReleaseRowInfo>();
            foreach (var item in frs)
            {
                // Same checks as forward netting except for the window: the forecast must start no
                // later than the plan date plus BackwardDays. An order due on the 10th with 3 days
                // accepts starts up to the 13th.
                if ((Convert.ToInt64(item["FoCustId_Id"]) == 0 || Convert.ToInt64(soItem["SoCustId_Id"]) == 0 || Convert.ToInt64(item["FoCustId_Id"]) == Convert.ToInt64(soItem["SoCustId_Id"])) //客户匹配
                 && !(Convert.ToDateTime(item["StartDate"]) > Convert.ToDateTime(soItem["PlanDate"]).AddDays(writeOffOption.BackwardDays)) //允许跨周期
                 && !(Convert.ToString(item["FoMtoNo"]) != Convert.ToString(soItem["SoMtoNo"]))
                 && mrpDSDataService.IsAuxPropIdMatch(ctx, Convert.ToInt64(soItem["SoMaterialId_Id"]), Convert.ToInt64(soItem["SoAuxPropId_Id"]), Convert.ToInt64(item["FoAuxPropId_Id"]), matchOption) //辅助属性满足条件
                 && mrpDSDataService.IsBomIdMatch(ctx, Convert.ToInt64(soItem["SoMaterialId_Id"]), Convert.ToInt64(soItem["SoBomId"]), Convert.ToInt64(item["FoBomId"]), Enu_InvPtyMatchType.PartMatch)  //BOM满足条件
                    )
                {
                    // Same smaller-of-both-remainders rule as forward netting, with the same
                    // in-place updates to both lines.
                    var writeQty = (Convert.ToDecimal(soItem["SoQty"]) - writeOffedQty) >= (Convert.ToDecimal(item["FoQty"]) - Convert.ToDecimal(item["FoWriteOffQty"]) - Convert.ToDecimal(item["OrderQty"])) ? (Convert.ToDecimal(item["FoQty"]) - Convert.ToDecimal(item["FoWriteOffQty"]) - Convert.ToDecimal(item["OrderQty"])) : (Convert.ToDecimal(soItem["SoQty"]) - writeOffedQty);
                    writeOffedQty += writeQty;
                    soItem["SoWriteOffQty"] = writeOffedQty;
                    item["FoWriteOffQty"] = Convert.ToDecimal(item["FoWriteOffQty"]) + writeQty;
                    //记录冲销结果
                    var wResult = new WriteOffResultView(new DynamicObject(writeOffOption.WriteOffResultMetadata.BusinessInfo.GetDynamicObjectType()));
                    this.GenerateWriteOffResult(ctx, writeQty, wResult, soItem, item);
                    lstData.Add(wResult);
                    //判断预测单是否存在预留量大于可执行数量
                    decimal reservedQty = 0;
                    List<SqlParam> prams = new List<SqlParam>();
                    // Same reservation check and adjustment as the forward pass.
                    string sql = "select top 1 FBASEDEMANDQTY from T_PLN_RESERVELINK where FDEMANDFORMID='" + FormIdConst.PLN_FORECAST + "' and FDEMANDENTRYID=@ENTRYID";
                    prams.Add(new SqlParam("@ENTRYID", KDDbType.String, Convert.ToString(item["FoEntryId"])));
                    using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, prams))
                    {
                        while (dr.Read())
                        {
                            reservedQty = Convert.ToDecimal(dr[0]);
                        }
                    }
                    decimal leftExc = Convert.ToDecimal(item["FoQty"]) - Convert.ToDecimal(item["FoWriteOffQty"]) - Convert.ToDecimal(item["OrderQty"]);
                    if (reservedQty > leftExc)
                    {
                        var materialId = Convert.ToInt64(item["FoMaterialId_Id"]);
                        if (leftExc == 0)
                        {
                            releaseRows.Add(new ReleaseRowInfo()
                            {
                                FormID = FormIdConst.PLN_FORECAST,
                                InterID = Convert.ToString(item["FoId"]),
                                EntryID = Convert.ToString(item["FoEntryId"])
                            });
                        }
                        else
                        {
                            changeRows.Add(new ReserveChangeRow()
                            {
                                BillInfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo()
                                {
                                    FormID = FormIdConst.PLN_FORECAST,
                                    InterID = Convert.ToString(item["FoId"]),
                                    EntryID = Convert.ToString(item["FoEntryId"])
                                },
                                OldBillFieldInfo = new DimensionField() { MaterialId = materialId, BaseQty = reservedQty },
                                NewBillFieldInfo = new DimensionField() { MaterialId = materialId, BaseQty = leftExc },

                            });
                        }
                    }
                }

                // Same early stop as forward netting once the order line is fully covered.
                if (writeOffedQty == Convert.ToDecimal(soItem["SoQty"]))
                {
                    this.ReleaseReserveLink(ctx, changeRows, releaseRows);
                    return;
                }
            }
            this.ReleaseReserveLink(ctx, changeRows, releaseRows);
        }
        /// <summary>
        /// 增加销售订单未冲销，预测单已经完成冲销的结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption"></param>
        /// <param name="lstResultData"></param>
        /// <param name="foEntityData"></param>
        private void AddUnWriteOffOverFo(Context ctx, WriteOffOption writeOffOption, List<WriteOffResultView> lstResultData, List<DynamicObject> foEntityData)
        {
            // Forecast entries with any quantity left after all order lines get a row with zero
            // write-off and only the forecast fields filled.
            var foValidData = foEntityData.Where(c => Convert.ToDecimal(c["FoQty"]) - Convert.ToDecimal(c["FoWriteOffQty"]) - Convert.ToDecimal(c["OrderQty"]) > 0);
            foreach (var fo in foValidData)
            {
                // The last existing row for the same forecast entry is the anchor, so the leftover
                // row follows that entry's allocations; with no anchor, the row goes at the end.
                var entry = lstResultData.Where(t => t.FoId == Convert.ToInt64(fo["FoId"]) && t.FoEntryId == Convert.ToInt64(fo["FoEntryId"])).LastOrDefault(); //存在预测单分录在集合里面
                var wResult = new WriteOffResultView(new DynamicObject(writeOffOption.WriteOffResultMetadata.BusinessInfo.GetDynamicObjectType()));
                if (entry == null)
                {
                    this.GenerateWriteOffResult(ctx, 0, wResult, null, fo);
                    lstResultData.Add(wResult);
                }
                else
                {
                    this.GenerateWriteOffResult(ctx, 0, wResult, null, fo);
                    // IndexOf plus 1 places the new row directly after the anchor.
                    lstResultData.Insert(lstResultData.IndexOf(entry) + 1, wResult);
                }
            }
        }

        /// <summary>
        /// 增加销售-预测合并界面再“预测单冲减销售订单需求”中勾选的选项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption"></param>
        /// <param name="lstResultData"></param>
        /// <param name="foEntityData"></param>
        private void AddFo2SoItems(Context ctx, WriteOffOption writeOffOption, List<WriteOffResultView> lstResultData, List<DynamicObject> foEntityData)
        {
            // The session scope wraps the temporary table's lifetime; the table is dropped at the
            // end of the block.
            using (var scope = new SessionScope())
            {
                #region 
                var col = string.Format("(FFormId varchar(36), FInterId  int, FEntryId int,FPriority int)");
                // Creates a session temporary table with form id, bill id, entry id and priority
                // columns; only the bill and entry ids are filled below.
                var currTable = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_BILLPRIORITY_INT", col);
                DataTable newTable = new DataTable(currTable);

                Type t;
                t = t = typeof(int);
                DataColumn column = new DataColumn("FFormId", typeof(string));
                newTable.Columns.Add(column);
                column = new DataColumn("FInterId", t);
                newTable.Columns.Add(column);
                column = new DataColumn("FEntryId", t);
                newTable.Columns.Add(column);
                column = new DataColumn("FPriority", typeof(int));
                newTable.Columns.Add(column);
                // Only forecast entries already carrying an executed quantity (OrderQty > 0) go
                // into the table, which limits the link query below to them.
                foreach (var item in foEntityData)
                {
                    var OrderQty = item.GetDynamicValue<decimal>("OrderQty", 0);
                    if (OrderQty <= 0)
                    {
                        continue;
                    }
                    DataRow dr = newTable.NewRow();
                    dr.BeginEdit();
                    dr["FInterId"] = (long)item["FoId"];
                    dr["FEntryId"] = (long)item["FoEntryId"];
                    dr.EndEdit();
                    newTable.Rows.Add(dr);
                }
                // With no such entries, the query is skipped but the table is still dropped.
                if (newTable.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, newTable);
                    // Indexes the temporary table on the entry and bill ids that the join uses.
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, currTable, "FEntryId,FInterId,FFormId", "IDX_TM_BILLPRIORITY_INTBILLKEY");
                #endregion

                    StringBuilder queryBuider = new StringBuilder();
                    queryBuider.AppendLine(" ");
                    // Selects the sales order lines whose link rows point at a listed forecast
                    // entry, taking the link row's base quantity as OrderQty.
                    queryBuider.AppendLine(@"select distinct t1.FID SoId,  
t1.FBILLNO SoNo,
t2.FENTRYID SoEntryId,
t2.FSEQ SoEntrySeq,
t1.FCUSTID SoCustId_Id,
t1.FDOCUMENTSTATUS SoDocumentStatus,
T2.FMATERIALID SoMaterialId_Id,
t3.FDELIVERYDATE PlanDate,
t2.FBASEUNITQTY SoQty,
t2.FBASEUNITID SoBaseUnitId_Id, 
t4.FBASESTOCKOUTQTY DeliCommitQty,
t5.FID FoId,
t5.FBILLNO FoNo ,
t6.FENTRYID FoEntryId ,
t6.FSEQ FoEntrySeq,
t6.FBASEQTY FoQty,
t6.FENDDATE EndDate,
t0.fbaseunitqty OrderQty");
                    queryBuider.AppendLine(" from t_sal_orderentry_lk t0 ");
                    queryBuider.AppendLine(" inner join T_SAL_ORDERENTRY t2 on t2.fentryid=t0.fentryid ");
                    queryBuider.AppendLine(" inner join T_SAL_ORDERENTRY_D t3 on t3.fentryid=t0.fentryid ");
                    queryBuider.AppendLine(" INNER JOIN T_SAL_ORDERENTRY_R T4 ON t4.fentryid=t0.fentryid ");
                    queryBuider.AppendLine(" inner join T_SAL_ORDER t1 on t1.fid = t2.fid  ");
                    queryBuider.AppendLine(" inner join T_PLN_FORECAST t5 on t5.fid=t0.fsbillid ");
                    queryBuider.AppendLine(" INNER JOIN T_PLN_FORECASTENTRY t6 ON t5.FID=t6.FID and t6.fentryid= t0.fsid ");
                    // The temporary table limits link rows to the forecast entries listed above.
                    queryBuider.AppendFormat(" INNER JOIN {0} t7 ON t0.fsbillid=t7.FInterId and t0.fsid= t7.FEntryId ", currTable);
                    // Groups the existing rows by forecast id and entry id. The dictionary is
                    // built before any insertion, so rows added in this loop never become anchors.
                    var wResultDict = lstResultData.GroupBy(p => string.Format("{0}_{1}", p.FoId, p.FoEntryId)).ToDictionary(d => d.Key);
                    using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(ctx, queryBuider.ToString()))
                    {
                        while (dr.Read())
                        {
                            string key = string.Format("{0}_{1}", Convert.ToInt64(dr["FoId"]), Convert.ToInt64(dr["FoEntryId"]));
                            WriteOffResultView entry = null;
                            IGrouping<string, WriteOffResultView> preEntrys = null;
                            if (wResultDict.TryGetValue(key, out preEntrys))
                            {
                                entry = preEntrys.FirstOrDefault(); //找到最前面的那个插入
                            }

                            var wResult = new WriteOffResultView(new DynamicObject(writeOffOption.WriteOffResultMetadata.BusinessInfo.GetDynamicObjectType()));
                            this.GenerateFo2SoResult(ctx, wResult, dr);
                            // Inserting at the anchor's index places the linked order row before
                            // that entry's earlier rows.
                            lstResultData.Insert(lstResultData.IndexOf(entry), wResult);
                        }
                    }
                }
                DBUtils.DropSessionTemplateTable(ctx, currTable);
            }
        }

        /// <summary>
        /// 构建冲销结果
        /// </summary>
        private void GenerateWriteOffResult(Context ctx, decimal writeOffQty, WriteOffResultView resultData, DynamicObject soItem = null, DynamicObject foItem = null)
        {
            // The system date becomes the row's write-off date.
            var createDate = AppServiceContext.GetSysDate(ctx);
            #region 销售订单
            // Callers pass only an order line for uncovered demand, only a forecast line for
            // leftover forecast, or both for an allocation.
            if (soItem != null)
            {
                resultData.SoId = (long)soItem["SoId"];
                resultData.SoNo = (string)soItem["SoNo"];
                resultData.SoEntryId = (long)soItem["SoEntryId"];
                resultData.SoEntrySeq = (long)soItem["SoEntrySeq"];
                resultData.SoDocumentStatus = (string)soItem["SoDocumentStatus"];
                resultData.CustId_Id = (long)soItem["SoCustId_Id"];
                resultData.DemandDate = Convert.ToDateTime(soItem["PlanDate"]);
                // Read after the caller updated SoWriteOffQty, so this is the remainder after the
                // allocation, for example 100 - 70 = 30.
                resultData.UnWriteOffSoQty = Convert.ToDecimal(soItem["SoQty"]) - Convert.ToDecimal(soItem["SoWriteOffQty"]);
                resultData.DeliCommitQty = Convert.ToDecimal(soItem["DeliCommitQty"]);
                resultData.MaterialId_Id = (long)soItem["SoMaterialId_Id"];
                resultData.BaseUnitId_Id = (long)soItem["SoBaseUnitId_Id"];
            }
            #endregion

            #region 预测单
            // When both lines are given, the material and base unit from the forecast side
            // overwrite those from the order side.
            if (foItem != null)
            {
                resultData.FoId = (long)foItem["FoId"];
                resultData.FoNo = (string)foItem["FoNo"];
                resultData.FoEntryId = (long)foItem["FoEntryId"];
                resultData.FoEntrySeq = (long)foItem["FoEntrySeq"];
                // Forecast remainder after this allocation; ExcuteQty shows the OrderQty value as
                // loaded.
                resultData.UnWriteOffQty = Convert.ToDecimal(foItem["FoQty"]) - Convert.ToDecimal(foItem["FoWriteOffQty"]) - Convert.ToDecimal(foItem["OrderQty"]);
                resultData.ExcuteQty = Convert.ToDecimal(foItem["OrderQty"]);
                resultData.MaterialId_Id = (long)foItem["FoMaterialId_Id"];
                resultData.BaseUnitId_Id = (long)foItem["FoBaseUnitId_Id"];
            }
            #endregion

            resultData.WriteOffDate = Convert.ToDateTime(createDate);
            resultData.WriteOffQty = writeOffQty;
            resultData.WriteOffOrgId_Id = ctx.CurrentOrganizationInfo.ID;
            // The status is the character of the C bill status, stored as text.
            resultData.DocumentStatus = Convert.ToString((char)Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus.C);
            resultData.FFormId = "PLN_WriteOffResult";
        }

        /// <summary>
        /// Fills a result row from a row of the link query. Write-off quantity and remainders are
        /// not assigned here, so only the linked order, the forecast and the executed quantity
        /// appear.
        /// </summary>
        private void GenerateFo2SoResult(Context ctx, WriteOffResultView resultData, IDataReader item)
        {
            resultData.SoId = Convert.ToInt64(item["SoId"]);
            resultData.SoNo = Convert.ToString(item["SoNo"]);
            resultData.SoEntryId = Convert.ToInt64(item["SoEntryId"]);
            resultData.SoEntrySeq = Convert.ToInt64(item["SoEntrySeq"]);
            resultData.SoDocumentStatus = Convert.ToString(item["SoDocumentStatus"]);
            resultData.CustId_Id = Convert.ToInt64(item["SoCustId_Id"]);
            resultData.DemandDate = Convert.ToDateTime(item["PlanDate"]);
            resultData.DeliCommitQty = Convert.ToDecimal(item["DeliCommitQty"]);
            resultData.MaterialId_Id = Convert.ToInt64(item["SoMaterialId_Id"]);
            resultData.BaseUnitId_Id = Convert.ToInt64(item["SoBaseUnitId_Id"]);
            resultData.FoId = Convert.ToInt64(item["FoId"]);
            resultData.FoNo = Convert.ToString(item["FoNo"]);
            resultData.FoEntryId = Convert.ToInt64(item["FoEntryId"]);
            resultData.FoEntrySeq = Convert.ToInt64(item["FoEntrySeq"]);
            resultData.ExcuteQty = Convert.ToDecimal(item["OrderQty"]);
            resultData.DocumentStatus = Convert.ToString((char)Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus.C);
            resultData.WriteOffOrgId_Id = ctx.CurrentOrganizationInfo.ID;
            resultData.FFormId = "PLN_WriteOffResult";
        }

        /// <summary>
        /// 获取销售订单或者预测单（未完全冲销）    
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writeOffOption"></param>
        /// <param name="isSo">true:销售订单，false:预测单</param>
        /// <returns></returns>
        private List<DynamicObject> GetSoOrFoData(Context ctx, WriteOffOption writeOffOption, bool isSo)
        {
            var datevalidbase = AppServiceContext.GetSysDate(ctx);
            var datevalid = Convert.ToDateTime(datevalidbase.ToShortDateString());

            #region 销售订单或者预测单
            StringBuilder sql = new StringBuilder();
            List<SqlParam> pc = new List<SqlParam>(); //保存各种参数

            // 发送端业务单所属组织(组织间需求计算已经冲销到指定主组织为了保持兼容性)
            List<long> sourcceOrgIds = new List<long>();
            // Uses the organisations chosen in the option, or the current organisation when none
            // are given; duplicates are dropped before binding.
            if (!ListUtils.IsEmpty(writeOffOption.Orgs))
            {
                sourcceOrgIds.AddRange(writeOffOption.Orgs);
            }
            else
            {
                sourcceOrgIds.Add(ctx.CurrentOrganizationInfo.ID);
            }
            pc.Add(new SqlParam("@FID", KDDbType.udt_inttable, sourcceOrgIds.Distinct().ToArray()));

            // Hour, minute and second are added to the end date, so orders due at any time on that
            // day pass the less-or-equal test.
            double[] time = new double[3] { 23, 59, 59 }; ;
            if (isSo)
            {
                sql.AppendLine("select distinct t1.FID SoId, ");
                // Every returned line is marked as selected in the wizard.
                sql.AppendLine("'1' IsSelectSo, ");
                sql.AppendLine("t1.FBILLNO SoNo, ");
                sql.AppendLine("t2.FENTRYID SoEntryId, ");
                sql.AppendLine("FSEQ SoEntrySeq, ");
                sql.AppendLine("t1.FCUSTID SoCustId_Id, ");
                sql.AppendLine("t1.FDOCUMENTSTATUS SoDocumentStatus, ");
                sql.AppendLine("T2.FMATERIALID SoMaterialId_Id, ");
                sql.AppendLine("t3.FDELIVERYDATE PlanDate, ");
                // Without closed-line calculation, the stock base quantity is the demand. With it,
                // only fully open lines keep that quantity, and the others use stock-out minus
                // returned quantity.
                if (!writeOffOption.IsCloseCalc)
                {
                    sql.AppendLine("t2.FStockBaseQty as SoQty, ");
                }
                else
                {
                    //试算如果包含已结案的订单行，则不论是否行关闭，直接使用限制待出库或返利相关列计算
                    sql.AppendLine(" CASE WHEN (t1.FCLOSESTATUS = 'A' AND t2.FMRPCLOSESTATUS = 'A' AND t2.FMRPTERMINATESTATUS = 'A') then t2.FStockBaseQty " +
                        " else t5.FSTOCKBASESTOCKOUTQTY - t5.FSTOCKBASEREBACKQTY " +
                        " end as SoQty,");
                }

                // Order netting starts from zero on each run; earlier results are reversed
                // separately.
                sql.AppendLine("0 SoWriteOffQty, ");
                sql.AppendLine("t2.FBASEUNITID SoBaseUnitId_Id, ");
                sql.AppendLine("t4.FBASESTOCKOUTQTY DeliCommitQty, ");
                sql.AppendLine("t2.FMTONO SoMtoNo, ");
                sql.AppendLine("t2.FAuxPropId SoAuxPropId_Id, ");
                sql.AppendLine("t2.FBomId SoBomId ");
                sql.AppendLine("from T_SAL_ORDER t1 ");
                sql.AppendLine("inner join T_SAL_ORDERENTRY t2 on t1.fid =t2.fid ");
                sql.AppendLine("inner join T_SAL_ORDERENTRY_D t3 on t2.FENTRYID=t3.FENTRYID ");
                sql.AppendLine("INNER JOIN T_SAL_ORDERENTRY_R t4 ON t2.FENTRYID=t4.FENTRYID ");
                sql.AppendLine("INNER JOIN T_SAL_ORDERENTRY_E t5 ON t2.FENTRYID=t5.FENTRYID ");//重算正查时，包含手工结案、返利、出库的信息取基本单位含量字段
                sql.AppendLine("INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t6 ON t1.FSALEORGID=t6.FID ");
                sql.AppendLine("WHERE ");
                // Excludes order lines whose source type is the forecast form.
                sql.AppendLine("t4.FSRCTYPE<>'PLN_FORECAST' ");
                // With IsCalcUnApprove, every status except Z is taken; otherwise only status C.
                sql.AppendLine(writeOffOption.IsCalcUnApprove ? "AND t1.FDOCUMENTSTATUS<>'Z'" : "AND t1.FDOCUMENTSTATUS='C' ");
                sql.AppendLine("AND t1.FCANCELSTATUS='A' ");
                if (!writeOffOption.IsCloseCalc)
                {
                    sql.AppendLine("AND t1.FCLOSESTATUS = 'A' ");
                    sql.AppendLine("AND ( t2.FMRPCLOSESTATUS = 'A' AND t2.FMRPTERMINATESTATUS = 'A' ) ");
                }
                sql.AppendLine("AND t3.FDELIVERYDATE<=@ENDDATE ");
                // Sorting by delivery date sets the order in which lines consume forecast.
                sql.AppendLine("ORDER BY t3.FDELIVERYDATE ");
                pc.Add(new SqlParam("@ENDDATE", KDDbType.Date, writeOffOption.EndData.Date.AddHours(time[0]).AddMinutes(time[1]).AddSeconds(time[2])));

            }
            else
            {
                sql.AppendLine("SELECT DISTINCT T1.FID FoId,");
                sql.AppendLine("'1' IsSelectFo, ");
                sql.AppendLine("T1.FBILLNO FoNo ,");
                sql.AppendLine("T2.FENTRYID FoEntryId ,");
                sql.AppendLine("T2.FSEQ FoEntrySeq,");
                sql.AppendLine("T2.FCUSTID FoCustId_Id,");
                sql.AppendLine("T2.FMATERIALID FoMaterialId_Id, ");
                sql.AppendLine("T2.FBASEUNITID FoBaseUnitId_Id,");
                sql.AppendLine("T2.FBASEQTY FoQty,");
                // The forecast's base write-off quantity becomes OrderQty, which every remainder
                // calculation subtracts.
                sql.AppendLine("T2.FBASEWRITEOFFQTY OrderQty,");
                // FoWriteOffQty starts at zero and accumulates this run's netting.
                sql.AppendLine("0 FoWriteOffQty,");
                sql.AppendLine("T2.FSTARTDATE StartDate,");
                sql.AppendLine("T2.FENDDATE EndDate, ");
                sql.AppendLine("T2.funitid FoUnitID_Id, ");
                sql.AppendLine("T2.FMTONO FoMtoNo,");
                sql.AppendLine("T2.FAuxPropId FoAuxPropId_Id,");
                sql.AppendLine("T2.FBomId FoBomId");
                sql.AppendLine("FROM T_PLN_FORECAST T1");
                sql.AppendLine("INNER JOIN T_PLN_FORECASTENTRY T2 ON T1.FID=T2.FID");
                sql.AppendLine("INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t5 ON t1.FFOREORGID=t5.FID ");
                sql.AppendLine("WHERE");
                // Keeps only entries whose base quantity exceeds their base write-off quantity and
                // whose product type is not 1, on approved, uncancelled bills with open entries.
                sql.AppendLine("T2.FBASEQTY-T2.FBASEWRITEOFFQTY>0 AND T2.FPRODUCTTYPE<>'1' ");
                sql.AppendLine("AND T1.FDOCUMENTSTATUS='C' AND T1.FCANCELSTATUS='A' ");
                sql.AppendLine("AND T2.FCLOSESTATUS='A' ");
                sql.AppendLine("AND T2.FSTARTDATE<=@ENDDATE ");
                // The entry's period must overlap the requested range: it starts by the end date
                // and ends on or after the start date.
                sql.AppendLine("AND T2.FENDDATE>=@STARTDATE ");
                sql.AppendLine("ORDER BY T2.FSTARTDATE ");
                // Forecast bounds use plain dates, unlike the end-of-day bound used for orders.
                pc.Add(new SqlParam("@ENDDATE", KDDbType.Date, writeOffOption.EndData.Date));
                pc.Add(new SqlParam("@STARTDATE", KDDbType.Date, writeOffOption.StartDate.Date));
            }
            List<DynamicObject> data = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), pc.ToArray()).ToList();
            #endregion
            FormMetadata formMetadata = writeOffOption.WriteOffWizardMetadata;
            // Rows are mapped onto the wizard's entry type, and reference objects are loaded. This
            // turns SoMaterialId and FoMaterialId into objects whose msterID the netting passes
            // compare.
            var soCollection = formMetadata.BusinessInfo.GetEntryEntity(isSo ? "FSoEntity" : "FFoEntity");
            var entityCollection = new DynamicObjectCollection(soCollection.DynamicObjectType);
            var operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            entityCollection.FromDataSource(data, true, null, null, operateOption);
            AppServiceContext.DBService.LoadReferenceObject(ctx, entityCollection.ToArray(), soCollection.DynamicObjectType, false);
            return entityCollection.ToList();
        }

        /// <summary>
        /// 转为复查冲销数据集
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> ConvertToShowResult(Context ctx, DynamicObjectCollection dc, WriteOffOption writeOffOption, bool isSo)
        {
            // Maps an existing collection onto the wizard's order or forecast entry type, the same
            // way GetSoOrFoData does.
            FormMetadata result = writeOffOption.WriteOffWizardMetadata;
            var entryCollection = result.BusinessInfo.GetEntryEntity(isSo ? "FSoEntity" : "FFoEntity");
            var entityCollection = new DynamicObjectCollection(entryCollection.DynamicObjectType);
            var operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", result);
            entityCollection.FromDataSource(dc, true, null, null, operateOption);
            AppServiceContext.DBService.LoadReferenceObject(ctx, entityCollection.ToArray(), entryCollection.DynamicObjectType, false);
            return entityCollection.ToList();
        }

        /// <summary>
        /// 组装返回前端的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstResultData"></param>
        /// <param name="writeOffOption"></param>
        /// <returns></returns>
        private List<WriteOffWizardView.EntityResult> ChangeDataForSendBack(Context ctx, List<WriteOffResultView> lstResultData, WriteOffOption writeOffOption)
        {
            // The wizard view only hosts the EntityResultList rows that are returned.
            var writeOffWizardView = new WriteOffWizardView(new DynamicObject(writeOffOption.WriteOffWizardMetadata.BusinessInfo.GetDynamicObjectType()));
            // Returns null rather than an empty list when there are no results.
            if (lstResultData == null || lstResultData.Count < 1)
            {
                return null;
            }

            // Copies each result row in order, so the display order follows the insertions made
            // during the run.
            foreach (var itemResult in lstResultData)
            {
                var wizardResult = writeOffWizardView.EntityResultList.AddNew();
                wizardResult.SoNoR = itemResult.SoNo;
                wizardResult.SoEntrySeqR = itemResult.SoEntrySeq;
                wizardResult.CustIdR_Id = itemResult.CustId_Id;
                wizardResult.FoNoR = itemResult.FoNo;
                wizardResult.FoEntrySeqR = itemResult.FoEntrySeq;
                wizardResult.MaterialIdR_Id = itemResult.MaterialId_Id;
                wizardResult.SoDocumentStatusR = itemResult.SoDocumentStatus;
                wizardResult.BaseUnitIdR_Id = itemResult.BaseUnitId_Id;
                wizardResult.WriteOffQtyR = itemResult.WriteOffQty;
                wizardResult.UnWriteOffSoQtyR = itemResult.UnWriteOffSoQty;
                wizardResult.UnWriteOffFoQtyR = itemResult.UnWriteOffQty;
                wizardResult.ExcuteQtyR = itemResult.ExcuteQty;
                wizardResult.DemandDateR = itemResult.DemandDate;
                wizardResult.DeliCommitQtyR = itemResult.DeliCommitQty;
            }

            var etyCollection = writeOffOption.WriteOffWizardMetadata.BusinessInfo.GetEntryEntity("FEntityResult");
            // Loads the referenced objects for the customer, material and unit ids so those fields
            // display.
            AppServiceContext.DBService.LoadReferenceObject(ctx, writeOffWizardView.EntityResultList.Select(c => (DynamicObject)c).ToArray(), etyCollection.DynamicObjectType, false);
            return writeOffWizardView.EntityResultList.ToList();
        }


    }
}
