/*
 * Filters the rows of a general stock in/out sequence report and then overwrites amounts and
 * prices from a per-dimension table. BeforeActionExecute stores BillFormId and BizOrgIds and can
 * cancel a configuration row through the form whitelist or through the ReportId option.
 * OnPreQueryParameter then appends form-based SQL conditions, and AfterSaveAction runs after the
 * base save to refresh amount and price on the result table. Unlike the estimate plug-in, it has
 * no cost-estimate flag, no user filter conditions and no voucher-group renumbering.
 */
namespace IxbeNo.FIN.HS.App.Report.PlugIn
{
    using Kingdee.BOS;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.FIN.App.Core;
    using IxbeNo.FIN.Core;
    using IxbeNo.FIN.Core.PlugIn;
    using IxbeNo.FIN.Core.PlugIn.Arg;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class GetOutInStockSeqRptPlugIn : AbstractOutInStockSeqPlugIn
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

        public override void OnInitalContext(InitalArgs e)
        {
            // Only the base setup runs, and no extra configuration columns are requested.
            base.OnInitalContext(e);
        }

        /// <summary>
        /// 单据执行前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeActionExecute(BeforeExecuteArgs e)
        {
            BillFormId = Convert.ToString(e.ConfigRow["FBillFromId"]);
            string inoutType = Convert.ToString(e.ConfigRow["FInOutIndex"]);
            List<long> anotherOrgIds;
            // When the BizOrgId option is absent, BizOrgIds keeps any value set earlier on this
            // instance.
            if (e.Option.TryGetVariableValue<List<long>>("BizOrgId", out anotherOrgIds))
            {
                BizOrgIds = anotherOrgIds;
            }

            // A null or empty FormIds accepts every form, and the comparison ignores case.
            if (FormIds != null && FormIds.Count > 0 && !FormIds.Contains(BillFormId, StringComparer.OrdinalIgnoreCase))
            {
                e.Cancel = true;
                return;
            }

            string reportId = string.Empty;
            // Without a ReportId option, or with an id other than the two cases below, no row is
            // cancelled here.
            if (e.Option.TryGetVariableValue<string>("ReportId", out reportId))
            {
                switch (reportId)
                {
                    // The purchase report drops transfer-in and transfer-out rows whose
                    // FInOutIndex is "0".
                    case "HS_PURCHASE":
                        //采购出入库序时簿(报表)过滤出入库单的调拨单
                        if ((StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFEROUT") && StringUtils.EqualsIgnoreCase(inoutType, "0"))
                            || (StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFERIN") && StringUtils.EqualsIgnoreCase(inoutType, "0")))
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                    // The sales report drops transfer-in and transfer-out rows whose FInOutIndex
                    // is "1".
                    case "HS_SALESLIST":
                        //销售出入库序时簿(报表)过滤出入库单的调拨单
                        if ((StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFERIN") && StringUtils.EqualsIgnoreCase(inoutType, "1"))
                          || (StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFEROUT") && StringUtils.EqualsIgnoreCase(inoutType, "1")))
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                }
            }


        }


        /// <summary>
        /// 查询参数构造之前，修改相应的查询参数 传入到DaoQuery
        /// </summary>
        /// <param name="e"></param>
        public override void OnPreQueryParameter(OnPreQueryParam e)
        {
            // Transfer-in excludes rows by FOWNEROUTID and transfer-out by FOWNERINID, using the
            // ids in BizOrgIds as an unquoted NOT IN list.
            if (StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFERIN") || StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFEROUT"))
            {
                if (!ListUtils.IsEmpty(this.BizOrgIds))
                {
                    string bizOrgField = StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_TRANSFERIN") ? "FOWNEROUTID" : "FOWNERINID";
                    e.QueryParam.FilterClauseWihtKey += string.Format(" AND {0} NOT IN ({1}) ", bizOrgField, string.Join(",", this.BizOrgIds));
                }
            }
            //赊销、采购入库过滤业务类型为寄售的数据
            if (StringUtils.EqualsIgnoreCase(this.BillFormId, "STK_InStock") || StringUtils.EqualsIgnoreCase(this.BillFormId, "PUR_MRB"))
            {
                // Unlike the estimate plug-in, only business type 'WW' is excluded here, with no
                // FISGENFORIOS condition.
                e.QueryParam.FilterClauseWihtKey += string.Format(" AND FBusinessType <> 'WW' ");
            }
        }

        /// <summary>
        /// 保存操作行为之后，处理暂估入库单的成本估价
        /// </summary>
        /// <param name="e"></param>
        public override void AfterSaveAction(AfterSaveActionArgs e)
        {
            // The base save must run first so that e.TableName holds the saved rows.
            base.AfterSaveAction(e);

            //获取维度ID
            long dimensionId = AppServiceContext.CommonService.GetDimensionIDByAcctPolicy(Context, e.OutInSeqParam.AcctgSystemId, e.OutInSeqParam.AcctgOrgId,
                e.OutInSeqParam.AcctgPolicyId);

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
                // A dimension id of zero or less leaves the amounts taken from the bills.
                return;
            }

            string billFormId = Convert.ToString(configRow["FBILLFROMID"]);
            //暂估单不再回填价格
            if (StringUtils.EqualsIgnoreCase(billFormId, "HS_AdjustmentBill"))
            {
                // Rows configured for HS_AdjustmentBill are not updated.
                return;
            }
            var entityKey = Convert.ToString(configRow["FMATERIALFIELD"]).Split('.').FirstOrDefault();
            Entity entityElement = sourceBusinessInfo.GetField(entityKey).Entity;
            // The source table is the entity table, found from the part of FMATERIALFIELD before
            // the first dot, plus "_C"; when it is absent, nothing changes.
            string fromTable = string.Format("{0}_C", entityElement.TableName);
            //单据表 不存在 扩展核算维度表，价格不需要调整
            if (!DBUtils.IsExistTable(Context, fromTable))
            {
                return;
            }

            //金额、成本估价
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("MERGE INTO {0} U0 USING ( ", targetTable);

            // RETURN rows receive the negated local amount, e.g. 500 becomes -500.
            sb.AppendFormat("SELECT T0.FENTRYID,CASE T0.FTransferDirect WHEN 'RETURN' THEN  -1*T1.FAMOUNT_LC ELSE T1.FAMOUNT_LC END AS FAMOUNT_LC ,T1.FPRICE FROM {0} T0 ", targetTable);
            // Only rows of this form and dimension with a positive amount and price are used, so
            // rows without such a match keep their saved values.
            sb.AppendFormat("INNER JOIN {0} T1 ON T0.FBILLFROMID = '{1}' AND T0.FBILLENTRYID = T1.FENTRYID AND T1.FDIMENSIONID = {2}  AND T1.FAMOUNT_LC>0 AND T1.FPRICE>0) U1 ", fromTable, billFormId, dimensionId);
            // Only FAMOUNT and FPRICE are overwritten, and only on matched rows.
            sb.AppendFormat("ON (U0.FENTRYID = U1.FENTRYID) WHEN MATCHED THEN UPDATE SET U0.FAMOUNT = U1.FAMOUNT_LC,U0.FPRICE = U1.FPRICE ");

            //4 更新出入库核算序时簿
            DBUtils.Execute(Context, sb.ToString());
        }
    }
}
