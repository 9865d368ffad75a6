/*
 * Holds what OnInitalContext receives when the stock-flow report starts: the config column keys
 * and their property map, the query parameters, and the accounting system, organization and policy
 * ids.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    public class InitalArgs : EventArgs
    {
        /// <summary>
        /// 参数
        /// </summary>
        public List<string> ConfigColumnKeys { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public OutInSeqParam OutInSeqParam { get; set; }

        /// <summary>
        /// 获取列配置
        /// </summary>
        public Dictionary<string, ConfigColumnProperty> DicConfigColumns { get; set; }

        /// <summary>
        /// 当前核算体系
        /// </summary>
        public long AcctgSystemId { get; set; }

        /// <summary>
        /// 当前核算组织
        /// </summary>
        public long AcctgOrgId { get; set; }

        /// <summary>
        /// 核算策略ID
        /// </summary>
        public long AcctgPolicyId { get; set; }

        /// <summary>
        /// The constructor assigns nothing, so the collections start as null and the ids as zero
        /// until the caller sets them.
        /// </summary>
        public InitalArgs()
        {
        }
    }
}
