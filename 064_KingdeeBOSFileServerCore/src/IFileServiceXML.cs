/*
 * Defines the XML-response form of the file service contract, covering a subset of the JSON
 * contract's routes: plain and image upload, delete, cache refresh and attachment upload. The
 * upload routes set Method to PUT, so their file content arrives as the raw PUT body Stream, while
 * delete and the cache refresh are GET requests. Route paths and query names match their
 * unnumbered JSON counterparts, and only the response serialization differs; none of the numbered
 * fileserverId variants appear here.
 */
using Kingdee.BOS.FileServer.Core.Object;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Kingdee.BOS.FileServer.Core
{
    /// <summary>
    /// 服务契约
    /// </summary>
    [ServiceContract]
    public interface IFileServiceXML
    {
        #region 上传文件

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="fileId">业务方的fileid</param>
        /// <param name="dbId">数据中心ID</param>
        /// <param name="last">是否最后上传</param>
        /// <param name="stream">文件流</param>
        /// <returns>上传结果</returns>
        [WebInvoke(UriTemplate = "upload/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}",
            Method = "PUT",
            ResponseFormat = WebMessageFormat.Xml)]
        FileUploadResult Upload(string filename, string fileId, string dbId, bool last, Stream stream);

        #endregion

        #region 上传图片

        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="fileId">业务方的fileid</param>
        /// <param name="dbId">数据中心ID</param>
        /// <param name="last">是否最后上传</param>
        /// <param name="nailsize">缩略图大小  Huge|Large|Middle|Small<例如23x48></param>
        /// <param name="stream">图片文件流</param>
        /// <returns>上传结果</returns>
        [WebInvoke(UriTemplate = "uploadimage/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}&nailsize={nailsize}",
            Method = "PUT",
            ResponseFormat = WebMessageFormat.Xml)]
        FileUploadResult UploadImage(string filename, string fileId, string dbId, bool last, string nailsize, Stream stream);

        #endregion

        #region 删除文件

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileId">文件id</param>
        /// <param name="dbId">数据中心ID</param>
        /// <returns>删除结果</returns>
        [WebGet(UriTemplate = "delete/?fileId={fileId}&dbId={dbId}",

            ResponseFormat = WebMessageFormat.Xml)]
        DeleteResult Delete(string fileId, string dbId);

        #endregion

        #region 更新文件服务器缓存信息，在开发工具修改服务器配置以后更新缓存所用

        /// <summary>
        ///  更新文件服务器缓存信息，在开发工具修改服务器配置以后更新缓存所用
        /// </summary>
        /// <param name="dbId"></param>
        /// <returns></returns>
        [WebGet(UriTemplate = "updateFileServerInfoCache/?dbId={dbId}",
            ResponseFormat = WebMessageFormat.Xml)]
        FileServiceResult UpdateFileServerInfoCache(string dbId);

        #endregion

        #region 附件上传以及临时文件上传统一接口 
        /// <summary>
        /// Only the unnumbered attachment upload exists here, without fileserverId. Like the other
        /// uploads in this contract it must be sent with PUT, because a request with another HTTP
        /// method is not dispatched to this operation.
        /// </summary>
        [WebInvoke(UriTemplate = "upload2attachment/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}",
                    Method = "PUT",
            ResponseFormat = WebMessageFormat.Xml)]
        FileUploadResult Upload2Attachment(string filename, string fileId, string dbId, bool last, Stream stream);

        #endregion

    }
}
