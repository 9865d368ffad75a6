/*
 * Provides watermarking support for a file-server proxy: it checks whether a file can take a
 * watermark, applies one, and reads the global watermark settings. It also generates random target
 * file names and builds paths inside a temp folder that it creates on demand. Finished files are
 * then read back in 1 MB base64 chunks, and each result gives the next start index.
 */
using System;
using System.IO;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Objects.UserManager;
using Kingdee.BOS.FileConvert.Core;
using Kingdee.BOS.FileServer.Core.Editor;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.FileServer.ProxyService
{
    public class WatermarkService
    {
        /// <summary>
        /// Cached once per class so that file-name sanitising does not rebuild the array on every
        /// call.
        /// </summary>
        private static readonly char[] _invalidFileNameChars = Path.GetInvalidFileNameChars();
        /// <summary>
        /// 检查当前文件是否可以添加水印
        /// </summary>
        public bool CanAdd(string fileName)
        {
            WatermarkOptions options = new WatermarkOptions
            {
                InputFilePath = fileName
            };
            return FileEditorHelper.CanAddWatermark(options);
        }

        /// <summary>
        /// 添加水印
        /// </summary>
        public WatermarkResult Add(WatermarkOptions options)
        {
            return FileEditorHelper.AddWatermark(options);
        }

        /// <summary>
        /// 获取全局设置
        /// </summary>
        public UserWatermarkSetInfo GetGlobalConfig(Context ctx)
        {
            IUserService service = Kingdee.BOS.App.ServiceHelper.GetService<IUserService>();
            return service.GetGlobalWatermarkConfig(ctx, null);
        }

        /// <summary>
        /// 获取生成文件名称
        /// </summary>
        public string GetTargetFileName(Context ctx, string fileId,
            string fileName, UserWatermarkSetInfo watermarkInfo)
        {
            // Invalid name characters become '-' before the extension is taken, and only that
            // extension survives, so "a:b.pdf" yields a 32-hex-digit GUID plus ".pdf", and a name
            // without an extension yields a bare GUID.
            fileName = Guid.NewGuid().ToString("N") + Path.GetExtension(_invalidFileNameChars.Aggregate(fileName, (current, t) => current.Replace(t, '-')));
            return fileName;
        }

        public string GetTargetFilePath(string dir, string fileName)
        {
            return Path.Combine(dir, fileName);
        }

        public string GetSourceFilePath(string dir, string fileName)
        {
            // The "source_" prefix keeps the original copy apart from the watermarked target in
            // the same folder.
            return Path.Combine(dir, $"source_{fileName}");
        }

        public string GetTempDir()
        {
            var dir = Path.Combine(PathUtils.GetPhysicalPath(Kingdee.BOS.Core.KeyConst.TEMPFILEPATH), "bos_watermark");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        public FileDownloadResult GetLocalFileByPart(long startIndex, string filePath)
        {
            const int per = 1024 * 1024;
            FileInfo info = new FileInfo(filePath);
            FileDownloadResult result = new FileDownloadResult();
            using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] bytes = new byte[per];
                fs.Seek(startIndex, SeekOrigin.Begin);
                int read = fs.Read(bytes, 0, per);
                // A short read means end of file, so the buffer is trimmed and no zero padding
                // gets encoded.
                if (read != per)
                {
                    Array.Resize(ref bytes, read);
                }
                result.FilePart = bytes.ToBase64();
                result.FileRealSize = info.Length;
                result.StartIndex = startIndex + per;
                // For a 2 MB file, the second call starts at 1 MB and reads a full chunk, so
                // StartIndex reaches 2 MB, which equals the length and makes it the last part.
                result.IsLast = read != per || result.StartIndex == result.FileRealSize;
                result.Success = true;
            }
            return result;
        }
    }
}
