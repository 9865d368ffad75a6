using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// Configuration for settling one source bill type; most members hold field keys or table names
    /// on the source bill as strings, not values, so they are resolved against the bill's metadata
    /// when the bill is read.
    /// </summary>
    [System.Serializable]
    public class SettlementConfig
    {
        /// <summary>
        /// Primary key of the configuration record itself, distinct from the source bill ids
        /// described by the string members below.
        /// </summary>
        public long FID { get; set; }
        
        /// <summary>
        /// Configuration number as entered on the configuration record.
        /// </summary>
        public string FNumber { get; set; }
        
        /// <summary>
        /// Key of the source entity this configuration reads from.
        /// </summary>
        public string FSourceKey { get; set; }
        
        /// <summary>
        /// Form id of the source bill this configuration applies to.
        /// </summary>
        public string FFormID { get; set; }

        /// <summary>
        /// Display name of that source form.
        /// </summary>
        public string FFormName { get; set; }

        /// <summary>
        /// 来源单据的明细ID
        /// </summary>
        public string FEntryId { get; set; }

        /// <summary>
        /// 来源单据的明细Key
        /// </summary>
        public string FEntityKey_FEntryId { get; set; }

        /// <summary>
        /// 来源单据的Key
        /// </summary>
        public string FEntityKey { get; set; }

        /// <summary>
        /// 来源单据的表名
        /// </summary>
        public string FEntryTableName { get; set; }

        /// <summary>
        /// 原始单据的ID
        /// </summary>
        public string FBizId { get; set; }

        /// <summary>
        /// 原始单据的编码
        /// </summary>
        public string FBizBillNo { get; set; }

        /// <summary>
        /// 原始单据的日期
        /// </summary>
        public string FBizDate { get; set; }

        /// <summary>
        /// 原始单据的类型
        /// </summary>
        public string FBizBillTypeId { get; set; }

        /// <summary>
        /// 来源单据的源库存组织
        /// </summary>
        public string FOutOwnerID { get; set; }

        /// <summary>
        /// 来源单据的目的库存组织
        /// </summary>
        public string FInOwnerId { get; set; }

        /// <summary>
        /// 来源单据的库存异动业务类型
        /// </summary>
        public string FTransferBizType { get; set; }

        /// <summary>
        /// 来源单据的物料ID
        /// </summary>
        public string FMaterialID { get; set; }

        /// <summary>
        /// 来源单据的计量单位ID
        /// </summary>
        public string FUnitID { get; set; }

        /// <summary>
        /// 来源单据的数量
        /// </summary>
        public string FQty { get; set; }

        /// <summary>
        /// 来源单据的基本计量单位ID
        /// </summary>
        public string FBaseUnitID { get; set; }

        /// <summary>
        /// 来源单据的基本计量单位数量
        /// </summary>
        public string FBaseQty { get; set; }

        /// <summary>
        /// 来源单据的辅助属性ID
        /// </summary>
        public string FAuxpropID { get; set; }

        /// <summary>
        /// 来源单据的BOMID
        /// </summary>
        public string FBomID { get; set; }

        /// <summary>
        /// 来源单据的生产批号
        /// </summary>
        public string FLot { get; set; }

        /// <summary>
        /// 来源单据的源库存组织ID
        /// </summary>
        public string FOutStockOrgID { get; set; }

        /// <summary>
        /// 来源单据的目的库存组织ID
        /// </summary>
        public string FInStockOrgID { get; set; }

        /// <summary>
        /// 来源单据的会计体系ID
        /// </summary>
        public string FAcctSystemID { get; set; }

        /// <summary>
        /// 来源单据的会计政策ID
        /// </summary>
        public string FAcctPolicyID { get; set; }

        /// <summary>
        /// 来源单据的源库存组织部门
        /// </summary>
        public string FOutDeptID { get; set; }

        /// <summary>
        /// 来源单据的目的库存组织部门
        /// </summary>
        public string FInDeptID { get; set; }

        /// <summary>
        /// 来源单据的结算数量
        /// </summary>
        public string FVestonQty { get; set; }

        /// <summary>
        /// 来源单据的结算基本计量单位数量
        /// </summary>
        public string FVestonBaseQty { get; set; }
        /// <summary>
        /// 来源单据的备注
        /// </summary>
        public string FNote { get; set; }
        
        /// <summary>
        /// 来源单据的客户ID
        /// </summary>
        public string FCustID { get; set; }

        /// <summary>
        /// 来源单据的供应商ID
        /// </summary>
        public string FSupplierID { get; set; }

        /// <summary>
        /// 来源单据的金额字段
        /// </summary>
        public string FAmountKey { get; set; }

        /// <summary>
        /// 来源单据的是否结算
        /// </summary>
        public string FVestonWay { get; set; }

        /// <summary>
        /// 来源单据的单据类型（正向、反向）
        /// </summary>
        public string FCreateType { get; set; }

        /// <summary>
        /// IOS物料类型
        /// </summary>
        public string FIOSItemType { get; set; }
        
        /// <summary>
        /// 反写结算表方向
        /// </summary>
        public string FTransferDirect { get; set; }

        /// <summary>
        /// 是否含有正向生成转换策略
        /// </summary>
        public bool FCreateInDefault { get; set; }

        /// <summary>
        /// 历史过滤条件
        /// </summary>
        public string FFILTER { get; set; }

        /// <summary>
        /// Field key of the pricing unit on the source bill, read together with the pricing
        /// quantity below.
        /// </summary>
        public string FPriceUnitId { get; set; }

        /// <summary>
        /// Field key of the quantity expressed in the pricing unit; pairs with the pricing unit key
        /// above.
        /// </summary>
        public string FPriceUnitQty { get; set; }

        /// <summary>
        /// 赠品标记字段
        /// </summary>
        public string FIsFreeGift { get; set; }

        /// <summary>
        /// 价格字段
        /// </summary>
        public string FPrice { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string FTaxRate { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public string FTaxPrice { get; set; }

        /// <summary>
        /// 是否含税
        /// </summary>
        public string FIsTax { get; set; }
        /// <summary>
        /// 币别
        /// </summary>
        public string FCurrencyId { get; set; }

        /// <summary>
        /// 物料追踪号
        /// </summary>
        public string FMTONo { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public string FStockId { get; set; }

        /// <summary>
        /// 货位
        /// </summary>
        public string FStockLocId { get; set; }

        /// <summary>
        /// Path of an extension plugin used for this configuration; left empty when no plugin is
        /// configured.
        /// </summary>
        public string FPluginPath { get; set; }

        /// <summary>
        /// 扩展过滤条件
        /// </summary>
        public string ExtFilter { get; set; }

        /// <summary>
        /// 配置单据元数据
        /// </summary>
        public BusinessInfo Info { get; set; }

        /// <summary>
        /// Related tables that feed this configuration; initialized empty so callers can add
        /// entries without a null check.
        /// </summary>
        public System.Collections.Generic.List<ConfigEntity> ConfigEntityList = new System.Collections.Generic.List<ConfigEntity>();

        /// <summary>
        /// Mappings from custom fields on the settlement bill to fields on the source bill;
        /// initialized empty, and an empty list means no custom fields are copied.
        /// </summary>
        public System.Collections.Generic.List<CustFieldConfig> CustFieldConfigList = new System.Collections.Generic.List<CustFieldConfig>();
        /// <summary>
        /// 本位币ID
        /// </summary>
        public string FLocalCurrId { get; set; }

        /// <summary>
        /// 本位币价税合计
        /// </summary>
        public string FBillAmount_LC { get; set; }

        /// <summary>
        /// Header-level free-gift field key, kept apart from the entry-level FIsFreeGift key.
        /// </summary>
        public string FBILLISFREEGIFT { get; set; }

        /// <summary>
        /// IOS级组织间结算标记
        /// </summary>
        public string FIsInterLegalPersonKey { get; set; }
    }

    /// <summary>
    /// 自定义字段
    /// </summary>
    [System.Serializable]
    public class CustFieldConfig
    {
        /// <summary>
        /// 系统结算单据自定义特性字段
        /// </summary>
        public string FSettleFieldKey { get; set; }

        /// <summary>
        /// 来源单据上的自定义特性字段
        /// </summary>
        public string FBillFieldKey { get; set; }
    }

    /// <summary>
    /// 关联表格
    /// </summary>
    [System.Serializable]
    public class ConfigEntity
    {
        /// <summary>
        /// 表的序号
        /// </summary>
        public long FPKID { get; set; }
        /// <summary>
        /// 表数据的主键id
        /// </summary>
        public long FID { get; set; }


        /// <summary>
        /// 单据
        /// </summary>
        public string FTsFromID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FTsBillNo { get; set; }

        /// <summary>
        /// 单据内码
        /// </summary>
        public string FTsID { get; set; }

        /// <summary>
        /// 分录表key
        /// </summary>
        public string FTsEntryKey { get; set; }

        /// <summary>
        /// 单据明细内码
        /// </summary>
        public string FTsEntryID { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string FTsBillTypeId { get; set; }

        /// <summary>
        /// 普通-正常 专用-特殊
        /// </summary>
        public string FTsRule { get; set; }

        /// <summary>
        /// 表名 SCM表
        /// </summary>
        public string FTsEntryTableName { get; set; }

        /// <summary>
        /// 推送类型
        /// </summary>
        public string FReferType { get; set; }

        /// <summary>
        /// 结算成本
        /// </summary>
        public string FTsCostPrice { get; set; }
    }

    /// <summary>
    /// Typed row read from a source bill moved between organizations; unlike SettlementConfig,
    /// members hold actual values, with ids as long and quantities as decimal.
    /// </summary>
    [System.Serializable]
    public class OverOrgBizData
    {
        /// <summary>
        /// 来源单据formId
        /// </summary>
        public string FormID { get; set; }

        /// <summary>
        /// 来源单据的分录ID
        /// </summary>
        public long FEntryId { get; set; }

        /// <summary>
        /// 来源单据的单据标号
        /// </summary>
        public string FBizBillNo { get; set; }

        /// <summary>
        /// 来源单据的日期
        /// </summary>
        public System.DateTime FBizDate { get; set; }

        /// <summary>
        /// 来源单据的类型
        /// </summary>
        public string FBizBillTypeId { get; set; }

        /// <summary>
        /// 来源单据的源库存组织
        /// </summary>
        public long FOutOwnerID { get; set; }

        /// <summary>
        /// 来源单据的目的库存组织
        /// </summary>
        public long FInOwnerId { get; set; }

        /// <summary>
        /// 来源单据的库存异动业务类型
        /// </summary>
        public string FTransferBizType { get; set; }

        /// <summary>
        /// 来源单据的物料ID
        /// </summary>
        public long FMaterialID { get; set; }

        /// <summary>
        /// 来源单据的计量单位ID
        /// </summary>
        public long FUnitID { get; set; }
        
        /// <summary>
        /// 来源单据的数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 来源单据的基本计量单位ID
        /// </summary>
        public long FBaseUnitID { get; set; }

        /// <summary>
        /// 来源单据的基本计量单位数量
        /// </summary>
        public decimal FBaseQty { get; set; }

        /// <summary>
        /// 来源单据的辅助属性ID
        /// </summary>
        public long FAuxpropID { get; set; }
        
        /// <summary>
        /// 来源单据的源库存组织ID
        /// </summary>
        public long FOutStockOrgID { get; set; }

        /// <summary>
        /// 来源单据的目的库存组织ID
        /// </summary>
        public long FInStockOrgID { get; set; }

        /// <summary>
        /// 来源单据的结算数量
        /// </summary>
        public decimal FVestonQty { get; set; }

        /// <summary>
        /// 来源单据的结算基本计量单位数量
        /// </summary>
        public decimal FVestonBaseQty { get; set; }
        /// <summary>
        /// 来源单据的备注
        /// </summary>
        public string FNote { get; set; }
        /// <summary>
        /// 来源单据的结算标记
        /// </summary>
        public bool FVestonWay { get; set; }

        /// <summary>
        /// 来源单据的库存异动方向
        /// </summary>
        public string FTransferDirect { get; set; }

        /// <summary>
        /// 是否含有正向生成转换策略
        /// </summary>
        public bool FCreateInDefault { get; set; }

    }
}
