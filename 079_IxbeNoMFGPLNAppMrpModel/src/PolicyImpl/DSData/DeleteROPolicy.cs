/*
 * Deletes stale requirement orders before an MRP run and logs each deletion. Only orders whose
 * material is in the current computation with FCsdWillQty '1' are considered.
 * BeforeExecuteDataPolicy decides whether the step runs at all. OnExecuteDataPolicy builds one
 * query, either over the whole table or limited to IDs taken from a precise bill selection, with
 * shared filters added by UpdateSql. It then releases the found orders' reserve links, records
 * them, and only then deletes them. GetNoReservedRelationRO and GetSelBillReserveLinkRO supply the
 * ID lists for the two precise-selection cases, and WriteMrpDelRORecord must run while the rows
 * still exist.
 */
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Common;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
    /// <summary>
    /// 删除过期需求单
    /// </summary>
    [MrpProgressItem("P0058", "10")]
    public class DeleteROPolicy : AbstractMrpDataPolicy
    {
        /// <summary>
        /// 执行前先判断当前预处理是否需要执行
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // The step runs in two cases: the first calc option does not count order quantity
            // (CsdWillQty false) and the first other-option has ForceOverlay set, or any supply
            // option for the requirement-order form has CsdNoApprove set.
            bool bolResult = (!MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdWillQty && MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay) ||
                        MrpGlobalDataContext.SchemaDataView.SupplyOptionList.Any(o => o.FormId_Id.Equals(FormIdConst.PLN_REQUIREMENTORDER) && o.CsdNoApprove);
            return bolResult;
        }

        #region 【熔断】MRP计算 - MRP计算速度优化方案
        /// <summary>
        /// 5. 过期需求单删除逻辑调整
        /// 把每次插入MRP_需求单时，才去清理过期需求单的功能，调整为先将当前计算所涉及的物料过期需求单清理完成，再进行此次计算的需求单的插入。并且在过期需求单清理任务时，输出一条日值记录。
        /// 补充需求方案
        /// 全方案执行前，一次性将当前方案计算分析表内的物料关联的
        ///   需求单相关的全部过期（用户输入截止日期、计划关闭不计算、
        ///   或数量=0、过期等）的单据删除，并记录删除日志也就是对当前所有
        ///   存在过期数据的相关物料，将各自在需求单中存在的过期数据进行删除，
        ///   至于单据状态等经单据要求提前删除就行。可以统一处理。
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // lstOriBillInfo stays null only on the whole-table path. Any non-null value, even an
            // empty list, switches the query below to the @FID-filtered form.
            List<OriBillInfo> lstOriBillInfo = null;
            // sqlParams stays null when no precise selection applies, which matches the
            // unparameterized whole-table query.
            SqlParam[] sqlParams = null;

            List<long> lstCancelInterId = new List<long>();
            // 精确选单计算
            if (!ListUtils.IsEmpty(MrpGlobalDataContext.ComputeDataObjects))
            {
                var selBillInfo = null as SelBillInfo;
                // When present, the SelBillInfo variable on the run option carries the bills
                // picked for this computation.
                MrpGlobalDataContext.Option.TryGetVariableValue("SelBillInfo", out selBillInfo);
                if (selBillInfo != null)
                {
                    //界面勾选类型为需求单的数据
                    lstOriBillInfo = selBillInfo.Supply.Where(c => c.FormID == FormIdConst.PLN_REQUIREMENTORDER).ToList();
                    if (lstOriBillInfo != null && lstOriBillInfo.Count() != 0)
                    {
                        // InterIDs are converted to long and deduplicated; for example, supply
                        // entries with InterIDs "101", "101" and "205" give [101, 205].
                        lstCancelInterId = lstOriBillInfo.Select(c => Convert.ToInt64(c.InterID)).Distinct().ToList();
                    }

                    //保留直接和需求单关联的
                    lstCancelInterId.AddRange(GetNoReservedRelationRO());
                    // Both ID sources are merged before this check. A selection with no picked
                    // requirement orders still proceeds if unreserved in-scope orders exist, and
                    // with neither source nothing is deleted.
                    if (lstCancelInterId.Count() == 0)
                    {
                        return;
                    }
                    //所有可删除需求单FID（界面勾选类型为需求单的数据）当前未关联的，只关联MPS和MRP_PLANORDER这两种类型的数据
                    sqlParams = new SqlParam[] {
                        new SqlParam("@FID", KDDbType.Int64, lstCancelInterId.Distinct().ToArray()) };
                }
                else if (MrpGlobalDataContext.IsPreciseSelBill)
                {
                    // With no SelBillInfo variable but in precise bill-selection mode, the
                    // requirement orders are re-derived from the selected bills through the
                    // reserve link service.
                    lstOriBillInfo = GetSelBillReserveLinkRO();
                    if (lstOriBillInfo != null && lstOriBillInfo.Count() != 0)
                    {
                        lstCancelInterId = lstOriBillInfo.Select(c => Convert.ToInt64(c.InterID)).Distinct().ToList();
                    }
                    if (lstCancelInterId.Count() == 0)
                    {
                        return;
                    }
                    // The ID array is passed as one parameter and split into rows inside the SQL
                    // by fn_StrSplit.
                    sqlParams = new SqlParam[] {
                        new SqlParam("@FID", KDDbType.Int64, lstCancelInterId.Distinct().ToArray()) };
                }
            }

            #region 获取可删除的需求单FIDs

            var sbSql = new StringBuilder();
            // The selected column is the requirement order's primary key field name read from
            // metadata, aliased fid so the loop below can read it by that name.
            sbSql.AppendFormat(" select distinct u1.{0} as fid from \r\n", MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetForm().PkFieldName);
            if (lstOriBillInfo == null)
            {
                sbSql.AppendFormat(" t_pln_requirementorder u1 \r\n");
            }
            else
            {
                // On the filtered path, u1 is narrowed to requirement orders whose key appears in
                // the @FID list.
                sbSql.AppendFormat("(select p.* from t_pln_requirementorder p inner join Table(fn_StrSplit(@FID,',',1)) t on t.FID=p.{0}) u1 \r\n", MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetForm().PkFieldName);
            }
            // UpdateSql adds the material joins and opens the WHERE clause, so everything appended
            // afterwards must start with "and".
            UpdateSql(sbSql);

            if (lstOriBillInfo != null)
            {
                // On the filtered path, orders that themselves appear as supply in a reserve link
                // entry are excluded, so orders linked directly to demand are kept.
                sbSql.AppendFormat(" and not exists(select 1 from T_PLN_RESERVELINKENTRY r where r.FSUPPLYFORMID='{0}' and r.FINTSUPPLYID=u1.{1})",
                    FormIdConst.PLN_REQUIREMENTORDER,
                    MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetForm().PkFieldName);//直接和需求单关联的、关联FSUPPLYFORMID='PLN_REQUIREMENTORDER'
                // OPTION(RECOMPILE) makes SQL Server compile a fresh plan on each execution, so
                // the plan fits the size of the current ID list.
                sbSql.AppendFormat(" option(recompile)");
            }

            // sqlParams is null on the whole-table path, whose text contains no parameter.
            var matRO = AppServiceContext.DBService.ExecuteDynamicObject(Context, sbSql.ToString(), null, null, CommandType.Text, sqlParams);
            if (ListUtils.IsEmpty(matRO))
            {
                return;
            }
            #endregion

            var lstPackArgId = new List<ReleaseRowInfo>();//要释放的分析表标识（FPKID）列表
            foreach (DynamicObject obj in matRO)
            {
                // Each found order becomes a release row keyed to FBillHead with an empty entry
                // ID.
                ReleaseRowInfo roInfo = new ReleaseRowInfo(FormIdConst.PLN_REQUIREMENTORDER, obj["fid"].ToString(), "", "FBillHead");
                lstPackArgId.Add(roInfo);
            }

            var reserveArgs = new ReserveArgs<ReleaseRowInfo>() { SelectRows = lstPackArgId };
            IReserveLinkService reservelinkService = ExtendServiceProvider.GetService<IReserveLinkService>();
            // Reserve links on these orders are released first. If the release reports failure,
            // the method returns without recording or deleting anything, so the orders stay in
            // place.
            var result = reservelinkService.ReleaseReserveLink(Context, reserveArgs, MrpGlobalDataContext.Option);
            if (!result.IsSuccess)
            {
                return;
            }
            // IDs come from the release rows, which already come from a distinct query; Distinct
            // only guards against repeats.
            var lstPkId = lstPackArgId.Select(o => Convert.ToInt64(o.InterID)).Distinct().ToList();
            //将删除的PLN_REQUIREMENTORDER表数据记录至新表PLN_MRPDELRORECORD，首先删除了PLN_REQUIREMENTORDER表数据，之后不好插入PLN_MRPDELRORECORD表；并行计算的话，有可能把物料计算结果错误删除
            WriteMrpDelRORecord(lstPkId);
            // Deletion runs after WriteMrpDelRORecord, because that method reads the rows it logs
            // from T_PLN_REQUIREMENTORDER.
            MFGDataManagerUtil.DeleteDataNoCache(Context, lstPkId, MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType(), null);
        }

        /// <summary>
        /// Appends the filters shared by both queries. The order's material must be in this
        /// computation's material data with FCsdWillQty '1', its status must be A or D, and
        /// FISCLOSED must be A. The text ends inside the WHERE clause, and callers rely on that.
        /// </summary>
        private void UpdateSql(StringBuilder sb)
        {
            sb.AppendFormat(" inner join {0} v1 on u1.fmaterialid = v1.fmaterialid \r\n", MrpGlobalDataContext.T_MRP_MATERIALDATA);
            sb.AppendFormat(" inner join {0} v2 on v1.FENTRYID = v2.FENTRYID and v2.FCsdWillQty='1' \r\n", MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
            sb.AppendFormat(" where u1.fdocumentstatus IN  ('{0}','{1}') and u1.FISCLOSED = '{2}'  and v1.fcomputeid = '{3}' \r\n",
                'A', 'D', 'A', MrpGlobalDataContext.ComputeId);
            // MPS-only runs keep materials with planning strategy '0'; the MRP-only check below
            // keeps strategy '1'.
            if (MrpGlobalDataContext.IsMpsPlanOnly)
            {
                sb.AppendLine(" and v1.FPlanningStrategy='0' ");
            }
            if (MrpGlobalDataContext.IsMrpPlanOnly)
            {
                sb.AppendLine(" and v1.FPlanningStrategy='1' ");
            }
            // When OnlyDelCurrSchPORO is set, an order is kept only if its compute number appears
            // in an MRP log of a scheme with the current schema number. Single quotes in that
            // number are doubled because it is formatted straight into the SQL text.
            if (MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().OnlyDelCurrSchPORO)
            {
                string schemaNumber = MrpGlobalDataContext.SchemaDataView.Number;
                sb.AppendFormat(" AND EXISTS (SELECT 1 FROM T_PLN_MRPLOG TT1 INNER JOIN T_PLN_MRPOPTION TT2 ON TT2.FID=TT1.FSCHEMEID AND TT2.FNUMBER='{0}' WHERE TT1.FNUMBER=U1.FCOMPUTERNO) ", schemaNumber == null ? null : schemaNumber.Replace("'", "''")).AppendLine();
            }
        }

        /// <summary>
        /// 先获取精确选单的相应需求单数据，将相应需求单关联数据删除。
        /// 未关联需求单的，再进行精确选单优先其它需求单。
        /// </summary>
        /// <returns></returns>
        private List<Int64> GetNoReservedRelationRO()
        {
            // Runs the same scope filters as the main query over the whole table, with no @FID
            // limit, and returns every in-scope order that is not used as supply in any reserve
            // link entry.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" select distinct u1.{0} as fid from \r\n", MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetForm().PkFieldName);
            sbSql.AppendFormat(" t_pln_requirementorder u1 \r\n");
            UpdateSql(sbSql);
            sbSql.AppendFormat(" and not exists(select 1 from T_PLN_RESERVELINKENTRY r where r.FSUPPLYFORMID='{0}' and r.FINTSUPPLYID=u1.{1})",
                FormIdConst.PLN_REQUIREMENTORDER,
                MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetForm().PkFieldName);//直接和需求单关联的、关联FSUPPLYFORMID='PLN_REQUIREMENTORDER'

            var roIds = new List<Int64>();
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sbSql.ToString()))
            {
                while (dataReader.Read())
                {
                    // Column 0 is the fid key; duplicates are already removed by select distinct.
                    roIds.Add(Convert.ToInt64(dataReader[0]));
                }
            }
            return roIds;
        }
        /// <summary>
        /// 精确选单计算下重新获取选单下的需求单加入计算
        /// </summary>
        /// <returns></returns>
        private List<OriBillInfo> GetSelBillReserveLinkRO()
        {
            // An empty list, not null, is returned on the early exits; the caller then finds no
            // IDs and stops.
            List<OriBillInfo> lstOriBillInfo = new List<OriBillInfo>();
            if (!MrpGlobalDataContext.IsPreciseSelBill)
            {
                return lstOriBillInfo;
            }
            var lstReleaseRowInfo = new List<ReleaseRowInfo>();//要释放的分析表标识（FPKID）列表
            // Each computed data object becomes a release row from its relation form, inter and
            // entry IDs, with a null entry ID turned into "".
            var lstReleaseRowInfoItem = MrpGlobalDataContext.ComputeDataObjects.Select(p => new ReleaseRowInfo(p["RelationFormId_Id"].ToString(), p["RelationInterId"].ToString(), p["RelationEntryId"] == null ? "" : p["RelationEntryId"].ToString())).ToList();
            lstReleaseRowInfo.AddRange(lstReleaseRowInfoItem);
            MrpNetCalcUtil.GetGetCalSafeStockByPreciseSelBill(Context, MrpGlobalDataContext, lstReleaseRowInfo);
            if (ListUtils.IsEmpty(lstReleaseRowInfo))
            {
                return lstOriBillInfo;
            }
            var reserveArgs = new ReserveArgs<ReleaseRowInfo>() { SelectRows = lstReleaseRowInfo };
            var paramter = OperateOption.Create();
            // IsReleaseWeekLinkOnly is set on a fresh option. After GetDSBySelBill, the result is
            // read back from that option's SelBillInfo variable, and the call's return value is
            // not used.
            paramter.SetVariableValue("IsReleaseWeekLinkOnly", true);
            var reservelinkService = ExtendServiceProvider.GetService<IReserveLinkService>();
            reservelinkService.GetDSBySelBill(Context, reserveArgs, paramter);
            var selBillInfo = paramter.GetVariableValue<SelBillInfo>("SelBillInfo");
            if (selBillInfo != null)
            {
                // Only supply entries of the requirement-order form are returned, because the
                // caller deletes requirement orders only.
                lstOriBillInfo = selBillInfo.Supply.Where(c => c.FormID == FormIdConst.PLN_REQUIREMENTORDER).ToList();
            }
            return lstOriBillInfo;
        }

        /// <summary>
        /// Copies key fields of the orders about to be deleted into the delete-record form, stamped
        /// with the current ComputeId, then writes a progress log line. An empty ID list writes
        /// nothing.
        /// </summary>
        private void WriteMrpDelRORecord(List<long> lstPkId)
        {
            if (ListUtils.IsEmpty(lstPkId))
            {
                return;
            }

            long[] primaryKeys = lstPkId.ToArray();

            #region 查询PLN_REQUIREMENTORDER数据，准备传入PLN_MRPDELRORECORD表

            const string sql = @" 
SELECT T0.FID, T0.FBILLNO, T0.FDEMANDORGID, T0.FSUPPLYORGID, T0.FMATERIALID, T0.FCOMPUTERNO, T0.FCREATETYPE AS FDATASOURCE, T0.FCREATORID, T0.FCREATEDATE 
FROM T_PLN_REQUIREMENTORDER T0 
INNER JOIN {0} TT ON TT.FID=T0.FID 
";
            // Builds a table expression over the @IDS array, which is substituted for {0} so T0 is
            // joined to the given keys.
            string inSql = StringUtils.GetSqlWithCardinality(primaryKeys.Length, "@IDS", 1, true);
            var param = new SqlParam("@IDS", KDDbType.Int64, primaryKeys);
            var objs = AppServiceContext.DBService.ExecuteDynamicObject(Context, String.Format(sql, inSql), null, null, CommandType.Text, new SqlParam[] { param });

            // If none of the IDs still matches a row, no record and no log line are written.
            if (ListUtils.IsEmpty(objs))
            {
                return;
            }
            #endregion

            #region 添加PLN_MRPDELRORECORD表数据

            var delRecordInfo = AppServiceContext.MetadataService.Load(Context, FormIdConst.PLN_MRPDELRORECORD, true) as FormMetadata;
            var delRecordType = delRecordInfo.BusinessInfo.GetDynamicObjectType();
            List<DynamicObject> lstNewObjs = new List<DynamicObject>();
            foreach (var item in objs)
            {
                var newObj = new DynamicObject(delRecordType);
                // Missing values fall back to null for text, 0 for IDs and default(DateTime) for
                // the create date.
                newObj.SetDynamicObjectItemValue("BillNo", item.GetDynamicValue("FBILLNO", (string)null));
                newObj.SetDynamicObjectItemValue("DemandOrgId_Id", item.GetDynamicValue("FDEMANDORGID", (string)null));
                newObj.SetDynamicObjectItemValue("SupplyOrgId_Id", item.GetDynamicValue("FSUPPLYORGID", 0L));
                newObj.SetDynamicObjectItemValue("MaterialId_Id", item.GetDynamicValue("FMATERIALID", 0L));
                newObj.SetDynamicObjectItemValue("ComputerNo", item.GetDynamicValue("FCOMPUTERNO", (string)null));
                newObj.SetDynamicObjectItemValue("DataSource", item.GetDynamicValue("FDATASOURCE", (string)null));
                newObj.SetDynamicObjectItemValue("CreatorId_Id", item.GetDynamicValue("FCREATORID", 0L));
                newObj.SetDynamicObjectItemValue("CreateDate", item.GetDynamicValue("FCREATEDATE", default(DateTime)));
                // ComputeId ties each record to this calculation run.
                newObj.SetDynamicObjectItemValue("ComputeId", MrpGlobalDataContext.ComputeId);
                lstNewObjs.Add(newObj);
            }

            var arr = lstNewObjs.ToArray();

            MrpModelUtil.SplitSaveData(Context, arr, delRecordType);

            string msg = string.Format(
                ResManager.LoadKDString("本次计算共删除组织间需求单{0}张。", "0151515153522000028482", SubSystemType.MFG), primaryKeys.Length);
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(msg, Enu_MrpLogClass.Progress,
                Enu_MrpLogDetailClass.DeleteROPolicy, true);
            #endregion
        }

        #endregion
    }
}
