namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 本位币 数量String值 读取器
    /// </summary>
    public class QtyVariableReader : ControlBaseDataFieldDecimalVariableReader
    {
        /// <summary>
        /// 数量精度控制字段
        /// </summary>
        public override string ControlFieldPrecisionKey { get { return "Precision"; } }
    }
}
