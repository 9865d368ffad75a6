/*
 * Arguments for an upload event: the control key, the uploaded file entities and an optional total
 * attachment count.
 */
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    public class MobileUploadEventArgs
    {
        public string Key { get; private set; }

        public List<FiledUploadEntity> FileNameArray { get; private set; }

        public int FileCount { get; private set; }

        /// <summary>
        /// This overload leaves FileCount at 0, so a handler can't tell "no count given" from zero
        /// attachments.
        /// </summary>
        public MobileUploadEventArgs(string key, List<FiledUploadEntity> fileNameArray) {
            this.Key = key;
            this.FileNameArray = fileNameArray;
        }

        /// <summary>
        /// 操作文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fileNameArray"></param>
        /// <param name="fileCount">附件总数量</param>
        public MobileUploadEventArgs(string key, List<FiledUploadEntity> fileNameArray,int fileCount)
        {
            // Sets the same key and file list as the shorter overload, plus the total count.
            this.Key = key;
            this.FileNameArray = fileNameArray;
            this.FileCount = fileCount;
        }
    }
}
