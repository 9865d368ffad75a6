/*
 * Holds what a file preview needs: the preview type, the data Id, an optional file name and extra
 * data. It also carries a BeforePreview callback and the BeforePreviewArgs, whose Cancel flag and
 * CanceledMessage let a handler stop the preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace Kingdee.BOS.Core.FileServer
{
    public struct FilePreviewInfo
    {
        /// <summary>
        /// 预览类型
        /// </summary>
        public FilePreviewType Type { get; private set; }

        /// <summary>
        /// 文件数据 ID
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 其他自定义数据
        /// </summary>
        public Dictionary<string, object> OtherInfo { get; private set; }

        /// <summary>
        /// 预览前触发事件。
        /// </summary>
        public Action<BeforePreviewArgs> BeforePreview;

        public BeforePreviewArgs BeforePreviewArgs { get; set; }

        /// <summary>
        /// Chaining to this() zeroes every member first, so OtherInfo, BeforePreview and
        /// BeforePreviewArgs start null.
        /// </summary>
        public FilePreviewInfo(FilePreviewType type, string id, string fileName = null, Dictionary<string, object> otherInfo = null)
            : this()
        {
            this.Type = type;
            this.Id = id;
            this.FileName = fileName;

            if (otherInfo !=null)
            {
                // A null otherInfo leaves OtherInfo null. Otherwise the entries are copied into a
                // new dictionary whose keys ignore case, so "Size" and "size" reach the same
                // entry, and a source holding both throws ArgumentException.
                this.OtherInfo = new Dictionary<string, object>(otherInfo, StringComparer.OrdinalIgnoreCase);
            }
        }
    }

    public class BeforePreviewArgs
    {
        /// <summary>
        /// 取消预览
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 取消预览的提示消息
        /// </summary>
        public string CanceledMessage { get; set; }
    }
}
