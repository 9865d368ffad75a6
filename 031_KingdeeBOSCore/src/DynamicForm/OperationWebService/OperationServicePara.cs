/*
 * Key names used in the request and result objects of the operation web services, plus the opinion
 * key of the status-convert service. They are const, so callers compile the strings in, and a
 * changed value only takes effect once callers are rebuilt.
 */
namespace Kingdee.BOS.Core.DynamicForm.OperationWebService
{
    /// <summary>
    /// 操作服务（WebAPI）请求与结果的属性名
    /// </summary>
    public static class OperationServicePara
    {
        public const string Parameters = "Parameters";
        public const string Model = "Model";
        public const string Ids = "Ids";
        public const string Numbers = "Numbers";
        public const string Id = "Id";
        public const string Number = "Number";
        public const string CreateOrgId = "CreateOrgId";
        public const string IgnoreInterationFlag = "IgnoreInterationFlag";
        public const string IsVerifyProcInst = "IsVerifyProcInst";
        public const string NetworkCtrl = "NetworkCtrl";
        public const string PkEntryIds = "PkEntryIds";
        public const string Result = "Result";
        public const string SelectedPostId = "SelectedPostId";
    }

    /// <summary>
    /// 状态转换操作服务的属性名
    /// </summary>
    public static class StatusConvertServicePara
    {
        /// <summary>
        /// Read only by the status-convert service, not by the general operation parameters above.
        /// </summary>
        public const string Idea = "Idea";
    }
}
