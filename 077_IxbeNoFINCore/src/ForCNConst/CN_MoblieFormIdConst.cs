/*
 * Holds mobile form id strings, each equal to its name except CN_MobTradeWater.
 */
namespace IxbeNo.FIN.Core.ForCNConst
{
    public class CN_MoblieFormIdConst
    {
        public const string CN_MobQueryTrade = "CN_MobQueryTrade";//交易历史
        public const string CN_MobSubmitBankInfo = "CN_MobSubmitBankInfo";//银行提交补录
        public const string CN_MobOTP = "CN_MobOTP";//OTP审核
        /// <summary>
        /// The value is "CN_MobBankAcct", not the constant's name.
        /// </summary>
        public const string CN_MobTradeWater = "CN_MobBankAcct";//交易流水
        public const string CN_MobFundCover = "CN_MobFundCover";//资金头寸
        public const string CN_MobFundForcast = "CN_MobFundForcast";//资金预测
        public const string CN_MobFundDetail = "CN_MobFundDetail";//资金明细
    }
}
