using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using System.IO;


namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class DotNetProjectComponent : KDComponent
    {
        /// <summary>
        /// Verbosity defaults to "quiet" and TargetPlatform to "", not null.
        /// </summary>
        public DotNetProjectComponent()
        {
            SupportAnyCpu = true;
            TargetPlatform = "";
            ReferencePaths = new List<string>();
            OtherOutputResources = new List<ResourceItem>();
            Verbosity = "quiet";
        }

        public DotNetProjectComponent(string projectfile)
            : this()
        {
            // Requires a non-empty project file path.
            Contract.Requires<ArgumentNullException>(!string.IsNullOrEmpty(projectfile));
            ComponentPath = projectfile;
        }
        /// <summary>
        /// 程序集版本号
        /// </summary>
        public string AssemblyVersion { get; set; }
        /// <summary>
        /// 文件版本号
        /// </summary>
        public string FileVersion { get; set; }
        /// <summary>
        /// Debug 和 Release 模式使用的 XML 文档注释文件名.
        /// "none" 表示禁用文件的生成.
        /// “”(默认值) 表示获取具有默认文件名的 XML 文件此文件名是程序集文件名（全名，包括路径），文件名后缀为".xml".
        /// </summary>
        public string XmlDocFile { get; set; }

        /// <summary>
        /// 程序集的输出文件名称
        /// </summary>
        public string OutputAssemblyFile { get; set; }

        /// <summary>
        /// 是否产生单独的manifest文件
        /// </summary>
        public bool GenerateManifests { get; set; }

        /// <summary>
        /// 构建项目需要的引用路径
        /// </summary>
        public List<string> ReferencePaths { get; set; }

        /// <summary>
        /// 编译平台中是否支持跨平台
        /// </summary>
        [Obsolete("")]
        public bool SupportAnyCpu { get; set; }

        /// <summary>
        /// 编译平台中是否支持跨平台
        /// </summary>
        public string TargetPlatform { get; set; }

        /// <summary>
        /// 编译平台的类型
        /// </summary>
        public string TargetFrameworkVersion { get; set; }

        /// <summary>
        /// 编译输出的其他资源
        /// </summary>
        public List<ResourceItem> OtherOutputResources { get; set; }

        /// <summary>
        /// 是否需要混淆
        /// </summary>
        public bool SmartAssembly { get; set; }

        /// <summary>
        /// 编译常量
        /// </summary>
        public string DefineConstants { get; set; }

        /// <summary>
        /// 编译时消息的详细程度
        /// </summary>
        public string Verbosity { get; set; }

        /// <summary>
        /// 失败重试次数
        /// </summary>
        public int FailRetryTime { get; set; }

        /// <summary>
        ///  运行时重试次数
        /// </summary>
        [XmlIgnore]
        public int RetryTimes { get; set; }

        /// <summary>
        /// 项目类型
        /// </summary>
        public ProjectType ProjectType { get; set; }

        /// <summary>
        /// 是否为项目文件
        /// </summary>
        internal override bool IsProject
        {
            get { return true; }
        }

        public List<string> GetAllReferencePaths()
        {
            List<string> referencePaths = new List<string>();
            // Throws if ReferencePaths was set to null. Own paths come before those of the project
            // type.
            referencePaths.AddRange(ReferencePaths);
            if (ProjectType != null)
            {
                referencePaths.AddRange(ProjectType.ReferencePaths);
            }

            return referencePaths;
        }

        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            // Compile-only components produce no packaged resources.
            if (Target == ItemTarget.CompileAndPackage || Target == ItemTarget.Package)
            {
                yield return
                    new ResourceItem(ResourceType.Assembly,
                        Path.Combine(OutputPath, OutputAssemblyFile));
                // The extension is always upper-case, e.g. OutputAssemblyFile "Foo.dll" gives
                // "Foo.PDB".
                yield return
                  new ResourceItem(ResourceType.PDB,
                      Path.Combine(OutputPath, string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(OutputAssemblyFile), "PDB")));

                // A null, empty or blank XmlDocFile means the default name ("Foo.dll" gives
                // "Foo.xml"). "none" adds no XML item. Any other value is used as given.
                if (XmlDocFile != "none")
                {
                    yield return
                        new ResourceItem(ResourceType.XmlHelpDoc,
                            Path.Combine(OutputPath, string.IsNullOrWhiteSpace(XmlDocFile) ? Path.GetFileNameWithoutExtension(OutputAssemblyFile) + ".xml" : XmlDocFile));
                }
                // Extra outputs are yielded as configured, without OutputPath prefixed.
                foreach (var item in OtherOutputResources)
                {
                    yield return item;
                }
            }
        }
    }

}
