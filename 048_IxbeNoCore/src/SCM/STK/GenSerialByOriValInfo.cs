namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 依起始值产生序列号参数
    /// </summary>
    public class GenSerialByOriValInfo
    {
        /// <summary>
        /// 前缀
        /// </summary>
        public string Prefix
        {
            // Prefix is combined with the padded running number and Suffix to build each generated
            // serial.
            get;set;
        }
        /// <summary>
        /// 后缀
        /// </summary>
        public string Suffix
        {
            get;set;
        }
        /// <summary>
        /// 起始值
        /// </summary>
        public long OriVal
        {
            get;set;
        }
        /// <summary>
        /// 步长
        /// </summary>
        public long Stride
        {
            // Stride is the step between two generated serials; with OriVal 100 and Stride 5, the
            // values run 100, 105, 110.
            get;set;
        }
        /// <summary>
        /// 流水长度
        /// </summary>
        public int Length
        {
            // Length is the width of the running number, with Stuff as the pad character; Length 6
            // with Stuff '0' turns 105 into 000105.
            get;set;
        }
        /// <summary>
        /// 总数
        /// </summary>
        public int Count
        {
            // Count is how many serials to generate from OriVal.
            get;set;
        }
        /// <summary>
        /// 补位符
        /// </summary>
        public char Stuff
        {
            get;set;
        }
        /// <summary>
        /// 流水类型
        /// </summary>
        public string FlowType
        {
            get;set;
        }
    }
}
