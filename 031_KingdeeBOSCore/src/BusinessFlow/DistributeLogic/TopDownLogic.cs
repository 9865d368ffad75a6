/*
 * Splits Amount across rows in list order, giving each row up to its MaxDistributeAmount, with
 * rows whose sign opposes Amount taken first and the last row taking whatever remains.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BusinessFlow.DistributeLogic
{
    /// <summary>
    /// 从上至下分配逻辑
    /// </summary>
    public class TopDownLogic : AbstractDistributeLogic
    {
        public override void Distribute()
        {
            List<DistributeRow> lstPositive = new List<DistributeRow>();
            List<DistributeRow> lstNegative = new List<DistributeRow>();
            foreach (DistributeRow distributeRow in DistributeRows)
            {
                //递增或假退
                if (distributeRow.MaxDistributeAmount >= 0)
                {
                    lstPositive.Add(distributeRow);
                    continue;
                }
                lstNegative.Add(distributeRow);
            }

            // A zero Amount sets every row to zero, replacing any value left by an earlier run.
            if (Amount == 0)
            {
                foreach (DistributeRow distributeRow in DistributeRows)
                {
                    distributeRow.RealDistributeAmount = 0;
                }
                return;
            }
            // Opposite-sign rows go first: for a positive Amount the negative rows are filled
            // before the rest, and the reverse for a negative Amount.
            if (Amount > 0)
            {
                DistributeWithPriority(lstNegative, lstPositive);
                return;
            }
            DistributeWithPriority(lstPositive, lstNegative);
        }

        /// <summary>
        /// 按优先级分配金额
        /// </summary>
        /// <param name="firsList"></param>
        /// <param name="secondList"></param>
        private void DistributeWithPriority(List<DistributeRow> firsList, List<DistributeRow> secondList)
        {
            // index counts across both lists, so only the final row overall takes the remainder
            // Amount - hadAmount, even past its maximum. Example: Amount 100 with rows -10, 60 and
            // 70 gives running totals -10 and 50, and the last row gets 100 - 50 = 50.
            int totalCnt = firsList.Count + secondList.Count;
            int index = 1;
            decimal hadAmount = 0;
            decimal curAmount;
            foreach (DistributeRow distributeRow in firsList)
            {
                curAmount = distributeRow.MaxDistributeAmount;
                if (index == totalCnt)  //最后每行
                {
                    curAmount = Amount - hadAmount;
                }
                else if (IsOver(hadAmount + curAmount))  //行计算金额符号超过分配金额符号
                {
                    // The row whose share would bring the total to or past Amount is cut to the
                    // remainder, and later rows then get zero.
                    curAmount = Amount - hadAmount;
                }
                distributeRow.RealDistributeAmount = curAmount;
                hadAmount += curAmount;
                index++;
            }

            foreach (DistributeRow distributeRow in secondList)
            {
                curAmount = distributeRow.MaxDistributeAmount;
                if (index == totalCnt)  //最后每行
                {
                    curAmount = Amount - hadAmount;
                }
                else if (IsOver(hadAmount + curAmount))  //行计算金额符号超过分配金额符号
                {
                    curAmount = Amount - hadAmount;
                }
                distributeRow.RealDistributeAmount = curAmount;
                hadAmount += curAmount;
                index++;
            }
        }

        /// <summary>
        /// 判断分摊是否超过目标值
        /// </summary>
        /// <param name="hadAmount"></param>
        /// <returns></returns>
        private bool IsOver(decimal hadAmount)
        {
            // Tests in the direction of Amount's sign: for a positive Amount a total at or above
            // it is over, for a negative Amount a total at or below it.
            if (Amount >= 0)
            {
                return hadAmount >= Amount;
            }
            return hadAmount <= Amount;
        }
    }
}
