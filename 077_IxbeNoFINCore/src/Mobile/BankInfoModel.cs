using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Mobile
{
    /// <summary>
    /// Bank details for mobile forms; the DynamicObject members are references to base-data rows.
    /// </summary>
    public class BankInfoModel
    {
        /// <summary>
        /// 开户银行账号
        /// </summary>
        public string BankAccount { get; set; }

        /// <summary>
        /// 开户银行账户名称
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// 开户银行名称
        /// </summary>
        public string OpenBank { get; set; }

        /// <summary>
        ///开户行/账号 
        /// </summary>
        public DynamicObject RecBank { get; set; }

        /// <summary>
        /// 银行cnaps号
        /// </summary>
        public string BankCnaps { get; set; }

        /// <summary>
        /// 开户银行地址
        /// </summary>
        public string BankAddress { get; set; }

        /// <summary>
        /// 是否网上办理
        /// </summary>
        public bool IsNetBank { get; set; }

        /// <summary>
        /// 银行地区 国家/省
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Province has no summary; per the Country note it belongs to the country/province level.
        /// </summary>
        public string Province { get; set; }
        /// <summary>
        /// 银行地区 市/区
        /// </summary>
        public string City { get; set; }


        /// <summary>
        /// District and UnitType carry no summary; UnitId holds the source bill key.
        /// </summary>
        public string District { get; set; }


        public string UnitType { get; set; }

        /// <summary>
        /// 原单主键
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 网点选择
        /// </summary>
        public DynamicObject BankNetSite { get; set; }

        /// <summary>
        /// 退票
        /// </summary>
        public DynamicObject RefundBankAccount { get; set; }
    }
}
