/*
 * Maps a bill form id to the keys needed to read its module's system parameters. These are the
 * module category, the start-date key, the business-type key, the parameter form id and the key
 * that allows changing the exchange rate. The constructor fills them through a case-sensitive
 * switch. An unmatched id leaves every value empty. Catagory and StartDateKey can be reassigned
 * after construction, while the other three stay read-only.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 获取系统参数辅助信息类
    /// </summary>
    public class SystemParaInfo
    {
        #region Propertys
        /// <summary>
        /// All values default to empty strings and stay that way for form ids the switch does not
        /// match.
        /// </summary>
        private string _Catagory = string.Empty;
        private string _StartDateKey = string.Empty;
        private string _BusinessType = string.Empty;
        private string _SystemParameterFormId = string.Empty;
        private string _ExchangeRateModify = string.Empty;
        /// <summary>
        /// 系统参数种类名称：AP，AR，CN
        /// </summary>
        public string Catagory
        {
            get
            {
                return _Catagory;
            }
            // The setter lets callers override the category chosen by the constructor.
            set
            {
                _Catagory = value;
            }
        }
        /// <summary>
        /// 系统参数的启用日期
        /// </summary>
        public string StartDateKey
        {
            get
            {
                return _StartDateKey;
            }
            // The setter lets callers override the start-date key chosen by the constructor.
            set
            {
                _StartDateKey = value;
            }
        }
        /// <summary>
        /// 系统参数中的业务类型
        /// </summary>
        public string BusinessType
        {
            get
            {
                return _BusinessType;
            }
        }

        /// <summary>
        /// 参数表的FormId
        /// </summary>
        public string SystemParameterFormId
        {
            get
            {
                return _SystemParameterFormId;
            }
        }
        /// <summary>
        /// 系统参数中允许修改汇率的key值
        /// </summary>
        public string ExchangeRateModify
        {
            get
            {
                return _ExchangeRateModify;
            }
        }
        #endregion

        /// <summary>
        /// 初始化赋值
        /// </summary>
        /// <param name="strFormId">单据的FormId</param>
        public SystemParaInfo(string strFormId)
        {
            // Matching is exact and case-sensitive.
            switch (strFormId)
            {
                // Payment and payment refund bills fall through to the same AP parameter set.
                case "AP_PAYBILL":
                case "AP_REFUNDBILL":
                    _Catagory = "AP";
                    _StartDateKey = "APStartDate";
                    _BusinessType = "BUSINESSTYPE";
                    _SystemParameterFormId = "AP_SystemParameter";
                    // The exchange-rate key comes from a shared constant, not a literal.
                    _ExchangeRateModify = IxbeNo.FIN.Core.SystemParaKeyConst.AP_EXCHANGEISMODIFY;
                    break;
                case "AR_RECEIVEBILL":
                // Receipt and receipt refund bills share the AR parameter set.
                case "AR_REFUNDBILL":
                    _Catagory = "AR";
                    _StartDateKey = "ARStartDate";
                    _BusinessType = "BUSINESSTYPE";
                    _SystemParameterFormId = "AR_SystemParameter";
                    _ExchangeRateModify = IxbeNo.FIN.Core.SystemParaKeyConst.AR_EXCHANGEISMODIFY;
                    break;
                // CN_PAYAPPLY gets a category, start date, business type and parameter form, but
                // ExchangeRateModify stays empty.
                case "CN_PAYAPPLY":
                    _Catagory = "CN";
                    _StartDateKey = "CNStartDate";
                    _BusinessType = "BUSINESSTYPE";
                    _SystemParameterFormId = "CN_SystemParameter";
                    break;
                // Unknown form ids leave every value empty without raising an error.
                default:
                    break;
            }
        }
    }
}
