namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// WebApi服务的常量取值
    /// </summary>
    public class WebApiConst
    {
        /// <summary>
        /// 是否现在Number查询
        /// </summary>
        public const string WebApi_NumberSearch = "NumberSearch";

        /// <summary>
        /// 是否现在Remote字段查询
        /// </summary>
        public const string WebApi_MapperEnable = "MapperEnable";

        /// <summary>
        /// 远程主键字段名
        /// </summary>
        public const string WebApi_RemoteIdProperty = "FRemoteId";

        /// <summary>
        /// 业务对象编码前台KEY
        /// </summary>
        public const string WebApi_Numbers = "Numbers";

        /// <summary>
        /// 业务对象标识(FormId)
        /// </summary>
        public const string WebApi_FormId = "FormId";

        /// <summary>
        /// 查询字段列表
        /// </summary>
        public const string WebApi_FieldKeys = "FieldKeys";

        /// <summary>
        /// 过滤条件
        /// </summary>
        public const string WebApi_FilterString = "FilterString";

        /// <summary>
        /// 排序字段
        /// </summary>
        public const string WebApi_OrderString = "OrderString";

        /// <summary>
        /// 分页的起始行
        /// </summary>
        public const string WebApi_StartRow = "StartRow";

        /// <summary>
        /// 分页的每页记录数
        /// </summary>
        public const string WebApi_Limit = "Limit";

        /// <summary>
        /// 前N行
        /// </summary>
        public const string WebApi_TopRowCount = "TopRowCount";

        /// <summary>
        /// 模型类型
        /// </summary>
        public const string WebApi_Model = "Model";

        /// <summary>
        /// 验证标志位
        /// </summary>
        public const string WebApi_ValidateFlag = "ValidateFlag";

        /// <summary>
        /// 批量保存数量
        /// </summary>
        public const string WebApi_BatchCount = "BatchCount";

        /// <summary>
        /// 子系统Id
        /// </summary>
        public const string WebAPi_SubSystemId = "SubSystemId";

        /// <summary>
        /// 忽略单据的错误继续保存其它数据
        /// </summary>
        public const string WebAPi_IgnoreSingleError = "IgnoreSingleError";
    }
}
