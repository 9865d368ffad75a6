/*
 * Carries the options and working collections for one cost-calculation run on top of
 * OutStockAcctgParameters. These include flags for legality check, expense allocation, cost
 * calculation, expense import and activity cost, the allocation order, cost item match sets, and
 * dictionaries of cost-center row weight sums. The class is marked Serializable, so these members
 * are written out whenever the object is serialized.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using IxbeNo.FIN.Core.Object;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;
using IxbeNo.FIN.Core.Object.CostCal;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 成本核算执行参数对象
    /// </summary>
    [Serializable]
    public class CostCalParameters : OutStockAcctgParameters
    {
        /// <summary>
        /// 合法性检查，默认为false，不进行合法性检查
        /// </summary>
        public bool LegalityCheck { get; set; }

        /// <summary>
        /// 分配，默认为false，不进行制造费用和委外加工费用的分配
        /// </summary>
        public bool ExpenseAllocation { get; set; }

        /// <summary>
        /// 成本计算本次请求的目的是否要执行“成本计算”，默认为false，不需要
        /// </summary>
        public bool CostCal { get; set; }

        /// <summary>
        /// 不保存行权重
        /// </summary>
        public bool CostCalNoUpdateWeight { get; set; }

        /// <summary>
        /// 制造费用与委外加工费用分配顺序，是否先进行制造费用分配
        /// </summary>
        public int ExpAllocationQty { get; set; }

        /// <summary>
        /// 下游核算对象存储字段，作项目时，用于存储项目配置好的费用归集码
        /// 项目需要对费用归集码进行分配，这里将项目设置好的费用归集码传入计算组件
        /// </summary>
        public List<CostItemMatchSetForCB> CostItemMatchSets { get; set; }

        /// <summary>
        /// 费用导入中新增的费用数据另行分配
        /// </summary>
        public bool ExpenseImport { get; set; }

        /// <summary>
        /// 委外退料单退回明细分录序号：[退回数*（-1）]串[投料单明细分录序号]
        /// </summary>
        public Dictionary<int, List<long>> AssemblyBillOutBillSeqEntryIdDict { get; set; }

        /// <summary>
        /// 委外费用重查与保留标记(反审核保留成本计算警告等BUG:1604005)
        /// </summary>
        public SecondaryAlloType SecondaryAlloType { get; set; }
        /// <summary>
        /// 退料还原（是否退料还原费用）
        /// </summary>
        public bool NeedRestoreProductCost { get; set; }

        /// <summary>
        /// 是否启用作业成本
        /// </summary>
        public bool EnabledActivityCost { get; set; }

        /// <summary>
        /// 成本中心行权重之和
        /// </summary>
        public Dictionary<long, CostCenterWeightData> CostCenterWeightRows { get; set; }

        /// <summary>
        /// Bom行选择时，成本中心行权重之和
        /// </summary>
        public Dictionary<long, CostCenterWeightData> CostCenterBomWeightRows { get; set; }

        /// <summary>
        /// 投入产出时，投入产出成本计算维度有且只有一个，值为true
        /// </summary>
        public bool OnlyOneCalDimensionForCB { get; set;}

        /// <summary>
        /// Two-level map from a string key, then an int key, to a decimal value; the constructor
        /// creates it empty, so callers can add to it without a null check.
        /// </summary>
        public Dictionary<string, Dictionary<int, decimal>> RetStockDataInfoDic { get; set; }


        public bool IsUpdateSrcBillInfo { get; set; }


        public CostCalParameters()
            : base()
        {
            // Defaults: SecondaryAlloType starts at CompletedQty, and CostItemMatchSets, both
            // weight dictionaries and RetStockDataInfoDic start empty.
            // AssemblyBillOutBillSeqEntryIdDict gets no value and stays null until assigned, and
            // every bool is false, including IsUpdateSrcBillInfo, which is also set explicitly.
            SecondaryAlloType = SecondaryAlloType.CompletedQty;
            CostItemMatchSets = new List<CostItemMatchSetForCB>();
            CostCenterWeightRows = new Dictionary<long, CostCenterWeightData>();
            CostCenterBomWeightRows = new Dictionary<long, CostCenterWeightData>();
            RetStockDataInfoDic = new Dictionary<string, Dictionary<int, decimal>>();
            IsUpdateSrcBillInfo = false;
        }
    }
}
