using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 调出库存货转成调入库存货预占用量业务服务配置
    /// </summary>
    [Serializable]
    public class WriteDownRoServiceMeta : FormBusinessService
    {
        #region 构造函数

        /// <summary>
        /// 创建业务服务配置示例
        /// </summary>
        public WriteDownRoServiceMeta() : this(null) { }

        /// <summary>
        /// 基于已有业务服务创建配置示例
        /// </summary>
        /// <param name="baseService">业务服务</param>
        public WriteDownRoServiceMeta(FormBusinessService baseService) : base(baseService)
        {
        }
        #endregion

        #region 序列化属性
        /// <summary>
        /// 发货组织字段
        /// </summary>
        [SimpleProperty]
        public virtual string SrcOrgField { get; set; }

        /// <summary>
        /// 收货组织字段
        /// </summary>
        [SimpleProperty]
        public virtual string DestOrgField { get; set; }

        /// <summary>
        /// 物料字段
        /// </summary>
        [SimpleProperty]
        public virtual string MtrlField { get; set; }

        /// <summary>
        /// 辅助属性字段
        /// </summary>
        [SimpleProperty]
        public virtual string AuxField { get; set; }

        /// <summary>
        /// 基本单位字段
        /// </summary>
        [SimpleProperty]
        public virtual string UnitField { get; set; }

        /// <summary>
        /// 基本数量字段
        /// </summary>
        [SimpleProperty]
        public virtual string QtyField { get; set; }
        #endregion
    }
}
