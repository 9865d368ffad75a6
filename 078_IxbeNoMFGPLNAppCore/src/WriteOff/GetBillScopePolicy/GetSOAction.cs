/*
 * Fetches sales-order rows for write-off. Do finds the SAL_SaleOrder policy row in
 * WriteOffDataPolicies and creates the policy classes it names. It then configures and runs each
 * SODataPolicy and merges their rows into SODataEntities. Filters come from
 * Configuration.WriteOffArgs: dates, approval and close flags, the unshipped-quantity switch,
 * DateDay, write-off organisations, source bill type, customers and sales-order entry IDs.
 * SchemeSqlVarItems supplies SQL variables. Created policies of other types are not executed, and
 * Do does not assign SOWriteOffResults.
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
    /// 单据核销取数策略--销售订单取数
    /// </summary>
    public class GetSOAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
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
        public DynamicObjectCollection SODataEntities { get; set; }
        [OutputProperty]
        public IEnumerable<DynamicObject> SOWriteOffResults { get; set; }

        public override string Name
        {
            get
            {
                return "GetSOAction";
            }
        }

        public override void Do()
        {
            #region 销售订单
            // With no policies, or no usable SAL_SaleOrder entry, Do returns without assigning
            // SODataEntities.
            if (WriteOffDataPolicies == null || WriteOffDataPolicies.Count() == 0)
            {
                return;
            }
            DynamicObject WriteOffDataPolicy;
            if (!WriteOffDataPolicies.TryGetValue("SAL_SaleOrder", out WriteOffDataPolicy) || WriteOffDataPolicy == null)
            {
                return;
            }

            var lstSO = new List<DynamicObject>();

            // Policies are created anew on every Do call, in the order listed in the row's
            // DataPolicy text.
            var lst3rdPolicies = WriteOffDataPolicyUtil.CreateWriteOffDataPolicies(Context, WriteOffDataPolicy, EventProxy);
            foreach (AbstractWriteOffDataPolicy policy in lst3rdPolicies)
            {
                var so = policy as SODataPolicy;
                if (so != null)
                {
                    // 销售订单取数
                    so.StartDate = Configuration.WriteOffArgs.StartDate;
                    // Every filter is copied onto the policy before Execute, including
                    // UnshippedQtyOnly and DateDay, which are passed through unchanged.
                    so.EndDate = Configuration.WriteOffArgs.EndData;
                    so.IsCalcUnApprove = Configuration.WriteOffArgs.IsCalcUnApprove;
                    so.IsCloseCalc = Configuration.WriteOffArgs.IsCloseCalc;
                    so.UnshippedQtyOnly = Configuration.WriteOffArgs.UnshippedQtyOnly;
                    so.DateDay = Configuration.WriteOffArgs.DateDay;
                    // ToList gives each policy its own copy of the write-off organisation list.
                    so.BizOrgScope = Configuration.WriteOffArgs.WriteOffOrgs.ToList();
                    so.SchemeSqlVarItems = SchemeSqlVarItems;
                    so.SrcBillType = Configuration.WriteOffArgs.SrcBillType;
                    so.CustomerIds = Configuration.WriteOffArgs.CustomerIds;
                    so.SoEntryids = Configuration.WriteOffArgs.SoEntryids;

                    policy.Execute();
                    // Rows from several sales-order policies are concatenated in policy order,
                    // without removing duplicates.
                    lstSO.AddRange(policy.RelativeDataEntities);
                }
            }

            //--合并表体
            SODataEntities = new DynamicObjectCollection(ModelMetaData.BusinessInfo.GetDynamicObjectType(), null);
            // Merged rows go into a collection typed by the model form, in fetch order.
            foreach (var dyn in lstSO)
            {
                SODataEntities.Add(dyn);
            }

            #endregion
        }

    }
}
