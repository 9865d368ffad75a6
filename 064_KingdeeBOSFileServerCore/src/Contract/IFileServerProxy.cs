/*
 * Declares the operations one file-server backend offers: uploading, copying and deleting stored
 * files, generating SWF and preview forms, reading files whole or by part, and checking the
 * service. Init takes a Context and SetFileServiceById picks a service by id; most other calls
 * take a TFileInfo request together with a KDFile.
 */
using Kingdee.BOS.FileServer.Core.Object;

namespace Kingdee.BOS.FileServer.Core.Contract
{
    public interface IFileServerProxy
    {
        void Init(Context ctx);

        FileUploadResult Upload(TFileInfo file);

        FileUploadOnlyResult UploadOnly(TFileInfo tFile);

        byte[] ImagePreview(TFileInfo tFile, KDFile file);

        void OnLinePreview(TFileInfo tFile, KDFile file);

        /// <summary>
        /// kFile is passed by ref, so an implementation can hand the caller back a different KDFile
        /// instance, not only change the one it was given.
        /// </summary>
        FileServiceResult GenerateSwfFile(TFileInfo tFile, ref KDFile kFile);
        FileServiceResult GeneratePreviewFile(TFileInfo tFile, ref KDFile kFile);

        DeleteResult Delete(TFileInfo tFile, KDFile kFile);

        DeleteResult DeleteTransferRecord(TFileInfo tFile, KDFile kFile);
        DeleteResult DeleteOnly(Context ctx, KDFile kFile);

        byte[] GetFileData(TFileInfo tFile, KDFile file);

        FileDownloadResult GetFileByPart(TFileInfo tFile, KDFile kFile);
        FileDownloadResult GetSwfFileByPart(TFileInfo tFile, KDFile kFile);
        FileDownloadResult GetPreviewFileByPart(TFileInfo tFile, KDFile kFile);
        FileUploadOnlyResult CopyFile(TFileInfo tFile, KDFile kFile);

        CheckFileServiceResult CheckFileService(FileServiceConArg arg);

        void SetFileServiceById(int fileServiceId);
    }
}
