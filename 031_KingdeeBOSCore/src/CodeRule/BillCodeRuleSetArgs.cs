using Kingdee.BOS.Core.Metadata;
using System;

namespace Kingdee.BOS.Core.CodeRule
{
    /// <summary>
    /// 单据编码规则事件参数.
    /// </summary>
    public class BillCodeRuleSetArgs : EventArgs
    {
        /// <summary>
        /// 初始化BillCodeRuleSetArgs类的新实例.
        /// </summary>
        /// <param name="ctx">上下文环境.</param>
        public BillCodeRuleSetArgs(Context ctx)
        {
            // Only the context is set here. Every other field starts at its default (null, 0 or
            // 0m) until the caller fills it in.
            this.Context = ctx;
        }

        /// <summary>
        /// 上下文环境.
        /// </summary>
        /// <value>当前用户的登录信息.</value>
        public Context Context { get; set; }
        /// <summary>
        /// 获取或设置当前流水号.
        /// </summary>
        /// <value>当前流水号.</value>
        public decimal CurFlowNoValue { get; set; }

        /// <summary>
        /// 单据编码规则的Id.
        /// </summary>
        /// <value>单据编码规则的Id.</value>
        public string RuleId { get; set; }

        /// <summary>
        /// 单据编码数值.
        /// </summary>
        /// <value>流水序列号.</value>
        public string CodeByValue { get; set; }
        /// <summary>
        /// 单据实体元数据.
        /// </summary>
        /// <value>单据编码规则使用的业务实体元数据.</value>
        public BusinessInfo Businessinfo { get; set; }

        /// <summary>
        /// 格式化后的值.
        /// </summary>
        public string FormattedValue { get; set; }

        /// <summary>
        /// 原始的流水位数值.
        /// </summary>
        public int OriginalValue { get; set; }

        /// <summary>
        /// 编码模板.
        /// </summary>
        public string BillNoTemplate { get; set; }

        /// <summary>
        /// 单据编码.
        /// </summary>
        public string BillNo { get; set; }
    }
}
