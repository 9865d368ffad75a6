namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 单据类型参数表 定义的动态对象属性值， 定义此属性 方便前端程序进行操作
    /// </summary>
    public static class Consts_PRD_SubBillType
    {
        /// <summary>
        /// 单据子类型
        /// </summary>
        public const string FKey_SubType = "FSubType";

        /// <summary>
        /// 单据子类型
        /// </summary>
        public const string OKey_SubType = "SubType";

        /// <summary>
        /// 发料完工控制范围
        /// </summary>
        public const string FKey_ControlScope = "FControlScope";

        /// <summary>
        /// 发料完工控制范围
        /// </summary>
        public const string OKey_ControlScope = "ControlScope";

        /// <summary>
        /// 发料完工控制 强弱度
        /// </summary>
        public const string FKey_ControlStrength = "FControlStrength";

        /// <summary>
        /// 发料完工控制 强弱度
        /// </summary>
        public const string OKey_ControlStrength = "ControlStrength";

        /// <summary>
        /// 发料退料参与控制
        /// </summary>
        public const string FKey_ReturnControl = "FReturnControl";

        /// <summary>
        /// 发料退料参与控制
        /// </summary>
        public const string OKey_ReturnControl = "ReturnControl";
    }
}
