/*
 * Tracks one on-hand inventory detail row and hands its quantity out to demand lines. PickQty
 * deducts base and auxiliary quantities from the row's remaining balance and reports the picked
 * amount converted into the material's stock unit. Several material records that share one master
 * ID can be attached to the row, and only those may pick from it. MaterialInfo supplies the
 * base-to-stock ratio and the per-unit rounding rules that both conversions use. Each pick changes
 * the balance, so successive calls drain the same row.
 */
using Kingdee.BOS;
using System.Collections.Generic;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService
{
    /// <summary>
    /// 即时库存存量拣选信息
    /// </summary>
    public class InvQtyPickingInfo
    {
        /// <summary>
        /// 物料主ID
        /// </summary>
        private long _matMasterId;

        /// <summary>
        /// 即时库存明细id
        /// </summary>
        private string _invDetailId ="";

        /// <summary>
        /// 物料单位转换信息列表
        /// </summary>
        private List<MaterialInfo> _matUnitInfos = new List<MaterialInfo>();

        /// <summary>
        /// 物料单位转换信息列表
        /// </summary>
        public List<MaterialInfo> MatInfos
        {
            get { return _matUnitInfos; }
        }

        /// <summary>
        /// Remaining base quantity of the detail row. Each PickQty lowers it, and zero or less
        /// means nothing is left to pick.
        /// </summary>
        private decimal _baseQty;
        /// <summary>
        /// 基本数量
        /// </summary>
        public decimal ReMainBaseQty 
        {
            get { return this._baseQty; }
            set { this._baseQty = value; }
        }
        /// <summary>
        /// 辅助数量：即时库存里面的实际辅助数量
        /// </summary>
        private decimal _secQty;

        /// <summary>
        /// 辅助数量：即时库存里面的实际辅助数量
        /// </summary>
        public decimal SecQty
        {
            get { return this._secQty; }
            set { this._secQty = value; }
        }
        /// <summary>
        /// Auxiliary units per base unit, fixed at construction from the starting quantities. It
        /// stays zero when either starting quantity is zero; for example, 100 base and 10 auxiliary
        /// give 0.1.
        /// </summary>
        private decimal _secCoefficient;

        public InvQtyPickingInfo(string invId, MaterialInfo matinfo, long matMasterId, decimal baseQty,decimal secqty)
        {
            this._matMasterId = matMasterId;
            this._invDetailId = invId;
            this._matUnitInfos.Add(matinfo);
            this._baseQty = baseQty;
            this._secQty = secqty;
            //计算辅助与基本单位的转化系数
            if (this._baseQty != 0 && this._secQty != 0)
            {
                this._secCoefficient = secqty / baseQty;
            }
        }

        /// <summary>
        /// Attaches another material only if it shares this row's master ID and its material ID is
        /// not already listed, so the list never holds duplicates.
        /// </summary>
        public void AddMaterialInfo(MaterialInfo matinfo)
        {
            if (this._matMasterId == matinfo.MaterialMasterId && !this._matUnitInfos.Exists(p => p.MaterialId == matinfo.MaterialId))
            {
                this._matUnitInfos.Add(matinfo);
            }
        }

        /// <summary>
        /// Takes up to needBaseQty base units for matInfo and returns the base quantity actually
        /// taken. qty receives that amount in stock units and secQty the auxiliary amount, both
        /// rounded by matInfo. For example, with a balance of 100 base and 10 auxiliary
        /// (coefficient 0.1), asking for 30 returns 30 with secQty 3 and leaves 70 and 7. Asking
        /// for 80 next takes the whole remaining 70 and 7.
        /// </summary>
        public decimal PickQty(MaterialInfo matInfo, decimal needBaseQty, out decimal qty, out decimal secQty)
        {
            //该库存明细不包含该物料或者该库存明细已经分配过了则返回0
            if (!this._matUnitInfos.Exists(p => p.MaterialId == matInfo.MaterialId))
            {
                qty = 0;
                secQty = 0;
                return 0;
            }

            // A row drained by earlier picks, or one that started at zero or below, gives nothing.
            if (this._baseQty <= 0)
            {
                qty = 0;
                secQty = 0;
                return 0;
            }
            //当前存量拣选的数量
            decimal returnBaseQty;
            //情况1.即时库存存量满足需要分配的量，直接返回明细中的所有信息
            if (needBaseQty >= this._baseQty)
            {
                //按单位转换计算分配的数量(基本单位-->库存单位)
                qty = matInfo.GetStoreQty(this._baseQty);
                //按库存单位精度进行取数(这里存量SecQty为0时会发生经单位换算计算出来小数）
                secQty = matInfo.RoundQty(QtyType.SecQty, this._secQty);
                //所有库存信息分配完毕
                this._secQty = 0;
                // In the whole-row case the full remaining balance is returned, which can be less
                // than needBaseQty.
                returnBaseQty = this._baseQty;
                this._baseQty = 0;
                return returnBaseQty;
            }
            //情况2.仓库的库存量大于需要分配的量，需要从原始明细中分配出部分库存
            decimal secAssignQty = 0;
            decimal baseAssignQty = 0;

            //按单位转换计算分配的数量
            baseAssignQty = matInfo.GetStoreQty(needBaseQty);
            qty = baseAssignQty;
            // Without a coefficient, the auxiliary demand defaults to the whole remaining
            // auxiliary quantity, so the first partial pick takes all of it.
            secAssignQty = this._secQty;
            //计算辅助与基本单位的转化系数
            if (this._secCoefficient > 0)
            {
                secAssignQty = needBaseQty * this._secCoefficient;
            }
            //情况2.2.辅助数量有值
            if (secAssignQty >= this._secQty)//如果需要的辅助数量大于库存明细中的辅助数量，需要整分配
            {
                secQty = matInfo.RoundQty(QtyType.SecQty, this._secQty);
                this._secQty = 0;
            }
            else//分配的辅助数量小于库存明细需要拆分
            {
                // The rounded value is what gets subtracted, so the remaining auxiliary balance
                // matches the amounts already reported to callers.
                secQty = matInfo.RoundQty(QtyType.SecQty, secAssignQty);
                this._secQty -= secQty;
            }
            this._baseQty -= needBaseQty;
            return needBaseQty;
        }
    }

    /// <summary>
    /// Holds one material's unit settings in a stock organization: the base-to-stock conversion
    /// ratio, plus the rounding mode and precision for stock and auxiliary quantities.
    /// </summary>
    public class MaterialInfo
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主ID
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgId { get; set; }

        /// <summary>
        /// 基础单位
        /// </summary>
        public long BaseUnitId { get; set; }
        /// <summary>
        /// 库存单位
        /// </summary>
        public long StoreUnitId { get; set; }

        /// <summary>
        /// 库存单位主ID
        /// </summary>
        public long StoreUnitMasterId { get; set; }
        /// <summary>
        /// 库存单位代码
        /// </summary>
        public string StoreUnitNumber { get; set; }
        /// <summary>
        /// 库存单位名称
        /// </summary>
        public string StoreUnitName { get; set; }

        /// <summary>
        /// 库存换算关系分母
        /// </summary>
        public int StoreNum { get; set; }

        /// <summary>
        /// 库存换算关系分子
        /// </summary>
        public int StoreNom { get; set; }

        /// <summary>
        /// 库存单位取值方式
        /// </summary>
        public int StoreRoundType { get; set; }

        /// <summary>
        /// 库存单位精度
        /// </summary>
        public int StorePrecision { get; set; }

        /// <summary>
        /// 辅助单位
        /// </summary>
        public long SecUnitId { get; set; }
        /// <summary>
        /// 辅助单位主ID
        /// </summary>
        public long SecUnitMasterId { get; set; }

        /// <summary>
        /// 辅助单位代码
        /// </summary>
        public string SecUnitNumber { get; set; }
        /// <summary>
        /// 辅助单位名称
        /// </summary>
        public string SecUnitName { get; set; }

        /// <summary>
        /// 辅助取值方式
        /// </summary>
        public int SecRoundType { get; set; }

        /// <summary>
        /// 辅助单位精度
        /// </summary>
        public int SecPrecision { get; set; }

        public bool IsLotManage { get; set; }
        public bool IsExpiryManage { get; set; }
        public bool IsPropertyOfLot { get; set; }

        /// <summary>
        /// Converts base units to stock units as baseQty × StoreNom / StoreNum and then rounds with
        /// the stock settings. For example, 12 base with StoreNom 1 and StoreNum 6 gives 2. If
        /// either part of the ratio is not positive, the result is 0.
        /// </summary>
        public decimal GetStoreQty(decimal baseQty)
        {
            decimal tmpQty = 0;
            if (this.StoreNom > 0 && this.StoreNum > 0)
            {
                tmpQty = baseQty * (decimal)this.StoreNom / (decimal)this.StoreNum;
            }
            tmpQty = this.RoundQty(QtyType.StoreQty, tmpQty);
            return tmpQty;
        }

        /// <summary>
        /// Rounds to the precision of the chosen unit kind. Mode 2 uses the ceiling mode, 3 the
        /// floor mode, and 1 or any other value, zero included, rounds away from zero. A QtyType
        /// other than StoreQty or SecQty gets precision 0 and the default mode.
        /// </summary>
        public decimal RoundQty(QtyType qtyType, decimal oriQty)
        {
            int precision = 0;
            int roundMode = 0;

            switch (qtyType)
            {
                case QtyType.StoreQty:
                    roundMode = this.StoreRoundType;
                    precision = this.StorePrecision;
                    break;

                case QtyType.SecQty:
                    roundMode = this.SecRoundType;
                    precision = this.SecPrecision;
                    break;
            }
            switch (roundMode)
            {
                //去上限
                case 2:
                    oriQty = Kingdee.BOS.MathUtil.Round(oriQty, precision, RoundMode.MidpointRounding_Ceiling);
                    break;
                case 3:
                    oriQty = Kingdee.BOS.MathUtil.Round(oriQty, precision, RoundMode.MidpointRounding_Floor);
                    break;

                case 1:
                default:
                    oriQty = Kingdee.BOS.MathUtil.Round(oriQty, precision, RoundMode.MidpointRounding_AwayFromZero);
                    break;
            }

            return oriQty;
        }
    }
}
