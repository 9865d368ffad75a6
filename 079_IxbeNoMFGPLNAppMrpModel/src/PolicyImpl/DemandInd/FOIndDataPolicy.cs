/*
 * MRP data policy that reads forecast orders as independent demand. It maps the forecast form's
 * FStartDate, FEndDate and FForeOrgId as the demand's date and organization fields. It delays by
 * whole bill only in plan-array run mode and adds no material-control condition. It also adds
 * query and material-filter conditions that the base class then builds on.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd
{
    //预测订单独立需求数据策略
    [MrpProgressItem("P0028", "20")]
    [StartLog("L0017")]
    [EndLog("L0018")]
    public class FOIndDataPolicy : AbstractDemandIndDataPolicy
    {
        /// <summary>
        /// Both date fields resolve to null when the target form metadata has not been loaded.
        /// </summary>
        protected override Field BizStartDateField => 
            TargetFormMetadata != null ? TargetFormMetadata.BusinessInfo.GetField("FStartDate") : null;

        protected override Field BizFinishDateField => 
            TargetFormMetadata != null ? TargetFormMetadata.BusinessInfo.GetField("FEndDate") : null;

        /// <summary>
        /// 是否按独立需求单据延期生成计划
        /// true:按单据展开 false:按单据明细展开
        /// </summary>
        protected override bool CsdDelayBill => 
            this.MrpGlobalDataContext.RunMode == Enums.PLN_MrpModel.Enu_ModelRunMode.PlanArray;

        /// <summary>
        /// Unlike the date fields, this property reads TargetFormMetadata without a null check.
        /// </summary>
        protected override Field DemandOrgField => TargetFormMetadata.BusinessInfo.GetField("FForeOrgId");
        // 预测只能独立运算
        protected override string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            // An empty string means no material-control condition is added for forecasts.
            return string.Empty;
        }

        /// <summary>
        /// Appends to SQLFrom before calling the base, so the base works with the extended FROM
        /// clause. When the run is limited to demand bills not yet computed, the inner join on the
        /// entry primary key keeps only entries whose FISMRPCAL is '0'. Otherwise all entries are
        /// read.
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            EntityTable table = queryInfo.GetEntityTable("FEntity");
            if (this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(
                    " INNER JOIN T_PLN_FORECASTENTRY FOE on FOE.FENTRYID={0} AND FOE.FISMRPCAL='0' ",
                    table.EntryPkFullFieldName);
                queryObj.SQLFrom += sb.ToString();
            }
            base.OnPrepareQueryObject(queryObj, queryInfo);
        }

        /// <summary>
        /// When the schema's first DSSubEntity has CsdTimeFence set, adds a strict check that the
        /// forecast start date is later than the material's FDTFDATE. For example, a start on the
        /// 10th with FDTFDATE on the 8th passes, while equal dates are excluded. GetQueryTableInfo
        /// supplies the alias of the table that holds the start date, so the column is qualified
        /// correctly.
        /// </summary>
        protected override string OnPrepareMaterialFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            string text = base.OnPrepareMaterialFilter(queryInfo, materialTableNameAs);
            DSSubEntity dsSubEntity = this.MrpGlobalDataContext.SchemaDataView.DSSubEntityList.FirstOrDefault();
            if (dsSubEntity.CsdTimeFence)
            {
                EntityTable queryTableInfo = GetQueryTableInfo(queryInfo, BizStartDateField);
                StringBuilder stringBuilder = new StringBuilder();
                string fieldName = BizStartDateField.FieldName;
                stringBuilder.AppendFormat(" and {0}.{1} > {2}.FDTFDATE ", queryTableInfo.TableNameAs, fieldName,
                    materialTableNameAs);
                text += stringBuilder.ToString();
            }
            return text;
        }
    }
}
