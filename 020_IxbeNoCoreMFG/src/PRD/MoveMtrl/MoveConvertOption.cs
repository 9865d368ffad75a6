namespace IxbeNo.Core.MFG.PRD.MoveMtrl
{
    using System.Collections.Generic;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// 下推参数
    /// </summary>
    public class MoveConvertOption
    {
        /// <summary>
        /// 下转换规则Key
        /// </summary>
        public string ConvertRuleKey { get; set; }

        /// <summary>
        /// 目标单Form ID
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 来源单据体数据
        /// </summary>
        public DynamicObjectCollection SourceEntity { get; set; }

        /// <summary>
        ///  来源单列表选中的单据体数据
        /// </summary>
        public List<ListSelectedRow> BizSelectRows { get; set; }

        /// <summary>
        /// 目标单单据体数据
        /// </summary>
        public ExtendedDataEntitySet TargetEntity { get; set; }

        /// <summary>
        /// 关系表数据
        /// </summary>
        public List<DynamicObject> RelationEntitys { get; set; }

        /// <summary>
        /// 超领用料清单关联的生产订单单据体与生产订单单据的关系集合
        /// </summary>
        public Dictionary<long, long> MoveMtrlToMoEntryIds { get; set; }

        /// <summary>
        /// 操作控制参数
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 一转多时，规则对应的子单据体Id，子单据体对应关联的多个源单据体Id集合的字典
        /// </summary>
        public Dictionary<long, List<long>> DicIn2OutEntryIds { get; set; }

        /// <summary>
        /// The over-issue material data the pushdown is built from, kept alongside the source rows,
        /// target entities and relation records above.
        /// </summary>
        public DynamicObject MoveMtrlData { get; set; }

    }
}
