/*
 * Holds a thumbnail's id, content bytes, location and creation time together with the source
 * image's width and height.
 */
using System;

namespace Kingdee.BOS.FileServer.Core.Object
{
    public class NailFileInfo
    {
        public NailFileInfo()
        {
            // Every new instance starts with a 100*100 size argument, so a size is set even when
            // callers never assign one.
            ThumbnailSizeArg = "100*100";
        }

        /// <summary>
        /// 缩略图文件ID
        /// </summary>
        public string ThumbnailId { get; set; }

        public byte[] ThumbnailContent { get; set; }

        /// <summary>
        /// 缩略图位置
        /// </summary>
        public string ThumbnailLocation { get; set; }

        /// <summary>
        /// 原图宽度
        /// </summary>
        public int MasterWidth { get; set; }

        /// <summary>
        /// 原图高度
        /// </summary>
        public int MasterHeight { get; set; }

        /// <summary>
        /// 获取或设置缩略图的尺寸参数：160*160，160*-1，-1*160，160*HALF
        /// </summary>
        public string ThumbnailSizeArg { get; set; }

        public DateTime CreateTime { get; set; }
    }
}
