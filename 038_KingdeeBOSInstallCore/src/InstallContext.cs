/*
 * Holds install-time state: an optional log file path and a Cancelled flag that callers set and
 * read. WriteLogLine appends a timestamped line to the log file when a path is set, and always
 * echoes the message to the console. If writing that file throws, the exception text goes to a
 * separate timestamped file under the install log path and is not rethrown.
 */
using System;
using System.Linq;
using System.IO;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 安装时用到的上下文，包括日志等
    /// </summary>
    public class InstallContext
    {
        /// <summary>
        /// 日志文件
        /// </summary>
        public String LogFile
        {
            get;
            set;
        }

        /// <summary>
        /// 是否已经被取消
        /// </summary>
        public bool Cancelled
        {
            get;
            set;
        }

        public void WriteLogLine(MessageItem message)
        {
            WriteLogLine(message.ToString());
        }

        public void WriteLogLine(String message)
        {
            // With no LogFile set, nothing is written to disk, but the message still reaches the
            // console below.
            if (!string.IsNullOrWhiteSpace(LogFile))
            {
                try
                {
                    InternalWriteLogLine(message);
                }
                catch (Exception ex)
                {
                    // The fallback file name carries the time down to the second, so write
                    // failures in different seconds land in different files.
                    string dirPath = Path.Combine(AlleTraTempDirectory.GetInstallLogPath(), "PackageTool");

                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    FileStream fileStream = File.Open(
                        Path.Combine(dirPath, "Kingdee.Tools.PackageTool_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log"), FileMode.OpenOrCreate,
                        FileAccess.Write, FileShare.ReadWrite);
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        writer.WriteLine(ResManager.LoadKDString("Kingdee.Tools.PackageTool 写日志出现异常：", "002578030022701", SubSystemType.MT) + ex.Message + ex.StackTrace);
                    }
                }
            }
            Console.WriteLine(message);
        }

        private void InternalWriteLogLine(String message)
        {
            FileStream fs;
            if (File.Exists(LogFile))
            {
                fs = File.Open(LogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            }
            else
            {
                fs = File.Open(LogFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            }

            using (StreamWriter writer = new StreamWriter(fs))
            {
                // Each line is prefixed with local time in yyyy-MM-dd HH:mm:ss form followed by
                // one space.
                writer.WriteLine(string.Format("{0} {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), message));
                writer.Flush();
            }
        }
    }
}
