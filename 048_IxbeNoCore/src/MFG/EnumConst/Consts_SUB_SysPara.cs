namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>常量字段类【委外系统参数】</summary>
    public static class Consts_SUB_SysPara
    {
        /// <summary>委外入库可超采购是否收料判断FLD名</summary>
        public const string FKey_IsSContainReplace = "FIsSContainReplace";
        /// <summary>委外入库可超采购是否收料判断ORM名</summary>
        public const string OKey_IsSContainReplace = "IsSContainReplace";

        /// <summary>委外VMI退料倒冲方式FLD名</summary>
        public const string FKey_LendMode = "FBackFlushModel";
        /// <summary>委外VMI退料倒冲方式ORM名</summary>
        public const string OKey_LendMode = "BackFlushModel";

        /// <summary>委外VMI出库入库关联FLD名</summary>
        public const string FKey_ReceiveType = "FReceiveType";
        /// <summary>委外VMI出库入库关联ORM名</summary>
        public const string OKey_ReceiveType = "ReceiveType";

        /// <summary>委外入库关联已供料数量FLD名</summary>
        public const string FKey_RelateStkInQtyToLL = "FRelateStkInQtyToLL";
    }
}
