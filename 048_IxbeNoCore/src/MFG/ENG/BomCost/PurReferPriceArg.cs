using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomCost
{
    /// <summary>
    /// 物料参考价参数
    /// </summary>
    public class PurReferPriceArg
    {
        private List<PurReferPriceDetail> _purReferPriceDetails;
       /// <summary>
        /// 物料参考价细分录
       /// </summary>
        public List<PurReferPriceDetail> PurReferPriceDetails
        {
            // Created lazily, so the getter never returns null unless null was assigned and the
            // list has not been read since.
            get
            {
                if (_purReferPriceDetails == null)
                {
                    _purReferPriceDetails = new List<PurReferPriceDetail>();
                }
                return _purReferPriceDetails;
            }
            set
            {
                // Assigning null is allowed; the next read replaces it with an empty list.
                _purReferPriceDetails = value;
            }
        }
        /// <summary>
        /// 采购订单 or 收料通知单
        /// </summary>
        public string SourceBill { get; set; }
        /// <summary>
        /// 价格字段值:单价or含税单价
        /// </summary>
        public string PriceField { get; set; }
        /// <summary>
        /// 价格类型:L最新价、H历史价 、 B固定价 、S标准价
        /// </summary>
        public string PriceType { get; set; }
        /// <summary>
        /// 日期范围(只与历史价相关)
        /// </summary>
        public long DateScope { get; set; }
        /// <summary>
        /// 日期类型:A订单日期、R审核日期
        /// </summary>
        public string DateType { get; set; }
        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// 排除供应商ids
        /// </summary>
        public HashSet<string> ExcSupplierIds { get; set; }

        /// <summary>
        /// 是否取子项加工费
        /// </summary>
        public bool IsSubProcessFee { get; set; }
    }


    /// <summary>
    /// 物料参考价详细参数
    /// </summary>
    [System.Serializable]
    public class PurReferPriceDetail
    {
        /// <summary>
        /// 行索引
        /// </summary>
        public Int32 Row { get; set; }
        /// <summary>
        /// 采购组织
        /// </summary>
        public Int64 PurchaseOrgId { get; set; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public Int64 SupplierId { get; set; }
        /// <summary>
        /// 供应商内码
        /// </summary>
        public Int64 SupplierMasterId { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        public Int64 MaterialId { get; set; }
        /// <summary>
        /// 物料主键
        /// </summary>
        public Int64 MaterialMasterId { get; set; }
        /// <summary>
        /// 计价单位
        /// </summary>
        public Int64 UnitId { get; set; }
        /// <summary>
        /// 物料辅助属性Id
        /// </summary>
        public Int64 AuxPropId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public String IsGiveAway { get; set; }
        /// <summary>
        /// 币种ID
        /// </summary>
        public Int64 CurrencyId { get; set; }

        /// <summary>
        /// The price-affecting auxiliary properties as a string, matched against price sources.
        /// </summary>
        public string AffectAuxPty { get; set; }

    }

    /// <summary>
    /// 物料参考价获取结果
    /// </summary>
    [Serializable]
    public class PurReferPriceResult
    {
        /// <summary>
        /// 行索引
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 不含税参考单价
        /// </summary>
        public decimal ReferPrice { get; set; }
        /// <summary>
        /// 含税参考单价
        /// </summary>
        public decimal ReferTaxPrice { get; set; }
        /// <summary>
        /// 参考价币种
        /// </summary>
        public long ReferCurrencyId { get; set; }
        /// <summary>
        /// 价格计价单位
        /// </summary>
        public long PriceUnitId { get; set; }
        /// <summary>
        /// 价格来源
        /// </summary>
        public string PriceSource { get; set; }
        /// <summary>
        /// 参考价来源单据税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string SrcBillNo { get; set; }

        /// <summary>
        /// 来源单据类型，采购订单，采购申请单，采购价目表
        /// </summary>
        public string SrcBillType { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>
        public long ListSupplierId { get; set; }

        /// <summary>
        /// 加工费
        /// </summary>
        public decimal SubPrice { get; set; }
        /// <summary>
        /// 含税加工费
        /// </summary>
        public decimal SubTaxPrice { get; set; }

        /// <summary>
        /// 来源加工费
        /// </summary>
        public string SubPriceType { get; set; }
    }


    /// <summary>
    /// 物料参考价临时GetMaterialReferPrice结果
    /// </summary>
    [Serializable]
    public class PurReferPriceTmpResult
    {
        /// <summary>
        /// 行索引
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }
        /// <summary>
        /// 订单日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime ApproveDate { get; set; }
        /// <summary>
        /// 采购组织
        /// </summary>
        public Int64 PurchaseOrInStkOrgId { get; set; }
        /// <summary>
        /// 币种
        /// </summary>
        public Int64 CurrencyId { get; set; }
        /// <summary>
        /// 供应商内码
        /// </summary>
        public Int64 SupplieId { get; set; }
        /// <summary>
        /// 供应商主键
        /// </summary>
        public Int64 SupplierMasterId { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        public Int64 MaterialId { get; set; }
        /// <summary>
        /// 物料主键
        /// </summary>
        public Int64 MaterialMasterId { get; set; }
        /// <summary>
        /// 计价单位
        /// </summary>
        public Int64 UnitId { get; set; }
        /// <summary>
        /// 物料Aux
        /// </summary>
        public Int64 AuxPropId { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// 影响价格辅助属性+
        /// </summary>
        public string AffectAuxPty { get; set; }
        /// <summary>
        /// 采购净价（无税金额）
        /// </summary>
        public Decimal Price { get; set; }
        /// <summary>
        /// 采购价（含税金额） 
        /// </summary>
        public Decimal TaxPrice { get; set; }
        /// <summary>
        /// Quantity and amounts of the source row, together with its unit prices.
        /// </summary>
        public Decimal Qty { get; set; }
        public Decimal Amount { get; set; }
        public Decimal AllAmount { get; set; }
        /// <summary>
        /// 行物料Id
        /// </summary>
        public Int64 EntryId { get; set; }
        /// <summary>
        /// 加工费
        /// </summary>
        public decimal SubPrice { get; set; }
        /// <summary>
        /// 含税加工费
        /// </summary>
        public decimal SubTaxPrice { get; set; }
        /// <summary>
        /// 是否取子项取值
        /// </summary>
        public bool IsSubCost { get; set; }
        /// <summary>
        /// 跟取类型
        /// </summary>
        public string SubPriceType { get; set; }
        /// <summary>
        /// 参考价来源单据税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 价格来源
        /// </summary>
        public string PriceSource { get; set; }
        /// <summary>
        /// 采购订单号
        /// </summary>
        public string SrcBillNo { get; set; }

        /// <summary>
        /// 来源单据类型，采购订单，采购申请批准单
        /// </summary>
        public string SrcBillType { get; set; }
    }

    /// <summary>
    /// 物料影响价格参数辅助属性
    /// </summary>
    [Serializable]
    public class MaterialAffectPriceAuxProArg
    {
        /// <summary>
        /// Public fields set once by the constructor.
        /// </summary>
        public long AuxPropertyId;
        public int AuxPropertyValueType;

        public MaterialAffectPriceAuxProArg(long auxPropertyId,int auxPropertyValueType)
        {
            this.AuxPropertyId = auxPropertyId;
            this.AuxPropertyValueType = auxPropertyValueType;
        }
    }

    /// <summary>
    /// 物料影响价格参数辅助属性包
    /// </summary>
    public class MaterialAffectPriceAuxProArgPackage
    {
        /// <summary>
        /// 添加物料辅助属性
        /// </summary>
        /// <param name="materialId"></param>
        /// <param name="auxPropertyId"></param>
        /// <param name="auxPropertyValueType"></param>
        public void AddArg(long materialId,long auxPropertyId, int auxPropertyValueType)
        {
            // Groups entries per material. Adding the same property twice keeps both entries.
            if (Args.ContainsKey(materialId))
            {
                this.Args[materialId].Add(new MaterialAffectPriceAuxProArg(auxPropertyId, auxPropertyValueType));
            }
            else
            {
                this.Args[materialId] = new List<MaterialAffectPriceAuxProArg>();
                this.Args[materialId].Add(new MaterialAffectPriceAuxProArg(auxPropertyId, auxPropertyValueType));
            }
        }

        /// <summary>
        /// 获取物料影响价格辅助属性参数包
        /// </summary>
        /// <param name="materialId"></param>
        /// <returns></returns>
        public List<MaterialAffectPriceAuxProArg> GetArgs(long materialId)
        {
            if (Args.ContainsKey(materialId))
            {
                return this.Args[materialId];
            }
            // Returns null, not an empty list, for an unknown material, so callers must check.
            return null;
        }

        /// <summary>
        /// 获取物料辅助属性参数项
        /// </summary>
        /// <param name="materialId"></param>
        /// <param name="auxPropertyId"></param>
        /// <returns></returns>
        public MaterialAffectPriceAuxProArg GetArgItem(long materialId, long auxPropertyId)
        {
            List<MaterialAffectPriceAuxProArg> args=this.GetArgs(materialId);
            if (args != null)
            {
                foreach (var argItem in args)
                {
                    // Returns the first match only, so duplicates added later are never found.
                    if (auxPropertyId == argItem.AuxPropertyId)
                    {
                        return argItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Created inline, so AddArg can be used right after construction.
        /// </summary>
        private Dictionary<long, List<MaterialAffectPriceAuxProArg>> Args { get; set; } = new Dictionary<long, List<MaterialAffectPriceAuxProArg>>();
    }

}
