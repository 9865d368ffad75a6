/*
 * An operation parameter for conversion pushes that adds a flag for third-party source bills and
 * string identifiers for the real source form, the target form and the conversion rule; the three
 * identifiers are marked SimpleProperty.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 操作参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ConvertOperateParameter : Core.Metadata.FormElement.OperationParameter
    {
        public bool ThirdBillPush { get; set; }//支持第三方单据作为转换规则的源单进行下推操作
        /// <summary>
        /// 来源单标识
        /// </summary>
        [SimpleProperty]
        public string RealSourceFormId { get; set; }
        /// <summary>
        /// 目标单标识
        /// </summary>
        [SimpleProperty]
        public string TargetFormId { get; set; }
        /// <summary>
        /// 转换规则标识
        /// </summary>
        [SimpleProperty]
        public string ConvertRuleKey { get; set; }
    }
}
