using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.ShareCenter.Parameter
{
    /// <summary>
    /// 打印封面参数: the print template of the cover and the barcode field printed on it
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class PrintCoverParameter : OperationParameter
    {
        /// <summary>
        /// 打印封面模板标识
        /// </summary>
        [SimpleProperty]
        public string PrintCoverTemplateKey { get; set; }

        /// <summary>
        /// 条码字段标识
        /// </summary>
        [SimpleProperty]
        public string BarcodeKey { get; set; }
    }

    /// <summary>
    /// 影像二次识别参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ReScanParameter : BaseOperationParameter
    {
        /// <summary>
        /// 识别后解锁影像
        /// </summary>
        [SimpleProperty]
        public bool ForUnLock { get; set; }
    }
}
