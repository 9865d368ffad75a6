/*
 * Serializable parameter and result types for a recalculation run. ReCalParam carries the options
 * in, and ReCalResult reports overall success plus a list of ReCalResultDetail entries, each
 * giving a bill form id, an operation type, dealt and succeeded counts and a note.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.CRE
{
    /// <summary>
    /// 重新计算参数类
    /// </summary>
    [Serializable]
    public class ReCalParam
    {
        public string ReCalType { get; set; }

        public string ReCalMode { get; set; }

        public bool IsSingleReCal { get; set; }

        /// <summary>
        /// These list properties have no default, so CreditArchivesEntryIds and CreditObjectIds are
        /// null until assigned.
        /// </summary>
        public List<long> CreditArchivesEntryIds { get; set; }

        /// <summary>
        /// DateTime properties that are never set hold DateTime.MinValue.
        /// </summary>
        public DateTime ReCalDate { get; set; }

        public string StrMulOrgIds { get; set; }

        public string ObjectType { get; set; }

        public bool IsRefreshTrack { get; set; }

        public List<long> CreditObjectIds { get; set; }

        public string CalBalType { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// This is a string, not a bool, unlike the other Is* flags here.
        /// </summary>
        public string IsClearCreditUse { get; set; }

        public DateTime CleanDate { get; set; }

        public bool IsShowMidClearData { get; set; }

        public bool NeedReturnData { get; set; }

        public int BatchDealRelationCount { get; set; }
    }

    /// <summary>
    /// 重新计算执行后返回结果
    /// </summary>
    [Serializable]
    public class ReCalResult
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 执行成功,返回结果
        /// </summary>
        private List<ReCalResultDetail> _resultdetails; 
        /// <summary>
        /// The getter never returns null: a missing list, including one cleared by assigning null,
        /// is replaced by a new empty list on the next read, so callers can add to it directly.
        /// </summary>
        public List<ReCalResultDetail> ResultDetails
        {
            get
            {
                if (this._resultdetails == null)
                {
                    this._resultdetails = new List<ReCalResultDetail>();
                }
                return this._resultdetails;
            }
            set
            {
                this._resultdetails = value;
            }
        }
        
    }

    /// <summary>
    /// 重新计算返回执行结果详细类
    /// </summary>
    [Serializable]
    public class ReCalResultDetail
    {
        /// <summary>
        /// 单据标识
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperType { get; set; }

        /// <summary>
        /// 处理数量
        /// </summary>
        public int DealCount { get; set; }

        /// <summary>
        /// 处理成功数量
        /// </summary>
        public int SuccessCount { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Note { get; set; }
    }
}
