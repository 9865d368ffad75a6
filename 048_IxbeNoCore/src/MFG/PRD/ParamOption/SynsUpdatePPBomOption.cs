using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.Reserved;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 物料需求运算参数
    /// </summary>
    [Serializable]
    public class SynsUpdatePPBomOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SynsUpdatePPBomOption()
        {
            // Both lists start empty rather than null, so callers can search them for an existing
            // change or release row and append without a null check. Duplicate rows are only
            // avoided when every step adds to these same list instances.
            this.ChangeRows = new List<ReserveChangeRow>();
            this.ReleaseRows = new List<ReleaseRowInfo>();
            // Starts null, so code that reports progress must check for a progress item before
            // using it.
            this.taskProgressItem = null;
            // The default progress step is 10. Callers wanting a different granularity overwrite
            // it after construction.
            this.Increment = 10;
        }
        /// <summary>
        /// 生产用料清单单据体
        /// </summary>
        public List<DynamicObject> ppbomData { get; set; }

        /// <summary>
        /// BOM
        /// </summary>
        public List<DynamicObject> bomData { get; set; }

        /// <summary>
        /// 计算机名
        /// </summary>
        public string computerID { get; set; }

        /// <summary>
        /// 生产订单对象集合
        /// </summary>
        public List<DynamicObject> moDatas { get; set; }

        /// <summary>
        /// 在BOT中选中的源单上的id
        /// </summary>
        public List<long> ppBomIds { get; set; }

        /// <summary>
        /// 虚拟委外领料单数据
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> dicVirPpBom { get; set; }

        /// <summary>
        /// 已保存的虚拟领料单数据
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> dicConfirmVirPpBom { get; set; }

        /// <summary>
        /// 用料清单指定日期
        /// </summary>
        public string conSultDate { get; set; }

        /// <summary>
        /// 跳过子件展开
        /// </summary>
        public bool isSkipExpand { get; set; }
        /// <summary>
        /// 是否新订单
        /// </summary>
        public bool isNewOrder { get; set; }

        /// <summary>
        /// 变更后的生产
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> dicMoNeedDates { get; set; }

        /// <summary>
        /// 任务进度项
        /// </summary>
        public TaskProgressItem taskProgressItem { get; set; }
        /// <summary>
        ///用于任务进度条的计算增量
        /// </summary>
        public int Increment { get; set; }
        /// <summary>
        ///需要变更的行
        ///生产界面保存后也需要保存预留变更行
        ///生产订单审核后反审核时PDATACHANGED插件也需要生成变更行
        ///但是生产订单在审核后反审核时会生成变更行
        ///保存的时候会再生成一次
        ///导致变更信息重复
        ///故在SynsUpdatePPBomOption中添加ChangeRows、ReleaseRows
        ///来统一存储变更信息
        ///然后在预留类型产生变更时判断是否已经存在对应变更行信息
        ///如果已经存在则不重复产生变更行
        ///如果不存在再产生变更行
        /// </summary>
        public List<ReserveChangeRow> ChangeRows { get; set; }

        /// <summary>
        /// 释放行信息
        /// </summary>
        public List<ReleaseRowInfo> ReleaseRows { get; set; }

        /// <summary>
        /// The constructor does not create this, so it stays null until assigned. The same holds
        /// for every other collection here except ChangeRows and ReleaseRows.
        /// </summary>
        public Dictionary<string, List<Field>> dicExceptFields { get; set; }

        /// <summary>
        /// Defaults to false. As a plain bool, it is independent of whether dicExceptFields holds
        /// anything.
        /// </summary>
        public bool isExceptField { get; set; }
        /// <summary>
        /// 计划订单数据
        /// </summary>
        public List<DynamicObject> PlnDatas { get; set; }
        /// <summary>
        /// 虚拟计划订单
        /// </summary>
        public Dictionary<long, DynamicObject> dicVirPlDatas { get; set; }

        /// <summary>
        /// 是否构建1层就结束
        /// </summary>
        public bool isExpandOne { get; set; }
        /// <summary>
        /// SSE生产订单子件优选中已存在的的优选计划关系【KSQL-88021】
        /// </summary>
        public List<long> existOptPlanMoEntryIds { get; set; }
    }

    /// <summary>
    /// 更新需求日期参数
    /// </summary>
    [Serializable]
    public class UpdateNeedDateOption
    {
        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        public long MoEntryId { get; set; }

        /// <summary>
        /// 序列
        /// </summary>
        public string OptQueue { get; set; }

        /// <summary>
        /// 工序
        /// </summary>
        public long OperId { get; set; }

        /// <summary>
        /// 作业
        /// </summary>
        public long ProcessId { get; set; }

        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime NeedDate { get; set; }
    }
}
