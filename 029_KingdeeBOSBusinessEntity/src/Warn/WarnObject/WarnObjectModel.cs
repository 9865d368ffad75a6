using System;

namespace Kingdee.BOS.BusinessEntity.Warn.WarnObject
{
    /// <summary>
    /// Alert object definition, which names one plugin id for each of the application, message and
    /// control layers.
    /// </summary>
    public class WarnObjectModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        public string DataSourceId { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        public string SubSysId { get; set; }

        /// <summary>
        /// 对象模型
        /// </summary>
        public string ModelTypeId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifyTime { get; set; }

        /// <summary>
        /// 废弃表字段
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 是否系统预设
        /// </summary>
        public string IsSysPreset { get; set; }

        /// <summary>
        /// 是否展开
        /// </summary>
        public string IsExpand { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        public string ConditionForm { get; set; }

        /// <summary>
        /// 应用层插件
        /// </summary>
        public string AppPluginId { get; set; }

        /// <summary>
        /// 消息层插件
        /// </summary>
        public string MsgPluginId { get; set; }

        /// <summary>
        /// 控制层插件
        /// </summary>
        public string ControlPluginId { get; set; }
    }
}
