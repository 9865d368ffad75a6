/*
 * Contract for image interaction plug-ins. It offers generic XML serialization helpers and one
 * Fire method per image action. Each Fire method takes its own event-args object.
 */
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;

namespace Kingdee.BOS.Core.ShareCenter.PlugIn
{
    /// <summary>
    /// 影像交互服务接口
    /// </summary>
    public interface IASCImageInteractPlugIn
    {        
        /// <summary>
        /// Both type parameters must be reference types with a public parameterless constructor.
        /// </summary>
        string SerializeToXml<T>(T obj) where T : class,new();
        T DeserializeToObj<T>(string xml) where T : class, new();
        void FireStartScan(ASCImageStartScanEventArgs e);
        void FireReScan(ASCImageReScanEventArgs e);
        void FireCancelScan(ASCImageCancelScanEventArgs e);
        void FireLockImage(ASCImageLockImageEventArgs e);
        void FireGetImagePage(ASCImageGetImagePageEventArgs e);
        /// <summary>
        /// Takes the same argument type as FireGetImagePage rather than a dedicated check type.
        /// </summary>
        void FireCheckImage(ASCImageGetImagePageEventArgs e);
        void FireGetBarcodePic(ASCImageGetBarcodePicEventArgs e);
        void FireGetScanPoints(ASCImageGetScanPointsEventArgs e);
        void FireGetScanUrl(ASCImageGetScanUrlEventArgs e);
    }
}
