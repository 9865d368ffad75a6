namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 应付参数
    /// </summary>
    public class AP_SystemParameter
    {
        
        /// <summary>
        /// 下推采购发票时,按一张一单方式下推
        /// </summary>
        public const string FPushOnlyOne = "FPushOnlyOne";

        /// <summary>
        /// 启用预付款自动核销类型
        /// </summary>
        public const string FProPayableAuto = "FProPayableAuto";
    }
}
