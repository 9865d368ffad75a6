/*
 * Return-type lines of subcontract material lists are fed into MRP supply analysis. FMaterialID2
 * is the material, the subcontract org is the supply org, and FNeedDate2 is the finish date.
 * OnPrepareQueryObject keeps only rows whose subcontract request entry, request and selected
 * supply option all match, by appending inner joins to the base query.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Interaction;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 委外用料清单(返还件型)获取
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0054", "10")]
    public class SubPPBOMDataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => Kingdee.BOS.Resource.ResManager.LoadKDString("委外用料清单(返还件型)", "015095000003087", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]);

        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.KdCalcSupplySubPPBOM;

        /// <summary> 物料标识，用料清单专用 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialID2") as Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField;

        /// <summary> 供应组织属性 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FSubOrgId");

        /// <summary> 重载数据过滤方法 </summary>
        protected override void OnPrepareQueryObject(Kingdee.BOS.Core.SqlBuilder.QueryObject queryObj,
            Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            // Runs first so SQLFrom already holds the base tables, including the alias ho referred
            // to below.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // 只处理委外用料清单的下达转出

            // 获取返还件型所属的委外申请分录
            var targetField = TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId1");
            // The alias of the table holding FSubReqEntryId1 is needed to join each row to its
            // subcontract request entry.
            var targetTable = GetQueryTableInfo(queryInfo, targetField);
            StringBuilder sb = new StringBuilder();
            // Request entries are kept only with fstatus strictly between the quoted values '1'
            // and '6'.
            sb.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", targetTable.TableNameAs, targetField.FieldName)
                .AppendFormat(" and sube_a.fstatus>'{0}' and sube_a.fstatus<'{1}' \r\n", 1, 6);
            // The parent subcontract request must have cancel status 'A'.
            sb.AppendFormat(" inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' ", 'A');
            // The request's form and bill type must be selected in this scheme's supply options,
            // tied to the current schema id.
            sb.AppendFormat(" inner join t_pln_mrpsupplyoption mso on mso.fisselect='1' ");
            sb.AppendFormat(" and mso.fformid=sub.fformid ");
            sb.AppendFormat(" and mso.fbilltypeid=sub.fbilltype ");
            sb.AppendFormat(" and mso.fid=ho.fid and mso.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            // The joins are appended, so the base joins stay; rows missing any matching entry,
            // request or option drop out.
            queryObj.SQLFrom += sb.ToString();
        }

        /// <summary> 取业务完成日期字段，完工日期、完工入库日期、计划完工日期 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field BizFinishDateField
        {
            get
            {
                // A missing TargetFormMetadata gives null rather than an exception.
                if (null == TargetFormMetadata)
                    return null;

                return TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");
            }
        }
    }
}
