/*
 * Describes one file taking part in a deployment and defines equality so that two descriptions
 * with the same file name and type compare equal, whatever their source directory or store name.
 */
using System;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 部署文件信息
    /// </summary>
    [Serializable]
    public class DeployFileInfo
    {
        /// <summary>
        /// 存储文件名
        /// </summary>
        public String StoreFileName { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public String FileName
        {
            // Strips the directory part, so C:\a\x.dll and D:\b\x.dll both give x.dll; a null
            // source name gives null.
            get { return System.IO.Path.GetFileName(this.SourceFileName); }
        }
        /// <summary>
        /// 文件类型
        /// </summary>
        public FileType FileType { get; set; }
        /// <summary>
        /// 源文件名
        /// </summary>
        public String SourceFileName { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            DeployFileInfo objFile = obj as DeployFileInfo;
            if (objFile == null)
            {
                return false;
            }
            else
            {
                return this.FileName == objFile.FileName && this.FileType == objFile.FileType;
            }
        }

        /// <summary>
        /// Hashes the name only. Equal objects share a file name and so share a hash, while
        /// same-named files of different types merely collide.
        /// </summary>
        public override int GetHashCode()
        {
            return this.FileName == null ? 0 : this.FileName.GetHashCode();
        }
        /// <summary>
        /// object.Equals handles nulls first: two nulls are equal and a single null is not. Only
        /// then is the Equals override called.
        /// </summary>
        public static bool operator ==(DeployFileInfo f1, DeployFileInfo f2)
        {
            return object.Equals(f1, f2);
        }

        public static bool operator !=(DeployFileInfo f1, DeployFileInfo f2)
        {
            return !object.Equals(f1, f2);
        }
    }
}
