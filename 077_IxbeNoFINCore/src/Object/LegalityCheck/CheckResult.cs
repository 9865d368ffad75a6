/*
 * Collects the outcome of one check item: a back-reference to the item, a result level, the error
 * entries, an exception text and the id of the user who saved an ignore decision.
 */
using IxbeNo.FIN.Core.Object.Acctg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Core.Object.LegalityCheck
{
    /// <summary>
    /// 检查结果
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// ErrorInfos starts empty, so AddErrorInfo can call Contains on it right away; Result is
        /// left at its enum default.
        /// </summary>
        public CheckResult(AbstractCheckItem checkItem)
        {
            this.CheckItem = checkItem;
            this.ErrorInfos = new List<AcctgErrorInfo>();
        }

        /// <summary>
        /// 检查项
        /// </summary>
        public AbstractCheckItem CheckItem { get; set; }

        /// <summary>
        /// 单据检查结果
        /// </summary>
        public OutAcctgCheckResult Result { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public List<AcctgErrorInfo> ErrorInfos { get; set; }

        /// <summary>
        /// 异常描述
        /// </summary>
        public string ExcepDescription { get; set; }

        /// <summary>
        /// 保存忽略检查的操作员
        /// </summary>
        public int CheckUserId { get; set; }

        /// <summary>
        /// Skips an entry that is already in the list. Contains uses AcctgErrorInfo's Equals, so
        /// whether two separate objects with the same content count as duplicates depends on that
        /// type. Each call scans the whole list.
        /// </summary>
        public void AddErrorInfo(AcctgErrorInfo errorInfo)
        {
            if (this.ErrorInfos.Contains(errorInfo) == false)
            {
                this.ErrorInfos.Add(errorInfo);
            }
        }
    }
}
