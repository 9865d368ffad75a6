/*
 * Carries the settings for matching a stock-up bill: the target form, the match type and two
 * auxiliary property metadata objects, plus an operate option for the called service.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    [Serializable]
    public class DSMatchOption
    {
        /// <summary>
        /// Starts with a fresh OperateOption, which has no public setter, and with KdPlanFlexItem
        /// as the match type. Both metadata properties stay null until assigned.
        /// </summary>
        public DSMatchOption()
        {
            this.Option = OperateOption.Create();
            this.MatchType = Enu_AuxPropIdMatchType.KdPlanFlexItem;
        }

        /// <summary>
        /// 匹配备货单
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 匹配类型，备货单匹配方式源于基础资料维度的匹配方式
        /// </summary>
        public Enu_AuxPropIdMatchType MatchType { get; set; }

        /// <summary>
        /// 辅助属性值元数据
        /// </summary>
        public FormMetadata AuxPropertyValueMetadata { get; set; }

        /// <summary>
        /// 辅助属性定义元数据
        /// </summary>
        public FormMetadata AuxPropertyDefMetadata { get; set; }

        /// <summary>
        /// 服务Option
        /// </summary>
        public OperateOption Option { get; private set; }
    }
}
