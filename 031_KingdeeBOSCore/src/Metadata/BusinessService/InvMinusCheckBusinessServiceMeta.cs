/*
 * Parameters for a negative-inventory check service: ActionId 70, a flag for whether the check is
 * needed, and an optional list filter with a localized description.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;

using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 负数库存检查业务服务参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class InvMinusCheckBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Chains to the base-service constructor with null, so both construction paths set
        /// ActionId to 70 and the flag to false.
        /// </summary>
        public InvMinusCheckBusinessServiceMeta() : this(null) { }

        public InvMinusCheckBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            // Assigned explicitly because the DefaultValue attribute on ActionId only declares the
            // default and does not set it.
            this.ActionId = 70L;
            //默认不需要检查负数库存
            this.NeedentCheckMinusInv = false;
        }

        /// <summary>
        /// 业务服务类型
        /// </summary>
        [DefaultValue(70)]
        [SimpleProperty]
        public override long ActionId
        {
            get { return base.ActionId; }
            set { base.ActionId = value; }
        }

        /// <summary>
        /// 是否需要负数库存检查
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public bool NeedentCheckMinusInv { get; set; }
        #region 过滤过滤相关操作

        /// <summary>
        /// 库存过滤过滤说明
        /// </summary>
        [SimpleProperty]
        public LocaleValue FilterDescription { get; set; }

        /// <summary>
        /// 序列化描述字段时只针对不为空的时候进行序列化
        /// </summary>
        private bool ShouldSerializeFilterDescription()
        {
            // Follows the ShouldSerialize<Property> naming pattern and returns false when
            // ListUtils.IsEmpty reports the description empty, so an empty description is marked
            // as not worth writing out.
            if (ListUtils.IsEmpty(this.FilterDescription))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 库存检查(序时簿检查过滤条件)
        /// </summary>
        [SimpleProperty]
        public virtual string Filter { get; set; }

        #endregion
    }
}
