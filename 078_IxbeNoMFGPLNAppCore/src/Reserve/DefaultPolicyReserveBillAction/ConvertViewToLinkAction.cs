/*
 * Turns the reserve view entity rows into the selected rows for the reserve link view, as one step
 * of the default-policy reserve bill flow. Do resets SelectRows to an empty list, builds a
 * ReserveViewConvert with the current Context, gives it ReserveViewDataSet as its source, and
 * publishes the ToLink result as SelectRows.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyReserveBillAction
{
    /// <summary>
    /// 默认策略预留单动作：转换预留视图实体数据为预留联查的明细预留信息
    /// </summary>
    public sealed class ConvertViewToLinkAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 预留联查插件代理
        /// </summary>
        [InputProperty, OutputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty, OutputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作参数
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 联查的动态表单模型代理
        /// </summary>
        [InputProperty]
        public DynamicFormModelProxy LinkModelProxy { get; set; }

        /// <summary>
        /// 预留视图实体
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> ReserveViewDataSet { get; set; }

        /// <summary>
        /// 联查的元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 选中的预留数据
        /// </summary>
        [OutputProperty]
        public IEnumerable<ReserveLinkSelectRow> SelectRows { get; set; }

        /// <summary>
        /// 输出明细预留数据
        /// </summary>
        public override void Do()
        {
            // 初始化
            this.SelectRows = new List<ReserveLinkSelectRow>();
            // 实体转换预留明细
            ReserveViewConvert reserveConvert = new ReserveViewConvert(this.Context);
            // The source rows must be set before ToLink is called, because ToLink runs on whatever
            // SourceData holds at that moment.
            reserveConvert.SourceData = this.ReserveViewDataSet;
            // This result replaces the empty list set at the start of Do, so that list stays as
            // the output only if building the converter or calling ToLink throws.
            this.SelectRows = reserveConvert.ToLink();
        }
    }
}
