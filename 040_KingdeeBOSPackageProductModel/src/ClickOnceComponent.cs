/*
 * Describes a ClickOnce project whose packaged output is a single cab file named after
 * ClickOncePath, instead of the assembly, PDB and XML files a plain .NET project contributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using System.IO;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class ClickOnceComponent : DotNetProjectComponent
    {
        /// <summary>
        /// Backing field for ClickOncePath. A blank value is still stored, and the getter
        /// substitutes the default on read.
        /// </summary>
        string _clickOncePath;

        public ClickOnceComponent()
        {
        }

        public ClickOnceComponent(string projectfile)
            : base(projectfile)
        {
        }

        /// <summary>
        /// AfterMicrosoftCommonTargets
        /// </summary>
        public string CustomAfterMicrosoftCommonTargets { get; set; }
        /// <summary>
        /// 检查系统必备组件
        /// </summary>
        public string BootstrapperEnabled { get; set; }
        /// <summary>
        /// 合并的项目文件
        /// </summary>
        public string MergeProjectFile { get; set; }
        /// <summary>
        /// 动态对象
        /// </summary>
        public string DynamicObject { get; set; }
        /// <summary>
        /// 所需信息
        /// </summary>
        public string PublishFile { get; set; }
        /// <summary>
        /// 申明的应用程序版本
        /// </summary>
        public string ApplicationVersion { get; set; }
        /// <summary>
        /// 发行者的名称
        /// </summary>
        public string PublisherName { get; set; }
        /// <summary>
        /// 产品组
        /// </summary>
        public string SuiteName { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 项目标识：应用程序的ID，可以是文件名1
        /// </summary>
        public string BaseApplication { get; set; }

        /// <summary>
        /// 输出目录的相对路径
        /// </summary>
        public string ClickOncePath
        {
            get
            {
                // A blank or unset value falls back to the project file name without its
                // extension, so ComponentPath Client\Shell.csproj gives Shell.
                if (string.IsNullOrWhiteSpace(_clickOncePath))
                {
                    return Path.GetFileNameWithoutExtension(ComponentPath);
                }
                return _clickOncePath;
            }
            set { _clickOncePath = value; }
        }

        /// <summary>
        /// This replaces the base list entirely, so Target and OtherOutputResources play no part.
        /// With ClickOncePath Shell the only item is Shell\Shell.cab.
        /// </summary>
        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            yield return new ResourceItem(ResourceType.ClickOnceCab, Path.Combine(ClickOncePath, ClickOncePath + ".cab"));
        }
    }
}
