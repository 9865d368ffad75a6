/*
 * Provides the supply data policy for the SUB_PPBOM form. It maps the form's date, material,
 * organization and upstream-document fields, and lists the columns and quantity expressions the
 * base query selects. OnPrepareQueryObject then widens the FROM clause: each row is joined to
 * t_sub_reqorderentry through FSubReqEntryId1 and then to that entry's t_sub_reqorder header. Only
 * lines whose request entry passes the status filter, and whose header is uncancelled and of a
 * requested bill type, survive. The bill types come from BillTypeId, and JoinSqlValues turns both
 * the status list and the bill type list into quoted SQL lists.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 供料单
    /// </summary>
    public class SubPPBOMDataPolicy : AbstractSupplyDataPolicy
    {
        public SubPPBOMDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        #region 供料单字段映射
        /// <summary>
        /// 单据类型
        /// 转子阶段没有单据类型
        /// </summary>
        protected override Field BillTypeField
        {
            // Returns null rather than a field; bill type filtering for this form happens on the
            // joined request header, using BillTypeId inside OnPrepareQueryObject.
            get { return null; }
        }

        /// <summary>
        /// 供料日期
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FNeedDate2"); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialID2"); }
        }

        /// <summary>
        /// 需求组织
        /// </summary>
        protected override Field OrgField
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField("FSupplyOrg");
            }
        }
        #endregion

        #region 上游单据内码、行内码字段映射
        /// <summary>
        /// These five fields give each line's upstream document reference: bill number, line
        /// sequence, source form, header id and entry id.
        /// </summary>
        protected override Field DBillNo
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSALEORDERNO"); }
        }

        protected override Field DSeq
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrderEntrySeq"); }
        }

        protected override Field DFormId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FReqSrc"); }
        }

        protected override Field DInterId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrderId"); }
        }

        protected override Field DEntryId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrderEntryId"); }
        }
        #endregion

        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_SubPPBOM_S"; }
        }

        /// <summary>
        /// 执行数量设置为0。
        /// </summary>
        protected override List<string> SelectedItems
        {
            get
            {
                // Extends the base column list with aliases read by ResultStandar name; this
                // form's keys for BOM and base unit are FBomId2 and FBaseUnitID1.
                List<string> selectedItems = base.SelectedItems;
                selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                selectedItems.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                selectedItems.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FBomId2", ResultStandar.BomId));
                selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropID", ResultStandar.AuxPropId));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitID1", ResultStandar.BaseUnitId));
                selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                // Business and supply quantity are both the picked quantity less the three return
                // quantities, e.g. picked 100 with returns of 10, 5 and 3 gives 82 for each.
                selectedItems.Add(string.Format("{0} AS {1}",
                        @"FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty", ResultStandar.BusinessQty));
                selectedItems.Add(string.Format("{0} AS {1}",
                        @"0", ResultStandar.ExcuteQty));
                selectedItems.Add(string.Format("{0} AS {1}",
                        @"FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty", ResultStandar.SupplyQty));
                return selectedItems;
            }
        }

      
        /// <summary>
        /// Same entry id key that SelectedItems aliases to ResultStandar.EntryId.
        /// </summary>
        public override string GetEntryId
        {
            get { return "FEntity_FEntryID"; }
        }

        protected override List<string> BillTypeId
        {
            get
            {
                // Collects bill type ids from every SupplyBill entry whose key matches
                // SUB_SUBREQORDER ignoring case; other keys are skipped, so with no match the list
                // comes back empty.
                List<string> billTypeIdList = new List<string>();

                foreach (var key in this.DataPolicyContext.QueryParameter.SupplyBill.Keys)
                {
                    if (!key.EqualsIgnoreCase("SUB_SUBREQORDER"))
                    {
                        continue;
                    }

                    billTypeIdList.AddRange(this.DataPolicyContext.QueryParameter.SupplyBill[key]);
                }
                return billTypeIdList;
            }
        }

        /// <summary>
        /// 重写是为了关联表属性
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // Base preparation runs first, so the joins below are appended after whatever SQLFrom
            // already holds.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            //关联 转子需求单信息表 过滤转子需求单状态
            Field field = this.TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId1");
            // Resolves the alias of the table that holds FSubReqEntryId1 so the join can reference
            // that column; being inner joins, rows without a matching request entry and header
            // drop out.
            EntityTable entityTable = GetQueryTableInfo(queryInfo, field);
            StringBuilder stringBuilder = new StringBuilder();
            // Without chosen statuses, an entry is kept when its fstatus lies strictly between '1'
            // and '6' as quoted values; otherwise only listed statuses pass, e.g. SubStatus [2, 3]
            // yields fstatus IN ('2','3').
            if (ListUtils.IsEmpty(this.DataPolicyContext.QueryParameter.SubStatus))
            {
                stringBuilder.AppendFormat(
                       " inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", entityTable.TableNameAs, field.FieldName)
                   .AppendFormat(" and sube_a.fstatus>'{0}' and sube_a.fstatus<'{1}' \r\n", 1, 6);
            }
            else
            {
                stringBuilder.AppendFormat(
                       " inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", entityTable.TableNameAs, field.FieldName)
                   .AppendFormat(" and sube_a.fstatus IN ('{0}') \r\n", JoinSqlValues(this.DataPolicyContext.QueryParameter.SubStatus));
            }

          
            //关联 转子需求单信息表 过滤未取消的转子需求单
            //关联 转子需求单信息表 过滤相关的转子需求单
            stringBuilder.AppendFormat(" inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' "
                    , 'A')
                .AppendFormat(" and sub.fbilltype in ('{0}') ", JoinSqlValues(BillTypeId));
            // The header join keeps only request orders whose fcancelstatus is 'A' and whose
            // fbilltype is in BillTypeId; both joins are appended together here.
            queryObj.SQLFrom += stringBuilder.ToString();
        }

        /// <summary>
        /// Doubles each single quote and joins values with ',' so the caller's surrounding quotes
        /// finish the list, e.g. [A, B'C] becomes A','B''C and, inside ('{0}'), ('A','B''C').
        /// </summary>
        private static string JoinSqlValues(IEnumerable<string> values)
        {
            return string.Join("','", values.Select(v => v == null ? null : v.Replace("'", "''")));
        }

        protected override string TargetFormId
        {
            // Form id for this policy; every field key above is resolved against
            // TargetFormMetadata.
            get { return "SUB_PPBOM"; }
        }
    }
}
