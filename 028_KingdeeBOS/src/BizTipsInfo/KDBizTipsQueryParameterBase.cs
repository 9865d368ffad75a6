/*
 * Holds the criteria shared by the business-tip query parameter classes and their serialisable
 * state. The constructor sets sentinel defaults so that the derived filter builders skip each
 * criterion that is unset: -1 for numbers, and empty strings for text values, which the builders
 * test with IsNullOrWhiteSpace. ExcludeCreatedOrTemp starts true, so tips in status A or Z are
 * excluded by default. AppContext is kept apart from the data contract and is used by derived
 * classes to reach the tips manager.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// 业务提示查询参数基类
    /// </summary>
    [Serializable]
    [DataContract]
    public class KDBizTipsQueryParameterBase
    {
        public KDBizTipsQueryParameterBase()
        {
            // DateTime.MinValue fails the derived classes' date check, so by default no
            // modify-date bound is added.
            this.ModifyDate = DateTime.MinValue;
            this.QueryLimit = -1;
            this.FID = string.Empty;
            this.DocumentStatus = string.Empty;
            this.ForbidStatus = string.Empty;
            this.ExtendType = -1;
            // Number and DataSrcType are not assigned here and remain null. The builders treat
            // null the same as empty, so no filter is added for them.
            this.ExcludeCreatedOrTemp = true;
            this.IsSysPreset = -1;
        }

        /// <summary>
        /// Chains to this(), so all sentinel defaults are in place before the flag and context are
        /// set.
        /// </summary>
        public KDBizTipsQueryParameterBase(bool isAll, Context ctx)
            : this()
        {
            this.IsAll = isAll;
            this.AppContext = ctx;
        }

        /// <summary>
        /// Not marked [DataMember], so it is left out of data-contract serialisation and has to be
        /// set again on a deserialised copy.
        /// </summary>
        protected Context AppContext
        {
            get;
            set;
        }
        /// <summary>
        /// 数据源来自于哪一条策略——可能查询参数并不会使用策略本身的查询条件！
        /// </summary>
        [DataMember]
        public string DataSrcType
        {
            get;
            set;
        }
        /// <summary>
        /// 查询时标识FID
        /// </summary>
        [DataMember]
        public string FID
        {
            get;
            set;
        }
        /// <summary>
        /// 限制查询结果数
        /// </summary>
        [DataMember]
        public int QueryLimit
        {
            get;
            set;
        }
        /// <summary>
        /// 查询指定修改日期对应的提示
        /// </summary>
        [DataMember]
        public DateTime ModifyDate
        {
            get;
            set;
        }
        /// <summary>
        /// 查询指定编码对应的提示
        /// </summary>
        [DataMember]
        public string Number
        {
            get;
            set;
        }
        /// <summary>
        /// 查询指定提示扩展类型对应的提示 KDBizTipsExtendType
        /// </summary>
        [DataMember]
        public int ExtendType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否查询所有
        /// </summary>
        [DataMember]
        public bool IsAll
        {
            get;
            set;
        }
        /// <summary>
        /// 强制不从缓存中获取数据
        /// </summary>
        [DataMember]
        public bool NoCache
        {
            get;
            set;
        }
        /// <summary>
        /// 单据状态：用于新建提示 ，A新建状态C已审核状态静态单据，Z临时状态静态单据
        /// </summary>
        [DataMember]
        public string DocumentStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 排除新建状态与临时保存状态的业务提示
        /// </summary>
        [DataMember]
        public bool ExcludeCreatedOrTemp { get; set; }

        /// <summary>
        /// 禁用状态：×启用状态D禁用状态F废弃状态
        /// </summary>
        [DataMember]
        public string ForbidStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 0-仅查询非系统预设的；1-仅查询系统预设的；-1：查询所有
        /// </summary>
        [DataMember]
        public int IsSysPreset
        {
            get;
            set;
        }
    }
}
