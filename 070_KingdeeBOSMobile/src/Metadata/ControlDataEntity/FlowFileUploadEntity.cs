/*
 * Extends the file-upload entity with attachment bytes, storage, naming and size fields; it only
 * holds data, with no logic of its own.
 */
using Kingdee.BOS;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    public class FlowFileUploadEntity : FiledUploadEntity
    {
        /// <summary>
        /// Attachment
        /// </summary>
        public byte[] Attachment { get; set; }
        public string ThumbnailId { get; set; }
        /// <summary>
        /// Storage kind is a plain int, and this class sets no range on it.
        /// </summary>
        public int FileStorage { get; set; }
        public string FlowFileId { get; set; }
        public string ExtName { get; set; }
        public string AttachmentName { get; set; }
        public decimal AttachmentSize { get; set; }
        public string FileFullPath { get; set; }
    }
}
