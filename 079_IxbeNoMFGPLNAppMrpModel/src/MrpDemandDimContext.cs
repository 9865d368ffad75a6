/*
 * Holds per-dimension scratch data for net-requirement calculation over a set of demand rows that
 * share a demand dimension. It carries the current row and matched group, the grouped rows, and
 * several lookup tables filled during calculation. The constructor only stores the row set and
 * creates empty containers.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.MrpEntity;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// 需求演算行-净需求计算 需求维度临时数据（核算维度分组）
    /// </summary>
    public class MrpDemandDimContext
    {
        /// <summary>
        /// The row set is stored as given, not copied. DicDemandContextByDemandDate and the three
        /// single-object properties start as null, while every other collection starts empty.
        /// </summary>
        public MrpDemandDimContext(IEnumerable<MrpDemandContext> mrpDemandContextRows)
        {
            MrpDemandContextRows = mrpDemandContextRows;

            // Declared as IEnumerable but starts as an empty List; adding to it requires a cast or
            // replacing the property.
            MrpNetDemandContextGroupRows = new List<MrpNetDemandContextGroup>();
            DicMrpPlanOrder = new Dictionary<long, DynamicObject>();
            MrpResultHash = new Hashtable();

            GrapIndDemandInfo = new List<OriBillInfo>();

            DicRopNeedPlanOrder = new Dictionary<long, Dictionary<DateTime, MrpDemandContext>>();
            DicRopReOrderInfo =  new Dictionary<string, DynamicObject>();

            DicNetPlanOrderPkIdMapToSupplyId = new Dictionary<string, string>();
        }

        /// <summary>
        /// 当前使用的独立需求缓存
        /// </summary>
        public MrpNetDataManage MrpDelayDemandDataManage { get; set; }

        /// <summary>
        /// 需求演算行
        /// </summary>
        public MrpDemandContext MrpDemandContext { get; set; }

        /// <summary>
        /// 当前匹配上的供需匹配组
        /// </summary>
        public MrpNetDemandContextGroup MrpNetDemandContextGroup { get; set; }

        /// <summary>
        /// 需求维度相同的演算行集合
        /// </summary>
        public IEnumerable<MrpDemandContext> MrpDemandContextRows { get; set; }

        /// <summary>
        /// 按照优先级对需求维度演算行分组
        /// </summary>
        public IEnumerable<MrpNetDemandContextGroup> MrpNetDemandContextGroupRows { get; set; }

        // 迭代哈希表
        public Dictionary<long, DynamicObject> DicMrpPlanOrder { get; set; }

        /// <summary>
        /// Non-generic table, so keys and values are untyped and reads need casts.
        /// </summary>
        public Hashtable MrpResultHash { get; set; }

        /// <summary>
        /// 独立需求对应的演算行，需要给DataChanged之用
        /// </summary>
        public List<OriBillInfo> GrapIndDemandInfo { get; set; }

        /// <summary>
        /// 需求日期 源，父项信息，
        /// 找父项时找 上级父项和源
        /// </summary>
        public Dictionary<long, Dictionary<DateTime, IGrouping<DateTime, MrpDemandContext>>> DicDemandContextByDemandDate { get; set; }

        /// <summary>
        /// 主需求物料 需求日期 对应的 再订货ROP计划订单 主要为 推荐建议 计算服务 同时 赋值妥投数
        /// </summary>
        public Dictionary<long, Dictionary<DateTime, MrpDemandContext>> DicRopNeedPlanOrder { get; set; }
        /// <summary>
        /// Starts empty; both keys and values are strings.
        /// </summary>
        public Dictionary<string, string> DicNetPlanOrderPkIdMapToSupplyId { get; set; }

        /// <summary>
        /// 主需求物料+需求日期确定的 循环累积/再订货 计算出来的建议推荐量
        /// </summary>
        public Dictionary<string, DynamicObject> DicRopReOrderInfo { get; set; }
    }
}
