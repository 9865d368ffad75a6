/*
 * Return-type lines of production material lists are fed into MRP supply analysis. FMaterialID2 is
 * the material, the production org is the supply org, and FNeedDate2 is the finish date.
 * OnPrepareQueryObject narrows the base query with inner joins to the owning production order
 * entry, its order and the scheme's selected supply options.
 */
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Interaction;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 生产用料清单(返还件型)获取
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0051", "10")]
    public class PrdPPBOMDataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => Kingdee.BOS.Resource.ResManager.LoadKDString("生产用料清单(返还件型)", "015095000003085", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]);

        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.KdCalcSupplyPPBOM;

        /// <summary> 物料标识，用料清单专用 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialID2") as Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField;

        /// <summary> 供应组织属性 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");

        /// <summary> 重载数据过滤方法 </summary>
        protected override void OnPrepareQueryObject(Kingdee.BOS.Core.SqlBuilder.QueryObject queryObj,
            Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            // The base query must be built first: the joins below are appended to its SQLFrom and
            // refer to its alias ho.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // 只处理生产用料清单的下达生产订单转出

            // 获取返还件型所属的生产订单分录
            var targetField = TargetFormMetadata.BusinessInfo.GetField("FMoEntryId1");
            // The alias of the table holding FMoEntryId1 lets each return-type row join its
            // production order entry.
            var targetTable = GetQueryTableInfo(queryInfo, targetField);
            StringBuilder sb = new StringBuilder();
            // Only order entries whose fstatus lies strictly between the quoted values '1' and '6'
            // are kept.
            sb.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", targetTable.TableNameAs, targetField.FieldName)
                .AppendFormat(" and moe_a.fstatus>'{0}' and moe_a.fstatus<'{1}' \r\n", 1, 6);
            // The parent order must have cancel status 'A'.
            sb.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');
            // Rows pass only if the order's form and bill type are selected in this scheme's
            // supply options, matched by the schema id.
            sb.AppendFormat(" inner join t_pln_mrpsupplyoption mso on mso.fisselect='1' ");
            sb.AppendFormat(" and mso.fformid=mo.fformid ");
            sb.AppendFormat(" and mso.fbilltypeid=mo.fbilltype \r\n");
            sb.AppendFormat(" and mso.fid=ho.fid and mso.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            // Appending never replaces the base joins; an inner join drops any row that has no
            // matching entry, order or selected option.
            queryObj.SQLFrom += sb.ToString();
        }

        /// <summary> 取业务完成日期字段，完工日期、完工入库日期、计划完工日期 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field BizFinishDateField
        {
            get
            {
                // With no metadata there is no field to look up, so null is returned.
                if (null == TargetFormMetadata)
                    return null;

                return TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");
            }
        }
    }
}
