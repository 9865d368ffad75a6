/*
 * Maps a file extension to a DocumentType, then uses that type to decide whether a preview or a
 * thumbnail is produced and which extension the preview file gets. GetDocumentType is the base the
 * other methods build on: GetPreviewFileExtension calls it directly, and the two NeedConvert
 * checks take the type it returns. The preview decision also reads two switches from
 * KDConfiguration.Current and the caller's context, so the same type can give different answers
 * per deployment or tenant.
 */
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.FileServer.Core.Utils
{
    /// <summary>
    /// 文件类型辅助类
    /// </summary>
    public static class DocumentTypeHelper
    {
        /// <summary>
        /// 获取文件类型
        /// </summary>
        /// <param name="suffix">文件后缀名</param>
        /// <remarks>
        /// 重要：这里支持的文件类型是有范围的，要注意文件转换的支持范围。不支持的文件类型都标记为DocumentType.Unknown，这个有利于统一处理
        /// </remarks>
        /// <returns></returns>
        public static DocumentType GetDocumentType(string suffix)
        {
            // The suffix is expected with its leading dot and is matched case-insensitively, so
            // ".DOCX" gives Word while "docx" falls to Unknown; a null suffix throws on
            // ToLowerInvariant.
            switch (suffix.ToLowerInvariant())
            {
                case ".doc":
                case ".docx":
                case ".docm":
                case ".dot":
                case ".dotm":
                case ".dotx":
                case ".xml":
                case ".wps":
                case ".rtf":
                    return DocumentType.Word;
                case ".txt":
                    return DocumentType.Txt;
                case ".xls":
                case ".xlsx":
                case ".xlsm":
                case ".xlsb":
                case ".xltx":
                case ".xltm":
                case ".xlt":
                case ".xlam":
                case ".xla":
                case ".xlw":
                case ".xlr":
                case ".et":
                    return DocumentType.Excel;
                case ".ppt":
                case ".pptx":
                case ".pps":
                case ".potx":
                case ".pot":
                case ".potm":
                case ".dps":
                    return DocumentType.PPT;
                case ".pdf":
                    return DocumentType.PDF;
                case ".vsd":
                    return DocumentType.Visio;
                case ".gif":
                    return DocumentType.Gif;
                case ".gpdf":
                    return DocumentType.Gpdf;
                case ".jpeg":
                    return DocumentType.Jpeg;
                case ".png":
                    return DocumentType.Png;
                case ".jpg":
                    return DocumentType.Jpg;
                // Every extension not listed, including an empty string, becomes Unknown, which
                // GetPreviewFileExtension rejects and NeedConvertToNail answers with false.
                default:
                    return DocumentType.Unknown;
            }
        }

        /// <summary>
        /// 是否需要生成预览文件
        /// </summary>
        /// <param name="documentType"></param>
        /// <returns></returns>
        [Obsolete("请使用 DocumentTypeHelper.NeedConvertToPreviewFile(Context ctx, DocumentType documentType) 方法。")]
        public static bool NeedConvertToPreviewFile(DocumentType documentType)
        {
            // Passing a null context skips the tenant branch, so the answer depends only on the
            // type and the two configuration switches.
            return DocumentTypeHelper.NeedConvertToPreviewFile(null, documentType);
        }

        /// <summary>
        /// 是否需要生成预览文件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="documentType"></param>
        /// <returns></returns>
        public static bool NeedConvertToPreviewFile(Context ctx, DocumentType documentType)
        {
            // Checked first: with file conversion switched off, Excel never gets a preview, even
            // when office conversion is on.
            if (!KDConfiguration.Current.IsFileConvert && documentType == DocumentType.Excel)
            {
                return false;
            }
            // A context with a non-blank TenantId limits previews to PDF and Txt; for example Word
            // under a tenant gives false whatever IsOfficeFileConvert says.
            if (ctx != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctx.TenantId))
            {
                return documentType == DocumentType.PDF || documentType == DocumentType.Txt;
            }
            // Without a tenant, PDF gets a preview independent of the office conversion switch.
            if (documentType == DocumentType.PDF)
            {
                return true;
            }
            // Word, Excel, PPT, Visio and Txt need the office switch; images, Gpdf and Unknown
            // give false here.
            return KDConfiguration.Current.IsOfficeFileConvert 
                && ( documentType == DocumentType.Excel
                    || documentType == DocumentType.Word
                    || documentType == DocumentType.PPT
                    || documentType == DocumentType.Visio
                    || documentType == DocumentType.Txt);
        }

        /// <summary>
        /// 是否需要生成缩略图
        /// </summary>
        /// <param name="documentType"></param>
        /// <returns></returns>
        public static bool NeedConvertToNail(DocumentType documentType)
        {
            // Only Gif, Png, Jpeg and Jpg get a thumbnail; every other type, PDF included, gives
            // false.
            return documentType == DocumentType.Gif || documentType == DocumentType.Png || documentType == DocumentType.Jpeg || documentType == DocumentType.Jpg;
        }

        /// <summary>
        /// 获取预览文件的文件后缀名 
        /// </summary>
        /// <param name="sourceFileExtension">源文件后缀名</param>
        /// <returns>目标后缀名</returns>
        public static string GetPreviewFileExtension(string sourceFileExtension)
        {
            DocumentType documentType = DocumentTypeHelper.GetDocumentType(sourceFileExtension);
            // Word, Excel, PPT, Visio and PDF sources all get the .pdf extension, while text keeps
            // its source extension exactly as passed in, so ".TXT" stays ".TXT".
            switch (documentType)
            {
                case DocumentType.Word:
                case DocumentType.Excel:
                case DocumentType.PPT:
                case DocumentType.Visio:
                case DocumentType.PDF:
                    return ".pdf";
                case DocumentType.Txt:
                    return sourceFileExtension;
                default:
                    // Images, Gpdf, Unknown and any other type end here with a KDException naming
                    // the extension.
                    throw new KDException("GetPreviewFileExtension", string.Format(ResManager.LoadKDString("后缀名为“{0}”的格式没有与之对应的预览文件格式。", "00215288030032860", SubSystemType.BOS), sourceFileExtension));
            }
        }
    }
}
