using System.ComponentModel;

namespace IxbeNo.FIN.Core.ARAP.FilterCondition
{
    /// <summary>
    /// 查询过滤条件抽象基类，主要实现一些公共属性
    /// </summary>
    public abstract class AbstractFilterCondition
    {
        /// <summary>
        /// 是否经过检验
        /// </summary>
        public abstract bool IsValid();

        #region 公共参数

        /// <summary>
        /// 业务系统ID
        /// </summary>
        public long AcntSystemId { get; set; }

        /// <summary>
        /// 会计组织ID
        /// </summary>
        public long AcntOrgId { get; set; }

        /// <summary>
        /// 会计政策
        /// </summary>
        public long AcntPolicyId { get; set; }

        /// <summary>
        /// 会计政策对应的币别
        /// </summary>
        [Description("会计政策对应的币别")]
        public long AcntCurrencyId { get; set; }

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractFilterCondition()
        {
            // Zero marks an unset system, organisation, policy or currency until the caller fills
            // them in.
            AcntSystemId = 0;
            AcntOrgId = 0;
            AcntPolicyId = 0;
            AcntCurrencyId = 0;
        }
    }
}
