/*
 * Defines the WCF REST contract for the file service with JSON responses, where each operation
 * binds a URI template under the service address to a method and takes its arguments from the
 * query string. Operations marked WebInvoke set no Method, so they answer HTTP POST and receive
 * the file content as the raw request body Stream; WebGet operations are plain GET requests with
 * no body. Uploads carry a last flag, which lets one file arrive over several requests with the
 * final one marked, and the partial reads continue from a startIndex offset. The numbered variants
 * (Upload2, UploadImage2, Upload2Attachment2) take the same values as the older routes plus
 * fileserverId, and UploadImage2 adds convertType, sc and uwl.
 */
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Kingdee.BOS.FileServer.Core
{

    /// <summary>
    /// 服务契约
    /// </summary>
    [ServiceContract]
    public interface IFileServiceJSON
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
        [WebInvoke(UriTemplate = "upload2/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}&fileserverId={fileserverId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult Upload2(string filename, string fileId, string dbId, bool last, Stream stream, string fileserverId);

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
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult Upload(string filename, string fileId, string dbId, bool last, Stream stream);

        #endregion 上传文件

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
        [WebInvoke(UriTemplate = "uploadimage2/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}&nailsize={nailsize}&fileserverId={fileserverId}&convertType={convertType}&sc={sc}&uwl={uwl}",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult UploadImage2(string filename, string fileId, string dbId, bool last, string nailsize, Stream stream, string fileserverId, int convertType, bool sc, string uwl);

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
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult UploadImage(string filename, string fileId, string dbId, bool last, string nailsize, Stream stream);

        #endregion 上传图片

        #region 删除文件

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileId">文件id</param>
        /// <param name="dbId">数据中心ID</param>
        /// <returns>删除结果</returns>
        [WebGet(UriTemplate = "delete/?fileId={fileId}&dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        DeleteResult Delete(string fileId, string dbId);

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fId">文件传输记录id</param>
        /// <param name="dbId">数据中心ID</param>
        /// <returns>删除结果</returns>
        [WebGet(UriTemplate = "DeleteTransferRecord/?fId={fId}&dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        DeleteResult DeleteTransferRecord(string fId, string dbId);

        /// <summary>
        /// DeleteOnly takes the stored location and swflocation values in the query instead of a
        /// fileId. The template spells the data center key as dbid in lower case, and the method
        /// parameter uses the same spelling.
        /// </summary>
        [WebGet(UriTemplate = "DeleteOnly/?dbid={dbid}&location={location}&swflocation={swflocation}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        DeleteResult DeleteOnly(string dbid, string location, string swflocation);

        #endregion 删除文件

        #region 更新文件服务器缓存信息，在开发工具修改服务器配置以后更新缓存所用

        /// <summary>
        ///  更新文件服务器缓存信息，在开发工具修改服务器配置以后更新缓存所用
        /// </summary>
        /// <param name="dbId"></param>
        /// <returns></returns>
        [WebGet(UriTemplate = "updateFileServerInfoCache/?dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        FileServiceResult UpdateFileServerInfoCache(string dbId);

        #endregion 更新文件服务器缓存信息，在开发工具修改服务器配置以后更新缓存所用

        #region 图片预览

        /// <summary>
        /// 图片预览，暂时与文件内容一样
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="dbId"></param>
        /// <returns></returns>
        [WebGet(UriTemplate = "imagepreview/?fileId={fileId}&dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        byte[] ImagePreview(string fileId, string dbId);

        #endregion 图片预览

        #region 文件预览

        /// <summary>
        /// 文件预览
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="dbId"></param>
        /// <returns></returns>
        [WebGet(UriTemplate = "filecontent/?fileId={fileId}&dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        byte[] FileContent(string fileId, string dbId);

        #endregion 文件预览

        /// <summary>
        /// Test takes no arguments: it is a GET on test/ that returns a FileServiceResult.
        /// </summary>
        [WebGet(UriTemplate = "test/",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileServiceResult Test();

        #region 附件上传以及临时文件上传统一接口

        /// <summary>
        /// Upload2Attachment2 follows the same pattern as the Upload2 and UploadImage2 pairs: the
        /// upload2attachment route plus fileserverId. Because the body is a raw Stream, WCF can
        /// bind every other argument only from the URI, which is why all of them appear in the
        /// template.
        /// </summary>
        [WebInvoke(UriTemplate = "upload2attachment2/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}&fileserverId={fileserverId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult Upload2Attachment2(string filename, string fileId, string dbId, bool last, Stream stream, string fileserverId);

        /// <summary>
        /// 上传附件文件
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="fileId">业务方的fileid</param>
        /// <param name="dbId">数据中心ID</param>
        /// <param name="last">是否最后上传</param>
        /// <param name="stream">文件流</param>
        /// <returns>上传结果</returns>
        [WebInvoke(UriTemplate = "upload2attachment/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult Upload2Attachment(string filename, string fileId, string dbId, bool last, Stream stream);

        #endregion 附件上传以及临时文件上传统一接口

        #region 测试服务配置

        /// <summary>
        /// 测试服务配置
        /// </summary>
        /// <param name="configInfo">服务构件配置文本</param>
        /// <param name="dbId">数据中心id</param>
        /// <returns></returns>
        [WebGet(UriTemplate = "testcloudservice/?configInfo={configInfo}&dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileServiceResult TestCloudService(string configInfo, string dbId);

        #endregion 测试服务配置

        #region 清理云服务上客户端对象的缓存

        /// <summary>
        /// 清理云服务上客户端对象的缓存
        /// </summary>
        /// <returns></returns>
        [WebGet(UriTemplate = "clearCloudStorageCache/",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileServiceResult ClearCloudStorageCache();

        #endregion 清理云服务上客户端对象的缓存

        /// <summary>
        /// Reads a stored file one piece per call: startIndex is the offset to continue from and is
        /// a long, so offsets beyond the Int32 range fit, while nail is passed through as a plain
        /// string. Each call returns a single FileDownloadResult, so a client reading a large file
        /// makes repeated calls with a growing startIndex.
        /// </summary>
        [WebGet(UriTemplate = "getFileByPart/?fileId={fileId}&dbId={dbId}&startIndex={startIndex}&nail={nail}",
            BodyStyle = WebMessageBodyStyle.Wrapped,

            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileDownloadResult GetFileByPart(string fileId, string dbId, long startIndex, string nail);

        /// <summary>
        /// Has the same partial-read shape as GetFileByPart but no nail value, and startIndex is an
        /// int here, so offsets are limited to the Int32 range.
        /// </summary>
        [WebGet(UriTemplate = "GetSwfFileById/?fileId={fileId}&dbId={dbId}&startIndex={startIndex}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileDownloadResult GetSwfFileById(string fileId, string dbId, int startIndex);

        /// <summary>
        /// The preview counterpart of GetSwfFileById, with the same int startIndex and the same
        /// Int32 limit on offsets.
        /// </summary>
        [WebGet(UriTemplate = "GetPreviewFileById/?fileId={fileId}&dbId={dbId}&startIndex={startIndex}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,

            ResponseFormat = WebMessageFormat.Json)]
        FileDownloadResult GetPreviewFileById(string fileId, string dbId, int startIndex);

        /// <summary>
        /// Takes the same query values as Upload2 (fileName, fileId, dbId, last, fileserverId) plus
        /// the body Stream, but on its own route; the UploadAPIType enum lists UploadSwfFile as a
        /// separate API kind.
        /// </summary>
        [WebInvoke(UriTemplate = "UploadSwfFile/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}&fileserverId={fileserverId}",
                             BodyStyle = WebMessageBodyStyle.Wrapped,

                             RequestFormat = WebMessageFormat.Json,

                             ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult UploadSwfFile(string filename, string fileId, string dbId, bool last, Stream stream, string fileserverId);

        /// <summary>
        /// Has the same query values and body Stream as UploadSwfFile, on the UploadPreviewFile
        /// route; UploadAPIType gives it its own value, UploadPreviewFile.
        /// </summary>
        [WebInvoke(UriTemplate = "UploadPreviewFile/?fileName={fileName}&fileId={fileId}&dbId={dbId}&last={last}&fileserverId={fileserverId}",
                             BodyStyle = WebMessageBodyStyle.Wrapped,

                             RequestFormat = WebMessageFormat.Json,

                             ResponseFormat = WebMessageFormat.Json)]
        FileUploadResult UploadPreviewFile(string filename, string fileId, string dbId, bool last, Stream stream, string fileserverId);

        /// <summary>
        /// A GET that takes dbId, productversion and an int convertType as separate query values,
        /// whereas the proxy and IUpDownloadService versions of CheckFileService take a single
        /// FileServiceConArg.
        /// </summary>
        [WebGet(UriTemplate = "CheckFileService/?dbId={dbId}&productversion={productversion}&convertType={convertType}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        CheckFileServiceResult CheckFileService(string dbId, string productversion, int convertType);

        /// <summary>
        /// A POST whose query names both newFileId and oldFileId, with isSwfFile and last as bool
        /// flags. It returns FileUploadOnlyResult rather than FileUploadResult, the same type that
        /// the proxy's UploadOnly and CopyFile return.
        /// </summary>
        [WebInvoke(UriTemplate = "UploadOnly/?dbId={dbId}&newFileId={newFileId}&oldFileId={oldFileId}&filename={filename}&last={last}&isSwfFile={isSwfFile}",
                            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        FileUploadOnlyResult UploadOnly(string dbId, string newFileId, string oldFileId, string filename, bool last, bool isSwfFile, Stream stream);

        /// <summary>
        /// onlineFileDir is a directory path carried in the query string, so a client must
        /// URL-encode separators and spaces in it, or the template will not bind the value intact.
        /// </summary>
        [WebGet(UriTemplate = "OnlineFileMapping/?dbId={dbId}&onlineFileDir={onlineFileDir}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        FileServiceResult OnlineFileMapping(string dbId, string onlineFileDir);

        /// <summary>
        /// Takes only dbId, so whatever mapping it aborts is identified by the data center id
        /// alone, with no directory or job id.
        /// </summary>
        [WebGet(UriTemplate = "AbortOnlineFileMapping/?dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        FileServiceResult AbortOnlineFileMapping(string dbId);

        /// <summary>
        /// Keyed by the same single dbId as AbortOnlineFileMapping, but returns a
        /// QueryMapInfoResult instead of a FileServiceResult.
        /// </summary>
        [WebGet(UriTemplate = "QueryMappingProgress/?dbId={dbId}",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        QueryMapInfoResult QueryMappingProgress(string dbId);

        /// <summary>
        /// A GET by fileId and dbId that returns FileGenerateResult; the proxy's GenerateSwfFile
        /// returns FileServiceResult and the IUpDownloadService version returns FileDownloadResult,
        /// so each layer has its own result type.
        /// </summary>
        [WebGet(UriTemplate = "GenerateSwfFile/?fileId={fileId}&dbId={dbId}",
                            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        FileGenerateResult GenerateSwfFile(string fileId, string dbId);

        /// <summary>
        /// Has the same shape as GenerateSwfFile; the IUpDownloadService counterpart also takes an
        /// HttpRequest, which this route has no parameter for.
        /// </summary>
        [WebGet(UriTemplate = "GeneratePreviewFile/?fileId={fileId}&dbId={dbId}",
                            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        FileGenerateResult GeneratePreviewFile(string fileId, string dbId);
    }
}
