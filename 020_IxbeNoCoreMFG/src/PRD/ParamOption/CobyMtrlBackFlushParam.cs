/*
 * Works out how much of a material to back-flush for one co-product or by-product BOM entry. The
 * four-argument constructor stores the entry, the base production quantity, the yield rate and the
 * conversion dictionary, then calls CalculateQty at once, so the computed properties are filled as
 * soon as the object exists. The parameterless constructor leaves every value at its default.
 */
namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    using System;
    using System.Collections.Generic;
    using IxbeNo.Core.BD;
    using Kingdee.BOS.Orm.DataEntity;
    using IxbeNo.Core.MFG.EntityHelper;

    /// <summary>
    /// 联副产品倒冲参数类
    /// </summary>
    [Serializable]
    public class CobyMtrlBackFlushParam
    {
        private DynamicObject cobyBomEntry;

        private decimal yieldRate;

        private Dictionary<long, UnitConvert> dicUnitConverts;

        /// <summary>
        /// BOM分录Id
        /// </summary>
        public long BomEntryId { get; set; }

        /// <summary>
        /// 领料基本数量
        /// </summary>
        public decimal BaseMustQty { get; set; }

        /// <summary>
        /// 基本生产数量
        /// </summary>
        public decimal BasePrdQty { get; set; }

        /// <summary>
        /// 领料必需数量
        /// </summary>
        public decimal MustQty { get; set; }

        /// <summary>
        /// 替代组使用的次数
        /// </summary>
        public int UseTimes { get; set; }

        /// <summary>
        /// 生产订单分录序号
        /// </summary>
        public long MoEntrySeq { get; set; }

        /// <summary>
        /// 联副产品中产出物料Id
        /// </summary>
        public long MsterId { get; set; }

        /// <summary>
        /// 领料物料Id
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 联副产品中基本单位
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 领料物料单位Id
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CobyMtrlBackFlushParam()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="cobyBomEntry">联副产品BOM分录</param>
        /// <param name="basePrdQty">生产订单基本数量</param>
        /// <param name="yieldRate">产品BOM的产出率</param>
        /// <param name="dicUnitConverts">BOMid和单位换算类的字典</param>
        public CobyMtrlBackFlushParam(DynamicObject cobyBomEntry, decimal basePrdQty, decimal yieldRate, Dictionary<long, UnitConvert> dicUnitConverts)
        {
            this.cobyBomEntry = cobyBomEntry;
            this.BasePrdQty = basePrdQty;
            this.yieldRate = yieldRate;
            this.dicUnitConverts = dicUnitConverts;
            this.CalculateQty();
        }

        private void CalculateQty()
        {
            decimal baseNumerator = this.cobyBomEntry.GetDynamicValue<decimal>("BaseNumerator", 0);
            decimal baseDenominator = this.cobyBomEntry.GetDynamicValue<decimal>("BaseDenominator", 0);
            if (this.cobyBomEntry.GetDynamicValue<bool>("FISGETSCRAP", false))
            {
                decimal baseFixscrapQty = this.cobyBomEntry.GetDynamicValue<decimal>("BaseFixscrapQty", 0);
                decimal scrapRate = this.cobyBomEntry.GetDynamicValue<decimal>("FSCRAPRATE", 0);
                // With scrap counted, the BOM ratio is raised by the percentage scrap rate, scaled
                // by production quantity and yield, then fixed scrap is added. Example: numerator
                // 2, denominator 1, rate 10, quantity 100, yield 1, fixed scrap 5 gives
                // 2×1.1/1×100/1+5 = 225. A zero denominator or zero yield rate throws
                // DivideByZeroException.
                this.BaseMustQty = (((baseNumerator * (1 + (scrapRate / 100))) / baseDenominator) * this.BasePrdQty / this.yieldRate) + baseFixscrapQty;
            }
            else
            {
                // The same ratio with no scrap uplift and no fixed scrap; the example above gives
                // 2×100/1/1 = 200.
                this.BaseMustQty = baseNumerator * this.BasePrdQty / baseDenominator / this.yieldRate;
            }

            this.BomEntryId = this.cobyBomEntry.GetDynamicValue<long>("Id", 0);
            UnitConvert unitConvert;
            // If no converter exists for this entry Id, only BaseMustQty and BomEntryId are set,
            // and the quantity and id properties below stay 0. A null dictionary throws here.
            if (this.dicUnitConverts.TryGetValue(this.BomEntryId, out unitConvert))
            {
                // MustQty is BaseMustQty passed through the converter, and both unit ids come from
                // that same converter.
                this.MustQty = unitConvert.ConvertQtyEx(this.BaseMustQty);
                this.MaterialId = unitConvert.MaterialId;
                this.MsterId = unitConvert.MasterId;
                this.UnitId = unitConvert.DestUnitId;
                this.BaseUnitId = unitConvert.SourceUnitId;
            }
        }
    }
}
