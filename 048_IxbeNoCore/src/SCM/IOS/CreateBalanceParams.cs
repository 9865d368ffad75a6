using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 生成结算事务的参数
    /// </summary>
    public class CreateBalanceParams
    {
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 结算组织列表
        /// </summary>
        public List<long> SettleOrgList { get; set; }

        /// <summary>
        /// 记账组织
        /// </summary>
        public long AcctOrg { get; set; }

        /// <summary>
        /// 核算体系
        /// </summary>
        public long AcctSys { get; set; }

        /// <summary>
        /// 是否拆单
        /// </summary>
        public bool IsCreatOut { get; set; }

        /// <summary>
        /// 是否生成收入类付后结算
        /// </summary>
        public bool IsCreatIn { get; set; }

    }

}
