/*
 * Describes one resource in an installation package and moves its file through three stages.
 * CopyTo copies it by relative path from a source tree into a staging folder. CopyToPackage stores
 * it in the package under a hash-based or path-based name and records that name in HashCode.
 * CopyToSetup later finds the stored file by HashCode and applies OpeType at the install location
 * and in any SetupDirectory folders. UnInstall removes what was placed at the main location, and
 * AfterCopyToSetup carries a message for each step alongside the returned result codes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Cab;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    [XmlRoot("Resource")]
    public class ResourceItem
    {
        /// <summary>
        /// Used when building a package; new resources default to AddOrUpdate.
        /// </summary>
        public ResourceItem(ResourceType type, string path)
            : this()
        {
            this.ResourceType = type;
            this.FilePath = path;
            this.OpeType = ActionType.AddOrUpdate;
        }

        /// <summary>
        /// XML deserialization comes through here, which leaves OpeType at the enum default and
        /// only makes SetupDirectory an empty list rather than null.
        /// </summary>
        public ResourceItem()
        {
            this.SetupDirectory = new List<string>();
        }

        /// <summary>
        /// Raised with a message for each file replaced, merged, skipped or deleted, and for each
        /// failure.
        /// </summary>
        public event EventHandler<CopyToSetupEventArg> AfterCopyToSetup;

        /// <summary>
        /// 文件路径
        /// </summary>
        [XmlAttribute]
        public string FilePath { get; set; }

        /// <summary>
        /// 原始名称,编译时的名称
        /// </summary>
        [XmlIgnore]
        public string Name { get; set; }

        /// <summary>
        /// 操作错误时，是否直接忽略
        /// </summary>
        [XmlAttribute]
        public bool IsIgnoreError { get; set; }

        /// <summary>
        /// 动态初始化文件。插件包文件处理时，需要把pkp强制修改或插入到 plugins 子文件夹下
        /// </summary>
        [XmlIgnore]
        public bool IsDynmicInit { get; set; }

        /// <summary>
        /// 额外把文件存储路径。knp在安装时，需要把 pkp和pkn两个文件同时复制到 plugins目录下
        /// </summary>
        public List<string> SetupDirectory { get; set; }
        /// <summary>
        /// 资源产生的hash
        /// </summary>
        [XmlAttribute]
        public string HashCode { get; set; }

        /// <summary>
        /// 条件 
        /// </summary>
        [XmlAttribute]
        public string Condition { get; set; }

        /// <summary>
        /// Selects the InternalCopy branch: Delete, Merge, Add, or a plain overwrite for any other
        /// value.
        /// </summary>
        [XmlAttribute]
        public ActionType OpeType { get; set; }
        [XmlAttribute("Type")]
        public ResourceType ResourceType { get; set; }


        /// <summary>
        /// 计算文件的哈希值
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private string GetFileHashCode(string file)
        {
            // The digest of the platform's default algorithm is rendered as uppercase hex with the
            // dashes removed, which gives a name usable as a file name.
            HashAlgorithm hashAlgorithm = HashAlgorithm.Create();
            using (FileStream fileaStream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {

                byte[] barrr = hashAlgorithm.ComputeHash(fileaStream);
                return BitConverter.ToString(barrr).Replace("-", "");
            }
        }

        /// <summary>
        /// 资源文件复制到指定地方，一般是复制到候选区。01KDSite
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        public CopyResult CopyTo(string source, string dest)
        {
            // Overwrites any file at the same relative path under dest and creates missing
            // folders; a missing source gives Notfound.
            string file = Path.Combine(source, FilePath);
            if (File.Exists(file))
            {
                if (!Directory.Exists(Path.GetDirectoryName(Path.Combine(dest, FilePath))))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dest, FilePath)));
                }
                File.Copy(file, Path.Combine(dest, FilePath), true);
                return CopyResult.Successful;
            }
            return CopyResult.Notfound;
        }

        public CopyResult CopyToPackage(string source, string dest)
        {
            string file = "";
            // Prefers the compile-time Name in the folder of FilePath. FilePath "bin\a.dll" with
            // Name "b.dll" looks for source\bin\b.dll and falls back to source\bin\a.dll.
            if (!string.IsNullOrWhiteSpace(Name))
            {
                file = Path.Combine(source, FilePath.LastIndexOf('\\') > -1 ? FilePath.Substring(0, FilePath.LastIndexOf('\\') + 1) + Name : Name);
            }

            if (!File.Exists(file))
            {
                file = Path.Combine(source, FilePath);
            }
            if (File.Exists(file))
            {
                // The "HashPloicy" setting picks the stored name. "FILE" gives "File_" plus
                // FilePath with backslashes turned to underscores, as in "File_bin_a.dll". Any
                // other value, including none, uses the content hash, so identical files share one
                // package entry.
                var policy = ConfigurationManager.AppSettings.Get("HashPloicy");
                string hashFile;
                if ("Hash".Equals(policy, StringComparison.CurrentCultureIgnoreCase))
                {
                    hashFile = GetFileHashCode(file);
                }
                else if ("FILE".Equals(policy, StringComparison.CurrentCultureIgnoreCase))
                {
                    hashFile = "File_" + FilePath.Replace("\\", "_");
                }
                else
                {
                    hashFile = GetFileHashCode(file);
                }
                File.Copy(file, Path.Combine(dest, hashFile), true);
                // CopyToSetup depends on this value to find the stored file.
                this.HashCode = hashFile;
                return CopyResult.Successful;
            }
            else if (OpeType == ActionType.Delete)
            {
                // With no source file, a Delete resource still gets a package entry through a
                // small marker file written at source\FilePath, whose folder must already exist.
                // Every marker has the same content, so under the hash policy all markers map to
                // one package name.
                using (FileStream fileStream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    string docMessage = "OpeType Delete";
                    byte[] docByte = Encoding.Default.GetBytes(docMessage);
                    fileStream.Write(docByte, 0, docByte.Length);
                }
                var policy = ConfigurationManager.AppSettings.Get("HashPloicy");
                string hashFile;
                if ("Hash".Equals(policy, StringComparison.CurrentCultureIgnoreCase))
                {
                    hashFile = GetFileHashCode(file);
                }
                else if ("FILE".Equals(policy, StringComparison.CurrentCultureIgnoreCase))
                {
                    hashFile = "File_" + FilePath.Replace("\\", "_");
                }
                else
                {
                    hashFile = GetFileHashCode(file);
                }
                File.Copy(file, Path.Combine(dest, hashFile), true);
                this.HashCode = hashFile;
                return CopyResult.Successful;
            }

            return CopyResult.Notfound;
        }

        public CopyResult CopyToSetup(string source, string dest, bool onlyToSetupDir = false)
        {
            // A resource that was never packaged has no stored file and is skipped.
            if (string.IsNullOrEmpty(HashCode))
            {
                return CopyResult.NotRequired;
            }
            var file = Path.Combine(source, HashCode);
            if (File.Exists(file))
            {
                CopyResult ret = CopyResult.Successful;

                // When onlyToSetupDir is true, the main location is skipped and only the
                // SetupDirectory folders receive the file.
                if (!onlyToSetupDir)
                {
                    string destfilepath = CombineDestAndFilePath(dest, FilePath);
                    // Dynamic-init files go into a plugins subfolder of their resolved folder.
                    if (this.IsDynmicInit)
                    {
                        destfilepath = ReFormateDestFilePath(destfilepath);
                    }

                    var destDir = Path.GetDirectoryName(destfilepath);
                    if (!Directory.Exists(destDir))
                    {
                        Directory.CreateDirectory(destDir);
                    }

                    ret = InternalCopy(file, destfilepath, true);
                }


                // Each extra folder is relative to dest and receives the file under its own name.
                // The first non-successful result is kept, so a later success cannot hide an
                // earlier failure.
                if (this.SetupDirectory != null && this.SetupDirectory.Count > 0)
                {
                    //复制到其它目录
                    foreach (var r in this.SetupDirectory)
                    {
                        var destFile = Path.Combine(dest, r);
                        if (!Directory.Exists(destFile))
                        {
                            Directory.CreateDirectory(destFile);
                        }
                        var destfilepath = Path.Combine(destFile, Path.GetFileName(FilePath));
                        if (this.IsDynmicInit)
                        {
                            destfilepath = ReFormateDestFilePath(destfilepath);
                        }
                        var subRet = InternalCopy(file, destfilepath, true);
                        if (ret == CopyResult.Successful)
                        {
                            ret = subRet;
                        }
                    }
                }
                return ret;
            }
            return CopyResult.Notfound;
        }

        /// <summary>
        /// 重新计算目标路径
        /// </summary>
        /// <param name="destFile"></param>
        /// <returns></returns>
        private string ReFormateDestFilePath(string destFile)
        {
            // For example, "C:\site\bin\x.pkp" becomes "C:\site\bin\plugins\x.pkp".
            var dir = Path.GetDirectoryName(destFile);
            return Path.Combine(dir, "plugins", Path.GetFileName(destFile));
        }

        /// <summary>
        /// 如果路径是相对路径则合并,否则直接返回绝对路径。
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string CombineDestAndFilePath(string dest, string filePath)
        {
            // Placeholder keys are replaced first, so with the default empty values
            // "$(wwwroot)\web.config" becomes "\web.config".
            foreach (var key in CustomDictCode.Current.Keys)
            {
                filePath = filePath.Replace(key, CustomDictCode.Current.GetValue(key));
            }

            Uri uri = null;
            // A path that parses as an absolute URI, such as a drive-rooted path, is used
            // unchanged.
            if (Uri.TryCreate(filePath, UriKind.Absolute, out uri))
            {
                return filePath;
            }
            else
            {
                // Leading backslashes are trimmed because Path.Combine drops dest for a path
                // starting with '\'. "\web.config" therefore lands at dest\web.config.
                return Path.Combine(dest, filePath.TrimStart('\\'));
            }
        }

        private CopyResult InternalCopy(string fullpath, string destfilepath, bool isWritetted)
        {
            // Delete removes the target if present and counts an already missing target as
            // success; a failed delete becomes BeLocked.
            if (OpeType == ActionType.Delete)
            {
                if (File.Exists(destfilepath))
                {
                    DeleteResult ret = DeleteFile(destfilepath);

                    if (ret == DeleteResult.Successful)
                    {
                        return CopyResult.Successful;
                    }
                    else
                    {
                        return CopyResult.BeLocked;
                    }
                }


                return CopyResult.Successful;
            }

            else if (OpeType == ActionType.Merge && File.Exists(destfilepath))
            {
                //修改
                return MergeXml(fullpath, destfilepath);
            }
            else if (OpeType == ActionType.Add && File.Exists(destfilepath))
            {
                // Add leaves an existing target untouched and still reports success.
                OnAfterCopyToSetup(false, string.Format("Don't replace file {0}", destfilepath));
                return CopyResult.Successful;
            }
            else
            {
                // AddOrUpdate, and Merge or Add with no existing target, all end here as a plain
                // overwrite.
                var r = ReplaceFile(fullpath, destfilepath);
                if (r == CopyResult.Successful)
                {
                    // After a successful copy, a ClickOnce cabinet is also unpacked into the
                    // target's folder.
                    if (this.ResourceType == ResourceType.ClickOnceCab)
                    {
                        CabinetInfo c = new CabinetInfo(fullpath);
                        c.ExtractAll(Path.GetDirectoryName(destfilepath));
                    }
                }
                return r;
            }
        }

        public DeleteResult UnInstall(string installPath)
        {
            // Resolves the same main path CopyToSetup used, with the placeholder and plugins
            // rules; copies in SetupDirectory folders are not touched.
            var file = CombineDestAndFilePath(installPath, FilePath);
            if (this.IsDynmicInit)
            {
                file = ReFormateDestFilePath(file);
            }
            if (File.Exists(file))
            {
                // Files unpacked from the cabinet are removed first. Each entry is mapped into the
                // cabinet's folder by swapping the cabinet path in its FullName for that folder.
                if (this.ResourceType == ResourceType.ClickOnceCab)
                {
                    CabinetInfo c = new CabinetInfo(file);

                    foreach (var v in c.GetFiles())
                    {
                        var vv = v.FullName.Replace(file, Path.GetDirectoryName(file));

                        if (File.Exists(vv))
                        {
                            DeleteFile(vv);
                        }
                    }
                }
                return DeleteFile(file);
            }
            return DeleteResult.Notfound;
        }

        private DeleteResult DeleteFile(string file)
        {
            try
            {
                // After the file is deleted, its folder is removed if now empty; only that one
                // level is checked.
                File.Delete(file);

                var dir = Path.GetDirectoryName(file);
                int c = Directory.GetFileSystemEntries(dir).Count();
                if (c == 0)
                {
                    Directory.Delete(dir);
                }
                OnAfterCopyToSetup(false, string.Format("Fail to delete file {0}", file));
                return DeleteResult.Successful;
            }
            catch (Exception ex)
            {
                OnAfterCopyToSetup(false, string.Format("Fail to delete file {0} {1}:{2} ", file, ex.Message, ex.StackTrace));

                // Any exception, from deleting the file or its folder, is reported as BeLocked.
                return DeleteResult.BeLocked;
            }
        }

        /// <summary>
        /// 复制文件覆盖
        /// </summary>
        /// <param name="source"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        private CopyResult ReplaceFile(string source, string file)
        {
            try
            {
                File.Copy(source, file, true);
                OnAfterCopyToSetup(false, string.Format("Replace file {0} ", file));
                return CopyResult.Successful;
            }
            catch (Exception ex)
            {
                // When the copy fails, for example because the target is in use, a target whose
                // hash already matches the source counts as success.
                if (CompareFile(source, file))
                {
                    OnAfterCopyToSetup(false, string.Format("Compare file {0} ", file));
                    return CopyResult.Successful;
                }
                OnAfterCopyToSetup(false, string.Format("Fail to replace file {0} {1}:{2} ", file, ex.Message, ex.StackTrace));

                return CopyResult.BeLocked;
            }
        }

        private bool CompareFile(string source, string target)
        {
            try
            {
                return GetFileHashCode(source).Equals(GetFileHashCode(target));
            }
            catch
            {
                // Any error while hashing either file, such as a missing target, counts as a
                // mismatch.
                return false;
            }
        }
        /// <summary>
        /// Xml合并，如果有重复的则替换
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private CopyResult MergeXml(string source, string target)
        {
            try
            {
                // Failures are reported and then rethrown, so they propagate out of CopyToSetup
                // instead of becoming a result code.
                Serializer.MergeXml(source, target);
                OnAfterCopyToSetup(false, string.Format("Merge xml {0}", target));
                return CopyResult.Successful;

            }
            catch (Exception ex)
            {
                OnAfterCopyToSetup(false, string.Format("Fail to merge xml {0} {1}:{2} ", target, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        private void OnAfterCopyToSetup(bool ret, string msg)
        {
            if (AfterCopyToSetup != null)
            {
                AfterCopyToSetup(this, new CopyToSetupEventArg()
                {
                    Success = ret,
                    ActionInfo = msg
                });
            }
        }

        /// <summary>
        /// Returns false if any entry is null, empty or rooted; an empty list passes.
        /// </summary>
        private bool NotEmptyOrRooted(List<string> dirs)
        {
            foreach (var dir in dirs)
            {
                if (!NotEmptyOrRooted(dir))
                {
                    return false;
                }
            }
            return true;
        }

        private bool NotEmptyOrRooted(string dir)
        {
            if (string.IsNullOrEmpty(dir))
            {
                return false;
            }
            if (Path.IsPathRooted(dir))
            {
                return false;
            }
            return true;
        }

    }
}
