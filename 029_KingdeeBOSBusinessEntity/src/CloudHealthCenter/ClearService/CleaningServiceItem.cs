using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 清理服务项目
    /// </summary>
    [Serializable]
    public class CleaningServiceItem
    {
        /// <summary>
        /// 内码
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifyTime { get; set; }

        /// <summary>
        /// 插件分类
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 插件所属
        /// </summary>
        public string TopClassId { get; set; }
        
    }
}
