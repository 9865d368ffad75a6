/*
 * Holds one unit conversion rate and converts quantities with it. The rate is a numerator over a
 * denominator, together with the target unit's precision and rounding type. Callers set the
 * properties first, and every setter passes the old and new value to the virtual PropChanged hook
 * before storing. ConvertQty and ConvertQtyByGivenPrecision multiply by the numerator, divide by
 * the denominator and round through MathUtil.Round. ConvertQtyEx and ConvertAndFormatQty build on
 * ConvertQty, and the static RoundQty rounds a bare quantity. CId keys a rate by material and unit
 * pair, and uses material 0 for group-level rates.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using Enu_RoundType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType;
namespace IxbeNo.Core.BD
{
    [Serializable]
    public class UnitConvert
    {
        /// <summary>
        /// Steady and Unsteady take the implicit values 0 and 1, so the explicit values 2 to 4
        /// continue one unbroken run; a stored integer keeps mapping to the same member only while
        /// the first two stay in this order.
        /// </summary>
        public enum EnumConvertType
        {
            Steady,
            Unsteady,
            // 078 CascadeAdj (PurReqEditAction.cs:205, SOAdjustAction.cs:244, POAdjustAction.cs:278); values without evidence: the next free numbers
            Depend = 2,
            ConvertMulit = 3,
            LogicUnitConvert = 4
        }

        /// <summary>
        /// 生成CID 格式：物料_源始单位_目标单位
        /// </summary>
        /// <param name="materialId"></param>
        /// <param name="sourceUnitId"></param>
        /// <param name="destUnitId"></param>
        /// <returns></returns>
        public static string BuildCId(long materialId, long sourceUnitId, long destUnitId)
        {
            // Joins the three ids with commas, so BuildCId(100, 5, 7) yields "100,5,7"; any lookup
            // by CId has to build its key the same way to match.
            return string.Format("{0},{1},{2}", materialId, sourceUnitId, destUnitId);
        }
        #region private
        /// <summary>
        /// The fields default to zero, so a new instance has ConvertDenominator 0, and the
        /// converting methods throw DivideByZeroException on the decimal division until a
        /// denominator is set.
        /// </summary>
        private long _masterId;
        private long _materialId;
        private long _sourceUnitId;
        private long _destUnitId;
        private int _destUnitPrecision;
        private decimal _convertNumerator;
        private decimal _convertDenominator;
        private EnumConvertType _convertType;
        private Enu_RoundType _roundType;
        private bool _isGroup;
        #endregion

        #region Property
        /// <summary>
        /// new add    物料 + 源始单位 + 目标单位 
        /// </summary>
        public string CId
        {
            // A group-level rate puts 0 in the material slot, so with source unit 5 and target
            // unit 7 every material shares the key "0,5,7"; otherwise MasterId fills the slot, and
            // MaterialId never enters the key.
            get
            {
                string result = string.Empty;
                if (this.IsGroup)
                {
                    result = BuildCId(0, this.SourceUnitId, this.DestUnitId);
                }
                else
                {
                    result = BuildCId(this.MasterId, this.SourceUnitId, this.DestUnitId);
                }
                return result;
            }

        }

        /// <summary>
        /// 物料 Id
        /// </summary>
        public long MasterId
        {
            get { return _masterId; }
            set
            {
                // PropChanged runs before the assignment, so an override can still read the old
                // value from the field as well as from its argument; every setter below keeps this
                // same order.
                PropChanged("MasterId", _masterId, value);
                _masterId = value;
            }
        }
        /// <summary>
        /// 物料 Id，建议用MasterId代替，因为MasterId使用了缓存
        /// </summary>
        public long MaterialId
        {
            get { return _materialId; }
            set
            {
                PropChanged("MaterialId", _materialId, value);
                _materialId = value;
            }
        }
        /// <summary>
        /// 源始单位 Id
        /// </summary>
        public long SourceUnitId
        {
            get { return _sourceUnitId; }
            set
            {
                PropChanged("SourceUnitId", _sourceUnitId, value);
                _sourceUnitId = value;
            }
        }

        /// <summary>
        /// 目标单位 Id
        /// </summary>
        public long DestUnitId
        {
            get { return _destUnitId; }
            set
            {
                PropChanged("DestUnitId", _destUnitId, value);
                _destUnitId = value;
            }
        }

        /// <summary>
        /// 目标单位 精度
        /// </summary>
        public int DestUnitPrecision
        {
            get { return _destUnitPrecision; }
            set
            {
                PropChanged("DestUnitPrecision", _destUnitPrecision, value);
                _destUnitPrecision = value;
            }
        }

        /// <summary>
        /// 换算系数 分子
        /// </summary>
        public decimal ConvertNumerator
        {
            get { return _convertNumerator; }
            set
            {
                PropChanged("ConvertNumerator", _convertNumerator, value);
                _convertNumerator = value;
            }
        }
        /// <summary>
        /// 换算系数 分母
        /// </summary>
        public decimal ConvertDenominator
        {
            get { return _convertDenominator; }
            set
            {
                PropChanged("ConvertDenominator", _convertDenominator, value);
                _convertDenominator = value;
            }
        }

        /// <summary>
        /// 换算类型
        /// </summary>
        public EnumConvertType ConvertType
        {
            get { return _convertType; }
            set
            {
                PropChanged("ConvertType", _convertType, value);
                _convertType = value;
            }
        }

        /// <summary>
        /// 取整类型
        /// </summary>
        public Enu_RoundType RoundType
        {
            get { return _roundType; }
            set
            {
                PropChanged("RoundType", _roundType, value);
                _roundType = value;
            }
        }
        /// <summary>
        /// 是否集团级换算率冗余
        /// </summary>
        public bool IsGroup
        {
            get { return _isGroup; }
            set
            {
                PropChanged("IsGroup", _isGroup, value);
                _isGroup = value;
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// 根据换算率计算
        /// </summary>
        /// <param name="sourceQty">源始单位数量</param>
        /// <param name="roundType">取整方式</param>
        /// <returns></returns>
        public decimal ConvertQty(decimal sourceQty, string roundType = "")
        {
            RoundMode mode = RoundMode.MidpointRounding;
            // A blank argument falls back to the RoundType property, turned into its integer text
            // so that it goes through the same parse as a value passed by a caller.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(roundType))//如果传入为空
            {
                // 使用默认设置取整方式
                roundType = Convert.ToInt32(RoundType).ToString();
            }
            int tRoundType = 0;
            // When roundType is not an integer the switch is skipped and the mode stays
            // MidpointRounding.
            if (int.TryParse(roundType, out tRoundType))
            {
                switch (tRoundType)
                {
                    case (int)Enu_RoundType.None:
                        // NotRound truncates, RoundUp uses ceiling, and RoundDown uses
                        // floor. For a negative quantity, floor moves further from zero: -1.25 at
                        // precision 1 gives -1.3.
                        mode = RoundMode.Cut;
                        break;
                    case (int)Enu_RoundType.KdCeiling:
                        mode = RoundMode.Carry;
                        break;
                    case (int)Enu_RoundType.KdFloor:
                        mode = RoundMode.Floor;
                        break;
                    case (int)Enu_RoundType.KdRound:
                    default:
                        mode = RoundMode.MidpointRounding;
                        break;
                }
            }
            // Multiplying before dividing keeps the ratio unrounded: 10 source units at numerator
            // 1 and denominator 3 give 3.333… before MathUtil.Round reduces it to
            // DestUnitPrecision places in the chosen mode.
            return MathUtil.Round(
                                    sourceQty * this.ConvertNumerator / this.ConvertDenominator,
                                    this.DestUnitPrecision,
                                    mode);
        }
        /// <summary>
        /// 根据换算率计算
        /// </summary>
        /// <param name="sourceQty">源始单位数量</param>
        /// <param name="precision">取整精度</param>
        /// <param name="roundType">取整方式</param>
        /// <returns></returns>
        public decimal ConvertQtyByGivenPrecision(decimal sourceQty, int precision, string roundType = "")
        {
            // Maps roundType exactly as ConvertQty does, including the fallback to the RoundType
            // property; only the precision comes from the argument instead of DestUnitPrecision.
            RoundMode mode = RoundMode.MidpointRounding;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(roundType))//如果传入为空
            {
                // 使用默认设置取整方式
                roundType = Convert.ToInt32(RoundType).ToString();
            }
            int tRoundType = 0;
            if (int.TryParse(roundType, out tRoundType))
            {
                switch (tRoundType)
                {
                    case (int)Enu_RoundType.None:
                        mode = RoundMode.Cut;
                        break;
                    case (int)Enu_RoundType.KdCeiling:
                        mode = RoundMode.Carry;
                        break;
                    case (int)Enu_RoundType.KdFloor:
                        mode = RoundMode.Floor;
                        break;
                    case (int)Enu_RoundType.KdRound:
                    default:
                        mode = RoundMode.MidpointRounding;
                        break;
                }
            }
            return MathUtil.Round(
                                    sourceQty * this.ConvertNumerator / this.ConvertDenominator,
                                    precision,
                                    mode);
        }
        /// <summary>
        /// 根据换算率计算
        /// </summary>
        /// <param name="sourceQty">源始单位数量</param>
        /// <param name="roundType">取整方式</param>
        /// <returns></returns>
        public decimal ConvertQtyEx(decimal sourceQty, string roundType = "")
        {
            // 当换算率中分子或分母为-1时，不根据换算率计算，直接返回0
            if (this.ConvertNumerator == -1 || this.ConvertDenominator == -1)
            {
                return 0;
            }

            // Once past the -1 check, the result is exactly ConvertQty's, so rounding follows the
            // same roundType rules and DestUnitPrecision.
            return ConvertQty(sourceQty, roundType);
        }
        /// <summary>
        /// 根据换算率计算
        /// </summary>
        /// <param name="sourceQty">源始单位数量</param>
        /// <returns></returns>
        public decimal ConvertQtyNoPrecision(decimal sourceQty)
        {
            // Returns the full decimal quotient without rounding; 10 at numerator 1 and
            // denominator 3 gives 3.3333333333333333333333333333.
            return sourceQty * this.ConvertNumerator / this.ConvertDenominator;
        }
        /// <summary>
        /// 根据换算率计算,并且模拟显示
        /// </summary>
        /// <param name="sourceQty"></param>
        /// <returns></returns>
        public String ConvertAndFormatQty(decimal sourceQty)
        {
            // No roundType is passed, so the default from the RoundType property decides the
            // rounding.
            decimal aft = ConvertQty(sourceQty);
            string str = aft.ToString();
            string destString = str;
            // Counts the digits after the decimal point and reformats only when that count differs
            // from DestUnitPrecision, so "1.5" at precision 2 counts 1 and becomes "1.50". With no
            // point, IndexOf returns -1 and the count is the whole length, so "60" at precision 2
            // counts 2 and is returned unchanged.
            if (str.Trim().Length != 0 && str.Length - str.IndexOf(".") - 1 != this.DestUnitPrecision)
            {
                // Group separators are removed before Decimal.Parse, which reads the text in the
                // current culture.
                str = str.Replace(",", "");
                Decimal dd = Decimal.Parse(str);
                destString = string.Format("{0:F" + this.DestUnitPrecision + "}", dd);
            }
            return destString;
        }
        /// <summary>
        /// 数量取整
        /// </summary>
        /// <param name="sourceQty"></param>
        /// <param name="precision"></param>
        /// <param name="roundType"></param>
        /// <returns></returns>
        public static decimal RoundQty(decimal sourceQty, long precision, string roundType = "")
        {
            // Being static, this method has no RoundType property to fall back on, so a blank or
            // non-integer roundType keeps MidpointRounding.
            RoundMode mode = RoundMode.MidpointRounding;
            if (!string.IsNullOrWhiteSpace(roundType))//如果传入不为空
            {
                int tRoundType = 0;
                if (int.TryParse(roundType, out tRoundType))
                {
                    switch (tRoundType)
                    {
                        case (int)Enu_RoundType.None:
                            mode = RoundMode.Cut;
                            break;
                        // The instance methods map KdCeiling to Carry, but this one maps it to
                        // AwayFromZero.
                        case (int)Enu_RoundType.KdCeiling:
                            mode = RoundMode.AwayFromZero;
                            break;
                        case (int)Enu_RoundType.KdFloor:
                            mode = RoundMode.Floor;
                            break;
                        case (int)Enu_RoundType.KdRound:
                        default:
                            mode = RoundMode.MidpointRounding;
                            break;
                    }
                }
            }

            // The long precision is narrowed to int by a cast before rounding.
            return MathUtil.Round(sourceQty, (int)precision, mode);
        }
        #endregion

        #region virtual
        /// <summary>
        /// Every property setter calls this with the property name, the stored value and the
        /// incoming value before storing; the base version does nothing.
        /// </summary>
        protected virtual void PropChanged(string propName, object oldPropValue, object newPropValue)
        {
        }
        #endregion
    }
}
