using System;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// 特殊核销作用组织币别核销范围类
    /// </summary>
    public class SpecialMatchAmountRangeInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="lOrgID">作用组织</param>
        public SpecialMatchAmountRangeInfo(long lOrgID)
        {
            // Only the organisation is set here; name, currency and amounts keep their defaults
            // until assigned, so the range is 0 to 0 until the caller fills it.
            LOrgId = lOrgID;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="lOrgID">作用组织</param>
        /// <param name="sOrgName">作用组织名称</param>
        /// <param name="lCurrencyId">核销币别</param>
        /// <param name="sCurrencyName">币别名称</param>
        public SpecialMatchAmountRangeInfo(long lOrgID, string sOrgName, long lCurrencyId, string sCurrencyName)
        {
            LOrgId = lOrgID;
            SOrgName = sOrgName;
            LCurrencyId = lCurrencyId;
            SCurrencyName = sCurrencyName;
        }

        /// <summary>
        /// 作用组织(结算组织)
        /// </summary>
        public long LOrgId { get; set; }
        /// <summary>
        /// 作用组织名称
        /// </summary>
        public string SOrgName { get; set; }
        /// <summary>
        /// 核销币别
        /// </summary>
        public long LCurrencyId { get; set; }
        /// <summary>
        /// 核算币别名称
        /// </summary>
        public string SCurrencyName { get; set; }
        /// <summary>
        ///  借方金额
        /// </summary>
        public decimal DDebitAmt { get; set; }
        /// <summary>
        /// 贷方金额
        /// </summary>
        public decimal DCreditAmt { get; set; }
        /// <summary>
        /// 允许核销金额起始值
        /// </summary>
        public decimal DAllowMatchAmtFrom { get; set; }
        /// <summary>
        /// 允许核销金额最大值
        /// </summary>
        public decimal DAllowMatchAmtTo { get; set; }
        /// <summary>
        /// 允许核销
        /// </summary>
        public bool BAllowMatch
        {
            // Recomputed on every read from the current amounts and bounds, so it changes as
            // SetDebitAmount or SetCreditAmount accumulate.
            get { return IsAllowMatch(); }
        }
        /// <summary>
        /// 提示信息
        /// </summary>
        public string SMessage { get; set; }

        /// <summary>
        /// AR与AP共用一个业务类,所以增加此类型属性.
        /// </summary>
        public string SMatchType { get; set; }

        /// <summary>
        /// 借贷方金额差是否在允许核销范围内
        /// </summary>
        /// <returns>是：true；否：false</returns>
        private bool IsAllowMatch()
        {
            // The difference is signed: debit 100 and credit 120 give -20, which passes only if
            // the range reaches down to -20.
            decimal dDiff = DDebitAmt - DCreditAmt;
            return IsInRange(dDiff);
        }

        /// <summary>
        /// 是否在范围内
        /// </summary>
        /// <param name="dAmt"></param>
        /// <returns></returns>
        private bool IsInRange(decimal dAmt)
        {
            // The bounds are accepted in either order, so From 10, To -5 behaves the same as From
            // -5, To 10; both ends are inclusive.
            return (dAmt >= DAllowMatchAmtFrom && dAmt <= DAllowMatchAmtTo)
                || (dAmt >= DAllowMatchAmtTo && dAmt <= DAllowMatchAmtFrom);
        }

        /// <summary>
        /// 设置核销的提示信息
        /// </summary>
        public void SetMessage()
        {
            string sTipInfo = ResManager.LoadKDString("结算组织:{0},币别:{1} 的应付金额与付款金额差异为{2},超过了设定的范围:[{3}~{4}],请重新选择", "003195000014956", SubSystemType.FIN, new object[0]);
            // SMatchType holds the numeric value of the match type as text, so the receivable
            // message is chosen only when it equals the ARReceive (receivable-receipt) value written as a decimal
            // string; any other value, including null, keeps the payable message.
            if (SMatchType == Convert.ToInt32(IxbeNo.Core.BD.Enums.ARAPMatchType.ARReceive).ToString())
            {
                sTipInfo = ResManager.LoadKDString("结算组织:{0},币别:{1} 的应收金额与收款金额差异为{2},超过了设定的范围:[{3}~{4}],请重新选择", "003195000014957", SubSystemType.FIN, new object[0]);
            }
            // The message is built from the same check as BAllowMatch, so call this after all
            // amounts and bounds are set.
            if (!IsAllowMatch())
            {
                SMessage = string.Format(sTipInfo, SOrgName, SCurrencyName
                    , DDebitAmt - DCreditAmt, DAllowMatchAmtFrom, DAllowMatchAmtTo);
            }
            else
            {
                SMessage = ResManager.LoadKDString("允许特殊核销", "003195000010843", SubSystemType.FIN);
            }
        }

        /// <summary>
        /// 设置借方金额
        /// </summary>
        /// <param name="amt">金额</param>
        public void SetDebitAmount(decimal amt)
        {
            // Adds rather than replaces, so repeated calls sum the debit side; calling it twice
            // with 50 leaves 100.
            DDebitAmt += amt;
        }
        
        /// <summary>
        /// 设置贷方金额
        /// </summary>
        /// <param name="amt">金额</param>
        public void SetCreditAmount(decimal amt)
        {
            DCreditAmt += amt;
        }

        /// <summary>
        /// 设置核销的提示信息
        /// </summary>
        public void SetMessageForERUse()
        {
            string message = ResManager.LoadKDString("结算组织:{0},币别:{1} 的报销金额与付款金额差异为{2},请重新选择！", "003195000035553", SubSystemType.FIN);

            if (!IsAllowMatch())
            {
                // The format string uses only placeholders 0 to 2; the range bounds are passed but
                // do not appear in the text.
                SMessage = string.Format(message, SOrgName, SCurrencyName, DDebitAmt - DCreditAmt, DAllowMatchAmtFrom, DAllowMatchAmtTo);
            }
            else
            {
                SMessage = ResManager.LoadKDString("允许特殊核销", "003195000010843", SubSystemType.FIN);
            }
        }
    }

}
