/*
 * Checks an uploaded file before it is accepted and returns a localized error message, or null
 * when it passes. ValidateFile classifies the file through DocumentTypeHelper.GetDocumentType and
 * hands Png, Jpeg and Jpg files to ValidateImage, which compares the image's DPI against the
 * configured Common.UploadPictureMaxDpi.
 */
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace Kingdee.BOS.FileServer.Core.Utils
{
    public static class FileValidateUtil
    {
        /// <summary>
        /// 校验文件，并返回错误
        /// </summary>
        /// <param name="kdFile"></param>
        /// <returns>如果校验通过，则返回null，如果校验失败，则返回错误信息</returns>
        public static string ValidateFile(KDFile kdFile)
        {
            // A missing file object or suffix is treated as valid rather than as an error.
            if (kdFile == null || kdFile.suffix == null)
            {
                return null;
            }
            DocumentType documentType = DocumentTypeHelper.GetDocumentType(kdFile.suffix);
            switch (documentType)
            {
                case DocumentType.Png:
                case DocumentType.Jpeg:
                case DocumentType.Jpg:
                    // Only these three types reach the image check; Gif returns null below like
                    // the document types.
                    return FileValidateUtil.ValidateImage(kdFile.Location);
                case DocumentType.Gif:
                case DocumentType.PDF:
                case DocumentType.Excel:
                case DocumentType.Word:
                case DocumentType.Visio:
                case DocumentType.Txt:
                case DocumentType.PPT:
                case DocumentType.Gpdf:
                case DocumentType.IOSPP:
                case DocumentType.Unknown:
                default:
                    return null;
            }
        }

        /** 
         * 检验图片文件
         * 
         * <property name="UploadPictureMaxDpi" value="200" />	若设为0、-1，则不要校验
         * 
         **/
        private static string ValidateImage(string filePath)
        {
            string result = null;
            // A path that does not exist passes; the check only rejects images it can open and
            // measure.
            if (!File.Exists(filePath))
            {
                return result;
            }
            long UploadPictureMaxDpi = Common.UploadPictureMaxDpi;
            // Zero or a negative limit turns the DPI check off.
            if (UploadPictureMaxDpi <= 0)
            {
                return result;
            }
            StringBuilder builder = new StringBuilder();
            try
            {
                Image image = Image.FromFile(filePath);
                try
                {
                    float horizontalResolution = image.HorizontalResolution;
                    // Both axes are checked independently and each excess adds its own message;
                    // with a limit of 200, an image at 300 by 72 DPI yields only the horizontal
                    // message.
                    if (horizontalResolution > UploadPictureMaxDpi)
                    {
                        builder.AppendFormat(ResManager.LoadKDString("图片水平分辨率({0})超出指定值({1});", "00215288000005140", SubSystemType.BOS), horizontalResolution, UploadPictureMaxDpi);
                    }
                    float verticalResolution = image.VerticalResolution;
                    if (verticalResolution > UploadPictureMaxDpi)
                    {
                        builder.AppendFormat(ResManager.LoadKDString("图片垂直分辨率({0})超出指定值({1});", "00215288000005141", SubSystemType.BOS), verticalResolution, UploadPictureMaxDpi);
                    }
                }
                finally
                {
                    if (image != null)
                    {
                        ((IDisposable)image).Dispose();
                    }
                }
                // An empty builder means neither axis exceeded the limit.
                if (builder.Length <= 0)
                {
                    return result;
                }
                return string.Format(ResManager.LoadKDString("文件校验,图片上传失败:\r\n{0}\r\n请尝试重新另存为图片进行图片上传", "00215288000005142", SubSystemType.BOS), builder);
            }
            catch (Exception exception)
            {
                // An image that fails to load or read is logged and then passes, since result is
                // still null.
                Logger.Error("FileValidateUtil.ValidateImage", exception.Message, exception);
            }
            return result;
        }
    }
}
