/*
 * Reads production material list rows as MRP demand, using the child material, production
 * organization and need date fields. Joins added to the base query keep rows whose production
 * order entry status lies in a fixed range and whose order is not cancelled. The order's form and
 * bill type must also be selected in the schema's demand options. Before processing, an optional
 * sub-strategy may replace the collected rows, and only then does the base processing run.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using Kingdee.BOS.Resource;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.Common;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 生产用料清单
    /// </summary>
    [MrpProgressItem("P0017", "10")]
    public class PrdPPBOMDataPolicy : AbstractDemandDataPolicy
    {        
        /// <summary>
        /// 日志头里面需要显示的表名
        /// </summary>
        protected override string LogKeyString { get { return ResManager.LoadKDString("生产用料清单", "015095000003064", SubSystemType.PLN); } }

        /// <summary>
        /// 日志详细记录的类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcDemPPBomInfo; }
        }
        /// <summary>
        /// 需求产品字段
        /// </summary>
        protected override BaseDataField MaterialField
        {
            get
            {
                // The material comes from field FMaterialID2; the cast gives null if that field is
                // not base data.
                var field = this.TargetFormMetadata.BusinessInfo.GetField("FMaterialID2");
                return field as BaseDataField;
            }
        }
        /// <summary>
        /// 需求方组织字段
        /// </summary>
        protected override Field DemandOrgField
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");
            }
        }
        /// <summary>
        /// 业务日期字段
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                // Null without target metadata; otherwise field FNeedDate2 supplies the date.
                return this.TargetFormMetadata == null ? null : this.TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");
            }
        }
        /// <summary>
        /// 前置处理
        /// </summary>
        /// <param name="processObjects"></param>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // Runs first, so any replacement of RelativeDataEntities is finished before the base
            // processing starts.
            this.ProcessPPbomSubStrategy(processObjects);
            base.BeforeProcessDataEntities(processObjects);
        }

        /// <summary>
        /// 生产用料清单约束
        /// </summary>
        /// <param name="processObjects"></param>
        public virtual void ProcessPPbomSubStrategy(IEnumerable<DynamicObject> processObjects)
        {
            // The provider is resolved on every call but used only when IsPPBomSubReCal is set.
            var stg = ExtendServiceProvider.GetService<SubStrategyProvider>();
            if (this.MrpGlobalDataContext.IsPPBomSubReCal)
            {
                var list = stg.PrdPPBomSubStrategy.BeforeProcessDataEntities(processObjects);
                // An empty result leaves the collected rows untouched. A non-empty one replaces
                // the contents of RelativeDataEntities in place. Assigning processObjects only
                // rebinds this method's own parameter.
                if (!list.IsEmpty())
                {
                    this.RelativeDataEntities.Clear();
                    foreach(var item in list)
                        this.RelativeDataEntities.Add(item);
                    processObjects = this.RelativeDataEntities;
                }
            }

        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // The order filter joins are appended after the FROM text built by the base class.
            this.PrepareMoFilter(queryObj, queryInfo);
        }

        /// <summary>
        /// 排除生产订单
        /// </summary>
        /// <param name="queryObj"></param>
        public virtual void PrepareMoFilter(QueryObject queryObj, QueryInfo queryInfo)
        {
            var builder = new StringBuilder();
            var field = this.TargetFormMetadata.BusinessInfo.GetField("FMoEntryId1");
            var fieldTableInfo = this.GetQueryTableInfo(queryInfo, field);
            // Joins the order entry through the row's FMoEntryId1 column. The entry's status must
            // be above '1' and below '6'.
            builder.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", fieldTableInfo.TableNameAs, field.FieldName)
                .AppendFormat(" and moe_a.fstatus {2} '{0}' and moe_a.fstatus<'{1}' \r\n", 1,
                    6, this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.ByWeek ? ">" : ">");

            // The order header must have cancel status 'A'.
            builder.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');
            // When IsOnlyNoCalDemandBill is set, only entries whose FISMRPCAL is '0' are kept.
            if (this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                builder.AppendLine(" inner join t_prd_moentry_c moe_c on moe_c.fentryId=moe_a.fentryid and moe_c.FISMRPCAL='0' ");
            }
            // The demand option must be selected, match the order's form id and bill type, and
            // belong to the current schema id. Orders of unselected bill types yield no demand.
            builder.AppendFormat(" inner join t_pln_mrpdemandoption mdo on mdo.fisselect='1' ");
            builder.AppendFormat(" and mdo.fformid=mo.fformid ");
            builder.AppendFormat(" and mdo.fbilltypeid=mo.fbilltype ");
            builder.AppendFormat(" and mdo.fid=ho.fid and mdo.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);

            queryObj.SQLFrom += builder.ToString();
        }
    }
}
