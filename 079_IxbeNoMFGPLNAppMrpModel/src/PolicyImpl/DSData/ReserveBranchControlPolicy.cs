/*
 * Selects and runs the routine that releases reserve links for an MRP run, and gathers the
 * documents that run is calculating. At initialization, two calculation options (by calculated
 * bill, by forecast) decide which routine each link-free-type key maps to. At execution, the first
 * calculation option's LinkFreeType picks the routine when reservation is enabled; otherwise every
 * reserve link is removed. GetCalBillByRelationFormId reads the in-memory compute objects or the
 * compute-data table. It adds planned, requirement, production and subcontract-request rows
 * through SQL built by the filter methods. Those filter methods share the org list and the
 * MPS-only/MRP-only flags.
 */
namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
    using Kingdee.BOS;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.EnumConst;
    using IxbeNo.Core.MFG.PLN.Reserved;
    using IxbeNo.MFG.App;
    using IxbeNo.MFG.Common.BusinessEntity.PLN;
    using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
    using IxbeNo.MFG.PLN.App.MrpModel.Util;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Data policy whose release routines are virtual no-op hooks. A derived policy supplies the
    /// actual releases and can call GetCalBillByRelationFormId to find which bills they apply to.
    /// </summary>
    public class ReserveBranchControlPolicy : AbstractMrpDataPolicy
    {
        /// <summary>
        /// Set by GetCalBillByRelationFormId only when the run is an MRP plan and a selected
        /// data-source option has FormType "5". When true, planned-order rows are read from
        /// t_pln_planorder instead of being taken straight from the compute rows.
        /// </summary>
        private bool isMPSPlan = false;
        /// <summary>
        /// Copied from the global context at initialization; when true, every filter builder adds a
        /// FPlanningStrategy='0' condition.
        /// </summary>
        private bool isOnlyMpsMaterial = false;
        /// <summary>
        /// When true, every filter builder adds a FPlanningStrategy='1' condition.
        /// </summary>
        private bool isOnlyMrpMaterial = false;
        /// <summary>
        /// Together with freeLinkByForecast, chooses which pair of release routines
        /// OnInitializeDataPolicy registers.
        /// </summary>
        private bool freeLinkByCalBill = false;
        private bool freeLinkByForecast = false;

        /// <summary>
        /// Cached from the global context in OnInitializeDataPolicy; every later method reads it,
        /// so initialization has to run before execution or bill collection.
        /// </summary>
        protected PlanSchemaDataView psDataView;

        /// <summary> 按单据更新的实现方案集合 </summary>
        protected Dictionary<string, Action> dctFreeLinkFunc = new Dictionary<string, Action>();

        /// <summary>
        /// Fills dctFreeLinkFunc once, keyed by the numeric text of the free-type enum, so a key
        /// matches the LinkFreeType string held in the calculation options.
        /// </summary>
        protected override void OnInitializeDataPolicy()
        {
            // The base initialization runs first, before MrpGlobalDataContext is read on the
            // following lines.
            base.OnInitializeDataPolicy();
            this.psDataView = this.MrpGlobalDataContext.SchemaDataView;
            // Only the first calculation option is consulted for both release flags.
            this.freeLinkByCalBill = this.psDataView.CalcOptionList.FirstOrDefault().FreeLinkByCalBill;
            this.freeLinkByForecast = this.psDataView.CalcOptionList.FirstOrDefault().FreeLinkByForecast;
            this.isOnlyMpsMaterial = this.MrpGlobalDataContext.IsMpsPlanOnly;
            this.isOnlyMrpMaterial = this.MrpGlobalDataContext.IsMrpPlanOnly;

            // The "do nothing" type is registered whatever the flags are; ToString("D") gives the
            // enum's number as text rather than its name.
            this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeNothing.ToString("D")] = this.DeleteNothingBran;//无策略不需要释放，但是需要重新计算安全库存
            // Four combinations pick the routines. For example, FreeLinkByCalBill true and
            // FreeLinkByForecast false maps the "all except manual" key to
            // DeleteAllExceptManualByBillBran and the "all weaked" key to
            // DeleteAllWeakedByBillBran.
            if (this.freeLinkByCalBill)
            {
                if (this.freeLinkByForecast)
                {
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllExceptManual.ToString("D")] = this.DeleteAllExceptManualByBillByForecastBran;//按需求和预测
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllWeaked.ToString("D")] = this.DeleteAllWeakedByBillByForecastBran;//按需求和预测
                }
                else
                {
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllExceptManual.ToString("D")] = this.DeleteAllExceptManualByBillBran;//按需求不按预测
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllWeaked.ToString("D")] = this.DeleteAllWeakedByBillBran;//按需求不按预测
                }
            }
            else
            {
                if (this.freeLinkByForecast)
                {
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllExceptManual.ToString("D")] = this.DeleteAllExceptManualByForecastBran;//不按需求只按预测
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllWeaked.ToString("D")] = this.DeleteAllWeakedByForecastBran;//不按需求只按预测
                }
                else
                {
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllExceptManual.ToString("D")] = this.DeleteAllExceptManualBran;//不按需求不按预测
                    this.dctFreeLinkFunc[Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.KdFreeAllWeaked.ToString("D")] = this.DeleteAllWeakedBran;//不按需求不按预测
                }
            }
        }

        /// <summary>
        /// Runs the release chosen at initialization, or clears the links when reservation is
        /// switched off.
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            if (this.MrpGlobalDataContext.EnabledReserve)
            {
                Action action = null;
                // A LinkFreeType that has no registered routine is passed over silently, and no
                // links are released.
                if (this.dctFreeLinkFunc.TryGetValue(this.psDataView.CalcOptionList.First().LinkFreeType, out action))
                {
                    action.Invoke();
                }
            }
            else
            {
                // With reservation disabled, the link-free type is ignored and the utility deletes
                // reserve links through the extend service provider.
                MrpServiceContainerUtil.DeleteLinkByUnEnableReserve(this.ExtendServiceProvider);
            }
        }

        /// <summary>
        /// 无策略不需要释放
        /// </summary>
        protected virtual void DeleteNothingBran()
        {
            // Returns at once; being virtual, a derived policy can override it.
            return;
        }

        /// <summary>
        /// 释放 除强制不按工作台单据&&不按预测
        /// </summary>
        protected virtual void DeleteAllExceptManualBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 释放 除强制不按工作台单据&&按预测
        /// </summary>
        protected virtual void DeleteAllExceptManualByForecastBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 释放 除强制和锁定&&不按预测
        /// </summary>
        protected virtual void DeleteAllWeakedBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 释放 除强制和锁定&&按预测
        /// </summary>
        protected virtual void DeleteAllWeakedByForecastBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 释放 除强制和锁定 && 有单据 && 不按预测
        /// </summary>
        protected virtual void DeleteAllWeakedByBillBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 释放 除强制和锁定 && 有单据 && 按预测
        /// </summary>
        protected virtual void DeleteAllWeakedByBillByForecastBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 释放 除强制 && 有单据 && 不按预测
        /// </summary>
        protected virtual void DeleteAllExceptManualByBillBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 释放 除强制 && 有单据 && 按预测
        /// </summary>
        protected virtual void DeleteAllExceptManualByBillByForecastBran()
        {
            // Empty hook for a derived policy to override.
            return;
        }

        /// <summary>
        /// 不启用预留时，删除所有预留关系
        /// </summary>
        public virtual void DeleteLinkByUnEnableReserve()
        {
            // Public entry to the same deletion that OnExecuteDataPolicy performs when reservation
            // is disabled.
            MrpServiceContainerUtil.DeleteLinkByUnEnableReserve(this.ExtendServiceProvider);
        }

        /// <summary>
        /// 获取计算的单据信息
        /// </summary>
        /// <param name="relationFormId"></param>
        /// <returns></returns>
        protected List<ReleaseRowInfo> GetCalBillByRelationFormId(string relationFormId = "")
        {
            // Builds the list of (form id, inter id, entry id) rows in this calculation. An empty
            // relationFormId means no form filter. Safe-stock rows are appended at the end on both
            // paths.
            string sqlStr = string.Empty;
            List<ReleaseRowInfo> lstCalBill = new List<ReleaseRowInfo>();

            // Demand-org ids of the plan areas; the filter builders turn an empty list into an "in
            // (-1)" condition.
            List<long> orgs = psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();

            if (MrpGlobalDataContext.IsMrpPlan)
            {
                // The flag is recomputed only for MRP plans; otherwise it keeps the value it
                // already has.
                this.isMPSPlan = this.psDataView.DSOptionList.Where(c => c.FormType == "5" && c.IsSelect).Count() > 0;
            }

            // When compute rows are held in memory, they are used and the method returns early, so
            // requirement, production and subcontract rows are not queried on this path.
            if (!ListUtils.IsEmpty(this.MrpGlobalDataContext.ComputeDataObjects))
            {
                List<ReleaseRowInfo> _selectList;
                if (ObjectUtils.IsNullOrEmpty(relationFormId))
                {
                    // A null RelationEntryId becomes an empty string, so rows without an entry
                    // still produce a ReleaseRowInfo.
                    _selectList = this.MrpGlobalDataContext.ComputeDataObjects.Select(p => new ReleaseRowInfo(p["RelationFormId_Id"].ToString(), p["RelationInterId"].ToString(), p["RelationEntryId"] == null ? "" : p["RelationEntryId"].ToString())).ToList();
                }
                else
                {
                    // Keeps only compute rows whose RelationFormId_Id text equals the requested
                    // form id.
                    _selectList = this.MrpGlobalDataContext.ComputeDataObjects.Where(p => p["RelationFormId_Id"].ToString() == relationFormId).Select(p => new ReleaseRowInfo(p["RelationFormId_Id"].ToString(), p["RelationInterId"].ToString(), p["RelationEntryId"] == null ? "" : p["RelationEntryId"].ToString())).ToList();
                }

                if (this.isMPSPlan)
                {
                    // Every InterID here is parsed as a long and deduplicated; these ids restrict
                    // the planned-order query through the @FID table parameter.
                    var lstPlOrderId = _selectList.Select(p => Convert.ToInt64(p.InterID)).Distinct().ToList();
                    if (!ListUtils.IsEmpty(lstPlOrderId))
                    {
                        // Skipped when there are no ids, so lstCalBill stays empty apart from the
                        // safe-stock rows added next.
                        GetCalPl(orgs, lstPlOrderId, lstCalBill);
                    }
                }
                else
                {
                    lstCalBill = _selectList;
                }
                // Appends safe-stock bill rows to lstCalBill before it is returned.
                MrpNetCalcUtil.GetGetCalSafeStockByPreciseSelBill(this.Context, this.MrpGlobalDataContext, lstCalBill);
                return lstCalBill;
            }

            // Database path, taken when no compute rows are held in memory.
            if (this.isMPSPlan)
            {
                // A null id list makes GetCalPl run the query without the @FID join, so all
                // matching planned orders are read.
                GetCalPl(orgs, null, lstCalBill);
            }
            else
            {
                List<SqlParam> parameterList = new List<SqlParam>();
                if (ObjectUtils.IsNullOrEmpty(relationFormId))
                {
                    sqlStr = string.Format("select FRELATIONFORMID,FRELATIONINTERID,FRELATIONENTRYID from {0} ", this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
                }
                else
                {
                    // The form id is passed as a parameter, not placed in the SQL text.
                    sqlStr = string.Format("select FRELATIONFORMID,FRELATIONINTERID,FRELATIONENTRYID from {0} where FRELATIONFORMID = @FRELATIONFORMID", this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
                    parameterList.Add(new SqlParam("@FRELATIONFORMID", KDDbType.String, relationFormId));
                }
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlStr, parameterList))
                {
                    while (dataReader.Read())
                    {
                        // Column values are converted with ToString, so the entry id is text just
                        // as on the in-memory path.
                        lstCalBill.Add(new ReleaseRowInfo(dataReader["FRELATIONFORMID"].ToString(), dataReader["FRELATIONINTERID"].ToString(), dataReader["FRELATIONENTRYID"].ToString()));
                    }
                }
            }

            // These three calls append to the same list in this order; each skips itself when no
            // data-source option of its form type is selected.
            GetCalRo(orgs, lstCalBill);
            GetCalMo(orgs, lstCalBill);
            GetCalSubReqOrder(orgs, lstCalBill);
            MrpNetCalcUtil.GetGetCalSafeStockByPreciseSelBill(this.Context, this.MrpGlobalDataContext, lstCalBill);
            return lstCalBill;
        }

        /// <summary>
        /// 获取计划员计划订单
        /// </summary>
        /// <param name="orgs"></param>
        /// <param name="lstCalBill"></param>
        private void GetCalPl(List<long> orgs, List<long> lstPlOrderId, List<ReleaseRowInfo> lstCalBill)
        {
            // Returns with nothing added when no planned-order data source is selected, because
            // the builder then gives an empty string.
            var sqlStr = GetPlIdFilterString(orgs, lstPlOrderId);
            if (string.IsNullOrWhiteSpace(sqlStr)) { return; }
            // With ids, the SQL contains the @FID join, so the id array has to be bound as a
            // udt_inttable parameter; without ids, the query runs with no parameters.
            if (!ListUtils.IsEmpty(lstPlOrderId))
            {
                List<SqlParam> parameterList = new List<SqlParam>()
                {
                new SqlParam("@FID", KDDbType.udt_inttable, lstPlOrderId.Distinct().ToArray())
                };
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlStr, parameterList))
                {
                    while (dataReader.Read())
                    {
                        // Column 0 is the planned order fid and column 1 the plbom entry id.
                        lstCalBill.Add(new ReleaseRowInfo("PLN_PLANORDER", dataReader[0].ToString(), dataReader[1].ToString()));
                    }
                }
            }
            else
            {
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlStr))
                {
                    while (dataReader.Read())
                    {
                        lstCalBill.Add(new ReleaseRowInfo("PLN_PLANORDER", dataReader[0].ToString(), dataReader[1].ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// 获取需求单
        /// </summary>
        /// <param name="orgs"></param>
        /// <param name="lstCalBill"></param>
        private void GetCalRo(List<long> orgs, List<ReleaseRowInfo> lstCalBill)
        {
            // Appends requirement orders; no rows are added when no FormType "6" option is
            // selected.
            var sqlStr = GetRoIdFilterString(orgs);
            if (string.IsNullOrWhiteSpace(sqlStr)) { return; }
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlStr))
            {
                while (dataReader.Read())
                {
                    // Requirement orders are recorded per header only, with an empty entry id.
                    lstCalBill.Add(new ReleaseRowInfo("PLN_REQUIREMENTORDER", dataReader["fid"].ToString(), ""));
                }
            }
        }

        /// <summary>
        /// 获取生产订单
        /// </summary>
        /// <param name="orgs"></param>
        /// <param name="lstCalBill"></param>
        private void GetCalMo(List<long> orgs, List<ReleaseRowInfo> lstCalBill)
        {
            // Appends production-order entries (MO fid, entry id) when a FormType "4" option is
            // selected.
            var sqlStr = GetMoFilterString(orgs);
            if (string.IsNullOrWhiteSpace(sqlStr)) { return; }
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlStr))
            {
                while (dataReader.Read())
                {
                    lstCalBill.Add(new ReleaseRowInfo("PRD_MO", dataReader[0].ToString(), dataReader[1].ToString()));
                }
            }
        }

        /// <summary>
        /// 获取委外申请单
        /// </summary>
        /// <param name="orgs"></param>
        /// <param name="lstCalBill"></param>
        private void GetCalSubReqOrder(List<long> orgs, List<ReleaseRowInfo> lstCalBill)
        {
            // Appends subcontract-request entries when a FormType "7" option is selected.
            var sqlStr = GetSubReqOrderFilterString(orgs);
            if (string.IsNullOrWhiteSpace(sqlStr)) { return; }
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlStr))
            {
                while (dataReader.Read())
                {
                    lstCalBill.Add(new ReleaseRowInfo("SUB_SUBREQORDER", dataReader[0].ToString(), dataReader[1].ToString()));
                }
            }
        }

        /// <summary>
        /// 获取安全库存
        /// </summary>
        /// <param name="lstCalBill"></param>
        private void GetGetCalSafeStockByPreciseSelBill(List<ReleaseRowInfo> lstCalBill)
        {
            // Does nothing unless the context is in precise bill selection.
            if (!this.MrpGlobalDataContext.IsPreciseSelBill)
            {
                return;
            }
            StringBuilder sqlStr = new StringBuilder();
            // Reads the demand side of reserve links whose demand form is the safe-stock bill,
            // limited to materials present in the material temp table.
            sqlStr.AppendLine("select FDEMANDINTERID,FDEMANDENTRYID from t_pln_reservelink a  ");
            sqlStr.AppendFormat(" inner join {0} t1 on a.fmaterialid=t1.fmaterialid ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            sqlStr.AppendLine("  where a.fdemandformid ='BD_SAFESTOCKBILL' ");
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlStr.ToString()))
            {
                while (dataReader.Read())
                {
                    lstCalBill.Add(new ReleaseRowInfo("BD_SAFESTOCKBILL", dataReader[0].ToString(), dataReader[1].ToString()));
                }
            }
        }

        /// <summary>
        /// Builds the planned-order SQL, or returns an empty string when no FormType "5" option is
        /// selected.
        /// </summary>
        protected string GetPlIdFilterString(List<long> orgs, List<long> lstPlOrderId)
        {
            var billTypeId = this.psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "5").Select(c => new { c.BillTypeId_Id, c.CsdNoApprove });
            if (ListUtils.IsEmpty(billTypeId)) { return string.Empty; }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select t1.fid,plbom.fentryid from t_pln_planorder t1");
            strSql.AppendLine(" inner join  t_pln_plbomentry plbom on t1.fid=plbom.fid ");
            strSql.AppendLine("inner join t_bd_materialPlan t2 on t1.fmaterialid=t2.fmaterialid");
            strSql.AppendFormat("  inner join {0} t3 on plbom.fmaterialid=t3.fmaterialid  ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            if (!ListUtils.IsEmpty(lstPlOrderId))
            {
                // The subquery size equals the distinct id count, so it matches the distinct array
                // bound to @FID in GetCalPl.
                string strInSql = StringUtils.GetSqlWithCardinality(lstPlOrderId.Distinct().Count(), "@FID", 1, true);
                strSql.AppendFormat("  inner join ({0}) t4 on t1.fid=t4.FID  ", strInSql);
            }
            strSql.AppendLine("where 1=1 ");
            if (billTypeId != null && billTypeId.ToList().Count > 0)
            {
                strSql.AppendLine("and (");
                bool isFirst = true;
                foreach (var item in billTypeId)
                {
                    // Joins the bill-type conditions with " or " inside one bracket. For example,
                    // types A and B give "( (A...) or (B...) )".
                    strSql.AppendLine(isFirst ? " " : " or ");
                    // When unapproved documents are counted, release status '0' is accepted as
                    // well as '1' and '2'.
                    if (item.CsdNoApprove)
                    {
                        // Single quotes in the bill type id are doubled so that the id can sit
                        // inside the SQL string literal.
                        strSql.AppendFormat(" (t1.FBILLTYPEID='{0}' and t1.FRELEASESTATUS in ('0','1','2')) ", item.BillTypeId_Id.ToString().Replace("'", "''"));
                    }
                    else
                    {
                        strSql.AppendFormat(" (t1.FBILLTYPEID='{0}' and  t1.FRELEASESTATUS in ('1','2')) ", item.BillTypeId_Id.ToString().Replace("'", "''"));
                    }
                    isFirst = false;
                }
                strSql.AppendLine(")");
            }
            else
            {
                strSql.AppendLine("and t1.FRELEASESTATUS = '' ");
            }
            // Excludes document status 'Z'.
            strSql.AppendLine(" AND t1.FDOCUMENTSTATUS<>'Z' ");
            if (orgs.Count > 0)
            {
                // Org ids are joined as literals; for example, [100, 200] gives "in (100,200)".
                strSql.AppendFormat(" AND t1.FDEMANDORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                // With no orgs, the filter "in (-1)" is used.
                strSql.AppendLine(" AND t1.FDEMANDORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                // Uses the material plan table t2 for the MPS strategy check, while the MRP check
                // below reads t3.
                strSql.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            if (isOnlyMrpMaterial)
            {
                strSql.AppendLine(" AND t3.FPlanningStrategy='1' ");
            }
            return strSql.ToString();
        }

        protected string GetRoIdFilterString(List<long> orgs)
        {
            // Same pattern for requirement orders, driven by FormType "6" options.
            var billTypeId = this.psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "6").Select(c => new { c.BillTypeId_Id, c.CsdNoApprove });
            if (ListUtils.IsEmpty(billTypeId)) { return string.Empty; }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select t1.fid from T_PLN_REQUIREMENTORDER t1");
            strSql.AppendLine("inner join t_bd_materialPlan t2 on t1.fmaterialid=t2.fmaterialid");
            strSql.AppendFormat("  inner join {0} t3 on t1.fmaterialid=t3.fmaterialid  ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            strSql.AppendLine("where 1=1 ");
            if (billTypeId != null && billTypeId.ToList().Count > 0)
            {
                strSql.AppendLine("and (");
                bool isFirst = true; ;
                foreach (var item in billTypeId)
                {
                    strSql.AppendLine(isFirst ? " " : " or ");
                    if (item.CsdNoApprove)
                    {
                        // Counting unapproved documents admits any status except 'Z'; otherwise
                        // only status 'C' qualifies.
                        strSql.AppendFormat(" (t1.FBILLTYPEID='{0}' AND t1.FDOCUMENTSTATUS<>'Z') ", item.BillTypeId_Id.ToString().Replace("'", "''"));
                    }
                    else
                    {
                        strSql.AppendFormat(" (t1.FBILLTYPEID='{0}' and t1.FDOCUMENTSTATUS='C') ", item.BillTypeId_Id.ToString().Replace("'", "''"));
                    }
                    isFirst = false;
                }
                strSql.AppendLine(")");
            }
            else
            {
                strSql.AppendLine("and 0=1 ");
            }

            // FISCLOSED is written without a table alias.
            strSql.AppendLine(" AND  FISCLOSED='A' ");
            if (orgs.Count > 0)
            {
                // Requirement orders are matched on the supply org, not the demand org.
                strSql.AppendFormat(" AND t1.FSUPPLYORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                strSql.AppendLine(" AND t1.FSUPPLYORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                strSql.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            if (isOnlyMrpMaterial)
            {
                strSql.AppendLine(" AND t2.FPlanningStrategy='1' ");
            }
            return strSql.ToString();
        }

        protected string GetMoFilterString(List<long> orgs)
        {
            // Production orders use FormType "4" options and match on the bill type alone;
            // CsdNoApprove is selected but does not change the condition.
            var billTypeId = this.psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "4").Select(c => new { c.BillTypeId_Id, c.CsdNoApprove });
            if (ListUtils.IsEmpty(billTypeId)) { return string.Empty; }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select t1.fid,t1.fentryid from T_PRD_MO mo");
            strSql.AppendLine("inner join T_PRD_MOENTRY t1 on mo.fid=t1.fid");
            strSql.AppendLine("inner join T_PRD_MOENTRY_A moea on t1.FENTRYID=moea.FENTRYID");
            strSql.AppendLine("inner join t_bd_materialPlan t2 on t1.FMATERIALID=t2.fmaterialid");
            strSql.AppendFormat("  inner join {0} t3 on t2.fmaterialid=t3.fmaterialid  ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            strSql.AppendLine("where 1=1 ");
            if (billTypeId != null && billTypeId.ToList().Count > 0)
            {
                strSql.AppendLine("and (");
                bool isFirst = true; ;
                foreach (var item in billTypeId)
                {
                    strSql.AppendLine(isFirst ? " " : " or ");
                    strSql.AppendFormat(" mo.FBILLTYPE='{0}'  ", item.BillTypeId_Id.ToString().Replace("'", "''"));
                    isFirst = false;
                }
                strSql.AppendLine(")");
            }
            else
            {
                strSql.AppendLine("and 0=1 ");
            }
            strSql.AppendLine(" AND  mo.FCANCELSTATUS='A' ");
            // Compares fstatus as text and keeps values strictly between '1' and '6'; for
            // single-character codes this gives '2' to '5'.
            strSql.AppendFormat(" AND moea.fstatus > '{0}' and moea.fstatus<'{1}' \r\n", 1, 6);
            if (orgs.Count > 0)
            {
                // Matches on the production org of the order header.
                strSql.AppendFormat(" AND mo.FPRDORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                strSql.AppendLine(" AND mo.FPRDORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                strSql.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            if (isOnlyMrpMaterial)
            {
                strSql.AppendLine(" AND t2.FPlanningStrategy='1' ");
            }
            return strSql.ToString();
        }

        protected string GetSubReqOrderFilterString(List<long> orgs)
        {
            // Subcontract requests follow the production-order pattern, driven by FormType "7"
            // options.
            var billTypeId = this.psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "7").Select(c => new { c.BillTypeId_Id, c.CsdNoApprove });
            if (ListUtils.IsEmpty(billTypeId)) { return string.Empty; }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select t1.fid,t1.fentryid from T_SUB_REQORDER reqOrder");
            strSql.AppendLine("inner join T_SUB_REQORDERENTRY t1 on reqOrder.fid=t1.fid");
            strSql.AppendLine("inner join t_bd_materialPlan t2 on t1.FMATERIALID=t2.fmaterialid");
            strSql.AppendFormat("  inner join {0} t3 on t2.fmaterialid=t3.fmaterialid  ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            strSql.AppendLine("where 1=1 ");
            if (billTypeId != null && billTypeId.ToList().Count > 0)
            {
                strSql.AppendLine("and (");
                bool isFirst = true; ;
                foreach (var item in billTypeId)
                {
                    strSql.AppendLine(isFirst ? " " : " or ");
                    strSql.AppendFormat(" reqOrder.FBILLTYPE='{0}'  ", item.BillTypeId_Id.ToString().Replace("'", "''"));
                    isFirst = false;
                }
                strSql.AppendLine(")");
            }
            else
            {
                strSql.AppendLine("and 0=1 ");
            }
            strSql.AppendLine(" AND  reqOrder.FCANCELSTATUS='A' ");
            // Same text comparison as for production orders, applied to the entry status.
            strSql.AppendFormat(" AND t1.fstatus > '{0}' and t1.fstatus<'{1}' \r\n", 1, 6);
            if (orgs.Count > 0)
            {
                // Matches on the subcontracting org of the request header.
                strSql.AppendFormat(" AND reqOrder.FSUBORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                strSql.AppendLine(" AND reqOrder.FSUBORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                strSql.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            if (isOnlyMrpMaterial)
            {
                strSql.AppendLine(" AND t2.FPlanningStrategy='1' ");
            }
            return strSql.ToString();
        }
    }
}
