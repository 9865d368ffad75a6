using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;

namespace IxbeNo.Core.MFG.PLN.Priority
{
    /// <summary>
    /// 将原始单据信息OriBillInfo和优先级进行封装
    /// </summary>
    [System.Serializable]
    public class BillInfoWithPrioriyt
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formId">单据标识</param>
        /// <param name="interId">单据内码</param>
        /// <param name="entryId">单据分录内码</param>
        /// <param name="priority">优先级</param>
        public BillInfoWithPrioriyt(string formId, string interId, string entryId, int priority)
        {
            this.BillInfo = new OriBillInfo(formId, interId, entryId);
            // How priority values are ranked is left to the code that sorts these objects.
            this.Priority = priority;
        }

        /// <summary>
        /// 单据信息
        /// </summary>
        public OriBillInfo BillInfo { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }
    }
}
