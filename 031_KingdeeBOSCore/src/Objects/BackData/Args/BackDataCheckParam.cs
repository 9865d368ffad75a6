using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
   /// <summary>
   /// 归档条件校验入参
   /// </summary>
    [Serializable]
    public class BackDataCheckParam
    {
        /// <summary>
        /// 规则方式
        /// </summary>
        public int RuleType { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public List<string> FormIds { get; set; }

        /// <summary>
        /// 归档方案标识
        /// </summary>
        public List<string> BackRuleIds { get; set; }

        /// <summary>
        /// 归档结束日
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public BackDataCheckParam()
        {
            // The id lists start out empty and never null.
            this.FormIds = new List<string>();
            this.BackRuleIds = new List<string>();
        }
    }
}
