using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Service.Tax
{
    /// <summary>
    /// 匹配结果 规则的匹配结果
    /// </summary>
    [Serializable]
    public class TaxRuleResult
    {
        /// <summary>
        /// A fresh result has IsFind false and ResultFromType at its enum default.
        /// </summary>
        public TaxRuleResult()
        {
            
        }
        /// <summary>
        /// 是否命中
        /// </summary>
        public bool IsFind { get; set; }

        /// <summary>
        /// 命中的默认值
        /// </summary>
        public string DefaultMixId { get; set; }

        /// <summary>
        /// 命中的多值
        /// </summary>
        public List<string> TaxMixIds { get; set; }

        /// <summary>
        /// 命中的默认值数据对象
        /// </summary>
        public DynamicObject DefaultValue { get; set; }
        /// <summary>
        /// 结果来源
        /// </summary>
        public ResultFromType ResultFromType { get; set; }
    }
}
