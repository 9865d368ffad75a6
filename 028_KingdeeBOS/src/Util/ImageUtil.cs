using System;
using System.IO;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 图片工具
    /// </summary>
    public static class ImageUtil
    {
        /// <summary>
        /// 图片文件内容的Base64文本；文件不存在时为空串
        /// </summary>
        public static string ImageFileToBase64(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(File.ReadAllBytes(filePath));
        }
    }
}
