/*
 * Fetches production-requirement rows for write-off. Do finds the PLN_REQUIREMENTORDER policy row
 * in WriteOffDataPolicies and creates the policy classes it names. It then configures and runs
 * each RODataPolicy and merges their rows into RODataEntities. Filters come from
 * Configuration.WriteOffArgs: approval and close flags, write-off organisations, dates and source
 * bill type. SchemeSqlVarItems supplies SQL variables, and created policies of other types are not
 * executed.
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
    /// 单据核销取数策略--生产需求单取数
    /// </summary>
    public class GetROAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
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
        public Dictionary<string, DynamicObject> WriteOffDataPolicies { get; set; }
        [InputProperty]
        public Dictionary<string, string> SchemeSqlVarItems { get; set; }
        [OutputProperty]
        public DynamicObjectCollection RODataEntities { get; set; }

        public override string Name
        {
            get
            {
                return "GetROAction";
            }
        }

        public override void Do()
        {
            #region 生产需求单
            // With no policies, or no usable PLN_REQUIREMENTORDER entry, Do returns without
            // assigning RODataEntities.
            if (WriteOffDataPolicies == null || WriteOffDataPolicies.Count() == 0)
            {
                return;
            }
            DynamicObject WriteOffDataPolicy;
            if (!WriteOffDataPolicies.TryGetValue("PLN_REQUIREMENTORDER", out WriteOffDataPolicy) || WriteOffDataPolicy == null)
            {
                return;
            }
            var lstRO = new List<DynamicObject>();
            // Policies are created anew on every Do call, in the order listed in the row's
            // DataPolicy text.
            var lst3rdPolicies = WriteOffDataPolicyUtil.CreateWriteOffDataPolicies(Context, WriteOffDataPolicy, EventProxy);
            foreach (AbstractWriteOffDataPolicy policy in lst3rdPolicies)
            {
                var ro = policy as RODataPolicy;
                if (ro != null)
                {// 生产需求单取数
                    // The flags and filters are set before Execute. Write-off organisations are
                    // used here rather than forecast organisations, and ToList gives each policy
                    // its own copy.
                    ro.IsCalcUnApprove = Configuration.WriteOffArgs.IsCalcUnApprove;
                    ro.IsCloseRoCalc = Configuration.WriteOffArgs.IsCloseRoCalc;
                    ro.BizOrgScope = Configuration.WriteOffArgs.WriteOffOrgs.ToList();
                    ro.StartDate = Configuration.WriteOffArgs.StartDate;
                    ro.EndDate = Configuration.WriteOffArgs.EndData;
                    ro.SchemeSqlVarItems = SchemeSqlVarItems;
                    ro.SrcBillType = Configuration.WriteOffArgs.SrcBillType;
                    policy.Execute();
                    // Rows from several requirement policies are concatenated in policy order,
                    // without removing duplicates.
                    lstRO.AddRange(policy.RelativeDataEntities);
                }
            }
            //--合并生产需求数据
            RODataEntities = new DynamicObjectCollection(ModelMetaData.BusinessInfo.GetDynamicObjectType(), null);
            // Merged rows go into a collection typed by the model form, in fetch order.
            foreach (var dyn in lstRO)
            {
                RODataEntities.Add(dyn);
            }
            #endregion
        }
    }
}
