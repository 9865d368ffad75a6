namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 表单元数据异常的错误码
    /// </summary>
    public static class FormErrorCode
    {
        /// <summary>字段元数据有误</summary>
        public const string FieldMeteDataError = "FieldMeteDataError";
    }
}
