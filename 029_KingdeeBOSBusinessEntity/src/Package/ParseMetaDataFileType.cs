namespace Kingdee.BOS.BusinessEntity.Package
{
    /// <summary>
    /// 元数据脚本的解析方式
    /// </summary>
    public enum ParseMetaDataFileType
    {
        /// <summary>
        /// 升级
        /// </summary>
        UPGRADE = 0,

        /// <summary>
        /// 通用元数据，不比较版本
        /// </summary>
        MetaCommonNoVersion = 1
    }
}
