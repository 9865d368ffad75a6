/*
 * Stores settings for one form business service across three targets, each with an allow flag, a
 * filter string and a localized description, plus a serial-number entity key and a flag key. The
 * class only holds data, and its private ShouldSerialize methods let empty descriptions be left
 * out when the object is written.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 暂估回冲业务调用元数据
    /// </summary>
    [Serializable]
    public class SerialTransBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Chains to the FormBusinessService constructor with null, so both constructors go through
        /// the same base path.
        /// </summary>
        public SerialTransBusinessServiceMeta() : this(null)
        {

        }

        public SerialTransBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {

        }

        /// <summary>
        /// 序列号分录标识
        /// </summary>
        [SimpleProperty]
        public string SNEntityKey { get; set; }
        
        /// <summary>
        /// 允许暂估回冲到入库
        /// </summary>
        [SimpleProperty]
        public bool TransToIn { get; set; }

        /// <summary>
        /// 暂估回冲到入库过滤逻辑
        /// </summary>
        [SimpleProperty]
        public string TransToInFilter { get; set; }
        /// <summary>
        /// 暂估回冲到入库中文说明
        /// </summary>
        [SimpleProperty]
        public LocaleValue TransToInFilterDescription { get; set; }

        /// <summary>
        /// Under the ShouldSerialize naming convention this returns false when ListUtils.IsEmpty
        /// finds the description empty, so a blank description is not written out.
        /// </summary>
        private bool ShouldSerializeTransToInFilterDescription()
        {
            if (ListUtils.IsEmpty(TransToInFilterDescription))
                return false;

            return true;
        }

        /// <summary>
        /// 允许暂估回冲到销售出库
        /// </summary>
        [SimpleProperty]
        public bool TransToOut { get; set; }

        /// <summary>
        /// 暂估回冲到销售出库过滤逻辑
        /// </summary>
        [SimpleProperty]
        public string TransToOutFilter { get; set; }
        /// <summary>
        /// 暂估回冲到销售出库中文说明
        /// </summary>
        [SimpleProperty]
        public LocaleValue TransToOutFilterDescription { get; set; }

        /// <summary>
        /// Same rule as ShouldSerializeTransToInFilterDescription, applied to
        /// TransToOutFilterDescription.
        /// </summary>
        private bool ShouldSerializeTransToOutFilterDescription()
        {
            if (ListUtils.IsEmpty(TransToOutFilterDescription))
                return false;

            return true;
        }

        /// <summary>
        /// 允许暂估回冲到生产退料
        /// </summary>
        [SimpleProperty]
        public bool TransToBlank { get; set; }

        /// <summary>
        /// 暂估回冲到生产退料过滤逻辑
        /// </summary>
        [SimpleProperty]
        public string TransToBlankFilter { get; set; }
        /// <summary>
        /// 暂估回冲到生产退料中文说明
        /// </summary>
        [SimpleProperty]
        public LocaleValue TransToBlankFilterDescription { get; set; }

        /// <summary>
        /// Same rule again, applied to TransToBlankFilterDescription.
        /// </summary>
        private bool ShouldSerializeTransToBlankFilterDescription()
        {
            if (ListUtils.IsEmpty(TransToBlankFilterDescription))
                return false;

            return true;
        }

        /// <summary>
        /// 进项发票是否需要关联入库操作标识
        /// </summary>
        [SimpleProperty]
        public string UpStockFlagKey { get; set; }
    }
}
