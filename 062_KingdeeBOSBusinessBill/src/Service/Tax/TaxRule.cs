using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Service.Tax
{
    /// <summary>
    /// 税务规则
    /// </summary>
    [Serializable]
    public class TaxRule
    {
		public TaxRule()
		{
            // The rule itself is the default result source; ConvertToTaxRule overwrites it only
            // when RESULTFROMTYPE parses as an integer.
            this.ResultFromType = ResultFromType.TaxRule;
		}
		/// <summary>
		/// 税规则标识
		/// </summary>
		public string Id { get; set; }

        /// <summary>
        /// 税设置
        /// </summary>
        public List<string> TaxMixIds { get; set; }

        /// <summary>
        /// 默认税目税率
        /// </summary>
        public string DefaultTaxMixId { get; set; }

        /// <summary>
        /// 使用组织
        /// </summary>
        public int UseOrg { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 匹配条件
        /// </summary>
        public TaxRuleCondition TaxRuleCondition { get; set; }

		/// <summary>
		/// 计税方式
		/// </summary>
		public TaxType TaxType { get; set; }

        /// <summary>
        /// 获取结果类型
        /// </summary>
        public ResultFromType ResultFromType { get; set; }
    }
}
