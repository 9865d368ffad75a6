using System.Collections.Generic;

namespace IxbeNo.FIN.Core.CheckAccount
{
    /// <summary>
    /// 检查项
    /// </summary>
    public class CheckAccountCheckItem
    {
        /// <summary>
        /// The list starts empty rather than null, so callers can add scenarios at once.
        /// </summary>
        public CheckAccountCheckItem()
        {
            this.UsedForCheckItemList = new List<int>();
        }
        /// <summary>
        /// FID
        /// </summary>
        public int FID { get; set; }
        /// <summary>
        /// 应用的检查项目
        /// </summary>
        public string UsedForCheckItemText { get; set; }
        /// <summary>
        /// 检查项名称
        /// </summary>
        public string CheckItemName { get; set; }

        /// <summary>
        /// 检查项描述
        /// </summary>
        public string CheckItemDesc { get; set; }
        /// <summary>
        /// 检查规则
        /// </summary>
        public string CheckRule { get; set; }

        /// <summary>
        /// 检查项服务
        /// </summary>
        public string CheckService { get; set; }

        /// <summary>
        /// 操作描述
        /// </summary>
        public string OperationDesc { get; set; }

        /// <summary>
        /// 校验应用场景,引用CheckAcctItemUsedForEnum
        /// </summary>
        public List<int> UsedForCheckItemList { get; set; }
    }
}
