/*
 * Stores and removes signature images on the server's disk and reports the outcome as an
 * ESignatureUpdateResult, except for the two path-based methods at the end, which can throw.
 * Incoming bytes are first decoded as an image, which rejects data that is not an image. They are
 * then saved either under the web application through Server.MapPath or under the application base
 * directory through GetTempFileRelativePath and MapTempFilePath, and the folder is created when
 * missing. When no path is given, a new GUID-named .png under the temp-file folder is used. The
 * temp-file save returns a relative path that DeleteTempFileImage later accepts, and that delete
 * refuses targets that do not map inside the temp-file folder.
 */
using System;
using System.IO;
using System.Web;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 电子签收工具类
    /// </summary>
    public static class ESignatureUtil
    {

        /// <summary>
        /// 保存图像
        /// </summary>
        public static ESignatureUpdateResult SaveImage(long userId, byte[] imageBytes, string imagePath = null)
        {
            try
            {
                // Missing or empty bytes count as success with no ImagePath, so a true Success
                // does not mean a file was written.
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    return new ESignatureUpdateResult()
                    {
                        Success = true
                    };
                }
                // Image.FromStream throws for bytes that are not a readable image. The catch turns
                // that into Success false with the exception message, and nothing is written.
                using (MemoryStream stream = new MemoryStream(imageBytes))
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                {
                    if (string.IsNullOrEmpty(imagePath))
                    {
                        imagePath = CreateImagePathByUserId(userId);
                    }
                    // Server.MapPath needs a current HTTP request. Outside one,
                    // HttpContext.Current is null and the resulting exception becomes a failed
                    // result.
                    string physicalPath = HttpContext.Current.Server.MapPath(imagePath);
                    // The folder is everything before the last backslash of the mapped path. With
                    // no backslash, Substring throws and the catch reports failure.
                    string physicalDirectory = physicalPath.Substring(0, physicalPath.LastIndexOf("\\"));
                    if (!Directory.Exists(physicalDirectory))
                    {
                        Directory.CreateDirectory(physicalDirectory);
                    }
                    image.Save(physicalPath);
                    // Returns the path as given or generated, not the physical path.
                    return new ESignatureUpdateResult()
                    {
                        Success = true,
                        ImagePath = imagePath
                    };
                }
            }
            catch (Exception ex)
            {
                return new ESignatureUpdateResult()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }

        public static ESignatureUpdateResult SaveImageToTempFilePath(long userId, byte[] imageBytes, string imagePath)
        {
            try
            {
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    return new ESignatureUpdateResult()
                    {
                        Success = true
                    };
                }
                using (MemoryStream stream = new MemoryStream(imageBytes))
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                {
                    if (string.IsNullOrEmpty(imagePath))
                    {
                        imagePath = CreateImagePathByUserId(userId);
                    }
                    // Forces the path under the temp-file folder before mapping, so "/x.png"
                    // becomes the temp folder, "/" and "x.png".
                    string relativePath = GetTempFileRelativePath(imagePath);
                    string physicalPath = MapTempFilePath(relativePath);
                    // A whitespace-only imagePath gets past the check above but maps to empty
                    // here, so success is reported without saving anything.
                    if (string.IsNullOrWhiteSpace(physicalPath))
                    {
                        return new ESignatureUpdateResult()
                        {
                            Success = true
                        };
                    }
                    string physicalDirectory = physicalPath.Substring(0, physicalPath.LastIndexOf("\\"));
                    if (!Directory.Exists(physicalDirectory))
                    {
                        Directory.CreateDirectory(physicalDirectory);
                    }
                    image.Save(physicalPath);
                    // Returns the relative temp path, which is the form DeleteTempFileImage and
                    // MapTempFilePath take.
                    return new ESignatureUpdateResult()
                    {
                        Success = true,
                        ImagePath = relativePath
                    };
                }
            }
            catch (Exception ex)
            {
                return new ESignatureUpdateResult()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }

        public static string MapTempFilePath(string relativePath)
        {
            // Empty input maps to an empty string, which SaveImageToTempFilePath treats as nothing
            // to save.
            if (string.IsNullOrEmpty(relativePath))
            {
                return string.Empty;
            }
            // Trimming and then adding one '/' avoids a doubled separator, and every '/' is then
            // turned into a backslash. For example, base C:\app\ with relative sub/a.png gives
            // C:\app\sub\a.png.
            var baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "/";
            var path = baseDir + relativePath;
            path = path.Replace("/", "\\");
            return path;
        }

        public static string GetTempFileRelativePath(string imagePath)
        {
            if (string.IsNullOrWhiteSpace(imagePath))
            {
                return string.Empty;
            }
            //将路径开头的/干掉，避免路径的不规范性
            imagePath = imagePath.TrimStart('/');
            // The prefix check ignores case and must match at position 0. A path that already
            // starts with the temp folder name is left alone; any other path gets the folder and a
            // '/' in front.
            if (imagePath.IndexOf(KeyConst.TEMPFILEPATH, StringComparison.OrdinalIgnoreCase) != 0)
            {
                imagePath = KeyConst.TEMPFILEPATH + "/" + imagePath;
            }
            return imagePath;
        }

        public static ESignatureUpdateResult DeleteTempFileImage(string imagePath)
        {
            // 清除签名图片的请求是不定时的，所以可能出现已经删除的请求
            FileStream fileStream = null;
            try
            {
                // The allowed root is the base directory joined directly with the temp folder
                // name. The mapped target has to start with it, ignoring case, or the delete is
                // refused without touching the disk.
                var baseDir = AppDomain.CurrentDomain.BaseDirectory + KeyConst.TEMPFILEPATH;
                var server_map_path = MapTempFilePath(imagePath);
                if (server_map_path.IndexOf(baseDir, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return new ESignatureUpdateResult()
                    {
                        Success = false,
                        Message = "image path error"
                    };
                }
                // A missing file is reported as success with a note, so a repeated request does no
                // harm.
                if (!File.Exists(server_map_path))
                {
                    return new ESignatureUpdateResult()
                    {
                        Success = true,
                        Message = "file does not exist"
                    };
                }
                // The file is opened and decoded as an image before deletion, so only files that
                // read as images are removed. Anything else throws, is logged and returns failure.
                fileStream = File.OpenRead(server_map_path);
                using (System.Drawing.Image.FromStream(fileStream))
                {
                }
                // The stream is closed before the delete so the file is no longer held open.
                // Setting it to null stops the finally block from disposing it a second time.
                fileStream.Dispose();
                fileStream = null;
                if (File.Exists(server_map_path))
                {
                    File.Delete(server_map_path);
                }
                return new ESignatureUpdateResult()
                {
                    Success = true
                };
            }
            catch (Exception ex)
            {
                var err = string.Format("{0} {1}", imagePath ?? string.Empty, ex.Message);
                Logger.Error("BOS ESignatureUtil", err, ex);
                return new ESignatureUpdateResult()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
            finally
            {
                // Releases the handle when an exception came after the file was opened.
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }

        public static ESignatureUpdateResult DeleteImage(string imagePath)
        {
            try
            {
                // The path is mapped against the web application and the file is deleted if
                // present. A missing file still yields success.
                string physicalPath = HttpContext.Current.Server.MapPath(imagePath);
                if (File.Exists(physicalPath))
                {
                    File.Delete(physicalPath);
                }
                return new ESignatureUpdateResult()
                {
                    Success = true
                };
            }
            catch (Exception ex)
            {
                return new ESignatureUpdateResult()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }

        private static string CreateImagePathByUserId(long userId)
        {
            // Uniqueness comes from a new GUID: the result is the temp folder, '/', the GUID and
            // .png.
            return KeyConst.TEMPFILEPATH + "/" + Guid.NewGuid().ToString() + ".png";
        }


        /// <summary>
        /// Unlike the methods above, empty input is a failure with a localized message. There is no
        /// try/catch, so decode and IO errors reach the caller, and the result carries the physical
        /// path rather than the relative one.
        /// </summary>
        public static ESignatureUpdateResult SaveImageToPath(byte[] imageBytes, string relativePath)
        {
            if (imageBytes == null || imageBytes.Length == 0)
            {
                return new ESignatureUpdateResult
                {
                    Success = false,
                    Message = ResManager.LoadKDString("图片不能为空", "00215199000006427", SubSystemType.BOS)
                };
            }
            if (string.IsNullOrWhiteSpace(relativePath))
            {
                return new ESignatureUpdateResult
                {
                    Success = false,
                    Message = ResManager.LoadKDString("路径名称不能为空", "00215199000006424", SubSystemType.BOS)
                };
            }
            using (MemoryStream stream = new MemoryStream(imageBytes))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                var physicalPath = ESignatureUtil.MapTempFilePath(relativePath);
                var physicalDirectory = physicalPath.Substring(0, physicalPath.LastIndexOf("\\"));
                if (!Directory.Exists(physicalDirectory))
                {
                    Directory.CreateDirectory(physicalDirectory);
                }
                image.Save(physicalPath);
                return new ESignatureUpdateResult
                {
                    Success = true,
                    ImagePath = physicalPath
                };
            }
        }

        public static ESignatureUpdateResult DeleteImageFromPath(string imagePath)
        {
            // A missing file is reported as failure here, unlike DeleteImage and
            // DeleteTempFileImage, and IO errors reach the caller.
            var physicalPath = ESignatureUtil.MapTempFilePath(imagePath);
            if (File.Exists(physicalPath))
            {
                File.Delete(physicalPath);
                return new ESignatureUpdateResult
                {
                    Success = true,
                    Message = ResManager.LoadKDString("删除成功", "00215199000006425", SubSystemType.BOS)
                };
            }
            else
            {
                return new ESignatureUpdateResult
                {
                    Success = false,
                    Message = ResManager.LoadKDString("图片不存在", "00215199000006426", SubSystemType.BOS)
                };
            }
        }
    }

    /// <summary>
    /// 电子签名更新结果类
    /// </summary>
    public class ESignatureUpdateResult
    {
        /// <summary>
        /// 成功标识
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// 提示消息
        /// </summary>
        public string Message { get; set; }
    }
}
