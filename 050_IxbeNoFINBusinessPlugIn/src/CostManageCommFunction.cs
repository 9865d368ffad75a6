/*
 * Finds, for each financial organisation, which of the given accounting policies are set up for it
 * under one accounting system, by querying HS_ACCTGRANGE once per organisation.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 产品成本通用服务组件
    /// </summary>
    public class CostManageCommFunction
    {
        /// <summary>
        /// 根据会计体系和财务组织获取启用的会计政策(不包含无账簿)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctSystemId">会计体系内码</param>
        /// <param name="finOrgIds">财务组织内码</param>
        /// <param name="acctPolicyIds">会计政策范围</param>
        /// <returns></returns>
        public static List<KeyValuePair<long, List<long>>> GetFinOrgAcctPolicyIds(Context ctx, long acctSystemId, List<long> finOrgIds, List<long> acctPolicyIds)
        {
            var result = new List<KeyValuePair<long, List<long>>>();
            // An empty or null organisation or policy list gives an empty result without querying.
            if (finOrgIds == null || finOrgIds.Count == 0 || acctPolicyIds == null || acctPolicyIds.Count == 0)
                return result;
            var acctPolicyIdList = string.Join(",", acctPolicyIds.ToArray()); //会计政策ID列表
            var parameter = new QueryBuilderParemeter() { FormId = "HS_ACCTGRANGE", SelectItems = SelectorItemInfo.CreateItems("FACCTPOLICYID") };
            foreach (var item in finOrgIds)
            {
                // The numeric ids are written into the filter text, so policies [5, 7] give
                // "FACCTPOLICYID in (5,7)".
                parameter.FilterClauseWihtKey = string.Format(" FACCTGSYSTEMID={0} AND FACCTGORGID={1} and FACCTPOLICYID in ({2}) ", acctSystemId, item, acctPolicyIdList);
                var rows = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter);
                // Organisations with no matching rows are left out, so the result can be shorter
                // than finOrgIds while keeping its order; a repeated organisation id gets a
                // repeated entry.
                if (rows != null && rows.Count != 0)
                {
                    List<long> policyIds = rows.Select(a => Convert.ToInt64(a["FACCTPOLICYID"])).ToList();
                    result.Add(new KeyValuePair<long, List<long>>(item, policyIds.Distinct().ToList()));
                }
            }
            return result;
        }

    }
}
