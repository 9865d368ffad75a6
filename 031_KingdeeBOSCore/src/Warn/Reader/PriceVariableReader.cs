namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 本位币 单价String值 读取器
    /// </summary>
    public class PriceVariableReader : ControlBaseDataFieldDecimalVariableReader
    {
        /// <summary>
        /// 单价精度控制字段
        /// </summary>
        public override string ControlFieldPrecisionKey { get { return "PriceDigits"; } }
    }
}
