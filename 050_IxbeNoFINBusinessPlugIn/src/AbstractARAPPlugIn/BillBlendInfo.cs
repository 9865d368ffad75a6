/*
 * Maps a bill form id to the property names used to find the blend flag, the entry collection and
 * the organisation on that bill. The constructor sets every name once through a case-sensitive
 * switch, and the properties only read them. Unknown form ids keep the defaults: "BLEND" as the
 * flag and empty strings for everything else. The AP and AR bills set only the entry names,
 * leaving the org names empty. The fund and claim bills also set org names, and two of them rename
 * the flag to "FBLEND".
 */
using Kingdee.BOS;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 票据手工勾兑信息类
    /// </summary>
    public class BillBlendInfo
    {
        #region Properties
        /// <summary>
        /// Default flag property name, replaced only for SC_LINKPAYBILL and CN_RECCLAIMBILL.
        /// </summary>
        private string _ProBlend = "BLEND";
        private string _ProEntry = string.Empty;
        private string _EntryKey = string.Empty;
        private string _ProOrg = string.Empty;
        private string _ProOrgId = string.Empty;
        private string _ProOrgKey = string.Empty;
        /// <summary>
        /// 勾兑标识属性
        /// </summary>
        public string ProBlend
        {
            get
            {
                return _ProBlend;
            }
        }

        /// <summary>
        /// 收款单、收款退款单、付款单、付款退款单的分录属性名称
        /// </summary>
        public string ProEntry
        {
            get
            {
                return _ProEntry;
            }
        }
        /// <summary>
        /// 收款单、收款退款单、付款单、付款退款单的分录主键
        /// </summary>
        public string EntryKey
        {
            get
            {
                return _EntryKey;
            }
        }

        /// <summary>
        /// 单据结算组织字段
        /// </summary>
        public string ProOrg
        {
            get
            {
                return _ProOrg;
            }
        }
        /// <summary>
        /// 单据结算组织字段Id
        /// </summary>
        public string ProOrgId
        {
            get
            {
                return _ProOrgId;
            }
        }
        /// <summary>
        /// 单据关键字字段名
        /// </summary>
        public string ProOrgKey
        {
            get
            {
                return _ProOrgKey;
            }
        }
        #endregion

        /// <summary>
        /// 初始化，根据FormId，获取单据类型
        /// </summary>
        /// <param name="strFormId"></param>
        public BillBlendInfo(string strFormId)
        {
            // Matching is exact and case-sensitive, and there is no default branch, so an unmapped
            // id such as "ap_paybill" leaves ProEntry empty.
            switch (strFormId)
            {
                case "AP_PAYBILL":
                    // For the AP and AR bills the org names stay empty.
                    this._ProEntry = "PAYBILLENTRY";
                    this._EntryKey = "FPAYBILLENTRY";
                    break;
                case "AP_REFUNDBILL":
                    // AP_REFUNDBILL and AR_REFUNDBILL share the same entry names.
                    this._ProEntry = "REFUNDBILLENTRY";
                    this._EntryKey = "FREFUNDBILLENTRY";
                    break;
                case "AR_RECEIVEBILL":
                    this._ProEntry = "RECEIVEBILLENTRY";
                    this._EntryKey = "FRECEIVEBILLENTRY";
                    break;
                case "AR_REFUNDBILL":
                    this._ProEntry = "REFUNDBILLENTRY";
                    this._EntryKey = "FREFUNDBILLENTRY";
                    break;
                // 以下3个单据是资金单据，因为以下3个单据插件继承此收付款插件，但是字段有变化，所以调整一下属性
                case "SC_FundsDown":
                    // The fund bills set org names to FFundsOrgID, with an "_ID" suffix for the id
                    // property.
                    this._ProEntry = "FundsDownEntry";
                    this._EntryKey = "FFundsDownEntry";
                    this._ProOrg = "FFundsOrgID";
                    this._ProOrgId = "FFundsOrgID_ID";
                    this._ProOrgKey = "FFundsOrgID";
                    break;
                case "SC_FundsUp":
                    this._ProEntry = "FUNDSUPENTRY";
                    this._EntryKey = "FFUNDSUPENTRY";
                    this._ProOrg = "FFundsOrgID";
                    this._ProOrgId = "FFundsOrgID_ID";
                    this._ProOrgKey = "FFundsOrgID";
                    break;
                case "SC_LINKPAYBILL":
                    this._ProEntry = "FLINKPAYBILLENTRY";
                    this._EntryKey = "FLINKPAYBILLENTRY";
                    this._ProOrg = "FFundsOrgID";
                    this._ProOrgId = "FFundsOrgID_ID";
                    // This bill stores its flag under "FBLEND", not the default.
                    this._ProBlend = "FBLEND";
                    this._ProOrgKey = "FFundsOrgID";
                    break;
                //回款认领（收款）
                case "CN_RECCLAIMBILL":
                    // The claim bill uses "FEntity" for both the entry property and the entry key,
                    // and FRECORGID as its org.
                    this._ProEntry = "FEntity";
                    this._EntryKey = "FEntity";
                    this._ProOrg = "FRECORGID";
                    this._ProOrgId = "FRECORGID_ID";
                    this._ProBlend = "FBLEND";
                    this._ProOrgKey = "FRECORGID";
                    break;
            }
        }
    }
}
