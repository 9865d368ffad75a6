/*
 * Fetches production-forecast rows for write-off. Do finds the PLN_FORECAST policy row and creates
 * the policy classes it names. It then configures and runs each FODataPolicy among them and merges
 * their rows into FODataEntities. Filters come from Configuration.WriteOffArgs, including dates,
 * forecast organisations, bill type, customers and entry IDs. SQL variables come from
 * SchemeSqlVarItems. Created policies of other types are not executed.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy
{
    /// <summary>
    /// 单据核销取数策略--生产预测单取数
    /// </summary>
    public class GetFOAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }
        [InputProperty]
        public FormMetadata ModelMetaData { get; set; }
        [InputProperty]
        public Dictionary<string, DynamicObject> ForecastDataPolicies { get; set; }
        [InputProperty]
        public Dictionary<string, string> SchemeSqlVarItems { get; set; }
        [OutputProperty]
        public DynamicObjectCollection FODataEntities { get; set; }

        public override string Name
        {
            get
            {
                return "GetFOAction";
            }
        }

        public override void Do()
        {
            #region 生产预测单
            // With no forecast policies, or no usable PLN_FORECAST entry, Do returns without
            // assigning FODataEntities.
            if (ForecastDataPolicies == null || ForecastDataPolicies.Count() == 0)
            {
                return;
            }
            DynamicObject WriteOffDataPolicy;
            if (!ForecastDataPolicies.TryGetValue("PLN_FORECAST", out WriteOffDataPolicy) || WriteOffDataPolicy == null)
            {
                return;
            }

            var lstFO = new List<DynamicObject>();

            // Policies are created anew on every Do call, in the order listed in the row's
            // DataPolicy text.
            var lst3rdPolicies = WriteOffDataPolicyUtil.CreateWriteOffDataPolicies(Context, WriteOffDataPolicy, EventProxy);
            foreach (AbstractWriteOffDataPolicy policy in lst3rdPolicies)
            {
                var fo = policy as FODataPolicy;
                if (fo != null)
                {// 生产预测取数
                    // All filters are assigned before Execute is called. Forecast organisations
                    // are used here rather than write-off organisations, and ToList gives the
                    // policy its own list.
                    fo.StartDate = Configuration.WriteOffArgs.StartDate;
                    fo.EndDate = Configuration.WriteOffArgs.EndData;
                    fo.BizOrgScope = Configuration.WriteOffArgs.ForecastOrgs.ToList();
                    fo.SchemeSqlVarItems = SchemeSqlVarItems;
                    fo.ForecastBilltype = Configuration.WriteOffArgs.ForecastBillType;
                    fo.CustomerIds = Configuration.WriteOffArgs.CustomerIds;
                    fo.FoEntryids = Configuration.WriteOffArgs.FoEntryids;

                    policy.Execute();
                    // Rows from several forecast policies are concatenated in policy order,
                    // without removing duplicates.
                    lstFO.AddRange(policy.RelativeDataEntities);
                }
            }

            //--合并生产预测数据
            FODataEntities = new DynamicObjectCollection(ModelMetaData.BusinessInfo.GetDynamicObjectType(), null);
            // The output collection takes its type from the model form, and rows are added in
            // fetch order.
            foreach (var dyn in lstFO)
            {
                FODataEntities.Add(dyn);
            }

            #endregion
        }
    }
}
