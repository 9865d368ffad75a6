/*
 * Loads sales order lines as independent MRP demand, with the delivery date as the finish date and
 * the sale organization as the demand organization. OnPrepareQueryObject first adds a join to the
 * delivery-date table and then the optional filters for uncalculated lines. It calls the base
 * last, so the base's additions follow these. The query then defaults to left joins. No control
 * filter is added, and a time-fence condition is appended to the material filter when the scheme's
 * first sub-entity enables it.
 */
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd
{
    /// <summary>
    /// 销售订单产出需求策略
    /// </summary>
    [StartLog("L0021")]
    [EndLog("L0022")]
    [MrpProgressItem("P0031", "20")] //锁定对应xml文件配置的进度条显示
    public class SOIndDataPolicy : AbstractDemandIndDataPolicy
    {
        /// <summary>
        /// 获取业务完成日期对应字段; 用于获取业务完成日期对应过滤条件;
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField(BusinessInfoConst.DeliveryDate);
                }
                return null;
            }
        }

        protected override bool CsdDelayBill
        {
            get
            {
                // Sales orders return true here, unlike FODataPolicy.
                return true;
            }
        }

        /// <summary>
        /// 需求组织字段实例
        /// </summary>
        protected override Field DemandOrgField
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField(BusinessInfoConst.SaleOrgId);
            }
        }

        /// <summary>
        /// 准备查询对象
        /// </summary>
        /// <param name="queryObj">查询对象</param>
        /// <param name="queryInfo">查询对象</param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            EntityTable mainTableEntity = queryInfo.GetEntityTable(BusinessInfoConst.FBillHead);
            EntityTable entryEntity = queryInfo.GetEntityTable(BusinessInfoConst.FSaleOrderEntry);
            //原始需求行的业务完成日期过滤时，单据头和单据体在同一层次，但不在一个实体表，所以需要单独处理（只有销售订单和MO存在此情况）
            EntityTable bizFinishEntityTable = this.GetQueryTableInfo(queryInfo, this.BizFinishDateField);
            // The table is null when the delivery-date field's table is not part of the query, and
            // then no extra join is added.
            if (bizFinishEntityTable != null)
            {
                queryObj.SQLFrom += string.Format(" \r\ninner join {0} {1} on {1}.FEntryId={2}.FEntryId "
                                                    , bizFinishEntityTable.TableName
                                                    , bizFinishEntityTable.TableNameAs
                                                    , entryEntity.TableNameAs);
            }

            //仅考虑为计算的订单行
            if (this.MrpGlobalDataContext.IsOnlyShowUnCalcSO)
            {
                StringBuilder sbCal = new StringBuilder();
                // Lines that already have any reserve link for this sales order header and entry
                // are excluded.
                sbCal.AppendFormat(" not exists(select 1 from T_PLN_RESERVELINK r where r.FDEMANDFORMID ='{0}' and r.FDEMANDINTERID ={1}  and r.FDEMANDENTRYID={2})"
                    , FormIdConst.SAL_SaleOrder, mainTableEntity.PkFullFieldName, entryEntity.EntryPkFullFieldName);
                // The NOT EXISTS clause is prefixed with " and " only when a WHERE clause already
                // exists, so an empty WHERE gets the bare clause.
                string splitStr = string.IsNullOrWhiteSpace(queryObj.SQLWhere) ? "" : " and ";
                queryObj.SQLWhere = queryObj.SQLWhere + splitStr + sbCal.ToString();
            }

            //仅考虑已经未计算的订单行
            if (this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                StringBuilder sbOnlyNoCalSale = new StringBuilder();
                // The already-calculated check happens in SQL here: the inner join keeps only
                // lines whose FISMRPCAL is '0'.
                sbOnlyNoCalSale.AppendFormat(" INNER JOIN T_SAL_ORDERENTRY_D SALED on SALED.fentryid={0} AND SALED.FISMRPCAL='0' ", entryEntity.EntryPkFullFieldName);
                queryObj.SQLFrom += sbOnlyNoCalSale.ToString();
            }

            // The base runs after these joins and conditions, so its own additions come after
            // them.
            base.OnPrepareQueryObject(queryObj, queryInfo);
        }

        protected override void OnPrepareQueryParameter(QueryBuilderParemeter para)
        {
            base.OnPrepareQueryParameter(para);
            // Set after the base call, so left join replaces whatever default join option the base
            // chose.
            para.DefaultJoinOption = QueryBuilderParemeter.JoinOption.LeftJoin;
        }

        protected override string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            return string.Empty;//销售订单与仓库控制策略无关，因此需要返回固定值，防止查询控制策略导致计划建议生成逻辑错误
        }

        protected override string OnPrepareMaterialFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            string sb = base.OnPrepareMaterialFilter(queryInfo, materialTableNameAs);
            // Only the first sub-entity's CsdTimeFence decides. The list must be non-empty, or
            // FirstOrDefault returns null and the property read throws.
            if (this.MrpGlobalDataContext.SchemaDataView.DSSubEntityList.FirstOrDefault().CsdTimeFence)
            {
                EntityTable entityTable = this.GetQueryTableInfo(queryInfo, this.BizFinishDateField);
                StringBuilder timeFenceFlter = new StringBuilder();
                string filedName = this.BizFinishDateField.FieldName;
                // Keeps only rows whose delivery date is on or before the material row's FPTFDATE.
                // The text starts with " and " because it is appended to the base filter.
                timeFenceFlter.AppendFormat(" and {0}.{1} <= {2}.FPTFDATE ", entityTable.TableNameAs, filedName, materialTableNameAs);
                sb += timeFenceFlter.ToString();
            }
            return sb;
        }
    }
}
