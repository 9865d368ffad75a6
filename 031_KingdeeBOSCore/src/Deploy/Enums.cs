namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 文件类型
    /// 插件类型和SQL脚本
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 单据插件
        /// </summary>
        BillPlugin = 0,

        /// <summary>
        /// 列表插件
        /// </summary>
        ListPlugin = 1,

        /// <summary>
        /// 服务端插件
        /// </summary>
        ServerPlugin = 2,

        /// <summary>
        /// 单据转换插件
        /// </summary>
        BillConvertPlugin = 3,

        /// <summary>
        /// Sql脚本
        /// </summary>
        SQLSCript = 4,

        /// <summary>
        /// 其它
        /// </summary>
        Other = 5,

        /// <summary>
        /// 解决方案类型
        /// </summary>
        Project = 6,

        /// <summary>
        /// Dll类型,当前只可发布【业务组件】
        /// </summary>
        Dll = 7
    }

    /// <summary>
    /// 元数据类型
    /// </summary>
    public enum MetaDataType
    {
        /// <summary>
        /// 所有内容
        /// </summary>
        All = 0,
        /// <summary>
        /// 跟踪关系
        /// </summary>
        TrackerMetaData = 1,
        /// <summary>
        /// 单据转换
        /// </summary>
        ConvertMetaData = 2,
        /// <summary>
        /// 表单模型数据
        /// </summary>
        FormMetadata = 3,
        /// <summary>
        /// 其它
        /// </summary>
        Other = 4
    }
}
