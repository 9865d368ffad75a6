using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// Serializable, so every added member type must support serialization too.
    /// </summary>
    [Serializable]
    public class VoucherPostParameters
    {
        /// <summary>
        /// 过账类型
        /// </summary>
        public GlVoucherPostType PostType { get; set; }

        /// <summary>
        /// 过账|反过账
        /// </summary>
        public PostType PostUnPost { get; set; }       

        /// <summary>
        /// 帐簿ID
        /// </summary>
        public long BookId { get; set; }

        /// <summary>
        /// 账簿名称
        /// </summary>
        public string BookName { get; set; }
        
        /// <summary>
        /// 凭证ID数组
        /// </summary>
        public long[] VoucherIds { get; set; }

        /// <summary>
        /// 会计期间－开始
        /// </summary>
        public DateTime BegingDate { get; set; }
        
        /// <summary>
        /// 会计期间－结束
        /// </summary>
        public DateTime EndDate { get; set; }       

        /// <summary>
        /// 是否过账凭证的间断检查
        /// </summary>
        public bool IsNeedBrokenCheck { get; set; }     

        /// <summary>
        /// 是否检查断号
        /// </summary>
        public bool IsCheckUncontinuity { get; set; }

        /// <summary>
        /// 遇到断号是否继续过账
        /// </summary>
        public bool IsContinueWhenUncontinuity { get; set; }

        /// <summary>
        /// 遇到错误是否继续过账
        /// </summary>
        public bool IsContinueWhenError { get; set; }       

        /// <summary>
        /// 会计期间-本年度
        /// </summary>
        public int currentYear { get; set; }
        
        /// <summary>
        /// 会计期间-本期间
        /// </summary>
        public int currentPeriod { get; set; }

        /// <summary>
        /// 会计期间－开始 年
        /// </summary>
        public int BegingYear { get; set; }

        /// <summary>
        /// 会计期间－开始 期间
        /// </summary>
        public int BegingPeriod { get; set; }
        
        /// <summary>
        /// 会计期间－结束 年
        /// </summary>
        public int EndYear { get; set; }

        /// <summary>
        /// 会计期间－结束 期间
        /// </summary>
        public int EndPeriod { get; set; }

        /// <summary>
        /// 是否虚拟过账
        /// </summary>
        public bool IsVirtualPost { get; set; }

        /// <summary>
        /// 是否包含调整期
        /// </summary>
        public bool IsContainAdjustPeriod { get; set; }

        /// <summary>
        /// 是否是调整期
        /// </summary>
        public bool IsAdjustPeriod { get; set; }

        /// <summary>
        /// 是否是APIWeb接口过账
        /// </summary>
        public bool IsWebAPI { get; set; }

        /// <summary>
        /// 是否排除原币明细余额 
        /// </summary>
        public bool IsNoContainAmount { get; set; }

        /// <summary>
        /// 是否排除数量明细余额
        /// </summary>
        public bool IsNoContainQty { get; set; }

        /// <summary>
        /// 是否排除汇兑损益金额
        /// </summary>
        public bool IsNoContainProfit { get; set; }

        /// <summary>
        /// Only the quantity and exchange gain or loss balances are excluded by default.
        /// IsNoContainAmount stays false, so original-currency detail balances are included unless
        /// a caller turns that off.
        /// </summary>
        public VoucherPostParameters()
        {
            // The other reference properties, such as LstAccountIds, LstDetailId and VoucherIds,
            // are left null here, so readers must check them for null before use.
            this.IsVirtualPost = false;
            // 数量，汇兑损益默认排除
            this.IsNoContainQty = true;
            this.IsNoContainProfit = true;
        }

        /// <summary>
        /// 只过账哪些账户
        /// </summary>
        public List<long> LstAccountIds { get; set; }

        /// <summary>
        /// 只过账哪些币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 是否包含过账明细ID
        /// </summary>
        public bool IsContainDetailId { get; set; }

        /// <summary>
        /// 明细凭证ID
        /// </summary>
        public List<int> LstDetailId { get; set; }

        /// <summary>
        /// 过账来源
        /// </summary>
        public PostFrom From { get; set; }

        /// <summary>
        /// 自动过账时，过账的是那一行
        /// </summary>
        public int PostRowIndex { get; set; }

        /// <summary>
        /// 是否忽略受净额表权限控制的科目
        /// </summary>
        public bool IsIgnoeNetCtrl { get; set; }

        /// <summary>
        /// 是否已经强制停止
        /// </summary>
        public bool IsStop { get; set; }
    }
}
