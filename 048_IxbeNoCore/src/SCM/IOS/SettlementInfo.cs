using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// One settlement line with its organizations, material, quantities, prices and the original
    /// bill it traces back to.
    /// </summary>
    public class SettlementInfo
    {
        /// <summary>
        /// 分组内码
        /// </summary>
        public string FGroupKey { get; set; }

        /// <summary>
        /// Form id of the settlement bill this line belongs to.
        /// </summary>
        public string FFORMID { get; set; }

        /// <summary>
        /// 结算单内码
        /// </summary>
        public long FID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 会计体系
        /// </summary>
        public long FAcctSystemID { get; set; }

        /// <summary>
        /// 会计主体
        /// </summary>
        public long FAcctOrgId { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public long FSettleOrgId { get; set; }

        /// <summary>
        /// 反向结算组织
        /// </summary>
        public long FReAcctOrgID { get; set; }

        /// <summary>
        /// 交易币别
        /// </summary>
        public long FCurrencyId { get; set; }

        /// <summary>
        /// 本位币
        /// </summary>
        public long FLocalCurrId { get; set; }

        /// <summary>
        /// 汇率类型
        /// </summary>
        public long FExchangeTypeId { get; set; }

        /// <summary>
        /// 功能币
        /// </summary>
        public long FAcctOrgDefCurrencyId { get; set; }

        /// <summary>
        /// 推送类型
        /// </summary>
        public string FReferType { get; set; }

        /// <summary>
        /// 结算会计主体映射ID
        /// </summary>
        public long FMapAcctOrgID { get; set; }

        /// <summary>
        /// 结算结算组织映射ID
        /// </summary>
        public long FMapSettleOrgId { get; set; }

        /// <summary>
        /// 反写结算会计主体映射ID
        /// </summary>
        public long FReMapAcctOrgID { get; set; }

        /// <summary>
        /// 反写结算结算组织映射ID
        /// </summary>
        public long FReMapSettleOrgId { get; set; }
        /// <summary>
        /// 结算明细映射ID
        /// </summary>
        public long FMapDetailID { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long FMaterialId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public long FMasterId { get; set; }

        /// <summary>
        /// 物料分组
        /// </summary>
        public long FMaterialGroupId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public long FAuxpropId { get; set; }

        /// <summary>
        /// BOM
        /// </summary>
        public long FBomId { get; set; }

        /// <summary>
        /// 生产批号id
        /// </summary>
        public long FLot { get; set; }

        /// <summary>
        /// 生产批号
        /// </summary>
        public string FLotText { get; set; }

        /// <summary>
        /// 物料追踪号
        /// </summary>
        public string FMTONo { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public long FStockId { get; set; }

        /// <summary>
        /// 仓位
        /// </summary>
        public long FStockLocId { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public long FUnitID { get; set; }

        /// <summary>
        /// 计量数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 基本计量单药
        /// </summary>
        public long FBaseUnitID { get; set; }

        /// <summary>
        /// 计量数量
        /// </summary>
        public decimal FBaseQty { get; set; }

        /// <summary>
        /// 备注行
        /// </summary>
        public string FEntrynote { get; set; }

        /// <summary>
        /// 计价单位
        /// </summary>
        public long FSalePriceUnitId { get; set; }

        /// <summary>
        /// 价差扣减点
        /// </summary>
        public decimal FAgentSalReduceRate { get; set; }

        /// <summary>
        /// 价差增加点
        /// </summary>
        public decimal FAgentPurPlusRate { get; set; }

        /// <summary>
        /// 原始单据的计价单位
        /// </summary>
        public long FBizPriceUnitId { get; set; }

        /// <summary>
        /// 原始单据的计价数量
        /// </summary>
        public decimal FBizPriceUnitQty { get; set; }

        /// <summary>
        /// 原始单据的单价
        /// </summary>
        public decimal FBizPrice { get; set; }

        /// <summary>
        /// 原始单据的含税单价
        /// </summary>
        public decimal FBizTaxPrice { get; set; }

        /// <summary>
        /// 是否含税
        /// </summary>
        public bool FIsIncludedTax { get; set; }

        /// <summary>
        /// Marks a price held without tax, kept separately from FIsIncludedTax so both flags must
        /// be set consistently.
        /// </summary>
        public bool FIsPriceExcludeTax { get; set; }

        /// <summary>
        /// 价格换算系数
        /// </summary>
        public decimal FScaleValue { get; set; }

        /// <summary>
        /// 原始单据是否含税
        /// </summary>
        public bool FBizIsTax { get; set; }

        /// <summary>
        /// 原始单据的币别
        /// </summary>
        public long FBizCurrencyId { get; set; }

        /// <summary>
        /// 源库存组织部门
        /// </summary>
        public long FOutDeptId { get; set; }

        /// <summary>
        /// 目的库存组织部门
        /// </summary>
        public long FInDeptId { get; set; }

        /// <summary>
        /// 会计政策
        /// </summary>
        public long FAcctPolicyId { get; set; }

        /// <summary>
        /// 原始单据formId
        /// </summary>
        public string FBizFormId { get; set; }

        /// <summary>
        /// 原始单据的ID
        /// </summary>
        public long FBizId { get; set; }

        /// <summary>
        /// 原始单据的分录ID
        /// </summary>
        public long FBizEntryId { get; set; }

        /// <summary>
        /// 原始单据的行号
        /// </summary>
        public long FBizBillSeq { get; set; }

        /// <summary>
        /// 原始单据的类型
        /// </summary>
        public string FBizBillTypeId { get; set; }

        /// <summary>
        /// 原始单据的日期
        /// </summary>
        public DateTime FBizDate { get; set; }

        /// <summary>
        /// 原始单据的编码
        /// </summary>
        public string FBizBillNo { get; set; }

        /// <summary>
        /// Staff id on the outgoing side.
        /// </summary>
        public long FStaffId { get; set; }

        /// <summary>
        /// Staff id on the receiving side.
        /// </summary>
        public long FToStaffId { get; set; }

        /// <summary>
        /// Currency in which FCostPrice is expressed.
        /// </summary>
        public long FCostLocCurrencyId { get; set; }

        /// <summary>
        /// 结算成本
        /// </summary>
        public decimal FCostPrice { get; set; }

        /// <summary>
        /// Price type code that tells which source the price was taken from.
        /// </summary>
        public string FPriceType { get; set; }

        /// <summary>
        /// Price as first obtained, before being carried into FPrice and FTaxPrice.
        /// </summary>
        public decimal FSysPrice { get; set; }

        /// <summary>
        /// 基本单价
        /// </summary>
        public decimal FPriceBase { get; set; }

        /// <summary>
        /// 计价单位
        /// </summary>
        public long FPriceUnitID { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal FPrice { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal FAmount { get; set; }

        /// <summary>
        /// 计价数量
        /// </summary>
        public decimal FPriceQty { get; set; }

        /// <summary>
        /// Id of the relation set this line was matched under.
        /// </summary>
        public long FRelationSetID { get; set; }

        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal FTaxPrice { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal FTaxRate { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public decimal FTaxAmount { get; set; }

        /// <summary>
        /// 价税合计
        /// </summary>
        public decimal FAllAmount { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool FIsFreeGift { get; set; }

        /// <summary>
        /// Id of the SettlementConfig that produced this line.
        /// </summary>
        public long FConfigId { get; set; }

        /// <summary>
        /// 库存异动业务类型
        /// </summary>
        public string FTransferBizType { get; set; }

        /// <summary>
        /// Entry id within the transfer business type.
        /// </summary>
        public long FTransferBizTypeEntryId { get; set; }

        /// <summary>
        /// 库存异动方向
        /// </summary>
        public string FTransferDirect { get; set; }

        /// <summary>
        /// Form id of the immediate source bill, which may differ from the original bill in
        /// FBizFormId.
        /// </summary>
        public string FSrcFormId { get; set; }

        public string FSrcBillTypeId { get; set; }

        public string FSrcBillNo { get; set; }

        /// <summary>
        /// 源库存组织
        /// </summary>
        public long FOutSTKOrgId { get; set; }

        /// <summary>
        /// 目的库存组织
        /// </summary>
        public long FInSTKOrgId { get; set; }

        /// <summary>
        /// Owner on the outgoing side, kept apart from the stock organization FOutSTKOrgId.
        /// </summary>
        public long FOutOwnerId { get; set; }

        /// <summary>
        /// Owner on the receiving side, kept apart from FInSTKOrgId.
        /// </summary>
        public long FInOwnerId { get; set; }

        /// <summary>
        /// Key used to mark or group matching lines.
        /// </summary>
        public string FMarkKey { get; set; }

        /// <summary>
        /// Point at which the price is matched.
        /// </summary>
        public string FIOSPriceMatchPoint { get; set; }

        /// <summary>
        /// Start of the date range this line falls in; pairs with FEndDate.
        /// </summary>
        public DateTime FStartDate { get; set; }

        /// <summary>
        /// End of the date range this line falls in.
        /// </summary>
        public DateTime FEndDate { get; set; }

        /// <summary>
        /// IOS物料类型
        /// </summary>
        public string FIOSItemType { get; set; }

        /// <summary>
        /// Stored as a string flag, not a bool.
        /// </summary>
        public string FTaxInCost { get; set; }

        /// <summary>
        /// 自定义字段
        /// </summary>
        public Dictionary<string, object> dctCustField = new Dictionary<string, object>();
    }

    /// <summary>
    /// Minimal record of the source bill entry a settlement line came from, with its cost and cost
    /// currency.
    /// </summary>
    public class SettlementSrcInfo
    {
        public string FSrcFormId { get; set; }

        public long FSrcID { get; set; }

        public long FSrcEntryId { get; set; }

        public string FSrcBillTypeId { get; set; }

        public string FSrcBillNo { get; set; }

        public string FReferType { get; set; }

        public decimal FCostPrice { get; set; }

        public long FCostCurrencyId { get; set; }
    }
}
