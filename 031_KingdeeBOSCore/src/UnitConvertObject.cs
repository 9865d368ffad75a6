using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 单位换算对象
    /// </summary>
    public class UnitConvertObject
    {
        /// <summary>
        /// 换算分录序号
        /// </summary>		
        public long Seq
        {
            get;
            set;
        }

        /// <summary>
        /// 源单内码
        /// </summary>		
        public long MasterId
        {
            get;
            set;
        }

        /// <summary>
        /// 物料内码
        /// </summary>		
        public long MaterialId
        {
            get;
            set;
        }

        /// <summary>
        /// 当前单位内码
        /// </summary>		
        public long CurUnitId
        {
            get;
            set;
        }

        /// <summary>
        /// 比较单位内码
        /// </summary>		
        public long DestUnitId
        {
            get;
            set;
        }

        /// <summary>
        /// 系数分子
        /// </summary>		
        public decimal RateNum
        {
            // The numerator and denominator are held separately. Code dividing by RateNom must
            // handle a value of 0.
            get;
            set;
        }

        /// <summary>
        /// 系数分母
        /// </summary>		
        public decimal RateNom
        {
            get;
            set;
        }

        /// <summary>
        /// 当前数量
        /// </summary>		
        public decimal CurQty
        {
            get;
            set;
        }

        /// <summary>
        /// 比较数量
        /// </summary>		
        public decimal DestQty
        {
            get;
            set;
        }

        /// <summary>
        /// 舍入精度
        /// </summary>		
        public int DestPrecision
        {
            get;
            set;
        }

        /// <summary>
        /// 舍入类型
        /// </summary>		
        public BOSEnums.Enu_RoundType RoundType
        {
            get;
            set;
        }

        /// <summary>
        /// 换算方式：0乘式换算、1除式换算
        /// </summary>		
        public int ConvertType
        {
            // Per the doc comment, 0 means a multiplicative conversion and 1 a divisive one. No
            // other values are defined.
            get;
            set;
        }
    }
}
