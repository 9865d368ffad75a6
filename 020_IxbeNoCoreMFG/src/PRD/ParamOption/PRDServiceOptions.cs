// Written for 020 (IxbeNo.Core.MFG) from 080's callers: the options 080's forms hand to the PRD services
// (MoExecuteRobot.cs, TraceMaterialQuery.cs, PPBOMList.cs); members as the callers set them.
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>生产执行机器人的查询条件 (MoExecuteRobotServiceHelper.GetInstockDatas / GetMoDatas / GetMoCloseDatas)</summary>
    [Serializable]
    public class MoExecuteRobotOption
    {
        /// <summary>入库组织</summary>
        public List<long> instockIds { get; set; }

        /// <summary>入库日期范围 (FInstockDateRange)</summary>
        public string instockDateRange { get; set; }

        /// <summary>生产组织</summary>
        public List<long> prdOrgIds { get; set; }

        /// <summary>数量范围 (FQtyRange)</summary>
        public string qtyRange { get; set; }

        /// <summary>结案的生产组织</summary>
        public List<long> cPrgOrgIds { get; set; }

        /// <summary>结案的数量范围 (FCQtyRange)</summary>
        public string cQtyRange { get; set; }

        /// <summary>生产订单状态 (FMoStatus)</summary>
        public string moStatus { get; set; }
    }

    /// <summary>缺料分析推送采购的参数 (TraceMtrlQueryServiceHelper.CreatePurPlanData)</summary>
    [Serializable]
    public class TraceMtrlPushPurOption
    {
        /// <summary>缺料分析单号 (FLANumber)</summary>
        public string lackBillNo { get; set; }

        /// <summary>要推送采购的汇总行</summary>
        public List<DynamicObject> NeedPushPurGroupEntrys { get; set; }

        /// <summary>带采购订单号的明细行</summary>
        public List<DynamicObject> detailEntrys { get; set; }
    }

    /// <summary>用料清单重算数量的参数 (PPBOGaldeRo.RecomputePPBOMQty, run as a background task)</summary>
    [Serializable]
    public class RecomputeQtyOption
    {
        public List<long> ppbomIds { get; set; }

        /// <summary>the task id whose progress shows the run</summary>
        public string computerId { get; set; }

        public bool isTaskProgressItem { get; set; }
    }
}
