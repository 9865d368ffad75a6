// Kingdee.BOS.Web (own logic): uploads a file sent from the mobile client to the file server in pieces of
// the given size, through the platform's up/download service; answers the server file id ("" on failure).
using System;
using System.IO;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;

namespace Kingdee.BOS.Web.FileServer
{
    public class FileServerService
    {
        public string UploadMobileAttachment(Context ctx, string fileName, byte[] datas, int blockSize)
        {
            IUpDownloadService service = FileServiceContainer.GetUpDownloadService();
            string fileId = null;
            int offset = 0;
            do
            {
                int length = Math.Min(blockSize, datas.Length - offset);
                using (MemoryStream stream = new MemoryStream(datas, offset, length))
                {
                    TFileInfo file = new TFileInfo
                    {
                        CTX = ctx,
                        FileName = fileName,
                        FileId = fileId,
                        Stream = stream,
                        Last = offset + length >= datas.Length
                    };
                    FileUploadResult result = service.UploadAttachment(file);
                    if (result == null || !result.Success)
                    {
                        return string.Empty;
                    }
                    fileId = result.FileId;
                }
                offset += length;
            }
            while (offset < datas.Length);
            return fileId ?? string.Empty;
        }
    }
}
