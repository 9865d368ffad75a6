/*
 * Tracks how much of one bill's amount has been matched against other bills, and rolls each match
 * or reversal into running totals inherited from MatchBillData. The constructors split a
 * "type+method" code into strMatchType and strMatchMethodID, which later pick the no-tax and
 * reversal paths. AddTheMatchAmount is the single update step: when IsMatch is set it adds to
 * JoinAmount (clamping expense bills to what remains), otherwise it subtracts. Either way it ends
 * by recomputing NoWriteMatchAmount, MatchState and TheIsMatch from the updated totals.
 */
using Kingdee.BOS;
using IxbeNo.FIN.Core.Match.Object;
using System;
using System.Linq;

namespace IxbeNo.FIN.Core.Match
{
    [Serializable]
    public class AmountMatchBillData : MatchBillData
    {

        /// <summary>
        /// Only read in the expense-bill match path for AP_Payable and AR_receivable sources.
        /// </summary>
        public bool IsRedToBlue;
        /// <summary>
        /// 金额核销类型: 1或者1+1：全额核销，2或者1+2：按比例核销，3或者2+3：按单据，4或者2+4：按单据行
        /// </summary>
        public string strMatchType;

        /// <summary>
        /// 核销方式ID: 1或者1+1：全部核销，2或者1+2：反冲下期核销
        /// </summary>
        public string strMatchMethodID;

       /// <summary>
       /// Reset to false on every AddTheMatchAmount call; set true only when that call added to
       /// WriteMatchAmount.
       /// </summary>
       public  bool isWriteMatchAmt = false;
        /// <summary>
        /// Leaves strMatchType null, so the "2"/"4" no-tax and local-currency steps never run for
        /// instances built this way.
        /// </summary>
        public AmountMatchBillData(bool isMatch = true)
        :base(isMatch){}


        public AmountMatchBillData(string strRefMatchType, bool isMatch = true)
           : base(isMatch) {
            // For example, "2+1" gives strMatchType "2" and strMatchMethodID "1". "3" gives method
            // "0", and an empty string yields no parts, so both become "0".
            var splitres = strRefMatchType.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
            if (splitres != null) {
               strMatchType = splitres.Count() > 0 ? splitres[0].ToString() : "0";
               strMatchMethodID = splitres.Count() > 1 ? splitres[1].ToString() : "0";
            }
        }


        /// <summary>
        /// Same parsing as the constructor above, but also sets IsRedToBlue.
        /// </summary>
        public AmountMatchBillData(string strRefMatchType, bool isMatch,bool isRedToBlue)
         : base(isMatch)
        {
            var splitres = strRefMatchType.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
            if (splitres != null)
            {
                strMatchType = splitres.Count() > 0 ? splitres[0].ToString() : "0";
                strMatchMethodID = splitres.Count() > 1 ? splitres[1].ToString() : "0";
                IsRedToBlue = isRedToBlue;
            }
        }





        /// <summary>
        /// 核销金额
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="ivTaxAmount"></param>
        public override void AddTheMatchAmount(decimal amount, decimal ivTaxAmount = 0m,  bool isLastDiff=false, decimal ivNotTaxAmount = 0)
        {
            // A last-difference amount needs the FSpecialAmountFor field, so without it the amount
            // is handled as an ordinary match.
            if (isLastDiff && !this.FieldValues.DynamicObjectType.Properties.Contains("FSpecialAmountFor"))
            {
                isLastDiff = false;
            }

            isWriteMatchAmt = false;
            if (IsMatch)
            {
                if (this.IsExpenseBill)
                {
                    // Keeps the caller's amount before clamping.
                    TheMatchIvAmount = amount;
                    var remainAmount = MatchAmount- JoinAmount;

                    // Clamps only when amount has the same sign as the remainder and is larger.
                    // For example, MatchAmount 100, JoinAmount 70 and amount 50 give a remainder
                    // of 30, so 30 is used. An amount of -50 is not clamped.
                    if(Math.Abs(amount) > Math.Abs(remainAmount) && amount * remainAmount > 0)
                    {
                        amount = remainAmount;
                    }
                   
                    TheMatchAmount = amount;

                    #region 红转蓝核销

                    if (this.IsRedToBlue)
                    {
                        if (FromId.Equals("AP_Payable")|| FromId.Equals("AR_receivable"))
                        {
                            // Applies when the bill is already fully joined and the incoming
                            // amount has the opposite sign of MatchAmount.
                            if (remainAmount == 0 && amount* MatchAmount < 0) {
                                //((当前匹配金额 > "应收/应付关联核销金额" > "当前匹配金额+被核销匹配金额") > 0 && 当前匹配金额 > 0) || ("当前匹配金额+被核销匹配金额" > "应收/应付关联核销金额"  > "当前匹配金额" && 当前匹配金额 < 0)
                                //核销单则不改
                                if ((MatchAmount > 0 && WriteMatchAmount>0&&amount<0&& WriteMatchAmount+amount>=0 && MatchAmount>WriteMatchAmount+amount )
                                    || ( MatchAmount<0 && WriteMatchAmount<0&& amount > 0 && WriteMatchAmount + amount <=  0 && MatchAmount < WriteMatchAmount + amount)
                                    )
                                {
                                    // For example, MatchAmount 100, WriteMatchAmount 80 and amount
                                    // -30 give 80 + -30 = 50. TheMatchAmount becomes -(100 - 50) =
                                    // -50, so JoinAmount drops by 50 rather than 30.
                                    TheMatchAmount = 0 - (MatchAmount - (WriteMatchAmount + amount));
                                }
                            }
                        }
                    }

                    #endregion
                    JoinAmount += TheMatchAmount;

                    if (isLastDiff) { 
                        SpecialAmountFor += amount;
                    }

                    if (this.strMatchType == "2" || this.strMatchType == "4")
                    {
                        // Once fully joined, the last share takes the exact no-tax remainder, so
                        // rounding leftovers from earlier proportional shares land here.
                        if (MatchAmount == JoinAmount)
                        {
                            TheMatchNoTaxAmount = this.NoTaxAmount - this.MatchNoTaxAmount;
                            this.MatchNoTaxAmount = this.NoTaxAmount;
                        }
                        else {
                            // Proportional share rounded to the amount digits. For example, 100 /
                            // 300 × 265.49 = 88.4967 rounds to 88.50 at two digits.
                            TheMatchNoTaxAmount = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(TheMatchAmount / MatchAmount * NoTaxAmount, (Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
                            MatchNoTaxAmount += TheMatchNoTaxAmount;
                        }
                        // Converts this match and its no-tax part to local currency with the local
                        // rounding settings.
                        TheMatchOpenAmount = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(TheMatchAmount * FExchangeRate, (Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType)AmountLocalRoundType, AmountLocalDigits);    // 金额=*汇率
                        FCurMatchNoTaxAmount = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(TheMatchNoTaxAmount * FExchangeRate, (Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType)AmountLocalRoundType, AmountLocalDigits);    // 金额=*汇率
                    }
                    // Adds the clamped amount, not TheMatchAmount. Last-difference amounts go to
                    // SpecialAmountFor instead.
                    if (IsWriteAmount && !isLastDiff)
                    {
                        WriteMatchAmount += amount;
                        isWriteMatchAmt = true;
                    }

                }
                else {
                    // Non-expense bills take the amount unclamped.
                    if (IsWriteAmount)
                    {
                        WriteMatchAmount += amount;
                    }
                    JoinAmount += amount;
                    TheMatchAmount = amount;
                }
            }
            else
            {
                // For non-expense bills a zero tax amount falls back to the amount itself.
                if (ivTaxAmount == 0 && !this.IsExpenseBill)
                {
                    ivTaxAmount = amount;
                }
				JoinAmount  -= amount;
               
                if (IsWriteAmount)
                {
                    if (this.IsExpenseBill)
                    {
                        #region 撤销匹配核销金额
                        // For types "2"/"4", payable and receivable sources reverse by the tax
                        // amount when it is given. Other types always reverse by ivTaxAmount,
                        // which stays zero for expense bills if the caller passed none.
                        if (this.strMatchType == "2" || this.strMatchType == "4")
                        {
                            if (ivTaxAmount != 0)
                            {
                                if (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))
                                {
                                    HadMatchAmountFor -= ivTaxAmount;
                                }
                                else
                                {
                                    HadMatchAmountFor -= amount;
                                }
                            }
                            else
                            {
                                HadMatchAmountFor -= amount;
                            }
                        }
                        else
                        {
                            HadMatchAmountFor -= ivTaxAmount;
                        }
                        #endregion
                        
                        // Reverses the same total a last-difference match added to.
                        if (isLastDiff) {
                            SpecialAmountFor -= amount;

                        }
                        else
                        {
                            if (ivTaxAmount != 0)
                            {
                                if (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))
                                {
                                    WriteMatchAmount -= ivTaxAmount;
                                }
                                else
                                {
                                    WriteMatchAmount -= amount;
                                }
                            }
                            else
                            {
                                WriteMatchAmount -= amount;
                            }
                        }

                    }
                    else
                    {
                        WriteMatchAmount -= amount;

                    }
                }

                if (this.IsExpenseBill)
                {
                    TheMatchAmount = amount;                        
                    // Reverses the no-tax amount by the caller's figure rather than recomputing a
                    // proportional share.
                    this.MatchNoTaxAmount -= ivNotTaxAmount; //撤销核销不含税金额值

                }
                else
                {
                    TheMatchAmount = amount;
                }


            }
                      
            NoWriteMatchAmount = MatchAmount - JoinAmount;
            // A means nothing joined, C means joined in full or beyond by magnitude, and B means
            // partly joined. For example, MatchAmount -100 and JoinAmount -40 give B.
            if (JoinAmount == 0)
            {
                this.MatchState = "A";
            }
            else
            {
                if (Math.Abs(this.MatchAmount) <= Math.Abs(JoinAmount))
                {
                    this.MatchState = "C";
                }
                else
                {
                    this.MatchState = "B";
                }
            }
            // For example, MaxMatchAmount 100, WriteMatchAmount 60 and SpecialAmountFor 40 give
            // 100 > 100, which is false, so no further matching is allowed.
            this.TheIsMatch = Math.Abs(MaxMatchAmount) > Math.Abs(WriteMatchAmount) + Math.Abs(SpecialAmountFor);
        }
    }
}
