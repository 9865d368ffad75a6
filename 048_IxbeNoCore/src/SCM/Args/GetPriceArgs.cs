using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// Marked serializable so price arguments can cross process or service boundaries along with
    /// the result object they hold.
    /// </summary>
    [Serializable]
    public class GetPriceArgs
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public GetPriceArgs()
        {
            // Creates the result object up front so pricing code can write into it without a null
            // check. Replacing it with null brings that check back for every reader.
            this.PirceResult = new PriceResult();
        }
        /// <summary>
        /// 当前物料行号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        public Int64 MaterialId { get; set; }

        /// <summary>
        /// 客户物料编码(暂只用到销售开单界面，如果用到其他地方，自行添加)
        /// </summary>
        public string CustMatMappingNumber { get; set; }

        /// <summary>
        /// 是否客户物料条件范围
        /// </summary>
        public bool IsUseCustMatMapping { get; set; }


        /// <summary>
        /// 物料内码
        /// </summary>
        public Int64 MasterId { get; set; }
        /// <summary>
        /// 物料(动态对象)
        /// </summary>
        public DynamicObject Material { get; set; }
        /// <summary>
        /// 取价日期
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// 经销免费
        /// </summary>
        public Boolean IsFree { get; set; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public Int64 UnitId { get; set; }
        /// <summary>
        /// 价格单位
        /// </summary>
        public long PriceUnitId { get; set; }
        /// <summary>
        /// 价目表内码
        /// </summary>
        public Int64 PriceListId { get; set; }
        /// <summary>
        /// 价目表(动态对象)
        /// </summary>
        public DynamicObject PriceList { get; set; }
        
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }
        /// <summary>
        /// 销售组织
        /// </summary>
        public long SaleOrgId{ get; set; }
        /// <summary>
        /// 结算币别
        /// </summary>
        public long SettleCurrId { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public Int64 CustId { get; set; }
        /// <summary>
        /// 客户分组
        /// </summary>
        public Int64 CustGroupId { get; set; }
        /// <summary>
        /// 客户类别
        /// </summary>
        public string CustTypeId { get; set; }
        /// <summary>
        /// 销售部门
        /// </summary>
        public Int64 SaleDeptId { get; set; }
        /// <summary>
        /// 销售角色
        /// </summary>
        public Int64 SaleGroupId { get; set; }
        /// <summary>
        /// 销售员
        /// </summary>
        public Int64 SalerId { get; set; }
        /// <summary>
        /// 折扣表
        /// </summary>
        public Int64 DiscountListId { get; set; }
        /// <summary>
        /// 含税价=是
        /// </summary>
        public bool IsIncludedTax { get; set; }
        /// <summary>
        /// BOM
        /// </summary>
        public Int64 BomId { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 是否启用Bom 生效价格
        /// </summary>
        public bool IsBomEffectPrice { get; set; }

        /// <summary>
        /// 启用批号 影响价格
        /// </summary>
        public bool IsLotEffectPrice { get; set; }
        /// <summary>
        /// 辅助属性影响价格
        /// </summary>
        public bool IsAuxPropToPrice { get; set; }

        /// <summary>
        /// The attribute is only metadata for designers and serializers. It does not set the value,
        /// so these strings start as null until they are assigned.
        /// </summary>
        [DefaultValue(0)]
        public string DefBaseDataOId { get; set; }

        [DefaultValue(0)]
        public string DefBaseDataTId { get; set; }
        [DefaultValue("")]
        public string DefAssistantOId { get; set; }

        [DefaultValue("")]
        public string DefAssistantTId { get; set; }
        [DefaultValue("")]
        public string DefTextO { get; set; }

        [DefaultValue("")]
        public string DefTextT { get; set; }

        /// <summary>
        /// 折扣计算结果
        /// </summary>
        public PriceResult PirceResult { get; set; }

        /// <summary>
        /// 是否已经取价
        /// </summary>
        [DefaultValue(false)]
        public bool IsGetPrice { get; set; }

        /// <summary>
        /// 当前物料的物料组ID
        /// </summary>
        [DefaultValue(0)]
        public long MaterialGroupId { get; set; }

        /// <summary>
        /// 是否按聚合数量取价
        /// </summary>
        [DefaultValue(false)]
        public virtual bool IsSumQty { get; set; }

        #region 影响取价的辅助属性和基础资料，以及在单据界面是否录入和是否是未配置
        /// <summary>
        /// B方价格基础资料存在单据是否含影响价的
        /// </summary>
        [DefaultValue(false)]
        public bool IsBaseDataOToBill { get; set; }
        /// <summary>
        /// C方价格基础资料存在单据是否含影响价的
        /// </summary>
        [DefaultValue(false)]
        public bool IsBaseDataTToBill { get; set; }
        /// <summary>
        /// B方价格辅助属影响价的存在单据是否含
        /// </summary>
        [DefaultValue(false)]
        public bool IsAssistantOToBill { get; set; }
        /// <summary>
        /// C方价格辅助属影响价的存在单据是否含
        /// </summary>
        [DefaultValue(false)]
        public bool IsAssistantTToBill { get; set; }
        /// <summary>
        /// B方价格文本存在单据是否含影响价的
        /// </summary>
        [DefaultValue(false)]
        public bool IsTextOToBill { get; set; }
        /// <summary>
        /// C方价格文本存在单据是否含影响价的
        /// </summary>
        [DefaultValue(false)]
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
