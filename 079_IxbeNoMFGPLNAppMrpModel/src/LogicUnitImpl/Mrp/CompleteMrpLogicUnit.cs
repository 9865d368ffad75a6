/*
 * Finishes an MRP run after the calculation has written its plan orders, requirement orders,
 * reserve links and working tables. It removes stale reserve links, marks the compute bill
 * successful, and closes generated orders that the run's options exclude. It then converts base
 * quantities back into order units, updates MRP flags on source documents, copies the working
 * tables to backup tables and clears caches. OnExecuteLogicUnit fixes the order of these steps,
 * and AfterExecuteLogicUnit then logs the generated order counts. The shared MrpGlobalDataContext
 * supplies the compute id, bill number, option switches and working table names, and holds the
 * iGeneratePLCount/iGenerateROCount counters that the order-closing steps lower before they are
 * logged.
 */
#region Using directives
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
#endregion Using directives

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    [MrpProgressItem("P0001", "10")]
    public class CompleteMrpLogicUnit : AbstractMrpLogicUnit
    {
        #region  表名

        /// <summary>
        /// Header table of reserve links. These table-name properties are virtual, so a subclass
        /// can substitute another table in every statement here that reads the name through them; a
        /// few statements spell t_pln_reservelinkentry and base data tables literally and are not
        /// affected by an override.
        /// </summary>
        public virtual string TABLE_PLN_RESERVELINK { get; } = "T_PLN_RESERVELINK";

        /// <summary>
        /// Entry table of reserve links, joined to the header on FID; the statements here read its
        /// FBASEQTY, FLOT, FLOT_TEXT, FLINKTYPE, supply references and FGENERATEID.
        /// </summary>
        public virtual string TABLE_PLN_RESERVELINKENTRY { get; } = "T_PLN_RESERVELINKENTRY";

        /// <summary>
        /// Plan orders: the order-closing steps select rows here by FCOMPUTERNO matched to the
        /// run's BillNo, while unit conversion selects them by fcomputeid matched to the run's
        /// ComputeId.
        /// </summary>
        public virtual string TABLE_PLN_PLANORDER { get; } = "T_PLN_PLANORDER";

        public virtual string TABLE_PLN_PLBOMENTRY { get; } = "T_PLN_PLBOMENTRY";

        /// <summary>
        /// Requirement orders, handled by the same closing and conversion steps as plan orders,
        /// with FISCLOSED instead of FRELEASESTATUS as the status column.
        /// </summary>
        public virtual string TABLE_PLN_REQUIREMENTORDER { get; } = "T_PLN_REQUIREMENTORDER";

        #endregion

        #region IMrpLogicUnit Members

        /// <summary>
        /// Localized text shown for this unit: submitting MRP result data and releasing resources.
        /// </summary>
        public override string Description
        {
            get
            {
                return ResManager.LoadKDString("本逻辑主要实现MRP结果数据的提交以及资源释放的工作!", "015095000002999", SubSystemType.MFG);
            }
        }

        /// <summary>
        /// Runs after OnExecuteLogicUnit, so the counts it logs already exclude orders closed by
        /// RunPurchasePlanOnly, UpdateProductLineInfo and RunPlanIdentOnly; the base call comes
        /// last.
        /// </summary>
        protected override void AfterExecuteLogicUnit()
        {
            // The last argument marks the entry as positive only when at least one plan order
            // remains; e.g. 10 generated and 10 closed logs 0 with false.
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("本次计算共生成计划订单{0}张。", "015095000003013", SubSystemType.MFG), MrpGlobalDataContext.iGeneratePLCount), Enu_MrpLogClass.MatchingResult,
                                    Enu_MrpLogDetailClass.Generate_PlanOrder,
                                    MrpGlobalDataContext.iGeneratePLCount > 0);
            // Same pattern for inter-organisation requirement orders, using the requirement order
            // counter.
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("本次计算共产生组织间需求单{0}张", "015095000003404", SubSystemType.MFG), MrpGlobalDataContext.iGenerateROCount), Enu_MrpLogClass.GenerateOrder,
                        Enu_MrpLogDetailClass.Generate_InterOrgReqOrder,
                        MrpGlobalDataContext.iGenerateROCount > 0);
            base.AfterExecuteLogicUnit();
        }
        /// <summary>
        /// The order of calls matters. Reserve-link cleanup runs before the link header updates.
        /// Order closing runs before unit conversion, and conversion loads orders by compute id
        /// without a status filter, so closed orders are converted too. The forecast and sales
        /// order updates share one transaction scope. Data processing runs before MrpLogInfoBak, so
        /// deleted rows are not copied. ReleaseResource comes last because it disposes the
        /// sub-strategy provider and clears caches.
        /// </summary>
        protected override void OnExecuteLogicUnit()
        {


            #region  删除无用的手工预留数据  =>  CompleteMrpLogicUnit.DeleteUnUseManaualReserveLinkData  20140904
            // Runs first among the reserve-link steps, so DeleteNoQtyReserveLinkData and
            // UpdateReserveLinkInfo only meet links that survive this cleanup.
            DeleteUnUseManaualReserveLinkData();
            #endregion
            #region 删除无数量的预留关系数据
            // Removes zero-quantity link entries for this run's materials before the header-level
            // link updates further down.
            DeleteNoQtyReserveLinkData();
            #endregion
            #region  更新MRP主表其他数据  =>  CompleteMrpLogicUnit.UpdateMrpModelDataInfo
            // Status and table-id updates run as their own batch, outside the transaction scope
            // used further down.
            UpdateMrpModelDataInfo();
            #endregion
            #region 只采购计划流程  => CompleteMrpLogicUnit.RunPurchasePlanOnly 20140901
            // Each of the next three steps closes a different subset of this run's orders and
            // lowers the generated counts. UpdateProductLineInfo returns at once when
            // purchase-plan-only is on, so it and RunPurchasePlanOnly never both act in one run.
            RunPurchasePlanOnly();
            #endregion
            UpdateProductLineInfo();
            // Runs after the other two closing steps; its plan order query only takes release
            // status '0', so plan orders they already closed are not picked up again.
            RunPlanIdentOnly();
            #region  计量单位转换  =>  CompleteMrpLogicUnit.ConvertPlanOrderUnitQty
            // Loads this run's plan orders by compute id with their co-product and BOM rows and
            // rewrites unit quantities from base quantities.
            ConvertPlanOrderUnitQty();
            #endregion

            #region  计量单位转换  =>  CompleteMrpLogicUnit.ConvertRequirementOrderUnitQty
            // Requirement orders are converted separately, with their own sub business info and
            // quantity fields.
            ConvertRequirementOrderUnitQty();
            #endregion
            #region  更新预留关系 => CompleteMrpLogicUnit.UpdateReserveLinkInfo  20140904
            // Stamps the form id on this run's links and, when reserving is disabled, changes
            // their reserve type.
            UpdateReserveLinkInfo();
            #endregion

            #region 更新批号表体文本字段 =>  CompleteMrpLogicUnit.UpdateReserveLotTextInfo
            /*MRP计算明细清理时由于批号表没有数据、
             * 导致批号表体文本没有赋值、为了在这里赋值写了下面的sql */
            UpdateReserveLotTextInfo();
            #endregion

            #region 开启事物  NOLOCK
            // Complete is reached only after both updates return, so an exception in either one
            // skips it and leaves the scope uncompleted.
            using (var _trans = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                /*
                 *检查:为保证update Forecast的WriteOffQty一定需要再计算结果入库完成后再更新
                 */

                #region  更新预测单的已核销数量  =>  CompleteMrpLogicUnit.UpdateForecastBillWriteOffQty
                UpdateForecastBillWriteOffQty();
                #endregion

                #region  更新销售订单的锁定标志和需求是否MRP标志  =>  CompleteMrpLogicUnit.UpdateSoLockOrManualReserveFlagAndQty
                UpdateSoLockOrManualReserveFlagAndQty();
                #endregion
                _trans.Complete();
            }
            #endregion

            #region  计量单位转换  =>  CompleteMrpLogicUnit.ConvertSoAndPoUnitQty
            // Converts sales order demand rows and purchase supply rows in the working tables; it
            // runs outside the transaction scope above.
            ConvertSoAndPoUnitQty();
            #endregion

            #region 更新数据到主数据备份前处理  =>  CompleteMrpLogicUnit.ProcessMrpDataBeforeBackup  20140904
            // Deletes, trims and flags working-table rows before MrpLogInfoBak copies those
            // tables.
            ProcessMrpDataBeforeBackup();
            #endregion

            #region  计算过程信息保存  =>  CompleteMrpLogicUnit.MrpLogInfoBak
            // Copies the working tables of this run into the backup tables after all edits above.
            MrpLogInfoBak();
            #endregion

            #region  资源释放  =>  CompleteMrpLogicUnit.ReleaseResource  20140904
            // Last step: disposes sub strategies, clears data caches and drops BOM expansion
            // results.
            ReleaseResource();
            #endregion

        }

        #endregion

        #region  删除无用的手工预留数据  =>  CompleteMrpLogicUnit.DeleteUnUseManaualReserveLinkData  20140904

        /// <summary>
        /// Collects reserve link ids with two queries into one set and deletes them in one call.
        /// The first query finds links for materials of this run whose FSRCINTERID and
        /// fdemandinterid both equal the bound value. The second finds links tied to a demand row
        /// of this run through the source form, inter id and entry id, but written under a
        /// different compute id.
        /// </summary>
        protected virtual void DeleteUnUseManaualReserveLinkData()
        {
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder strSql = new StringBuilder();
            // The bound value is chosen by database type and the same value is used for every
            // parameter in both queries.
            string interID = Context.DatabaseType == DatabaseType.Oracle ? "" : " ";
            sqlParams.Add(new SqlParam("@FSRCINTERID", KDDbType.String, interID));
            sqlParams.Add(new SqlParam("@fdemandinterid", KDDbType.String, interID));
           
            strSql.AppendFormat("select FID from {0} ", TABLE_PLN_RESERVELINK);
            /*若需求物料不存在则把已生成预留关系删除,此处的代码是为了处理电脑A当前可对应的
             *需求已经被电脑B消耗掉的情况,此时A就提示预留过剩的情况,下面需要检查预留关系的需求物料是否在MRP计算表中存在
             *若不存在则说明这条预留关系不可用了要清理掉 20240229
             * **/

            strSql.AppendFormat(" where exists(select 1 from {0} t1",MrpGlobalDataContext.T_MRP_MATERIALDATA).AppendLine();
            // Correlates the link's material with this run's material data table, so links for
            // materials outside the run are never selected.
            strSql.AppendFormat(" where t1.fmaterialid = {0}.fmaterialid ",TABLE_PLN_RESERVELINK);
            strSql.AppendFormat(" and {0}.FSRCINTERID=@FSRCINTERID  ", TABLE_PLN_RESERVELINK);
            strSql.AppendFormat(" and {0}.fdemandinterid =@fdemandinterid)", TABLE_PLN_RESERVELINK);

            // A set collects ids from both queries, so a link found by both is deleted once.
            HashSet<long> pkIds = new HashSet<long>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString(), sqlParams))              
            {
                while (reader.Read())
                {
                    long fid = Convert.ToInt64(reader[0]);
                    if (!pkIds.Contains(fid))
                    {
                        pkIds.Add(fid);
                    }
                }
            }
            /*而此处是为了处理下面这种情况:
             A是手动预留关联了某张采购订单,
            随后MRP运算取消了A与采购订单的关联而自己生成了计划订单
            则在下一次计算之前此时保存的MRP计算结果还是
            要删除手动预留关联的采购订单是已经不可用了因此要删除关系
            这种情况
             * */
            strSql.Clear();
            sqlParams.Clear();
            sqlParams.Add(new SqlParam("@fdemandinterid", KDDbType.String, interID));
            // Joins links to this run's demand rows where the link's source form, inter id and
            // entry id equal the demand's relation form, inter id and entry id.
            strSql.AppendFormat("SELECT A.FID,A.FCOMPUTEID FROM {0} A INNER JOIN {1} B ", TABLE_PLN_RESERVELINK, MrpGlobalDataContext.T_MRP_DEMANDDATA);
            strSql.AppendLine(@"  ON A.FSRCFORMID=B.FRELATIONFORMID AND A.FSRCINTERID =B.FRELATIONINTERID AND A.FSRCENTRYID=B.FRELATIONENTRYID AND A.FDEMANDINTERID=@fdemandinterid");

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString(), sqlParams))
            {
                while (reader.Read())
                {
                    long fid = Convert.ToInt64(reader[0]);
                    string computeId = Convert.ToString(reader[1]);
                    // A link whose FCOMPUTEID equals the current ComputeId (compared
                    // case-insensitively) was written by this run and is kept; any other compute
                    // id puts it in the delete set.
                    if (!StringUtils.EqualsIgnoreCase(MrpGlobalDataContext.ComputeId, computeId) && !pkIds.Contains(fid))
                    {
                        pkIds.Add(fid);
                    }
                }
            }
            // Deletion goes through the data manager with the MRP reserve link object type instead
            // of a plain DELETE; nothing is called when both queries found no rows.
            if (!ListUtils.IsEmpty(pkIds))
            {
                MFGDataManagerUtil.DeleteDataNoCache(this.Context, pkIds.ToArray(), MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType(), null);
            }
        }

        /// <summary>
        /// 删除预留数量为0的预留关系(手工预留产生的预留关系,
        /// 会把MRP已经扣掉物料的数量以为为0bug删掉)
        /// 20220221
        /// </summary>
        ///  
        /// <returns></returns>
        public virtual void DeleteNoQtyReserveLinkData()
        {

            StringBuilder strSqlDel = new StringBuilder();

            // Deletes only entry rows, not link headers, whose FBASEQTY is exactly 0 and whose
            // header material belongs to this run's material data; zero-quantity entries of other
            // materials stay.
            strSqlDel.AppendFormat("delete from {0} where fentryid in ( ", TABLE_PLN_RESERVELINKENTRY);
            strSqlDel.AppendFormat(" select t1.fentryid from {0} t0 ", TABLE_PLN_RESERVELINK);
            strSqlDel.AppendFormat(" left join {0} t1 on t0.fid=t1.fid ", TABLE_PLN_RESERVELINKENTRY);
            strSqlDel.AppendLine(" where t1.fbaseqty=0");

            strSqlDel.AppendFormat(" and exists(select 1 from {0} tmp", MrpGlobalDataContext.T_MRP_MATERIALDATA).AppendLine();
            strSqlDel.AppendLine(" where tmp.fmaterialid = t0.fmaterialid) ");
            strSqlDel.AppendLine(")");

            // Runs as a single statement with no parameters.
            AppServiceContext.DBService.Execute(base.Context, strSqlDel.ToString());

        }
        #endregion

        #region  更新MRP主表其他数据  =>  CompleteMrpLogicUnit.UpdateMrpModelDataInfo

        /// <summary>
        /// 更新MRP主表的一些信息，如：状态、拨补明细表及异常结果表的主表ID
        /// </summary>
        ///  
        /// <returns></returns>
        protected virtual void UpdateMrpModelDataInfo()
        {
            // Queues three parameterised statements and sends them in one ExecuteBatch call; the
            // same @fcomputeid parameter object is placed in all three parameter lists.
            List<KeyValuePair<string, List<SqlParam>>> lstData = new List<KeyValuePair<string, List<SqlParam>>>();
            List<SqlParam> lstSqlParam = new List<SqlParam>();
            SqlParam paramId = new SqlParam("@fcomputeid", KDDbType.String, this.MrpGlobalDataContext.ComputeId);
            // 更新主表结果状态
            lstSqlParam.Add(new SqlParam("@FStatus", KDDbType.String, Enu_MrpCalcBillStatus.KdSuccess.ToString("D")));
            lstSqlParam.Add(paramId);
            // FStatus receives KdSuccess formatted with "D", which gives the enum's numeric value
            // as a string rather than its name.
            lstData.Add(new KeyValuePair<string, List<SqlParam>>(
                string.Format(" update {0} set FStatus=@FStatus where fid=@fcomputeid ", MrpGlobalDataContext.T_MRP_COMPUTEBILL), lstSqlParam));


            // 更新拨补明细表中的主表ID与计算ID保持一致
            lstSqlParam = new List<SqlParam>();
            lstSqlParam.Add(paramId);
            // Sets FId to fcomputeid on this run's net-adjust rows, the same id written to fid of
            // the compute bill in the first statement, so these rows sit under that bill.
            lstData.Add(new KeyValuePair<string, List<SqlParam>>(
                string.Format("UPDATE {0} SET FId=fcomputeid WHERE fcomputeid = @fcomputeid", MrpGlobalDataContext.T_MRP_NetAdjustData), lstSqlParam));

            // 更新异常结果表中的主表ID与计算ID保持一致
            lstSqlParam = new List<SqlParam>();
            lstSqlParam.Add(paramId);
            // Same re-parenting for this run's exception rows.
            lstData.Add(new KeyValuePair<string, List<SqlParam>>(
                string.Format("UPDATE {0} SET FId=fcomputeid WHERE fcomputeid = @fcomputeid", MrpGlobalDataContext.T_MRP_EXCEPTIONDATA), lstSqlParam));

            AppServiceContext.DbUtils.ExecuteBatch(this.Context, lstData);

        }

        #endregion

        #region  只采购计划流程  => CompleteMrpLogicUnit.RunPurchasePlanOnly  20140901

        /// <summary>
        /// 只采购计划流程，计算结束后需要执行(RunPurchasePlanOnly)
        /// </summary>
        ///  
        /// <returns></returns>
        protected virtual void RunPurchasePlanOnly()
        {
            // Only the first OtherOptionList entry is read; First throws InvalidOperationException
            // if the list is empty.
            if (!MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().PurchasePlanOnly)
            {
                return;
            }

            DatabaseType databaseType = this.Context.DatabaseType;

            List<SqlParam> lstParam = new List<SqlParam>();
            // The parameter named @fcomputeid carries the run's BillNo, which is matched against
            // FCOMPUTERNO, not the ComputeId used by other steps.
            SqlParam paramComputeId = new SqlParam("@fcomputeid", KDDbType.String, this.MrpGlobalDataContext.BillNo);
            StringBuilder strSql = new StringBuilder();
            List<long> lstPlIds = new List<long>();
            List<long> lstRoIds = new List<long>();
            HashSet<long> lstReserveLinkId = new HashSet<long>();
            // First half of the query: plan orders of this run with release type '1', '2', '4' or
            // '5' that are still at release status '0'. The literal FFormId column tags each row,
            // so the reader can split the UNION ALL result.
            strSql.AppendFormat("select '{0}' AS FFormId,FID  from {1} where FCOMPUTERNO=@fcomputeid AND  FRELEASETYPE IN ('1','2','4','5') and FReleaseStatus='0' ", FormIdConst.PLN_PLANORDER, TABLE_PLN_PLANORDER);
            strSql.AppendLine("UNION ALL");
            strSql.AppendFormat("select '{0}' AS FFormId,t1.FID from {1} t1 ", FormIdConst.PLN_REQUIREMENTORDER, TABLE_PLN_REQUIREMENTORDER);

            // Second half: requirement orders of this run whose material's FERPCLSID is not '1';
            // this half has no status filter.
            strSql.AppendLine("inner join T_BD_MATERIALBASE t2 on t1.FMATERIALID=t2.FMATERIALID and t2.FERPCLSID<>'1'");
            strSql.AppendLine("where  t1.FCOMPUTERNO =@frcomputeid");
             
            // A new list replaces the one created above; both parameters carry the same BillNo
            // under different names, one for each half of the UNION.
            lstParam = new List<SqlParam>();
            lstParam.Add(paramComputeId);
            lstParam.Add(new SqlParam("@frcomputeid", KDDbType.String, this.MrpGlobalDataContext.BillNo));
             

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString(), lstParam))
            {
                while (reader.Read())
                {
                    string FormId = Convert.ToString(reader[0]);
                    long fid = Convert.ToInt32(reader[1]);
                    // Rows are split on the tag column; any row not tagged as a plan order goes to
                    // the requirement order list.
                    if (FormId.Equals(FormIdConst.PLN_PLANORDER))
                    {
                        lstPlIds.Add(fid);
                    }
                    else
                    {
                        lstRoIds.Add(fid);
                    }
                }
            }

            // When nothing matched, the context lists and the counters are left as they are.
            if (ListUtils.IsEmpty(lstPlIds) && ListUtils.IsEmpty(lstRoIds))
            {
                return;
            }

            #region 更新预留关系的供给内码和类型(NOLOCK)
            // Only appends the ids to BusDelPlIds and BusDelRoIds on the shared context; no SQL
            // runs in that call.
            UpdateReserveLinkByDelPl(lstPlIds, lstRoIds);
            #endregion

            #region  更新计划订单
            if (!ListUtils.IsEmpty(lstPlIds))
            {
                // Plan orders are closed by setting FRELEASESTATUS to '8'.
                UpdatePOROAutoClose(lstPlIds, TABLE_PLN_PLANORDER, "FRELEASESTATUS", "8");
            }
            #endregion

            #region  更新需求订单
            if (!ListUtils.IsEmpty(lstRoIds))
            {
                // Requirement orders are closed by setting FISCLOSED to 'D'.
                UpdatePOROAutoClose(lstRoIds, TABLE_PLN_REQUIREMENTORDER, "FISCLOSED", "D");
            }
            #endregion

            // Lowers the counters that AfterExecuteLogicUnit logs; e.g. 12 generated plan orders
            // with 5 closed here are logged as 7.
            this.MrpGlobalDataContext.iGeneratePLCount = this.MrpGlobalDataContext.iGeneratePLCount - lstPlIds.Count;
            this.MrpGlobalDataContext.iGenerateROCount = this.MrpGlobalDataContext.iGenerateROCount - lstRoIds.Count;
        }

        #endregion

        #region 更新计划标识只用
        /// <summary>
        /// Closes this run's orders whose supply material's plan identifier is not among those
        /// chosen in the first option entry's PlanIdent collection. It returns early when
        /// IsPlanIdent is off or no identifier is chosen.
        /// </summary>
        protected virtual void RunPlanIdentOnly()
        {
            if (!this.MrpGlobalDataContext.IsPlanIdent)
            {
                return;
            }
            DatabaseType databaseType = this.Context.DatabaseType;
            List<SqlParam> lstParam = new List<SqlParam>();
            StringBuilder strSql = new StringBuilder();

            SqlParam paramComputeId = new SqlParam("@fcomputeid", KDDbType.String, this.MrpGlobalDataContext.BillNo);

            List<String> lstPlanningIdentifierId = new List<string>();
            // PlanIdent is read from the option entry's data entity; each item's PlanIdent_Id
            // becomes one excluded value.
            DynamicObjectCollection c = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().DataEntity.GetDynamicValue<DynamicObjectCollection>("PlanIdent", null);
            foreach (DynamicObject item in c)
            {
                // Single quotes are doubled because these values are written into the SQL text
                // instead of being bound as parameters.
                lstPlanningIdentifierId.Add(item["PlanIdent_Id"].ToString().Replace("'", "''"));

            }
            if (ListUtils.IsEmpty(lstPlanningIdentifierId))
            {
                return;
            }
            // Two or more ids give a NOT IN list and one id gives <>; e.g. ids A and B yield AND
            // TMP.FPLANIDENT NOT IN('A','B'), and a lone A yields AND TMP.FPLANIDENT<>'A'.
            string strPlanIdent = lstPlanningIdentifierId.Count > 1 ? string.Format(" AND TMP.FPLANIDENT NOT IN('{0}') ", string.Join("','", lstPlanningIdentifierId)) : string.Format(" AND TMP.FPLANIDENT<>'{0}' ", lstPlanningIdentifierId.First());

            List<long> lstPlIds = new List<long>();
            List<long> lstRoIds = new List<long>();
            HashSet<long> lstReserveLinkId = new HashSet<long>();

            strSql.AppendFormat("select '{0}' AS FFormId,t1.FID  from {1} t1 ", FormIdConst.PLN_PLANORDER, TABLE_PLN_PLANORDER);

            // The inner join on T_BD_MATERIALPLAN carries the identifier condition, so only orders
            // whose supply material has a plan row with a different identifier are selected.
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIALPLAN TMP ON TMP.FMATERIALID=T1.FSUPPLYMATERIALID {0} ", strPlanIdent);
            // Only plan orders still at release status '0' are taken.
            strSql.AppendLine(" where t1.FCOMPUTERNO=@fcomputeid AND  t1.FReleaseStatus='0' ");
            strSql.AppendLine("UNION ALL");
            strSql.AppendFormat("select '{0}' AS FFormId,t1.FID from {1} t1 ", FormIdConst.PLN_REQUIREMENTORDER, TABLE_PLN_REQUIREMENTORDER);
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIALPLAN TMP ON TMP.FMATERIALID=T1.FSUPPLYMATERIALID {0} ", strPlanIdent);
            // Requirement orders are joined the same way but are not filtered by status.
            strSql.AppendLine("where t1.FCOMPUTERNO =@frcomputeid");

            lstParam = new List<SqlParam>();
            lstParam.Add(paramComputeId);
            lstParam.Add(new SqlParam("@frcomputeid", KDDbType.String, this.MrpGlobalDataContext.BillNo));


            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, 
                  strSql.ToString(), lstParam))
            {
                while (reader.Read())
                {
                    string FormId = Convert.ToString(reader[0]);
                    long fid = Convert.ToInt32(reader[1]);
                    if (FormId.Equals(FormIdConst.PLN_PLANORDER))
                    {
                        lstPlIds.Add(fid);
                    }
                    else
                    {
                        lstRoIds.Add(fid);
                    }
                }
            }

            if (ListUtils.IsEmpty(lstPlIds) && ListUtils.IsEmpty(lstRoIds))
            {
                return;
            }

            #region 更新预留关系的供给内码和类型(NOLOCK)
            // Same close-and-count sequence as RunPurchasePlanOnly: record the ids, set the
            // closing status, then lower the logged counters.
            UpdateReserveLinkByDelPl(lstPlIds, lstRoIds);
            #endregion

            #region  更新计划订单
            if (!ListUtils.IsEmpty(lstPlIds))
            {
                UpdatePOROAutoClose(lstPlIds, TABLE_PLN_PLANORDER, "FRELEASESTATUS", "8");
            }
            #endregion

            #region  更新需求订单
            if (!ListUtils.IsEmpty(lstRoIds))
            {
                UpdatePOROAutoClose(lstRoIds, TABLE_PLN_REQUIREMENTORDER, "FISCLOSED", "D");
            }
            #endregion

            // Counters drop by the number of ids found here, e.g. 7 remaining plan orders with 2
            // closed leaves 5.
            this.MrpGlobalDataContext.iGeneratePLCount = this.MrpGlobalDataContext.iGeneratePLCount - lstPlIds.Count;
            this.MrpGlobalDataContext.iGenerateROCount = this.MrpGlobalDataContext.iGenerateROCount - lstRoIds.Count;
        }
        #endregion
        #region 更新物料生产线上集配的信息
        /// <summary>
        /// 配送的物料计划订单不出
        /// </summary>
        protected virtual void UpdateProductLineInfo()
        {
            // Returns when purchase-plan-only is on, leaving that case to RunPurchasePlanOnly.
            if (MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().PurchasePlanOnly)
            {
                return;
            }
            DatabaseType databaseType = this.Context.DatabaseType;

            List<SqlParam> lstParam = new List<SqlParam>();
            SqlParam paramComputeId = new SqlParam("@fcomputeid", KDDbType.String, this.MrpGlobalDataContext.BillNo);
            StringBuilder strSql = new StringBuilder();
            List<long> lstPlIds = new List<long>();
            List<long> lstRoIds = new List<long>();
            HashSet<long> lstReserveLinkId = new HashSet<long>();
            strSql.AppendFormat("select '{0}' AS FFormId,t1.FID  from {1} t1 ", FormIdConst.PLN_PLANORDER, TABLE_PLN_PLANORDER);

            // Plan orders of this run at release status '0' whose material has FERPCLSID '13'.
            strSql.AppendLine("inner join T_BD_MATERIALBASE t2 on t1.FMATERIALID=t2.FMATERIALID and t2.FERPCLSID ='13'");
            strSql.AppendLine(" where t1.FCOMPUTERNO=@fcomputeid AND  t1.FReleaseStatus='0' ");
            strSql.AppendLine("UNION ALL");
            strSql.AppendFormat("select '{0}' AS FFormId,t1.FID from {1} t1 ", FormIdConst.PLN_REQUIREMENTORDER, TABLE_PLN_REQUIREMENTORDER);

            // Requirement orders of this run with the same material class, without a status
            // filter.
            strSql.AppendLine("inner join T_BD_MATERIALBASE t2 on t1.FMATERIALID=t2.FMATERIALID and t2.FERPCLSID ='13'");
            strSql.AppendLine("where  t1.FCOMPUTERNO =@frcomputeid");
            lstParam = new List<SqlParam>();
            lstParam.Add(paramComputeId);
            lstParam.Add(new SqlParam("@frcomputeid", KDDbType.String, this.MrpGlobalDataContext.BillNo));


            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString(), lstParam))
            {
                while (reader.Read())
                {
                    string FormId = Convert.ToString(reader[0]);
                    long fid = Convert.ToInt32(reader[1]);
                    if (FormId.Equals(FormIdConst.PLN_PLANORDER))
                    {
                        lstPlIds.Add(fid);
                    }
                    else
                    {
                        lstRoIds.Add(fid);
                    }
                }
            }
            if (ListUtils.IsEmpty(lstPlIds) && ListUtils.IsEmpty(lstRoIds))
            {
                return;
            }

            #region 更新预留关系的供给内码和类型(NOLOCK)
            // From here on the steps match the other closing methods: record the ids, close the
            // orders, lower the counters.
            UpdateReserveLinkByDelPl(lstPlIds, lstRoIds);
            #endregion

            #region  更新计划订单
            if (!ListUtils.IsEmpty(lstPlIds))
            {
                UpdatePOROAutoClose(lstPlIds, TABLE_PLN_PLANORDER, "FRELEASESTATUS", "8");
            }
            #endregion

            #region  更新需求订单
            if (!ListUtils.IsEmpty(lstRoIds))
            {
                UpdatePOROAutoClose(lstRoIds, TABLE_PLN_REQUIREMENTORDER, "FISCLOSED", "D");
            }
            #endregion

            this.MrpGlobalDataContext.iGeneratePLCount = this.MrpGlobalDataContext.iGeneratePLCount - lstPlIds.Count;
            this.MrpGlobalDataContext.iGenerateROCount = this.MrpGlobalDataContext.iGenerateROCount - lstRoIds.Count;
        }
        #endregion
        #region 更新计划订单和需求订单

        /// <summary>
        /// Sets fieldName to targetStatus on every row of tableName whose FID is in pkIds, in one
        /// MERGE. The ids are de-duplicated and passed as an integer table parameter. tableName,
        /// fieldName and targetStatus are written into the SQL text, and every caller here passes
        /// constant values.
        /// </summary>
        private void UpdatePOROAutoClose(List<long> pkIds, string tableName, string fieldName, string targetStatus)
        {
            if (ListUtils.IsEmpty(pkIds))
            {
                return;
            }
            long[] fids = pkIds.Distinct().ToArray();
            // GetSqlWithCardinality supplies the row source over @FID that the MERGE reads as
            // TT/U2, sized to the number of distinct ids.
            string lstFID = StringUtils.GetSqlWithCardinality(fids.Length, "@FID", 1, true);
            string sql = string.Format(@"
MERGE INTO {1} U1 USING (
 SELECT TT.FID FROM {0} TT ) U2 
ON (U2.FID=U1.FID)
WHEN MATCHED THEN UPDATE SET U1.{2}='{3}' ", lstFID, tableName, fieldName, targetStatus);


            SqlParam paramFid = new SqlParam("@FID", KDDbType.udt_inttable, fids);
            DBUtils.Execute(this.Context, sql, paramFid);
        }

        /// <summary>
        /// 需求订单和计划订单删除后对预留关系的处理公共逻辑
        /// </summary>
        /// <param name="lstPlId">计划订单内码</param>
        /// <param name="lstRoId">需求订单内码</param>
        private void UpdateReserveLinkByDelPl(List<long> lstPlId, List<long> lstRoId)
        {
            // Empty lists add nothing; ids are appended as given, without de-duplication against
            // what the context lists already hold.
            if (!ListUtils.IsEmpty(lstPlId))
            {
                this.MrpGlobalDataContext.BusDelPlIds.AddRange(lstPlId);
            }
            if (!ListUtils.IsEmpty(lstRoId))
            {
                this.MrpGlobalDataContext.BusDelRoIds.AddRange(lstRoId);
            }
        }
        #endregion

        #region 需求订单单位转换

        /// <summary>
        /// Reloads this run's requirement orders with only unit and quantity fields, turns base
        /// quantities into order-unit quantities, and saves them back. Each rate is found under the
        /// key "masterId_baseUnitId_unitId"; e.g. material master 1001 with base unit 10 and unit
        /// 20 gives 1001_10_20.
        /// </summary>
        protected void ConvertRequirementOrderUnitQty()
        {
            DynamicObject[] plData = GetSubBusinessRequirementOrderData();
            // The loader returns null rather than an empty array when the run produced no
            // requirement orders.
            if (ListUtils.IsEmpty(plData))
            {
                return;
            }

            //转换比例
            Dictionary<string, UnitConvert> convertRates = GetRequirementOrderUnitRate(plData);

            string strkey = "{0}_{1}_{2}";
            foreach (DynamicObject item in plData)
            {
                DynamicObject MaterialData = item.GetDynamicValue<DynamicObject>("MaterialId");
                long fmaterialid = MaterialData.GetDynamicValue<long>("msterID");
                string materialkey = string.Format(strkey, fmaterialid, item.GetDynamicValue<long>("BaseUnitId_Id"), item.GetDynamicValue<long>("UnitID_Id"));
                // The key uses the same format and fields as GetRequirementOrderUnitRate; if the
                // rate service returned no entry for it, the dictionary indexer throws
                // KeyNotFoundException.
                UnitConvert materiaConvertRate = convertRates[materialkey];
                // DemandQty, FirmQty and ReMainQty are all rewritten from their base counterparts,
                // and a missing base value is read as 0.
                item["DemandQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseDemandQty", 0));
                item["FirmQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseFirmQty", 0));
                item["ReMainQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("ReMainBaseQty", 0));
            }
            // All rows were loaded with one object type, so the first row's type serves for the
            // whole save.
            MrpModelUtil.SplitSaveData(Context, plData, plData.First().DynamicObjectType);
        }

        /// <summary>
        /// Builds a de-duplicated key list and fetches all rates in one service call; empty input
        /// returns an empty dictionary without calling the service.
        /// </summary>
        public Dictionary<string, UnitConvert> GetRequirementOrderUnitRate(IEnumerable<DynamicObject> lstPlData)
        {
            Dictionary<string, UnitConvert> convertRates = new Dictionary<string, UnitConvert>();

            if (ListUtils.IsEmpty(lstPlData))
            {
                return convertRates;
            }
            string strkey = "{0}_{1}_{2}";
            List<string> converts = new List<string>();
            foreach (DynamicObject item in lstPlData)
            {
                DynamicObject Materialdata = item.GetDynamicValue<DynamicObject>("MaterialId");
                long fmaterialId = Materialdata.GetDynamicValue<long>("msterID");
                string materialConvertKey = string.Format(strkey, fmaterialId, item.GetDynamicValue<long>("BaseUnitId_Id"), item.GetDynamicValue<long>("UnitID_Id"));
                if (!converts.Contains(materialConvertKey))
                {
                    converts.Add(materialConvertKey);
                }
            }
            convertRates = AppServiceContext.CommonService.GetUnitConvertRates(Context, converts);
            return convertRates;
        }

        /// <summary>
        /// Loads by ViewService the requirement orders whose fcomputeid equals this run's
        /// ComputeId, through a sub business info limited to the listed fields; any quantity
        /// converted above must be in this list.
        /// </summary>
        protected DynamicObject[] GetSubBusinessRequirementOrderData() //需求订单换算是用到的字段
        {
            List<string> lstFields = new List<string>();
            lstFields.Add("FMaterialId");
            lstFields.Add("FUnitId");
            lstFields.Add("FBaseUnitId");
            lstFields.Add("FBaseDemandQty");
            lstFields.Add("FBaseFirmQty");
            lstFields.Add("FReMainBaseQty");
            lstFields.Add("FDemandQty");
            lstFields.Add("FFirmQty");
            lstFields.Add("FReMainQty");
            BusinessInfo plSubInfo = this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetSubBusinessInfo(lstFields);
            //获取当前计算所有的需求订单内码
            string strSql = string.Format(@"  select fid from {0} where fcomputeid  =@fcomputeid", TABLE_PLN_REQUIREMENTORDER);
            List<SqlParam> lstParam = new List<SqlParam>() { new SqlParam("@fcomputeid", KDDbType.String, MrpGlobalDataContext.ComputeId) };
            List<object> lstPlId = new List<object>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql, lstParam))
            {
                while (reader.Read())
                {
                    lstPlId.Add(reader[0]);
                }
            }
            if (ListUtils.IsEmpty(lstPlId))
            {
                return null;
            }
            return AppServiceContext.ViewService.Load(Context, lstPlId.Distinct().ToArray(), plSubInfo.GetDynamicObjectType());
        }
        #endregion

        #region 计划订单的单位换算
        #region 单位换算

        /// <summary>
        /// Same approach as the requirement order conversion, extended to the PLCOBYENTRY
        /// co-product rows and PLBOMENTRY child rows, each converted with its own material and unit
        /// pair.
        /// </summary>
        protected void ConvertPlanOrderUnitQty()
        {
            // Returns null when no plan order carries this run's compute id, which ends the
            // method.
            DynamicObject[] plData = GetSubBusinessPlanOrderData();
            if (ListUtils.IsEmpty(plData))
            {
                return;
            }

            //转换比例
            Dictionary<string, UnitConvert> convertRates = GetPlanOrderUnitRate(plData);

            string strkey = "{0}_{1}_{2}";
            foreach (DynamicObject item in plData)
            {
                DynamicObject MaterialData = item.GetDynamicValue<DynamicObject>("MaterialId");
                long fmaterialid = MaterialData.GetDynamicValue<long>("msterID");
                string materialkey = string.Format(strkey, fmaterialid, item.GetDynamicValue<long>("BaseUnitId_Id"), item.GetDynamicValue<long>("UnitID_Id"));
                UnitConvert materiaConvertRate = convertRates[materialkey];
                item["DemandQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseDemandQty", 0));
                item["FirmQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseFirmQty", 0));
                item["OrderQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseOrderQty", 0));
                item["SugQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseSugQty", 0));
                //连副产品单位换算
                DynamicObjectCollection cobyEntries = item["PLCOBYENTRY"] as DynamicObjectCollection;
                foreach (DynamicObject subItem in cobyEntries)
                {
                    DynamicObject GrossMaterialData = subItem.GetDynamicValue<DynamicObject>("MaterialId");
                    long fmaterialidItem = GrossMaterialData.GetDynamicValue<long>("msterID");

                    // Co-product rows read the base unit as BaseUnitID_Id, while BOM rows use
                    // BaseUnitId_Id and UnitIDChild_Id; GetPlanOrderUnitRate builds keys from the
                    // same names, and any mismatch would make the lookup miss.
                    string materialkeyItem = string.Format(strkey, fmaterialidItem, subItem.GetDynamicValue<long>("BaseUnitID_Id"), subItem.GetDynamicValue<long>("UnitID_Id"));
                    UnitConvert cobyConvertRate = convertRates[materialkeyItem];

                    subItem["DemandQty"] = cobyConvertRate.ConvertQty(subItem.GetDynamicValue<decimal>("BaseDemandQty", 0));
                    subItem["FirmQty"] = cobyConvertRate.ConvertQty(subItem.GetDynamicValue<decimal>("BaseFirmQty", 0));
                    subItem["OrderQty"] = cobyConvertRate.ConvertQty(subItem.GetDynamicValue<decimal>("BaseOrderQty", 0));
                }//换算下阶
                DynamicObjectCollection bomEntries = item["PLBOMENTRY"] as DynamicObjectCollection;
                foreach (DynamicObject subItem in bomEntries)
                {
                    DynamicObject GrossMaterialData = subItem.GetDynamicValue<DynamicObject>("MaterialIdChild");
                    long fmaterialidItem = GrossMaterialData.GetDynamicValue<long>("msterID");

                    string materialkeyItem = string.Format(strkey, fmaterialidItem, subItem.GetDynamicValue<long>("BaseUnitId_Id"), subItem.GetDynamicValue<long>("UnitIDChild_Id"));
                    UnitConvert bomConvertRate = convertRates[materialkeyItem];

                    // STDQty, MustQty and NeedQty are converted with the child material's rate,
                    // not the parent's.
                    subItem["STDQty"] = bomConvertRate.ConvertQty(subItem.GetDynamicValue<decimal>("BaseStdQty", 0));
                    subItem["MustQty"] = bomConvertRate.ConvertQty(subItem.GetDynamicValue<decimal>("BaseMustQty", 0));
                    subItem["NeedQty"] = bomConvertRate.ConvertQty(subItem.GetDynamicValue<decimal>("BaseNeedQty", 0));
                }

            }
            // One save writes headers together with their co-product and BOM rows.
            MrpModelUtil.SplitSaveData(Context, plData, plData.First().DynamicObjectType);
        }

        /// <summary>
        /// Collects keys from header, co-product and BOM rows, so one GetUnitConvertRates call
        /// covers every lookup made in ConvertPlanOrderUnitQty.
        /// </summary>
        public Dictionary<string, UnitConvert> GetPlanOrderUnitRate(IEnumerable<DynamicObject> lstPlData)
        {
            Dictionary<string, UnitConvert> convertRates = new Dictionary<string, UnitConvert>();

            if (ListUtils.IsEmpty(lstPlData))
            {
                return convertRates;
            }
            string strkey = "{0}_{1}_{2}";
            List<string> converts = new List<string>();
            foreach (DynamicObject item in lstPlData)
            {
                DynamicObject Materialdata = item.GetDynamicValue<DynamicObject>("MaterialId");
                long fmaterialId = Materialdata.GetDynamicValue<long>("msterID");
                string materialConvertKey = string.Format(strkey, fmaterialId, item.GetDynamicValue<long>("BaseUnitId_Id"), item.GetDynamicValue<long>("UnitID_Id"));
                if (!converts.Contains(materialConvertKey))
                {
                    converts.Add(materialConvertKey);
                }
                DynamicObjectCollection cobyRows = item["PLCOBYENTRY"] as DynamicObjectCollection;
                foreach (DynamicObject subItem in cobyRows)
                {
                    DynamicObject Materialdata2 = subItem.GetDynamicValue<DynamicObject>("MaterialId");
                    long fmaterialId2 = Materialdata2.GetDynamicValue<long>("msterID");
                    string materialConvertKey2 = string.Format(strkey, fmaterialId2, subItem.GetDynamicValue<long>("BaseUnitID_Id"), subItem.GetDynamicValue<long>("UnitID_Id"));
                    if (!converts.Contains(materialConvertKey2))
                    {
                        converts.Add(materialConvertKey2);
                    }
                }
                DynamicObjectCollection bomRows = item["PLBOMENTRY"] as DynamicObjectCollection;
                foreach (DynamicObject subItem in bomRows)
                {
                    DynamicObject Materialdata2 = subItem.GetDynamicValue<DynamicObject>("MaterialIdChild");
                    long fmaterialId2 = Materialdata2.GetDynamicValue<long>("msterID");
                    string materialConvertKey2 = string.Format(strkey, fmaterialId2, subItem.GetDynamicValue<long>("BaseUnitId_Id"), subItem.GetDynamicValue<long>("UnitIDChild_Id"));
                    if (!converts.Contains(materialConvertKey2))
                    {
                        converts.Add(materialConvertKey2);
                    }
                }
            }
            convertRates = AppServiceContext.CommonService.GetUnitConvertRates(Context, converts);
            return convertRates;
        }
        #endregion

        /// <summary>
        /// The field list spans three levels: header fields, the Coby-suffixed co-product fields
        /// and the Child/BOM fields. The loaded objects expose only these fields, so the conversion
        /// above may read and write nothing else.
        /// </summary>
        protected DynamicObject[] GetSubBusinessPlanOrderData()
        {
            List<string> lstFields = new List<string>();
            lstFields.Add("FMaterialId");
            lstFields.Add("FUnitId");
            lstFields.Add("FBaseUnitId");
            lstFields.Add("FBaseDemandQty");
            lstFields.Add("FBaseFirmQty");
            lstFields.Add("FBaseOrderQty");
            lstFields.Add("FBaseSugQty");
            lstFields.Add("FDemandQty");
            lstFields.Add("FFirmQty");
            lstFields.Add("FOrderQty");
            lstFields.Add("FSugQty");
            lstFields.Add("FMaterialIdCoby");
            lstFields.Add("FUnitIDCoby");
            lstFields.Add("FBaseUnitIDCoby");
            lstFields.Add("FBaseDemandQtyCoby");
            lstFields.Add("FBaseFirmQtyCoby");
            lstFields.Add("FBaseOrderQtyCoby");
            lstFields.Add("FDemandQtyCoby");
            lstFields.Add("FFirmQtyCoby");
            lstFields.Add("FOrderQtyCoby");

            lstFields.Add("FMaterialIdChild");
            lstFields.Add("FUnitIDChild");
            lstFields.Add("FBaseUnitIdChild");
            lstFields.Add("FSTDQty");
            lstFields.Add("FMustQty");
            lstFields.Add("FNeedQty");
            lstFields.Add("FBaseStdQty");
            lstFields.Add("FBaseMustQty1");
            lstFields.Add("FBaseNeedQty");

            BusinessInfo plSubInfo = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetSubBusinessInfo(lstFields);
            //获取当前计算所有的计划订单内码
            string strSql = string.Format(@" select fid from {0} where fcomputeid =@fcomputeid", TABLE_PLN_PLANORDER);
            // Plan orders are matched by fcomputeid with this run's ComputeId; their release
            // status does not matter here.
            List<SqlParam> lstParam = new List<SqlParam>() { new SqlParam("@fcomputeid", KDDbType.String, MrpGlobalDataContext.ComputeId) };
            List<object> lstPlId = new List<object>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql, lstParam))
            {
                while (reader.Read())
                {
                    lstPlId.Add(reader[0]);
                }
            }
            if (ListUtils.IsEmpty(lstPlId))
            {
                return null;
            }
            return AppServiceContext.ViewService.Load(Context, lstPlId.Distinct().ToArray(), plSubInfo.GetDynamicObjectType());
        }
        #endregion

        #region 销售订单及采购单据的单位换算  =>  CompleteMrpLogicUnit.ConvertSoAndPoUnitQty

        /// <summary>
        /// 对单位与基本单位不同的销售订单需求及采购申请/采购订单供给，按基本数量换算单位数量
        /// </summary>
        protected void ConvertSoAndPoUnitQty()
        {
            // One UNION ALL returns demand entry ids in the first column with 'D' in the second,
            // and supply entry ids in the second column with 'S' in the first; the reader sorts
            // each row by these markers.
            StringBuilder strSql = new StringBuilder();
            // Only sales order demand rows whose unit differs from the base unit are taken; rows
            // with equal units keep their quantities.
            strSql.AppendFormat(" select FENTRYID  AS DEMANDENTRYID,'D' AS SUPPLYENTRYID from {0}  where FRELATIONFORMID='{1}' AND FUNITID <> FBASEUNITID ", MrpGlobalDataContext.T_MRP_DEMANDDATA, "SAL_SaleOrder");
            strSql.AppendLine(" UNION ALL ");
            // Supply rows from purchase requisitions and purchase orders, with the same unit test.
            strSql.AppendFormat(" select 'S' AS DEMANDENTRYID, FENTRYID AS SUPPLYENTRYID  from {0}  where FRELATIONFORMID IN ('{1}','{2}') AND FUNITID <> FBASEUNITID", MrpGlobalDataContext.T_MRP_SUPPLYDATA, "PUR_Requisition", "PUR_PurchaseOrder");
            List<object> lstDemandEntryId = new List<object>();
            List<object> lstSupplyEntryId = new List<object>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
            {
                while (reader.Read())
                {
                    string demandEntryId = Convert.ToString(reader[0]);
                    string supplyEntryId = Convert.ToString(reader[1]);
                    // Marker comparisons ignore case; a demand row adds its first column, a supply
                    // row its second.
                    if (StringUtils.EqualsIgnoreCase(supplyEntryId, "D"))
                    {
                        lstDemandEntryId.Add(demandEntryId);
                    }
                    if (StringUtils.EqualsIgnoreCase(demandEntryId, "S"))
                    {
                        lstSupplyEntryId.Add(supplyEntryId);
                    }
                }
            }
            if (ListUtils.IsEmpty(lstDemandEntryId) && ListUtils.IsEmpty(lstSupplyEntryId))
            {
                return;
            }

            DynamicObject[] demandData = null;
            DynamicObject[] supplyData = null;
            Dictionary<string, UnitConvert> convertRates = new Dictionary<string, UnitConvert>();
            string strkey = "{0}_{1}_{2}";
            List<string> converts = new List<string>();
            // Demand and supply rows are loaded as MRP calc entry objects and their keys merged
            // into one list, so a single rate call serves both.
            if (!ListUtils.IsEmpty(lstDemandEntryId))
            {
                EntryEntity demandEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FDemandEntity");
                demandData = AppServiceContext.ViewService.Load(Context, lstDemandEntryId.Distinct().ToArray(), demandEntity.DynamicObjectType);
                foreach (DynamicObject item in demandData)
                {
                    DynamicObject MaterialData = item.GetDynamicValue<DynamicObject>("MaterialId");
                    long fmaterialId = MaterialData.GetDynamicValue<long>("msterID");
                    string materialConvertKey = string.Format(strkey, fmaterialId, item.GetDynamicValue<long>("BaseUnitID_Id"), item.GetDynamicValue<long>("UnitId_Id"));
                    if (!converts.Contains(materialConvertKey))
                    {
                        converts.Add(materialConvertKey);
                    }
                }
            }
            if (!ListUtils.IsEmpty(lstSupplyEntryId))
            {
                EntryEntity supplyEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
                supplyData = AppServiceContext.ViewService.Load(Context, lstSupplyEntryId.Distinct().ToArray(), supplyEntity.DynamicObjectType);
                foreach (DynamicObject item in supplyData)
                {
                    DynamicObject MaterialData = item.GetDynamicValue<DynamicObject>("MaterialId");
                    long fmaterialId = MaterialData.GetDynamicValue<long>("msterID");
                    string materialConvertKey = string.Format(strkey, fmaterialId, item.GetDynamicValue<long>("BaseUnitID_Id"), item.GetDynamicValue<long>("UnitId_Id"));
                    if (!converts.Contains(materialConvertKey))
                    {
                        converts.Add(materialConvertKey);
                    }
                }
            }
            convertRates = AppServiceContext.CommonService.GetUnitConvertRates(Context, converts);
            if (!ListUtils.IsEmpty(demandData))
            {
                foreach (DynamicObject item in demandData)
                {
                    DynamicObject MaterialData = item.GetDynamicValue<DynamicObject>("MaterialId");
                    long fmaterialId = MaterialData.GetDynamicValue<long>("msterID");
                    string materialkey = string.Format(strkey, fmaterialId, item.GetDynamicValue<long>("BaseUnitID_Id"), item.GetDynamicValue<long>("UnitId_Id"));
                    UnitConvert materiaConvertRate = convertRates[materialkey];
                    // ExecQty comes from BaseExecQty; GrossQty, Qty and OrderQty all get the same
                    // converted BaseGrossQty through the chained assignment.
                    item["ExecQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseExecQty", 0));
                    item["GrossQty"] = item["Qty"] = item["OrderQty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseGrossQty", 0));
                }
                // Demand rows are saved only when some were loaded; supply rows follow the same
                // rule below.
                MrpModelUtil.SplitSaveData(Context, demandData, demandData.First().DynamicObjectType);
            }
            if (!ListUtils.IsEmpty(supplyData))
            {
                foreach (DynamicObject item in supplyData)
                {
                    DynamicObject MaterialData = item.GetDynamicValue<DynamicObject>("MaterialId");
                    long fmaterialId = MaterialData.GetDynamicValue<long>("msterID");
                    string materialkey = string.Format(strkey, fmaterialId, item.GetDynamicValue<long>("BaseUnitID_Id"), item.GetDynamicValue<long>("UnitId_Id"));
                    UnitConvert materiaConvertRate = convertRates[materialkey];
                    // TotalQty and Qty both take the converted BaseQty.
                    item["TotalQty"] = item["Qty"] = materiaConvertRate.ConvertQty(item.GetDynamicValue<decimal>("BaseQty", 0));
                }
                MrpModelUtil.SplitSaveData(Context, supplyData, supplyData.First().DynamicObjectType);
            }
        }

        #endregion

        #region  更新预留关系  =>  CompleteMrpLogicUnit.UpdateReserveLinkInfo  20140904

        /// <summary>
        /// Batches one or two updates on the links written by this run, i.e. those whose
        /// FGENERATEID equals ComputeId.
        /// </summary>
        protected virtual void UpdateReserveLinkInfo()
        {
            List<KeyValuePair<string, List<SqlParam>>> lstData = new List<KeyValuePair<string, List<SqlParam>>>();
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> lstParam = new List<SqlParam>();
            SqlParam paramComputeId = new SqlParam("@fcomputeid", KDDbType.String, this.MrpGlobalDataContext.ComputeId);
            // 设置预留关系表单标识
            lstParam.Add(new SqlParam("@FFormId", KDDbType.String, "PLN_RESERVELINK"));
            lstParam.Add(paramComputeId);
            // Stamps FFormId 'PLN_RESERVELINK' on every link of this run.
            strSql.AppendFormat("update {0} set FFormId=@FFormId where FGENERATEID=@fcomputeid ", TABLE_PLN_RESERVELINK);
            lstData.Add(new KeyValuePair<string, List<SqlParam>>(strSql.ToString(), lstParam));

            // 如果没有开启预留功能则不需要产生预留关系(关系表写入&计算明细需求表判断物料是否需要预留)
            #region 设置预留模式=2(没有预留,即如果预留模式等于3,需求关系被损耗掉那么改变其等于2)
            if (!MrpGlobalDataContext.EnabledReserve)
            {
                strSql.Clear();
                lstParam = new List<SqlParam>(); lstParam.Add(paramComputeId);

                // With reserving disabled, links of this run get reserve type '2' unless one of
                // their entries has FLINKTYPE '4'; such links keep their type.
                strSql.AppendFormat(" update {0} set freservetype='2' where FGENERATEID=@fcomputeid " +
                " AND NOT EXISTS( SELECT 1 FROM t_pln_reservelinkentry t0 " +
                "  WHERE t0.FID = {0}.FID AND t0.FLINKTYPE='4') ",
                TABLE_PLN_RESERVELINK);

                lstData.Add(new KeyValuePair<string, List<SqlParam>>(strSql.ToString(), lstParam));
            }
            #endregion
            // With reserving enabled only the form id update is sent.
            AppServiceContext.DbUtils.ExecuteBatch(this.Context, lstData);
        }

        #endregion

        #region  更新锁单表及MRP状态  =>  CompleteMrpLogicUnit.UpdateSoLockOrManualReserveFlagAndQty

        /// <summary>
        /// Gathers, per demand form, the ids of documents referenced by this run's reserve links
        /// and passes each non-empty list, de-duplicated, to the matching IsMrp update. Sales
        /// orders also get their lock and manual-reserve flags and quantities updated.
        /// </summary>
        protected virtual void UpdateSoLockOrManualReserveFlagAndQty()
        {
            #region 获取需求引用明细
            List<long> lstSoId = new List<long>();
            List<long> lstFcId = new List<long>();
            List<long> lstRoId = new List<long>();
            List<long> lstPlId = new List<long>();
            List<long> lstPbId = new List<long>();
            List<long> lstSubPbId = new List<long>();

            // Sales order entries that the calculation released for unlock are included even when
            // no link of this run refers to them.
            lstSoId.AddRange(MrpGlobalDataContext.LstSalEntryIdForUnLock); //释放的产品销售订单
            // Six demand forms are read; rows of any other form are filtered out in SQL.
            string strSql = string.Format(@"SELECT FDEMANDENTRYID,FDEMANDINTERID,FDEMANDFORMID,FPARENTENTRYID FROM {0} WHERE FGENERATEID = @FComputeId 
AND FDEMANDFORMID IN('{1}','{2}','{3}','{4}','{5}','{6}') ", TABLE_PLN_RESERVELINK, FormIdConst.SAL_SaleOrder, FormIdConst.PLN_FORECAST, FormIdConst.PLN_REQUIREMENTORDER, FormIdConst.PLN_PLANORDER, FormIdConst.PRD_PPBOM, FormIdConst.SUB_PPBOM);
            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@FComputeId", KDDbType.AnsiString, MrpGlobalDataContext.ComputeId));
            long demandEntryId = 0;
            string strFormId = string.Empty;
            using (IDataReader read = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql, lstParam))
            {
                while (read.Read())
                {
                    strFormId = Convert.ToString(read[2]);
                    // The id column depends on the form: sales orders and forecasts use
                    // FDEMANDENTRYID, requirement and plan orders FDEMANDINTERID, and the two
                    // PPBOM forms FPARENTENTRYID.
                    switch (strFormId)
                    {
                        case FormIdConst.SAL_SaleOrder:
                            {
                                //此处需要注意的是，因为更新互锁标记的单据类型和需求表主键不统一？
                                strFormId = Convert.ToString(read[0]);
                                // A value that does not parse as long is skipped; continue here
                                // moves to the next reader row, not out of the switch.
                                if (!long.TryParse(strFormId, out demandEntryId))
                                {
                                    continue;
                                }
                                lstSoId.Add(demandEntryId);
                                break;
                            }
                        case FormIdConst.PLN_FORECAST:
                            {
                                strFormId = Convert.ToString(read[0]);
                                if (!long.TryParse(strFormId, out demandEntryId))
                                {
                                    continue;
                                }
                                lstFcId.Add(demandEntryId);
                                break;
                            }
                        case FormIdConst.PLN_REQUIREMENTORDER:
                            {
                                //此处需要注意的是，因为更新互锁标记的单据类型和需求表主键不统一？
                                strFormId = Convert.ToString(read[1]);
                                if (!long.TryParse(strFormId, out demandEntryId))
                                {
                                    continue;
                                }
                                lstRoId.Add(demandEntryId);
                                break;
                            }
                        case FormIdConst.PLN_PLANORDER:
                            {
                                //此处需要注意的是，因为更新互锁标记的单据类型和需求表主键不统一？
                                strFormId = Convert.ToString(read[1]);
                                if (!long.TryParse(strFormId, out demandEntryId))
                                {
                                    continue;
                                }
                                lstPlId.Add(demandEntryId);
                                break;
                            }
                        case FormIdConst.PRD_PPBOM:
                            {
                                //此处需要注意的是，因为更新互锁标记的单据类型和需求表主键不统一？
                                strFormId = Convert.ToString(read[3]);
                                if (!long.TryParse(strFormId, out demandEntryId))
                                {
                                    continue;
                                }
                                lstPbId.Add(demandEntryId);
                                break;
                            }
                        case FormIdConst.SUB_PPBOM:
                            {
                                //此处需要注意的是，因为更新互锁标记的单据类型和需求表主键不统一？
                                strFormId = Convert.ToString(read[3]);
                                if (!long.TryParse(strFormId, out demandEntryId))
                                {
                                    continue;
                                }
                                lstSubPbId.Add(demandEntryId);
                                break;
                            }
                    }
                }
            }
            #endregion

            // One service instance handles every form below.
            IOrderUpdateIsMrpService _ordUpdateIsMrpService = AppServiceContext.GetService<IOrderUpdateIsMrpService>();
            
            if (!ListUtils.IsEmpty(lstSoId))
            {
                lstSoId = lstSoId.Distinct().ToList();
                // Sales orders get two calls with the same distinct list: the lock/manual-reserve
                // flag and quantity update, then the IsMrp update.
                ExtendServiceProvider.GetService<IReserveLinkQueryService>().UpdateSoLockOrManualReserveFlagAndQty(Context, lstSoId);
                _ordUpdateIsMrpService.UpdateSalOrderIsMrp(this.Context, lstSoId);
            }
            if (!ListUtils.IsEmpty(lstFcId))
            {
                _ordUpdateIsMrpService.UpdateForeOrderIsMrp(this.Context, lstFcId.Distinct().ToList());
            }
            if (!ListUtils.IsEmpty(lstRoId))
            {
                _ordUpdateIsMrpService.UpdateReqOrderIsMrp(this.Context, lstRoId.Distinct().ToList());
            }
            if (!ListUtils.IsEmpty(lstPlId))
            {
                _ordUpdateIsMrpService.UpdatePlanOrderIsMrp(this.Context, lstPlId.Distinct().ToList());
            }
            if (!ListUtils.IsEmpty(lstPbId))
            {
                // PRD_PPBOM parent entry ids go to UpdateMOIsMrp, SUB_PPBOM ones to UpdateROIsMrp.
                _ordUpdateIsMrpService.UpdateMOIsMrp(this.Context, lstPbId.Distinct().ToList());
            }
            if (!ListUtils.IsEmpty(lstSubPbId))
            {
                _ordUpdateIsMrpService.UpdateROIsMrp(this.Context, lstSubPbId.Distinct().ToList());
            }
        }
        #endregion

        #region 更新预测单的已核销数量  =>  CompleteMrpLogicUnit.UpdateForecastBillWriteOffQty
        /// <summary>
        /// 更新预测单的已核销数量
        /// </summary>
        ///  
        /// <returns></returns>
        protected virtual void UpdateForecastBillWriteOffQty()
        {
            // Acts only when the run has ATO materials and multi-organisation write-off is
            // enabled; otherwise forecasts are left untouched.
            if (this.MrpGlobalDataContext.IsHasAtoMaterial && this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
            {
                Dictionary<long, decimal> keyValues = new Dictionary<long, decimal>();
                StringBuilder strSql = new StringBuilder();
                // For forecast demand rows whose material is flagged FISATO='1', reads the
                // forecast entry id (FRELATIONENTRYID) and the base write-off quantity from the _W
                // table joined on FENTRYID.
                strSql.AppendFormat("SELECT A.FRELATIONENTRYID,B.FBASEWRITEOFFQTY FROM  {0} A ", MrpGlobalDataContext.T_MRP_DEMANDDATA).AppendLine();
                strSql.AppendFormat(" INNER JOIN  {0} B ON A.FENTRYID=B.FENTRYID AND A.FRELATIONFORMID='{1}'" +
                    " INNER JOIN  {2} C ON A.FMATERIALID=C.FMATERIALID", MrpGlobalDataContext.T_MRP_DEMANDDATA_W, "PLN_FORECAST", MrpGlobalDataContext.T_MRP_MATERIALDATA).AppendLine();
                strSql.AppendFormat(" INNER JOIN {0} D ON D.FENTRYID=C.FENTRYID AND D.FISATO='1';", MrpGlobalDataContext.T_MRP_MATERIALDATA_C);

                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
                {
                    while (reader.Read())
                    {
                        long fprecastEntryId = Convert.ToInt64(reader[0]);
                        // Assignment by indexer: when one forecast entry appears on several demand
                        // rows, the last row read wins.
                        keyValues[fprecastEntryId] = Convert.ToDecimal(reader[1]);
                    }
                }
                if (ListUtils.IsEmpty(keyValues))
                {
                    return;
                }
                // The entry entity comes from a sub business info holding only the material, unit
                // and order quantity fields.
                EntryEntity forecastEntry = this.GetForecastEntryEntity();
                IEnumerable<DynamicObject> preDeclareDatas = GetForecastEntryData(keyValues.Keys, forecastEntry);
                Dictionary<long, DynamicObject> preDeclareEntryData = new Dictionary<long, DynamicObject>();
                string strkey = "{0}_{1}_{2}";
                List<string> lstConvertKey = new List<string>();
                foreach (DynamicObject data in preDeclareDatas)
                {
                    // Entries are keyed by Id so each can be matched back to its write-off
                    // quantity.
                    long fEntryid = data.GetDynamicValue<Int64>("Id", 0);
                    preDeclareEntryData[fEntryid] = data;
                    DynamicObject MaterialData = data.GetDynamicValue<DynamicObject>("MaterialID");
                    long fmaterialId = MaterialData.GetDynamicValue<long>("msterID");
                    string convertKey = string.Format(strkey, fmaterialId, data.GetDynamicValue<long>("BaseUnitID_Id"), data.GetDynamicValue<long>("UnitID_Id"));
                    if (!lstConvertKey.Contains(convertKey))
                    {
                        lstConvertKey.Add(convertKey);
                    }
                }
                var convertRates = AppServiceContext.CommonService.GetUnitConvertRates(Context, lstConvertKey);
                foreach (var item in preDeclareEntryData)
                {
                    DynamicObject MaterialData = item.Value.GetDynamicValue<DynamicObject>("MaterialID");

                    long fmaterialId = MaterialData.GetDynamicValue<long>("msterID");

                    string parimatyKey = string.Format(strkey, fmaterialId, item.Value.GetDynamicValue<long>("BaseUnitID_Id"), item.Value.GetDynamicValue<long>("UnitID_Id"));
                    UnitConvert convertrate = convertRates[parimatyKey];
                    // Every loaded entry was requested with the keys of keyValues, so this lookup
                    // finds its quantity.
                    decimal baseWriteOffQty = keyValues[item.Key];
                    // BaseOrderQty takes the write-off quantity as read and OrderQty its converted
                    // value; e.g. 24 base units under a rate turning 12 base units into 1 order
                    // unit give OrderQty 2.
                    item.Value["BaseOrderQty"] = baseWriteOffQty;
                    item.Value["OrderQty"] = convertrate.ConvertQty(baseWriteOffQty);
                }
                // Saves all loaded entries with the sub entity's type.
                MrpModelUtil.SplitSaveData(Context, preDeclareDatas, forecastEntry.DynamicObjectType);
            }
        }

        /// <summary>
        /// Loads entries by distinct id and then their referenced objects, so MaterialID resolves
        /// to an object whose msterID can be read for the conversion key.
        /// </summary>
        private IEnumerable<DynamicObject> GetForecastEntryData(IEnumerable<long> lstEntryId, EntryEntity forecastEntry)
        {
            IEnumerable<DynamicObject> preDeclareEntryDatas = MFGDataManagerUtil.LoadData(this.Context, lstEntryId.Distinct(), forecastEntry.DynamicObjectType).OfType<DynamicObject>();
            AppServiceContext.DBService.LoadReferenceObject(Context, preDeclareEntryDatas.ToArray(), forecastEntry.DynamicObjectType, true);

            return preDeclareEntryDatas;
        }

        /// <summary>
        /// Builds a sub business info from the forecast metadata with five fields and returns its
        /// FEntity entry entity.
        /// </summary>
        private EntryEntity GetForecastEntryEntity()
        {
            List<string> lstFields = new List<string>();
            lstFields.Add("FMaterialID");
            lstFields.Add("FUnitID");
            lstFields.Add("FBaseUnitID");
            lstFields.Add("FOrderQty");
            lstFields.Add("FBaseOrderQty");
            BusinessInfo orderSubBusinessInfo = this.MrpMetadataContext.ForecastMetadata.BusinessInfo.GetSubBusinessInfo(lstFields);
            return orderSubBusinessInfo.GetEntryEntity("FEntity");
        }
        #endregion

        #region  更新批号表体文本字段  =>  CompleteMrpLogicUnit.UpdateReserveLotTextInfo
        /// <summary>
        /// One MERGE copies the lot number from t_bd_lotmaster into FLOT_TEXT of this run's reserve
        /// link entries; entries with FLOT of 0 or less are not matched and keep their text.
        /// </summary>
        protected virtual void UpdateReserveLotTextInfo()
        {
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> lstParam = new List<SqlParam>();
            SqlParam sqlParameter = new SqlParam("@fcomputeid", KDDbType.String, this.MrpGlobalDataContext.ComputeId);
            lstParam.Add(sqlParameter);
            strSql.AppendFormat(" merge into {0} u1 using( ", TABLE_PLN_RESERVELINKENTRY);

            strSql.AppendLine(" select  flotid,fnumber from  t_bd_lotmaster  ");
            strSql.AppendLine("  ) u2  on (u1.FLOT=u2.flotid and u1.FLOT>0 and u1.FGENERATEID=@fcomputeid) ");
            strSql.AppendLine(" when matched then update  set u1.FLOT_TEXT=u2.fnumber ; ");

            AppServiceContext.DbUtils.Execute(this.Context, strSql.ToString(), lstParam);
        }
        #endregion

        #region  更新数据到主数据备份前处理  =>  CompleteMrpLogicUnit.ProcessMrpDataBeforeBackup  20140904

        /// <summary>
        ///  MRP数据备份前的处理
        /// </summary>
        ///  
        /// <returns></returns>
        protected virtual void ProcessMrpDataBeforeBackup()
        {
            /*PRO虚拟需求没什么用占用时间和空间要去掉*/
            this.DeleteRopVirtualDemand();
            // 需求表更新，非物料需求表体的保存展示特殊性
            // 20211123 支持跨批次分单逻辑，这里排除保留明细，删除多的需求明细
            this.UpdateDemandInfo();
            #region  更新计算过程扩展分类状态
            // Adds the order sub-demand flag to the demand extension rows recorded during the
            // calculation.
            this.UpdateOrderSubDeamndFlag();
            #endregion



#pragma warning disable CS0618 // 类型或成员已过时
            MrpDSDataUtil.ResetInvSupplyDateByConsumeType(Context, MrpGlobalDataContext);
#pragma warning restore

            // 更新供给表的扩展控制标志
            UpdateSupplyFlagByISOrgs();

        }

        #endregion

        #region  资源释放  =>  CompleteMrpLogicUnit.ReleaseResource  20140904

        /// <summary>
        /// 释放资源
        /// </summary>
        ///  
        /// <returns></returns>
        protected virtual void ReleaseResource()
        {
            // The sub-strategy provider is disposed only when the service provider returns one.
            SubStrategyProvider subStrategys = base.ExtendServiceProvider.GetService<SubStrategyProvider>();
            if (subStrategys != null)
            {
                subStrategys.Dispose();
            }
            // Clears the metadata context cache and the data manager caches for both reserve link
            // object types.
            this.MrpMetadataContext.ClearDataEntityCache();
            MFGDataManagerUtil.ClearDataEntityCache(Context, MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta.BusinessInfo.GetDynamicObjectType());
            MFGDataManagerUtil.ClearDataEntityCache(Context, MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType());

            //删除BOM展开结果
            foreach (KeyValuePair<string, MemBomExpandOption> item in MrpGlobalDataContext.BomExpandOptionList)
            {
                // Removes the BOM expansion result of each option in BomExpandOptionList, one call
                // per option.
                AppServiceContext.GetService<IBomExpandMegaldeRo>().ClearBomExpandResult(this.Context, item.Value);
            }
        }
        #endregion

        #region 更新运算过程扩展分类状态
        /// <summary>
        /// 为订单子需求打上需求运算过程扩展标志
        /// </summary>
        ///  
        /// <returns></returns>
        private void UpdateOrderSubDeamndFlag()
        {
            // Does nothing when no order sub-demand ids were recorded.
            if (ListUtils.IsEmpty(this.MrpGlobalDataContext.LstOrderSubDeamndId))
            {
                return;
            }

            SqlParam paramEntryIds = new SqlParam("@FID", KDDbType.udt_varchartable, this.MrpGlobalDataContext.LstOrderSubDeamndId.Distinct().ToArray());
            string lstFID = StringUtils.GetSqlWithCardinality(this.MrpGlobalDataContext.UsedDemandEntryIds.Distinct().Count(), "@FID", 2, false);
            // Adds 16384 to FExtendControl on each _F row whose FEntryId appears in the varchar
            // table parameter.
            string strSql_U = string.Format("UPDATE {0} SET FExtendControl = FExtendControl + 16384  where exists({1} where {0}.FEntryId=FID);", this.MrpGlobalDataContext.T_MRP_DEMANDDATA_F, lstFID);
            AppServiceContext.DBService.Execute(Context, strSql_U, new List<SqlParam>() { paramEntryIds });
        }
        #endregion

        /// <summary>
        /// For replenishment (ROP) runs, removes the demand rows whose relation form is
        /// BD_SAFESTOCKBILL together with their _F extension rows.
        /// </summary>
        protected void DeleteRopVirtualDemand()
        {
            //如果不是补货计划跳过
            if (!this.MrpGlobalDataContext.IsRopPlan)
            {
                return;
            }

            List<string> lstSql = new List<string>();
            // 删除需求表的拓展、预留数量临时表数据
            lstSql.Add(string.Format(" DELETE  FROM {0} WHERE EXISTS (SELECT  1 FROM {1} B WHERE {0}.FENTRYID=B.FENTRYID AND B.FRELATIONFORMID='BD_SAFESTOCKBILL') ", this.MrpGlobalDataContext.T_MRP_DEMANDDATA_F, this.MrpGlobalDataContext.T_MRP_DEMANDDATA));
            lstSql.Add(string.Format(" DELETE FROM {0} WHERE FRELATIONFORMID='BD_SAFESTOCKBILL' ", this.MrpGlobalDataContext.T_MRP_DEMANDDATA));

            // Both statements run in one batch, in list order.
            AppServiceContext.DbUtils.ExecuteBatch(Context, lstSql, lstSql.Count);
        }
        #region  计算过程信息保存  =>  CompleteMrpLogicUnit.MrpLogInfoBak
        /// <summary>
        /// Copies five MRP calc entities from this run's working tables, and their split tables,
        /// into backup tables.
        /// </summary>
        protected virtual void MrpLogInfoBak()
        {
            List<string> lstSql = new List<string>();
            // Entity keys are matched exactly as listed, FWtiteOffEntity included; entities with
            // other keys are not backed up.
            List<string> bakTables = new List<string>() { "FMaterialEntity", "FDemandEntity", "FSupplyEntity", "FComputeEntity", "FWtiteOffEntity" };
            List<Entity> entities = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.Entrys;
            foreach (Entity entry in entities)
            {
                if (!bakTables.Contains(entry.Key))
                {
                    continue;
                }
                // The backup table name is the working table name with every occurrence of
                // TableIndex removed; e.g. with TableIndex 3, a working table T_MRP_X3 maps to
                // T_MRP_X.
                string tableName = entry.TableName.Replace(this.MrpGlobalDataContext.TableIndex.ToString(), "");
                // Only fields stored in the entity's main table are copied here; fields kept in
                // split tables are handled in the loop below.
                IEnumerable<Field> fields = entry.Fields.Where(O => O.TableName.Equals(entry.TableName));
                string fieldNames = string.Join(",", fields.Select(o => o.FieldName));
                string strSqlFormat = string.Format("INSERT /*+append*/ INTO {0}(FID,FENTRYID,{1}) SELECT FID,FENTRYID,{1} FROM {2};", tableName, fieldNames, entry.TableName);
                lstSql.Add(strSqlFormat);
                // Each main-table copy runs at once with a timeout value of 300, and the list is
                // cleared before the split-table statements are added.
                AppServiceContext.DBService.ExecuteBatchWithTime(this.Context, lstSql, 300);
                lstSql.Clear();
                // 物料表批次化
                if (!ListUtils.IsEmpty(entry.SplitTables))
                {
                    foreach (SplitTable sp in entry.SplitTables)
                    {
                        // Split tables are named by adding _suffix to both the backup and working
                        // names, and all splits of one entity run in one batch.
                        string tableNameSplit = string.Format("{0}_{1}", tableName, sp.Suffix);
                        string curTableName = string.Format("{0}_{1}", entry.TableName, sp.Suffix);
                        IEnumerable<Field> fieldSplits = entry.Fields.Where(O => O.TableName.Equals(curTableName));
                        string fieldNameSplits = string.Join(",", fieldSplits.Select(o => o.FieldName));
                        strSqlFormat = string.Format("INSERT /*+append*/ INTO {0}(FID,FENTRYID,{1}) SELECT FID,FENTRYID,{1} FROM {2};", tableNameSplit, fieldNameSplits, curTableName);
                        lstSql.Add(strSqlFormat);
                    }
                    AppServiceContext.DBService.ExecuteBatchWithTime(this.Context, lstSql, 300);
                    lstSql.Clear();
                }
            }
        }
        #endregion

        #region 更新需求单涉及需求来源关系表体的信息

        private void UpdateDemandInfo()
        {
            // Only when precise bill selection is on: demand rows not in UsedDemandEntryIds are
            // deleted from the demand table and from each split table, then the per-form counts
            // are logged.
            if (MrpGlobalDataContext.IsPreciseSelBill)
            {
                // With an empty UsedDemandEntryIds nothing is deleted, but the count log still
                // runs.
                if (!ListUtils.IsEmpty(MrpGlobalDataContext.UsedDemandEntryIds))
                {
                    Entity demandEntity = MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.Entrys.Where(c => string.Equals(c.Key, "FDemandEntity", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    SqlParam paramEntryIds = new SqlParam("@FID", KDDbType.udt_varchartable, MrpGlobalDataContext.UsedDemandEntryIds.Distinct().ToArray());
                    string lstFID = StringUtils.GetSqlWithCardinality(MrpGlobalDataContext.UsedDemandEntryIds.Distinct().Count(), "@FID", 2, false);
                    // NOT EXISTS against the varchar table parameter keeps exactly the used entry
                    // ids and deletes all others.
                    string sql = string.Format("delete from {0} where not exists({1}  where {0}.FEntryId=FID);", demandEntity.TableName, lstFID);
                    AppServiceContext.DBService.Execute(Context, sql, new List<SqlParam> { paramEntryIds });
                    if (!ListUtils.IsEmpty(demandEntity.SplitTables))
                    {
                        foreach (SplitTable item in demandEntity.SplitTables)
                        {
                            string splitTable = string.Format("{0}_{1}", demandEntity.TableName, item.Suffix);
                            sql = string.Format("delete from {0} where not exists( {1}  where {0}.FEntryId=FID);", splitTable, lstFID);
                            AppServiceContext.DBService.Execute(Context, sql, new List<SqlParam> { paramEntryIds });
                        }
                    }
                }
                UpdateDemandInfoLog();
            }
        }

        /// <summary>
        /// 更新产生需求单单据类型的需求分录记录数,写入计算日志中。
        /// </summary>
        private void UpdateDemandInfoLog()
        {
            // Counts the remaining demand rows per FRELATIONFORMID and updates the count entry in
            // the log for each form recorded in DemandFormIdDetailClassLogKeys.
            Entity demandEntity = MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.Entrys.Where(c => string.Equals(c.Key, "FDemandEntity", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            string sql = string.Format("select FRELATIONFORMID as FFormId,COUNT(FRELATIONFORMID) as FCount from {0} group by FRELATIONFORMID", demandEntity.TableName);
            DynamicObjectCollection dyCol = AppServiceContext.DBService.ExecuteDynamicObject(Context, sql);
            ConcurrentDictionary<string, Dictionary<Enu_MrpLogDetailClass, string>> FormIdDetailClassLogKeys = MrpGlobalDataContext.DemandFormIdDetailClassLogKeys;
            Enu_MrpLogClass logClass = Enu_MrpLogClass.MaterialResult;
            IMrpLogService _logService = ExtendServiceProvider.GetService<IMrpLogService>();
            foreach (KeyValuePair<string, Dictionary<Enu_MrpLogDetailClass, string>> item in FormIdDetailClassLogKeys)
            {
                string formId = item.Key;
                // Only the first detail class and log key of each form's dictionary are used.
                KeyValuePair<Enu_MrpLogDetailClass, string> detailClassLogKey = item.Value.FirstOrDefault();
                Enu_MrpLogDetailClass detailClass = detailClassLogKey.Key;
                // Sales order, forecast, MO and safety-stock count classes are skipped by this
                // update.
                if (detailClass == Enu_MrpLogDetailClass.Material_SO_RequireCount
                    || detailClass == Enu_MrpLogDetailClass.Material_Forecast_RequireCount
                    || detailClass == Enu_MrpLogDetailClass.Material_MO_RequireCount
                    || detailClass == Enu_MrpLogDetailClass.Material_InventorySafe_RequireCount)
                {
                    continue;
                }
                string logKey = item.Value.FirstOrDefault().Value;
                int iCount = 0;
                // Form ids are compared ignoring case; a form with no remaining rows logs a count
                // of 0 with a false success flag.
                DynamicObject filterREsult = dyCol.Where(c => Convert.ToString(c["FFormId"]).EqualsIgnoreCase(formId)).FirstOrDefault();
                if (filterREsult != null)
                {
                    iCount = Convert.ToInt32(filterREsult["FCount"]);
                }
                string message = string.Format(ResManager.LoadKDString("参与本次计算的{0}共{1}张.", "015095000003058", SubSystemType.MFG), logKey, iCount);
                _logService.UpdateLog(message, logClass, detailClass, iCount > 0);
            }
        }
        #endregion



        #region  更新供给表的扩展控制标志
        /// <summary>
        /// 入库组织在组织范围内，或被本次计算产生的预留关系引用的供给，扩展控制标志加32
        /// </summary>
        private void UpdateSupplyFlagByISOrgs()
        {
            EntryEntity supplyEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");

            // Reads every supply row of the working table. A row is flagged directly when its
            // stock org is in AllOrgInfo; otherwise it is kept for the reserve-link match.
            string strSql = $"SELECT FENTRYID, FEXTENDCONTROL, FINSTOCKORGID, FRELATIONFORMID, FRELATIONINTERID, FRELATIONENTRYID FROM {MrpGlobalDataContext.T_MRP_SUPPLYDATA} ";

            DynamicObjectCollection doSupplyData = AppServiceContext.DbUtils.ExecuteDynamicObject(Context, strSql);
            if (ListUtils.IsEmpty(doSupplyData))
            {
                return;
            }
            List<string> lstReserveLinkRelatedEntryID = new List<string>();
            //入库组织不在组织范围内的供给数据
            Dictionary<string, DynamicObject> dicSupllyData = new Dictionary<string, DynamicObject>();
            // An empty AllOrgInfo gives an empty set, which sends every row on to the reserve-link
            // check.
            HashSet<long> allStockOrg = ListUtils.IsEmpty(this.MrpGlobalDataContext.AllOrgInfo) ? new() : new(this.MrpGlobalDataContext.AllOrgInfo);

            foreach (DynamicObject data in doSupplyData)
            {
                //MRP计算表中的供应单据-分录ID
                string FENTRYID = data.GetDynamicValue<string>("FENTRYID", null);
                //MRP计算表中的供应单据-扩展属性字段
                var FEXTENDCONTROL = data.GetDynamicValue<long>("FEXTENDCONTROL");
                //MRP计算表中的供应单据-入库组织
                var FINSTOCKORGID = data.GetDynamicValue<long>("FINSTOCKORGID");

                if (allStockOrg.Contains(FINSTOCKORGID))
                {
                    lstReserveLinkRelatedEntryID.Add(FENTRYID);
                }
                else
                {
                    // Keyed by entry id, so a repeated entry id keeps only the last row.
                    dicSupllyData[FENTRYID] = data;
                }
            }

            if (!ListUtils.IsEmpty(dicSupllyData))
            {
                // 本次计算产生的预留关系中引用的供给单据
                string strSqlLink = " SELECT FSUPPLYFORMID, FSUPPLYINTERID, FSUPPLYENTRYID FROM T_PLN_RESERVELINKENTRY WHERE FGENERATEID=@GenerateId ";
                List<string> lstLinkSupplyKey = new List<string>();
                SqlParam paramGenerateId = new SqlParam("@GenerateId", KDDbType.AnsiString, this.MrpGlobalDataContext.ComputeId);
                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSqlLink, new List<SqlParam>() { paramGenerateId }))
                {
                    while (reader.Read())
                    {
                        string supplyFormId = Convert.ToString(reader["FSUPPLYFORMID"]);
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyFormId))
                        {
                            continue;
                        }
                        string supplyInterId = Convert.ToString(reader["FSUPPLYINTERID"]);
                        string supplyEntryId = Convert.ToString(reader["FSUPPLYENTRYID"]);
                        // A blank or '0' entry id becomes empty, so links and supply rows without
                        // entry ids compare equal; e.g. PUR_PurchaseOrder|100|0 becomes
                        // PUR_PurchaseOrder|100|.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyEntryId) || supplyEntryId.Equals("0"))
                        {
                            supplyEntryId = string.Empty;
                        }
                        lstLinkSupplyKey.Add(string.Format("{0}|{1}|{2}", supplyFormId, supplyInterId, supplyEntryId));
                    }
                }
                // A HashSet<string> with the default comparer, so keys match case-sensitively.
                HashSet<string> hsReserveLink = ListUtils.IsEmpty(lstLinkSupplyKey) ? new() : new(lstLinkSupplyKey);

                foreach (KeyValuePair<string, DynamicObject> item in dicSupllyData)
                {
                    string relationFormId = Convert.ToString(item.Value["FRELATIONFORMID"]);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(relationFormId))
                    {
                        continue;
                    }
                    string relationInterId = Convert.ToString(item.Value["FRELATIONINTERID"]);
                    string relationEntryId = Convert.ToString(item.Value["FRELATIONENTRYID"]);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(relationEntryId) || relationEntryId.Equals("0"))
                    {
                        relationEntryId = string.Empty;
                    }
                    // Built with the same normalisation as the link keys, so both sides have the
                    // form form|inter|entry, with an empty entry in place of 0.
                    string relationKey = string.Format("{0}|{1}|{2}", relationFormId, relationInterId, relationEntryId);
                    if (hsReserveLink.Contains(relationKey))
                    {
                        lstReserveLinkRelatedEntryID.Add(item.Key);
                    }
                }
            }
            if (ListUtils.IsEmpty(lstReserveLinkRelatedEntryID))
            {
                return;
            }
            // Distinct entry ids go in a varchar table parameter, and one UPDATE adds 32 to
            // FEXTENDCONTROL on each matched supply row.
            string[] lst2Array = lstReserveLinkRelatedEntryID.Distinct().ToArray();
            var p_entryid = new SqlParam("@EntryIds", KDDbType.udt_varchartable, lst2Array);
            string lstEntryIds = StringUtils.GetSqlWithCardinality(lst2Array.Count(), "@EntryIds", 2, false);

            string strUpdateCard = $" UPDATE {this.MrpGlobalDataContext.T_MRP_SUPPLYDATA} SET FEXTENDCONTROL=FEXTENDCONTROL+32 WHERE EXISTS({lstEntryIds} WHERE {this.MrpGlobalDataContext.T_MRP_SUPPLYDATA}.FENTRYID=FID) ";
            AppServiceContext.DBService.Execute(Context, strUpdateCard, new List<SqlParam>() { p_entryid });
        }
        #endregion

    }
}
