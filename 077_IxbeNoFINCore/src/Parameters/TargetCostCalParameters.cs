using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// Marked serializable so the parameters can cross process or service boundaries; any new
    /// member type must also be serializable.
    /// </summary>
    [Serializable]
    public class TargetCostCalParameters
    {
        /// <summary>
        /// Starts with no stock dimensions and empty material and category lists, so callers can
        /// add to the lists without null checks.
        /// </summary>
        public TargetCostCalParameters()
        {
            // Zero means no dimension flags are set; AddGroupDime and RemoveGroupDime build this
            // value up from StockDimeFlag bits.
            CreateStockDime = 0;
            ByAcctgDime = false;
            CreateAllRange = false;
            AutomaticAuditCostRange = false;
            MaterialIds = new List<long>();
            CategoryIds = new List<long>();
        }

        /// <summary>
        /// 帐簿ID
        /// </summary>
        public long AcctgSystemId
        {
            get;
            set;
        }

        /// <summary>
        /// 账簿收入组织的Id
        /// </summary>
        public long AcctgOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 账簿的核算体系Id
        /// </summary>
        public long AcctgPolicyId
        {
            get;
            set;
        }

        /// <summary>
        /// 会计期间－开始，年
        /// </summary>
        public int StartYear
        {
            get;
            set;
        }

        /// <summary>
        /// 会计期间-开始，期间
        /// </summary>
        public int StartPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// 会计期间－结束，年
        /// </summary>
        public int EndYear
        {
            get;
            set;
        }

        /// <summary>
        /// 会计期间-结束，期间
        /// </summary>
        public int EndPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// 维度,读取在stockDime基础上加入是否按核算期间维度
        /// </summary>
        public long CreateStockDime
        {
            get;
            set;
        }

        /// <summary>
        /// 费用维度
        /// </summary>
        public string CostDimension
        {
            get;
            set;
        }

        /// <summary>
        /// 是否创建目标成本
        /// </summary>
        public bool IsCreateTargetCost
        {
            get;
            set;
        }

        /// <summary>
        /// 目标类型    1：标准成本 2：动态平均成本 3：现时成本 4：上期成本
        /// </summary>
        public string CreateTargetType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否按核算期间汇总
        /// </summary>
        public bool ByAcctgDime { get; set; }

        /// <summary>
        /// 是否允许覆盖之前已有目标成本
        /// </summary>
        public bool IsOverTargetCost
        {
            get;
            set;
        }

        /// <summary>
        /// 是否强制加载上期进存调统计表的数
        /// </summary>
        public bool ForceLoadHistory { get; set; }

        /// <summary>
        /// 标准成本版本ID
        /// </summary>
        public long StdCostVersionId { get; set; }

        /// <summary>
        /// 影响比例
        /// </summary>
        public decimal TargetRate { get; set; }

        /// <summary>
        /// 是否对全部物料分类物料生成目标成本
        /// </summary>
        public bool CreateAllRange { get; set; }

        /// <summary>
        /// 物料ID集合 高级设置中物料和物料分类可只选择其一
        /// </summary>
        public List<long> MaterialIds { get; set; }

        /// <summary>
        /// 物料分类ID集合 高级设置中物料和物料分类可只选择其一
        /// </summary>
        public List<long> CategoryIds { get; set; }

        /// <summary>
        /// 是否自动审核区间
        /// </summary>
        public bool AutomaticAuditCostRange { get; set; }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="dimeFlag"></param>
        public void AddGroupDime(StockDimeFlag dimeFlag)
        {
            if (!HasGroupDime(dimeFlag))
            {
                // Bitwise OR sets the flag bits, so adding a flag that is already present leaves
                // CreateStockDime unchanged even without the guard.
                CreateStockDime |= (long)dimeFlag;
            }
        }

        /// <summary>
        /// 去除维度
        /// </summary>
        /// <param name="dimeFlag"></param>
        public void RemoveGroupDime(StockDimeFlag dimeFlag)
        {
            if (HasGroupDime(dimeFlag))
            {
                // Subtracts only the bits that are actually set, so CreateStockDime is cleared of
                // this flag without borrowing into other bits. Example: 0b0110 minus (0b0110 &
                // 0b0100) gives 0b0010.
                CreateStockDime -= CreateStockDime & (long)dimeFlag;
            }
        }

        /// <summary>
        /// 是否存在维度
        /// </summary>
        /// <param name="dimeFlag"></param>
        /// <returns></returns>
        public bool HasGroupDime(StockDimeFlag dimeFlag)
        {
            // True only when every bit of the flag is set. A multi-bit flag that is only partly
            // present counts as absent, and a zero flag always counts as present.
            return (this.CreateStockDime & (long)dimeFlag) == (long)dimeFlag;
        }
    }
}
