using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.ShareCenter.Parameter
{
    #region 基本参数
    /// <summary>
    /// 基本键参数(提供Key作为参数)
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseKeyParameter
    {
        /// <summary>
        /// 提供Key作为参数
        /// </summary>
        [SimpleProperty(true)]
        public string Key { get; set; }
    }

    /// <summary>
    /// 基本字段装单参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseFieldParameter : BaseKeyParameter
    {
        /// <summary>
        /// 分隔符
        /// </summary>
        [SimpleProperty]
        public char KeySplit { get; set; }

        /// <summary>
        /// key所在分录标识
        /// </summary>
        [SimpleProperty]
        public string KeyEntry { get; set; }

        /// <summary>
        /// key基础资料对象
        /// </summary>
        [SimpleProperty]
        public string KeyForeignForm { get; set; }

        /// <summary>
        /// 支持重新扫描影像进行补充处理
        /// </summary>
        [SimpleProperty]
        public bool CanReScan { get; set; }

        /// <summary>
        /// 支持下载
        /// </summary>
        [SimpleProperty]
        public bool CanDownPrint { get; set; }
    }

    /// <summary>
    /// 基本字段和上一个字段装单参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseFieldPairParameter : BaseFieldParameter
    {
        /// <summary>
        /// 值
        /// </summary>
        [SimpleProperty]
        public string Value { get; set; }

        /// <summary>
        /// 值所在分录标识
        /// </summary>
        [SimpleProperty]
        public string ValueEntry { get; set; }
    }
    #endregion

    #region 基本操作参数
    /// <summary>
    /// 影像操作基本参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseOperationParameter : OperationParameter
    {
        /// <summary>
        /// 是否指定单据
        /// </summary>
        [SimpleProperty]
        public bool ByBill { get; set; }

        /// <summary>
        /// 是否指定金额
        /// </summary>
        [SimpleProperty]
        public bool ByFund { get; set; }

        /// <summary>
        /// 是否指定发票
        /// </summary>
        [SimpleProperty]
        public bool ByInvoice { get; set; }

        /// <summary>
        /// 发票号和开票日期
        /// </summary>
        [ComplexProperty]
        public BaseFieldPairParameter InvoiceAndDateField { get; set; }

        /// <summary>
        /// 是否指定汇票
        /// </summary>
        [SimpleProperty]
        public bool ByDraft { get; set; }

        /// <summary>
        /// 汇票号和分录ID
        /// </summary>
        [ComplexProperty]
        public BaseFieldPairParameter DraftAndRowField { get; set; }

        /// <summary>
        /// 是否指定合同
        /// </summary>
        [SimpleProperty]
        public bool ByContract { get; set; }

        /// <summary>
        /// 合同字段
        /// </summary>
        [ComplexProperty]
        public BaseFieldParameter ContractField { get; set; }

        /// <summary>
        /// 是否强制删除影像
        /// </summary>
        [SimpleProperty]
        public bool IsDeleteImage { get; set; }

        /// <summary>
        /// 是否忽略否提示失败
        /// </summary>
        [SimpleProperty]
        public bool IgnoreFailMessage { get; set; }

    }

    /// <summary>
    /// 取消扫描参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class CancelScanParameter : BaseOperationParameter
    {

    }

    /// <summary>
    /// 获取扫描参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class GetScanUrlParameter : BaseOperationParameter
    {

    }

    /// <summary>
    /// 锁定影像参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class LockImageParameter : BaseOperationParameter
    {

    }

    /// <summary>
    /// 获取影像查看参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class GetImagePageParameter : OperationParameter
    {
        /// <summary>
        /// 是否自动条形码
        /// </summary>
        [SimpleProperty]
        public bool ByBarcodeAuto { get; set; }

        /// <summary>
        /// 自动条码编码参数
        /// </summary>
        [ComplexProperty]
        public BaseFieldParameter BarcodeAutoParameter { get; set; }

        /// <summary>
        /// 是否来源影像标识
        /// </summary>
        [SimpleProperty]
        public bool BySource { get; set; }

        /// <summary>
        /// 来源影像标识参数
        /// </summary>
        [ComplexProperty]
        public BaseFieldParameter SourceParameter { get; set; }

        /// <summary>
        /// 是否自定义条形码
        /// </summary>
        [SimpleProperty]
        public bool ByBarcodeCustom { get; set; }

        /// <summary>
        /// 自定义条码编码参数
        /// </summary>
        [CollectionProperty]
        public List<BaseFieldParameter> BarcodeCustomFields { get; set; }

        /// <summary>
        /// 是否指定单据
        /// </summary>
        [SimpleProperty]
        public bool ByBill { get; set; }

        /// <summary>
        /// 单据字段
        /// </summary>
        [CollectionProperty]
        public List<BaseFieldParameter> BillFields { get; set; }

        /// <summary>
        /// 是否指定发票
        /// </summary>
        [SimpleProperty]
        public bool ByInvoice { get; set; }

        /// <summary>
        /// 发票号和开票日期
        /// </summary>
        [CollectionProperty]
        public List<BaseFieldPairParameter> InvoiceAndDateFields { get; set; }

        /// <summary>
        /// 是否指定汇票
        /// </summary>
        [SimpleProperty]
        public bool ByDraft { get; set; }

        /// <summary>
        /// 汇票号和分录ID
        /// </summary>
        [CollectionProperty]
        public List<BaseFieldPairParameter> DraftAndRowFields { get; set; }

        /// <summary>
        /// 是否指定合同
        /// </summary>
        [SimpleProperty]
        public bool ByContract { get; set; }

        /// <summary>
        /// 合同字段
        /// </summary>
        [CollectionProperty]
        public List<BaseFieldParameter> ContractFields { get; set; }
    }
    #endregion
}
