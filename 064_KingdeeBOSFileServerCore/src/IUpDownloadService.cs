using Kingdee.BOS.FileServer.Core.Object;

namespace Kingdee.BOS.FileServer.Core
{
    /// <summary>
    /// Server-side operations behind the web contracts. They take a TFileInfo built from the
    /// request parameters.
    /// </summary>
    public interface IUpDownloadService
    {

        /// <summary>
        /// 上传附件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        FileUploadResult UploadAttachment(TFileInfo file);

        /// <summary>
        /// Upload that skips the checks named in doNotCheck. Passing no names means nothing is
        /// skipped.
        /// </summary>
        FileUploadResult DoNotCheckUpload(TFileInfo file, params string[] doNotCheck);

        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        FileUploadResult Upload(TFileInfo file);

        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        FileUploadResult UploadImage(TFileInfo file);

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="tFile">文件信息</param>
        void Download(TFileInfo tFile);

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="tFile">文件信息</param>
        void DownloadAttachment(TFileInfo tFile);

        /// <summary>
        /// 获取文件数据
        /// </summary>
        /// <param name="tFile">文件信息</param>
        /// <returns></returns>
        byte[] GetFileData(TFileInfo tFile);

        /// <summary>
        /// 获取文件数据
        /// </summary>
        /// <param name="tFile">文件信息</param>
        /// <returns></returns>
        FileDownloadResult GetFileByPart(TFileInfo tFile);


        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="tFile">文件信息</param>
        /// <returns>文件流</returns>
        FileDownloadResult DownloadSaveLocal(TFileInfo tFile);
        /// <summary>
        /// Like DownloadSaveLocal, but for the swf preview of the file.
        /// </summary>
        FileDownloadResult DownloadSwfSaveLocal(TFileInfo tFile);
        /// <summary>
        /// Like DownloadSaveLocal, but for the generated preview file.
        /// </summary>
        FileDownloadResult DownloadPreviewFileSaveLocal(TFileInfo tFile);
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="tFile">要删除的文件信息</param>
        /// <returns>删除结果</returns>
        DeleteResult Delete(TFileInfo tFile);

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="tFile">要删除的文件信息</param>
        /// <returns>删除结果</returns>
        DeleteResult DeleteTransferRecord(TFileInfo tFile);
        /// <summary>
        /// Deletes by KDFile within the given Context, without a TFileInfo.
        /// </summary>
        DeleteResult DeleteOnly(Context ctx, KDFile kFile);
        /// <summary>
        /// Returns no result, so any output must be written by the implementation itself.
        /// </summary>
        void OnLinePreview(TFileInfo tFile);

        /// <summary>
        /// 图片预览
        /// </summary>
        /// <param name="tFile">文件信息</param>
        /// <returns>图片内容</returns>
        byte[] ImagePreview(TFileInfo tFile);

        /// <summary>
        /// 执行文件生成swf文件的操作
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        FileDownloadResult GenerateSwfFile(TFileInfo tFile, out KDFile kFile);

        /// <summary>
        /// Needs the current HttpRequest in addition to the file info. The KDFile out parameter is
        /// assigned on every return, including failures, as C# requires for out parameters.
        /// </summary>
        FileDownloadResult GeneratePreviewFile(System.Web.HttpRequest httpRequest, TFileInfo tFile, out KDFile kFile);

        /// <summary>
        /// 检测文件服务是否可用
        /// </summary>
        /// <returns></returns>
        CheckFileServiceResult CheckFileService(FileServiceConArg arg);

        /// <summary>
        /// Returns the URL of the file server that serves tFile.
        /// </summary>
        string GetFileServiceServerUrl(TFileInfo tFile);
    }
}
