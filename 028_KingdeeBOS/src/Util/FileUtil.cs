/*
 * Provides stream and file helpers, chiefly a check that a file's leading bytes match a table of
 * known headers keyed by extension. CommonFileHeaders holds each expected header as an uppercase
 * hex string. CheckIsSameFileContentAndExtName reads the first two bytes of a stream, and
 * GetFileBytesExtension scans a byte array. Both turn bytes into hex through BytesToHexString
 * before comparing. The Try helpers wrap System.IO.File calls, log failures and return a bool
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 文件帮助类
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// Lookups ignore the case of the extension. Several extensions share one value: .doc,
        /// .xls, .ppt and .wps share one, .docx, .xlsx, .pptx and .zip share another, and .jpg
        /// shares with .jpeg. A match therefore confirms the group, not the exact type.
        /// </summary>
        private static readonly Dictionary<string, string> CommonFileHeaders =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                    {".pdf", "255044462D312E"},
                    {".doc", "D0CF11E0"},
                    {".docx", "504B0304"},
                    {".xls", "D0CF11E0"},
                    {".xlsx", "504B0304"},
                    {".ppt", "D0CF11E0"},
                    {".pptx", "504B0304"},
                    {".wps", "D0CF11E0"},
                    {".rtf", "7B5C727466"},
                    {".jpg", "FFD8FF"},
                    {".jpeg", "FFD8FF"},
                    {".png", "89504E47"},
                    {".bmp", "424D"},
                    {".gif", "47494638"},
                    {".rar", "52617221"},
                    {".zip", "504B0304"},
                    {".7z", "377ABCAF271C"},
                    {".dwg", "41433130"}
            };

        /// <summary>
        /// 风险文件列表
        /// </summary>
        private static readonly List<string> RiskFileHeaders = new List<string>
        {
            "4D5A"
        };


        /// <summary>
        /// 将流转换成MemoryStream
        /// 流转换成MemoryStream后，流将会里对象释放，因为第三方SDK不支持流是只读的，所以需要进行转换
        /// </summary>
        /// <param name="stream">待转换的流</param>
        /// <returns>可写流</returns>
        public static MemoryStream ConvertMemoryStream(Stream stream)
        {
            var res = new MemoryStream();
            // Copies from the source's current position to its end and then disposes the source,
            // so the caller must switch to the returned stream.
            stream.CopyTo(res);
            stream.Dispose();
            res.Seek(0, SeekOrigin.Begin);//把创建好的流指针切换到开始，默认是末尾
            return res;
        }

        /// <summary>
        /// 判断文件的内容与扩展名是否一致
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static bool CheckIsSameFileContentAndExtName(string fileName, Stream stream)
        {
            // Position is read outside the try, so the stream must be seekable; the finally block
            // restores it, leaving the caller's read position unchanged.
            var originalPosition = stream.Position;
            try
            {
                stream.Seek(0, SeekOrigin.Begin);
                // 文件的扩展名
                var extension = Path.GetExtension(fileName);
                // A name with no extension passes, and so does any extension missing from the
                // table other than .txt.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(extension))
                {
                    return true;
                }

                var isTxt = extension.Equals(".txt", StringComparison.OrdinalIgnoreCase);
                if (!CommonFileHeaders.ContainsKey(extension) && !isTxt)
                {
                    return true;
                }

                // 实际文件的文件头
                var buffer = new byte[2];
                // Only the first two bytes are compared, and a stream shorter than two bytes
                // passes.
                var i = stream.Read(buffer, 0, buffer.Length);
                if (i != 2)
                {
                    return true;
                }

                var headerHexStr = BytesToHexString(buffer);

                if (isTxt)
                {
                    // A .txt file is judged the other way round: it fails only when its two bytes
                    // form the start of an entry in RiskFileHeaders.
                    return RiskFileHeaders.All(riskFileHeader => !riskFileHeader.StartsWith(headerHexStr));
                }

                // StartsWith compares only the first four hex digits of the expected value, so an
                // eight-digit entry accepts any content whose first two bytes match its start.
                var isSameFileContentAndExtName =
                    CommonFileHeaders[extension].StartsWith(headerHexStr, StringComparison.OrdinalIgnoreCase);
                if (!isSameFileContentAndExtName)
                {
                    Kingdee.BOS.Log.Logger.Error("BOS",
                        $"文件“{fileName}”的实际文件头“{headerHexStr}”与理论文件头“{CommonFileHeaders[extension]}”不匹配。", null);
                }

                return isSameFileContentAndExtName;
            }
            catch (Exception ex)
            {
                // Any failure during the check is logged and counted as a match, so an error does
                // not reject the file.
                Kingdee.BOS.Log.Logger.Error("BOS", $"判断文件名“{fileName}”与内容是否一致时发生未知异常。", ex);
                return true;
            }
            finally
            {
                stream.Seek(originalPosition, SeekOrigin.Begin);
            }
        }
        /// <summary>
        /// 字节数组转为十六进制字符串
        /// </summary>
        /// <param name="bytes">字节数组</param>
        /// <returns></returns>
        private static string BytesToHexString(byte[] bytes)
        {
            // Each byte becomes two uppercase hex digits, so { 0x0A, 0xFF } gives "0AFF". The
            // table uses the same uppercase form, which the case-sensitive == in
            // GetFileBytesExtension relies on.
            return bytes == null || bytes.Length <= 0
                 ? string.Empty
                 : bytes.Aggregate(string.Empty, (current, item) => current + item.ToString("X2"));
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filePath"></param>
        public static void DeleteFile(string filePath)
        {
            try
            {
                // A missing file is left alone without error.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    // This path runs on UnauthorizedAccessException, for example for a read-only
                    // file: attributes are reset and the delete is retried. If resetting fails,
                    // the method returns quietly. An exception from the second Delete, or any
                    // other exception type, propagates.
                    File.SetAttributes(filePath, FileAttributes.Normal);
                }
                catch (Exception)
                {
                    return;
                }
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// 根据文件内容判断文件的后缀名
        /// </summary>
        /// <param name="fileBytes"></param>
        /// <param name="defaultExtension"></param>
        /// <returns></returns>
        public static string GetFileBytesExtension(byte[] fileBytes, string defaultExtension = "")
        {
            // Entries are tried in dictionary enumeration order and the first whose full header
            // matches wins, so only one extension of a shared group can be returned.
            foreach (KeyValuePair<string, string> commonFileHeader in CommonFileHeaders)
            {
                // Header length in bytes is half the hex length, so "FFD8FF" needs 3 bytes; arrays
                // shorter than an entry's header skip that entry.
                var length = commonFileHeader.Value.Length / 2;
                if (fileBytes.Length >= length)
                {
                    var headerHexStr = BytesToHexString(fileBytes.Take(length).ToArray());
                    if (headerHexStr == commonFileHeader.Value)
                    {
                        return commonFileHeader.Key;
                    }
                }
            }

            // With no match, including an empty array, the result is defaultExtension, which is
            // empty unless given.
            return defaultExtension;
        }

        /// <summary>
        /// 尝试删除文件，不抛异常，若出现异常则记录日志并返回false
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool TryDelete(string filePath)
        {
            try
            {
                // File.Delete does not throw for a missing file in an existing directory, so such
                // a path also returns true.
                System.IO.File.Delete(filePath);
                return true;
            }
            catch (Exception ex)
            {
                Kingdee.BOS.Log.Logger.Error("BOS", filePath, ex);
                return false;
            }
        }

        /// <summary>
        /// 尝试移动文件，不抛异常，若出现异常则记录日志并尝试拷贝
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        /// <returns></returns>
        public static bool TryMove(string sourceFileName, string destFileName)
        {
            try
            {
                // A missing source returns false without logging.
                if (File.Exists(sourceFileName))
                {
                    File.Move(sourceFileName, destFileName);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Kingdee.BOS.Log.Logger.Error("BOS", sourceFileName, ex);
                // After a failed move the file is copied instead, so true can leave the source in
                // place. File.Copy does not overwrite, so when the destination already exists both
                // steps fail and the result is false.
                return TryCopy(sourceFileName, destFileName);
            }
        }

        /// <summary>
        /// 尝试拷贝文件，不抛异常，若出现异常则记录日志并返回false
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        /// <returns></returns>
        public static bool TryCopy(string sourceFileName, string destFileName)
        {
            try
            {
                if (File.Exists(sourceFileName))
                {
                    File.Copy(sourceFileName, destFileName);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Kingdee.BOS.Log.Logger.Error("BOS", sourceFileName, ex);
                return false;
            }
        }
    }
}
