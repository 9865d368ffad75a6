namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 平台检测器项目参数配置
    /// </summary>
    public interface IDectionItemModel
    {
        /// <summary>
        /// 检测器项ID
        /// </summary>
        string DectionItemId { get; set; }

        /// <summary>
        /// 检测器编码
        /// </summary>
        string Number { get; set; }

        /// <summary>
        /// 检测器名称
        /// </summary>
        LocaleValue Name { get; set; }

        /// <summary>
        /// 检测器描述
        /// </summary>
        LocaleValue Description { get; set; }

        /// <summary>
        /// 是否内置检测器
        /// 如果为系统检测器，不能删除修改
        /// </summary>
        bool IsSystem { get; set; }

        /// <summary>
        /// 检测器类
        /// </summary>
        string ClassName { get; set; }
    }
}
