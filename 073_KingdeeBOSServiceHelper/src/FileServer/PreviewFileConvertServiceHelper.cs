/*
 * Converts an Office file already held on the file server into a preview file by forwarding the
 * context, file and download URL to the preview-conversion service from ServiceFactory, then
 * closes that service.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.FileServer;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;

namespace Kingdee.BOS.ServiceHelper.FileServer
{

    public static class PreviewFileConvertServiceHelper
    {




        /// <summary>
        /// 将附件库中的Office
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="kFile">存放在文件服务器上的文件，非本地文件</param>
        /// <returns></returns>
        public static PreviewFileConvertResult ConvertOfficeToPreviewFile(Context ctx, KDFile kFile, string downloadUrl)
        {
            var service = ServiceFactory.GetPreviewFileConvertService(ctx);
            try
            {
                return service.ConvertOfficeToPreviewFile(ctx, kFile, downloadUrl);
            }
            finally
            {
                // Runs whether the conversion returns or throws, so the service is released on
                // both paths.
                ServiceFactory.CloseService(service);
            }
        }

    }
}
