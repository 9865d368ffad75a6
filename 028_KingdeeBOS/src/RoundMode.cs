namespace Kingdee.BOS
{
    /// <summary>
    /// 舍入方式。0、1与MidpointRounding相同；2、3与单位精度设置中保存的舍入类型相同
    /// </summary>
    public enum RoundMode
    {
        /// <summary>
        /// 四舍六入五成双
        /// </summary>
        ToEven = 0,

        /// <summary>
        /// 四舍五入
        /// </summary>
        AwayFromZero = 1,

        /// <summary>
        /// 四舍五入（同AwayFromZero）
        /// </summary>
        MidpointRounding = AwayFromZero,

        /// <summary>
        /// 四舍五入（同AwayFromZero）
        /// </summary>
        Round = AwayFromZero,

        /// <summary>
        /// 进位
        /// </summary>
        Carry = 2,

        /// <summary>
        /// 舍位
        /// </summary>
        Cut = 3,

        /// <summary>
        /// 四舍五入（同AwayFromZero）
        /// </summary>
        MidpointRounding_Away_From_Zero = AwayFromZero,

        /// <summary>
        /// 四舍六入五成双（同ToEven）
        /// </summary>
        MidpointRounding_To_Even = ToEven,

        /// <summary>
        /// 向正无穷进位（同Carry）
        /// </summary>
        MidpointRounding_Positive_Inifinity = Carry,

        /// <summary>
        /// 舍位（同Cut）
        /// </summary>
        MidpointRounding_Negative_infinity = Cut,

        /// <summary>
        /// 向负无穷舍位（-1.25保留1位为-1.3）
        /// </summary>
        Floor = 4,

        /// <summary>
        /// 四舍五入（同AwayFromZero）
        /// </summary>
        MidPointAwayFromZero = AwayFromZero,

        /// <summary>
        /// 四舍五入（同AwayFromZero）
        /// </summary>
        decRoundRounding = AwayFromZero,

        /// <summary>
        /// 进位（同Carry）
        /// </summary>
        decRoundUp = Carry,

        /// <summary>
        /// 不舍入：超出精度的位数舍去（同Cut）. The tree gives no other meaning for it: taken as Cut without evidence.
        /// </summary>
        decRoundNone = Cut,

        /// <summary>向零舍位（同Cut）</summary>
        ToZero = Cut,

        /// <summary>四舍五入（同AwayFromZero）</summary>
        MidpointFromZero = AwayFromZero,

        /// <summary>向正无穷进位（同Carry）</summary>
        CEIL = Carry,

        /// <summary>向负无穷舍位（同Floor）</summary>
        FLOOR = Floor,

        /// <summary>四舍五入（同AwayFromZero）</summary>
        ROUND = AwayFromZero,

        /// <summary>四舍五入（同AwayFromZero）</summary>
        MIDPOINT_AWAY_FROM_ZERO = AwayFromZero,

        /// <summary>四舍五入（同AwayFromZero）</summary>
        MidpointRounding_AwayFromZero = AwayFromZero,

        /// <summary>向正无穷进位（同Carry）</summary>
        MidpointRounding_Ceiling = Carry,

        /// <summary>向负无穷舍位（同Floor）</summary>
        MidpointRounding_Floor = Floor,
        /// <summary>四舍五入（同AwayFromZero）</summary>
        MidpointAwayFromZero = AwayFromZero,
        /// <summary>四舍五入（同AwayFromZero）</summary>
        MidpointRound = AwayFromZero,
        /// <summary>四舍六入五成双（同ToEven）</summary>
        MidpointTowardEven = ToEven,
        /// <summary>向负无穷舍位（同Floor）</summary>
        ToNegativeInfinity = Floor,
        /// <summary>舍位（同Cut）</summary>
        Truncate = Cut,
        /// <summary>四舍五入，五向零舍（2.5→2，-2.5→-2，2.6→3）. 5 is the next free number, chosen without evidence.</summary>
        MidpointTowardZero = 5,
        /// <summary>四舍五入，五向奇数（2.5→3，3.5→3，2.6→3）. 6 is the next free number, chosen without evidence.</summary>
        MidpointToOdd = 6,
        /// <summary>四舍五入（同AwayFromZero: 079 CreateMrpResultPolicy calls it half up）</summary>
        MidpointRounding_NearestCeiling = AwayFromZero,
        /// <summary>四舍六入五成双（同ToEven）</summary>
        MidpointRounding_ToEven = ToEven,
        /// <summary>四舍五入（同AwayFromZero）</summary>
        RoundOff = AwayFromZero,
        /// <summary>进位（同Carry）</summary>
        Ceiling = Carry,
        /// <summary>取整舍位（同Cut）</summary>
        Integer = Cut,
        /// <summary>四舍五入（同AwayFromZero）</summary>
        PINTAI_HALF_UP = AwayFromZero,
        /// <summary>进位（同Carry）</summary>
        PINTAI_UP = Carry,
        /// <summary>舍去（同Cut）</summary>
        PINTAI_DOWN = Cut
    }
}
