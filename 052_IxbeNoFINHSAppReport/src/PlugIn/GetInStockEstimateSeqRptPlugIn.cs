/*
 * Builds the filtered detail rows of a stock-in cost-estimate sequence report and then rewrites
 * their amounts and prices. Per configuration row, BeforeActionExecute decides whether the row
 * runs at all and stores BillFormId and BizOrgIds. OnPreQueryParameter reads those values and the
 * report's custom filter to append SQL conditions to the base query. After the base save,
 * AfterSaveAction renumbers voucher groups for the selected period and overwrites amount and price
 * from a per-dimension companion table. RptFilter, SelectYear and SelectPeriod are set from
 * outside and are only read here.
 */
namespace IxbeNo.FIN.HS.App.Report.PlugIn
{
    using Kingdee.BOS;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.FIN;
    using IxbeNo.FIN.App.Core;
    using IxbeNo.FIN.Core;
    using IxbeNo.FIN.Core.PlugIn;
    using IxbeNo.FIN.Core.PlugIn.Arg;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    public class GetInStockEstimateSeqRptPlugIn : AbstractOutInStockSeqPlugIn
    {
        /// <summary>
        /// FORMID白名单(为空不过滤)
        /// </summary>
        public List<string> FormIds { get; set; }
        /// <summary>
        /// 单据FORMID
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 不需要查不同经营组织的ID白名单
        /// </summary>
        public List<long> BizOrgIds { get; set; }

        /// <summary>
        /// 报表过滤参数
        /// </summary>
        public IRptParams RptFilter { get; set; }

        /// <summary>
        /// 选择年份
        /// </summary>
        public int SelectYear { get; set; }

        /// <summary>
        /// 选择会计期间
        /// </summary>
        public int SelectPeriod { get; set; }

        /// <summary>
        /// 维度ID
        /// </summary>
        public long DimensionID { get; set; }

        public override void OnInitalContext(InitalArgs e)
        {
            base.OnInitalContext(e);
            // Adds FISCOSTESTIMATE to the configuration columns; BeforeActionExecute reads that
            // column from e.ConfigRow to decide whether the row runs.
            e.ConfigColumnKeys.Add("FISCOSTESTIMATE");
        }

        /// <summary>
        /// 单据执行前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeActionExecute(BeforeExecuteArgs e)
        {
            // A configuration row flagged "0" is cancelled before BillFormId is set, so the later
            // steps never run for it.
            if (e.ConfigRow["FISCOSTESTIMATE"].ToString() == "0")
            {
                e.Cancel = true;
                return;
            }
            BillFormId = Convert.ToString(e.ConfigRow["FBillFromId"]);
            string inoutType = Convert.ToString(e.ConfigRow["FInOutIndex"]);
            List<long> anotherOrgIds;
            // The BizOrgId option replaces BizOrgIds only when present; otherwise the list from an
            // earlier call on this instance stays in use.
            if (e.Option.TryGetVariableValue<List<long>>("BizOrgId", out anotherOrgIds))
            {
                BizOrgIds = anotherOrgIds;
            }

            // Whitelist check: a null or empty FormIds lets every form through, and matching
            // ignores case, so an entry "STK_INSTOCK" accepts "STK_InStock".
            if (FormIds != null && FormIds.Count > 0 && !FormIds.Contains(BillFormId, StringComparer.OrdinalIgnoreCase))
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// 查询参数构造之前，修改相应的查询参数 传入到DaoQuery
        /// </summary>
        /// <param name="e"></param>
        public override void OnPreQueryParameter(OnPreQueryParam e)
        {
            // For transfers, rows whose opposite owner organisation is in BizOrgIds are excluded:
            // transfer-in checks FOWNEROUTID and transfer-out checks FOWNERINID.
            if (StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFERIN") || StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFEROUT"))
            {
                if (!ListUtils.IsEmpty(this.BizOrgIds))
                {
                    string bizOrgField = StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFERIN") ? "FOWNEROUTID" : "FOWNERINID";
                    // The ids are joined unquoted, e.g. BizOrgIds {100, 200} adds " AND
                    // FOWNEROUTID NOT IN (100,200) ".
                    e.QueryParam.FilterClauseWihtKey += string.Format(" AND {0} NOT IN ({1}) ", bizOrgField, string.Join(",", this.BizOrgIds));
                }
            }
            //赊销、采购入库过滤业务类型为寄售的数据
            if (StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_InStock") || StringUtils.EqualsIgnoreCase(this.BillFormId, "PUR_MRB"))
            {
                // Besides excluding business type 'WW', these forms also require FISGENFORIOS='0'.
                e.QueryParam.FilterClauseWihtKey += string.Format(" AND FBusinessType <> 'WW' and FISGENFORIOS='0'  ");
            }

            if (StringUtils.EqualsIgnoreCase(this.BillFormId, "PRD_INSTOCK") || StringUtils.EqualsIgnoreCase(this.BillFormId, "PRD_RetStock"))
            {
                // For production stock-in and return, the department column named in FDEPTFIELD
                // must be greater than zero.
                e.QueryParam.FilterClauseWihtKey += string.Format(" AND {0} >0 ", Convert.ToString(e.ConfigRow["FDEPTFIELD"]));
            }
            // Without a custom filter the method stops here, keeping only the form-based
            // conditions already appended.
            if (this.RptFilter == null || this.RptFilter.FilterParameter == null || this.RptFilter.FilterParameter.CustomFilter == null) { return; }
            DynamicObject customFilter = this.RptFilter.FilterParameter.CustomFilter;
            StringBuilder sb = new StringBuilder();

            // Bill numbers are compared as text, and single quotes are doubled so the value stays
            // inside its SQL literal.
            if (!string.IsNullOrEmpty(Convert.ToString(customFilter["FSTARTBILLNO"])))
            {
                sb.AppendFormat(" and {0}>='{1}' ", e.ConfigRow["FBillNoKey"], Convert.ToString(customFilter["FSTARTBILLNO"]).Replace("'", "''"));
            }

            if (!string.IsNullOrEmpty(Convert.ToString(customFilter["FENDBILLNO"])))
            {
                sb.AppendFormat(" and {0}<='{1}' ", e.ConfigRow["FBillNoKey"], Convert.ToString(customFilter["FENDBILLNO"]).Replace("'", "''"));
            }

            // The bill-type condition needs both a configured bill type column and at least one
            // selected type; selecting A and B gives " and <column> in ('A','B') ".
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(e.ConfigRow["FBillTypeId"])) && !ListUtils.IsEmpty(customFilter["FBillType"] as DynamicObjectCollection))
            {
                var billTypes = (customFilter["FBillType"] as DynamicObjectCollection).Select(i => Convert.ToString(i["FBillType_ID"]).Replace("'", "''")).ToList();
                sb.AppendFormat(" and {0} in ('{1}') ", Convert.ToString(e.ConfigRow["FBillTypeId"]), string.Join("','", billTypes));
            }

            string materialField = e.ConfigRow["FMaterialField"].ToString();
            DynamicObjectCollection materialids = customFilter["MATERIALID"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(materialids))
            {
                // Several selected materials become an IN list of distinct numbers, while a single
                // material is used only as a lower bound (>=) on the material number.
                if (materialids.Count > 1)
                {
                    var mtlIds = materialids.Select(i => Convert.ToString((i["MATERIALID"] as DynamicObject)["NUMBER"]).Replace("'", "''")).Distinct().ToList();
                    sb.AppendFormat(" and {0}.FNUMBER in ('{1}') ", materialField, string.Join("','", mtlIds));
                }
                else if (materialids.Count == 1)
                {
                    sb.AppendFormat(" and {0}.FNUMBER>='{1}' ", materialField, (materialids[0]["MATERIALID"] as DynamicObject)["Number"].ToString().Replace("'", "''"));
                }

            }
            // The upper material bound is added whenever an end material is chosen, whether or not
            // start materials were selected.
            if (Convert.ToInt64(customFilter["ENDMATERIALID_Id"]) != 0)
            {
                sb.AppendFormat(" and {0}.FNUMBER<='{1}' ", materialField, (customFilter["ENDMATERIALID"] as DynamicObject)["Number"].ToString().Replace("'", "''"));
            }

            // 限定物料选择框为只可为"基本存货"的物料
            string matPropFilter = CommonFunction.GetMaterialPropertyFilter("", string.Format("{0}.FERPCLSID", materialField));
            // An empty property filter adds nothing, so no material-property restriction applies.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(matPropFilter))
            {
                sb.AppendFormat(" and {0} ", matPropFilter);
            }
            // When the configuration names a give-away column and the user has not ticked
            // FGiveAway, give-away lines are excluded.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(e.ConfigRow["FGiveAwayField"]))
                && !Convert.ToBoolean(customFilter["FGiveAway"]))
            {
                sb.AppendFormat(" and {0}='0' ", Convert.ToString(e.ConfigRow["FGiveAwayField"]));
            }
            if (StringUtils.EqualsIgnoreCase(BillFormId, "STK_InStock") || StringUtils.EqualsIgnoreCase(BillFormId, "PUR_MRB")
                || StringUtils.EqualsIgnoreCase(BillFormId, "PUR_PropertyConvert"))
            {
                //采购、暂估的报表，增加过滤已核销数据
                var entityKey = Convert.ToString(e.ConfigRow["FMATERIALFIELD"]).Split('.').FirstOrDefault();
                // The entity key is the part of FMATERIALFIELD before the first dot, e.g.
                // "FEntity.FMaterialId" gives "FEntity", and its table name plus "_CH" names the
                // companion table.
                Entity entityElement = e.SourceBusinessInfo.GetField(entityKey).Entity;
                string tableName = string.Format("{0}_CH", entityElement.TableName);
                // The write-off exclusion is added only when that companion table exists.
                if (DBUtils.IsExistTable(Context, tableName))
                {
                    // Entries with a matching row in T_HS_PURHOOKLOGENTRY for this bill type are
                    // dropped from the report.
                    sb.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM {0} A INNER JOIN T_HS_PURHOOKLOGENTRY B ON B.FHOOKEDBILLENTRYID=A.FENTRYID  ", tableName);
                    sb.AppendFormat(" WHERE A.FENTRYID={0} AND B.FBILLTYPEID={1})", e.ConfigRow["FEntryQutryKey"].ToString(), e.ConfigRow["FBillTypeId"].ToString());
                }
            }

            // Every collected condition starts with "and", so the whole block can be appended to
            // the existing filter at once.
            e.QueryParam.FilterClauseWihtKey += sb.ToString();
        }

        /// <summary>
        /// 保存操作行为之后，处理暂估入库单的成本估价
        /// </summary>
        /// <param name="e"></param>
        public override void AfterSaveAction(AfterSaveActionArgs e)
        {
            // The base save runs first so the result table named by e.TableName holds the rows
            // that the following updates change.
            base.AfterSaveAction(e);

            //获取维度ID
            long dimensionId = AppServiceContext.CommonService.GetDimensionIDByAcctPolicy(Context, e.OutInSeqParam.AcctgSystemId, e.OutInSeqParam.AcctgOrgId,
                e.OutInSeqParam.AcctgPolicyId);

            //更新核算后重新计算组号 
            var count = DBUtils.ExecuteScalar<int>(Context, $"select count(1) as fcount from {e.TableName}", 0);

            // The period is encoded as year*100+period (period 3 of year Y becomes Y*100+3), and
            // the same value is passed as start and end, so a single period is renumbered using
            // the current row count of the result table.
            HSRptCommonfunction.UpdateVoucherGroupNo(Context, e.OutInSeqParam.AcctgSystemId, e.OutInSeqParam.AcctgOrgId, e.OutInSeqParam.AcctgPolicyId, SelectYear * 100 + SelectPeriod, SelectYear * 100 + SelectPeriod, e.TableName, "FBILLFROMID", "FBILLID", "FVOUCHERBILLNO", count, "FISVOUCHER");

            //平均单价来源成本维度表
            this.UpdateDimensionAmount(e.ConfigRow, e.SourceBusinessInfo, dimensionId, e.TableName);
        }

        /// <summary>
        /// 更新入库暂估单据的成本估价
        /// </summary>
        /// <param name="configRow"></param>
        /// <param name="sourceBusinessInfo"></param>
        /// <param name="dimensionId"></param>
        private void UpdateDimensionAmount(DynamicObject configRow, BusinessInfo sourceBusinessInfo, long dimensionId, string targetTable)
        {
            //核算维度为空，则按单据金额核算
            if (dimensionId <= 0)
            {
                // A dimension id of zero or less means no accounting dimension applies, and the
                // rows keep the amounts taken from the bills.
                return;
            }

            string billFormId = Convert.ToString(configRow["FBILLFROMID"]);
            //暂估单不再回填价格
            if (StringUtils.EqualsIgnoreCase(billFormId, "HS_AdjustmentBill"))
            {
                // Rows configured for HS_AdjustmentBill are left unchanged.
                return;
            }
            var entityKey = Convert.ToString(configRow["FMATERIALFIELD"]).Split('.').FirstOrDefault();
            Entity entityElement = sourceBusinessInfo.GetField(entityKey).Entity;
            // The companion table is the entity table name plus "_C"; when it does not exist,
            // nothing is updated.
            string fromTable = string.Format("{0}_C", entityElement.TableName);
            //单据表 不存在 扩展核算维度表，价格不需要调整
            if (!DBUtils.IsExistTable(Context, fromTable))
            {
                return;
            }

            //金额、成本估价
            StringBuilder sb = new StringBuilder();
            // MERGE updates the result table in place, and only rows that match the source set
            // change.
            sb.AppendFormat("MERGE INTO {0} U0 USING ( ", targetTable);

            // A RETURN direction negates the local amount, e.g. FAMOUNT_LC 500 becomes -500, while
            // the price is copied unchanged.
            sb.AppendFormat("SELECT T0.FENTRYID,CASE T0.FTransferDirect WHEN 'RETURN' THEN  -1*T1.FAMOUNT_LC ELSE T1.FAMOUNT_LC END AS FAMOUNT_LC ,T1.FPRICE ");
            sb.AppendFormat(" FROM {0} T0 ", targetTable);
            // The source rows are limited to this form, joined by bill entry id, for this
            // dimension, and to rows with a positive amount and price, so rows with a zero amount
            // or price keep their original values.
            sb.AppendFormat("INNER JOIN {0} T1 ON T0.FBILLFROMID = '{1}' AND T0.FBILLENTRYID = T1.FENTRYID AND T1.FDIMENSIONID = {2}  AND T1.FAMOUNT_LC>0 AND T1.FPRICE>0) U1 ", fromTable, billFormId, dimensionId);
            // Only FAMOUNT and FPRICE are overwritten; the other columns of the result row stay as
            // saved.
            sb.AppendFormat("ON (U0.FENTRYID = U1.FENTRYID) WHEN MATCHED THEN UPDATE SET U0.FAMOUNT = U1.FAMOUNT_LC,U0.FPRICE = U1.FPRICE ");

            //4 更新出入库核算序时簿
            DBUtils.Execute(Context, sb.ToString());
        }

    }
}
