/*
 * Feeds production feed material entries from form PRD_FeedMtrl into the demand report under model
 * code MRP_DP_PrdFM_D. The base policy builds the query. OnPrepareQueryObject then inner-joins
 * each feed entry to its production order entry and order. Only entries tied to an order in the
 * chosen status range, with cancel status 'A' and a bill type from the PRD_MO demand-bill
 * selection, survive. The whole FBaseActualQty counts as demand, since executed is 0.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    public class PrdFMDataPolicy : AbstractDemandDataPolicy
    {
        public PrdFMDataPolicy(DataPolicyContext context) : base(context)
        {
            
        }

        #region 属性重写
        /// <summary>
        /// 获取单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillType"); }
        }

        /// <summary>
        /// 获取需求日期字段
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDate"); }
        }

        /// <summary>
        /// 获取物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId"); }
        }

        /// <summary>
        /// 子类重写基类的字段，
        /// 若为null则记录下用于过滤的原始值，在只需要过滤列表中数据而不需要放到需求列表中的情况
        /// 若重写为List.Empty，只过滤列表中数据
        /// </summary>
        protected override List<string> NeedSelectFilterFields
        {
            get { return null; }
        }

        /// <summary>
        /// 绑定算法模型(返回算法模型编码，需要在算法模型界面填入相应数据)
        /// </summary>
        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_PrdFM_D"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));// 单据编号
                items.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));// 行号
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));// 单据ID
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));// 单据分录ID
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));// 业务批号
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));// BOM版本
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));// 辅助属性
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));// 基本单位
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));// 单据状态
                items.Add(string.Format("{0} AS {1}", "FBaseActualQty", ResultStandar.BusinessQty));// 业务量
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));// 已执行量
                items.Add(string.Format("{0} AS {1}", "FBaseActualQty", ResultStandar.DemandQty)); //剩余需求量
                return items;
            }
        }

        /// <summary>
        /// 获取当前依赖订单的单据类型
        /// </summary>
        protected List<string> OrderBillTypeId 
        { 
            // Gathers the bill type IDs listed under every DemandBill key that equals PRD_MO,
            // ignoring case; with no such key the list is empty.
            get 
            {
                List<string> list = new List<string>();

                foreach (var key in this.DataPolicyContext.QueryParameter.DemandBill.Keys)
                {
                    if (StringUtils.EqualsIgnoreCase(key, "PRD_MO"))
                    {
                        list.AddRange(this.DataPolicyContext.QueryParameter.DemandBill[key]);
                    }
                }
                return list;
            } 
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            // The base call comes first, so the joins below are appended after whatever from
            // clause the base built.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            Field field = TargetFormMetadata.BusinessInfo.GetField("FMoEntryId");
            // GetQueryTableInfo resolves the alias of the table holding FMoEntryId, which the join
            // references as alias.FieldName.
            EntityTable entityTable = GetQueryTableInfo(queryInfo, field);
            System.Text.StringBuilder joinSql = new System.Text.StringBuilder();

            // The status bounds are quoted, so they compare as strings. A status must be greater
            // than '1' and less than '6', which for one-character codes keeps '2' through '5'.
            joinSql.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", entityTable.TableNameAs, field.FieldName)
                .AppendFormat(" and moe_a.fstatus>'{0}' and moe_a.fstatus<'{1}' ", 1, 6);
            joinSql.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');
            // Order bill types are quoted with embedded quotes doubled. If OrderBillTypeId is
            // empty, the clause becomes in (''), which admits only orders with an empty bill type.
            joinSql.AppendFormat(" and mo.fbilltype in ('{0}') ", string.Join("','", this.OrderBillTypeId.Select(t => (t ?? string.Empty).Replace("'", "''"))));

            // Because both joins are inner joins, a feed entry with no matching order entry or
            // order is dropped from the result.
            queryObj.SQLFrom += joinSql.ToString();
        }

        protected override string TargetFormId
        {
            get { return "PRD_FeedMtrl"; }
        }
        #endregion
    }
}
