namespace Kingdee.BOS.Core.Permission.PlugIn
{
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Permission.Args;

    /// <summary>
    /// 解析数据权限插件接口
    /// </summary>
    public interface IDataRuleServicePlugIn
    {
        /// <summary>
        /// 元数据描述
        /// </summary>
        BusinessInfo BusinessInfo { get; }

        /// <summary>
        /// 解析前的文件
        /// </summary>
        /// <param name="e"></param>
        void BeforeAnalyzeDataRule(DataRuleArgs e);
    }
}
