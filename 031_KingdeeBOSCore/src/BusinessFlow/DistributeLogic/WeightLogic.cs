/*
 * Splits Amount across rows in proportion to each row's MaxDistributeAmount, rounding each share
 * to Scale places with RoundMode. When the maxima sum to something other than zero,
 * DistributeWeight writes RealDistributeAmount for every row and returns through leftAmount what
 * the rounded shares did not place. DistributeTopDown then adds that remainder onto the rows whose
 * sign matches Amount, top to bottom. The two passes must run in this order, since the second
 * builds on the values the first wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.BusinessFlow.DistributeLogic
{
    /// <summary>
    /// 按权重分配
    /// </summary>
    public class WeightLogic : AbstractDistributeLogic
    {
        private RoundMode _roundMode;

        /// <summary>
        /// 舍入方式
        /// </summary>
        public RoundMode RoundMode
        {
            get { return _roundMode; }
            set { _roundMode = value; }
        }

        /// <summary>
        /// 分配金额舍入小数位保留位精度
        /// </summary>
        public int Scale { get; set; }

        public override void Distribute()
        {
            //可分配的最大金额
            decimal maxTotalAmount = Sum();
            // An empty row list is rejected with a validation exception; Sum above simply returns
            // 0 for it.
            if (DistributeRows.Count == 0)
            {
                throw new KDExceptionValidate("", ResManager.LoadKDString("无待分配行", "002024030011344", SubSystemType.BOS),
                    ResManager.LoadKDString("异常的参数：待分配行数为0！", "002024030011347", SubSystemType.BOS));
            }
            if (Amount == 0)
            {
                foreach (DistributeRow distributeRow in DistributeRows)
                {
                    distributeRow.RealDistributeAmount = 0;
                }
                return;
            }
            //按字段z值分组
            List<DistributeRow> lstPositive = null;
            List<DistributeRow> lstNegative = null;
            DivideIntoGroup(out lstPositive, out lstNegative);

            decimal leftAmount = Amount;

            // When the maxima cancel to zero, as with rows 5 and -5, no ratio exists, so weighting
            // is skipped and the whole Amount goes through the top-down pass.
            if (maxTotalAmount != 0)
            {
                //按权重分配
                DistributeWeight(lstPositive, lstNegative, maxTotalAmount, ref leftAmount);
            }

            //从上至下分配
            DistributeTopDown(lstPositive, lstNegative, ref leftAmount);
        }

        /// <summary>
        /// 分组
        /// </summary>
        /// <param name="lstPositive"></param>
        /// <param name="lstNegative"></param>
        private void DivideIntoGroup(out List<DistributeRow> lstPositive, out List<DistributeRow> lstNegative)
        {
            lstPositive = new List<DistributeRow>();
            lstNegative = new List<DistributeRow>();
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
        }

        /// <summary>
        /// 合计值
        /// </summary>
        /// <returns></returns>
        private decimal Sum()
        {
            decimal total = 0;
            foreach (DistributeRow distributeRow in DistributeRows)
            {
                total += distributeRow.MaxDistributeAmount;
            }
            return total;
        }

        /// <summary>
        /// 按权重分配
        /// </summary>
        /// <param name="lstPositive"></param>
        /// <param name="lstNegative"></param>
        /// <param name="maxTotalAmount"></param>
        /// <param name="leftAmount"></param>
        private void DistributeWeight(List<DistributeRow> lstPositive, List<DistributeRow> lstNegative, decimal maxTotalAmount, ref decimal leftAmount)
        {
            // Rows opposing Amount's sign form the minor group (zero rows count as positive) and
            // are weighted first without the Amount check, so the main group's checks include
            // their offset.
            List<DistributeRow> lstMinorGroup = Amount >= 0 ? lstNegative : lstPositive;
            List<DistributeRow> lstMainGroup = Amount >= 0 ? lstPositive : lstNegative;

            decimal hadAmount = 0;
            decimal curAmount = 0;
            foreach (DistributeRow distributeRow in lstMinorGroup)
            {
                // Each share is MaxDistributeAmount * Amount / maxTotalAmount, rounded, then
                // capped at the row's maximum in absolute value. Example: Amount 5 with rows 4, -2
                // and 8 (total 10) gives -1 to the minor row, then 2 and 4 to the main rows,
                // leaving 0.
                curAmount = distributeRow.MaxDistributeAmount * (Amount / maxTotalAmount);
                var tmp = RoundValue(curAmount);
                if (Math.Abs(tmp) > Math.Abs(distributeRow.MaxDistributeAmount))
                {
                    tmp = distributeRow.MaxDistributeAmount;
                }
                distributeRow.RealDistributeAmount = tmp;
                hadAmount += tmp;
            }

            int index = 1;
            // 计算后，金额满足要求
            // 重新计算主要组金额
            foreach (DistributeRow distributeRow in lstMainGroup)
            {
                curAmount = distributeRow.MaxDistributeAmount * (Amount / maxTotalAmount);
                var tmp = RoundValue(curAmount);
                if (Math.Abs(tmp) > Math.Abs(distributeRow.MaxDistributeAmount))
                {
                    tmp = distributeRow.MaxDistributeAmount;
                }
                // A main row whose share would carry the running total to or past Amount is cut to
                // the remainder, so the total stops at Amount.
                if (IsOver(Amount, hadAmount + tmp))
                {
                    tmp = Amount - hadAmount;
                }
                distributeRow.RealDistributeAmount = tmp;
                hadAmount += tmp;
                index++;
            }
            // leftAmount is whatever the rounded, capped shares did not place, for
            // DistributeTopDown to hand out.
            leftAmount = Amount - hadAmount;
        }

        /// <summary>
        /// 从上至下分配
        /// </summary>
        /// <param name="lstPositive"></param>
        /// <param name="lstNegative"></param>
        private void DistributeTopDown(List<DistributeRow> lstPositive, List<DistributeRow> lstNegative, ref decimal leftAmount)
        {
            // Only rows with the same sign as Amount take the remainder; the minor group is not
            // changed here.
            List<DistributeRow> lstMainGroup = Amount >= 0 ? lstPositive : lstNegative;

            int index = 1;
            decimal addend = 0;
            foreach (DistributeRow distributeRow in lstMainGroup)
            {
                addend = leftAmount;
                // 尾差追加到最后一行
                if (index < lstMainGroup.Count)
                {
                    if (Math.Abs(distributeRow.RealDistributeAmount + addend) > Math.Abs(distributeRow.MaxDistributeAmount))
                    {
                        addend = distributeRow.MaxDistributeAmount - distributeRow.RealDistributeAmount;
                    }
                }

                distributeRow.RealDistributeAmount += addend;
                leftAmount -= addend;
                index++;
            }
        }

        /// <summary>
        /// 判断分摊是否超过目标值
        /// </summary>
        /// <param name="totalAmount"></param>
        /// <param name="hadAmount"></param>
        /// <returns></returns>
        private bool IsOver(decimal totalAmount, decimal hadAmount)
        {
            if (totalAmount >= 0)
            {
                return hadAmount >= totalAmount;
            }
            return hadAmount <= totalAmount;
        }

        /// <summary>
        /// 舍入
        /// </summary>
        /// <param name="dValue"></param>
        /// <returns></returns>
        private decimal RoundValue(decimal dValue)
        {
			// Delegates to MathUtil.Round with the configured Scale and RoundMode.
			var val = MathUtil.Round(dValue, Scale, _roundMode);
			return val;
        }
    }
}
