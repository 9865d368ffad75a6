namespace Kingdee.BOS.Core.Objects.InputOutput
{
    /// <summary>
    /// 导入记录的参数
    /// </summary>
    public class ImportRecordParam
    {
        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 记录Id
        /// </summary>
        public string RecordId { get; set; }

        /// <summary>
        /// 错误信息Json
        /// </summary>
        public string MessageData { get; set; }

        /// <summary>
        /// 是否是错误信息
        /// </summary>
        public bool IsError { get; set; }
    }
}
