/*
 * Checks a material's production and expiry dates against its shelf-life settings. NewExpiryDate
 * computes the latest allowed expiry by adding expTime to prdDate in the unit given by expUnit.
 * IsExpiryDateLegality requires expiryDate to lie between prdDate and that computed date.
 * IsPrdDateLegality requires prdDate to be set. Both checks run only when mtrlId is positive and
 * IsKFPeriod is true; otherwise they return true.
 */
using IxbeNo.Core.MFG.EnumConst;
using System;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 物料到期日期规则计算选项
    /// </summary>
    [Serializable]
    public class MtrlExpiryInfoOption
    {
        /// <summary>
        /// 物料内码
        /// </summary>
        public long mtrlId { get; set; }
        /// <summary>
        /// 分录序号
        /// </summary>
        public long seq { get; set; }
        /// <summary>
        /// 保质期使用
        /// </summary>
        public bool IsKFPeriod { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime prdDate { get; set; }
        /// <summary>
        /// 有效期单位
        /// </summary>
        public Enums.Enu_ExpUnit expUnit { get; set; }
        /// <summary>
        /// 有效期时长
        /// </summary>
        public int expTime { get; set; }
        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime expiryDate { get; set; }
        /// <summary>
        /// 新到期日期
        /// </summary>
        public DateTime NewExpiryDate
        {
            get 
            {
                // If expUnit is not day, month or year, the result stays DateTime.MinValue, so any
                // expiryDate later than that fails IsExpiryDateLegality.
                DateTime tempExpiryDate = DateTime.MinValue;

                switch (this.expUnit)
                {
                    case Enums.Enu_ExpUnit.KdDay:
                        tempExpiryDate = this.prdDate.AddDays(this.expTime);
                        break;
                    case Enums.Enu_ExpUnit.KdMonth:
                        // AddMonths clamps to the last day of the target month, so the 31st plus
                        // one month lands on the last day of a shorter month.
                        tempExpiryDate = this.prdDate.AddMonths(this.expTime);
                        break;
                    case Enums.Enu_ExpUnit.KdYear:
                        tempExpiryDate = this.prdDate.AddYears(this.expTime);
                        break;
                }
                return tempExpiryDate;
            }
            
        }
        /// <summary>
        /// 是否有效的
        /// </summary>
        public bool IsExpiryDateLegality
        {
            get
            {
                if (this.mtrlId > 0 && this.IsKFPeriod)
                {
                    // Example with KdDay and expTime 30: prdDate on day 1 makes day 31 the latest
                    // legal expiry, so day 32 fails and so does any date before day 1.
                    if (this.expiryDate < this.prdDate || (this.expiryDate > NewExpiryDate))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        public bool IsPrdDateLegality
        {
            get
            {
                // DateTime.MinValue is how an unset production date shows up here.
                if (this.mtrlId > 0 && this.IsKFPeriod && this.prdDate == DateTime.MinValue)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
