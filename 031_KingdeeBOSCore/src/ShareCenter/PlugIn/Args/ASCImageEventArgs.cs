using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.ShareCenter.Enum;

namespace Kingdee.BOS.Core.ShareCenter.PlugIn.Args
{
    /// <summary>
    /// 影像交互事件参数基类：带接口调用日志
    /// </summary>
    [Serializable]
    public abstract class ASCImageEventArgs : EventArgs, IASCImageEventArgs
    {
        public IASCInterfaceLog OutLog { get; set; }

        /// <summary>接口调用是否成功</summary>
        public bool OutIsSuccess { get; set; }

        /// <summary>成功信息</summary>
        public string OutSuccessMsg { get; set; }

        /// <summary>失败信息</summary>
        public string OutFailMsg { get; set; }

        /// <summary>逐项结果</summary>
        public List<ASCImageOutArgs> OutList { get; set; } = new List<ASCImageOutArgs>();
    }

    /// <summary>
    /// 影像交互单项结果（如查看影像、扫描地址的URL在SuccessMsg中）
    /// </summary>
    [Serializable]
    public class ASCImageOutArgs
    {
        public bool IsSuccess { get; set; }

        public string SuccessMsg { get; set; }

        public string FailMsg { get; set; }
    }

    /// <summary>
    /// 影像所属单据：业务对象标识和单据内码
    /// </summary>
    [Serializable]
    public class ASCImageContext
    {
        public string ObjectTypeId { get; set; }

        public string ObjectKeyValue { get; set; }
    }

    /// <summary>
    /// 影像交互单项入参：按单据（InContext）或按条码（Barcode）
    /// </summary>
    [Serializable]
    public abstract class ASCImageInArgs
    {
        public ASCImageContext InContext { get; set; } = new ASCImageContext();

        public string Barcode { get; set; }

        public ASCImageClientType ClientType { get; set; }
    }

    /// <summary>重新扫描（二次识别）入参</summary>
    [Serializable]
    public class ASCImageReScanInArgs : ASCImageInArgs
    {
        public ASCBillType Type { get; set; }
    }

    /// <summary>取消扫描入参</summary>
    [Serializable]
    public class ASCImageCancelScanInArgs : ASCImageInArgs
    {
        public ASCBillType Type { get; set; }

        /// <summary>是否强制删除影像</summary>
        public bool IsDeleteImage { get; set; }
    }

    /// <summary>锁定影像入参</summary>
    [Serializable]
    public class ASCImageLockImageInArgs : ASCImageInArgs
    {
        public ASCBillType Type { get; set; }
    }

    /// <summary>取影像页面入参</summary>
    [Serializable]
    public class ASCImageGetImagePageInArgs : ASCImageInArgs
    {
        public ASCImageGetImagePageType Type { get; set; }

        /// <summary>能否重新扫描</summary>
        public bool CanReScan { get; set; }
    }

    /// <summary>取扫描地址入参</summary>
    [Serializable]
    public class ASCImageGetScanUrlInArgs : ASCImageInArgs
    {
    }

    /// <summary>流程更新影像状态</summary>
    [Serializable]
    public class ASCProcUpdateStateEventArgs : ASCImageEventArgs
    {
    }

    /// <summary>开始扫描</summary>
    [Serializable]
    public class ASCImageStartScanEventArgs : ASCImageEventArgs
    {
    }

    /// <summary>重新扫描</summary>
    [Serializable]
    public class ASCImageReScanEventArgs : ASCImageEventArgs
    {
        public List<ASCImageReScanInArgs> InList { get; set; } = new List<ASCImageReScanInArgs>();

        /// <summary>识别后解锁影像</summary>
        public bool ForUnLock { get; set; }
    }

    /// <summary>取消扫描</summary>
    [Serializable]
    public class ASCImageCancelScanEventArgs : ASCImageEventArgs
    {
        public List<ASCImageCancelScanInArgs> InList { get; set; } = new List<ASCImageCancelScanInArgs>();
    }

    /// <summary>锁定影像</summary>
    [Serializable]
    public class ASCImageLockImageEventArgs : ASCImageEventArgs
    {
        public List<ASCImageLockImageInArgs> InList { get; set; } = new List<ASCImageLockImageInArgs>();
    }

    /// <summary>取影像页面（查看、审核影像）</summary>
    [Serializable]
    public class ASCImageGetImagePageEventArgs : ASCImageEventArgs
    {
        public List<ASCImageGetImagePageInArgs> InList { get; set; } = new List<ASCImageGetImagePageInArgs>();
    }

    /// <summary>取条码图片</summary>
    [Serializable]
    public class ASCImageGetBarcodePicEventArgs : ASCImageEventArgs
    {
    }

    /// <summary>取扫描点</summary>
    [Serializable]
    public class ASCImageGetScanPointsEventArgs : ASCImageEventArgs
    {
    }

    /// <summary>取扫描地址</summary>
    [Serializable]
    public class ASCImageGetScanUrlEventArgs : ASCImageEventArgs
    {
        public List<ASCImageGetScanUrlInArgs> InList { get; set; } = new List<ASCImageGetScanUrlInArgs>();
    }
}
