using System;

namespace Kingdee.BOS.FileServer.Core.Object.Enum
{
    /// <summary>
    /// Numeric values may be stored or sent as integers, so existing values must not be renumbered.
    /// </summary>
    public enum DocumentType
    {
        Word = 0,
        Txt = 1,
        Excel = 2,
        PPT = 3,
        PDF = 4,
        Visio = 5,

        Png = 6,
        Gif = 7,
        /// <summary>
        /// Gpdf is its own value, separate from PDF.
        /// </summary>
        Gpdf = 8,
        Jpeg = 9,

        /// <summary>
        /// Jpg and Jpeg are separate values even though they are the same format.
        /// </summary>
        Jpg = 10,

        /// <summary>
        /// Unknown must stay last; add new types before it only with care, because its number would
        /// change.
        /// </summary>
        Unknown = 11,

        IOSPP = 12
    }

    /// <summary>
    /// Identifies which upload API produced a file. The values may be persisted, so keep existing
    /// numbers fixed.
    /// </summary>
    public enum UploadAPIType
    {

        /// <summary>
        /// API  Upload2Attachment2
        /// </summary>
        Upload2Attachment2 = 0,

        /// <summary>
        /// API  Upload2
        /// </summary>
        Upload2 = 1,

        /// <summary>
        /// API  UploadImage2
        /// </summary>
        UploadImage2 = 2,

        /// <summary>
        /// Corresponds to the UploadSwfFile endpoint.
        /// </summary>
        UploadSwfFile = 3,

        /// <summary>
        /// Corresponds to the UploadPreviewFile endpoint.
        /// </summary>
        UploadPreviewFile = 4,

        /// <summary>
        /// 合代转换API UploadOnly
        /// </summary>
        UploadOnly = 5,
        UploadToIIS = 6
    }
}
