using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 整个单据取价参数
    /// </summary>
    [Serializable]
    public class PriceArgs
    {
        /// <summary>
        /// Backing field for the lazily created list of detail arguments.
        /// </summary>
        private List<PriceDetailArg> _priceDetailArg;

        /// <summary>
        /// 价目表ID  
        /// </summary>
        public List<long> PriceListIds { get; set; }

        /// <summary>
        /// 取价日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 取价参数集合
        /// </summary>
        public List<PriceDetailArg> PriceDetailArg
        {
            // Never returns null: the first read creates an empty list. Setting null only resets
            // it, and the next read creates a fresh empty list.
            get
            {
                if (_priceDetailArg == null)
                {
                    _priceDetailArg = new List<PriceDetailArg>();
                }
                return _priceDetailArg;
            }
            set { _priceDetailArg = value; }
        }
    }

    /// <summary>
    /// 单据（满足一个物料）取价参数
    /// </summary>
    [Serializable]
    public class PriceDetailArg
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public DynamicObject Material { get; set; }

        /// <summary>
        /// 客户物料编码(暂只用到销售开单界面，如果用到其他地方，自行添加)
        /// </summary>
        public string CustMatMappingNumber { get; set; }

        /// <summary>
        /// 是否客户物料条件范围
        /// </summary>
        public bool IsUseCustMatMapping { get; set; }

        /// <summary>
        /// 物料F7
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料属性下的内码
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 数量  
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 计量单位        
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 价格单位    
        /// </summary>
        public long MaterialPriceUnitId { get; set; }

        /// <summary>
        /// 辅助属性    
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 辅助属性动态对象
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// BOM
        /// </summary>
        public long BomId { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// BOM 是否影响价格
        /// </summary>
        public bool IsBomEffectPrice { get; set; }
        /// <summary>
        /// 批号是否影响价格
        /// </summary>
        public bool IsLotEffectPrice { get; set; }
        /// <summary>
        /// 辅助属性是否影响价格
        /// </summary>
        public bool IsAuxPropToPrice { get; set; }

        /// <summary>
        /// B方价格中基础资料O对应单据上的值        
        /// </summary>
        public string DefBaseDataOId { get; set; }

        /// <summary>
        /// C方价格基础资料对应单据上的值        
        /// </summary>
        public string DefBaseDataTId { get; set; }

        /// <summary>
        /// B方价格中辅助属性对应单据上的值        
        /// </summary>
        public string DefAssistantOId { get; set; }

        /// <summary>
        /// C方价格中辅助属性对应单据上的值        
        /// </summary>
        public string DefAssistantTId { get; set; }

        /// <summary>
        /// B方价格中文本对应单据上的值        
        /// </summary>
        public string DefTextO { get; set; }

        /// <summary>
        /// C方价格中文本对应单据上的值        
        /// </summary>
        public string DefTextT { get; set; }

        /// <summary>
        /// 物料组        
        /// </summary>
        public long MaterialGroupId { get; set; }

        /// <summary>
        /// 当前行分录日期        
        /// </summary>
        public DateTime EntryDate { get; set; }

        /// <summary>
        /// 是否按聚合数量取价
        /// </summary>
        public virtual bool IsSumQty { get; set; }

        #region 影响取价的辅助属性、基础资料是否录入和是否是未配置
        /// <summary>
        /// B方价格基础资料存在单据是否含影响价的
        /// </summary>
        public bool IsBaseDataOToBill { get; set; }
        /// <summary>
        /// C方价格基础资料存在单据是否含影响价的
        /// </summary>
        public bool IsBaseDataTToBill { get; set; }
        /// <summary>
        /// B方价格辅助属影响价的存在单据是否含
        /// </summary>
        public bool IsAssistantOToBill { get; set; }
        /// <summary>
        /// C方价格辅助属影响价的存在单据是否含
        /// </summary>
        public bool IsAssistantTToBill { get; set; }
        /// <summary>
        /// B方价格文本存在单据是否含影响价的
        /// </summary>
        public bool IsTextOToBill { get; set; }
        /// <summary>
        /// C方价格文本存在单据是否含影响价的
        /// </summary>
        public bool IsTextTToBill { get; set; }



        /// <summary>
        /// B方价格基础资料对应单据上的值存在是否含影响价的且为默认值
        /// </summary>
        [DefaultValue(false)]
        public bool IsBaseDataOUnConfig { get; set; }
        /// <summary>
        /// C方价格基础资料对应单据上的值存在是否含影响价的且为默认值
        /// </summary>
        [DefaultValue(false)]
        public bool IsBaseDataTUnConfig { get; set; }
        /// <summary>
        /// B方价格辅助属影响价的对应单据上的值是否为默认值
        /// </summary>
        [DefaultValue(false)]
        public bool IsAssistantOUnConfig { get; set; }
        /// <summary>
        /// C方价格辅助属影响价的对应单据上的值是否为默认值
        /// </summary>
        [DefaultValue(false)]
        public bool IsAssistantTUnConfig { get; set; }
        /// <summary>
        /// B方价格文本存在单据是否含影响价的且录入的文本为空
        /// </summary>
        [DefaultValue(false)]
        public bool IsTextOUnConfig { get; set; }
        /// <summary>
        /// C方价格文本存在单据是否含影响价的且录入的文本为空
        /// </summary>
        [DefaultValue(false)]
        public bool IsTextTUnConfig { get; set; }
 
        #endregion

    }
}
