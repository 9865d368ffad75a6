/*
 * Electronic signature data for printing. ESignatureParam names the form and bill and says whether
 * physical paths are wanted; ESignatureInfo and ESignatureResult carry the text and image
 * locations. The result can also carry a list of IGetImageByte sources, each producing image bytes
 * on demand: an Image encoded in its raw format, a byte array returned as is, a file read from
 * disk, or data downloaded from a URL. Each source returns null when it has nothing to give, and
 * the file and URL sources log and swallow their errors, so callers must treat null as an absent
 * image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 电子签章条件信息
    /// </summary>
    [Serializable]
    public class ESignatureInfo
    {
        /// <summary>
        /// 电子签章提示文本:\n分隔 换行
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        ///指定格式的图片地址
        /// 格式1：http图片路径|附件Id
        /// 格式2：http图片路径|附件标识
        /// 格式3：物理路径
        /// </summary>
        public string[] ImageUrls { get; set; }
    }
    /// <summary>
    /// 电子签章条件参数
    /// </summary>
    [Serializable]
    public class ESignatureParam
    {
        /// <summary>
        /// 显示表单Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public string BillId { get; set; }

        /// <summary>
        /// 是否返回物理路径
        /// false: 返回http图片路径
        /// true: 返回物理路径
        /// </summary>
        public bool RetPhysicalPath { get; set; }

    }
    /// <summary>
    /// 电子签章返回值
    /// </summary>
    [Serializable]
    public class ESignatureResult
    {
        /// <summary>
        /// 显示电子签章提示文本描述)
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 根据传入的ImageUrls位置顺序进行设置
        /// 1.返回http图片路径 格式：http图片路径|附件Id
        /// 2.返回物理路径 格式：物理路径
        /// </summary>
        public string[] Result { get; set; }

        /// <summary>
        /// 签章图片字节来源列表
        /// </summary>
        [NonSerialized]
        private List<IGetImageByte> imageByteList;
        /// <summary>
        /// The byte sources are excluded from JSON, XML and binary serialization alike, so a
        /// serialized and restored result has a null ImageByteList.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public List<IGetImageByte> ImageByteList
        {
            get { return imageByteList; }
            set { imageByteList = value; }
        }
    }
    /// <summary>
    /// 打印Image型的项
    /// </summary>

    public class ImageItem : IGetImageByte
    {
        private readonly Image Img;

        public ImageItem(Image image)
        {
            this.Img = image;
        }

        public byte[] GetImageByte()
        {
            // A null Image gives null rather than an empty array.
            if (Img == null)
            {
                return null;
            }
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                // Saving with the image's RawFormat keeps the encoding the image was loaded with.
                Img.Save(stream,this.Img.RawFormat);

                byte[] bytes = new byte[stream.Length];
                // After Save the stream position is at the end, so it is rewound before the whole
                // length is copied into the array.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                stream.Read(bytes, 0, Convert.ToInt32(stream.Length));
                return bytes;
            }
        }
    }

    /// <summary>
    /// 打印byte型的项
    /// </summary>
    public class ByteItem : IGetImageByte
    {
        private readonly byte[] ImageBytes;

        public ByteItem(byte[] bytes)
        {
            this.ImageBytes = bytes;
        }

        public byte[] GetImageByte()
        {
            // Returns the same array that was passed to the constructor, so a caller that changes
            // it affects every later call.
            return ImageBytes;
        }
    }

    /// <summary>
    /// 打印物理路径的项
    /// </summary>
    public class PhysicalPathItem : IGetImageByte
    {
        private readonly string FilePath;

        public PhysicalPathItem(string filepath)
        {
            this.FilePath = filepath;
        }

        public byte[] GetImageByte()
        {
            // Null, empty or whitespace paths return null without touching the file system.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilePath))
            {
                return null;
            }
            try
            {
                // A file that does not exist yields null. Read errors such as denied access are
                // caught below, logged with the path and also turned into null.
                if (File.Exists(FilePath))
                {
                    byte[] bytes = File.ReadAllBytes(FilePath);
                    return bytes;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("NotePrint.PhysicalPathItem", $"filePath:{FilePath},{ex.Message}", ex);
                return null;
            }
        }

    }

    /// <summary>
    /// 打印url路径的项
    /// </summary>
    public class UrlPathItem : IGetImageByte

    {
        private readonly string Url;

        public UrlPathItem(string url)
        {
            this.Url = url;
        }

        public byte[] GetImageByte()
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Url))
            {
                return null;
            }

            try
            {
                // A new WebClient is created and disposed on each call, and the whole download is
                // held in memory.
                using (WebClient wc = new WebClient())
                {
                    byte[] downBytes = wc.DownloadData(Url);

                    return downBytes;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an unreachable host or an HTTP error status, is logged
                // with the URL and falls through to return null.
                Logger.Error("NotePrint.UrlPathItem", $"url:{Url},{ex.Message}", ex);
            }

            return null;

        }
    }
}
