namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 本位币 金额String值 读取器
    /// </summary>
    public class AmountVariableReader : ControlBaseDataFieldDecimalVariableReader
    {
        /// <summary>
        /// 金额精度控制字段
        /// </summary>
        public override string ControlFieldPrecisionKey { get { return "AmountDigits"; } }
    }
}
