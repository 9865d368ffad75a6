using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 生成核销ID参数
    /// </summary>
    [Serializable]
    public class ArApAllocateExParameters
    {
        /// <summary>
        /// 结算组织
        /// </summary>
        public List<long> SettOrgIds { get; set; }
        /// <summary>
        /// 往来户
        /// </summary>
        public List<long> ContactUnitId;
        /// <summary>
        /// 币别
        /// </summary>
        public List<object> CurrencyId;

        /// <summary>
        /// 汇率取值维度
        /// </summary>
        public string ExDimensionType { get; set; }

        /// <summary>
        /// 汇率类型
        /// </summary>
        public Int64 ExchangeRateType { get; set; }

        /// <summary>
        /// ID生成日期
        /// </summary>
        public DateTime GenDate { get; set; }

        /// <summary>
        /// 汇率
        /// </summary>
        public Decimal ExchangeRate { get; set; }

        /// <summary>
        /// 生成范围（开始日期）
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 生成范围（结束日期）
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 系统类型（应收、应付）
        /// </summary>
        public string SysType { get; set; }

        /// <summary>
        /// 生成类型（0:按币别生成,1:借款单,2:已核销待转预收预付）
        /// </summary>
        public string ECType { get; set; }

        /// <summary>
        /// 暂估核销汇差结果
        /// </summary>
        public DynamicObjectCollection AllocateExDataList;
    }
}
