using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;

namespace IxbeNo.Core.MFG.ENG.BomCost
{

    /// <summary>
    /// 单据标品回写价格
    /// </summary>
    [Serializable]
    public class BillPriceArgs
    {
        /// <summary>
        /// 标品回写价格细节参数
        /// </summary>
        private List<BillDetailPriceArgs> _billDetailPriceArgs;

        /// <summary>
        /// 标品回写价格细节参数
        /// </summary>
        public List<BillDetailPriceArgs> BillDetailPriceArgs
        {
            // The getter creates the list on first read, so callers can add to it without checking
            // for null.
            get
            {
                if (_billDetailPriceArgs == null)
                {
                    _billDetailPriceArgs = new List<BillDetailPriceArgs>();
                }

                return _billDetailPriceArgs;
            }
            // Assigning null here is allowed. The next read replaces it with a new empty list.
            set
            {
                _billDetailPriceArgs = value;
            }
        }

        /// <summary>
        /// 来源单据
        /// </summary>
        public string SourceBill { get; set; }

        /// <summary>
        /// 取价账期
        /// </summary>
        public long DateScope { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// 不参与计算供应商iD集合
        /// </summary>
        public List<long> ExcSupplierIds { get; set; }

        /// <summary>
        /// 是否计算工序委外费用
        /// </summary>
        public bool IsSubProcessFee { get; set; }

        /// <summary>
        /// 是否使用供应商折扣价
        /// </summary>
        public bool IsDiscountPrice { get; set; }
    }

    /// <summary>
    /// 标品回写价格细节参数
    /// </summary>
    [Serializable]
    public class BillDetailPriceArgs
    {
        /// <summary>
        /// 分录行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 分录行唯一标识
        /// </summary>
        public string RowId { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主表Id
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// 币种Id
        /// </summary>
        public long CurrencyId { get; set; }
    }

    /// <summary>
    /// 采购价格类别
    /// </summary>
    [Serializable]
    public class PurPriceCategoryArgs
    {
        /// <summary>
        /// 不参与计算供应商ID集合
        /// </summary>
        public List<long> ExcSupplierIds { get; set; }
        /// <summary>
        /// Bom组织
        /// </summary>
        public long BomUseOrgId { get; set; }
        /// <summary>
        /// 计算工序委外费用
        /// </summary>
        public bool IsSubProcessFee { get; set; }
        /// <summary>
        /// 采购价格参数
        /// </summary>
        public List<PurPriceCategoryDetailArgs> PurPriceCategoryDetailArgs = new List<PurPriceCategoryDetailArgs>();
    }

    /// <summary>
    /// 采购价格参数
    /// </summary>
    [Serializable]
    public class PurPriceCategoryDetailArgs
    {
        /// <summary>
        /// 分录行号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 分录行唯一标识
        /// </summary>
        public string RowId { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public long MaterialId { get; set; }
        /// <summary>
        /// 物料主表Id
        /// </summary>
        public long MaterialMasterId { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 单位Id
        /// </summary>
        public long UnitId { get; set; }
        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxPropId { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }
        /// <summary>
        /// 被影响辅助属性
        /// </summary>
        public string AffectAuxPty { get; set; }
        /// <summary>
        /// 本位币ID
        /// </summary>
        public long LocalCurrId { get; set; }
        /// <summary>
        /// 组织Id
        /// </summary>
        public long OrgId { get; set; }
    }

    /// <summary>
    /// 单据价格反馈参数
    /// </summary>
    public class BillPriceResultsArgs
    {
        /// <summary>
        /// 源分录行号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 源分录行唯一标识
        /// </summary>
        public string RowId { get; set; }
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }
        /// <summary>
        /// 制单日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 审批日期
        /// </summary>
        public DateTime ApproveDate { get; set; }
        /// <summary>
        /// 组织Id
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 币别ID
        /// </summary>
        public long CurrencyId { get; set; }
        /// <summary>
        /// 本位币ID
        /// </summary>
        public long LoaCurrencyId { get; set; }
        /// <summary>
        /// 供应商Iid 工序无供应商时为默认供应商
        /// </summary>
        public long SupplieId { get; set; }
        /// <summary>
        /// 供应商主表Id
        /// </summary>
        public long SupplierMasterId { get; set; }
        /// <summary>
        /// 委外供应商Id
        /// </summary>
        public long WwSupplieId { get; set; }
        /// <summary>
        /// 委外供应商主表Id
        /// </summary>
        public long WwSupplierMasterId { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public long MaterialId { get; set; }
        /// <summary>
        /// 物料主表Id
        /// </summary>
        public long MaterialMasterId { get; set; }
        /// <summary>
        /// 单位Id
        /// </summary>
        public long UnitId { get; set; }
        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxPropId { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal TaxPrice { get; set; }
        /// <summary>
        /// 实际取数的Qty
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 含税金额
        /// </summary>
        public decimal PriceWithTax { get; set; }
        /// <summary>
        /// 本位币不含税金额
        /// </summary>
        public decimal SubPrice { get; set; }
        /// <summary>
        /// 本位币含税金额
        /// </summary>
        public decimal SubTaxPrice { get; set; }
        /// <summary>
        /// 方案类别
        /// </summary>
        public string SubPriceType { get; set; }
        /// <summary>
        /// 是否计算成本
        /// </summary>
        public bool IsSubCost { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }
        /// <summary>
        /// 源来源单据分录内码
        /// </summary>
        public long SrcEntryId { get; set; }
        /// <summary>
        /// 源来源单据编号
        /// </summary>
        public string SrcBillNo { get; set; }
        /// <summary>
        /// 源来源单据类型
        /// </summary>
        public string SrcBillType { get; set; }
        /// <summary>
        /// 源来源单据内码
        /// </summary>
        public long SrcInterId { get; set; }
        /// <summary>
        /// 源委外供应商的价格表明细内码
        /// </summary>
        public long SrcWWEntryId { get; set; }
        /// <summary>
        /// 实际选取的采购订单 交货数量
        /// </summary>
        public decimal ToQty { get; set; }
        /// <summary>
        /// 实际选取的采购订单 下单数量
        /// </summary>
        public decimal FromQty { get; set; }
        /// <summary>
        /// 组织Id
        /// </summary>
        public long IssueOrgId { get; set; }
        /// <summary>
        /// 设定默认
        /// </summary>
        public bool DefPriceListId { get; set; }
        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime EffectiveDate { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// 价格类型
        /// </summary>
        public string PriceType { get; set; }
        /// <summary>
        /// 被影响辅助属性
        /// </summary>
        public string AffectAuxPty { get; set; }
        /// <summary>
        /// 来源类型
        /// </summary>
        public string SourceType { get; set; }
        /// <summary>
        /// 来源编码
        /// </summary>
        public string SourceBillNo { get; set; }
        /// <summary>
        /// 来源采购单内码
        /// </summary>
        public long PurEntryId { get; set; }
        /// <summary>
        /// 来源采购单单号
        /// </summary>
        public string PurBillNo { get; set; }
    }

    /// <summary>
    /// BomCost保存的参数
    /// </summary>
    [Serializable]
    public class BomCostArgs
    {
        /// <summary>
        /// 初始化参数
        /// </summary>
        public BomCostArgs()
        {
            // These are the defaults used when the caller sets nothing: 180 days for the pricing
            // period, SPOT rate, priority "2", and quantity 1.
            ExcSupplierMul = new List<long>();
            IsSubProcessFee = false;
            // TakeDays is a count of days and is 180 unless the caller sets it.
            TakeDays = 180;
            // CostQtyParam, OrderByField and ExcSetAccountTpye hold codes stored as strings, so
            // comparisons must use the string form, such as "1" rather than 1.
            CostQtyParam = "1";
            SourceRate = "SPOT";
            OrderByField = "2";
            // new decimal(1) equals 1m. Bom usage is treated as one unit unless the caller sets
            // it.
            NeetQty = new decimal(1);
            IsWgCost = false;
            ExcSetAccountTpye = "0";
            PurPriceCheck = false;
            IsDiscountedPrice = false;
        }
        /// <summary>
        /// 成本计算启用状态
        /// </summary>
        public bool IsDiscountedPrice { get; set; }

        /// <summary>
        /// Bom组织
        /// </summary>
        public long BomUseOrgId { get; set; }

        /// <summary>
        /// 是否满足参数
        /// </summary>
        public bool IsWgCost { get; set; }
        /// <summary>
        /// 计算方法
        /// </summary>
        public string CostType { get; set; }
        /// <summary>
        /// 有效期至
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// 不参与计算供应商ID集合
        /// </summary>
        public List<long> ExcSupplierMul { get; set; }
        /// <summary>
        /// 工序委外费用
        /// </summary>
        public bool IsSubProcessFee { get; set; }
        /// <summary>
        /// 取价账期
        /// </summary>
        public long TakeDays { get; set; }
        /// <summary>
        /// 采购来源单据
        /// </summary>
        public string PriceSourceBill { get; set; }
        /// <summary>
        /// 成本计算数量参数
        /// </summary>
        public string CostQtyParam { get; set; }
        /// <summary>
        /// 即期或远期价格
        /// </summary>
        public string SourceRate { get; set; }
        /// <summary>
        /// 成本计算启用状态
        /// </summary>
        public bool PurPriceCheck { get; set; }
        /// <summary>
        /// 本次参数
        /// </summary>
        public OperateOption Option { get; set; }
        /// <summary>
        /// 取价优先级
        /// </summary>
        public string OrderByField { get; set; }
        /// <summary>
        /// Bom用量
        /// </summary>
        public decimal NeetQty { get; set; }
        /// <summary>
        /// 不排除科目类别
        /// </summary>
        public string ExcSetAccountTpye { get; set; }

    }

}
