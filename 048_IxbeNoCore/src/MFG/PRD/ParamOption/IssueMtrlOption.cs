using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// Inputs and working result sets for issuing material. The inventory, allocation and surplus
    /// lists are filled step by step by the consumer, not supplied up front.
    /// </summary>
    [Serializable]
    public class IssueMtrlOption
    {
        /// <summary>
        /// 计划组织内码
        /// </summary>
        public long PrdOrgId { get; set; }
        /// <summary>
        /// 供应组织内码集合
        /// </summary>
        public List<long> supplyOrgIds { get; set; }
        /// <summary>
        /// 物料内码集合
        /// </summary>
        public List<long>  materialId { get; set; }
        /// <summary>
        /// 仓库内码集合
        /// </summary>
        public List<long> stockIds { get; set; }
        /// <summary>
        /// 货主内码集合
        /// </summary>
        public List<long> ownerIds { get; set; }
        /// <summary>
        /// 库存结果集合过滤条件
        /// </summary>
        public string invFilter { get; set; }
        /// <summary>
        /// 可用库存结果集合
        /// </summary>
        public List<DynamicObject> inveryDatas { get; set; }
        /// <summary>
        /// 预留关系结果集合
        /// </summary>
        public List<DynamicObject> allocateDatas { get; set; }
        /// <summary>
        /// 可领剩余结果集合
        /// </summary>
        public List<DynamicObject> surPlusInveryDatas { get; set; }
        /// <summary>
        /// 电脑名称
        /// </summary>
        public string computerId { get; set; }
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime billDate { get; set; }

        /// <summary>
        /// 汇总信息分录内码集合
        /// </summary>
        public List<long> sumInfoEntryIds { get; set; }
        /// <summary>
        /// 领料领料汇总明细是否为互领
        /// 互领时，需检查生产方与工序方供应仓库并集中的物料是否可领
        /// </summary>
        public bool interPickMtrl { get; set; }
    }
}
