using System;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 计算后的价格结果
    /// </summary>
    [Serializable]
    public class PriceResult
    {
        /// <summary>
        /// 单据编码
        /// </summary>
        public String BillNO { get; set; }
        /// <summary>
        /// 单据分录Id
        /// </summary>
        public long BillRowNO { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 无税单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// B方价格
        /// </summary>
        public decimal DefaultPriceO { get; set; }

        /// <summary>
        /// C方价格
        /// </summary>
        public decimal DefaultPriceT { get; set; }

        /// <summary>
        /// B方价格对应的基础资料
        /// </summary>
        public string DefBaseDataOId { get; set; }

        /// <summary>
        /// C方价格对应的基础资料
        /// </summary>
        public string DefBaseDataTId { get; set; }

        /// <summary>
        /// B方价格对应的辅助属性
        /// </summary>
        public string DefAssistantOId { get; set; }

        /// <summary>
        /// C方价格对应的辅助属性
        /// </summary>
        public string DefAssistantTId { get; set; }

        /// <summary>
        /// B方价格对应的文本
        /// </summary>
        public string DefTextO { get; set; }

        /// <summary>
        /// C方价格对应的文本
        /// </summary>
        public string DefTextT { get; set; }
        
        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal TaxPrice { get; set; }

        /// <summary>
        /// 价格系数(无税单价为0时(赠品)不系数价格计算，按系数0的含税价来处理)
        /// </summary>
        public decimal PriceRatio { get; set; }

        /// <summary>
        /// 缺省价格
        /// </summary>
        public decimal DefaultPrice { get; set; }

        /// <summary>
        /// 价格上限
        /// </summary>
        public decimal UpperPrice { get; set; }

        /// <summary>
        /// 价格下限
        /// </summary>
        public decimal LowerPrice { get; set; }

        /// <summary>
        /// 影响价格的核心属性key
        /// </summary>
        public string CoreFieldKey { get; set; }

        /// <summary>
        /// 价格单位
        /// </summary>
        public long PriceUnitId { get; set; }

        /// <summary>
        /// 适用税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 取到价格列表
        /// </summary>
        public bool IsTakePriceList { get; set; }

        /// <summary>
        /// 币别内码
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 含税
        /// </summary>
        public bool IsIncludedTax { get; set; }
    }
}
