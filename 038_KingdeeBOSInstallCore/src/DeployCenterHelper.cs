/*
 * Reads an installation package, which is a cabinet archive, and summarises it for display.
 * GetPkgTopview makes a fresh folder under the system temp path and hands it to
 * InternalGetPkgDesc, which extracts and parses the package definition and manifest and builds the
 * display text. The parsed objects come back through out parameters, and their fields are copied
 * into a PkgTopview.
 */
using Kingdee.BOS.Package.ProductModel;
using System;
using System.Linq;
using System.Web;
using System.Xml;
using Microsoft.Cab;
using System.IO;
using System.Text;

namespace Kingdee.BOS.Install.Core
{
    public class DeployCenterHelper
    {

        /// <summary>
        /// Matched case-insensitively against resource file names without extension to find an
        /// embedded description file.
        /// </summary>
        internal static string PACKAGEDESCRIPTION = "PackageDescription";
        /// <summary>
        /// 获取包信息
        /// </summary>
        /// <param name="pkgFile"></param>
        /// <returns></returns>
        public static PkgTopview GetPkgTopview(string pkgFile)
        {
            PkgTopview pkgTopview = new PkgTopview();
            // A new GUID-named folder keeps parallel reads of different packages from overwriting
            // each other's app.pkgdef and app.manifest.
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            BasePackage pkgInfo = null;
            Manifest manifest = null;
            pkgTopview.DisplayDescription = InternalGetPkgDesc(pkgFile, directory, out pkgInfo, out manifest);
            pkgTopview.Description = (pkgInfo == null) ? "" : pkgInfo.Description;
            pkgTopview.ISV = (pkgInfo.Developer == null) ? null : pkgInfo.Developer.Id;
            pkgTopview.ISVCode = (pkgInfo.Developer == null) ? null : pkgInfo.Developer.DevCode;
            pkgTopview.ISVName = (pkgInfo.Developer == null) ? null : pkgInfo.Developer.Name;

            pkgTopview.PkgId = (manifest.PackageId == null) ? "" : manifest.PackageId;
            pkgTopview.PkgName = manifest.PackageName;
            pkgTopview.PkgVersion = manifest.Version;
            pkgTopview.Signature = manifest.Signature;
            pkgTopview.SignVerifyContent = manifest.SignVerifyContent;
            pkgTopview.Manifest = manifest;
            pkgTopview.PkgInfo = pkgInfo;
            pkgTopview.PreInstallMsg = pkgInfo.PreInstallMsg;
            pkgTopview.AfterInstallMsg = pkgInfo.AfterInstallMsg;
            pkgTopview.DeployEdition = pkgInfo.DeployEdition.ToString();
            pkgTopview.PatchType = pkgInfo.PatchType.ToString();
            if (manifest.CheckSupper())
            {
                // Collects the hash codes of Dependency resources whose path contains UpgradeSelf,
                // matched case-sensitively; the list is not assigned when CheckSupper returns
                // false.
                pkgTopview.UpgradeSelfItems = manifest.ResourceItems.Where(t => t.ResourceType == ResourceType.Dependency && t.FilePath != null && t.FilePath.IndexOf("UpgradeSelf") > -1).Select(t => t.HashCode).ToList();
            }
            return pkgTopview;
        }

        private static string InternalGetPkgDesc(string cpFile, string tempDir, out BasePackage pkgInfo, out Manifest manifest)
        {
            CabinetInfo ci = new CabinetInfo(cpFile);
            string targetFile = Path.Combine(tempDir, "app.pkgdef");
            var manifestpath = Path.Combine(tempDir, "app.manifest");
            ci.ExtractFile("app.pkgdef", targetFile);
            ci.ExtractFile("app.manifest", manifestpath);
            var pkgManifest = Manifest.ReadFrom(manifestpath);
            var pkgDef = LoadPkgDef(targetFile);
            pkgInfo = pkgDef;
            manifest = pkgManifest;

            // The first resource whose file name without extension contains PackageDescription in
            // any case wins, so both Help\PackageDescription.html and packagedescription_en.htm
            // would match.
            ResourceItem item = pkgManifest.ResourceItems.Where(t => Path.GetFileNameWithoutExtension(t.FilePath).IndexOf(PACKAGEDESCRIPTION, StringComparison.CurrentCultureIgnoreCase) > -1).FirstOrDefault();
            if (item != null)
            {
                // Cabinet entries are stored under their hash code, so the file is pulled out by
                // HashCode and written to a path built from its declared FilePath, kept inside the
                // temp folder.
                string htmlFileName = GetExtractPath(tempDir, item.FilePath);
                ci.ExtractFile(item.HashCode, htmlFileName);
                using (StreamReader reader = new StreamReader(htmlFileName, System.Text.Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            // Without a description file, each \n in the definition's Description becomes \r\n,
            // and an empty or whitespace description starts the text empty.
            StringBuilder sb = new StringBuilder((string.IsNullOrWhiteSpace(pkgDef.Description) ? "" : pkgDef.Description.Replace("\n", "\r\n")));
            if (pkgDef.PackageCategory == PackageCategory.PatchPackage && pkgDef is CompositePackage)
            {
                GetPathIssuesDesc(tempDir, pkgDef, sb);
            }
            return sb.ToString();
        }

        private static string GetExtractPath(string baseDir, string relativePath)
        {
            // A trailing separator is forced onto the base so that a sibling such as C:\T\ab does
            // not pass a prefix check against C:\T\a.
            string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, relativePath));
            // Example: base C:\T\g with relative path ..\..\x.html resolves to C:\x.html, which
            // fails the check, so the file name alone is placed at C:\T\g\x.html.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                fullPath = Path.Combine(basePath, Path.GetFileName(relativePath));
            }
            return fullPath;
        }

        private static BasePackage LoadPkgDef(string file)
        {
            XmlDocument xd = new XmlDocument();
            xd.Load(file);
            BasePackage pkgInfo = null;

            // The second top-level node is taken as the root element, which assumes an XML
            // declaration comes first; an unrecognised root name leaves the result null.
            switch (xd.ChildNodes[1].Name)
            {
                case "AssemblyModel":
                    pkgInfo = Kingdee.BOS.Package.ProductModel.Serializer.ReadXmlToObject<AssemblyModel>(file);
                    break;
                case "DataModel":
                    pkgInfo = Kingdee.BOS.Package.ProductModel.Serializer.ReadXmlToObject<DataModel>(file);
                    break;
                case "CompositePackage":
                    pkgInfo = Kingdee.BOS.Package.ProductModel.Serializer.ReadXmlToObject<CompositePackage>(file);
                    break;
                // This root is not deserialized; LoadFromOldPkgDef copies only its Id, Name and
                // MasterId children into a new CompositePackage.
                case "CompositePackageDefConfig":
                    CompositePackage cp = new CompositePackage();
                    XmlNode cpNode = xd.ChildNodes[1];
                    LoadFromOldPkgDef(cp, cpNode);
                    pkgInfo = cp;
                    break;
            }
            return pkgInfo;
        }

        private static void LoadFromOldPkgDef(CompositePackage cp, XmlNode node)
        {
            // Only direct children are read; other element names are skipped and a repeated name
            // keeps its last value.
            foreach (XmlNode cn in node.ChildNodes)
            {
                switch (cn.Name)
                {
                    case "Id":
                        cp.Id = cn.InnerText;
                        break;
                    case "Name":
                        cp.Name = cn.InnerText;
                        break;
                    case "MasterId":
                        cp.MasterId = cn.InnerText;
                        break;
                }
            }
        }

        // 获取问题与路径变更说明并删除临时文件
        private static void GetPathIssuesDesc(string tempDir, BasePackage cp, StringBuilder sb)
        {
            if (cp.Issues == null) return;
            foreach (Issue issue in cp.Issues)
            {
                // Each issue adds six labelled lines in the fixed order number, feature, case,
                // symptoms, solution, remark.
                sb.AppendLine("QuestionNum:" + issue.Number);
                sb.AppendLine("Feature:" + issue.Feature);
                sb.AppendLine("Case:" + issue.Case);
                sb.AppendLine("Symptoms:" + issue.Symptoms);
                sb.AppendLine("Solution:" + issue.Solution);
                sb.AppendLine("Remark:" + issue.Memo);
            }
            try
            {
                // By this point every extracted file has been read, so the folder is removed
                // recursively; any exception, such as from a locked file, is swallowed and the
                // built text is still returned.
                System.IO.Directory.Delete(tempDir, true);
            }
            catch
            {
                //ignor 
            }

        }
    }
}
